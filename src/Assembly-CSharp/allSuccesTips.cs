using System.Collections;
using UnityEngine;

public class AllSuccesTips : UIFrmBase
{
	[SerializeField]
	private UILabel lbtip;

	private void Awake()
	{
		lbtip.text = string.Empty;
	}

	public void Show(string val, int stoptime)
	{
		Show();
		if (!(val == string.Empty))
		{
			lbtip.text = val;
			StartCoroutine(timer());
		}
	}

	private IEnumerator timer()
	{
		int temp = 0;
		while (temp < 10)
		{
			yield return new WaitForSeconds(1f);
			temp++;
		}
		Hide();
	}

	public void btnClose()
	{
		Hide();
	}
}
