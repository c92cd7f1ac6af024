/*
 * Drives a rank window with four tabs, each a type code 0–3 held in btncount. Picking a tab blanks
 * the 14 rows, resets the window to entries 0–13 and downloads that type. On arrival the RankStore
 * list is refilled with up to 20 entries, the player's own rank is noted, and the rows fill if
 * that tab is still selected. Dragging a row calls BtnDrag, which pages the window by 7 entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIFrmPaiHang : UIFrmBase
{
	[SerializeField]
	private UILabel myrank;

	[SerializeField]
	private UILabel lbval;

	[SerializeField]
	private Transform ScorTrans;

	[SerializeField]
	private UIPanel ScorPanel;

	[SerializeField]
	private PaiHangItem[] myPaiHangItem;

	[SerializeField]
	private UIToggle coinrankToggle;

	/// <summary>
	/// Reset to -1 in Show so that btnCoinRank does not skip its first selection.
	/// </summary>
	private int btncount = -1;

	private int[] myRank = new int[4];

	/// <summary>
	/// Indices into the current list shown by the 14 rows; the window spans 14 entries, starts at 0
	/// and moves in steps of 7.
	/// </summary>
	private int curStartid;

	private int curEndid = 13;

	public override void Show()
	{
		btncount = -1;
		for (int i = 0; i < myRank.Length; i++)
		{
			myRank[i] = 0;
		}
		myrank.text = string.Empty;
		base.Show();
		btnCoinRank();
	}

	public void btnCoinRank()
	{
		if (btncount != 0)
		{
			btncount = 0;
			btnColor(btncount);
			curStartid = 0;
			curEndid = 13;
			coinrankToggle.value = true;
		}
	}

	public void btnLadouRank()
	{
		if (btncount != 1)
		{
			btncount = 1;
			btnColor(btncount);
			curStartid = 0;
			curEndid = 13;
		}
	}

	public void btnLevelRank()
	{
		if (btncount != 2)
		{
			btncount = 2;
			btnColor(btncount);
			curStartid = 0;
			curEndid = 13;
		}
	}

	public void btnCharmRank()
	{
		if (btncount != 3)
		{
			btncount = 3;
			btnColor(btncount);
			curStartid = 0;
			curEndid = 13;
		}
	}

	private void btnColor(int val)
	{
		for (int i = 0; i < 14; i++)
		{
			myPaiHangItem[i].Show(null);
		}
		lbval.text = "Wait...";
		ScorTrans.localPosition = new Vector3(-21.4f, 126.4f, 0f);
		ScorPanel.clipOffset = new Vector2(0f, -148f);
		lbval.text = rankUrl.lbVal[val];
		StartCoroutine(LoadXml(btncount));
	}

	private void FirstShow(int val)
	{
		// With 5 entries, rows 0–4 are filled and the rest stay hidden from btnColor.
		int num = 14;
		if (RankStore.FindList(val).Count < 14)
		{
			num = RankStore.FindList(val).Count;
		}
		for (int i = 0; i < num; i++)
		{
			myPaiHangItem[i].Show(RankStore.FindList(val)[i]);
		}
		if (myRank[val] != 0)
		{
			myrank.text = myRank[val].ToString();
		}
		else
		{
			myrank.text = string.Format(ConstString.Constring.strRankMingHou, 100);
		}
	}

	private System.Collections.IEnumerator LoadXml(int ranktype)
	{
		WWW wwwrank = new WWW(GameConfig.URL_Rank[ranktype]);
		yield return wwwrank;
		if (wwwrank.error == null && wwwrank.text != string.Empty)
		{
			// The list is cleared before parsing, so the new entries replace the previous download
			// of this type rather than adding to it.
			RankStore.ClearList(ranktype);
			allUserInfo user = XMlDesSer.XmlDeserialize<allUserInfo>(wwwrank.text);
			int AllCount = 20;
			if (AllCount > user.info.Count)
			{
				AllCount = user.info.Count;
			}
			for (int i = 0; i < AllCount; i++)
			{
				RankStore auser = new RankStore(ranktype);
				auser.uid = user.info[i].userId;
				auser.Rank = int.Parse(user.info[i].userRank);
				auser.Nick = user.info[i].userNick;
				auser.val = long.Parse(user.info[i].userData);
				auser.RankType = ranktype;
				if (auser.uid == Desk.Players[0].Uid.ToString())
				{
					myRank[ranktype] = auser.Rank;
				}
			}
			// 只显示当前选中的排行 (切换页后先前页的下载才返回时不显示)
			if (ranktype == btncount)
			{
				FirstShow(ranktype);
			}
		}
		wwwrank.Dispose();
	}

	public void BtnDrag()
	{
		// A y below 68 pages back by 7 entries and a y above 327 pages forward by 7; between them
		// nothing changes.
		if (ScorTrans.localPosition.y < 68f)
		{
			changeShow(true);
		}
		else if (ScorTrans.localPosition.y > 327f)
		{
			changeShow(false);
		}
	}

	private void changeShow(bool down)
	{
		int num = 0;
		if (down)
		{
			if (curStartid != 0)
			{
				curEndid -= 7;
				curStartid -= 7;
				// Placing y at 325 here, and at 70 when paging forward, leaves the view between
				// both thresholds until it is dragged again.
				ScorTrans.localPosition = new Vector3(0f, 325f, 0f);
				ScorPanel.clipOffset = new Vector2(0f, -370f);
				if (curEndid < 13)
				{
					curEndid = 13;
				}
				for (int j = curStartid; j <= curEndid; j++)
				{
					myPaiHangItem[num].Show(RankStore.FindList(btncount)[j]);
					num++;
				}
			}
		}
		else if (curEndid < RankStore.FindList(btncount).Count - 1)
		{
			curStartid += 7;
			curEndid += 7;
			ScorTrans.localPosition = new Vector3(0f, 70f, 0f);
			ScorPanel.clipOffset = new Vector2(0f, -115f);
			for (int i = curStartid; i <= curEndid; i++)
			{
				// With 20 entries, the first step forward to 7–20 fills rows 0–12 and hides row
				// 13.
				if (i > RankStore.FindList(btncount).Count - 1)
				{
					myPaiHangItem[num].Show(null);
				}
				else
				{
					myPaiHangItem[num].Show(RankStore.FindList(btncount)[i]);
				}
				num++;
			}
		}
	}
}
