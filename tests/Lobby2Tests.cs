/*
 * Exercises lobby features after login. On the desktop it covers diamond-to-coin exchange, the
 * treasure box, match sign-up and the message boxes. On Android it covers recharge conversion, the
 * ads announcement, the daily gift bag, free coins and aid, the login prize and gift-pack offer,
 * app rating and the iOS pay callback. Tests change accounts in Store and then wait for the client
 * to show the result. Lobby2AndroidTests keeps Debug output in a string so it can assert platform
 * calls that show nothing on screen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// L8 钻石换金币, 充值之后; L13 比赛; L14 提示框
public class Lobby2Tests : Hall
{
	// 登录后先关掉每日登录奖励 (它与大厅的窗口同层, 开着时会盖掉它们)
	internal static void EnterLobby()
	{
		Login();
		Until(() => Shown<UIFrmLibaoDl>());
		Click(Form<UIFrmLibaoDl>(), "close_click");
	}

	[Fact]
	public void DiamondsToCoins()
	{
		EnterLobby();
		// In these accounts Coins[0] holds coins and Coins[1] diamonds; test1 starts with 20
		// diamonds.
		long coins = Store.ByUid(10001).Coins[0];
		UIFrmExchange frm = UIManage.Self.GetFrm<UIFrmExchange>();
		frm.Show();
		Assert.Equal("20", Field<UILabel>(frm, "curDiamondNum").text);
		// 21 is one more than the 20 held, so the exchange is refused before any diamonds are
		// spent.
		Type(frm, "diamondInput", "21");
		Click(frm, "btnOK");
		Until(() => Screen().Contains("您的钻石不足，无法兑换金币。"));
		Type(frm, "diamondInput", "5");
		Click(frm, "btnOK");
		// 5 diamonds buy 5000 coins: the diamond label drops from 20 to 15 and the client's coin
		// copy rises by 5000.
		Until(() => Field<UILabel>(frm, "curDiamondNum").text == "15");
		Assert.Equal(coins + 5000, Desk.Players[0].m_Coin0);
		Assert.Equal(15, Store.ByUid(10001).Coins[1]);
		Assert.Empty(Engine.Errors);
	}

	/// <summary>
	/// Returns the progress label of the box icon, or null when the icon is missing or hidden, so
	/// conditions can compare the text directly.
	/// </summary>
	static string BoxIcon() { BaoXiangIcon icon = Form<BaoXiangIcon>(); return icon != null && icon.gameObject.activeInHierarchy ? Field<UILabel>(icon, "lbJd").text : null; }

	[Fact]
	public void TreasureBoxProgressPrizesAndClaim()
	{
		EnterLobby();
		UserAccount acc = Store.ByUid(10001);
		acc.WinNum += 1200;                        // 今天赢了 1200 金币
		Until(() => Room.RoomList.Count > 0);
		Click(Form<UIFrmRoom>(), "sm_roomItem0");
		// With 1200 won against a 1000 target the icon reads 1000/1000; after the claim below, the
		// 200 left over counts toward the next 3000 target.
		Until(() => BoxIcon() == "1000/1000" && BaoXiangManager.Self.BoxPrizeData != null);
		Click(Form<BaoXiangIcon>(), "OnClick");
		Until(() => Shown<UIFrmBaoXiang>());
		UIFrmBaoXiang frm = Form<UIFrmBaoXiang>();
		UIBaoXiangItem[] items = Field<UIBaoXiangItem[]>(frm, "items");
		Assert.Equal("新手场宝箱", Field<UILabel>(items[0], "PrizeNameLabel").text);
		BaoXiangBoxPrizeData prizes = BaoXiangManager.Self.BoxPrizeData;
		Click(frm, "btnRefresh");                  // 花 1 钻石换一批奖品
		// Waits for a new prize-data object, since the refresh replaces it instead of changing it.
		Until(() => BaoXiangManager.Self.BoxPrizeData != prizes);
		// The refresh cost one diamond, taking the balance from 20 to 19.
		Assert.Equal(19, acc.Coins[1]);
		BaoXiangBoxPrize p = BaoXiangManager.Self.BoxPrizeData.list[1];
		Click(items[1], "ShowDetail");
		Assert.Equal(ResHelper.Self.GetItemName(p.item) + " x" + p.val, Field<UILabel>(frm, "lbDetail").text);

		// The prize may be coins, diamonds or a bag item, so the check sums all three.
		long before = acc.Coins[0] + acc.Coins[1] + acc.Bag.Values.Sum();
		Click(items[0], "OnClick");
		Until(() => BoxIcon() == "200/3000");
		Assert.Matches("^(金币|钻石|喇叭|加倍卡|鲜花) x\\d+$", Field<UILabel>(frm, "lbDetail").text);
		Assert.True(acc.Coins[0] + acc.Coins[1] + acc.Bag.Values.Sum() > before);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TreasureBoxAskedOutsideARoomStillWorksInOne()
	{
		EnterLobby();
		Store.ByUid(10001).WinNum += 1200;
		Until(() => BaoXiangManager.Self.IsInited);
		// Called in the lobby, with no current room; these calls must not log errors, and the box
		// must still work after entering a room.
		BaoXiangManager.Self.getUserJd(1);          // 大厅里: 没有当前房间, 也就没有宝箱
		BaoXiangManager.Self.getBoxPrize(true);
		BaoXiangManager.Self.getReward(0);
		Assert.Empty(Engine.Errors);
		Click(Form<UIFrmRoom>(), "sm_roomItem0");
		Until(() => BoxIcon() == "1000/1000" && BaoXiangManager.Self.BoxPrizeData != null);
		Click(Form<BaoXiangIcon>(), "OnClick");
		Until(() => Shown<UIFrmBaoXiang>());
		Click(Field<UIBaoXiangItem[]>(Form<UIFrmBaoXiang>(), "items")[0], "OnClick");
		Until(() => BoxIcon() == "200/3000");
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MatchListKeptAndSignUpOnEnteringMatchRoom()
	{
		// The first match already has two applicants besides test1, and the added second match has
		// test1 signed up.
		GameServer.Matches[0].Applied.AddRange(new[] { 10002, 10003 });   // 新手赛已有两人报名, 满 3 人开赛
		GameServer.Matches.Add(new ServerMatch { Type = 2, BsIndex = 2, MatchId = 2, RoomIndex = 2, MinNum = 3, MaxNum = 30, Name = "中级赛", Desc = "满3人开赛", Applied = { 10001 } });
		EnterLobby();
		// Waits until both matches have arrived and each has a description from the server.
		Until(() => GameMatchs.matchList2.Count == 2 && GameMatchs.matchList2.All(x => x.MatchDesc != string.Empty));
		GameMatchInfo match = GameMatchs.GetGameMatchByTypeAndID(2, 1);
		Assert.Equal(new object[] { "新手赛", 3, 2, 10000, 0 }, new object[] { match.matchName, match.roomIndex, match.applyNum, match.Award[0].coinNum, match.PlayerState });
		Assert.Equal(1, GameMatchs.GetGameMatchByTypeAndID(2, 2).PlayerState);   // 已报名的 (2_24)

		// Entering the match room signs test1 up: the applicant count goes from 2 to 3, which
		// meets the minimum of 3 shown in the match list.
		MessageLogic.SendMsg_2_25(1, match.roomIndex, match.match_type, match.bsIndex, match.matchId);   // 进比赛房
		Until(() => match.PlayerState == 1 && match.matchState == 3 && match.applyNum == 3);
		Assert.Equal(3, Room.currRoomInfo.roomIndex);
		Assert.Contains(10001, GameServer.Matches[0].Applied);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MessageBoxesShowTextAndAnswerButtons()
	{
		EnterLobby();
		UIFrmGirlTips girl = UIManage.Self.GetFrm<UIFrmGirlTips>();
		// A message that is only whitespace leaves the box hidden.
		girl.Show(2, " ", 2);                      // 没有文字: 不显示
		Assert.False(girl.Visible);
		int answer = -1;
		girl.Show(2, "确定要离开吗？", 2);
		// The answer handler is attached after Show; the No button reports 1 and closes the box.
		girl.OnOperRet += v => answer = v;
		Assert.True(Field<GameObject>(girl, "btnNo").activeSelf);
		Assert.Equal("确定要离开吗？", Field<UILabel>(girl, "lbMsg").text);
		Click(girl, "sm_no_click");
		Assert.Equal(1, answer);
		Assert.False(girl.Visible);

		UIFrmTipsModal modal = UIManage.Self.GetFrm<UIFrmTipsModal>();
		string said = null;
		UIManage.Self.GetFrm<UIFrmExchange>().Show();
		// Both callbacks are given; Close runs the second. When the second is null, Ok still runs
		// the first and hides the modal.
		modal.Show("是否要观看广告？", () => said = "yes", () => said = "no");
		Assert.True(Shown<UIFrmExchange>());      // 提示框在窗口之上, 不关掉它
		Click(modal, "btnClose");
		Assert.Equal("no", said);
		modal.Show("是否要观看广告？", () => said = "yes", null);
		Click(modal, "btnOk");
		Assert.Equal("yes", said);
		Assert.False(modal.Visible);

		UIFrmTips tips = UIManage.Self.GetFrm<UIFrmTips>();
		// The tips text gets three dots appended, and the box hides itself within the 3-second
		// wait for a 1-second duration.
		tips.Show("请稍候", 1f);
		Until(() => Field<UILabel>(tips, "txtMsg").text == "请稍候...");
		Until(() => !tips.Visible, 3);

		UIManage.Self.ShowAllSuccesTips("修改成功", 3);
		AllSuccesTips all = Form<AllSuccesTips>();
		Assert.True(all.Visible);
		Assert.Equal("修改成功", Field<UILabel>(all, "lbtip").text);
		Click(all, "btnClose");
		Assert.False(all.Visible);
	}
}


// L8 充值之后 (安卓: 渠道界面), L9 广告, L10 登录奖励与礼包, L12 好评
public class Lobby2AndroidTests : Hall
{
	/// <summary>
	/// Each Debug line is appended with a trailing newline, so Contains can match one whole call.
	/// </summary>
	string log = string.Empty;
	public Lobby2AndroidTests() : base(RuntimePlatform.Android) { Debug.Logged += Keep; }
	void Keep(LogType t, string m) { log += m + "\n"; }
	/// <summary>
	/// The log handler is detached before the client is torn down.
	/// </summary>
	public override void Dispose() { Debug.Logged -= Keep; base.Dispose(); }

	[Fact]
	public void AfterRechargeConvertsWithPayConfig()
	{
		Lobby2Tests.EnterLobby();
		long coins = Store.ByUid(10001).Coins[0];
		UIFrmpay_finish frm = UIManage.Self.GetFrm<UIFrmpay_finish>();
		// An amount of 5 converts at the pay-config rate to 5000 coins, and the confirm steps show
		// the same figures before the server adds them.
		frm.Show(1, 5);
		Until(() => Shown<UIFrmpay_finish>());
		Assert.Equal("您成功充值5元，可兑换5000金币，是否立即兑换？", Field<UILabel>(frm, "lbtip").text);
		Click(frm, "btn_yes");
		Assert.Equal("确定将5元兑换为5000金币吗？", Field<UILabel>(frm, "step2_lb").text);
		Click(frm, "ChangeCoin");
		Until(() => Field<GameObject>(frm, "finish1").activeSelf);
		Assert.Equal("成功兑换5000金币", Field<UILabel>(frm, "lbtip1").text);
		Assert.Equal(coins + 5000, Store.ByUid(10001).Coins[0]);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LoginAnnouncementAndDailyGiftBag()
	{
		AdManager.Self.ConfData = null;
		Login();
		// Sets the ad image and link directly instead of waiting for a download.
		UIManage.Self.GetFrm<UIFrmAds>().SetAds(new Texture2D(2, 2), "http://127.0.0.1:8800/ads");
		Until(() => Shown<UIFrmLibaoDl>());
		Click(Form<UIFrmLibaoDl>(), "close_click");
		Assert.True(Shown<UIFrmAds>());
		Click(Form<UIFrmAds>(), "sm_ads_click");
		// Opening the ad appends the user's uid and further query arguments to the link.
		Assert.Contains("Application.OpenURL http://127.0.0.1:8800/ads?arr0=10001&arr1=", log);
		Assert.False(Shown<UIFrmAds>());

		Until(() => AdManager.Self.isShowDailyGiftBag);    // 每日礼包的按钮
		AdManager.Self.ShowDailyGiftBag();
		Until(() => Shown<UIFrmAdDailyGiftBag>());
		Assert.Equal(new[] { "金币x5000", "喇叭x1" }, Field<UILabel[]>(Form<UIFrmAdDailyGiftBag>(), "GiftLb").Take(2).Select(l => l.text));
		long coins = Store.ByUid(10001).Coins[0];
		// The daily gift is granted only after an ad: first the ad question, then the reward
		// message and the added 5000 coins.
		Click(Form<UIFrmAdDailyGiftBag>(), "sm_ok");
		Assert.Equal("是否要观看广告来领取奖励？", Field<UILabel>(Form<UIFrmTipsModal>(), "txtMsg").text);
		Click(Form<UIFrmTipsModal>(), "btnOk");
		Until(() => Shown<UIFrmTipsModal>());
		Assert.Equal("恭喜你获得金币x5000, 喇叭x1!", Field<UILabel>(Form<UIFrmTipsModal>(), "txtMsg").text);
		Assert.Equal(coins + 5000, Store.ByUid(10001).Coins[0]);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FreeCoinsAndBankruptcyAid()
	{
		AdManager.Self.ConfData = null;            // 单例: 等这次登录取到的广告配置
		Lobby2Tests.EnterLobby();
		Until(() => AdManager.Self.ConfData != null);
		AdManager.Self.ShowFreeCoin();
		UIFrmTipsModal tip = Form<UIFrmTipsModal>();
		// The free-coin offer shows 2000 coins and 0 of 5 claims; a second request straight after
		// the first is refused as too frequent.
		Assert.Equal("观看此广告可获得2000金币\n已领取0/5次", Field<UILabel>(tip, "txtMsg").text);
		long coins = Store.ByUid(10001).Coins[0];
		Click(tip, "btnOk");
		Until(() => Field<UILabel>(tip, "txtMsg").text == "恭喜你获得金币x2000!");
		Assert.Equal(coins + 2000, Store.ByUid(10001).Coins[0]);
		AdManager.Self.ShowFreeCoin();
		Assert.StartsWith("您观看视频的频率过高", Field<UILabel>(tip, "txtMsg").text);

		// 破产: 金币低于补助线时领补助; 今天的次数用完了, 就提示看广告得金币
		Store.ByUid(10001).Coins[0] = 500;
		// With 500 coins the aid request adds 2000, so the client's copy reaches 2500.
		MessageLogic.SendMsg_2_30();
		Until(() => Desk.Players[0].m_Coin0 == 2500);
		Store.ByUid(10001).Coins[0] = 500;
		// With the aid count set to the server's daily limit, the same request offers the ad
		// instead, now showing 1 of 5 claims.
		Store.ByUid(10001).DiBaoTimes = GameServer.DiBaoTimes;
		Click(tip, "btnClose");
		MessageLogic.SendMsg_2_30();
		Until(() => Shown<UIFrmTipsModal>());
		Assert.Equal("观看此广告可获得2000金币\n已领取1/5次", Field<UILabel>(tip, "txtMsg").text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LoginPrizeThenGiftPackOfferAnswersUnpaid()
	{
		Login();
		Until(() => Shown<UIFrmLibaoDl>());
		Assert.Contains("每日登录奖励", Screen());
		Assert.Contains("金币x1000", Screen());
		// The first login of the day adds a 1000-coin prize, giving 51000.
		Assert.Equal(51000, Store.ByUid(10001).Coins[0]);
		Click(Form<UIFrmLibaoDl>(), "close_click");

		// 当天再次登录: 推礼包, 购买交给渠道 SDK, 不会到账
		UIManage.Self.ShowLogin();
		Login();
		Until(() => Shown<UIFrmLibaoDl>());
		Assert.Contains("超值礼包: 5万金币+5个喇叭+5张加倍卡", Screen());
		foreach (string item in new[] { "金币x50000", "喇叭x5", "加倍卡x5" }) Assert.Contains(item, Screen());   // 图标还在下载
		// Buying hands off to the Android pay call seen in the log and clears the current gift
		// pack.
		Click(Form<UIFrmLibaoDl>(), "ok_click");
		Assert.Contains("Android: com.garratia.game.thirdPayG2T()", log);
		Assert.Null(UIManage.Self.Curr_libao);
		// Advances one second without a stop condition, giving any late payment time to land
		// before the coins are checked.
		Engine.RunUntil(() => false, 1);
		Assert.Equal(51000, Store.ByUid(10001).Coins[0]);
		Assert.False(Shown<UIFrmLibaoDl>());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RateTheAppAfterExchangeAndIosPayRefusal()
	{
		Lobby2Tests.EnterLobby();
		Until(() => MarketPraise.Self.Data != null);
		// Step 1 is not the rating step, so nothing is requested; step 2 marks the rating request
		// complete and logs the market call.
		MarketPraise.Self.CheckStep(1);            // 不是这一步: 不请求
		Assert.DoesNotContain("showPraise", log);
		MarketPraise.Self.CheckStep(2);            // 兑换成功后 (UIFrmTicketExchange)
		Until(() => MarketPraise.Self.Data.step == MarketPraise.STEP_COMPLETE);
		Assert.Contains("showPraise(com.example.kawuxing, market)", log);

		// iOS 付款回调: 金额 0 是失败, 显示原因 (成功的收据发往写死的 pay.example, 不测)
		GameObject.Find("MessageLogic").SendMessage("StartIPhonePayCallBack", "0_支付已取消");
		Assert.True(Shown<UIFrmGirlTips>());
		Assert.Equal("支付已取消", Field<UILabel>(Form<UIFrmGirlTips>(), "lbMsg").text);
		Assert.Empty(Engine.Errors);
	}
}
