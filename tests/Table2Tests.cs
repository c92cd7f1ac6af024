using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// T5 胡牌与算分, T6 聊天/语音/操作的声音和特效, T7 看玩家名片; 算分的胡牌位
public class Table2Tests : Hall
{
	public Table2Tests() { GameServer.HandDelayMs = 0; }
	public override void Dispose()
	{
		// The handler is added only inside the voice test, so removing it here keeps a later test
		// from running OnVoice.
		MessageLogic.event_DecodeMsg_3_11 -= OnVoice;
		base.Dispose();
		MessageLogic.IsInGameing = false;
		GameServer.HandDelayMs = 500;
		GameServer.PresetWall = null;
	}

	// 84张: 我(庄, 座位0)的13张, 另两家各13张, 然后牌头依次摸的牌(我, 下家, ...), 其余
	static List<byte> Wall(byte[] mine, params byte[] draws)
	{
		// Starts from four copies of every kind and removes one copy for each tile used, so the
		// removed tiles reappear in mine and draws. In the T5 hand, 9 appears in mine and once in
		// draws, which leaves two 9s in rest.
		List<byte> rest = MJHelper.AllKinds.SelectMany(k => Enumerable.Repeat(k, 4)).ToList();
		foreach (byte t in mine.Concat(draws)) rest.Remove(t);
		// Order is my 13 tiles, then 26 for the other two seats (13 each, which T5 reads back with
		// GetRange(13, 13)), then the head draws, then the remaining tiles.
		return mine.Concat(rest.Take(26)).Concat(draws).Concat(rest.Skip(26)).ToList();
	}

	// 屏幕上的文字, 去掉空行和昵称后面的 \0
	static string Seen() { return System.Text.RegularExpressions.Regex.Replace(Screen().Replace("\0", ""), "\n+", "\n"); }

	// 放过的声音 (AudioSource 放完了停用, 声音留在上面)
	static AudioClip Played(string clip) { return Engine.FindAll<AudioSource>().Select(a => a.clip).FirstOrDefault(c => c != null && c.name == clip); }

	static void Sit()
	{
		Until(() => Room.RoomList.Count > 0);
		Click(Form<UIFrmRoom>(), "sm_roomItem0");
		// Scene 1 with the desk in the Jiabei state is the point where the jiabei choice can be
		// made.
		Until(() => UIManage.Self.CurrScene == 1 && GameRun.Self.currDeskData.CurrGameState == (uint)EnumDeskState.Jiabei);
	}

	// 坐下, 不加倍, 不飘, 发牌
	static void SitAndDeal(List<byte> wall)
	{
		// The wall must be set before logging in and sitting, because the deal happens once the
		// table fills.
		GameServer.PresetWall = wall;
		Login();
		Sit();
		Engine.Run(0.5f);
		Click(Form<uiJiabeiFrm>(), "sm_No_click");
		Until(() => Form<UIPiaoFen>().gameObject.activeInHierarchy);
		// Piao button 1, the same no-piao choice that TableTests makes with Piao(1).
		GameObject.Find("Abtnlist0/1").SendMessage("OnClick");
		Until(() => GameRun.Self.CanChupai);
	}

	// T5 我: 1 1 2 2 3 3 5 5 7 7 8 8 9, 自摸 9 = 清一色七对 16番, 另两家各付 100x16
	[Fact]
	public void T5_SelfDrawnHuShowsBannerHandsSettlementCoinsAndCountdown()
	{
		List<byte> wall = Wall(new byte[] { 1, 1, 2, 2, 3, 3, 5, 5, 7, 7, 8, 8, 9 }, 9);
		SitAndDeal(wall);
		Until(() => GameObject.Find("objBtnArr/btnHu") != null);
		// The coin total is taken before hu so that the settlement gain can be compared against
		// it.
		long coin = Desk.Players[0].m_Coin0;
		Click(uiGameOper.Self, "sm_hu_click");
		Until(() => Form<uiHuPai>().gameObject.activeInHierarchy);
		Engine.Run(2.4f);   // 得分滚动 2.2 秒; 3 秒后换成算分界面
		// 100 base times 16 fan from each of two players gives 3200.
		Assert.Contains("自摸(2加)\n+3200\n清七对\n自摸\n16番", Seen());
		// Seat 1's tiles are the 13 that follow mine in the wall; after the hu they must be shown
		// face up, sorted.
		Assert.Equal(wall.GetRange(13, 13).OrderBy(x => x), GameRun.Self.transform.Find("hand1").GetComponentsInChildren<Majiang>().Where(m => m.gameObject.activeSelf).Select(m => m.PaiVal));
		Until(() => Form<uiFenFrm>().gameObject.activeInHierarchy);
		Engine.Run(2f);
		string sf = Seen();
		Assert.Contains("玩家1\n清一色 七对\n×16\n杠分\n0\n飘\n0\n胡分\n+3200\n+3200", sf);
		Assert.Contains("电脑12\n杠分\n0\n飘\n0\n胡分\n-1600\n-1600", sf);
		Assert.Equal(coin + 3200, Desk.Players[0].m_Coin0);
		Assert.Contains("玩家1\n" + (coin + 3200), sf);
		Assert.True(uiDaojishi.Self.gameObject.activeInHierarchy && uiDaojishi.Self.currOperType == 3);
		Assert.Empty(Engine.Errors);
	}

	// T5 亮牌只列出对家(索引2)的手牌; 算分不按座位号的顺序 (对家, 我, 下家), 对家得分0
	[Fact]
	public void T5_RevealOfOneSeatAndSettlementOutOfSeatOrderWithAZeroScore()
	{
		SitAndDeal(Wall(new byte[] { 1, 1, 2, 2, 3, 3, 5, 5, 7, 7, 8, 8, 9 }, 9));
		byte[] hand2 = { 11, 11, 12, 13, 14, 15, 16, 17, 18, 19, 31, 31, 31 };
		FromServer(4, 49, m =>
		{
			// Reveal message 4_49: a counted list of seats with melds, the wall part, then a
			// counted list of hands. Each entry holds a site id, a flag byte and its tiles.
			m.WriteDate((byte)1); m.WriteDate(Desk.Players[2].Siteid); m.WriteDate((byte)0);     // 碰: 一家, 没有
			m.WriteDate((byte)0);                                                              // 牌墙
			m.WriteDate((byte)1); m.WriteDate(Desk.Players[2].Siteid); m.WriteDate((byte)0);     // 手牌: 一家
			m.WriteDate((byte)hand2.Length);
			foreach (byte t in hand2) m.WriteDate(t);
			m.WriteDate((byte)0);
		});
		// The revealed tiles must land on index 2 only, in the order sent.
		Until(() => GameRun.Self.currDeskData.Hands[2].SequenceEqual(hand2));
		FromServer(4, 50, m =>
		{
			m.WriteDate((byte)2); m.WriteDate((byte)0);
			foreach (int v in new[] { 100, 1, 0, 16, 0 }) m.WriteDate(v);
			m.WriteDate((byte)30); m.WriteDate((byte)0); m.WriteDate((byte)0);
			m.WriteDate((byte)3);
			// Entries are written in index order 2, 0, 1, and fen is indexed by player index: 0
			// gets +200, 1 gets -200, 2 gets 0. The asserts therefore show that the client places
			// each entry by site id, not by its position.
			foreach (int i in new[] { 2, 0, 1 })
			{
				long fen = new long[] { 200, -200, 0 }[i];
				m.WriteDate(Desk.Players[i].Siteid); m.WriteDate((byte)0);
				foreach (long v in new[] { 0, fen, 0 }) m.WriteDate(v);     // 飘分 杠分 胡分
				m.WriteDate((byte)0);
				foreach (long v in new[] { 0, 0, 0 }) m.WriteDate(v);
				// The new total written is the player's current m_Coin0 plus fen.
				m.WriteDate((byte)0); m.WriteDate(fen); m.WriteDate(Desk.Players[i].m_Coin0 + fen);
				m.WriteDate((byte)10); m.WriteDate((byte)4); m.WriteDate((byte)0); m.WriteDate((byte)0); m.WriteDate((byte)0);
			}
		});
		Until(() => Form<uiFenFrm>().gameObject.activeInHierarchy);
		Engine.Run(2f);
		string sf = Seen();
		Assert.Contains("玩家1\n杠分\n+200\n飘\n0\n胡分\n0\n+200", sf);
		Assert.Contains("电脑11\n杠分\n-200\n飘\n0\n胡分\n0\n-200", sf);
		Assert.Contains("电脑12\n杠分\n0\n飘\n0\n胡分\n0\n0", sf);
		Assert.Empty(Engine.Errors);
	}

	// T5 胡牌界面的牌型: 七对又是幺九 = 幺九七对
	[Fact]
	public void T5_HuBannerSevenPairsOfOnesAndNinesIsYaoJiuQiDui()
	{
		GameHuRet r = new GameHuRet();
		// The flag words decide both the single combined name and zongfanshu.
		r.Init(0x80, 0x00800000 | 0x40000000, 0);       // 七对; 幺九, 自摸
		Assert.Equal(new[] { "幺九七对" }, r.huname);
		Assert.Equal(128, r.zongfanshu);
	}

	// T6 我打 33, 下家摸 6 打出, 我碰: 出牌声, 按钮声, 碰的声音和特效
	[Fact]
	public void T6_OperationsPlayTheirSoundsAndEffects()
	{
		// My first head draw is 33 and the next seat's is 6. Discarding 33 lets the next seat draw
		// 6 and discard it, so the pair of 6s in my hand can peng it.
		SitAndDeal(Wall(new byte[] { 6, 6, 1, 2, 3, 11, 12, 13, 15, 16, 17, 31, 32 }, 33, 6));
		GameRun.Self.transform.Find("hand0").GetComponentsInChildren<Majiang>().First(m => m.PaiVal == 33).gameObject.SendMessage("OnClick");
		Until(() => Played("1_2_0_6") && Played("btnChi"));
		Assert.Equal("6", PaiArr.CurrDachuPai.name);      // 下家打的 6 上有当前出牌的标记
		Assert.True(PaiArr.CurrDachuPai.transform.Find("eff_CurrPai").gameObject.activeSelf);
		Click(uiGameOper.Self, "sm_peng_click");
		Until(() => Played("1_2_0_52"));
		// KeyPoint[0] is the anchor under which the peng effect for my seat must be spawned.
		Transform at = Field<Transform[]>(EffectHelper.Self, "KeyPoint")[0];
		Assert.Contains(at.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("eff_Peng"));
		Assert.Empty(Engine.Errors);
	}

	// T6 背景音乐放着时关掉, 其间的音效不借用停用的背景音源; 再打开仍是背景音乐
	[Fact]
	public void T6_EffectWhileMusicMutedKeepsMusicClip()
	{
		WaitLoginChoice();
		// 44100 samples at 44100 Hz on one channel makes a one-second clip, which Engine.Run(1)
		// outlasts.
		Field<Dictionary<string, List<AudioClip>>>(ResHelper.Self, "AllSound")["back"] = new List<AudioClip> { AudioClip.Create("back", 44100, 1, 44100, false, false) };
		SoundHelper.Self.PlayBackSound();
		SoundHelper.Self.BackSoundEnable = false;
		SoundHelper.Self.PlaySound("btnChi");
		Engine.Run(1);
		SoundHelper.Self.BackSoundEnable = true;
		// The music source must still hold "back" and be enabled, so the effect was played on
		// another source.
		AudioSource back = Field<AudioSource>(SoundHelper.Self, "backSource");
		Assert.Equal("back", back.clip.name);
		Assert.True(back.enabled);
		Assert.True(Played("btnChi"));
	}

	/// <summary>
	/// Stays -1 until a 3_11 message reaches OnVoice.
	/// </summary>
	int voiceSite = -1;
	string voiceFile;
	/// <summary>
	/// The recorded bytes, which OnVoice passes through Zip.UnZipDate before playing.
	/// </summary>
	byte[] voice;
	void OnVoice(int ret, int uid, int site, byte isAuto, string nick, string fileName)
	{
		voiceSite = site;
		voiceFile = fileName;
		// Maps the message's site id to a seat index to light that seat's speaker icon.
		uiUserinfo.Self.ShowYuYin(Desk.GetPlayerIndexBySiteId((byte)site));
		SoundHelper.Self.PlaySound(Zip.UnZipDate(voice), false);
	}

	// T6 短语: 气泡和语音, 10 秒内再发被拒; 语音消息: 录两秒, 上传, 3_11 给这桌, 喇叭图标和播放
	[Fact]
	public void T6_QuickPhraseBubbleVoiceAndVoiceMessage()
	{
		Login();
		Sit();
		UIFrmGameChat chat = UIFrmGameChat.Self;
		Click(chat, "ShowChatPanel");
		string phrase = ConstString.DuanYuList.duanyu[0].duanyu;
		GameObject label = Field<UIPanel>(chat, "PanelDuanYu").GetComponentsInChildren<UILabel>().First(l => l.text == phrase).gameObject;
		label.SendMessage("OnClick");
		uichatboxItem box = Field<uichatboxItem[]>(chat, "chatBoxArr")[0];
		Until(() => box.gameObject.activeInHierarchy && Played("2_1_1"));
		Assert.Equal(phrase, Field<UILabel>(box, "txtChat").text);
		Assert.False(Field<GameObject>(chat, "ObjCenter").activeSelf);
		// A second click at once must be refused, since the 10-second limit has not passed.
		label.SendMessage("OnClick");
		Assert.Contains("您的发言太快，请稍后再发！", Screen());

		RecordSound rec = new RecordSound(null);
		int started = -1;
		rec.BeginMicrophone(r => started = r);
		Until(() => started == 10);
		Engine.Run(2);
		voice = rec.EndMicrophone();
		string name = null;
		Player me = Desk.Players[0];
		// On failure the callback sets name to "", which still ends the wait below, but then the
		// StartsWith check on my uid 10001 fails.
		GameWWW.UpLoadFile(GameConfig.URL_UpLoadYuYin, me.Uid, me.pwdMd5, voice, (r, n) => name = r == 0 ? n : "");
		Until(() => name != null);
		MessageLogic.event_DecodeMsg_3_11 += OnVoice;
		MessageLogic.SendMsg_3_11(1, me.Uid, me.Siteid, 0, me.Nick, name);
		Until(() => voiceFile == name && name.StartsWith("10001_"));
		Assert.Equal(me.Siteid, voiceSite);
		Assert.True(Field<GameObject[]>(uiUserinfo.Self, "labas")[0].activeSelf);
		// The played clip lasts 2 seconds, the length recorded with Engine.Run(2).
		Assert.Equal(2, Played("MySinoid").length);
		Assert.Empty(Engine.Errors);
	}

	// 另一个客户端: user 登录游戏服 (2_1), 进房间 (2_11), 按号码坐到包房 (3_1 opt 3)
	static TcpClient JoinAs(string user, int pwd)
	{
		TcpClient tcp = new TcpClient("127.0.0.1", StandInServers.GamePort);
		// Sends login, room entry and desk-by-number sit in sequence without reading replies. The
		// password is always the md5 of "123456", and pwd is the desk number.
		Send(tcp, 2, 1, m => { m.WriteDate(0L); m.WriteDate(user, 32); m.WriteDate(MessageData.PwdMd5("123456"), 32); });
		Send(tcp, 2, 11, m => { m.WriteDate((byte)1); m.WriteDate(1); m.WriteDate(0); m.WriteDate((short)0); m.WriteDate(0); m.WriteDate((byte)0); m.WriteDate(pwd); });
		Send(tcp, 3, 1, m => { m.WriteDate((byte)3); m.WriteDate(0); m.WriteDate(pwd); m.WriteDate((byte)0); });
		return tcp;
	}

	/// <summary>
	/// Builds a frame as header followed by body: the body is filled first, so MessageSize is known
	/// when the buffer is sized and the header written.
	/// </summary>
	static void Send(TcpClient tcp, ushort cmd, ushort scmd, System.Action<MessageData> body)
	{
		MessageData m = new MessageData();
		m.InitMessageHead(cmd, scmd, 0, 0);
		body(m);
		byte[] data = new byte[MessageData.MessageHeadSize + m.MessageSize];
		m.MessageHead2Byte(data);
		System.Array.Copy(m.MessageValue, 0, data, MessageData.MessageHeadSize, m.MessageSize);
		tcp.GetStream().Write(data, 0, data.Length);
	}

	// T7 包房里玩家2的名片: 详情(3_7), 送花, 扔蛋, 禁言(2_74), 收到的礼物; 加好友的回复关掉名片
	[Fact]
	public void T7_SeatCardGiftsMuteAndFriend()
	{
		// Gives my account one mute card before login so that the client sees it.
		Store.ByUid(10001).Bag[4] = 1;      // 一张禁言卡
		Login();
		Until(() => Room.RoomList.Count > 0);
		Click(Form<UIFrmRoom>(), "sm_roomitem3");
		Click(Form<UIFrmCharteredRoom>(), "btnCreate1OnClick");
		Until(() => UIManage.Self.CurrScene == 1 && Desk.DeskPwd > 0);
		// Disposing the second client closes its connection when the block ends.
		using (JoinAs("test2", Desk.DeskPwd))
		{
			Until(() => Desk.Players.Any(p => p.Enable && p.Uid == 10002));
			int i = System.Array.FindIndex(Desk.Players, p => p.Uid == 10002);
			uiUserfrm card = Form<uiUserfrm>();
			UILabel[] got = Field<UILabel[]>(card, "txtRecGift");
			foreach (string item in new[] { "sm_flower_click", "sm_egg_click", "sm_nospeak_click" })
			{
				// The card closes after each action, as asserted below, so it is reopened for
				// every item.
				Click(uiUserinfo.Self, "ShowUserFrm", i);
				// Waits until the card shows the received count held by the server store, so the
				// details have loaded before clicking.
				Until(() => got[0].text == "" + Store.ByUid(10002).Received.GetValueOrDefault(5));
				Click(card, item);
				Assert.False(card.gameObject.activeSelf);
				if (item == "sm_flower_click") Until(() => Desk.Players[i].m_Coin3 == 1);
			}
			Until(() => Desk.Players[i].JinYan == 1 && Desk.Players[i].m_Coin3 == 0);
			Click(uiUserinfo.Self, "ShowUserFrm", i);
			Until(() => got[0].text == "1" && got[1].text == "1");
			string seen = Seen();
			Assert.Contains("ID：10002\n玩家2\n50000\n0", seen);
			// The mute card (item 4) is used up, while items 5 and 6 stay at one each.
			Assert.Equal(new[] { 1, 1, 0 }, new[] { 5, 6, 4 }.Select(id => Desk.Players[0].Bag.FindItem(id)?.Count ?? 0));
			OperWWW.Self.friendOper(2, "10002", "", false);
			Until(() => !card.gameObject.activeSelf);
			Assert.Contains("已添加 玩家2 为好友", Screen());
			Assert.Contains(10002, Store.ByUid(10001).Friends);
		}
		Assert.Empty(Engine.Errors);
	}
}

// 4_50 的胡牌位 (table.md §3.4): 不用服务器
public class SuanfenBitsTests
{
	// 牌型的名字和番, 杠开按 hutype2 翻倍, 输家没有牌型
	[Fact]
	public void SettlementBitsGiveHuNamesAndFan()
	{
		// fengdinglevel 16 caps the fan, so only the 16-fan entry reports isfengding.
		SuanfenRet r = new SuanfenRet { fengdinglevel = 16 };
		// The last argument is the entry index 0 to 2.
		r.Sethutype(0x8000 | 0x04, 0x800000 | 0x40000000, 0, 0);            // 碰碰胡 卡五星 自摸
		r.Sethutype(0x8000, 0x10000000 | 0x40000000 | 0x01, 0x10, 1);       // 杠开(2杠 x4) 清一色
		r.Sethutype(0x8000, 0x20000000, 0, 2);                               // 点炮的屁胡
		Assert.Equal(new[] { "碰碰胡 卡五星", "清一色 杠开", "屁胡" }, r.huname.Select(h => string.Join(" ", h)));
		Assert.Equal(new[] { 4, 16, 1 }, r.Allfanshu);
		Assert.Equal(new[] { false, true, false }, r.isfengding);
		Assert.Equal(1, r.zimo);
		Assert.True(r.isdianpao);
		SuanfenRet lose = new SuanfenRet { fengdinglevel = 16 };
		// All-zero bits make a losing entry with no names and zero fan.
		lose.Sethutype(0, 0, 0, 0);
		Assert.Empty(lose.huname[0]);
		Assert.Equal(0, lose.Allfanshu[0]);
	}
}
