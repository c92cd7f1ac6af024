/*
 * Drives the account screens through a freshly booted client: registration, bad registration
 * input, a registration reply that is not JSON, switching account, quitting, a server kick and a
 * game-server refusal on the desktop platform, then channel-specific third-party login, WeChat
 * login and the startup version prompts on Android. Each class inherits Hall, whose constructor
 * boots the client, so every test starts before the login choice and moves on only through Until,
 * Click and Type. AndroidHall rewrites Engine.AndroidSettings before Hall's constructor runs. It
 * also collects Debug output so tests can check calls that leave nothing on screen, and restores
 * the settings and third-party flags on Dispose.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// A3 注册, A5 切换账号/退出/被踢/游戏服登录失败
public class AccountTests : Hall
{
	/// <summary>
	/// Runs after Hall's constructor has placed the start object, but before any Until advances a
	/// frame, so these static flags are in place before the client reads them.
	/// </summary>
	public AccountTests()
	{
		GameConfig.LoginSelEnable = 0;            // 新启动的客户端; 配置检查不开 LoginSel → 注册前先看隐私政策
		WebServer.CheckFlags[0] = string.Empty;
		MessageLogic.IsInGameing = false;         // 前一个测试可能停在牌局中
	}

	/// <summary>
	/// Walks from the login choice through the account form and the privacy prompt to the
	/// registration form. It waits for each form to be shown before clicking on it, because forms
	/// appear only as frames advance.
	/// </summary>
	static UIFrmLoginReg OpenReg()
	{
		WaitLoginChoice();
		Click(Form<UIFrmLoginSel>(), "btnAccount_click");
		Until(() => Shown<UIFrmLoginAccount>());
		Click(Form<UIFrmLoginAccount>(), "sm_reg_click");
		Until(() => Shown<UIFrmLoginRegPrivacyPolicy>());
		Click(Form<UIFrmLoginRegPrivacyPolicy>(), "btnOk");
		Until(() => Shown<UIFrmLoginReg>());
		return Form<UIFrmLoginReg>();
	}

	/// <summary>
	/// Fills the three inputs and submits without waiting, so every caller follows with an Until on
	/// the outcome it expects.
	/// </summary>
	static void Reg(UIFrmLoginReg frm, string user, string pwd, string pwd2)
	{
		Type(frm, "txtUser", user);
		Type(frm, "txtPwd", pwd);
		Type(frm, "txtPwd2", pwd2);
		Click(frm, "sm_reg_click");
	}

	// 返回键 (大厅里) 打开退出框
	static UIFrmExit OpenExit()
	{
		// Sends the Escape key to the UI manager the way the hardware back key would.
		Click(UIManage.Self, "OnKeyCode", KeyCode.Escape);
		Until(() => Shown<UIFrmExit>());
		return Form<UIFrmExit>();
	}

	[Fact]
	public void RegisterCreatesAccountAndLogsIn()
	{
		Reg(OpenReg(), "newbie", "abc123", "abc123");
		// Login state 3 together with the room list is the logged-in condition used throughout
		// these tests.
		Until(() => MessageLogic.m_LoginState == 3 && Shown<UIFrmRoom>());
		// Checks the server-side record: the stored hash matches the client's PwdMd5 of the
		// password, seat 0 holds the new uid, and the client lists the new account first.
		UserAccount a = Store.ByUserid("newbie");
		Assert.Equal(MessageData.PwdMd5("abc123"), a.PwdMd5);
		Assert.Equal(a.Uid, Desk.Players[0].Uid);
		Assert.Equal("newbie", MessageLogic.AccountList.AccountList[0].userid);
		Assert.Empty(Engine.Errors);
	}

	// 注册服务器的回复不是 JSON: 注册 (界面上) 和自动注册都回调失败, 不干等
	[Fact]
	public void RegistrationReplyNotJsonFailsInsteadOfWaiting()
	{
		UIFrmLoginReg frm = OpenReg();
		// Redirected only after the registration form is open, so the navigation before it still
		// talks to the normal server.
		HallUrl("URL_AUTOREGEST_INFO", GameConfig.URL_CheckVer[0]);       // 回一段 XML
		Reg(frm, "newbie", "abc123", "abc123");
		// The form empties the password field once it has handled the reply; waiting on that
		// avoids a fixed delay.
		Until(() => Field<UIInput>(frm, "txtPwd").value == string.Empty);
		int auto = -1;
		// The callback's second argument is the result code, and -1 marks it as not yet called.
		Regest.Auto_Regest(MessageLogic.instance, (t, r, u, p, sp, str) => auto = r);
		Until(() => auto != -1);
		Assert.Equal(1000, auto);
		// The store starts with three accounts, so a count of 3 shows that neither path created
		// one.
		Assert.Equal(3, Store.Accounts.Count);
		Assert.NotEqual(3, MessageLogic.m_LoginState);
	}

	[Fact]
	public void RegisterRefusesEmptyMismatchedAndTakenNames()
	{
		UIFrmLoginReg frm = OpenReg();
		// All three refusals happen on the same open form, in this order: empty name, mismatched
		// confirmation, then test1, which already exists.
		Reg(frm, "", "abc123", "abc123");
		Until(() => Screen().Contains("用户名或密码不能为空"));
		Reg(frm, "newbie", "abc123", "abc124");
		Until(() => Screen().Contains("无效的密码"));
		Reg(frm, "test1", "abc123", "abc123");
		Until(() => Screen().Contains("账号 test1 已被注册"));
		// A refused registration leaves the password field empty.
		Assert.Equal(string.Empty, Field<UIInput>(frm, "txtPwd").value);
		Assert.Equal(3, Store.Accounts.Count);
		Assert.NotEqual(3, MessageLogic.m_LoginState);
	}

	[Fact]
	public void SwitchAccountThenQuit()
	{
		Login();
		// Relogin from the exit box must drop the connection and leave the room list before the
		// second account logs in; uid 10002 confirms that test2 is seated.
		Click(OpenExit(), "sm_btnRelogin_click");
		WaitLoginChoice();
		Assert.False(MessageManage.IsConnected);
		Assert.False(Shown<UIFrmRoom>());
		Login("test2");
		Assert.Equal(10002, Desk.Players[0].Uid);
		Click(OpenExit(), "sm_btnExit_click");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void KickClosesConnectionAndLogsInAgainAfterDelay()
	{
		Login();
		// The second argument is the delay in seconds that the test later asserts as the minimum
		// gap before reconnecting.
		StandInServers.Kick(10001, 2);
		Until(() => MessageLogic.m_LoginState != 3);
		// The time is taken only after the state leaves 3, so the measured gap covers the wait
		// before the reconnect and not the kick itself.
		float kicked = Time.time;
		Assert.False(MessageManage.IsConnected);
		Until(() => MessageLogic.m_LoginState == 3 && MessageManage.IsConnected);
		Assert.True(Time.time - kicked >= 2);
		Assert.Equal(10001, Desk.Players[0].Uid);
		Assert.True(Shown<UIFrmRoom>());
	}

	[Fact]
	public void GameServerRefusalShowsItAndTheLoginChoice()
	{
		LoginAccount("test1", "123456");
		// The client is stopped between the two servers here, so the hash change below affects
		// only the game-server login.
		Until(() => MessageLogic.m_LoginState == 2);      // 登录服通过, 还没登游戏服
		// Changing the stored hash after the login server has accepted makes the game server
		// refuse the same credentials; state 100 is the refusal state the client reaches.
		Store.ByUserid("test1").PwdMd5 = MessageData.PwdMd5("changed");
		Until(() => MessageLogic.m_LoginState == 100);
		Until(() => Screen().Contains("登录游戏服务器失败") && Shown<UIFrmLoginSel>());
		Assert.False(Shown<UIFrmRoom>());
		Assert.False(MessageManage.IsConnected);
	}
}

// Android 上的客户端, 渠道设置在启动前给出 (thirdSp: CHANNEL_THIRD_SP_LOGIN, "0" 为系统账号)
public abstract class AndroidHall : Hall
{
	/// <summary>
	/// A copy taken once when the class is first used, before any Channel call writes to the
	/// settings, so each test starts from the same settings whatever earlier tests wrote.
	/// </summary>
	static readonly Dictionary<string, string> defaults = new Dictionary<string, string>(Engine.AndroidSettings);
	/// <summary>
	/// Filled by the Debug.Logged handler; every read and write goes through lock (log).
	/// </summary>
	readonly List<string> log = new List<string>();

	/// <summary>
	/// Channel runs as the base-constructor argument, so the Android settings exist before Hall
	/// boots the client.
	/// </summary>
	protected AndroidHall(string thirdSp) : base(Channel(thirdSp))
	{
		Debug.Logged += OnLog;
		MessageLogic.IsInGameing = false;
	}

	static RuntimePlatform Channel(string thirdSp)
	{
		Engine.AndroidSettings = new Dictionary<string, string>(defaults);
		// Only thirdSp "0" marks the channel as having no third-party account; for example, "104"
		// and "103" both give "1".
		Engine.AndroidSettings["CHANNEL_IS_THIRD_ACCOUNT"] = thirdSp == "0" ? "0" : "1";
		Engine.AndroidSettings["CHANNEL_THIRD_SP_LOGIN"] = thirdSp;
		return RuntimePlatform.Android;
	}

	void OnLog(LogType t, string s) { lock (log) log.Add(s); }

	protected bool Logged(string s) { lock (log) return log.Exists(l => l.Contains(s)); }

	protected void ClearLog() { lock (log) log.Clear(); }

	/// <summary>
	/// The client is torn down first, and then the log handler, the settings and both third-party
	/// flags are reset, so the next test class starts in plain mode.
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();
		Debug.Logged -= OnLog;
		Engine.AndroidSettings = new Dictionary<string, string>(defaults);
		GameConfig.ThirdAcccount = GameConfig.ThirdSpLogin = 0;
	}

	protected static void LoggedIn() { Until(() => MessageLogic.m_LoginState == 3 && Shown<UIFrmRoom>()); }

	// 启动时的第三方登录 (GetStartArg → thirdLogin) 遇上网络失败, 用户在登录选择上再点渠道的按钮
	protected static void ThirdLoginByButton(string button, string handler)
	{
		WaitLoginChoice();
		// Stopping the web server makes the startup third-party login fail; the server is
		// restarted on the same port before the button is clicked.
		WebServer.Stop();
		Until(() => Screen().Contains("登录失败~"));
		WebServer.Start(StandInServers.WebPort);
		UIFrmLoginSel sel = Form<UIFrmLoginSel>();
		Assert.True(Field<BoxCollider>(sel, button).gameObject.activeSelf);
		Click(sel, handler);
		LoggedIn();
		// The button path has to create a server account whose userid starts with "third", and the
		// third-party account id has to be saved to PlayerPrefs under PLAYER_THIRD_ACCOUNT.
		Assert.StartsWith("third", Store.ByUid(Desk.Players[0].Uid).Userid);
		Assert.NotEqual(string.Empty, Plugins.ThirdAccount);
		Assert.Equal(Plugins.ThirdAccount, PlayerPrefs.GetString(Plugins.PLAYER_THIRD_ACCOUNT));
	}
}

// A4 渠道 104 (应用宝): 微信和QQ按钮, QQ 登录
public class TmgpChannelTests : AndroidHall
{
	public TmgpChannelTests() : base("104") { }

	[Fact]
	public void QqLogin() { ThirdLoginByButton("btnQq", "btnQq_click"); }
}

// A4 其它第三方渠道: 只有账号按钮, 它调渠道 SDK 的登录
public class SdkChannelTests : AndroidHall
{
	/// <summary>
	/// With channel 103 only the account button is checked, and its handler goes to the channel
	/// login.
	/// </summary>
	public SdkChannelTests() : base("103") { }

	[Fact]
	public void ThirdLoginFromAccountButton() { ThirdLoginByButton("btnAccount", "btnAccount_click"); }
}

// A4 微信登录, A6 启动时的版本检查 (Android: MessageLogic 不自己查配置, 由版本检查之后开始)
public class AndroidAccountTests : AndroidHall
{
	public AndroidAccountTests() : base("0") { }

	[Fact]
	public void WeChatLoginThenSavedAccountLogsInDirectly()
	{
		WaitLoginChoice();
		// The first WeChat login creates a new server account whose userid starts with "wx".
		Click(Form<UIFrmLoginSel>(), "btnWx_click");
		LoggedIn();
		UserAccount wx = Store.ByUid(Desk.Players[0].Uid);
		Assert.StartsWith("wx", wx.Userid);
		Click(UIManage.Self, "OnKeyCode", KeyCode.Escape);
		Click(Form<UIFrmExit>(), "sm_btnRelogin_click");
		WaitLoginChoice();
		// The log is cleared right before the second click, so Logged sees only that attempt.
		ClearLog();
		Click(Form<UIFrmLoginSel>(), "btnWx_click");
		LoggedIn();
		Assert.Equal(wx.Uid, Desk.Players[0].Uid);
		// No loginWx line means the saved account was used directly; a count of 4 means exactly
		// one account was created across both logins.
		Assert.False(Logged("loginWx"));
		Assert.Equal(4, Store.Accounts.Count);
	}

	// 推荐升级 (1): 只有升级按钮, 不往下走; 点了打开升级地址并退出
	[Fact]
	public void OptionalUpdatePromptOpensUpdateAndQuits()
	{
		// VerUpdate 1 is the recommended-update case; the URL is what the exit button must open.
		WebServer.VerUpdate = 1;
		WebServer.VerUrl = "http://127.0.0.1/kawuxing.apk";
		WebServer.VerDesc = "新版本1.2";
		Until(() => Shown<UIFrmTop>() && Screen().Contains("新版本1.2"));
		UIFrmTop top = Form<UIFrmTop>();
		Assert.True(Field<UIPlayAnimation>(top, "btnQuery").gameObject.activeSelf);
		Assert.False(Field<UIPlayAnimation>(top, "btnCancel").gameObject.activeSelf);
		// Advancing one more second shows that the client stays on the prompt and never reaches
		// the login choice.
		Engine.Run(1);
		Assert.False(Shown<UIFrmLoginSel>());
		Click(top, "sm_btnExit_click");
		Assert.True(Logged("Application.OpenURL http://127.0.0.1/kawuxing.apk"));
		Assert.True(Engine.QuitRequested);
	}

	// 强制升级 (2): 提示框带取消, 配置检查照常, 取消后可以登录
	[Fact]
	public void ForcedUpdatePromptGoesOnToLoginChoice()
	{
		// With VerUpdate 2 the prompt and the login choice both appear; closing the prompt must
		// leave login usable and must not request quit.
		WebServer.VerUpdate = 2;
		WebServer.VerDesc = "必须升级";
		Until(() => Shown<UIFrmTop>() && Screen().Contains("必须升级"));
		WaitLoginChoice();
		Click(Form<UIFrmTop>(), "sm_btnClose_click");
		Assert.False(Shown<UIFrmTop>());
		Login();
		Assert.False(Engine.QuitRequested);
	}
}
