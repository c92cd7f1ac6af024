// Stand-in for UnityEngine.AndroidJavaObject/AndroidJavaClass/AndroidJNI (the Unity engine) and for the game's Java
// side: off Android GetRawClass() is zero, as on a desktop player. With Engine.Platform == Android the Java calls the
// scripts make are answered from Engine.AndroidSettings, and the SDK actions send back, on the next frame, the Unity
// message the scripts wait for, to the GameObject named by AndroidSettings["UnityObject"] (as UnitySendMessage does).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		static int codes;
		protected readonly string className;
		public AndroidJavaObject(string className) { this.className = className; }

		internal static Dictionary<string, string> DefaultSettings()
		{
			return new Dictionary<string, string>
			{
				{ "UnityObject", "MessageLogic" },
				{ "GetGameString", "com.garratia.game" },   // the package whose class answers the game's calls
				{ "CHANNEL_ID", "1" }, { "CHANNEL_VER", "1" },
				{ "CHANNEL_LOGIN_SEL_ENABLE", "1" }, { "CHANNEL_TICKET_EXCHANGE_ENABLE", "1" }, { "CHANNEL_SHARE_ENABLE", "1" },
				{ "CHANNEL_PAY_DISABLE", "0" }, { "CHANNEL_IS_THIRD_ACCOUNT", "0" }, { "CHANNEL_THIRD_SP_LOGIN", "0" },
				{ "CHANNEL_THIRD_SP_PAY", "0" }, { "CHANNEL_KEFU_QQ_DISABLE", "0" }, { "CHANNEL_IS_THIRD_EXIT", "0" },
				{ "CHANNEL_RELOGIN_DISABLE", "0" },
				{ "GetUserid", "" }, { "GetPwd", "" },
				{ "GetGameVerInfo", "<root><data upstate=\"0\" url=\"\" title=\"\"/><share msg=\"\" surl=\"\"/></root>" },
				{ "ShareCallback", "0" },
			};
		}

		public IntPtr GetRawClass() { return Engine.Platform == RuntimePlatform.Android ? new IntPtr(1) : IntPtr.Zero; }

		public void CallStatic(string methodName, params object[] args) { Java(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(Java(methodName, args)); }

		static T Result<T>(string s)
		{
			if (s == null) return default(T);
			return (T)Convert.ChangeType(s, typeof(T));
		}

		string Java(string method, object[] args)
		{
			if (Engine.Platform != RuntimePlatform.Android) return null;
			Debug.Log("Android: " + className + "." + method + "(" + string.Join(", ", args) + ")");
			string s;
			switch (method)
			{
				case "getMetaDataString": case "getMetaDataInt":
					return Engine.AndroidSettings.TryGetValue((string)args[0], out s) ? s : null;
				case "loginWx": Reply("LoginWxCallback", "code" + ++codes); return null;
				case "loginQq": case "thirdLogin": Reply("ThirdLoginCallback", "code" + ++codes); return null;
				case "playAd": Reply("PlayAdCallback", (string)args[0]); return null;
				case "showPraise": Reply("ThirdMarketPraiseT2G", "1"); return null;   // 用户去市场评了分
				case "share": Reply("ShareCallback", Engine.AndroidSettings["ShareCallback"]); return null;
				default:   // GetGameString, GetUserid, GetPwd, GetGameVerInfo; the rest (initGame, setPayXml, thirdPayG2T: unpaid, ...) answer nothing
					return Engine.AndroidSettings.TryGetValue(method, out s) ? s : null;
			}
		}

		static void Reply(string message, string arg)
		{
			Engine.nextFrame.Add(() =>
			{
				GameObject go = GameObject.Find(Engine.AndroidSettings["UnityObject"]);
				if (go == null) Debug.LogError("Android: no GameObject " + Engine.AndroidSettings["UnityObject"] + " for " + message);
				else go.SendMessage(message, arg);
			});
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread() { return 0; }
	}
}
