// Stand-in for the game's lobby web services (part of WebServer): head images, bag, tasks, prizes, shop,
// friends and gifts, more-games list, pay config, ranks, God of Wealth, prize exchange (Award).
// Payment never goes through: anything paid in real money answers unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

public static partial class WebServer
{
	// 只属于 web 服务的玩家状态 (按 uid), 每日计数在换日时清零
	class WebUser
	{
		public int Day;
		public int Caishen;                                              // 今日拜财神次数
		public bool LoginPrize, LoginOffer, VipPrize, Share;            // 今日已领登录奖励 / 已推礼包 / 已领 VIP 奖励 / 已领分享奖励
		public Dictionary<int, int> Ads = new Dictionary<int, int>();   // 广告类型 → 今日次数
		public long BoxBase;                                            // 宝箱进度起点: 当天开始时账号的 WinNum
		public int BoxStep;                                             // 当前进度档 id (0 = 今天已到最大)
		public List<int[]> BoxPrizes;                                   // 宝箱奖品 {id, item, val}
		public int PraiseStep = 2;                                      // 好评: 2 兑换成功后请求 (客户端只在这一步调用 CheckStep), -1 已好评, 0 不再请求
		public Dictionary<string, string> Contact = new Dictionary<string, string>();   // 兑奖联系方式
		public Dictionary<int, int> Tickets = new Dictionary<int, int>();               // 兑换项 → 已兑次数
	}

	class FriendMsg { public int From, To, STime; public string Sms; public bool Read; }
	class GiftRecord { public int Id, From, To, Tool, Num, Time; public string Str; public bool Taken; }

	static Dictionary<int, WebUser> users;
	static Dictionary<string, byte[]> heads;   // 上传的头像 uid_n → PNG
	static List<FriendMsg> msgs;
	static List<GiftRecord> gifts;

	static WebUser U(UserAccount a)
	{
		WebUser u;
		if (!users.TryGetValue(a.Uid, out u))
			users[a.Uid] = u = new WebUser();
		if (u.Day != DateTime.Now.DayOfYear)
		{
			u.Day = DateTime.Now.DayOfYear;
			u.Caishen = 0;
			u.LoginPrize = u.LoginOffer = u.VipPrize = u.Share = false;
			u.Ads.Clear();
			u.BoxBase = a.WinNum;
			u.BoxStep = 1;
		}
		return u;
	}

	static int Now() { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

	// 物品或货币入账: id >= 10000 是货币 (10000+币种), 其余是背包物品
	static void Give(UserAccount a, int id, long count)
	{
		if (id >= 10000)
			a.Coins[id - 10000] += count;
		else
		{
			int have;
			a.Bag.TryGetValue(id, out have);
			a.Bag[id] = have + (int)count;
		}
	}

	static string ItemName(int id)
	{
		if (id >= 10000)
			return CoinName[id - 10000];
		Dictionary<string, string> it = ConfigItems("game/srcitem", "ItemSrc").Find(d => d["Srcid"] == id.ToString());
		return it == null ? "物品" + id : it["SrcName"];
	}

	static XmlDocument ConfigDoc(string file)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(cfgText.ContainsKey(file) ? cfgText[file] : "<root/>");
		return doc;
	}

	// 配置文件里某个元素的所有实例, 每个是 子元素名 → 文本 (XmlSerializer 的格式)
	static List<Dictionary<string, string>> ConfigItems(string file, string element)
	{
		List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
		foreach (XmlNode n in ConfigDoc(file).GetElementsByTagName(element))
		{
			Dictionary<string, string> d = new Dictionary<string, string>();
			foreach (XmlNode c in n.ChildNodes)
				if (c is XmlElement)
					d[c.Name] = c.InnerText.Trim();
			foreach (XmlAttribute at in n.Attributes)
				d[at.Name] = at.Value;
			list.Add(d);
		}
		return list;
	}

	// ---------- 头像, 语音 ----------

	static Reply HeadImage(Req r)
	{
		string name = r["head"];
		if (heads.ContainsKey(name))
			return Png(heads[name]);
		uint h = (uint)name.GetHashCode();
		return Png(MakePng(64, 64, (h | 0x808080u) << 8 | 0xFF));
	}

	static Reply UploadHead(Req r)
	{
		UserAccount a = Store.ByUid(r.Int("uid"));
		byte[] pic;
		r.Files.TryGetValue("pic", out pic);
		if (a == null || a.PwdMd5 != r["pwdmd5"])
			return Json(new { regInt = 1, msg = "验证失败, 请重新登录", picName = string.Empty });
		if (pic == null || pic.Length < 8 || pic[0] != 0x89 || pic[1] != 'P' || pic[2] != 'N' || pic[3] != 'G')
			return Json(new { regInt = 2, msg = "图片格式错误", picName = string.Empty });
		a.Newhead++;
		string name = a.Uid + "_" + a.Newhead;
		heads[name] = pic;
		return Json(new { regInt = 0, msg = "头像上传成功", picName = name });
	}

	static Reply UploadFile(Req r)
	{
		UserAccount a = Store.ByUid(r.Int("uid"));
		byte[] data;
		r.Files.TryGetValue("sound", out data);
		if (a == null || a.PwdMd5 != r["pwdmd5"] || data == null || data.Length == 0)
			return Json(new { regInt = 1, name = string.Empty });
		string name = a.Uid + "_" + Now() + "_" + data.Length;
		heads["sound/" + name] = data;
		return Json(new { regInt = 0, name = name });
	}

	// ---------- 背包, 购买, 任务, 奖励 (GameWWW / ShopConfig) ----------

	static object Fail(string code, string msg) { return new { result = code, msg = msg, arr7 = "0", arr8 = "0" }; }

	static Reply BagItems(Req r)
	{
		UserAccount a = Auth(r);
		if (a == null)
			return Json(Fail("1", "验证失败, 请重新登录"));
		var items = a.Bag.Where(kv => kv.Value > 0).Select(kv => new { Itemid = kv.Key, num = kv.Value.ToString(), type = "1" }).ToList();
		return Json(new { result = "0", msg = string.Empty, arr7 = a.Uid.ToString(), arr8 = items });
	}

	// 从商城配置扣货币买物品; 非游戏货币 (真钱) 一律未支付. 返回错误提示, 成功为 null
	static string Charge(UserAccount a, Dictionary<string, string> item, int num)
	{
		int coinType = int.Parse(item["CoinType"]);
		long cost = long.Parse(item["CoinVal"]) * num;
		if (coinType < 0 || coinType >= a.Coins.Length)
			return "支付未完成";
		if (num <= 0 || a.Coins[coinType] < cost)
			return CoinName[coinType] + "不足";
		a.Coins[coinType] -= cost;
		return null;
	}

	static Reply BuyItem(Req r)
	{
		UserAccount a = Auth(r);
		int id = r.Int("arr7"), num = r.Int("arr8"), coinType = r.Int("arr9");
		Func<string, string, object> ret = (code, msg) => new { result = code, msg = msg, arr8 = new { tid = id.ToString(), tcount = num.ToString(), coin_type = coinType.ToString() } };
		if (a == null)
			return Json(ret("1", "验证失败, 请重新登录"));
		Dictionary<string, string> item = ConfigItems("game/shop", "ShopItem").Find(d => d["Itemid"] == id.ToString() && d["CoinType"] == coinType.ToString());
		if (item == null)
			return Json(ret("2", "没有该商品"));
		string err = Charge(a, item, num);
		if (err != null)
			return Json(ret("3", err));
		Give(a, int.Parse(item["Srcid"]), long.Parse(item["SrcNum"]) * num);
		return Json(ret("0", "购买成功"));
	}

	static Reply TaskInfo(Req r)
	{
		UserAccount a = Auth(r);
		int id = r.Int("arr7"), state = r.Int("arr8");
		if (a == null)
			return Json(Fail("1", "验证失败, 请重新登录"));
		int old;
		a.Tasks.TryGetValue(id, out old);
		if (state == 2 && old == 2)
			return Json(new { result = "2", msg = "奖励已领取", arr7 = id.ToString(), arr8 = old.ToString() });
		a.Tasks[id] = state;
		if (state == 2)     // 领奖: 任务配置里的 Prize
			foreach (XmlNode t in ConfigDoc("game/task").GetElementsByTagName("Task"))
				if (t["TaskID"].InnerText.Trim() == id.ToString())
					foreach (int[] p in Prizes(t))
						Give(a, p[0], p[1]);
		return Json(new { result = "0", msg = string.Empty, arr7 = id.ToString(), arr8 = state.ToString() });
	}

	// 奖励配置 (vipinfo 的 Prize, gameloginprize): PrizeType < 10000 物品, 否则货币 10000+币种
	static List<int[]> Prizes(XmlNode parent)
	{
		List<int[]> list = new List<int[]>();
		foreach (XmlNode n in parent.SelectNodes(".//PrizeItem"))
			list.Add(new[] { int.Parse(n["PrizeType"].InnerText), int.Parse(n["PrizeVal"].InnerText) });
		return list;
	}

	static object LoginPrizeItem(int[] p)
	{
		return new { s = ItemName(p[0]) + "x" + p[1], type = p[0] >= 10000 ? "0" : "1", prizeid = (p[0] >= 10000 ? p[0] - 10000 : p[0]).ToString() };
	}

	// GameWWW.GetPrize: arr7 = 1 VIP 奖励, 2 王朝, 3 登录奖励 (当天第一次给奖励, 之后推一次礼包)
	static Reply PrizeInfo(Req r)
	{
		UserAccount a = Auth(r);
		string type = r["arr7"], day = r["arr8"];
		Func<string, string, object> ret = (code, msg) => new { result = code, msg = msg, arr7 = type, arr8 = day };
		if (a == null)
			return Json(ret("1", "验证失败, 请重新登录"));
		WebUser u = U(a);
		if (type == "1")
		{
			if (a.VipLevel <= 0)
				return Json(ret("2", "您还不是VIP"));
			if (u.VipPrize)
				return Json(ret("3", "今日VIP奖励已领取"));
			XmlNode vip = VipOf(a.VipLevel);
			if (vip == null)
				return Json(ret("4", "没有可领取的奖励"));
			foreach (int[] p in Prizes(vip))
				Give(a, p[0], p[1]);
			u.VipPrize = true;
			return Json(ret("0", "VIP奖励领取成功"));
		}
		if (type == "3")
		{
			Dictionary<string, object> d = new Dictionary<string, object> { { "result", "0" }, { "msg", string.Empty }, { "arr7", type } };
			if (!u.LoginPrize)
			{
				List<int[]> prizes = LoginPrizes(a.LoginDays);
				foreach (int[] p in prizes)
					Give(a, p[0], p[1]);
				u.LoginPrize = true;
				d["arr8"] = a.LoginDays.ToString();
				d["arr10"] = prizes.Select(LoginPrizeItem).ToList();
			}
			else if (!u.LoginOffer)
			{
				u.LoginOffer = true;
				d["arr8"] = day;
				d["arr11"] = new { tools = new[] { new[] { 10000, 50000 }, new[] { 1, 5 }, new[] { 3, 5 } }.Select(LoginPrizeItem).ToList(), s1 = "超值礼包: 5万金币+5个喇叭+5张加倍卡", s2 = "仅需6元", s3 = "超值礼包", s6 = "购买" };
			}
			else
				d["arr8"] = day;
			return Json(d);
		}
		return Json(ret("0", string.Empty));   // 王朝奖励: 客户端只记下天数
	}

	// vipinfo 里 VipLevel 不大于玩家 VIP 值的最高一档 (客户端的 Player.VipLevel 是 VIP 值)
	static XmlNode VipOf(int vipVal)
	{
		XmlNode best = null;
		foreach (XmlNode n in ConfigDoc("game/vipinfo").GetElementsByTagName("Vip"))
			if (n["MinVal"] != null && int.Parse(n["MinVal"].InnerText) <= vipVal && (best == null || int.Parse(n["MinVal"].InnerText) > int.Parse(best["MinVal"].InnerText)))
				best = n;
		return best;
	}

	// gameloginprize: Prize 数组按天 (下标 0 不用), 超出的天数用最后一天
	static List<int[]> LoginPrizes(int day)
	{
		List<int[]> none = new List<int[]> { new[] { 10000, 1000 } };
		XmlNode prize = ConfigDoc("game/gameloginprize").DocumentElement["Prize"];
		if (prize == null)
			return none;
		List<XmlElement> days = prize.ChildNodes.OfType<XmlElement>().ToList();
		return days.Count == 0 ? none : Prizes(days[Math.Max(0, Math.Min(day, days.Count - 1))]);
	}

	// ---------- 好友, 消息, 礼物 (OperWWW) ----------

	static string Sms(UserAccount a, string text, int type)
	{
		const string s = "υσξ";
		return a.Nick + s + a.TouX + s + a.VipLevel + s + Now() + s + text + s + a.Uid + s + a.Coins[0] + s + a.Coins[3] + s + type + s + (a.Newhead > 0 ? a.Uid + "_" + a.Newhead : "null");
	}

	static Reply Friend(Req r)
	{
		UserAccount a = Auth(r);
		string oper = r["arr0"];
		Dictionary<string, object> d = new Dictionary<string, object> { { "arr0", oper }, { "arr1", r["arr1"] }, { "arr7", r["arr7"] }, { "result", "0" }, { "msg", string.Empty } };
		if (a == null)
		{
			d["result"] = "1";
			d["msg"] = "验证失败, 请重新登录";
			return Json(d);
		}
		UserAccount f = Store.ByUid(r.Int("arr7"));
		switch (oper)
		{
			case "1":
				var list = a.Friends.Select(Store.ByUid).Where(x => x != null).Select(x => new
				{
					uid = x.Uid.ToString(), uname = x.Userid, nick = x.Nick, sp = x.Sp.ToString(), game = "0", logind = Now().ToString(), sex = x.Sex.ToString(),
					head = x.TouX.ToString(), credit = x.Coins[6].ToString(), coin1 = x.Coins[0].ToString(), jfen = x.Coins[3].ToString(),
					headindx = x.Newhead.ToString(), uinfo = x.Autograph, viplv = x.VipLevel.ToString()
				}).ToList();
				d["arr8"] = new { count = list.Count.ToString(), jsonarr = list };
				break;
			case "2":
				if (f == null || f == a)
					return Fail(d, "2", "没有这个玩家");
				if (a.Friends.Contains(f.Uid))
					return Fail(d, "3", f.Nick + " 已经是您的好友");
				a.Friends.Add(f.Uid);
				f.Friends.Add(a.Uid);
				d["msg"] = "已添加 " + f.Nick + " 为好友";
				break;
			case "3":
			case "6":
				if (f == null || !a.Friends.Contains(f.Uid))
					return Fail(d, "2", "对方不是您的好友");
				a.Friends.Remove(f.Uid);
				f.Friends.Remove(a.Uid);
				d["msg"] = "已删除好友 " + f.Nick;
				break;
			case "4":
				var mine = msgs.Where(m => m.To == a.Uid).Select(m => new
				{
					tid = "0", tcount = "0", viplv = Store.ByUid(m.From).VipLevel.ToString(), fuid = m.From.ToString(), sms = m.Sms,
					stime = m.STime.ToString(), stype = "1", otime = m.STime.ToString(), gm = "0", fhao = "0", read = m.Read ? "1" : "0"
				}).ToList();
				d["arr8"] = new { count = mine.Count.ToString(), jsonarr = mine };
				break;
			case "5":
				if (f == null)
					return Fail(d, "2", "没有这个玩家");
				if (r["arr8"].Split("υσξ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Length != 10)
					return Fail(d, "3", "消息格式错误");
				msgs.Add(new FriendMsg { From = a.Uid, To = f.Uid, Sms = r["arr8"], STime = Now() });
				d["msg"] = "发送成功";
				break;
			case "10":
				foreach (FriendMsg m in msgs.Where(m => m.To == a.Uid && m.From == r.Int("arr7") && (r["arr8"] == "0" || m.STime.ToString() == r["arr8"])))
					m.Read = true;
				break;
			default:
				return Fail(d, "9", "不支持的操作");
		}
		return Json(d);
	}

	static Reply Fail(Dictionary<string, object> d, string code, string msg)
	{
		d["result"] = code;
		d["msg"] = msg;
		return Json(d);
	}

	// URL_Lbs: 3 收到的礼物, 4 收下礼物, 5 从背包送礼, 2 某玩家收到的礼物数 (arr1 是对方 uid, 不验签)
	static Reply Lbs(Req r)
	{
		string oper = r["arr0"];
		if (oper == "2")
		{
			UserAccount t = Store.ByUid(r.Int("arr1"));
			if (t == null)
				return Json(new { result = "1", msg = "没有这个玩家", arr8 = new object[0] });
			return Json(new { result = "0", msg = string.Empty, arr8 = t.Received.Select(kv => new { type = "2", toolid = kv.Key.ToString(), num = kv.Value.ToString() }).ToList() });
		}
		UserAccount a = Auth(r);
		if (a == null)
			return Json(new { arr0 = oper, arr1 = r["arr1"], result = "1", msg = "验证失败, 请重新登录" });
		if (oper == "3")
		{
			var list = gifts.Where(g => g.To == a.Uid && !g.Taken).Select(g => new
			{
				autoid = g.Id.ToString(), senduserid = g.From.ToString(), toolid = g.Tool.ToString(), num = g.Num.ToString(), sendt = g.Time.ToString(), str = g.Str
			}).ToList();
			return Json(new { arr0 = oper, arr1 = r["arr1"], result = "0", msg = string.Empty, arr7 = string.Empty, arr8 = list });
		}
		if (oper == "4")
		{
			GiftRecord g = gifts.Find(x => x.Id.ToString() == r["arr7"] && x.To == a.Uid);
			if (g == null || g.Taken)
				return Json(new { result = "1", msg = "礼物不存在或已收下", arr8 = string.Empty });
			g.Taken = true;
			int have;
			a.Received.TryGetValue(g.Tool, out have);
			a.Received[g.Tool] = have + g.Num;
			return Json(new { result = "0", msg = string.Empty, arr8 = "收下了 " + ItemName(g.Tool) + "x" + g.Num });
		}
		if (oper == "5")
		{
			UserAccount f = Store.ByUid(r.Int("arr7"));
			int tool = r.Int("arr9"), have;
			a.Bag.TryGetValue(tool, out have);
			if (f == null)
				return Json(new { result = "1", msg = "没有这个玩家" });
			if (have < 1)
				return Json(new { result = "2", msg = "背包里没有" + ItemName(tool) });
			a.Bag[tool] = have - 1;
			GiftRecord g = AddGift(a, f, tool, 1, r["arr8"]);
			return Json(new { result = "0", msg = "已将" + ItemName(tool) + "送给" + f.Nick, arr8 = new { sms = g.Str, stime = g.Time.ToString(), tid = tool.ToString() } });
		}
		return Json(new { result = "9", msg = "不支持的操作" });
	}

	static GiftRecord AddGift(UserAccount from, UserAccount to, int tool, int num, string sms)
	{
		GiftRecord g = new GiftRecord { Id = gifts.Count + 1, From = from.Uid, To = to.Uid, Tool = tool, Num = num, Time = Now(), Str = sms };
		if (sms.Split("υσξ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Length != 10)
			g.Str = Sms(from, from.Nick + "送给" + to.Nick + "一个" + ItemName(tool), 3);
		gifts.Add(g);
		return g;
	}

	// 隐藏商城礼物: 用商城价格买下直接送给 arr9
	static Reply HiddenGift(Req r)
	{
		UserAccount a = Auth(r);
		if (a == null)
			return Json(new { result = "1", msg = "验证失败, 请重新登录", arr8 = string.Empty, arr10 = string.Empty });
		UserAccount f = Store.ByUid(r.Int("arr9"));
		Dictionary<string, string> item = ConfigItems("game/shop", "ShopItem").Find(d => d["Itemid"] == r["arr8"]);
		if (f == null || item == null)
			return Json(new { result = "2", msg = f == null ? "没有这个玩家" : "没有该商品", arr8 = string.Empty, arr10 = string.Empty });
		string err = Charge(a, item, 1);
		if (err != null)
			return Json(new { result = "3", msg = err, arr8 = string.Empty, arr10 = string.Empty });
		GiftRecord g = AddGift(a, f, int.Parse(item["Srcid"]), int.Parse(item["SrcNum"]), r["arr10"]);
		return Json(new { result = "0", msg = "已将" + item["ItemName"] + "送给" + f.Nick, arr8 = g.Tool.ToString(), arr10 = g.Str });
	}

	// ---------- 更多游戏, 充值配置 ----------

	static Reply GameXml(Req r)
	{
		string name = GameConfigValue("GameName", "游戏"), id = GameConfigValue("GameId", "1");
		var list = new[] { new { id = id, name = name, ico = "game_" + id + ".png", num = Store.Accounts.Count, state = "1" } };
		return Json(new { Gamelist = list, logourl = urls["URL_GameIco"] + "logo.png", logostr = name + "|" + Store.Accounts.Count + "位玩家在线等你" });
	}

	// 充值配置: bl 是 1 钻石换多少金币 (与游戏服 2_77 相同); 充值本身永远未支付
	static Reply PayConfig(Req r)
	{
		UserAccount a = Store.ByUid(r.Int("uid"));
		string ckey = Md5(r["uid"] + r["gameid"] + r["vgameid"] + r["sp"] + r["mach"] + r["type"] + r["imei"]);
		if (a == null || ckey != r["ckey"])
			return Xml("<root><list/></root>");
		return Xml("<root><list><label val=\"1" + CoinName[1] + "=1000" + CoinName[0] + "\" val2=\"充值暂未开放\" bl=\"1000\"/></list></root>");
	}

	// ---------- 排行榜: 0 金币, 1 VIP积分, 2 等级 (GameSDK.GetVIPLevel, 客户端每 5 级一个称号), 3 魅力; ?page=&size= 分页 ----------

	static long RankValue(UserAccount a, int type)
	{
		switch (type)
		{
			case 0: return a.Coins[0];
			case 1: return a.Coins[6];
			case 2: return GameSDK.GetVIPLevel(a.Coins[6]);
			default: return a.Coins[3];
		}
	}

	static Reply Rank(Req r, int idx)
	{
		int type = r.Query["type"] != null ? r.Int("type") : idx;
		int page = Math.Max(1, r.Int("page")), size = r.Int("size") > 0 ? r.Int("size") : 100;
		List<UserAccount> sorted = Store.Accounts.OrderByDescending(a => RankValue(a, type)).ThenByDescending(a => a.GameWin + a.GameLose).ThenBy(a => a.Uid).ToList();
		StringBuilder sb = new StringBuilder("<root><info>");
		for (int i = (page - 1) * size; i < Math.Min(sorted.Count, page * size); i++)
			sb.Append("<userInfo><userId>" + sorted[i].Uid + "</userId><userNick>" + X(sorted[i].Nick) + "</userNick><userData>" + RankValue(sorted[i], type) + "</userData><userRank>" + (i + 1) + "</userRank></userInfo>");
		sb.Append("</info></root>");
		return Xml(sb.ToString());
	}

	// ---------- 拜财神: 花 LbsCaiShenCost (花费_币种), 随机得 0.2 到 3 倍; 每天 3 次 ----------

	const int CaishenTimes = 3;

	static Reply Caishen(Req r)
	{
		UserAccount a = Auth(r);
		if (a == null)
			return Json(new { ret = 3, value = 0, type = "0", result = "3", msg = "验证失败, 请重新登录" });
		string[] cost = GameConfigValue("LbsCaiShenCost", "500_0").Split('_');
		long val = long.Parse(cost[0]);
		int ct = int.Parse(cost[1]);
		WebUser u = U(a);
		if (a.Coins[ct] < val)
			return Json(new { ret = 1, value = 0, type = cost[1], result = "1", msg = CoinName[ct] + "不足, 拜财神需要" + val + CoinName[ct] });
		if (u.Caishen >= CaishenTimes)
			return Json(new { ret = 2, value = 0, type = cost[1], result = "2", msg = "今日拜财神次数已用完, 明天再来吧" });
		u.Caishen++;
		int got = (int)(val * rnd.Next(2, 31) / 10);
		a.Coins[ct] += got - val;
		return Json(new { ret = 0, value = got, type = cost[1], result = "0", msg = string.Empty });
	}

	// ---------- 奖品兑换 (Award): 目录, 兑换 (花奖券, 币种 5), 联系方式 ----------

	// pid, 名称, 价格 (奖券), 地址类型 (0 无, 1 话费号码, 2 QQ, 3 收货地址), 分类 1..3, 热卖
	static readonly object[][] awards =
	{
		new object[] { 1, "10元话费", 100, 1, 1, 2 },
		new object[] { 2, "QQ会员一个月", 80, 2, 1, 0 },
		new object[] { 3, "10万金币", 20, 0, 2, 1 },
		new object[] { 4, "麻将抱枕", 500, 3, 3, 0 },
	};

	static Reply AwardXml(Req r)
	{
		StringBuilder sb = new StringBuilder("<root><urls num=\"1\"><u id=\"1\" ad=\"" + X(urls["AWARD_IMG"]) + "\"/></urls><prize num=\"" + awards.Length + "\">");
		for (int i = 0; i < awards.Length; i++)
		{
			object[] p = awards[i];
			sb.Append("<p id=\"" + (i + 1) + "\" pid=\"" + p[0] + "\" name=\"" + p[1] + "\" ad=\"award_" + p[0] + ".png\" coint=\"5\" val=\"" + p[2] + "\" str=\"" + p[1] + " 需" + p[2] + CoinName[5]
				+ "\" addrtype=\"" + p[3] + "\" ptype=\"" + p[4] + "\" hot=\"" + p[5] + "\" sort=\"" + (awards.Length - i) + "\"/>");
		}
		sb.Append("</prize></root>");
		return Xml(sb.ToString());
	}

	// 回复 //user@state: 9 成功 (dhk = 剩余奖券), 6 奖券不足, 5 缺联系方式, 1 请求错误
	static Reply AwardExchange(Req r)
	{
		UserAccount a = Store.ByUid(r.Int("uid"));
		object[] p = awards.FirstOrDefault(x => x[0].ToString() == r["pid"]);
		Func<int, Reply> ret = s => Xml("<root><user state=\"" + s + "\" dhk=\"" + (a == null ? 0 : a.Coins[5]) + "\"/></root>");
		if (a == null || p == null || r["ckey"] != Md5(r["uid"] + r["pid"] + r["qq"] + r["telmoney"] + r["bianma"] + r["tel"] + r["time"]))
			return ret(1);
		WebUser u = U(a);
		foreach (string k in new[] { "qq", "telmoney", "uname", "bianma", "addr", "tel" })
			if (r[k] != string.Empty)
				u.Contact[k] = r[k];
		int at = (int)p[3];
		string v;
		if ((at == 1 && !u.Contact.TryGetValue("telmoney", out v)) || (at == 2 && !u.Contact.TryGetValue("qq", out v)) || (at == 3 && !u.Contact.TryGetValue("addr", out v)))
			return ret(5);
		if (a.Coins[5] < (int)p[2])
			return ret(6);
		a.Coins[5] -= (int)p[2];
		if ((int)p[0] == 3)
			a.Coins[0] += 100000;
		return ret(9);
	}

	static Reply AwardContact(Req r)
	{
		UserAccount a = Store.ByUid(r.Int("uid"));
		if (a == null || r["ckey"] != Md5(r["uid"] + r["time"]) || U(a).Contact.Count == 0)
			return Xml("<root><userAddr state=\"0\"/></root>");
		Dictionary<string, string> c = U(a).Contact;
		StringBuilder sb = new StringBuilder("<root><userAddr state=\"1\"");
		foreach (string k in new[] { "qq", "telmoney", "uname", "bianma", "addr", "tel" })
			sb.Append(" " + k + "=\"" + X(c.ContainsKey(k) ? c[k] : string.Empty) + "\"");
		sb.Append("/></root>");
		return Xml(sb.ToString());
	}
}
