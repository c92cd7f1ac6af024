/*
 * Keeps treasure-box data fetched from the server and drives the box icon and box window through
 * one lazily created shared instance. Init asks for the box list and the progress config. Room
 * messages 2_11 (only when ret and opt are both 1) and 2_99 start initIcon. It waits until both
 * lists are loaded, then requests the user's progress and the prize list for the box whose roomid
 * matches the current room. Each request sets a busy flag before sending and clears it in its
 * callback, so repeat calls are dropped while one is in flight. Progress replies update UserJd,
 * recompute Done and Need, and show the icon.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 宝箱管理。
/// </summary>
public class BaoXiangManager
{
	/// <summary>
	/// Created on the first read of Self, and its constructor subscribes the two message handlers.
	/// Those handlers therefore only run once something has touched Self.
	/// </summary>
	private static BaoXiangManager _instance = null;
	/// <summary>
	/// Built from the prefab under Resources on the first read of Icon and reused after that. The
	/// same holds for _Frm.
	/// </summary>
	private static BaoXiangIcon _Icon;
	private static UIFrmBaoXiang _Frm;

	public List<BaoXiangBoxInfo> BoxInfoList = new List<BaoXiangBoxInfo>();
	public List<BaoXiangJdConf> JdConfList = new List<BaoXiangJdConf>();

	public BaoXiangBoxPrizeData BoxPrizeData;
	public BaoXiangUserJd UserJd;

	/// <summary>
	/// Clamped to Need by SetDoneNeed, so the icon never shows more done than needed.
	/// </summary>
	public int Done; // 完成进度。
	public int Need; // 总进度。

	private bool isReqBoxInfo;
	private bool isReqJdConf;
	private bool isReqUserJd;
	private bool isReqBoxPrize;
	private bool isReqGetReward;

	/// <summary>
	/// Counts consecutive failed checks in initIcon and is set back to 0 only when the lists are
	/// loaded.
	/// </summary>
	private int initIconTryTime; // 初始化宝箱icon的重试次数。

	private BaoXiangManager()
	{
		MessageLogic.event_DecodeMsg_2_11 += MessageLogic_event_DecodeMsg_2_11;
		MessageLogic.event_DecodeMsg_2_99 += MessageLogic_event_DecodeMsg_2_99;
	}

	public static BaoXiangManager Self
	{
		get
		{
			if (_instance == null)
			{
				_instance = new BaoXiangManager();
			}
			return _instance;
		}
	}

	public BaoXiangIcon Icon
	{
		get
		{
			if (_Icon == null)
			{
				GameObject go = UnityEngine.Object.Instantiate(Resources.Load("UIPrefabs/BaoXiangIcon")) as GameObject;
				_Icon = go.GetComponent<BaoXiangIcon>();
			}
			return _Icon;
		}
	}

	public UIFrmBaoXiang Frm
	{
		get
		{
			if (_Frm == null)
			{
				GameObject go = UnityEngine.Object.Instantiate(Resources.Load("UIPrefabs/UIFrmBaoXiang")) as GameObject;
				_Frm = go.GetComponent<UIFrmBaoXiang>();
			}
			return _Frm;
		}
	}

	public bool IsInited
	{
		get
		{
			// A reply that carries an empty list still counts as not loaded, so initIcon keeps
			// retrying.
			return BoxInfoList != null && BoxInfoList.Count > 0 && JdConfList != null && JdConfList.Count > 0;
		}
	}

	public bool IsOverMaxTime
	{
		get
		{
			// A progress id (num1) of 0 marks the over-limit state, and SetDoneNeed then sets both
			// counters to 0.
			return UserJd != null && UserJd.num1 == 0;
		}
	}

	public void Init()
	{
		getBoxInfo();
		getJdConf();
	}

	public void SetParent(Transform parent)
	{
		Icon.SetParent(parent);
		Frm.SetParent(parent);
	}

	private void SetDoneNeed()
	{
		if (IsOverMaxTime)
		{
			Need = Done = 0;
		}
		else
		{
			// For example, if the config's val1 is 50 and UserJd.val is 70, then Need is 50 and
			// Done is Min(70, 50) = 50.
			BaoXiangJdConf jdConf = Self.getJdConfById(UserJd.num1);
			Need = jdConf.val1;
			Done = Mathf.Min(UserJd.val, Need);
		}
	}

	/// <summary>
	/// 获取宝箱列表信息。
	/// </summary>
	public void getBoxInfo()
	{
		if (isReqBoxInfo)
		{
			return;
		}
		isReqBoxInfo = true;
		ApiWWW.request("BaoXiang", "getBoxInfo", null, null, getBoxInfoCallback);
	}

	/// <summary>
	/// 获取宝箱列表信息回调。
	/// </summary>
	private void getBoxInfoCallback(int status, string msg, object arg, string text)
	{
		isReqBoxInfo = false;
		BaoXiangBoxInfoRet Ret = new BaoXiangBoxInfoRet();
		try
		{
			// A non-zero status or empty text leaves BoxInfoList unchanged and logs nothing.
			if (status == 0 && text != string.Empty)
			{
				Ret = JsonMapper.ToObject<BaoXiangBoxInfoRet>(text);
				if (Ret.data != null && Ret.data.list != null)
				{
					// The whole list is replaced rather than merged.
					BoxInfoList = Ret.data.list;
				}
			}
		}
		catch (Exception e)
		{
			Debug.LogError("BaoXiangManager.getBoxInfoCallback: StackTrace=" + e.StackTrace + ", Message=" + e.Message);
		}
	}

	/// <summary>
	/// 获取所有的宝箱进度列表信息。
	/// </summary>
	public void getJdConf()
	{
		if (isReqJdConf)
		{
			return;
		}
		isReqJdConf = true;
		ApiWWW.request("BaoXiang", "getJdConf", null, null, getJdConfCallback);
	}

	/// <summary>
	/// 获取所有的宝箱进度列表信息回调。
	/// </summary>
	private void getJdConfCallback(int status, string msg, object arg, string text)
	{
		isReqJdConf = false;
		BaoXiangJdConfRet Ret = new BaoXiangJdConfRet();
		try
		{
			if (status == 0 && text != string.Empty)
			{
				Ret = JsonMapper.ToObject<BaoXiangJdConfRet>(text);
				if (Ret.data != null && Ret.data.list != null)
				{
					JdConfList = Ret.data.list;
				}
			}
		}
		catch (Exception e)
		{
			Debug.LogError("BaoXiangManager.getJdConfCallback: StackTrace=" + e.StackTrace + ", Message=" + e.Message);
		}
	}

	/// <summary>
	/// 获取用户当前宝箱宝箱进度信息。
	/// </summary>
	public void getUserJd(int type)
	{
		if (isReqUserJd)
		{
			return;
		}
		isReqUserJd = true;
		BaoXiangBoxInfo boxInfo = getBoxInfoCurRoom();
		if (boxInfo == null)
		{
			// The flag is cleared here so that a later call, made once a box exists, is not
			// blocked.
			isReqUserJd = false; // 当前房间没有宝箱
			return;
		}
		Dictionary<string, string> data = new Dictionary<string, string> {
			{ "boxid", boxInfo.id.ToString() },
		};
		ApiWWW.request("BaoXiang", "getUserJd", data, null, getUserJdCallback);
	}

	/// <summary>
	/// 获取用户当前宝箱宝箱进度信息回调。
	/// </summary>
	private void getUserJdCallback(int status, string msg, object arg, string text)
	{
		isReqUserJd = false;
		BaoXiangUserJdRet Ret = new BaoXiangUserJdRet();
		try
		{
			// A failure is turned into an exception so the catch logs it, and UserJd keeps its
			// previous value.
			if (status != 0 || text == string.Empty)
			{
				throw new Exception(msg);
			}
			Ret = JsonMapper.ToObject<BaoXiangUserJdRet>(text);

			UserJd = Ret.data.jd;
			SetDoneNeed();
			Icon.Show();
		}
		catch (Exception e)
		{
			Debug.LogError("BaoXiangManager.getUserJdCallback: StackTrace=" + e.StackTrace + ", Message=" + e.Message);
		}
	}

	/// <summary>
	/// 获取宝箱打开时会送出的道具列表。
	/// </summary>
	/// <param name="isShow">是否打开宝箱领取窗口。</param>
	public void getBoxPrize(bool isShow)
	{
		if (isReqBoxPrize)
		{
			return;
		}
		isReqBoxPrize = true;
		BaoXiangBoxInfo boxInfo = getBoxInfoCurRoom();
		if (boxInfo == null)
		{
			isReqBoxPrize = false; // 当前房间没有宝箱
			return;
		}
		Dictionary<string, string> data = new Dictionary<string, string> {
			{ "boxid", boxInfo.id.ToString() },
		};
		// isShow travels as the request argument and comes back as arg in getBoxPrizeCallback.
		ApiWWW.request("BaoXiang", "getBoxPrize", data, isShow, getBoxPrizeCallback);
	}

	/// <summary>
	/// 获取宝箱打开时会送出的道具列表回调。
	/// </summary>
	public void getBoxPrizeCallback(int status, string msg, object arg, string text)
	{
		isReqBoxPrize = false;
		BaoXiangBoxPrizeRet Ret = new BaoXiangBoxPrizeRet();
		try
		{
			if (status != 0 || text == string.Empty)
			{
				throw new Exception(msg);
			}
			Ret = JsonMapper.ToObject<BaoXiangBoxPrizeRet>(text);
			if (Ret.data != null)
			{
				BoxPrizeData = Ret.data;
				// initIcon passes false, so on that path the prize data is only cached and the
				// window stays closed.
				if ((bool)arg)
				{
					Frm.ShowCallback();
				}
			}
		}
		catch (Exception e)
		{
			Debug.LogError("BaoXiangManager.getBoxPrizeCallback: StackTrace=" + e.StackTrace + ", Message=" + e.Message);
		}
	}

	/// <summary>
	/// 开宝箱领取。
	/// </summary>
	public void getReward(int idx)
	{
		if (isReqGetReward)
		{
			return;
		}
		isReqGetReward = true;
		BaoXiangBoxInfo boxInfo = getBoxInfoCurRoom();
		if (boxInfo == null)
		{
			isReqGetReward = false; // 当前房间没有宝箱
			return;
		}
		Dictionary<string, string> data = new Dictionary<string, string> {
			{ "boxid", boxInfo.id.ToString() },
		};
		// The slot index travels as arg and is handed back to Frm.ShowReward.
		ApiWWW.request("BaoXiang", "getReward", data, idx, getRewardCallback);
	}

	/// <summary>
	/// 开宝箱领取回调。
	/// </summary>
	private void getRewardCallback(int status, string msg, object arg, string text)
	{
		// On success isReqGetReward stays true, so further getReward calls are ignored until
		// IsReqGetReward is set to false. Only the error path below clears it.
		BaoXiangRewardRet Ret = new BaoXiangRewardRet();
		try
		{
			if (status != 0 || text == string.Empty)
			{
				throw new Exception(msg);
			}
			Ret = JsonMapper.ToObject<BaoXiangRewardRet>(text);

			UserJd = Ret.data.jd;
			SetDoneNeed();
			Icon.Show();
			Frm.ShowReward((int)arg, Ret.data.list);
		}
		catch (Exception e)
		{
			isReqGetReward = false;
			Debug.LogError("BaoXiangManager.getRewardCallback: StackTrace=" + e.StackTrace + ", Message=" + e.Message);
		}
	}

	public bool IsReqGetReward
	{
		get { return isReqGetReward; }
		set { isReqGetReward = value; }
	}

	/// <summary>
	/// 刷新宝箱里的奖品
	/// </summary>
	public void refresh()
	{
		// There is no busy flag here, so each call sends its own request.
		BaoXiangBoxInfo boxInfo = getBoxInfoCurRoom();
		Dictionary<string, string> data = new Dictionary<string, string> {
			{ "boxid", boxInfo.id.ToString() },
		};
		ApiWWW.request("BaoXiang", "refresh", data, null, refreshCallback);
	}

	/// <summary>
	/// 刷新宝箱里的奖品回调
	/// </summary>
	private void refreshCallback(int status, string msg, object arg, string text)
	{
		BaoXiangRefreshRet Ret = new BaoXiangRefreshRet();
		try
		{
			if (status == 0 && text != string.Empty)
			{
				Ret = JsonMapper.ToObject<BaoXiangRefreshRet>(text);
				if (Ret.data != null)
				{
					BoxPrizeData = Ret.data;
				}
			}
		}
		catch (Exception e)
		{
			// A parse error is reported as status 1 with a fixed message. Frm.RefreshCallback runs
			// on every path, and a server failure passes through its own status and msg.
			status = 1;
			msg = "宝箱刷新失败。";
			Debug.LogError("BaoXiangManager.refreshCallback: StackTrace=" + e.StackTrace + ", Message=" + e.Message);
		}
		Frm.RefreshCallback(status, msg, arg);
	}

	/// <summary>
	/// 获取当前房间的宝箱信息。
	/// </summary>
	public BaoXiangBoxInfo getBoxInfoCurRoom()
	{
		RoomType RoomType = Room.GetCurrRoomType();
		if (RoomType == null)
		{
			return null;
		}

		int roomIdx = RoomType.RoomIndex;
		// The first box whose roomid equals the room's RoomIndex wins. The method returns null
		// when there is no current room type or no box matches.
		for (int i = 0; i < BoxInfoList.Count; i++)
		{
			if (BoxInfoList[i].roomid == roomIdx)
			{
				return BoxInfoList[i];
			}
		}
		return null;
	}

	public BaoXiangBoxInfo getBoxInfoById(int id)
	{
		for (int i = 0; i < BoxInfoList.Count; i++)
		{
			if (BoxInfoList[i].id == id)
			{
				return BoxInfoList[i];
			}
		}
		return null;
	}

	public BaoXiangJdConf getJdConfByIdAndGroup(int id, int group)
	{
		for (int i = 0; i < JdConfList.Count; i++)
		{
			// Both the id and the group must match, and the first match is returned.
			if (JdConfList[i].group == group && JdConfList[i].id == id)
			{
				return JdConfList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 当前房间宝箱的进度。
	/// </summary>
	public BaoXiangJdConf getJdConfById(int id)
	{
		BaoXiangBoxInfo boxInfo = getBoxInfoCurRoom();
		// Needs UserJd and a box for the current room to be set.
		return getJdConfByIdAndGroup(UserJd.num1, boxInfo.group3);
	}

	public void MessageLogic_event_DecodeMsg_2_11(int ret, int opt, CurrRoomInfo roomInfo, string desc)
	{
		if (ret == 1 && opt == 1)
		{
			// BaoXiangManager is not a MonoBehaviour, so the coroutine runs on UIManage.
			UIManage.Self.StartCoroutine(BaoXiangManager.Self.initIcon(1));
		}
	}

	public void MessageLogic_event_DecodeMsg_2_99()
	{
		UIManage.Self.StartCoroutine(BaoXiangManager.Self.initIcon(2));
	}

	private IEnumerator initIcon(int type)
	{
		// Starting from a counter of 0, the 11th failed check raises it to 11 and stops the
		// retries, about 5.5 seconds after the first call.
		yield return new WaitForSeconds(0.5f);
		Debug.LogFormat("BaoXiangManager.initIcon: type={0}, IsInited={1}, initIconTryTime={2}", type, IsInited, initIconTryTime);
		if (IsInited)
		{
			initIconTryTime = 0;
			getUserJd(type);
			getBoxPrize(false);
		}
		else
		{
			if (++initIconTryTime > 10)
			{
				yield break;
			}
			// Retrying starts a new coroutine, and each one waits another 0.5 seconds before
			// checking.
			UIManage.Self.StartCoroutine(initIcon(type));
		}
	}
}
