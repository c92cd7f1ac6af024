/*
 * Exercises public client calls directly, the way their callers would, against local servers after
 * logging in. It covers friend, gift, game list and pay config calls on `OperWWW`; bag, task,
 * prize, shop, upload and icon calls on `GameWWW`; prize exchange on `Award`; and game-server
 * messages on `MessageLogic`. Each test hooks the relevant events or callbacks and waits with
 * `Until` for the expected count. It then compares the client player `Me` with the server account
 * `Acc`. Some tests stop the web server to check that callbacks still report failure, and restart
 * it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// 调用方已被删去的公开调用, 像调用方那样调用, 读它交出的结果:
// W1 好友/礼物/更多游戏/充值配置 (OperWWW), W2 背包/任务/奖励/商城/上传/图标 (GameWWW), W3 奖品兑换 (Award), W4 MessageLogic
public class PublicCallTests : Hall
{
	/// <summary>
	/// `Me` is the client's view of the player, while `Acc` is the server account for the same uid.
	/// </summary>
	static Player Me { get { return Desk.Players[0]; } }
	static UserAccount Acc { get { return Store.ByUid(10001); } }
	/// <summary>
	/// Returns 0 when the bag does not hold the item.
	/// </summary>
	static int Count(int item) { ItemSrc it = Me.Bag.FindItem(item); return it == null ? 0 : it.Count; }
	readonly List<string> logs = new List<string>();
	void Log(LogType t, string s) { lock (logs) logs.Add(s); }
	WWW http;
	void OnHttp(int r, float b, float e, float d, WWW www, string msg, object[] args) { http = www; }
	/// <summary>
	/// Unhooks the log listener so it does not outlive the test.
	/// </summary>
	public override void Dispose() { Debug.Logged -= Log; base.Dispose(); }

	[Fact]
	public void FriendsAddListMessageMarkReadAndDelete()
	{
		Login();
		List<string> chat = new List<string>(), fr = new List<string>();
		OperWWW.Self.event_mychatoper += (text, oper, fuid, sms) => chat.Add(oper + ":" + text);
		OperWWW.Self.event_myfriendoper += (oper, ret, msg, n) => fr.Add(oper + "," + ret + "," + n);
		// Oper codes as used here: 2 adds, 1 lists, 5 sends a message, 4 fetches unread, 10 marks
		// read and 3 deletes; list results are recorded as oper,result,count.
		OperWWW.Self.friendOper(2, "10002", "", false);
		Until(() => chat.Count == 1);
		Assert.Contains("已添加 玩家2 为好友", chat[0]);
		OperWWW.Self.friendOper(1, "", "", true);
		Until(() => fr.Count == 1);
		Assert.Equal("1,1,0", fr[0]);
		Assert.Equal("玩家2", MyFriendStore.FindFriend("10002").nick);

		// 留言 (10段格式) 给自己: 收取未读, 本地记录, 标为已读
		string now = OperWWW.Self.ConvertDateTimeInt(DateTime.Now).ToString();
		// The message is ten fields joined by the separator, sent to our own uid so it comes back
		// as unread.
		string sms = string.Join("υσξ", Me.Nick, Me.TouX, 0, now, "你好", Me.Uid, Me.m_Coin0, Me.m_Coin3, 1, "null");
		OperWWW.Self.friendOper(5, "10001", sms, false);
		Until(() => chat.Count == 2);
		Assert.Contains("发送成功", chat[1]);
		OperWWW.Self.addlocalsms(now, sms, "10001");
		OperWWW.Self.friendOper(4, "", "", false);
		Until(() => fr.Count == 2);
		Assert.Equal("4,1,1", fr[1]);
		MyFriendStore m = MyFriendStore.myMsgList.Single();
		Assert.Equal("你好", m.msg);
		string local = Path.Combine(GameConfig.GameDataPath + "10001", "10001");
		// The local message record is written asynchronously to dataPath/10001/10001, so the test
		// waits for its contents.
		Until(() => File.Exists(local) && File.ReadAllText(local).Contains("To"));
		// Marking as read uses the message time as its key, after which the unread list is empty
		// and a new fetch counts 0.
		OperWWW.Self.friendOper(10, "10001", m.stime, false);
		Until(() => chat.Count == 3);
		Assert.Empty(MyFriendStore.myMsgList);
		OperWWW.Self.friendOper(4, "", "", false);
		Until(() => fr.Count == 3);
		Assert.Equal("4,1,0", fr[2]);

		OperWWW.Self.friendOper(3, "10002", "", false);
		Until(() => chat.Count == 4);
		Assert.Contains("已删除好友 玩家2", chat[3]);
		Assert.Empty(Acc.Friends);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void GiftsFromBagAndShopArriveAreAcceptedAndCounted()
	{
		Login();
		List<string> gift = new List<string>();
		List<giftrec> counts = null;
		OperWWW.Self.event_mygiftoper += (oper, ret, msg, v) => gift.Add(oper + "," + ret + "," + msg + "," + v);
		OperWWW.Self.event_mygetgiftoper += (oper, ret, msg, list) => counts = list;
		// 从背包送一朵鲜花, 再从商城买一朵送出 (都送给自己, 好收礼)
		Until(() => Count(5) == 2);             // 背包 (2_72) 已到
		OperWWW.Self.get_send_giftOper(5, GameConfig.SrcItemList.GetSrcItemById(5), "10001", "玩家1");
		// Oper 100 reports the send from the bag, which takes the flower count from 2 to 1.
		Until(() => gift.Contains("100,1,,0"));
		Assert.Equal(1, Count(5));
		Assert.Equal(1, Acc.Bag[5]);
		Until(() => Acc.Tasks.ContainsKey(10));           // 送鲜花的任务
		Assert.Contains("10001", File.ReadAllText(GameConfig.GameDataPath + "10001//gift_send10001"));
		OperWWW.Self.Send_HiddenGift(5, ShopConfig.GetShopItemByShopid(GameConfig.ShopList, 1, 5), "10001", "玩家1");
		// Sending a shop gift charges coin slot 1, and the send list then holds both gifts.
		Until(() => Acc.Coins[1] == 19);
		Until(() => OperWWW.Self.SendList_OnTime.Count == 2);

		OperWWW.Self.giftOper(3, "", 0);
		Until(() => gift.Any(g => g.StartsWith("3,")));
		Assert.Contains("3,1,,2", gift);
		Assert.Equal("玩家1", GiftList.giftlist[1].nick);
		// Accepts the first pending gift, which is a flower (item 5).
		OperWWW.Self.giftOper(4, GiftList.giftlist[0].autoid, 5);
		Until(() => gift.Any(g => g.StartsWith("4,")));
		Assert.Contains("4,1,收下了 鲜花x1,5", gift);
		OperWWW.Self.get_send_giftOper(2, null, "10001", "");
		Until(() => counts != null);
		// The received-gift counts list one flower under id 5.
		Assert.Equal("1", counts.Single(c => c.id == "5").num);
		giftstore.mygiftstore.Clear();
		OperWWW.Self.PushGiftStore();            // 礼物店: 可送的物品
		// The gift store is cleared first so only what `PushGiftStore` adds is checked.
		Assert.Equal(new[] { 5, 6 }, giftstore.mygiftstore.Select(g => g.itemsrc.Srcid));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MoreGamesListAndPayConfig()
	{
		Login();
		string got = null;
		OperWWW.Self.event_mygameoper += (type, ret, msg) => got = ret + msg;
		OperWWW.Self.GameIconXML();
		Until(() => got != null);
		Assert.Equal("1", got);
		Assert.Equal(GameConfig.GameName, OperWWW.GameshowList.Single().item.name);
		Assert.Contains("\n", OperWWW.guanggaostr);

		WWW www = null;
		UIManage.Self.StartCoroutine(GameWWW.WWW(OperWWW.GetChongzhi_Url(), null, 5, 5, 0, (r, b, e, d, w, a) => www = w, null));
		Until(() => www != null);
		Assert.Contains("bl=\"1000\"", www.text);
		Debug.Logged += Log;
		// The pay config is handed on only on Android, so the platform is switched just for this
		// call and then set back.
		Engine.Platform = RuntimePlatform.Android;
		OperWWW.PushXML(www.text);
		Engine.Platform = RuntimePlatform.LinuxPlayer;
		Assert.Contains(logs, l => l.Contains("setPayXml(" + www.text));
	}

	[Fact]
	public void BagAndTaskPrize()
	{
		Login();
		List<string> res = new List<string>();
		GameWWW.GetBagItem(Me.Uid, Me.pwdMd5, Me.sp, null, (r, msg) => res.Add("bag" + r));
		Until(() => res.Count == 1);
		Assert.Equal("bag0", res[0]);
		Assert.Equal(new[] { 1, 3, 5, 6, 101 }, Me.Bag.MyItem.Select(i => i.Srcid).OrderBy(i => i));
		Assert.Equal(3, Count(1));
		// 任务3 领奖: 任务3 的奖品 (2个喇叭)
		long coin = Me.m_Coin0;
		GameWWW.SetTaskInfo(Me.Uid, Me.pwdMd5, Me.sp, 3, 2, null, (r, msg, id, st) => res.Add(r + "," + id + "," + st));
		Until(() => res.Count == 2);
		Assert.Equal("0,3,2", res[1]);
		Assert.Equal(2, Me.Task.TaskList.Single(t => t.TaskID == 3).TaskState);
		Assert.Equal(5, Count(1));
		Assert.Equal(coin, Me.m_Coin0);
		Assert.Empty(Engine.Errors);
		// 网络失败: 回调照样收到失败
		WebServer.Stop();
		GameWWW.SetTaskInfo(Me.Uid, Me.pwdMd5, Me.sp, 3, 2, null, (r, msg, id, st) => res.Add(r + "," + id + "," + st));
		Until(() => res.Count == 3);
		// With the web server down the callback still comes, with result 1000 and id and state 0.
		Assert.Equal("1000,0,0", res[2]);
		WebServer.Start(StandInServers.WebPort);
	}

	// 修改性别头像 / 账号 (Regest): 服务器拒绝或网络失败时回调失败, 不报成功
	[Fact]
	public void SexHeadAndAccountEditsReportRefusalAndNetworkFailure()
	{
		WaitLoginChoice();
		List<int> res = new List<int>();
		RegistResult cb = (t, r, u, p, sp, str) => res.Add(r);
		// A known account succeeds with 0 and its head becomes 3; an unknown one gets a non-zero
		// result; with the web server down the result is 1000.
		MessageLogic.instance.StartCoroutine(Regest.IESetSexAndHead("test1", 1, 1, 3, "", "", cb));
		Until(() => res.Count == 1);
		Assert.Equal(0, res[0]);
		Assert.Equal(3, Acc.TouX);
		MessageLogic.instance.StartCoroutine(Regest.IESetSexAndHead("nobody", 1, 1, 3, "", "", cb));
		Until(() => res.Count == 2);
		Assert.NotEqual(0, res[1]);
		WebServer.Stop();
		MessageLogic.instance.StartCoroutine(Regest.IESetPlayerInfo("10001", "newname", 1, 1, 3, "", "", cb));
		Until(() => res.Count == 3);
		Assert.Equal(1000, res[2]);
		WebServer.Start(StandInServers.WebPort);
	}

	[Fact]
	public void VipKingHuAndLoginPrizes()
	{
		// Set before login so the login prize and the VIP prize use this level.
		Acc.VipLevel = 700;
		Login();
		Until(() => Shown<UIFrmLibaoDl>());     // 登录奖励 (类型3, 登录时由 UIManage 领取)
		Assert.Equal(51000, Acc.Coins[0]);
		List<string> res = new List<string>();
		GetPrizeCallback cb = (r, msg, type, day) => res.Add(type + ":" + r + "," + day);
		GameWWW.GetPrize(Me.Uid, Me.pwdMd5, Me.sp, 1, 0, null, cb);
		Until(() => res.Count == 1);
		Assert.Equal("1:0,0", res[0]);
		Assert.Equal(0, Me.VipPrizeCount);
		// The VIP prize adds 2000 to the 51000 left after the login prize.
		Assert.Equal(53000, Acc.Coins[0]);      // VIP1 的每日奖励
		Me.Kinghucount = 1;
		// Prize type 2 with value 3 sets `KingHuKG` to 3 and uses up the one king-hu count.
		GameWWW.GetPrize(Me.Uid, Me.pwdMd5, Me.sp, 2, 3, null, cb);
		Until(() => res.Count == 2);
		Assert.Equal("2:0,3", res[1]);
		Assert.Equal(3, Me.KingHuKG);
		Assert.Equal(0, Me.Kinghucount);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BuyByWebUploadFileAndIcons()
	{
		Login();
		List<string> res = new List<string>();
		ShopConfig.BuyItemByWeb(Me.Uid, Me.pwdMd5, Me.sp, GameConfig.ShopList, 1, 3, 2, null, (r, msg, tid, n, ct, x) => res.Add(r + msg + tid + "," + n + "," + ct));
		Until(() => res.Count == 1);
		Assert.Equal("0购买成功3,2,1", res[0]);
		Assert.Equal(16, Acc.Coins[1]);
		// The bag held 5 of item 3, and buying 2 makes 7.
		Assert.Equal(7, Acc.Bag[3]);

		GameWWW.UpLoadFile(GameConfig.URL_UpLoadYuYin, Me.Uid, Me.pwdMd5, new byte[] { 1, 2, 3 }, (r, name) => res.Add(r + ":" + name));
		Until(() => res.Count == 2);
		// The stored file name starts with the uid followed by an underscore.
		Assert.StartsWith("0:10001_", res[1]);

		// 图标: 下载后存在本地, 事件通知
		ItemSrc item = GameConfig.SrcItemList.CloneItem(5, 1);     // 如背包里的物品
		ShopItem shop = new ShopItem { Itemid = 6, ItemImg = "item_6.png" };
		gameid game = new gameid { id = "1", ico = "game_1.png" };
		int done = 0;
		// Each of the three download events adds one, so `done` reaches 3 when every icon has been
		// downloaded.
		ItemSrc.eventDownSrcItemIco += i => done++;
		ShopConfig.DownIco += i => done++;
		gameid.GameIcoDown += i => done++;
		// No icon is cached yet, so the first call returns null and starts the download.
		Assert.Null(item.GetItemIco());
		shop.GetShopIco();
		game.GetGameIco();
		Until(() => done == 3);
		Assert.Equal(48, item.GetItemIco().width);
		Assert.True(File.Exists(GameConfig.GameDataPath + GameConfig.ImgDataPath + "game_1.png"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AwardCatalogueImageExchangeAndContact()
	{
		Acc.Coins[5] = 150;
		Login();
		// These statics would be set by the exchange screen when it opens, so they are set here by
		// hand.
		Award.mon = UIManage.Self;          // 兑奖界面 (已删去) 打开时设置
		Award.dh_myinfo = new dh_userInfo();
		Award.IsLoadXml = false;
		HallUrl("UrlGetPrizeInfo", new[] { GameConfig.UrlGetPrizeInfo[0] });   // 目录只有一个地址
		UIManage.Self.StartCoroutine(Award.askAwardXml());
		Until(() => Award.IsLoadXml);
		Assert.Equal(new[] { 1, 3 }, Award.awardCurrAwardArr[0].Select(a => a.awardID));
		GameAwards phone = Award.awardCurrAwardArr[1].First(a => a.awardID == 1);
		GameAwards got = null;
		Award.eventLoadImgFinish += a => got = a;
		Award.DownLoadAwardImg(phone);
		Until(() => got == phone);
		Assert.Equal(80, phone.image.width);

		// Before exchanging, the check returns 0 for the player and 1 for the missing contact
		// info.
		Assert.Equal(0, phone.CheckAward(Me));
		Assert.Equal(1, phone.CheckAwardUInfo());
		List<int> res = new List<int>();
		// Without a phone number the request returns 5; with one it returns 9 and takes 100 from
		// coin slot 5, leaving 50.
		Award.askGetPrize(phone, r => res.Add(r));
		Until(() => res.Count == 1);
		Assert.Equal(5, res[0]);
		Award.dh_myinfo.TelMoney = "13800000000";
		Award.askGetPrize(phone, r => res.Add(r));
		Until(() => res.Count == 2);
		Assert.Equal(9, res[1]);
		Assert.Equal(50, Me.m_Coin5);
		Assert.Equal(6, phone.CheckAward(Me));
		Award.dh_myinfo = new dh_userInfo();
		// Starting from empty contact info, asking the server brings back the saved phone number.
		Award.askGetUserInfo();
		Until(() => Award.dh_myinfo.TelMoney == "13800000000");
	}

	[Fact]
	public void PasswordAidTaskRewardAndBuyOverGameServer()
	{
		Login();
		Until(() => Shown<UIFrmLibaoDl>());     // 登录奖励已到账, 再让玩家破产
		// Waits for the login prize before setting coins to 500, so that prize does not overwrite
		// the low balance the aid request needs.
		Acc.Coins[0] = 500;
		List<string> ev = new List<string>();
		MessageLogic.event_DecodeMsg_2_31 += (opt, ret, v1, v2) => ev.Add("pwd" + opt + ret);
		MessageLogic.event_DecodeMsg_2_30 += (opt, ret, coin) => ev.Add("aid" + ret + "," + coin);
		MessageLogic.event_DecodeMsg_2_50 += (type, coins) => ev.Add("task" + type + "," + coins[0].coinNum);
		MessageLogic.event_DecodeMsg_2_76 += (ret, id, num, ct, gid, gnum, desc) => ev.Add("buy" + ret + "," + gid + "," + gnum + desc);
		MessageLogic.SendMsg_2_31(1, MessageData.PwdMd5("123456"), MessageData.PwdMd5("654321"), 0);
		Until(() => ev.Count == 1);
		Assert.Equal("pwd11", ev[0]);
		Assert.Equal(MessageData.PwdMd5("654321"), Acc.PwdMd5);
		MessageLogic.SendMsg_2_30();
		Until(() => ev.Count == 2);
		// Aid adds 2000 (500 to 2500), and the task reward then adds 500 to reach 3000.
		Assert.Equal("aid0,2000", ev[1]);
		Until(() => Me.m_Coin0 == 2500);
		MessageLogic.SendMsg_2_50(1);
		Until(() => ev.Count == 3);
		Assert.Equal("task1,500", ev[2]);
		Until(() => Me.m_Coin0 == 3000);
		MessageLogic.SendMsg_2_76(5, 2, 1);
		Until(() => ev.Count == 4);
		// Buying 2 of item 5 gives result 1, leaves 18 in coin slot 1 and raises the flower count
		// to 4.
		Assert.Equal("buy1,5,2", ev[3]);
		Assert.Equal(18, Me.m_Coin1);
		Assert.Equal(4, Count(5));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RechargeUrlAndDownloads()
	{
		Login();
		Debug.Logged += Log;
		// The recharge call returns -1 and opens the pay URL, whose full query, key included, is
		// checked in the log.
		Assert.Equal(-1, MessageLogic.chongzhi(6));
		string key = GameSDK.GetInputMoneyKey("test1" + Me.sp + "6");
		Assert.Contains(logs, l => l.Contains("OpenURL " + GameConfig.URL_InputMoney + "?userid=test1&sp=" + Me.sp + "&uid=10001&money=6&key=" + key));
		WWW res = null;
		MessageLogic.WWWLoadRes("game/gametip.xml", null, (r, arg, www) => res = www);
		// HttpHelper 是 internal 类: 经反射调用, 回调用本类的方法
		Type h = typeof(GameWWW).Assembly.GetType("HttpHelper");
		// The nested callback type is internal too, so the delegate is built by name and bound to
		// `OnHttp`.
		Delegate cb = Delegate.CreateDelegate(h.GetNestedType("WWWCallBack"), this, "OnHttp");
		UIManage.Self.StartCoroutine((System.Collections.IEnumerator)h.GetMethod("WWW").Invoke(null, new object[] { GameConfig.URL_Rank[0], null, 3, 6f, 0f, cb, null }));
		Until(() => res != null && http != null);
		Assert.Contains("<gameTips>", res.text);
		Assert.Contains("<userNick>玩家1</userNick>", http.text);
	}
}
