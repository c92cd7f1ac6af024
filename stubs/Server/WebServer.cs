// Stand-in for the game's web servers (config check, registration, profile, lobby services over HTTP) on 127.0.0.1.
// The paths come from the client's own config: game/hallurl_w (one HallURL field per path, arrays as name#index)
// and the check URL in game/gameconfigver_w. Answers are computed from the request and the accounts in Store.
// This file: the listener, request parsing, replies, config check and download, accounts and registration.
// WebServerLobby.cs: GameWWW / OperWWW / ranks / God of Wealth / awards / pay. WebServerApi.cs: the URL_API calls.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Xml;

public static partial class WebServer
{
	static int Port = 8800;
	static HttpListener listener;
	static Dictionary<string, string> routes = new Dictionary<string, string>();   // path → HallURL field (arrays: field#index)
	static Dictionary<string, string> urls = new Dictionary<string, string>();     // field → its first URL

	// 测试钩子 (Start 时恢复默认, 在 Start 之后设置):
	// 配置检查回复的 [1]..[8] (LoginSel, TicketExchange, TicketExchangeLimitGameNum, PayChannelList, Rank, MoreGame, DailyGift, FreeCoin)
	public static string[] CheckFlags;
	// GameVer/check 和 URL_CheckVer 的回复 (0 无更新, 1 推荐升级, 2 强制升级) 与升级地址、说明
	public static int VerUpdate;
	public static string VerUrl = string.Empty, VerDesc = string.Empty;

	class Req
	{
		public string Path;
		public NameValueCollection Query;
		public Dictionary<string, string> F = new Dictionary<string, string>();
		public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
		public string this[string k] { get { return F.ContainsKey(k) ? F[k] : (Query[k] ?? string.Empty); } }
		public int Int(string k) { int v; int.TryParse(this[k], out v); return v; }
	}

	class Reply
	{
		public int Status = 200;
		public string Type;
		public byte[] Body;
	}

	public static void Start(int port)
	{
		Stop();
		Port = port;
		users = new Dictionary<int, WebUser>();
		heads = new Dictionary<string, byte[]>();
		wxCodes = new Dictionary<string, int>();
		msgs = new List<FriendMsg>();
		gifts = new List<GiftRecord>();
		VerUpdate = 0;
		VerUrl = VerDesc = string.Empty;
		CheckFlags = new[] { "1", "1", "", "", "1", "1", "1", "1" };
		LoadRoutes();
		LoadConfigs();
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		HttpListener l = listener;
		new Thread(() => Loop(l)) { IsBackground = true, Name = "WebServer" }.Start();
	}

	public static void Stop()
	{
		if (listener == null)
			return;
		listener.Close();
		listener = null;
	}

	static void Loop(HttpListener l)
	{
		while (true)
		{
			HttpListenerContext ctx;
			try { ctx = l.GetContext(); }
			catch (Exception) { return; }   // Stop 关闭了监听
			ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
		}
	}

	static void Serve(HttpListenerContext ctx)
	{
		Reply rep;
		try
		{
			Req r = Parse(ctx.Request);
			lock (Store.Lock)
				rep = Dispatch(r);
		}
		catch (Exception e)
		{
			Console.WriteLine("WebServer " + ctx.Request.Url + ": " + e);
			rep = new Reply { Status = 500, Type = "text/plain", Body = Encoding.UTF8.GetBytes(e.Message) };
		}
		try
		{
			ctx.Response.StatusCode = rep.Status;
			ctx.Response.ContentType = rep.Type;
			ctx.Response.ContentLength64 = rep.Body.Length;
			ctx.Response.OutputStream.Write(rep.Body, 0, rep.Body.Length);
			ctx.Response.Close();
		}
		catch (Exception) { }   // 客户端已放弃这个请求 (GameWWW.WWW 重发时会丢掉旧的)
	}

	static Req Parse(HttpListenerRequest hr)
	{
		Req r = new Req { Path = hr.Url.AbsolutePath, Query = hr.QueryString };
		MemoryStream ms = new MemoryStream();
		hr.InputStream.CopyTo(ms);
		byte[] body = ms.ToArray();
		string ct = hr.ContentType ?? string.Empty;
		if (ct.StartsWith("multipart/form-data"))
			ParseMultipart(body, ct.Substring(ct.IndexOf("boundary=") + 9).Trim('"'), r);
		else if (body.Length > 0)
		{
			NameValueCollection nv = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
			foreach (string k in nv.AllKeys)
				if (k != null)
					r.F[k] = nv[k];
		}
		return r;
	}

	static void ParseMultipart(byte[] body, string boundary, Req r)
	{
		byte[] b = Encoding.ASCII.GetBytes("--" + boundary);
		byte[] crlf2 = Encoding.ASCII.GetBytes("\r\n\r\n");
		int pos = IndexOf(body, b, 0);
		while (pos >= 0)
		{
			int start = pos + b.Length + 2;
			int next = IndexOf(body, b, start);
			if (next < 0)
				break;
			int hdrEnd = IndexOf(body, crlf2, start);
			string head = Encoding.UTF8.GetString(body, start, hdrEnd - start);
			byte[] data = body.Skip(hdrEnd + 4).Take(next - 2 - hdrEnd - 4).ToArray();
			string name = Regex.Match(head, "\\bname=\"?([^\";\r\n]*)").Groups[1].Value;
			if (head.Contains("filename="))
				r.Files[name] = data;
			else
				r.F[name] = Encoding.UTF8.GetString(data);
			pos = next;
		}
	}

	static int IndexOf(byte[] a, byte[] p, int from)
	{
		for (int i = from; i <= a.Length - p.Length; i++)
		{
			int j = 0;
			while (j < p.Length && a[i + j] == p[j])
				j++;
			if (j == p.Length)
				return i;
		}
		return -1;
	}

	static readonly JsonSerializerOptions jsonOpt = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
	static Reply Json(object o) { return Text(JsonSerializer.Serialize(o, jsonOpt), "application/json"); }
	static Reply Text(string s, string type = "text/plain") { return new Reply { Type = type + "; charset=utf-8", Body = Encoding.UTF8.GetBytes(s) }; }
	static Reply Xml(string s) { return Text("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + s, "text/xml"); }
	static Reply Png(byte[] b) { return new Reply { Type = "image/png", Body = b }; }
	static Reply NotFound() { return new Reply { Status = 404, Type = "text/plain", Body = Encoding.UTF8.GetBytes("not found") }; }
	static string X(object v) { return System.Security.SecurityElement.Escape(v.ToString()); }

	// URL_API 的统一回复 {status,msg,data}
	static Reply Api(object data, int status = 0, string msg = "") { return Json(new Dictionary<string, object> { { "status", status }, { "msg", msg }, { "data", data } }); }

	// ---------- 路由: 由客户端的 hallurl_w 决定 ----------

	static string ResourceFile(string name)
	{
		string root = Path.Combine(UnityEngine.Engine.ProjectRoot, "src");
		foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
		{
			if (f.EndsWith(".meta") || f.EndsWith(".cs"))
				continue;
			string rel = f.Replace('\\', '/');
			int i = rel.LastIndexOf("/Resources/");
			if (i >= 0 && Path.ChangeExtension(rel.Substring(i + 11), null) == name)
				return f;
		}
		return null;
	}

	static void AddRoute(string url, string key)
	{
		if (!url.StartsWith("http"))
			return;
		string path = new Uri(url).AbsolutePath;
		if (!routes.ContainsKey(path))
			routes[path] = key;
		string field = key.Split('#')[0];
		if (!urls.ContainsKey(field))
			urls[field] = url;
	}

	static void LoadRoutes()
	{
		routes.Clear();
		urls.Clear();
		string f = ResourceFile("game/hallurl_w");
		if (f != null)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(File.ReadAllText(f));
			foreach (XmlNode n in doc.DocumentElement.ChildNodes)
			{
				List<XmlElement> items = n.ChildNodes.OfType<XmlElement>().ToList();
				if (items.Count == 0)
					AddRoute(n.InnerText.Trim(), n.Name);
				for (int i = 0; i < items.Count; i++)
					AddRoute(items[i].InnerText.Trim(), n.Name + "#" + i);
			}
		}
		string local = "http://127.0.0.1:" + Port;
		AddRoute(local + "/config/list", "CONFIG_LIST");
		AddRoute(local + "/config/file", "CONFIG_FILE");
		AddRoute(local + "/award/img/", "AWARD_IMG");
		AddRoute(local + "/gameurl/pay/iap.php", "IAP");
	}

	// 最长前缀匹配 (URL_API/com/task, 图标目录, 奖品 xml 等都以路径前缀出现)
	static string Route(string path)
	{
		string best = null;
		foreach (string p in routes.Keys)
			if (path.StartsWith(p) && (best == null || p.Length > best.Length))
				best = p;
		return best;
	}

	static Reply Dispatch(Req r)
	{
		string p = Route(r.Path);
		if (p == null)
			return NotFound();
		string key = routes[p];
		string rest = r.Path.Substring(p.Length).Trim('/');
		int idx = key.Contains('#') ? int.Parse(key.Split('#')[1]) : 0;
		switch (key.Split('#')[0])
		{
			case "CONFIG_CHECK": return ConfigCheck(r);
			case "CONFIG_LIST": return ConfigList(r);
			case "CONFIG_FILE": return ConfigFile(r);
			case "URL_AUTOREGEST_INFO": return AutoRegister(r);
			case "REG_URL": return Register(r);
			case "REG_CHECK_USERID_URL": return CheckExist(r, false);
			case "REG_CHECK_NICK_URL": return CheckExist(r, true);
			case "REG_GET_PHONE_URL": return PhoneCode(r);
			case "REG_UPDATE_URL": return UpdateInfo(r);
			case "URL_LOGIN_WX": return LoginWx(r);
			case "URL_Randomnick": return RandomNick(r);
			case "URL_API": return ApiCall(r, rest);
			case "URLSP_Head": return ResFile(rest);
			case "URL_CheckVer": return Xml("<root><data upstate=\"" + VerUpdate + "\" url=\"" + X(VerUrl) + "\" title=\"" + X(VerDesc) + "\"/><share msg=\"\" surl=\"\"/></root>");
			case "URL_USERHEAD": return HeadImage(r);
			case "URL_UplpadHead": return UploadHead(r);
			case "URL_UpLoadYuYin": return UploadFile(r);
			case "URL_BuyItem": return r["arr0"] == "1" ? BuyItem(r) : BagItems(r);
			case "URL_TaskInfo": return TaskInfo(r);
			case "URL_PrizeInfo": return PrizeInfo(r);
			case "URL_ItemIco":
			case "URL_GameIco": return Png(MakePng(48, 48, 0xFFFFFFFF));
			case "URL_PayConfig": return PayConfig(r);
			case "URL_Friend": return Friend(r);
			case "URL_Lbs": return Lbs(r);
			case "URL_Hiddenshop": return HiddenGift(r);
			case "URL_GameXml": return GameXml(r);
			case "URL_Rank": return Rank(r, idx);
			case "URL_MoneyCost": return Caishen(r);
			case "UrlGetPrizeInfo": return AwardXml(r);
			case "AWARD_IMG": return Png(MakePng(80, 80, 0xFFFFFFFF));
			case "UrlGetPrizeConvert": return AwardExchange(r);
			case "UrlGetUserInfo": return AwardContact(r);
			case "IAP": return Json(new { ret = "2" });   // 支付: 未到账
		}
		return NotFound();
	}

	// MessageLogic.WWWLoadRes: URLSP_Head + 路径, 给客户端 Resources 里的文件
	static Reply ResFile(string rel)
	{
		string f = rel == string.Empty ? null : ResourceFile(Path.ChangeExtension(rel, null));
		if (f == null)
			return NotFound();
		string ext = Path.GetExtension(f);
		return new Reply { Type = ext == ".png" ? "image/png" : ext == ".wav" ? "audio/wav" : "application/octet-stream", Body = File.ReadAllBytes(f) };
	}

	// ---------- PNG (头像, 图标) ----------

	static byte[] MakePng(int w, int h, uint rgba)
	{
		byte[] raw = new byte[h * (w * 4 + 1)];
		for (int y = 0; y < h; y++)
			for (int x = 0; x < w; x++)
				for (int c = 0; c < 4; c++)
					raw[y * (w * 4 + 1) + 1 + x * 4 + c] = (byte)(rgba >> (24 - 8 * c));
		MemoryStream z = new MemoryStream();
		using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
			zs.Write(raw, 0, raw.Length);
		MemoryStream png = new MemoryStream();
		png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
		Chunk(png, "IHDR", BE(w).Concat(BE(h)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
		Chunk(png, "IDAT", z.ToArray());
		Chunk(png, "IEND", new byte[0]);
		return png.ToArray();
	}

	static byte[] BE(long v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

	static void Chunk(Stream s, string type, byte[] data)
	{
		byte[] td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
		uint c = 0xFFFFFFFF;
		foreach (byte b in td)
		{
			c ^= b;
			for (int k = 0; k < 8; k++)
				c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
		}
		s.Write(BE(data.Length), 0, 4);
		s.Write(td, 0, td.Length);
		s.Write(BE(~c), 0, 4);
	}

	// ---------- 配置检查与下载 (ConfigManage) ----------

	static List<string> cfgNames = new List<string>();                            // fid-1 → "game/xxx"
	static Dictionary<string, string> cfgText = new Dictionary<string, string>();
	static Dictionary<string, int> cfgVer = new Dictionary<string, int>();
	static int listVer;
	static string checkUrl;
	static string[] CoinName;     // 货币名, 来自 hallstring 的 coinNameList

	// 与客户端 ConfigManage.GetConfigVer(file) 相同的读法: 最后一个 "<root" 的 ver
	static int FileVer(string text)
	{
		int i = text.LastIndexOf("<root");
		if (i <= 0)
			return 0;
		XmlDocument doc = new XmlDocument();
		try { doc.LoadXml(text.Substring(i)); }
		catch (XmlException) { return 0; }
		XmlAttribute a = doc.DocumentElement.Attributes["ver"];
		return a == null ? 0 : int.Parse(a.Value);
	}

	static void LoadConfigs()
	{
		cfgNames.Clear();
		cfgText.Clear();
		cfgVer.Clear();
		listVer = 0;
		checkUrl = "http://127.0.0.1:" + Port + "/config/check";
		string root = Path.Combine(UnityEngine.Engine.ProjectRoot, "src");
		foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories).OrderBy(s => s, StringComparer.Ordinal))
		{
			string rel = f.Replace('\\', '/');
			if (!rel.Contains("/Resources/game/") || f.EndsWith(".meta"))
				continue;
			string name = "game/" + Path.GetFileNameWithoutExtension(f);
			string text = File.ReadAllText(f);
			if (name == "game/gameconfigver_w")
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(text);
				XmlElement e = doc.DocumentElement;
				listVer = int.Parse(e.GetAttribute("ver"));
				if (e.GetAttribute("check") != string.Empty)
					checkUrl = e.GetAttribute("check");
				continue;
			}
			cfgNames.Add(name);
			cfgText[name] = text;
			cfgVer[name] = FileVer(text);
		}
		CoinName = ConfigDoc("game/hallstring").SelectSingleNode("//coinNameList").InnerText.Split(',');
		AddRoute(checkUrl, "CONFIG_CHECK");
		routes[new Uri(checkUrl).AbsolutePath] = "CONFIG_CHECK";
	}

	// 测试钩子: 换掉一个配置文件的内容并升版本, 下次配置检查时客户端会下载它. 返回文件的新版本号.
	// 内容里写上 <root ver="新版本号"> 客户端之后就不会再下载它 (客户端按内容读版本).
	public static int BumpConfig(string name, string content)
	{
		lock (Store.Lock)
		{
			if (!name.StartsWith("game/"))
				name = "game/" + name;
			if (!cfgText.ContainsKey(name))
				cfgNames.Add(name);
			int ver = Math.Max(FileVer(content), (cfgVer.ContainsKey(name) ? cfgVer[name] : 0) + 1);
			cfgText[name] = content;
			cfgVer[name] = ver;
			listVer++;
			return ver;
		}
	}

	// 配置检查, 回答 [0] 文件列表地址 (客户端版本与服务器相同时为空) | 各开关
	static Reply ConfigCheck(Req r)
	{
		string list = r.Int("ver") != listVer ? urls["CONFIG_LIST"] : string.Empty;
		return Text(list + "|" + string.Join("|", CheckFlags));
	}

	// 文件列表, 客户端原样存为 game/gameconfigver_w (所以带 ver 和 check)
	static Reply ConfigList(Req r)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("<root ver=\"" + listVer + "\" check=\"" + X(checkUrl) + "\"><url><u url=\"" + X(urls["CONFIG_FILE"]) + "\"/></url><list>");
		for (int i = 0; i < cfgNames.Count; i++)
			sb.Append("<f fn=\"" + cfgNames[i] + "\" ver=\"" + cfgVer[cfgNames[i]] + "\" fid=\"" + (i + 1) + "\"/>");
		sb.Append("</list></root>");
		return Xml(sb.ToString());
	}

	// 按 fid 下载一个文件的全文
	static Reply ConfigFile(Req r)
	{
		int fid = r.Int("fid");
		if (fid < 1 || fid > cfgNames.Count)
			return NotFound();
		return Text(cfgText[cfgNames[fid - 1]], "text/xml");
	}

	// gameconfig 里的一项 (Caishen 的花费, sp ...), 按元素名找
	static string GameConfigValue(string name, string def)
	{
		if (!cfgText.ContainsKey("game/gameconfig"))
			return def;
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(cfgText["game/gameconfig"]);
		XmlNode n = doc.SelectSingleNode("//" + name);
		return n == null ? def : n.InnerText.Trim();
	}

	// ---------- 账号: 注册, 检查, 修改资料, 微信/第三方登录 ----------

	static Dictionary<string, int> wxCodes;        // 微信 code → uid
	static Random rnd = new Random();

	static string Md5(string s) { return MessageData.PwdMd5(s); }

	static UserAccount ByNick(string nick) { return Store.Accounts.Find(a => a.Nick == nick); }

	// 自动注册: 给一个没人用的账号, 密码, 昵称 (还没建号, 客户端接着用 REG_URL 注册)
	static Reply AutoRegister(Req r)
	{
		string uid;
		do uid = "yk" + rnd.Next(100000, 999999); while (Store.ByUserid(uid) != null);
		string nick;
		do nick = "游客" + rnd.Next(1000, 9999); while (ByNick(nick) != null);
		string pwd = rnd.Next(100000, 999999).ToString();
		int sex = rnd.Next(1, 3);     // 1 男 2 女
		return Json(new { uid = uid, pwd = pwd, nick = nick, sp = r["sp"] == string.Empty ? "0" : r["sp"], sex = sex.ToString(), head = ((sex - 1) * 4 + rnd.Next(1, 5)).ToString() });
	}

	// 注册: skey = PwdMd5(uname+sp+pwdmd5+sex+head); 账号已存在 → ret 1 和提示
	static Reply Register(Req r)
	{
		string uname = r["uname"].ToLower();
		Func<string, string, object> ret = (code, str) => new { ret = code, uname = uname, sp = r["sp"], str = str };
		if (r["skey"] != Md5(r["uname"] + r["sp"] + r["pwd"] + r["sex"] + r["head"]))
			return Json(ret("2", "注册校验失败"));
		if (uname.Length == 0 || r["pwd"].Length != 32)
			return Json(ret("3", "账号或密码不能为空"));
		if (Store.ByUserid(uname) != null)
			return Json(ret("1", "账号 " + uname + " 已被注册"));
		UserAccount a = Store.Create(uname, r["pwd"], r["nick"]);
		a.Sp = r.Int("sp");
		a.Sex = r.Int("sex");
		a.TouX = r.Int("head");
		return Json(ret("0", "注册成功"));
	}

	// 账号 / 昵称是否已存在: ret 0 可用, 1 已存在
	static Reply CheckExist(Req r, bool nick)
	{
		string v = r["strval"];
		if (r["skey"] != Md5(r["type"]))
			return Json(new { type = r["type"], strval = v, ret = "2", str = "校验失败" });
		bool taken = nick ? ByNick(v) != null : Store.ByUserid(v) != null;
		string str = taken ? (nick ? "昵称已被使用" : "账号已被注册") : (nick ? "昵称可以使用" : "账号可以使用");
		return Json(new { type = nick ? "2" : "1", strval = v, ret = taken ? "1" : "0", str = str });
	}

	// 手机验证码: 6 位码 + 分隔符 + 11 位手机号, 共 18 个字符
	static Reply PhoneCode(Req r)
	{
		string tel = r["tel"];
		if (!Regex.IsMatch(tel, "^1\\d{10}$") || r["skey"] != Md5(tel + r["sp"] + r["opt"]))
			return Text(string.Empty);
		return Text(rnd.Next(100000, 999999) + "|" + tel);
	}

	// 签名 arr6 = PwdMd5(arr0+arr1+arr2+arr3+arr4+arr5), arr3 是账号的密码 md5
	static UserAccount Auth(Req r)
	{
		UserAccount a = Store.ByUid(r.Int("arr1"));
		if (a == null || a.PwdMd5 != r["arr3"] || r["arr6"] != Md5(r["arr0"] + r["arr1"] + r["arr2"] + r["arr3"] + r["arr4"] + r["arr5"]))
			return null;
		return a;
	}

	static Reply UpdateInfo(Req r)
	{
		if (r["arr0"] != string.Empty)
			return EditUinfo(r);
		if (r["newuname"] != string.Empty)      // Regest.IESetPlayerInfo
		{
			UserAccount a = Store.ByUid(r.Int("uid"));
			if (a != null && r["skey"] == Md5(r["uid"] + r["newuname"] + r["sex"] + r["head"]) && Store.ByUserid(r["newuname"]) == null)
			{
				a.Userid = r["newuname"].ToLower();
				a.Sex = r.Int("sex");
				a.TouX = r.Int("head");
			}
			return Json(new { ret = a == null ? "1" : "0" });
		}
		UserAccount b = Store.ByUserid(r["uname"]);   // Regest.IESetSexAndHead
		if (b != null && r["skey"] == Md5(r["uname"] + r["sp"] + r["sex"] + r["head"]))
		{
			b.Sex = r.Int("sex");
			b.TouX = r.Int("head");
		}
		return Json(new { ret = b == null ? "1" : "0" });
	}

	// Regest.EditUinfo: arr7 = 1 账号, 2 昵称, 3 头像, 6 签名, 7 密码 md5, 8 性别
	static Reply EditUinfo(Req r)
	{
		string type = r["arr7"], val = r["arr8"];
		Func<string, string, object> ret = (code, msg) => new { arr0 = r["arr0"], arr1 = r["arr1"], arr7 = type, arr8 = val, result = code, msg = msg };
		UserAccount a = Auth(r);
		if (a == null)
			return Json(ret("1", "验证失败, 请重新登录"));
		switch (type)
		{
			case "1":
				UserAccount other = Store.ByUserid(val);
				if (val.Length < 5 || val.Length > 30)
					return Json(ret("2", "账号长度应为5到30个字符"));
				if (other != null && other != a)
					return Json(ret("3", "账号 " + val + " 已被使用"));
				val = val.ToLower();
				a.Userid = val;
				break;
			case "2":
				UserAccount n = ByNick(val);
				if (val.Trim().Length == 0)
					return Json(ret("2", "昵称不能为空"));
				if (n != null && n != a)
					return Json(ret("3", "昵称 " + val + " 已被使用"));
				a.Nick = val;
				break;
			case "3": a.TouX = int.Parse(val); break;
			case "6": a.Autograph = val; break;
			case "7":
				if (val.Length != 32)
					return Json(ret("2", "密码格式错误"));
				a.PwdMd5 = val;
				break;
			case "8": a.Sex = int.Parse(val); break;
			default: return Json(ret("4", "不支持的修改类型"));
		}
		return Json(ret("0", "修改成功"));
	}

	// 微信登录: 每个 code 一个账号 (第一次时建号), 回复账号和密码 md5
	static Reply LoginWx(Req r)
	{
		string code = r["code"];
		if (code == string.Empty || r["skey"] != Md5(code + r["sp"]))
			return Json(new { ret = 1, str = "微信授权失败", uname = string.Empty, pwd = string.Empty });
		UserAccount a = CodeAccount("wx", code, r.Int("sp"));
		return Json(new { ret = 0, str = string.Empty, uname = a.Userid, pwd = a.PwdMd5 });
	}

	static UserAccount CodeAccount(string kind, string code, int sp)
	{
		if (wxCodes.ContainsKey(kind + code))
			return Store.ByUid(wxCodes[kind + code]);
		string name;
		do name = kind + rnd.Next(10000000, 99999999); while (Store.ByUserid(name) != null);
		UserAccount a = Store.Create(name, Md5(Guid.NewGuid().ToString("N")), (kind == "wx" ? "微信用户" : "玩家") + rnd.Next(1000, 9999));
		a.Sp = sp;
		a.TouX = rnd.Next(1, 9);
		wxCodes[kind + code] = a.Uid;
		return a;
	}

	// 随机昵称 {"ret":[...],"totalnum":N}, 不与已有昵称重复; arr7 = 性别
	static readonly string[] nickHead = { "快乐的", "聪明的", "幸运的", "潇洒的", "安静的", "勇敢的", "可爱的", "淡定的" };
	static readonly string[][] nickTail = { new[] { "小虎", "阿强", "大鹏", "少侠", "浪子", "书生" }, new[] { "小燕", "阿紫", "丫头", "仙子", "小雪", "美人" } };

	static Reply RandomNick(Req r)
	{
		string[] tail = nickTail[r.Int("arr7") == 2 ? 1 : 0];
		List<string> all = new List<string>();
		foreach (string h in nickHead)
			foreach (string t in tail)
				if (ByNick(h + t) == null)
					all.Add(h + t);
		List<string> pick = all.OrderBy(x => rnd.Next()).Take(10).ToList();
		return Json(new { ret = pick, totalnum = all.Count });
	}
}
