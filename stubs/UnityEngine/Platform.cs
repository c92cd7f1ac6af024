// Stand-in for UnityEngine's player services (the Unity engine): Application, RuntimePlatform, PlayerPrefs (a file in
// persistentDataPath), Time (advanced by Engine.Tick), Debug (to the console), Screen, Input, KeyCode, SystemInfo.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}
	public enum UserAuthorization { Microphone = 2 }

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static RuntimePlatform platform { get { return Engine.Platform; } }
		public static bool isEditor
		{
			get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor; }
		}
		public static string persistentDataPath { get { return Engine.DataPath; } }
		/// <summary>
		/// Only logs the URL and the call here; Unity's OpenURL opens it in the device's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
		public static void ExternalCall(string functionName, params object[] args)
		{
			Debug.Log("Application.ExternalCall " + functionName + "(" + string.Join(", ", args) + ")");
		}
		public static void Quit() { Engine.QuitRequested = true; }
		public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) { return new AsyncOperation(); }
		/// <summary>
		/// Always true in this stub; Unity returns whether the user has granted the permission.
		/// </summary>
		public static bool HasUserAuthorization(UserAuthorization mode) { return true; }
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, JsonElement> prefs;
		static string File_ { get { return Path.Combine(Engine.DataPath, "playerprefs.json"); } }
		static Dictionary<string, JsonElement> Prefs
		{
			get
			{
				if (prefs == null)
					prefs = File.Exists(File_) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(File_)) : new Dictionary<string, JsonElement>();
				return prefs;
			}
		}
		/// <summary>
		/// Every Set call rewrites the whole file at once; Unity keeps changes in memory until Save
		/// or quit.
		/// </summary>
		static void Put(string key, object v) { Prefs[key] = JsonSerializer.SerializeToElement(v); Save(); }
		public static void SetString(string key, string value) { Put(key, value); }
		public static void SetInt(string key, int value) { Put(key, value); }
		public static string GetString(string key, string defaultValue = "")
		{
			JsonElement v;
			return Prefs.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		}
		public static int GetInt(string key, int defaultValue = 0)
		{
			JsonElement v; int i;
			return Prefs.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out i) ? i : defaultValue;
		}
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }
		public static void Save() { File.WriteAllText(File_, JsonSerializer.Serialize(Prefs)); }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public enum LogType { Error = 0, Warning = 2, Log = 3 }

	public static class Debug
	{
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogException(Exception e) { Engine.Fail(e); }

		// the host may listen (the Player prints, tests can collect)
		public static event Action<LogType, string> Logged;
		static readonly object gate = new object();
		static void Write(LogType type, object message)
		{
			string s = message == null ? "Null" : message.ToString();
			lock (gate)
			{
				if (Logged != null) Logged(type, s);
				else (type == LogType.Log ? Console.Out : Console.Error).WriteLine((type == LogType.Log ? "" : type + ": ") + s);
			}
		}
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		// the key a host pressed in this frame (the Player's `key` command: the device's back key)
		public static KeyCode Pressed;
		public static bool GetKeyDown(KeyCode key) { return key == Pressed && key != KeyCode.None; }
	}

	public static class SystemInfo
	{
		// stable per data folder, as a device's id is
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(Engine.DataPath, "deviceid");
				if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(file).Trim();
			}
		}
	}
}
