/*
 * A head-image entry that loads its texture by id and reports that id to its form when clicked
 * while checked.
 */
using UnityEngine;

public class headImgItem : MonoBehaviour
{
	private int headid;

	private UIFrmEditHead frmhead;

	[SerializeField]
	private UITexture headImg;

	[SerializeField]
	private UIToggle checkBox;

	public void SetInit(UIFrmEditHead frm, int head)
	{
		// The id is one above the given index, so index 0 loads head "1".
		headid = head + 1;
		frmhead = frm;
		headImg.mainTexture = ResHelper.Self.GetHeadImg(headid.ToString());
	}

	public void sm_item_click()
	{
		if (checkBox.value)
		{
			frmhead.SetHeadEdit(headid);
		}
	}
}
