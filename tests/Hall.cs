/*
 * Gives every test a freshly booted client inside one process. The constructor resets Engine,
 * picks the platform and a new data directory, deletes Android data, clears config and manager
 * singletons and their event handlers, starts the in-process servers, and adds the GameStart
 * object. Nothing advances until a test calls Until or Engine.Run. Dispose clears game info,
 * resets Engine, strips handlers left by destroyed objects and stops the servers. The helpers
 * reach private handlers and fields through reflection, the way prefab wiring would, and read the
 * screen as the text of active labels.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// 测试的起点: 启动代用服务器, 像Unity播放器那样放入启动对象, 推进帧, 像用户那样点按钮和输入
public abstract class Hall : IDisposable
{
	/// <summary>
	/// Includes non-public members because the button handlers and UI fields used by the tests are
	/// private.
	/// </summary>
	const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	protected Hall() : this(RuntimePlatform.LinuxPlayer) { }

	protected Hall(RuntimePlatform platform)
	{
		Engine.Reset();
		Engine.Platform = platform;
		// A new GUID directory per test means saved accounts and downloads never carry over.
		Engine.DataPath = Path.Combine(Path.GetTempPath(), "hall-test-" + Guid.NewGuid().ToString("N"));
		DropAndroidData();
		ConfigManage.ClearConfigInfo();
		// 配置对象 (道具表和它已下载的图标) 也如新进程那样未载入
		foreach (FieldInfo f in typeof(GameConfig).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
			if (f.Name.StartsWith("m") && !f.FieldType.IsValueType) f.SetValue(null, null);
		MessageLogic.IsInGameing = MessageLogic.IsInSuanFen = false;
		// 普通类的单例(管理器)也如新进程那样重新开始
		foreach (System.Type t in new[] { typeof(BaoXiangManager), typeof(AdManager), typeof(TicketExchangeManager), typeof(ShareManager) })
		{
			FieldInfo f = t.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic);
			object old = f.GetValue(null);
			// Before a singleton is dropped, static event handlers bound to it are removed, so the
			// old instance stops reacting to events raised for the new client.
			if (old != null) DropHandlers(h => h.Target == old);
			f.SetValue(null, null);
		}
		StandInServers.Start();
		// Adding GameStart boots the client; it then runs only as frames are advanced.
		new GameObject("Start").AddComponent<GameStart>();
	}

	public virtual void Dispose()
	{
		// Game info is cleared while MessageLogic still exists, before Engine.Reset removes the
		// objects.
		if (MessageLogic.instance != null) MessageLogic.instance.OnClearGameInfo();
		Engine.Reset();
		// Runs after the reset, so every handler of the just-destroyed objects is already
		// detectable as destroyed.
		DropDestroyedHandlers();
		StandInServers.Stop();
		Engine.Platform = RuntimePlatform.LinuxPlayer;
	}

	// 安卓的数据目录是代码写死的 /mnt/sdcard/...(账号, 下载的图标): 每个测试开始时如新设备那样没有它
	static void DropAndroidData()
	{
		if (Directory.Exists("/mnt/sdcard"))
			foreach (string d in Directory.GetDirectories("/mnt/sdcard", "qp.gamehall.example.*")) Directory.Delete(d, true);
	}

	// 一个进程里只有一次启动: 下一个测试之前, 去掉静态事件里已销毁对象的响应 (如 MessageLogic 在 Start 里的订阅)
	protected static void DropDestroyedHandlers() { DropHandlers(h => h.Target is Object && (Object)h.Target == null); }

	/// <summary>
	/// Scans every static field of the assembly containing MessageLogic. It nulls references to
	/// destroyed Unity objects and rebuilds each delegate field without the handlers that drop
	/// selects. Delegate.Remove returns null once the last handler is gone, and that null is stored
	/// back.
	/// </summary>
	static void DropHandlers(Func<Delegate, bool> drop)
	{
		foreach (System.Type t in typeof(MessageLogic).Assembly.GetTypes())
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				// Static fields of open generic types cannot be read, and constant or readonly
				// fields cannot be set, so these are skipped.
				if (t.ContainsGenericParameters || f.IsLiteral || f.IsInitOnly) continue;
				// 单例(Self)指向上个测试已销毁的对象: 如新进程那样为空
				if (typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(null) is Object o && o == null) f.SetValue(null, null);
				Delegate d = typeof(Delegate).IsAssignableFrom(f.FieldType) ? (Delegate)f.GetValue(null) : null;
				if (d == null) continue;
				foreach (Delegate h in d.GetInvocationList())
					if (drop(h)) d = Delegate.Remove(d, h);
				f.SetValue(null, d);
			}
	}

	protected static void Until(Func<bool> cond, float seconds = 15)
	{
		// Fails after 15 seconds by default, reporting the login state and the engine errors
		// collected so far.
		Assert.True(Engine.RunUntil(cond, seconds), "timed out; login state " + MessageLogic.m_LoginState + "; errors: " + string.Join(" | ", Engine.Errors.Select(e => e.Message)));
	}

	// 游戏服务器发给 test1 的一条消息, 内容和顺序由测试给出 (代用服务器不这样发的)
	protected static void FromServer(int cmd, int scmd, Action<MessageData> body)
	{
		MessageData m = GameServer.Msg(cmd, scmd);
		body(m);
		// Sends under Store.Lock on the first game connection of uid 10001; First throws if that
		// account has no game connection.
		lock (Store.Lock) GameServer.Conns.First(c => c.IsGame && c.Acc != null && c.Acc.Uid == 10001).Send(m);
	}

	/// <summary>
	/// Returns the first live instance, or null when none exists.
	/// </summary>
	protected static T Form<T>() where T : Component { return Engine.FindAll<T>().FirstOrDefault(); }

	protected static bool Shown<T>() where T : UIFrmBase
	{
		T f = Form<T>();
		// Checks activeInHierarchy, so a form under an inactive parent counts as hidden.
		return f != null && f.gameObject.activeInHierarchy;
	}

	// 按钮的响应, 如预制体上的按钮那样
	protected static void Click(Component form, string handler, params object[] args)
	{
		// The handler is found by name, even when private. If it returns an IEnumerator, the
		// enumerator is started as a coroutine on the form, so a form with such a handler must be
		// a MonoBehaviour.
		object r = form.GetType().GetMethod(handler, Members).Invoke(form, args);
		if (r is System.Collections.IEnumerator) ((MonoBehaviour)form).StartCoroutine((System.Collections.IEnumerator)r);
	}

	protected static T Field<T>(object obj, string name)
	{
		// Walks up the base classes because GetField does not return private fields declared on a
		// base class; it throws MissingFieldException when no class in the chain declares the
		// name.
		for (Type t = obj.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, Members | BindingFlags.DeclaredOnly);
			if (f != null) return (T)f.GetValue(obj);
		}
		throw new MissingFieldException(obj.GetType().Name, name);
	}

	protected static void Type(Component form, string input, string text) { Field<UIInput>(form, input).value = text; }

	// 服务器地址的设置 (game/hallurl_w 里的一项), 如设置文件里写的那样
	protected static void HallUrl(string name, object value)
	{
		// hallURL is a private static settings object; the named field on it is overwritten in
		// place.
		object urls = typeof(GameConfig).GetField("hallURL", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		urls.GetType().GetField(name).SetValue(urls, value);
	}

	// 所有可见的文字, 如屏幕上所见
	protected static string Screen()
	{
		// Active labels are joined with newlines, so Contains works across all visible text.
		return string.Join("\n", Engine.FindAll<UILabel>().Where(l => l.gameObject.activeInHierarchy).Select(l => l.text));
	}

	protected static void WaitLoginChoice() { Until(() => Shown<UIFrmLoginSel>()); }

	protected static void LoginAccount(string user, string pwd)
	{
		WaitLoginChoice();
		Click(Form<UIFrmLoginSel>(), "btnAccount_click");
		Until(() => Shown<UIFrmLoginAccount>());
		UIFrmLoginAccount frm = Form<UIFrmLoginAccount>();
		Type(frm, "txtName", user);
		Type(frm, "txtPwd", pwd);
		Click(frm, "sm_OK_click");
	}

	/// <summary>
	/// Defaults to test1, whose uid 10001 is the one most tests inspect.
	/// </summary>
	protected static void Login(string user = "test1", string pwd = "123456")
	{
		LoginAccount(user, pwd);
		Until(() => MessageLogic.m_LoginState == 3 && Shown<UIFrmRoom>());
	}
}
