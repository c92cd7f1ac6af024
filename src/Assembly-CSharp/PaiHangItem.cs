/*
 * Fills one row of a rank list with rank, nick and value, or hides the row when given null, and
 * passes drag events on to the owning list panel.
 */
using UnityEngine;

public class PaiHangItem : MonoBehaviour
{
	[SerializeField]
	private UIFrmPaiHang mypaihang;

	[SerializeField]
	private UILabel lbrank;

	[SerializeField]
	private UILabel lbnick;

	[SerializeField]
	private UILabel lbval;

	public void Show(RankStore val)
	{
		if (val != null)
		{
			base.gameObject.SetActive(true);
			lbrank.text = val.Rank.ToString();
			lbnick.text = val.Nick;
			lbval.text = val.val.ToString();
			if (val.RankType == 2)
			{
				int num = (int)val.val;
				// Values fall into buckets of five: a value of 17 gives index 3, while 25 and
				// anything above it give index 5.
				num = ((num <= 29) ? (num / 5) : 5);
				lbval.text = ConstString.LevelName[num] + ConstString.Constring.strHuiYuan;
			}
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}

	private void OnDrag()
	{
		mypaihang.BtnDrag();
	}
}
