/*
 * Covers lobby features L1 to L7 on the desktop and the daily share on Android. Lobby logs in,
 * waits for all three rooms with their descriptions and closes the daily reward, and every test
 * starts from there. Server state is set up under Store.Lock before the client reads it. SlowUrl
 * serves one HTTP reply only when the test releases it, which makes stalled and out-of-order
 * downloads possible.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// L1-L7 大厅的功能
public class LobbyTests : Hall
{
	// 登录, 关掉每日登录奖励 (与大厅的窗口同层), 等房间列表
	internal static void Lobby()
	{
		Login();
		// A non-empty description on the third room shows that the room details have arrived, not
		// just the list.
		Until(() => Shown<UIFrmLibaoDl>() && Room.RoomList.Count == 3 && Room.RoomList[2].roomDesc1 != "");
		Click(Form<UIFrmLibaoDl>(), "close_click");
	}

	// 慢的网络: 连上后, 放行了才回答 body 的网址
	static string SlowUrl(ManualResetEventSlim reply, string body)
	{
		// Port 0 lets the system pick a free port. The listener serves one connection, then stops.
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		System.Threading.Tasks.Task.Run(() =>
		{
			using (TcpClient c = l.AcceptTcpClient())
			{
				// Reads the request once, up to 8192 bytes, and holds the reply until reply is
				// set.
				c.GetStream().Read(new byte[8192], 0, 8192);
				reply.Wait();
				byte[] b = Encoding.UTF8.GetBytes(body);
				// Content-Length is the byte length of the UTF-8 body, which differs from the
				// character count for non-ASCII text.
				byte[] h = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: " + b.Length + "\r\nConnection: close\r\n\r\n");
				c.GetStream().Write(h, 0, h.Length);
				c.GetStream().Write(b, 0, b.Length);
			}
			l.Stop();
		});
		return "http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port + "/";
	}

	static void Keys(string digits)
	{
		// Each digit clicks its own key handler, then OK submits what has been typed.
		foreach (char c in digits) Click(Form<UIFrmInputNum>(), "sm_" + c + "_click");
		Click(Form<UIFrmInputNum>(), "sm_ok_click");
	}

	[Fact]
	public void L1_RoomListEnterRoomSitsAtTable()
	{
		Lobby();
		Assert.Equal("底注2000，携带50000金币以上可进入", Room.RoomList[2].roomDesc1);
		Click(Form<UIFrmRoom>(), "sm_roomItem0");
		Until(() => Shown<uiGameMain>() && Desk.Players.All(p => p.Uid > 0));
		Assert.Equal(1, Room.currRoomInfo.roomIndex);
		Assert.Equal(100, Desk.BaseRate);
		// Two of the seated players are computer players, so the table fills without other
		// clients.
		Assert.Equal(2, Desk.Players.Count(p => p.Nick.StartsWith("电脑")));
	}

	[Fact]
	public void L2_CreatePrivateDeskWithStake()
	{
		Lobby();
		Click(Form<UIFrmRoom>(), "sm_roomitem3");
		UIFrmCharteredRoom frm = Form<UIFrmCharteredRoom>();
		// One press of the add button raises the first stake input to 200.
		Click(frm, "btnAdd1OnClick");
		Assert.Equal("200", Field<UIInput[]>(frm, "InptDijins")[0].value);
		Click(frm, "btnCreate1OnClick");
		Until(() => Shown<uiGameMain>() && Desk.DeskPwd > 0 && Desk.BaseRate == 200);
		Assert.False(Shown<UIFrmCharteredRoom>());
		ServerDesk d = GameServer.Desks.Single(x => x.Pwd == Desk.DeskPwd);
		Assert.Equal(200, d.Dijin);
		Assert.Equal(10001, d.Owner);
	}

	[Fact]
	public void L2_FindPrivateDeskByNumberAndJoin()
	{
		// Builds a private desk on the server through its private NewDesk: room 0, password 4321,
		// stake 300, owned by test2.
		lock (Store.Lock)
			typeof(GameServer).GetMethod("NewDesk", BindingFlags.NonPublic | BindingFlags.Static)
				.Invoke(null, new object[] { GameServer.Rooms[0], 4321, 300, Store.ByUserid("test2").Uid });
		Lobby();
		Click(Form<UIFrmRoom>(), "sm_roomitem3");
		Click(Form<UIFrmCharteredRoom>(), "btnFindOnClick");
		Assert.True(Shown<UIFrmInputNum>());
		Keys("999");
		Keys("9");
		Until(() => Shown<UIFrmGirlTips>());
		Assert.Contains("桌子不存在", Screen());
		Click(Form<UIFrmGirlTips>(), "sm_ok_click");
		// Four deletes clear the four digits typed so far before the right number is entered.
		for (int i = 0; i < 4; i++) Click(Form<UIFrmInputNum>(), "sm_del_click");
		Keys("4321");
		Until(() => Shown<UIFrmFindDesk>());
		Assert.False(Shown<UIFrmInputNum>());
		Assert.Contains("房主：玩家2", Screen());
		Assert.Contains("底金：300", Screen());
		Click(Form<UIFrmFindDesk>(), "btnEnterOnClick");
		Until(() => Shown<uiGameMain>() && Desk.DeskPwd == 4321 && Desk.Owner == 10002);
		Assert.Contains(Desk.Players, p => p.Uid == 10001);
		Assert.False(Shown<UIFrmFindDesk>());
	}

	[Fact]
	public void L3_LoudspeakerScrollsInLobbyAndAtTable()
	{
		Lobby();
		Click(Form<UIFrmLaba>(), "TestBtnClick");
		UIfrmSendLaba frm = Form<UIfrmSendLaba>();
		Assert.Equal("您有3个喇叭", Field<UILabel>(frm, "lblabaNum").text);
		Type(frm, "inputLaba", "大家好");
		Click(frm, "btnSendLaba");
		UIFrmLaba laba = Form<UIFrmLaba>();
		Until(() => Field<UILabel>(laba, "lbMsg").text == "大家好");
		Assert.Equal("[00ff00]玩家1[-]", Field<UILabel>(laba, "lbName").text);
		Assert.False(Shown<UIfrmSendLaba>());
		// Sending uses bag item 1, the loudspeaker: 3 becomes 2.
		Assert.Equal(2, Store.ByUid(10001).Bag[1]);

		Click(Form<UIFrmRoom>(), "sm_roomItem0");
		Until(() => Shown<uiGameMain>());
		Assert.Equal("[00ff00]玩家1[-]大家好", Field<UILabel>(Form<uiGameLaba>(), "txtmsg").text);
		Assert.True(Form<uiGameLaba>().gameObject.activeInHierarchy);
	}

	[Fact]
	public void L3_NoLoudspeakerOffersShop()
	{
		// With bag item 1 removed, the count shown is 0 and sending opens the shop for that item.
		lock (Store.Lock) Store.ByUid(10001).Bag.Remove(1);
		Lobby();
		Click(Form<UIFrmLaba>(), "TestBtnClick");
		UIfrmSendLaba frm = Form<UIfrmSendLaba>();
		Assert.Equal("您有0个喇叭", Field<UILabel>(frm, "lblabaNum").text);
		Type(frm, "inputLaba", "大家好");
		Click(frm, "btnSendLaba");
		Assert.True(Shown<UIFrmShopBuyItem>());
		Assert.Contains("喇叭", Screen());
	}

	[Fact]
	public void L3_MarqueeQueuedMessagesScrollInTurnAtTheirWidth()
	{
		Lobby();
		UIFrmLaba laba = Form<UIFrmLaba>();
		UILabel msg = Field<UILabel>(laba, "lbMsg");
		TweenTransform tw = Field<TweenTransform>(laba, "twAni");
		// The label widths are fixed, so the scroll timing can be checked against the asserted
		// duration.
		msg.width = 10;                            // 消息 10 像素宽, 名字 60
		Field<UILabel>(laba, "lbName").width = 60;
		laba.AddMsg("10002υσξ2υσξ玩家2υσξ第一条", false);
		laba.AddMsg("10003υσξ3υσξ玩家3υσξ第二条", false);
		Assert.Equal("第一条", msg.text);
		// Waiting for the tween target to become the third key position skips the pause before the
		// message scrolls.
		Until(() => tw.to == Field<Transform[]>(laba, "keypos")[2]);   // 停 3 秒, 再滚过消息的宽度
		Assert.Equal(1f, tw.duration, 3);
		Until(() => msg.text == "第二条");
		laba.AddMsg("10002υσξ2υσξ玩家2υσξ第三条", false);   // 第二条还在滚: 排队
		// One short tick shows that the third message waits in the queue instead of replacing the
		// one still scrolling.
		Engine.Tick(0.1f);
		Assert.Equal("第二条", msg.text);
		Until(() => msg.text == "第三条");
		Assert.Empty(Engine.Errors);
	}

	// 任务窗口当前页的各行: 名称 状态
	static string[] Rows(UIFrmTask frm)
	{
		// Collects active task or achievement items parented to TaskItemRoot and formats each as
		// name and state.
		Transform root = Field<Transform>(frm, "TaskItemRoot");
		return Engine.FindAll<MonoBehaviour>().Where(i => (i is UITaskItem || i is UIAchicItem) && i.transform.parent == root && i.gameObject.activeSelf)
			.Select(i => Field<UILabel>(i, "lbTaskName").text + " " + Field<UILabel>(i, "lbTaskFinish").text).ToArray();
	}

	static void Tab(UIFrmTask frm, int i)
	{
		// Clicks the toggle, then OnCheck reloads the list for that tab.
		Click(Field<UIToggle[]>(frm, "ToggleTypes")[i], "OnClick");
		Click(frm, "OnCheck");
	}

	[Fact]
	public void L4_TaskTabsListConfiguredTasksWithStates()
	{
		lock (Store.Lock)
		{
			UserAccount a = Store.ByUid(10001);
			// Task states 1 and 2 show as claimable and claimed. 3 wins plus 4 losses give the 7
			// games shown in the first achievement, 3/5 comes from the wins and 4/10 from the
			// losses.
			a.Tasks[2] = 1; a.Tasks[3] = 2; a.Tasks[11] = 1;
			a.GameWin = 3; a.GameLose = 4;
		}
		Lobby();
		Until(() => Desk.Players[0].Task.TaskList.Exists(t => t.TaskID == 11 && t.TaskState == 1));
		UIFrmTask frm = UIManage.Self.GetFrm<UIFrmTask>();
		frm.Show();
		Assert.Equal(new[] { "首次对局 未完成", "首次胜利 可领取", "完善资料 已领取" }, Rows(frm));
		Tab(frm, 1);
		Assert.Equal(new[] { "送出鲜花 未完成", "每日对局 可领取", "每日胜利 未完成" }, Rows(frm));
		Tab(frm, 2);
		string[] ach = Rows(frm);
		Assert.Equal(8, ach.Length);
		Assert.Equal(new[] { "初出茅庐 任务进度:[ffff00]7/10[-]", "小试牛刀 任务进度:[ffff00]3/5[-]", "屡败屡战 任务进度:[ffff00]4/10[-]" }, ach.Take(3));
	}

	// 活动窗口 (大厅里没有打开它的按钮): 第 i 个活动的 "去完成"
	internal static void Activity(int i)
	{
		UIFrmActivity frm = UIManage.Self.GetFrm<UIFrmActivity>();
		frm.Show();
		// Only items under ActivityItemRoot count, so index i is the i-th activity of this window.
		UIActivityItem[] items = Engine.FindAll<UIActivityItem>().Where(x => x.transform.parent == Field<Transform>(frm, "ActivityItemRoot")).ToArray();
		Click(items[i], "btnDoTaskOnClick");
	}

	[Fact]
	public void L5_GodOfWealthGivesCoins()
	{
		Lobby();
		Activity(0);
		Caishen cs = Form<Caishen>();
		Assert.True(Shown<Caishen>());
		Assert.Equal("500金币", Field<UILabel>(cs, "lbcost").text);
		long before = Store.ByUid(10001).Coins[0];
		Click(cs, "btnBai");
		Until(() => Shown<UIFrmGetCoin>());
		string msg = Field<UILabel>(Form<UIFrmGetCoin>(), "msg").text;
		// Strips a 5-character prefix and a 2-character suffix to read the amount received.
		long got = long.Parse(msg.Substring(5, msg.Length - 7));
		Assert.Equal(before - 500 + got, Store.ByUid(10001).Coins[0]);
	}

	[Fact]
	public void L5_GodOfWealthRefusesTooFewCoins()
	{
		Lobby();
		lock (Store.Lock) Store.ByUid(10001).Coins[0] = 300;
		// Asks the server again so the client's coin copy shows the 300 before the attempt.
		MessageLogic.SendMsg_3_5(1);
		Until(() => Desk.Players[0].m_Coin0 == 300);
		Activity(0);
		Caishen cs = Form<Caishen>();
		Click(cs, "btnBai");
		Until(() => Field<GameObject>(cs, "nomoney").activeSelf);
		Assert.Equal("金币不足", Field<UILabel>(cs, "lbnomoeny").text);
		Assert.Equal(300, Store.ByUid(10001).Coins[0]);
	}

	[Fact]
	public void L5_GodOfWealthGivesUpOnStalledNetwork()
	{
		Lobby();
		ManualResetEventSlim reply = new ManualResetEventSlim();
		// The money-cost request stalls until reply is set, which happens only at the end, so the
		// client has to give up on its own.
		HallUrl("URL_MoneyCost", SlowUrl(reply, ""));
		Activity(0);
		Click(Form<Caishen>(), "btnBai");
		Until(() => Shown<AllSuccesTips>(), 14);   // 拜 1 秒, 请求最多等 10 秒
		Assert.Equal("网络连接失败，请稍后重试", Field<UILabel>(Form<AllSuccesTips>(), "lbtip").text);
		Assert.False(Shown<Caishen>());
		// Releases the background reply, so its listener stops after the test.
		reply.Set();
	}

	[Fact]
	public void L5_VipGiftShowsPrizesAndIsTakenOnce()
	{
		// VIP points of 3000 are enough for the gift; the screen reports what is still missing for
		// the next level.
		lock (Store.Lock) Store.ByUid(10001).VipLevel = 3000;
		Lobby();
		long coins = Store.ByUid(10001).Coins[0];
		Activity(1);
		UIFrmVipPrize frm = Form<UIFrmVipPrize>();
		Assert.True(Shown<UIFrmVipPrize>());
		Assert.Contains("再充值70元即可升级为VIP3", Screen());
		Click(frm, "btnPrizeOnClick");
		Until(() => Shown<UIFrmVipPrizeResult>());
		UIFrmVipPrizeResult res = Form<UIFrmVipPrizeResult>();
		Assert.Equal(new[] { "+5000", "+1" }, Field<UILabel[]>(res, "lbNum").Where(l => l.enabled).Select(l => l.text));
		Assert.Equal(coins + 5000, Store.ByUid(10001).Coins[0]);
		// The gift adds one loudspeaker to bag item 1: 3 becomes 4.
		Assert.Equal(4, Store.ByUid(10001).Bag[1]);
		Until(() => Desk.Players[0].m_Coin0 == coins + 5000);
		Click(res, "btnClose");
		frm.Show();
		Assert.Equal("已领取", Field<GameObject[]>(frm, "btnPrizeArr")[1].transform.Find("animation/back/Label").GetComponent<UILabel>().text);
	}

	[Fact]
	public void L6_TicketExchangeForPhoneCredit()
	{
		// Coins[7] holds the tickets; one exchange costs 50, leaving 150, and the stock left drops
		// from 100 to 99.
		lock (Store.Lock) Store.ByUid(10001).Coins[7] = 200;
		Lobby();
		UIFrmTicketExchange frm = UIManage.Self.GetFrm<UIFrmTicketExchange>();
		frm.Show();
		Transform scor = frm.transform.Find("main/windowroot/scor");
		Until(() => scor.childCount == 3);
		Assert.Equal("200", frm.transform.Find("main/itemNumLabel").GetComponent<UILabel>().text);
		UITicketExchangeItem item = scor.GetChild(0).GetComponent<UITicketExchangeItem>();
		Assert.Equal("5元话费", Field<UILabel>(item, "lbName").text);
		Assert.Equal("100", Field<UILabel>(item, "lbLeft").text);
		Click(item, "OnClick");
		UITicketExchangeItemDetail detail = Form<UITicketExchangeItemDetail>();
		Assert.Equal("50/200", Field<UILabel>(detail, "lbCost").text);
		Click(detail, "btnExchange");
		UITicketExchangeContactTel tel = Form<UITicketExchangeContactTel>();
		Type(tel, "txtTel", "1380013");
		Click(tel, "btnOk");
		Assert.Contains("请输入正确的手机号", Screen());
		Type(tel, "txtTel", "13800138000");
		Click(tel, "btnOk");
		Until(() => Shown<UIFrmTipsModal>());
		Assert.Equal("成功兑换5元话费, 将充值到 13800138000", Field<UILabel>(Form<UIFrmTipsModal>(), "txtMsg").text);
		Assert.False(detail.gameObject.activeSelf);
		Assert.Equal("150", frm.transform.Find("main/itemNumLabel").GetComponent<UILabel>().text);
		Assert.Equal("99", Field<UILabel>(item, "lbLeft").text);
		Assert.Equal(150, Store.ByUid(10001).Coins[7]);
	}

	static string Row(PaiHangItem r)
	{
		// A hidden row reads "-", so an empty slot can be asserted.
		return r.gameObject.activeSelf ? Field<UILabel>(r, "lbrank").text + " " + Field<UILabel>(r, "lbnick").text + " " + Field<UILabel>(r, "lbval").text : "-";
	}

	[Fact]
	public void L7_FourRanksListedAndPaged()
	{
		lock (Store.Lock)
		{
			// 17 extra accounts with 60000 to 76000 coins: r16 ranks first, and rank 14 is r3
			// because 76000 minus 13 times 1000 is 63000.
			for (int i = 0; i < 17; i++) Store.Create("r" + i, "", "排" + i).Coins[0] = 60000 + i * 1000;
			// Coins[6] and Coins[3] are the values behind the ladou and charm ranks, where test1
			// is set to lead.
			Store.ByUid(10001).Coins[6] = 10000;
			Store.ByUid(10001).Coins[3] = 100;
		}
		Lobby();
		UIFrmPaiHang frm = UIManage.Self.GetFrm<UIFrmPaiHang>();
		frm.Show();
		PaiHangItem[] rows = Field<PaiHangItem[]>(frm, "myPaiHangItem");
		UILabel mine = Field<UILabel>(frm, "myrank");
		Until(() => Row(rows[0]) == "1 排16 76000");
		Assert.Equal("14 排3 63000", Row(rows[13]));
		Assert.Equal("18", mine.text);
		// Moving the scroll root and sending a drag pages the list so that rank 8 is first; only
		// 13 rows are filled, the last reaching rank 20.
		Field<Transform>(frm, "ScorTrans").localPosition = new Vector3(0, 330, 0);
		Click(rows[0], "OnDrag");
		Assert.Equal("8 排9 69000", Row(rows[0]));
		Assert.Equal("20 玩家3 50000", Row(rows[12]));
		Assert.Equal("-", Row(rows[13]));
		Click(frm, "btnLadouRank");
		Until(() => Row(rows[0]) == "1 玩家1 10000");
		Click(frm, "btnLevelRank");
		Until(() => Row(rows[0]) == "1 玩家1 白银级会员");
		Click(frm, "btnCharmRank");
		Until(() => Row(rows[0]) == "1 玩家1 100");
		Assert.Equal("1", mine.text);
	}

	[Fact]
	public void L7_EarlierTabArrivingLateIsNotShown()
	{
		lock (Store.Lock) Store.ByUid(10001).Coins[6] = 10000;
		Lobby();
		ManualResetEventSlim reply = new ManualResetEventSlim();
		// The coin rank is served late by SlowUrl, so the ladou tab is already showing when it
		// arrives.
		GameConfig.URL_Rank[0] = SlowUrl(reply, "<root><info><userInfo><userId>10003</userId><userNick>玩家3</userNick><userData>99999</userData><userRank>1</userRank></userInfo></info></root>");
		RankStore.CoinRankList.Clear();
		UIFrmPaiHang frm = UIManage.Self.GetFrm<UIFrmPaiHang>();
		frm.Show();                                // 金币榜下载得慢
		Click(frm, "btnLadouRank");
		PaiHangItem[] rows = Field<PaiHangItem[]>(frm, "myPaiHangItem");
		Until(() => Row(rows[0]) == "1 玩家1 10000");
		reply.Set();
		Until(() => RankStore.CoinRankList.Count == 1);
		// After the late coin list lands, one tick checks that the rows and the player's rank
		// still show the ladou tab.
		Engine.Tick(0.1f);
		Assert.Equal("1 玩家1 10000", Row(rows[0]));
		Assert.Equal("1", Field<UILabel>(frm, "myrank").text);
	}
}

// L5 每日分享 (分享在安卓渠道的 SDK 里)
public class LobbyAndroidTests : Hall
{
	/// <summary>
	/// Share runs through the Android channel, so this class boots on that platform.
	/// </summary>
	public LobbyAndroidTests() : base(RuntimePlatform.Android) { }

	[Fact]
	public void L5_DailyShareGivesBonusOnce()
	{
		LobbyTests.Lobby();
		long coins = Store.ByUid(10001).Coins[0];
		LobbyTests.Activity(2);
		Assert.True(Shown<UIFrmShare>());
		Click(Form<UIFrmShare>(), "sm_friend_click");
		Until(() => Shown<UIFrmTipsModal>());
		Assert.Equal("恭喜你获得金币x3000!", Field<UILabel>(Form<UIFrmTipsModal>(), "txtMsg").text);
		// The first share adds 3000 coins; the second reports today's reward as already taken and
		// adds nothing.
		Assert.Equal(coins + 3000, Store.ByUid(10001).Coins[0]);
		Click(Form<UIFrmTipsModal>(), "btnOk");
		LobbyTests.Activity(2);
		Click(Form<UIFrmShare>(), "sm_friend_click");
		Until(() => Screen().Contains("今日已领取分享奖励"));
		Assert.Equal(coins + 3000, Store.ByUid(10001).Coins[0]);
	}
}
