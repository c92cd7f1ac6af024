/*
 * Drives the hall client's own-profile screens end to end: `Profile` logs in, waits until bag and
 * car data have arrived and opens the player info form. Each test then edits one thing through an
 * edit form, and checks both the on-screen label and the server-side account from `Store`. `Me`
 * reads the account of uid 10001 fresh on each access, so values set on it before `Profile` are
 * what the login delivers. The last test calls the head upload and download helpers directly and
 * checks the results, the local cache files and that concurrent requests are merged.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// P1-P8 个人资料, 修改资料, 背包, 头像
public class ProfileTests : Hall
{
	static UserAccount Me { get { return Store.ByUid(10001); } }

	// 登录 (物品和座驾已到), 关掉登录礼包, 打开自己的资料
	static UIFrmPlayerinfo Profile()
	{
		Login();
		// Waits for the login gift form, a non-empty bag and a car id matching the account, so the
		// profile is opened only after all login data is in; opening earlier would show stale bag
		// or car fields.
		Until(() => Shown<UIFrmLibaoDl>() && Desk.Players[0].Bag.MyItem.Count > 0 && Desk.Players[0].MotoringID == Me.MotoringID);
		Click(Form<UIFrmLibaoDl>(), "close_click");
		Click(UIManage.Self, "ShowPlayerInfo");
		return Form<UIFrmPlayerinfo>();
	}

	// 资料上的按钮打开修改框
	static T Edit<T>(UIFrmPlayerinfo info, string button) where T : UIFrmBase
	{
		Click(info, button);
		Assert.True(Shown<T>() && Shown<UIFrmPlayerinfo>());
		return Form<T>();
	}

	/// <summary>
	/// A negative index reads a single `UILabel` field; otherwise it reads element `i` of a
	/// `UILabel[]` field.
	/// </summary>
	static string Text(Component frm, string label, int i = -1) { return i < 0 ? Field<UILabel>(frm, label).text : Field<UILabel[]>(frm, label)[i].text; }

	[Fact]
	public void P1_OwnProfileShowsServerData()
	{
		UserAccount a = Me;
		a.Coins[3] = 25;
		a.Coins[5] = 7;
		// Maps to the VIP sprite `num2` asserted below.
		a.VipLevel = 3000;
		a.GameWin = 3;
		a.GameLose = 1;
		a.Autograph = "好运来";
		a.Received[5] = 4;
		a.MotoringID = 101;
		// Sets the car expiry to the bag value for item 101, which is why the expected date below
		// is built from `a.Bag[101]`.
		a.MotoringTime = a.Bag[101];
		UIFrmPlayerinfo frm = Profile();
		Assert.True(Shown<UIFrmPlayerinfo>());
		Assert.Equal("玩家1", Text(frm, "lbNick"));
		Assert.Equal("I  D ：10001", Text(frm, "lbUID"));
		// Shows the default for coin slot 1; only slot 5 is set above, and it appears at index 2.
		Assert.Equal("20", Text(frm, "lbCoinNum", 1));
		Assert.Equal("7", Text(frm, "lbCoinNum", 2));
		Assert.Equal("num2", Field<UISprite>(frm, "lbVipLV").spriteName);
		Assert.Equal("25", Text(frm, "lbMeili"));
		Assert.Equal("好运来", Field<UIInput>(frm, "lbSigntxt").value);
		// A record of 3 wins and 1 loss gives 3 / (3 + 1) = 75, so the label starts with "75".
		Assert.StartsWith("75", Text(frm, "lbWinLose", 0));
		Assert.Equal("x 4", Text(frm, "lbGiftNum", 0));
		Assert.Equal("男", Text(frm, "lbSex"));
		Assert.Equal("有效期至：" + DateTimeOffset.FromUnixTimeSeconds(a.Bag[101]).LocalDateTime.ToString("yyyy-MM-dd"), Text(frm, "carTime"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void P2_NickTypedOrRandomEmptyIgnored()
	{
		UIFrmPlayerinfo info = Profile();
		UIFrmEditNick frm = Edit<UIFrmEditNick>(info, "sm_btn1_click");
		string url = GameConfig.URL_Randomnick;
		// With the random nick URL pointing at a dead address, the request fails, a tip shows and
		// the input stays empty; the real URL is put back before the next random request.
		HallUrl("URL_Randomnick", "http://127.0.0.1:8800/none");   // 取随机昵称失败: 等待提示收起
		Click(frm, "sm_Rdm_click");
		Assert.True(Shown<UIFrmTips>());
		Until(() => !Shown<UIFrmTips>(), 5);
		Assert.Equal("", Field<UIInput>(frm, "txtNick").value);
		HallUrl("URL_Randomnick", url);
		// A nick of only spaces is refused, so the edit form stays open.
		Type(frm, "txtNick", "  ");
		Click(frm, "sm_OK_click");
		Assert.True(Shown<UIFrmEditNick>());
		Click(frm, "sm_Rdm_click");
		// Trims before comparing, so a whitespace reply does not count as a new nick.
		Until(() => Field<UIInput>(frm, "txtNick").value.Trim() != "");
		string nick = Field<UIInput>(frm, "txtNick").value;
		Click(frm, "sm_OK_click");
		Until(() => Text(info, "lbNick") == nick);
		Assert.Equal(nick, Me.Nick);
		Edit<UIFrmEditNick>(info, "sm_btn1_click");
		Type(frm, "txtNick", "新昵称");
		Click(frm, "sm_OK_click");
		Until(() => Text(info, "lbNick") == "新昵称");
		Assert.Equal("新昵称", Me.Nick);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void P3_HeadAndSex()
	{
		UIFrmPlayerinfo info = Profile();
		UIFrmEditHead frm = Edit<UIFrmEditHead>(info, "sm_btn0_click");
		// Item index 6 is the seventh head, which the server stores as `TouX` 7.
		headImgItem head = Field<Transform>(frm, "rootTrans").GetComponentsInChildren<headImgItem>()[6];
		Field<UIToggle>(head, "checkBox").value = true;
		Click(head, "sm_item_click");
		Click(frm, "sm_sex2_click");
		Click(frm, "sm_Close_click");
		// Both the label and the local player must update before the account values are checked.
		Until(() => Text(info, "lbSex") == "女" && Desk.Players[0].TouX == 7);
		Assert.Equal(7, Me.TouX);
		Assert.Equal(2, Me.Sex);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void P4_PasswordSixToTwentyNeededAtNextLogin()
	{
		UIFrmPlayerinfo info = Profile();
		UIFrmEditPWD frm = Edit<UIFrmEditPWD>(info, "sm_btn2_click");
		// A five-character password is refused and the form stays; six characters is the shortest
		// one accepted.
		Type(frm, "txtPwd", "12345");
		Click(frm, "sm_OK_click");
		Assert.True(Shown<UIFrmEditPWD>());
		Type(frm, "txtPwd", "abc123");
		Click(frm, "sm_OK_click");
		Until(() => Me.PwdMd5 == MessageData.PwdMd5("abc123") && Screen().Contains("修改成功"));
		Click(info, "sm_Login_click");
		// Logging in again with the old password must fail with a wrong-password message, and then
		// succeed with the new one.
		LoginAccount("test1", "123456");
		Until(() => Screen().Contains("密码错误"));
		UIFrmLoginAccount login = Form<UIFrmLoginAccount>();
		Type(login, "txtPwd", "abc123");
		Click(login, "sm_OK_click");
		// Login state 3 together with the room form is the fully logged-in state.
		Until(() => MessageLogic.m_LoginState == 3 && Shown<UIFrmRoom>());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void P5P6_SignatureAndAccountName()
	{
		UIFrmPlayerinfo info = Profile();
		UIFrmEditSignTxt sign = Edit<UIFrmEditSignTxt>(info, "sm_btn3_click");
		Type(sign, "txtSignTxt", "天天开心");
		Click(sign, "sm_OK_click");
		Until(() => Field<UIInput>(info, "lbSigntxt").value == "天天开心");
		Assert.Equal("天天开心", Me.Autograph);
		Edit<UIFrmEditSignTxt>(info, "sm_btn3_click");   // 没有输入就确定: 签名不变
		Click(sign, "sm_OK_click");
		// The condition is never true, so the engine runs for the whole span, giving a late reply
		// time to change the signature before it is checked.
		Engine.RunUntil(() => false, 1);
		Assert.Equal("天天开心", Me.Autograph);
		Assert.Equal("天天开心", Field<UIInput>(info, "lbSigntxt").value);
		UIFrmEditUser user = Edit<UIFrmEditUser>(info, "sm_btn4_click");
		Type(user, "txtUname", "newname");
		Click(user, "sm_ok_click");
		// The account list entry changes only after the server accepts the new user id.
		Until(() => MessageLogic.AccountList.AccountList[0].userid == "newname");
		Assert.Equal("newname", Me.Userid);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void P7_BagSelectAndUseCar()
	{
		UIFrmPlayerinfo info = Profile();
		// The car expiry label is hidden because no car is in use after login.
		Assert.False(Field<UILabel>(info, "carTime").enabled);
		Click(info, "sm_Bag_click");
		Assert.True(Shown<UIFrmBagItem>() && Shown<UIFrmPlayerinfo>());
		UIFrmBagItem bag = Form<UIFrmBagItem>();
		UIBagItem[] items = Field<Transform>(bag, "bagItemRoot").GetComponentsInChildren<UIBagItem>();
		// The bag always has 20 slots; only the filled ones have an `mItemSrc`, listed as
		// id:count.
		Assert.Equal(20, items.Length);
		Assert.Equal("1:3 3:5 5:2 6:2 101:1", string.Join(" ", items.Where(i => i.mItemSrc != null).Select(i => i.mItemSrc.Srcid + ":" + Text(i, "itemCount"))));
		GameObject use = Field<UIPlayAnimation>(bag, "btnUse").gameObject;
		// Item id 1 has no use action, so the Use button stays hidden; the car in slot 4 shows it.
		Click(items[0], "SelectItem");
		Assert.Equal("在大厅和牌桌发送全服滚动消息", Text(bag, "lbItemInfo"));
		Assert.False(use.activeSelf);
		Click(items[4], "SelectItem");
		Assert.StartsWith("尊贵座驾，在个人信息中展示 有效期", Text(bag, "lbItemInfo"));
		Assert.True(use.activeSelf);
		Click(bag, "btnUseOnClick");
		Until(() => Text(bag, "lbItemInfo") == "座驾使用中");
		Assert.Equal(101, Me.MotoringID);
		Assert.Equal(101, Desk.Players[0].MotoringID);
		Assert.StartsWith("有效期至：", Text(info, "carTime"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void P8_HeadUploadAndDownloadCached()
	{
		Profile();
		string up = null;
		GameWWW.UpLoadHead(10001, Desk.Players[0].pwdMd5, new Texture2D(20, 20), (ret, msg, pic) => up = ret + " " + pic);
		Until(() => up != null);
		// The reply is the result code plus the stored picture name, uid_headNumber, with result
		// 0.
		Assert.Equal("0 10001_1", up);
		Assert.Equal("10001_1", Desk.Players[0].Newhead);
		Assert.Equal(1, Me.Newhead);
		Assert.True(File.Exists(GameConfig.GameDataPath + "head/10001_1"));
		Texture2D got = null;
		// The first request has nothing cached, so it returns null and answers through the
		// callback after the download has been saved to the head folder.
		Assert.Null(GameWWW.GetHeadImg("10002_1", 10002, (ret, tex, uid) => got = tex));
		Until(() => got != null);
		Assert.True(got.width >= 10 && File.Exists(GameConfig.GameDataPath + "head/10002_1"));
		Texture2D again = null;
		// Now the file is cached, so the texture is returned at once as well.
		Assert.NotNull(GameWWW.GetHeadImg("10002_1", 10002, (ret, tex, uid) => again = tex));
		Assert.Equal(got.width, again.width);
		// 同一头像还在下载时又有人要: 两个调用者都拿到
		Texture2D first = null, second = null;
		// Two requests for the same head while it is still downloading both return null and must
		// receive the same texture object.
		Assert.Null(GameWWW.GetHeadImg("10003_1", 10003, (ret, tex, uid) => first = tex));
		Assert.Null(GameWWW.GetHeadImg("10003_1", 10003, (ret, tex, uid) => second = tex));
		Until(() => first != null && second != null);
		Assert.Same(first, second);
		Assert.Empty(Engine.Errors);
	}
}
