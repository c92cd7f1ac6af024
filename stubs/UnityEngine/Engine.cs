// Stand-in for the Unity engine's player loop (not a Unity API): the host (stubs/Player or a test) drives frames
// through Engine.Tick/Run/RunUntil; scripts are called by reflection as Unity does (private messages too).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Engine
	{
		// as Unity's player: an exception left unhandled on another thread (socket callbacks) is logged, the program goes on
		static Engine() { ExceptionHandling.SetUnhandledExceptionHandler(e => { Fail(e); return true; }); }

		// settings
		public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
		public static Dictionary<string, string> AndroidSettings = AndroidJavaObject.DefaultSettings();
		public static bool QuitRequested;
		public static readonly List<Exception> Errors = new List<Exception>();
		static string dataPath, projectRoot;
		public static string DataPath
		{
			get
			{
				if (dataPath == null)
					dataPath = Environment.GetEnvironmentVariable("UNITY_DATA") ??
						Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-standin", "Assembly-CSharp");
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set { dataPath = value; PlayerPrefs.prefs = null; }
		}
		public static string ProjectRoot
		{
			get
			{
				if (projectRoot != null) return projectRoot;
				foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
					for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
						if (File.Exists(Path.Combine(d.FullName, "Assembly-CSharp.csproj"))) return projectRoot = d.FullName;
				throw new DirectoryNotFoundException("no folder with Assembly-CSharp.csproj above " + AppContext.BaseDirectory);
			}
			set { projectRoot = value; Resources.index = null; }
		}

		// scene state
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Action> nextFrame = new List<Action>();
		internal class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }

		public static IEnumerable<T> FindAll<T>()
		{
			return AllGameObjects().SelectMany(g => new Object[] { g }.Concat(g.components.Where(c => !c.destroyed))).OfType<T>().ToList();
		}
		internal static List<GameObject> AllGameObjects() { return roots.ToArray().SelectMany(r => r.Tree(true)).ToList(); }

		public static void Reset()
		{
			foreach (MonoBehaviour mb in live.ToArray()) Message(mb, "OnApplicationQuit", null);
			foreach (GameObject g in roots.ToArray()) DestroyNow(g);
			roots.Clear(); live.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); nextFrame.Clear();
			Time.time = Time.deltaTime = 0; Time.frameCount = 0;
			Resources.cache.Clear();
			PlayerPrefs.prefs = null;
			Application.targetFrameRate = -1;
			Screen.width = 1280; Screen.height = 720;
			QuitRequested = false;
			Errors.Clear();
		}

		/// <summary>
		/// A frame here sends only Start and Update to scripts, then runs invokes and coroutines.
		/// LateUpdate, FixedUpdate and OnGUI are never called, unlike in Unity's player loop.
		/// </summary>
		public static void Tick(float dt)
		{
			Time.deltaTime = dt;
			Time.time += dt;
			Time.frameCount++;
			Action[] pending = nextFrame.ToArray();
			nextFrame.Clear();
			foreach (Action a in pending) Guard(a);
			MonoBehaviour[] mbs = live.ToArray();
			foreach (MonoBehaviour mb in mbs)
				if (mb.enabledNow && !mb.started && !mb.destroyed)
				{
					mb.started = true;
					Message(mb, "Start", null);
				}
			foreach (MonoBehaviour mb in mbs)
				if (mb.enabledNow && mb.started && !mb.destroyed) Message(mb, "Update", null);
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.at > Time.time || !invokes.Contains(i)) continue;
				if (i.repeat < 0) invokes.Remove(i); else i.at += Math.Max(i.repeat, dt);
				Message(i.owner, i.method, null);
			}
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.owner.go.activeInHierarchy && c.Ready()) c.Step();
			foreach (Object d in destroyQueue.ToArray()) { destroyQueue.Remove(d); DestroyNow(d); }
			Input.Pressed = KeyCode.None;
		}

		// game time only: as fast as the machine runs
		public static void Run(float seconds, float dt = 1 / 30f)
		{
			for (float t = 0; t < seconds - dt / 2; t += dt) Tick(dt);
		}

		// real time: frames follow the clock (about one a millisecond), so game timers match the servers' pace
		public static bool RunUntil(Func<bool> cond, float timeoutSeconds)
		{
			Stopwatch sw = Stopwatch.StartNew();
			double last = 0;
			while (!cond())
			{
				if (sw.Elapsed.TotalSeconds > timeoutSeconds) return false;
				System.Threading.Thread.Sleep(1);
				double now = sw.Elapsed.TotalSeconds;
				Tick((float)(now - last));
				last = now;
			}
			return true;
		}

		internal static void Fail(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			lock (Errors) Errors.Add(e);
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}
		internal static void Guard(Action a) { try { a(); } catch (Exception e) { Fail(e); } }

		// messages by reflection
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static MethodInfo FindMethod(Type type, string name, object value)
		{
			MethodInfo[] found;
			if (!methods.TryGetValue((type, name), out found))
			{
				List<MethodInfo> l = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					l.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
				methods[(type, name)] = found = l.ToArray();
			}
			return found.FirstOrDefault(m => m.GetParameters().Length == (value == null ? 0 : 1)) ?? found.FirstOrDefault();
		}
		// a message, as Unity sends it: any visibility, an IEnumerator result runs as a coroutine. Returns whether it exists.
		internal static bool Message(MonoBehaviour mb, string name, object value)
		{
			// Any message that returns an IEnumerator is started as a coroutine here, Awake and
			// Update included. Unity runs only some messages, such as Start, as coroutines.
			MethodInfo m = FindMethod(mb.GetType(), name, value);
			if (m == null) return false;
			IEnumerator e = Invoke(mb, m, value) as IEnumerator;
			if (e != null) mb.StartCoroutine(e);
			return true;
		}
		internal static object Call(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, value);
			if (m == null) { Debug.LogError("Method " + name + " not found on " + mb.GetType().Name); return null; }
			return Invoke(mb, m, value);
		}
		static object Invoke(MonoBehaviour mb, MethodInfo m, object value)
		{
			try { return m.Invoke(mb, m.GetParameters().Length == 0 ? new object[0] : new[] { value }); }
			catch (TargetInvocationException e) { Fail(e); return null; }
		}

		// lifecycle
		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour && c.gameObject.activeInHierarchy) Activation(c.gameObject);
		}
		/// <summary>
		/// Activation sends only Awake; OnEnable and OnDisable are never sent. Unity sends OnEnable
		/// after Awake, and OnDisable when an object goes inactive or is destroyed.
		/// </summary>
		internal static void Activation(GameObject root)
		{
			foreach (GameObject g in root.Tree(true).ToList())
			{
				bool active = g.activeInHierarchy;
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed) continue;
					if (active && !mb.awoken)
					{
						mb.awoken = true;
						live.Add(mb);
						Message(mb, "Awake", null);
					}
					if (!active && mb.enabledNow) mb.StopAllCoroutines();
					mb.enabledNow = active && mb.enabled;
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject g = obj as GameObject;
			if (g == null && obj is Transform) g = ((Transform)obj).gameObject;
			if (g != null)
			{
				foreach (Transform t in g.transform.children.ToArray()) DestroyNow(t.gameObject);
				foreach (Component c in g.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				Transform p = g.transform.parent;
				if (p != null) p.children.Remove(g.transform); else roots.Remove(g);
				g.transform.destroyed = true;
				g.destroyed = true;
				return;
			}
			Component comp = (Component)obj;
			MonoBehaviour mb = comp as MonoBehaviour;
			if (mb != null)
			{
				if (mb.awoken) Message(mb, "OnDestroy", null);
				mb.StopAllCoroutines();
				mb.CancelInvoke();
				live.Remove(mb);
			}
			comp.gameObject.components.Remove(comp);
			comp.destroyed = true;
		}

		// Instantiate: deep copy of the hierarchy; references inside the copy are remapped
		internal static Object Clone(Object original, Transform parent)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(src, map);
			foreach (KeyValuePair<object, object> kv in map.ToList())
				if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);
			copy.name = src.name + "(Clone)";
			bool inScene = parent == null || parent.gameObject.inScene;
			foreach (GameObject g in copy.Tree(true)) g.inScene = inScene;
			if (parent != null) copy.transform.SetParent(parent, false);
			else { if (inScene) roots.Add(copy); Activation(copy); }
			return (Object)map[original];
		}
		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(src.name, false) { placeholder = src.placeholder };
			if (!src.activeSelf) g.SetActive(false);
			Transform st = src.transform, t = g.transform;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			map[src] = g; map[st] = t;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = g;
				if (c is Behaviour) ((Behaviour)n).on = ((Behaviour)c).on;
				g.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in st.children)
			{
				Transform ct = CopyTree(child.gameObject, map).transform;
				ct.parentT = t;
				t.children.Add(ct);
			}
			return g;
		}

		internal static Type Concrete(Type t)
		{
			if (t == typeof(Collider)) return typeof(BoxCollider);
			return t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) ? null : t;
		}
		// engine and NGUI components appear on placeholders when asked for
		internal static bool IsStandInType(Type t)
		{
			return t.Assembly == typeof(Engine).Assembly && typeof(Component).IsAssignableFrom(t) && Concrete(t) != null;
		}

		// Unity copies public and [SerializeField] fields; the stand-ins' own types (engine, NGUI) are copied whole
		static IEnumerable<FieldInfo> Serialized(Type type)
		{
			bool all = type.Assembly == typeof(Engine).Assembly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType) &&
						(all || f.IsPublic || f.IsDefined(typeof(SerializeField))))
						yield return f;
		}
		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Serialized(src.GetType()))
			{
				object v;
				if (CopyValue(f.GetValue(src), map, out v)) f.SetValue(dst, v);
			}
		}
		static bool CopyValue(object v, Dictionary<object, object> map, out object result)
		{
			result = v;
			if (v == null || v is string || v.GetType().IsValueType) return true;
			object mapped;
			if (map.TryGetValue(v, out mapped)) { result = mapped; return true; }
			if (v is Object) return true;
			Type t = v.GetType();
			if (v is Array)
			{
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e; if (CopyValue(a.GetValue(i), map, out e)) n.SetValue(e, i); }
				result = n;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) { object e; CopyValue(x, map, out e); l.Add(e); }
				result = l;
				return true;
			}
			if (t.Assembly == typeof(object).Assembly || !(t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Engine).Assembly)) return false;
			object copy = RuntimeHelpers.GetUninitializedObject(t);
			map[v] = copy;
			CopyFields(v, copy, map);
			result = copy;
			return true;
		}

		// type lookup by name in the loaded assemblies (project scripts, NGUI, engine)
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static bool projectLoaded;
		public static Type FindType(string name)
		{
			Type t;
			if (types.TryGetValue(name, out t)) return t;
			if (!projectLoaded)
			{
				projectLoaded = true;
				try { Assembly.Load("Assembly-CSharp"); } catch (FileNotFoundException) { }
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a.IsDynamic) continue;
				t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null) break;
			}
			return types[name] = t;
		}
	}
}
