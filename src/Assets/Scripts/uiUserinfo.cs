/*
 * Manages per-seat overlays on the table for three seats: user plates, multiplier labels, floating
 * score effects and voice bubbles, plus the shared uiUserfrm detail card. Awake registers the
 * first instance as the static Self and resets every overlay through Init and Hide. Seat indices
 * address parallel inspector arrays, so each array needs at least three entries. ShowGangfen turns
 * a gang operation into score changes and passes each to ShowPiaoFen, which hands the seat's
 * anchor to uiFenItem.Show. Clear_PiaoFen destroys everything under those anchors.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class uiUserinfo : MonoBehaviour 
{
	[SerializeField]
	private uiUserItem[] userArr;
	[SerializeField]
	private Transform[] userPiaofen;
	[SerializeField]
	private UILabel[] jiabeiArr;
	[SerializeField]
	private UILabel[] dingQueArr;
	[SerializeField]
	private TweenTransform[] queTAni;
	[SerializeField]
	private Majiang[] quePai;
	[SerializeField]
	private UILabel[] jiabeiEff;
	[SerializeField]
	private TweenTransform[] twJiabei;
	[SerializeField]
	private uiUserfrm userFrm;

	/// <summary>
	/// 缺元宝动画的父节点
	/// </summary>
	public Transform[] transAniRoot;

	/// <summary>
	/// 喇叭里面显示指定的用户聊天内容
	/// </summary>
	[SerializeField]
	private GameObject[] labas;

	public static uiUserinfo Self
	{
		get { return uiUserinfo.self; }
	}

	void Awake() 
	{
		// Only the first instance becomes Self, but any later instance still runs Init and Hide on
		// its own arrays.
		if (uiUserinfo.self == null) 
		{
			uiUserinfo.self = this;
		}
		Init();
		Hide();


	}
	
	
	public void ShowUserInfo(byte playerIdx)
	{
		userArr[playerIdx].ShowUser(playerIdx);
		labas[playerIdx].SetActive(false);
	}
	public void Reconnect()
	{
		// Redraws plates for seats 0 to 2 only.
		for (int i = 0; i < 3; i++)
		{
			userArr[i].ShowUser(i);
		}		
	}

	private static uiUserinfo self = null;
	
	/// <summary>
	/// 状态初始化
	/// </summary>
	public void Init() 
	{
		foreach (var item in jiabeiArr)
		{
			item.gameObject.SetActive(false);
		}
		foreach (var item in dingQueArr)
		{
			item.gameObject.SetActive(false);
		}
		foreach (var item in queTAni)
		{
			item.gameObject.SetActive(false);
		}
		foreach (var item in twJiabei)
		{
			item.gameObject.SetActive(false);
		}
		//全部的用户牌去掉
		foreach (var item in userArr)
		{
			item.Hide(false);
		}
		foreach (var item in labas)
		{
			item.SetActive(false);
		}
	}

	/// <summary>
	/// 显示用户的加倍值
	/// </summary>
	/// <param name="bei"></param>
	public void ShowUserBei(int[] bei)
	{
		StartCoroutine(playJiabeiAni(bei));
	}
	IEnumerator playJiabeiAni(int[] bei)
	{
		// All three labels are set in one frame, and the coroutine ends without waiting. bei needs
		// at least three entries.
		for (int i = 0; i < 3; i++)
		{
			jiabeiArr[i].text = "x" + bei[i];
			jiabeiArr[i].gameObject.SetActive(true);
		}
		yield break;
	}
	/// <summary>
	/// 重新绘制用户加倍值
	/// </summary>
	/// <param name="bei"></param>
	public void ReShowUserBei(int[] bei)
	{
	}
	public void ReShowDingque(byte[] arr)
	{
		string tip = string.Empty;
		for (int i = 0; i < 3; i++)
		{
			// Only makes the labels visible. Their text comes from ShowPiaoFen(string, int).
			dingQueArr[i].gameObject.SetActive(true);
		}
	}
	public void ShowPiaoFen(string pf, int idx)
	{
		dingQueArr[idx].text = pf;
	}
	/// <summary>
	/// 用户显示数据
	/// </summary>
	/// <param name="playerIdx">用户位置</param>
	public void SetUserInfo(byte playerIdx) 
	{
		userArr[playerIdx].SetUser(playerIdx);
	}

	public void ShowUserFrm(int pindex)
	{
		userFrm.ShowPlayer(pindex);
	}
	/// <summary>
	/// 用户信息详情界面释放
	/// </summary>
	public void Hide() 
	{
		foreach (var item in userArr)
		{
			item.Hide(false);
		}
	}
	/// <summary>
	/// 指定用户属性
	/// </summary>
	/// <param name="playerIdx"></param>
	public void HideUser(byte playerIdx) 
	{
		Debug.Log("here");
		userArr[playerIdx].Hide(true);
	}
	public void HideUser(byte playerIdx, bool isAni)
	{
		userArr[playerIdx].Hide(isAni);
	}
	/// <summary>
	/// 显示用户飘分
	/// 
	/// </summary>
	/// <param name="playerIndex"></param>
	/// <param name="oper"></param>
	/// <param name="gangbei">高4位杠杠的类型 0 仅玩家座下的杠 ，甚至其他玩家的杠。低4位为倍数</param>
	public void ShowGangfen(byte playerIndex,PaiOper oper,byte gangbei)
	{
		long gangfen = 0;
		// 5 means no single payer. Only OPER_MGANG replaces it with a site id, so AGANG and BGANG
		// charge both other seats.
		byte paySite = 5;

		// The low 4 bits are an exponent. For example, bei 3 gives sh = 8, so with DeskDijin 10 an
		// OPER_MGANG scores 10 * 2 * 8 = 160.
		byte bei = (byte)(gangbei & 0X0F);
		byte sh = (byte)Mathf.Pow(2, bei);

		DeskData dataD = GameRun.Self.currDeskData;
		if (oper == PaiOper.OPER_MGANG)//玩家座下的杠
		{
			// The high 4 bits give the paying seat's site id, which Desk.GetPlayerIndexBySiteId
			// maps to a seat index below.
			paySite = (byte)(gangbei >> 4);
			gangfen = dataD.DeskDijin * 2 * sh;
		}
		else if (oper == PaiOper.OPER_BGANG || paySite == 0)//自己的点杠用底注
		{
			gangfen = dataD.DeskDijin * sh;
		}
		else if (oper == PaiOper.OPER_AGANG || paySite == 0)//自己的暗杠用双倍底注
		{
			gangfen = dataD.DeskDijin * 2 * sh;
		}

		if (oper == PaiOper.OPER_AGANG || oper == PaiOper.OPER_BGANG || oper == PaiOper.OPER_MGANG)//都得到了杠的飘分参数
		{
			// Each other seat loses gangfen and the gang player gains the total. For example,
			// gangfen 160 shows -160, -160 and +320.
			if (paySite == 5)//杠自己，其他2家各扣分
			{
				long winFen = 0;
				for (int i = 0; i < 3; i++)
				{
					if (i != playerIndex)
					{
						ShowPiaoFen(i, -1 * gangfen);
						winFen += gangfen;
					}
				}
				ShowPiaoFen(playerIndex, winFen);
			}
			else
			{
				// A single payer loses exactly what the gang player gains.
				byte payIndex = Desk.GetPlayerIndexBySiteId(paySite);
				ShowPiaoFen(playerIndex, gangfen);
				ShowPiaoFen(payIndex, -1 * gangfen);
			}
		}		
	}

	public void ShowYuYin(int site)
	{
		StartCoroutine(showyuyin(site));
	}
	IEnumerator showyuyin(int site)
	{
		// The bubble stays for 3 seconds. Overlapping calls for one seat each hide it at their own
		// 3-second mark.
		labas[site].SetActive(true);
		yield return new WaitForSeconds(3);
		labas[site].SetActive(false);
	}

	/// <summary>
	/// 将飘分视觉效果落在指定的动画节点 添加
	/// </summary>
	/// <param name="playerIndex"></param>
	/// <param name="fen"></param>
	public void ShowPiaoFen(int playerIndex, long fen)
	{
		ShowPiaoFen(playerIndex, string.Empty, fen);
	}

	/// <summary>
	/// 将飘分视觉效果落在指定的动画节点 添加
	/// </summary>
	/// <param name="playerIndex"></param>
	/// <param name="huxing"></param>
	/// <param name="fen"></param>
	public void ShowPiaoFen(int playerIndex, string huxing, long fen)
	{
		// huxing is empty for gang scores, and the seat's anchor transform is handed to
		// uiFenItem.Show.
		uiFenItem.Show(userPiaofen[playerIndex], huxing, fen);
	}

	/// <summary>
	/// 清除标签是飘分
	/// </summary>
	public void Clear_PiaoFen()
	{
		try
		{
			for (int i = 0; i < userPiaofen.Length; i++)
			{
				for (int j = 0; j < userPiaofen[i].childCount; j++)
				{
					// Destroy takes effect at the end of the frame, so childCount and GetChild
					// indices stay stable during this loop.
					Destroy(userPiaofen[i].GetChild(j).gameObject);
				}
			}
		}
		catch (System.Exception ex)
		{
			// An exception stops the loop, so later anchors stay uncleared. Only its message is
			// logged.
			Debug.LogError(ex.Message);
		}
	}	
}
