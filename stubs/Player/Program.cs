// Stand-in for the Unity player (the host's part, not a Unity API): puts the start object into a new scene, runs the
// frame loop at Application.targetFrameRate in real time, and reads typed commands in place of touches:
//   click <Form> <handler> | tap <path> | type <Form> <field> <text> | key <KeyCode> | wait <seconds> | screen | quit
// Options: --platform <RuntimePlatform name>, --data <persistentDataPath folder>.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

static class Program
{
	const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	static readonly BlockingCollection<string> commands = new BlockingCollection<string>();

	static int Main(string[] args)
	{
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--platform") Engine.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1]);
			else if (args[i] == "--data") Engine.DataPath = args[i + 1];
			else { Console.Error.WriteLine("usage: Player [--platform <RuntimePlatform>] [--data <folder>]"); return 2; }
		}
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) commands.Add(line);
			commands.Add("quit");
		}) { IsBackground = true }.Start();

		new GameObject("Start").AddComponent(Type.GetType("GameStart, Assembly-CSharp", true));

		Stopwatch clock = Stopwatch.StartNew();
		double last = 0, waitUntil = 0;
		while (!Engine.QuitRequested)
		{
			double now = clock.Elapsed.TotalSeconds;
			Engine.Tick((float)(now - last));
			last = now;
			// one command a frame, so that what a command starts has run before the next one
			string cmd;
			if (now >= waitUntil && commands.TryTake(out cmd))
			{
				string[] w = cmd.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (w.Length == 0) continue;
				if (w[0] == "quit") break;
				if (w[0] == "wait" && w.Length == 2) waitUntil = now + double.Parse(w[1]);
				else
					try { Command(w); }
					catch (Exception e) { Debug.LogException(e is TargetInvocationException ? e.InnerException : e); }
			}
			int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
			double next = now + 1.0 / fps - clock.Elapsed.TotalSeconds;
			if (next > 0) Thread.Sleep(TimeSpan.FromSeconds(next));
		}
		Engine.Reset();
		return 0;
	}

	static void Command(string[] w)
	{
		switch (w[0])
		{
			case "click":
				{
					Component form = Form(w[1]);
					MethodInfo m = Method(form.GetType(), w[2]);
					IEnumerator e = m.Invoke(form, new object[0]) as IEnumerator;
					if (e != null) ((MonoBehaviour)form).StartCoroutine(e);
					break;
				}
			case "key":
				Input.Pressed = (KeyCode)Enum.Parse(typeof(KeyCode), w[1]);
				break;
			case "tap":
				{
					GameObject go = GameObject.Find(w[1]);
					if (go == null) throw new ArgumentException("no active GameObject " + w[1]);
					go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);   // NGUI's click; UIEventListener.OnClick calls its onClick
					break;
				}
			case "type":
				{
					Component form = Form(w[1]);
					FieldInfo f = null;
					for (Type t = form.GetType(); f == null && t != null; t = t.BaseType) f = t.GetField(w[2], Members | BindingFlags.DeclaredOnly);
					if (f == null) throw new MissingFieldException(form.GetType().Name, w[2]);
					object v = f.GetValue(form);
					Type input = Engine.FindType("UIInput");
					Component field = v is GameObject ? ((GameObject)v).GetComponent(input) : ((Component)v).GetComponent(input);
					input.GetProperty("value").SetValue(field, string.Join(" ", w.Skip(3)));
					break;
				}
			case "screen":
				Screen_();
				break;
			default:
				throw new ArgumentException("unknown command " + string.Join(" ", w));
		}
	}

	static MethodInfo Method(Type type, string name)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethods(Members | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
			if (m != null) return m;
		}
		throw new MissingMethodException(type.Name, name);
	}

	// <Type> or <Type>#n: the n-th visible one (items of a list, as a touch picks one)
	static Component Form(string typeName)
	{
		string[] w = typeName.Split('#');
		Component[] all = Engine.FindAll<Component>().Where(c => c.GetType().Name == w[0]).ToArray();
		Component c0 = w.Length > 1 ? all.Where(c => c.gameObject.activeInHierarchy).ElementAtOrDefault(int.Parse(w[1])) :
			all.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? all.FirstOrDefault();
		Type t = Engine.FindType(w[0]);
		if (c0 == null && t != null && Is(t, "UIFrmBase"))
		{
			// a window not loaded yet: the lobby's buttons (cut away with its prefab) opened it through UIManage.GetFrm
			object ui = Engine.FindType("UIManage").GetField("Self").GetValue(null);
			c0 = (Component)ui.GetType().GetMethod("GetFrm").MakeGenericMethod(t).Invoke(ui, null);
		}
		if (c0 == null) throw new ArgumentException("no live " + typeName);
		return c0;
	}

	static bool Is(Type t, string baseName)
	{
		for (; t != null; t = t.BaseType) if (t.Name == baseName) return true;
		return false;
	}

	// the renderer's stand-in: every visible form with its labels' texts and inputs' values
	static void Screen_()
	{
		Type label = Engine.FindType("UILabel"), input = Engine.FindType("UIInput");
		// the forms, and the table's panels (children of the start's Table object) once a desk is entered
		foreach (Component form in Engine.FindAll<Component>().Where(c => c.gameObject.activeInHierarchy && (Is(c.GetType(), "UIFrmBase") ||
			c is MonoBehaviour && c.transform.parent != null && c.transform.parent.name == "Table")))
		{
			Console.WriteLine(form.GetType().Name);
			foreach (Component c in form.GetComponentsInChildren<Component>())
			{
				if (c.GetType() == input)
					Console.WriteLine("  " + Path(c.transform, form.transform) + " [" + Get(c, "value") + "]");
				else if (c.GetType() == label && !InInput(c.transform, form.transform, input))
					Console.WriteLine("  " + Path(c.transform, form.transform) + ": " + Get(c, "text"));
			}
		}
		// the tiles: GameRun names each tile object after its value (hand0 is the player's hand)
		GameObject run = GameObject.Find("GameRun");
		if (run != null && GameObject.Find("Table") != null)
			foreach (Transform row in run.transform.Cast<Transform>())
				Console.WriteLine(row.name + ": " + string.Join(" ", row.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name)));
	}

	// an input's own label shows its value: printed once, with the input
	static bool InInput(Transform t, Transform form, Type input)
	{
		for (; t != null && t != form; t = t.parent) if (t.GetComponents(input).Length > 0) return true;
		return false;
	}

	static object Get(object o, string member)
	{
		FieldInfo f = o.GetType().GetField(member);
		return f != null ? f.GetValue(o) : o.GetType().GetProperty(member).GetValue(o);
	}

	static string Path(Transform t, Transform root)
	{
		string p = t.name;
		for (t = t.parent; t != null && t != root; t = t.parent) p = t.name + "/" + p;
		return p;
	}
}
