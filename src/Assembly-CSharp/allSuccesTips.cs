/*
 * Shows a tip window that hides itself after the given number of whole seconds. An empty text
 * opens it without starting a timer, and each new tip stops the previous timer.
 */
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
			StopCoroutine("timer");
			StartCoroutine("timer", stoptime);
		}
	}

	private IEnumerator timer(int stoptime)
	{
		int seconds = 0;
		while (seconds < stoptime)
		{
			yield return new WaitForSeconds(1f);
			seconds++;
		}
		Hide();
	}

	public void btnClose()
	{
		Hide();
	}
}
