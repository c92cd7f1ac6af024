/*
 * Lazily created singleton that drives rewarded and interstitial ads from server configuration.
 * GetConf asks the server through ApiWWW, and its callback caches the parsed data in ConfData and
 * raises GetConfEvent. GetBonus and ShowDailyGiftBag send follow-up requests whose callbacks
 * replace ConfData.list with the server's updated counts and raise the same event. The Show
 * methods decide whether to call Plugins.PlayAd by checking these counts, a cooldown measured in
 * server time, and a random rate. Until GetConf has succeeded, ConfData is null and most Show
 * methods return without doing anything.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class AdManager {

	private static AdManager _instance = null;
	public static AdManager Self {
		get {
			if (_instance == null) {
				_instance = new AdManager ();
			}
			return _instance;
		}
	}
	
	public const int TypeFreeCoin = 1;
	public const int TypeDailyGiftBag = 2;
	public const int TypeInsert = 3;

	public const string KeyFreeCoin = "free_coin";
	public const string KeyDailyGiftBag = "daily_gift_bag";
	public const string KeyInsert = "insert";

	/// <summary>
	/// Maps ad keys to the numeric req_type sent to the server. Only the free coin and daily gift
	/// bag keys are listed, so GetBonus must be given one of these two.
	/// </summary>
	public static Dictionary<string, int> AdKey2TypeDict = new Dictionary<string, int> {
		{KeyFreeCoin, TypeFreeCoin},
		{KeyDailyGiftBag, TypeDailyGiftBag},
	};

	private AdManager() {}

	/// <summary>
	/// Server time in seconds of the last confirmed free-coin ad. It starts at 0, so the first
	/// check passes once server time reaches gapShowTime.
	/// </summary>
	private int lastShowTime = 0;

	private int gapShowTime = 60; // 间隔时间 秒

	public AdGetConfData ConfData = null;

	public event AdManagerGetConfEvent GetConfEvent;

	public void GetConf() {
		var args = new Dictionary<string, string> {
		};
		ApiWWW.request("Ad", "getConf", args, null, GetConfCallback);
	}

	/// <summary>
	/// ConfData is replaced only when the response parses and carries data. Any exception is logged
	/// and not rethrown, and the previous ConfData is kept.
	/// </summary>
	void GetConfCallback(int status, string msg, object arg, string text) {
		AdGetConfRet resp = new AdGetConfRet ();
		try {
			if (status == 0 && text != string.Empty) {
				resp = JsonMapper.ToObject<AdGetConfRet> (text);
				if (resp.data != null) {
					ConfData = resp.data;
					if(GetConfEvent != null) {
						GetConfEvent();
					}
				}
			}
		} catch (System.Exception ex) {
			Debug.LogError("AdManager.GetConfCallback: StackTrace="+ex.StackTrace+", Message="+ex.Message);	
		}
	}

	// 是否要显示每日礼包按钮
	public bool isShowDailyGiftBag {
		get {
			if (GameConfig.DailyGiftEnable <= 0) {
				return false;
			}
			if(ConfData == null || ConfData.list == null) {
				return false;
			}

			// The list is keyed by the type number as a string, so the daily gift bag entry is
			// "2".
			AdGetConfInfo info = ConfData.list [TypeDailyGiftBag.ToString ()];
			// The button shows only while ucount is below count. For example, count 3 and ucount 3
			// hides it.
			if( info.count <= info.ucount) {
				return false;
			}

			return true;
		}
	}

	public void GetBonus(string key) {
		var args = new Dictionary<string, string> {
			{"req_type", AdKey2TypeDict[key].ToString()},
		};
		ApiWWW.request("Ad", "getBonus", args, null, GetBonusCallback);
	}
	
	void GetBonusCallback(int status, string msg, object arg, string text) {
		AdGetConfRet resp=new AdGetConfRet ();
		try {
			if (status == 0 && text != string.Empty) {
				resp = JsonMapper.ToObject<AdGetConfRet> (text);
				if (resp.data != null) {

					// Only the list is refreshed. If ConfData is still null, the new list is
					// discarded, but the event below is still raised.
					if(ConfData != null) {
						ConfData.list = resp.data.list;
					}

					if(GetConfEvent != null) {
						GetConfEvent();
					}

					string coinMsg = string.Empty;
					int i = 0;
					// Builds text such as "Ax100, Bx2", where the separator is added before every
					// entry except the first. A key that is not an integer makes int.Parse throw,
					// so the catch below logs it and no tip is shown.
					foreach (KeyValuePair<string, int> kv in resp.data.bonus) {	// key=itemId, value=count
						int itemId = int.Parse(kv.Key);
						int count = kv.Value;
						ItemSrc src = GameConfig.SrcItemList.GetSrcItemById(itemId);
						coinMsg += string.Format("{2}{0}x{1}", ResHelper.Self.GetItemName(itemId), count, i==0?string.Empty:", ");
						i++;
					}

					UIManage.Self.GetFrm<UIFrmTipsModal> ().Show (string.Format ("恭喜你获得{0}!", coinMsg));
				}
			}
		} catch (System.Exception ex) {
			Debug.LogError("AdManager.GetBonusCallback: StackTrace="+ex.StackTrace+", Message="+ex.Message);	
		}
	}

	private void _showFreeCoin() {
		AdGetConfInfo info = ConfData.list [TypeFreeCoin.ToString ()];
		int coinCount = 0;
		// Sums only the entries whose item id is the coin id. Other bonus items are left out of
		// the displayed amount.
		foreach (KeyValuePair<string, int> kv in info.bonus) {	// key=itemId, value=count
			int itemId = int.Parse (kv.Key);
			if (itemId == ResHelper.ITEM_COIN_ID) {	// coin
				coinCount += kv.Value;
			}
		}
		string msg = string.Format ("观看此广告可获得{2}金币\n已领取{0}/{1}次", info.ucount, info.count, coinCount);
		UIManage.Self.GetFrm<UIFrmTipsModal> ().Show (msg, delegate {
			// The cooldown starts only when the user confirms the dialog, so cancelling it does
			// not use up the minute.
			lastShowTime = MessageLogic.Time_Server;
			Plugins.PlayAd(KeyFreeCoin);
		}, null);
	}

	/// <summary>
	/// 免费金币：手动调用，每分钟最多调用一次
	/// </summary>
	public void ShowFreeCoin() {
		// Example: with gapShowTime 60, lastShowTime 1000 and server time 1045, leftTime is 15 and
		// the user is asked to wait.
		int leftTime = Mathf.CeilToInt (gapShowTime - (MessageLogic.Time_Server - lastShowTime));
		if (leftTime > 0) {
			UIManage.Self.GetFrm<UIFrmTipsModal> ().Show (string.Format ("您观看视频的频率过高，\n请{0}秒后再来!", leftTime));
			return;
		}
		if(ConfData == null) {
			return;
		}
		AdGetConfInfo info = ConfData.list [TypeFreeCoin.ToString ()];
		if(info.count <= info.ucount) {
			UIManage.Self.GetFrm<UIFrmTipsModal> ().Show ("您今日的免费金币次数已用完，\n请明天再来！");
			return;
		}
		_showFreeCoin ();
	}

	/// <summary>
	/// 破产处理，不弹窗
	/// </summary>
	public void ShowDibaoCoin() {
		// Unlike ShowFreeCoin, this path has no cooldown check and shows no message when the ad is
		// unavailable.
		if (GameConfig.FreeCoinEnable == 0 || ConfData == null) {
			return;
		}
		AdGetConfInfo info = ConfData.list [TypeFreeCoin.ToString ()];
		if(info.count <= info.ucount) {
			return;
		}
		_showFreeCoin ();
	}

	/// <summary>
	/// 每日登录礼包：点击时先弹窗提示观看广告获取奖励
	/// </summary>
	public void ShowDailyGiftBagDo() {
		string msg = string.Format ("是否要观看广告来领取奖励？");
		UIManage.Self.GetFrm<UIFrmTipsModal> ().Show (msg, delegate {
			Plugins.PlayAd(KeyDailyGiftBag);
		}, null);
	}

	/// <summary>
	/// 每日登录礼包：确认时调用
	/// </summary>
	public void ShowDailyGiftBag() {
		var args = new Dictionary<string, string> {
			{"req_type", AdKey2TypeDict[KeyDailyGiftBag].ToString()},
		};
		// The server records the showing. The callback then opens the gift bag window for the type
		// the server returns.
		ApiWWW.request("Ad", "addShowTime", args, null, ShowDailyGiftBagCallback);
	}
	
	void ShowDailyGiftBagCallback(int status, string msg, object arg, string text) {
		AdGetConfRet resp=new AdGetConfRet ();
		try {
			if (status == 0 && text != string.Empty) {
				resp = JsonMapper.ToObject<AdGetConfRet> (text);
				if (resp.data != null) {
					
					if(ConfData != null) {
						ConfData.list = resp.data.list;
					}
					
					if(GetConfEvent != null) {
						GetConfEvent();
					}
					
					// The entry is looked up in the freshly updated list, using the type from the
					// response.
					UIManage.Self.GetFrm<UIFrmAdDailyGiftBag> ().Show(ConfData.list[resp.data.type.ToString()]);
				}
			}
		} catch (System.Exception ex) {
			Debug.LogError("AdManager.ShowDailyGiftBagCallback: StackTrace="+ex.StackTrace+", Message="+ex.Message);	
		}
	}

	private int lastInsertTime = 0;

	public void ShowInsert() {
		if (GameConfig.DailyGiftEnable <= 0) {
			return;
		}
		Debug.Log ("ShowInsert～～");
		// Index 0 of Desk.Players is the player checked for VIP status.
		if (Desk.Players [0].VipLevel > 0) { // VIP用户不显示广告
			return;
		}
		if (ConfData == null || ConfData.insert == null) {
			return;
		}
		AdGetConfInsert info = ConfData.insert;

		// info.cd is the server-supplied cooldown in seconds, counted from the last inserted ad
		// that was actually played.
		int leftTime = Mathf.CeilToInt (info.cd - (MessageLogic.Time_Server - lastInsertTime));
		if (leftTime > 0) { // 未到广告时间间隔
			Debug.Log ("ShowInsert: left time=" + leftTime);
			return;
		}
		// new ad available

		if (info.rate <= Random.Range (0, 10000)) {// 广告万分比概率未出现
			return;
		}

		// show ad

		lastInsertTime = MessageLogic.Time_Server;
		Plugins.PlayAd (KeyInsert);
	}

}

/// <summary>
/// These classes are the JSON shapes that JsonMapper fills in, so their field names must match the
/// response keys.
/// </summary>
public class AdGetConfRet {
	public AdGetConfData data;
}

public class AdGetConfData {
	public int type;
	public Dictionary<string, AdGetConfInfo> list;
	public Dictionary<string, int> bonus;
	public AdGetConfInsert insert;
}

public class AdGetConfInfo {
	public int count;
	public int ucount;
	public Dictionary<string, int> bonus;
	public int display;
	public int rmb;
}

public class AdGetConfInsert {
	public int rate;
	public int cd;
}
