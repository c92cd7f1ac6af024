/*
 * Shows the outcome for a given coin amount, converted by the cached rate Toval. With no rate
 * cached, Show first downloads config XML, reads Toval and the tip texts from its label node, and
 * then displays. The view has three steps switched by btn_yes, btn_no and btn_goback. ChangeCoin
 * sends message 2_77, whose reply either opens the second panel with the server text or closes the
 * window and shows that text as a five-second tip.
 */
using System;
using System.Xml;
using UnityEngine;

public class UIFrmpay_finish : UIFrmBase
{
	[SerializeField]
	private GameObject finish0;

	[SerializeField]
	private UILabel lbtip;

	[SerializeField]
	private UILabel lbgift;

	[SerializeField]
	private GameObject finish1;

	[SerializeField]
	private UILabel lbtip1;

	[SerializeField]
	private UILabel lbgift1;

	[SerializeField]
	private GameObject[] btns;

	[SerializeField]
	private GameObject step1;

	[SerializeField]
	private GameObject step2_yes;

	[SerializeField]
	private GameObject step3_no;

	[SerializeField]
	private UILabel step2_lb;

	[SerializeField]
	private UILabel step3_lb;

	private long coinVal;

	private int coinType;

	private string contxt = string.Empty;

	protected override void Init()
	{
		base.Init();
		// Subscribed once in Init; the handler checks Visible, so replies that arrive while the
		// window is hidden are ignored.
		MessageLogic.event_DecodeMsg_2_77 += MessageLogic_event_DecodeMsg_2_77;
	}

	private void MessageLogic_event_DecodeMsg_2_77(int ret, int cointype, int coinval, int revcointype, long revcoinVal, int len, string desc)
	{
		if (Visible)
		{
			if (ret == 1)
			{
				finish1.SetActive(true);
				finish0.SetActive(false);
				lbtip1.text = desc;
			}
			else
			{
				sm_close();
				UIManage.Self.ShowAllSuccesTips(desc, 5);
			}
		}
	}

	public void Show(int cointype, long coinval)
	{
		lbgift1.text = string.Empty;
		coinType = cointype;
		coinVal = (int)coinval;
		// A Toval of 0 means no rate is loaded, so the download path runs and the window is shown
		// from its callback.
		if (ChongZhiTemp.chongzhitemp.Toval == 0L)
		{
			string[] chongzhi_Url = OperWWW.GetChongzhi_Url();
			UIManage.Self.GetFrm<UIFrmTips>().Show(ConstString.Constring.strWait);
			UIManage.Self.StartCoroutine(GameWWW.WWW(chongzhi_Url, null, 5, 5f, 0f, downPayXmlResult, null));
		}
		else
		{
			showpay();
			base.Show();
			foreach (GameObject btn in btns)
			{
				btn.SetActive(true);
			}
		}
	}

	private void downPayXmlResult(int result, float btime, float etime, float delaytime, WWW www, object arg)
	{
		UIManage.Self.GetFrm<UIFrmTips>().Hide();
		if (result == 0 && www.error == null && www.text != string.Empty)
		{
			OperWWW.PushXML(www.text);
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(www.text);
			// Only label children of root/list are read; if there are several, the last one sets
			// the rate.
			XmlNode xmlNode = xmlDocument.SelectSingleNode("//root//list");
			XmlNodeList childNodes = xmlNode.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i].Name == "label")
				{
					ChongZhiTemp.chongzhitemp = new ChongZhiTemp
					{
						Gift = string.Empty,
						Tip = childNodes[i].Attributes["val"].Value,
						Tip2 = childNodes[i].Attributes["val2"].Value,
						Toval = long.Parse(childNodes[i].Attributes["bl"].Value)
					};
				}
			}
		}
		// Shown whether or not the download succeeded, using whatever rate was cached before.
		showpay();
		base.Show();
	}

	private void showpay()
	{
		// Calls cancelCard_View on the Android class when it resolves; any exception from that
		// call is ignored.
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass(HallConfig.packageName))
		{
			if (androidJavaClass.GetRawClass().ToInt32() != 0)
			{
				try
				{
					androidJavaClass.CallStatic("cancelCard_View");
				}
				catch (Exception)
				{
				}
			}
		}
		contxt = string.Empty;
		finish0.SetActive(true);
		finish1.SetActive(false);
		// Uses units of 10^8 or 10^4 with one decimal: an amount of 30 at a rate of 1000 gives
		// 30000, shown as 3 followed by coinScale[4].
		long num = coinVal * ChongZhiTemp.chongzhitemp.Toval;
		if (num >= 100000000)
		{
			contxt = Math.Round(num / 100000000f, 1) + ConstString.coinScale[8];
		}
		else if (num >= 10000)
		{
			contxt = Math.Round(num / 10000f, 1) + ConstString.coinScale[4];
		}
		else
		{
			contxt = num.ToString();
		}
		lbtip.text = string.Format(ConstString.Constring.strChongzhiChenggong, coinVal.ToString(), contxt);
		lbgift.text = string.Empty;
		step3_lb.text = string.Empty;
		step2_lb.text = string.Empty;
		step1.SetActive(true);
		step2_yes.SetActive(false);
		step3_no.SetActive(false);
	}

	/// <summary>
	/// Each step button shows exactly one of the three step views and hides the other two.
	/// </summary>
	public void btn_yes()
	{
		step2_lb.text = string.Format(ConstString.Constring.strstep2, coinVal.ToString(), contxt);
		step1.SetActive(false);
		step2_yes.SetActive(true);
		step3_no.SetActive(false);
	}

	public void btn_goback()
	{
		step1.SetActive(true);
		step2_yes.SetActive(false);
		step3_no.SetActive(false);
	}

	public void btn_no()
	{
		step3_lb.text = string.Format(ConstString.Constring.strstep3, coinVal.ToString());
		step1.SetActive(false);
		step2_yes.SetActive(false);
		step3_no.SetActive(true);
	}

	public void ChangeCoin()
	{
		MessageLogic.SendMsg_2_77(coinType, (int)coinVal);
	}

	public void sm_close()
	{
		Hide();
	}
}
