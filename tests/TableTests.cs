using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// T1-T4, T8: 卡五星的一局, 从大厅坐下开始; 牌墙用 GameServer.PresetWall 排好
public class TableTests : Hall
{
	public TableTests() { GameServer.HandDelayMs = 0; GameServer.AnswerTimeoutMs = 60000; }   // 客户端不回答, 这局就不走
	public override void Dispose()
	{
		base.Dispose();
		GameServer.HandDelayMs = 500;
		GameServer.AnswerTimeoutMs = 15000;
	}

	static DeskData Dd { get { return GameRun.Self.currDeskData; } }
	static uiGameOper Op { get { return uiGameOper.Self; } }
	static UserAccount Me { get { return Store.Accounts[0]; } }
	/// <summary>
	/// 1 to 9 form three runs and 11 to 13 a fourth, so drawing 14 completes the pair 14 14.
	/// </summary>
	static readonly byte[] Tianhu = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 11, 12, 13, 14 };   // 摸到14就胡

	// 84张: 我(座位0, 庄)的13张, 另两家26张, 牌头依次摸的(我, 下家, 对家, ...), 其余, 牌尾依次杠后补的
	static List<byte> Wall(byte[] mine, byte[] head, params byte[] tail)
	{
		List<byte> rest = MJHelper.AllKinds.SelectMany(k => Enumerable.Repeat(k, 4)).ToList();
		foreach (byte t in mine.Concat(head).Concat(tail)) rest.Remove(t);
		// Head draws follow the 39 dealt tiles. The tail is reversed so its first value ends up
		// last: for T4 the wall ends 31, 19, 31, 32, and the replacements come in the order 32,
		// 31, 19, 31.
		return mine.Concat(rest.Take(26)).Concat(head).Concat(rest.Skip(26)).Concat(tail.Reverse()).ToList();
	}

	static void Sit(List<byte> wall)
	{
		GameServer.PresetWall = wall;
		// The desk is entered only after all three rooms are listed, the first room item being
		// used.
		Until(() => Room.RoomList.Count == 3);
		Click(Form<UIFrmRoom>(), "sm_roomItem0");
		Until(() => Dd.CurrGameState == (uint)EnumDeskState.Jiabei);
		Engine.Run(2);      // 开场动画, 加倍界面
	}

	/// <summary>
	/// Buttons are found by their numeric name: 1 gives no piao and 3 gives piao 2 on every seat,
	/// as T3 asserts.
	/// </summary>
	static void Piao(int btn) { Engine.FindAll<UIEventListener>().First(l => l.name == btn.ToString()).OnClick(); }

	static void NoJiabeiNoPiao()
	{
		Click(Form<uiJiabeiFrm>(), "sm_No_click");
		Engine.Run(0.1f);
		Piao(1);
		Until(() => GameRun.Self.CanChupai);
	}

	static void Play(List<byte> wall) { Login(); Sit(wall); NoJiabeiNoPiao(); }

	/// <summary>
	/// True only while that child of objBtnArr is active in the hierarchy.
	/// </summary>
	static bool Btn(string name) { return Field<GameObject>(Op, "objBtnArr").transform.Find(name).gameObject.activeInHierarchy; }
	/// <summary>
	/// Clicks the first tile of that value in my own hand.
	/// </summary>
	static void Tap(byte v) { GameRun.Self.transform.Find("hand0").GetComponentsInChildren<Majiang>().First(m => m.PaiVal == v).gameObject.SendMessage("OnClick"); }
	static void Hu()
	{
		Until(() => Btn("btnHu"));
		Click(Op, "sm_hu_click");
		// The main operation panel showing marks the hand as ended.
		Until(() => uiMainOper.Self.gameObject.activeInHierarchy);
	}
	static string Piaos() { return string.Join(",", Field<UILabel[]>(uiUserinfo.Self, "dingQueArr").Take(3).Select(l => l.text)); }

	[Fact]
	public void T1_OpeningShowReadyForNextHandThenChangeDesk()
	{
		Login();
		Sit(Wall(Tianhu, new byte[] { 14 }));
		Assert.True(uiGameBegin.Self.gameObject.activeInHierarchy);
		Assert.Contains("财富第1名", Screen());
		Assert.Contains("电脑", Screen());
		Assert.Contains("底金 100", Screen());
		NoJiabeiNoPiao();
		int desk = Desk.Deskid;
		Hu();
		Assert.Equal("换桌", Field<UILabel>(uiMainOper.Self, "btnTxtArr").text);
		Assert.Equal(3, uiDaojishi.Self.currOperType);
		// Each deal takes the preset wall, so it is set again before the next hand.
		GameServer.PresetWall = Wall(Tianhu, new byte[] { 14 });
		Click(uiMainOper.Self, "sm_Ready_Click");       // 继续
		Until(() => Dd.CurrGameState == (uint)EnumDeskState.Jiabei && uiGameBegin.Self.gameObject.activeInHierarchy);
		Engine.Run(2);
		NoJiabeiNoPiao();
		Hu();
		Click(uiMainOper.Self, "sm_Leave_Click");       // 换桌: 离开桌子和房间, 回到大厅
		Until(() => Shown<UIFrmRoom>() && UIManage.Self.CurrScene == 0);
		// Leaving empties the server's desk list, and sitting again gets a new desk id.
		Assert.Empty(GameServer.Desks);
		Sit(Wall(Tianhu, new byte[] { 14 }));
		Assert.NotEqual(desk, Desk.Deskid);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void T2_VipJiabeiFourMultipliesTheWin()
	{
		// Set before Login so the account logs in as VIP.
		Me.VipLevel = 600;
		Login();
		Sit(Wall(Tianhu, new byte[] { 14 }));
		uiJiabeiFrm jb = Form<uiJiabeiFrm>();
		Assert.Equal("5", Field<UILabel>(jb, "currHave").text);
		long coin = Me.Coins[0];
		Click(jb, "sm_4_Click");
		Until(() => UIPiaoFen.Self.gameObject.activeInHierarchy && Dd.JiaBeiVal[0] == 4);
		Piao(1);
		Hu();
		Assert.Equal(coin + 2 * 100 * 4, Me.Coins[0]);     // 屁胡自摸, 两家各付 底金x1番x加倍4
		Assert.Equal(1, Me.Bag[3]);
	}

	[Fact]
	public void T2_T3_NoCardsOpensShopFourNeedsVipPiaoTimesOutToNone()
	{
		// With no cards, choosing 1 opens the shop instead of doubling.
		Me.Bag[3] = 0;
		Login();
		Sit(Wall(Tianhu, new byte[] { 14 }));
		Click(Form<uiJiabeiFrm>(), "sm_4_Click");
		Until(() => Screen().Contains("VIP会员才能使用四倍加倍"));
		Click(Form<uiJiabeiFrm>(), "sm_1_Click");
		Until(() => Shown<UIFrmShopBuyItem>());
		Engine.Run(12);     // 加倍3秒, 飘8秒, 都不选
		Until(() => GameRun.Self.CanChupai);
		Assert.Equal("不飘,不飘,不飘", Piaos());
		Assert.Equal(1, Dd.JiaBeiVal[0]);
		// The timeout leaves the server seat at piao 0 and the doubling at 1.
		Assert.Equal(0, GameServer.Desks[0].Seats[0].Piao);
	}

	[Fact]
	public void T3_PiaoChoiceShownOnEverySeat()
	{
		Login();
		Sit(Wall(Tianhu, new byte[] { 14 }));
		Click(Form<uiJiabeiFrm>(), "sm_No_click");
		Engine.Run(0.1f);
		Assert.True(UIPiaoFen.Self.gameObject.activeInHierarchy);
		Piao(3);
		Until(() => GameRun.Self.CanChupai);
		Assert.Equal("飘2,不飘,不飘", Piaos());
		Assert.Equal(2, GameServer.Desks[0].Seats[0].Piao);
	}

	// 暗杠两张里选一, 又暗杠, 明杠, 碰, 听牌提示, 8秒倒计时替我过, 补杠, 杠上自摸
	[Fact]
	public void T4_GangsPengTingHintsAndSelfDrawnHu()
	{
		Play(Wall(new byte[] { 1, 1, 1, 1, 2, 2, 2, 2, 5, 5, 7, 7, 7 }, new byte[] { 33, 7, 5, 31, 9, 5 }, 32, 31, 19, 31));
		long coin = Me.Coins[0];
		Until(() => Btn("btnGang"));
		Click(Op, "sm_gang_click");
		Majiang[] sel = Field<GameObject>(Op, "objSelectShow").GetComponentsInChildren<Majiang>();
		Assert.Equal(new byte[] { 1, 2 }, sel.Select(m => m.PaiVal).OrderBy(v => v));
		// Choosing 1 first makes it the first meld, which matches the [1, 2, 7, 5] check at the
		// end.
		sel.First(m => m.PaiVal == 1).gameObject.SendMessage("OnClick");
		Until(() => Dd.Melds[0].Count == 1 && Btn("btnGang"));
		Assert.Contains("+400", Screen());               // 暗杠: 另两家各付2倍底金
		Click(Op, "sm_gang_click");
		Until(() => Dd.Melds[0].Count == 2 && GameRun.Self.CanChupai);
		Tap(33);
		Until(() => Btn("btnGang") && Btn("btnPeng"));  // 下家打7: 明杠或碰
		Click(Op, "sm_gang_click");
		Until(() => Dd.Melds[0].Count == 3 && GameRun.Self.CanChupai);
		Tap(19);
		Until(() => Btn("btnPeng"));
		Click(Op, "sm_peng_click");
		Until(() => Dd.Melds[0].Count == 4 && GameRun.Self.CanChupai);
		Tap(32);
		Until(() => Btn("btnHu"));                       // 下家打中, 单吊中
		Click(Op, "sm_Ting_MouseIn");
		Assert.Equal("2", Field<UILabel[,]>(Op, "paiNumArr")[0, 0].text);   // 4 - 手里1 - 打出1
		// The 8-second countdown passes for me here.
		Engine.Run(8.5f);
		Until(() => Btn("btnGang"));                     // 摸到5: 补杠
		Click(Op, "sm_gang_click");
		Hu();
		Assert.Equal(new byte[] { 1, 2, 7, 5 }, Dd.Melds[0].Select(m => m[0]));
		Assert.Equal(coin + 1200 + 2 * 1600, Me.Coins[0]);   // 杠分 400+400+200+200, 碰碰胡x杠开x手抓一 封顶16番
	}

	// 过(倒计时), 过(点), 亮倒并按铺三张3, 点炮胡
	[Fact]
	public void T4_PassLiangdaoAnpuAndHuOnDiscard()
	{
		Play(Wall(new byte[] { 3, 3, 3, 11, 12, 13, 14, 15, 16, 31, 31, 8, 9 }, new byte[] { 32, 31, 31, 33, 7 }));
		long coin = Me.Coins[0];
		Tap(32);
		Until(() => Btn("btnPeng"));
		Engine.Run(8.5f);
		// Waits for the next peng chance, which comes after the opposite seat's first discard.
		Until(() => Btn("btnPeng") && Dd.Outs[2].Count == 1);
		Click(Op, "sm_guo_click");
		Until(() => Btn("btnLiangdao"));
		Click(Op, "sm_Liangdao_click");
		Assert.True(Op.anpuqueren.activeInHierarchy);
		Tap(3);
		Click(Op, "sm_Anpu_click");
		Assert.Equal(GameString.cnString.Liang_dachu, Field<UILabel>(Op, "liangdao").text);
		// After liangdao only 33 may be discarded.
		Assert.Equal(new byte[] { 33 }, GameRun.Self.mjHelper.LiangChu);
		Tap(33);
		Until(() => Btn("btnHu"));
		Assert.True(GameRun.Self.Liangdao[0] && GameServer.Desks[0].Seats[0].Liang);
		Hu();
		Assert.Equal(7, Dd.HuPai);
		// A win on a discard is paid by one player, a gain of 100.
		Assert.Equal(coin + 100, Me.Coins[0]);
		Assert.Empty(Engine.Errors);
	}

	// 下家亮倒: 移上他的听牌提示显示, 移走就关
	[Fact]
	public void T4_NextPlayersTingHintClosesOnMouseOut()
	{
		Play(Wall(Tianhu, new byte[] { 14 }));
		byte[] liang = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 11, 12, 13, 14 };
		// Message 4_13 with one entry: the next seat's site id and its counted tiles, which makes
		// that seat liangdao.
		FromServer(4, 13, m =>
		{
			m.WriteDate((byte)1); m.WriteDate(Desk.Players[1].Siteid); m.WriteDate((byte)liang.Length);
			foreach (byte t in liang) m.WriteDate(t);
			m.WriteDate((byte)0);
		});
		Until(() => GameRun.Self.Liangdao[1]);
		// objTingShow is indexed by seat, so entry 1 is the next seat's hint.
		GameObject hint = Field<GameObject[]>(Op, "objTingShow")[1];
		Click(Op, "sm_Tingp1_MouseIn");
		Assert.True(hint.activeSelf);
		Click(Op, "sm_Ting_MouseOut");
		Assert.False(hint.activeSelf);
	}

	// 牌桌的消息对象重新创建(如场景重新载入)后, 每条消息只处理一次 (再处理一次读到的全是0: 底金成了0)
	[Fact]
	public void T1_GameMsgMadeAgainHandlesEachMessageOnce()
	{
		Login();
		GameObject old = GameMsg.Self.gameObject;
		Object.Destroy(old);
		Engine.Run(0.1f);
		// The second GameMsg must be the one receiving messages from here on.
		Object.Instantiate(Resources.Load("GameMsg"));
		Assert.NotSame(old, GameMsg.Self.gameObject);
		Sit(Wall(Tianhu, new byte[] { 14 }));
		NoJiabeiNoPiao();
		Assert.Equal(100, Dd.DeskDijin);
		Assert.Empty(Engine.Errors);
	}

	// 打了一张, 程序关掉重开, 登录后回到这一局
	[Fact]
	public void T8_ReconnectIntoRunningHand()
	{
		Play(Wall(new byte[] { 1, 1, 4, 7, 11, 14, 17, 31, 32, 33, 2, 5, 8 }, new byte[] { 9, 19, 18, 16 }));
		Tap(9);
		Until(() => GameRun.Self.CanChupai && Dd.Outs[2].Count == 1);
		List<byte> hand = Dd.Hands[0].OrderBy(v => v).ToList();
		MessageLogic.instance.OnClearGameInfo();
		Engine.Reset();
		DropDestroyedHandlers();
		// Cleared so that the restarted client acts as a fresh start before logging in.
		MessageLogic.IsInGameing = false;
		new GameObject("Start").AddComponent<GameStart>();
		LoginAccount("test1", "123456");
		for (int i = 0; i < 200 && !GameRun.Self.CanChupai; i++) { System.Threading.Thread.Sleep(50); Engine.Tick(0.05f); }   // 20帧/秒: 一起到的消息在同一帧处理
		Assert.True(GameRun.Self.CanChupai, string.Join(" | ", Engine.Errors));
		Assert.Equal(1, UIManage.Self.CurrScene);
		Assert.Equal(hand, Dd.Hands[0].OrderBy(v => v));
		// One discard each: my 9 and the two others' after it.
		Assert.Equal(3, Dd.Outs.Sum(o => o.Count));
		Tap(16);
		Until(() => Dd.Outs[0].Contains(16));
		Assert.Empty(Engine.Errors);
	}
}

// 卡五星胡牌的规则 (MJHelper, 客户端和服务器共用)
public class KaWuXingRuleTests
{
	[Fact]
	public void HuShapesAndWaits()
	{
		Assert.True(MJHelper.IsHu(new byte[] { 1, 2, 3, 4, 5, 6, 11, 12, 13, 31, 31, 31, 7, 7 }));
		Assert.True(MJHelper.IsHu(new byte[] { 1, 1, 3, 3, 5, 5, 12, 12, 14, 14, 31, 31, 33, 33 }));   // 七对
		Assert.False(MJHelper.IsHu(new byte[] { 1, 2, 4, 5, 6, 7, 11, 12, 13, 31, 31, 31, 7, 7 }));
		// Honour tiles never form a run.
		Assert.False(MJHelper.IsHu(new byte[] { 31, 32, 33, 1, 1 }));      // 中发白不成顺
		Assert.False(MJHelper.IsHu(new byte[] { 8, 9, 11, 1, 1 }));        // 筒条不连
		// Waits on 1 or 4, completing 1 2 3 with 4 or 2 3 4 with 1.
		Assert.Equal(new byte[] { 1, 4 }, MJHelper.TingPai(new byte[] { 1, 2, 3, 4, 11, 11, 11, 12, 13, 14, 31, 31, 31 }));
		// The gap in 4 _ 6 waits only on 5.
		Assert.Equal(new byte[] { 5 }, MJHelper.TingPai(new byte[] { 4, 6, 11, 12, 13, 31, 31, 31, 2, 2, 2, 8, 8 }));
		long t0, t1;
		// 5 is the winning tile that fills 4 5 6 here.
		MJHelper.HuFlags(new List<byte> { 4, 5, 6, 11, 12, 13, 31, 31, 31, 2, 2, 2, 8, 8 }, new List<byte>(), new List<byte>(), 5, out t0, out t1);
		Assert.Equal(0x800000, t1 & 0x800000);                              // 卡五星
	}
}
