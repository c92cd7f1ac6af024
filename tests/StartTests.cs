/*
 * Drives the client from startup through the login screens against the test servers, using the
 * Hall base helpers to wait for conditions, click form handlers and read the screen. The config
 * tests check that a file changed on the config server is downloaded and read. They also check
 * that a failed file-list download still reaches the login choice without touching the local
 * version file. The account tests log in, inspect the saved account file, restart the client
 * in-process to reuse the saved entry, and try a wrong password.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// A1 启动与配置检查, A2 账号登录
public class StartTests : Hall
{
	[Fact]
	public void StartDownloadsChangedConfigAndShowsLoginChoice()
	{
		WebServer.BumpConfig("game/gametip", "<?xml version=\"1.0\" encoding=\"utf-8\"?><root ver=\"2\"><gameTips><Tip><tip>新的提示</tip></Tip></gameTips></root>");
		WaitLoginChoice();
		Assert.True(Shown<UIFrmBG>());
		Until(() => File.Exists(Path.Combine(Application.persistentDataPath, "game/gametip")));
		Assert.Contains("新的提示", ConfigManage.GetConfigInfo("game/gametip"));
		Assert.Empty(Engine.Errors);
	}

	// 配置服务器给了文件列表地址, 列表却下载出错: 检查照样结束, 登录选择照常出来
	[Fact]
	public void FailedConfigListDownloadStillShowsLoginChoice()
	{
		// The local listener answers /check with a list address and status 200, and every other
		// path, the list included, with 503 and "busy".
		HttpListener web = new HttpListener();
		web.Prefixes.Add("http://127.0.0.1:8801/");
		web.Start();
		new Thread(() =>
		{
			try
			{
				while (true)
				{
					HttpListenerContext c = web.GetContext();
					bool check = c.Request.Url.AbsolutePath == "/check";
					byte[] b = Encoding.UTF8.GetBytes(check ? "http://127.0.0.1:8801/list|1" : "busy");
					c.Response.StatusCode = check ? 200 : 503;
					c.Response.OutputStream.Write(b, 0, b.Length);
					c.Response.Close();
				}
			}
			catch (Exception) { }   // Close 停了监听
		}) { IsBackground = true }.Start();
		// Seeding the local version file with a check address that points at the listener makes
		// startup query it.
		string path = Path.Combine(Application.persistentDataPath, "game/gameconfigver_w");
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, "<root ver=\"1\" check=\"http://127.0.0.1:8801/check\"/>");
		// Closing the listener in finally makes GetContext throw, which ends the background loop.
		try { WaitLoginChoice(); }
		finally { web.Close(); }
		// The failed list download leaves the version file byte for byte as written.
		Assert.Equal("<root ver=\"1\" check=\"http://127.0.0.1:8801/check\"/>", File.ReadAllText(path));
	}

	[Fact]
	public void AccountLoginShowsLobbyAndSavesAccount()
	{
		Login();
		Assert.Equal("玩家1", Desk.Players[0].Nick);
		Assert.Equal(10001, Desk.Players[0].Uid);
		Assert.Equal(50000, Desk.Players[0].GetCoin(0));
		Assert.Equal("test1", MessageLogic.AccountList.AccountList[0].userid);
		Assert.Empty(Engine.Errors);
	}

	// 账号文件里存的是密码的 md5 (不是明文), 下次启动用它照样登录
	[Fact]
	public void SavedAccountIsOfferedAtNextStart()
	{
		Login();
		string saved = File.ReadAllText(GameConfig.AccountDataPath);
		Assert.DoesNotContain("\"123456\"", saved);
		Assert.Contains("\"pwd\":\"" + MessageData.PwdMd5("123456") + "\"", saved);
		// Mimics a restart: game state cleared, engine reset, handlers on destroyed objects
		// dropped, in-memory account list emptied, so the account offered next can only come from
		// the saved file.
		MessageLogic.instance.OnClearGameInfo();
		Engine.Reset();
		DropDestroyedHandlers();
		MessageLogic.AccountList = new AccountListInfo();
		new GameObject("Start").AddComponent<GameStart>();
		WaitLoginChoice();
		Click(Form<UIFrmLoginSel>(), "btnAccount_click");
		UIFrmLoginAccount frm = Form<UIFrmLoginAccount>();
		Click(frm, "sm_More_click");
		Assert.Equal("test1", Field<UILabel[]>(frm, "uiUnameArr")[0].text);
		// Emptying the name first makes the next assert prove that choosing item 0 fills it in.
		Type(frm, "txtName", "");
		Click(frm, "sm_Item0_click");
		Assert.Equal("test1", Field<UIInput>(frm, "txtName").value);
		Click(frm, "sm_OK_click");
		Until(() => MessageLogic.m_LoginState == 3);
	}

	[Fact]
	public void WrongPasswordShowsServerMessage()
	{
		LoginAccount("test1", "654321");
		Until(() => MessageLogic.m_LoginState == 100 || Screen().Contains("密码错误"));
		Until(() => Screen().Contains("密码错误"));
		// 3 is the state the other login tests wait for after a good login.
		Assert.NotEqual(3, MessageLogic.m_LoginState);
	}
}
