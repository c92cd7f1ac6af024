// Stand-in for UnityEngine.Resources (the Unity engine): loads from every folder named Resources under src/;
// a prefab is a JSON file {"script": root class (default: the file name), "objects": {child path ("" = root): {component type:
// {member: value}}}} or, where none exists, a placeholder built from the script class (a child per public or [SerializeField] field).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		internal static Dictionary<string, List<string>> index;
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		// folders whose missing images the code draws anyway: they load as a blank texture
		static readonly string[] artFolders = { "img/", "Libao/", "ComIco/", "headImg/" };
		const int ArrayPlaceholderCount = 4;

		static List<string> Files(string path)
		{
			if (index == null)
			{
				index = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
				foreach (string dir in Directory.GetDirectories(Path.Combine(Engine.ProjectRoot, "src"), "Resources", SearchOption.AllDirectories))
					foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
					{
						string ext = Path.GetExtension(f).ToLowerInvariant();
						if (ext == ".cs" || ext == ".meta") continue;
						string key = Path.GetRelativePath(dir, f).Replace('\\', '/');
						key = key.Substring(0, key.Length - ext.Length);
						if (!index.ContainsKey(key)) index[key] = new List<string>();
						index[key].Add(f);
					}
			}
			List<string> l;
			return index.TryGetValue(path, out l) ? l : new List<string>();
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			Object o;
			if (cache.TryGetValue(path + "|" + type.Name, out o) && o) return o;
			o = null;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			foreach (string f in Files(path))
			{
				o = FromFile(f, name);
				if (type.IsInstanceOfType(o)) break;
				o = null;
			}
			// Where no file matches, a GameObject request gets a placeholder prefab built from a
			// script class of that name, or for the two UI prefab folders an empty one; Unity's
			// Resources.Load gives null for a missing asset.
			if (o == null && type.IsAssignableFrom(typeof(GameObject)))
			{
				Type script = Engine.FindType(name);
				if (script != null && typeof(MonoBehaviour).IsAssignableFrom(script)) o = Prefab(name, script, null);
				else if (path.StartsWith("UIPrefabs/") || path.StartsWith("mjPrefabs/")) o = Prefab(name, null, null);
			}
			// A missing image under one of the art folders loads as a blank 64x64 texture; Unity
			// would give null.
			if (o == null && type == typeof(Object) && artFolders.Any(a => path.StartsWith(a))) o = new Texture2D(64, 64) { name = name };
			if (o != null) cache[path + "|" + type.Name] = o;
			return o;
		}

		static Object FromFile(string file, string name)
		{
			byte[] b = File.ReadAllBytes(file);
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png": case ".jpg": case ".jpeg":
					Texture2D t = new Texture2D(2, 2) { name = name };
					t.LoadImage(b);
					return t;
				case ".wav": return AudioClip.FromWav(name, b);
				case ".prefab":
					using (JsonDocument doc = JsonDocument.Parse(b))
					{
						JsonElement root = doc.RootElement, s;
						Type script = Engine.FindType(root.TryGetProperty("script", out s) ? s.GetString() : name);
						return Prefab(name, script, root);
					}
				// Every other extension, .mp3 and .ogg included, loads as a TextAsset here,
				// whereas Unity imports audio files as AudioClip.
				default: return new TextAsset(b) { name = name };
			}
		}

		// the template: not in the scene, its scripts wake when it is instantiated
		static GameObject Prefab(string name, Type script, JsonElement? file)
		{
			GameObject go = new GameObject(name, false) { placeholder = true };
			JsonElement objects = default(JsonElement);
			bool hasObjects = file.HasValue && file.Value.TryGetProperty("objects", out objects);
			// the file's children first: an array field then covers every child field0, field1, ... that the file names
			if (hasObjects) foreach (JsonProperty obj in objects.EnumerateObject()) if (obj.Name != "") go.transform.Find(obj.Name);
			if (script != null && typeof(Component).IsAssignableFrom(script))
			{
				Component c = go.AddComponent(script);
				if (Inherits(script, "UIFrmBase")) go.AddComponent(Engine.FindType("UIPanel"));
				Fill(c, 0);
			}
			if (hasObjects)
				foreach (JsonProperty obj in objects.EnumerateObject())
				{
					GameObject g = obj.Name == "" ? go : go.transform.Find(obj.Name).gameObject;   // "" is the root
					foreach (JsonProperty comp in obj.Value.EnumerateObject())
					{
						Type t = Engine.FindType(comp.Name);
						if (t == null) throw new TypeLoadException("prefab " + name + ": no component type " + comp.Name);
						Component c = g.GetComponent(t) ?? g.AddComponent(t);
						Fill(c, 1);
						foreach (JsonProperty m in comp.Value.EnumerateObject()) Set(c, m.Name, m.Value);
					}
				}
			return go;
		}

		static bool Inherits(Type t, string baseName)
		{
			for (; t != null; t = t.BaseType) if (t.Name == baseName) return true;
			return false;
		}

		// every public or [SerializeField] field of a GameObject/Component type gets a child of the field's name
		static void Fill(Component c, int depth)
		{
			if (depth > 3 || c.GetType().Assembly == typeof(Engine).Assembly) return;
			for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.IsPublic || f.IsDefined(typeof(SerializeField))) FillField(c, c.gameObject, f, depth);
		}
		static void FillField(object c, GameObject holder, FieldInfo f, int depth)
		{
			if (f.IsDefined(typeof(NonSerializedAttribute))) return;
			Type ft = f.FieldType, et = ft.IsArray ? ft.GetElementType() : ft;
			if (ft.IsArray && ft.GetArrayRank() != 1) return;
			// a [Serializable] plain class (UIPiaoFen.BtnList): its GameObject/Component fields are children of field (field0, ... in an array)
			bool plain = et.IsClass && et.IsSerializable && !typeof(Object).IsAssignableFrom(et) && et.Assembly != typeof(object).Assembly &&
				et.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(x => typeof(Component).IsAssignableFrom(x.FieldType) || x.FieldType == typeof(GameObject));
			if (!(plain || typeof(Component).IsAssignableFrom(et) || et == typeof(GameObject))) return;
			object v = f.GetValue(c);
			if (!ft.IsArray)
			{
				if (plain) { object e = v ?? Activator.CreateInstance(et, true); FillPlain(e, holder.transform.Find(f.Name).gameObject, depth); f.SetValue(c, e); }
				else if (v == null) f.SetValue(c, Child(holder, f.Name, et, depth));
				return;
			}
			// an array gets ArrayPlaceholderCount children named field0, field1, ..., or as many as the prefab file names (an initialised array keeps its length)
			Array a = (Array)v;
			if (a == null)
			{
				int n = ArrayPlaceholderCount;
				while (holder.transform.children.Exists(x => x.name == f.Name + n)) n++;
				a = Array.CreateInstance(et, n);
			}
			for (int i = 0; i < a.Length; i++)
			{
				if (plain) { object e = a.GetValue(i) ?? Activator.CreateInstance(et, true); FillPlain(e, holder.transform.Find(f.Name + i).gameObject, depth); a.SetValue(e, i); }
				else if (a.GetValue(i) == null) a.SetValue(Child(holder, f.Name + i, et, depth), i);
			}
			f.SetValue(c, a);
		}
		static void FillPlain(object e, GameObject holder, int depth)
		{
			foreach (FieldInfo f in e.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (f.IsPublic || f.IsDefined(typeof(SerializeField))) FillField(e, holder, f, depth + 1);
		}
		static object Child(GameObject parent, string name, Type type, int depth)
		{
			// a field of a project type that an ancestor carries points back to it (PaiHangItem.mypaihang)
			if (!Engine.IsStandInType(type) && type != typeof(GameObject))
				for (Transform a = parent.transform; a != null; a = a.parent)
				{
					Component up = a.gameObject.GetComponent(type);
					if (up != null) return up;
				}
			GameObject g = parent.transform.Find(name).gameObject;
			if (type == typeof(GameObject)) return g;
			Type concrete = Engine.Concrete(type);
			if (concrete == null) return null;
			Component existing = g.GetComponent(concrete);
			if (existing != null) return existing;
			Component c = g.AddComponent(concrete);
			Fill(c, depth + 1);
			return c;
		}

		static void Set(Component c, string member, JsonElement v)
		{
			for (Type t = c.GetType(); t != null; t = t.BaseType)
			{
				const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				FieldInfo f = t.GetField(member, all);
				if (f != null) { f.SetValue(c, Convert(v, f.FieldType)); return; }
				PropertyInfo p = t.GetProperty(member, all);
				if (p != null && p.CanWrite) { p.SetValue(c, Convert(v, p.PropertyType)); return; }
			}
			throw new MissingMemberException(c.GetType().Name, member);
		}
		static object Convert(JsonElement v, Type t)
		{
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) return v.GetBoolean();
			return System.Convert.ChangeType(v.ValueKind == JsonValueKind.String ? v.GetString() : (object)v.GetDouble(), t);
		}

		/// <summary>
		/// Unloads nothing and returns a bare operation; Unity frees unreferenced assets.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
