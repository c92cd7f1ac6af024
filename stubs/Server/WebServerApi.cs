// Stand-in for the game's signed API service (part of WebServer): POST {URL_API}/{com}/{task} as ApiWWW sends it,
// answered {status,msg,data}: Login, GameVer, Ad, BaoXiang (treasure boxes), MarketPraise, TicketExchange, Share.
using System;
using System.Collections.Generic;
using System.Linq;

public static partial class WebServer
{
	static Reply ApiCall(Req r, string rest)
	{
		string[] ct = rest.Split('/');
		if (ct.Length != 2)
			return NotFound();
		string com = ct[0], task = ct[1];
		if (r["chk"] != Md5(com + task + r["mach"] + r["gid"] + r["pid"] + r["tnow"]))
			return Api(null, 1, "校验失败");
		if (com == "Login" && task == "thirdLogin")
		{
			if (r["req_code"] == string.Empty)
				return Api(null, 1, "登录授权失败");
			UserAccount t = CodeAccount("third", r["req_code"], r.Int("req_sp"));
			return Api(new { uname = t.Userid, pwd = t.PwdMd5, sex = t.Sex, head = t.TouX });
		}
		if (com == "GameVer" && task == "check")
			return Api(new { update = VerUpdate, url = VerUrl, desc = VerDesc });
		UserAccount a = Store.ByUid(r.Int("uid"));
		if (a == null)
			return Api(null, 2, "请先登录");
		switch (com + "/" + task)
		{
			case "Ad/getConf": return Api(AdData(a, 0, new Dictionary<string, int>()));
			case "Ad/getBonus": return AdBonus(a, r.Int("req_type"));
			case "Ad/addShowTime": return Api(AdData(a, r.Int("req_type"), new Dictionary<string, int>()));
			case "BaoXiang/getBoxInfo": return Api(new { list = Boxes() });
			case "BaoXiang/getJdConf": return Api(new { list = JdConf() });
			case "BaoXiang/getUserJd": return BoxCall(a, r, 0);
			case "BaoXiang/getBoxPrize": return BoxCall(a, r, 1);
			case "BaoXiang/getReward": return BoxCall(a, r, 2);
			case "BaoXiang/refresh": return BoxCall(a, r, 3);
			case "MarketPraise/init": return Api(new { step = U(a).PraiseStep, market = new { p = "com.example.kawuxing", c = "market" } });
			case "MarketPraise/step":
				WebUser u = U(a);
				u.PraiseStep = r["finish"] == "1" ? -1 : u.PraiseStep == 1 ? 2 : 0;
				return Api(new { step = u.PraiseStep });
			case "TicketExchange/getList": return TicketList(a, r.Int("req_type"));
			case "TicketExchange/exchange": return TicketExchange(a, r.Int("req_type"), r.Int("req_id"));
			case "TicketExchange/getContact": return Api(new { contact = Contact(a) });
			case "TicketExchange/setContact": return SetContact(a, r);
			case "Share/getBonus": return ShareBonus(a);
		}
		return Api(null, 1, "未知接口 " + rest);
	}

	// ---------- 广告: 1 免费金币 (每天 5 次), 2 每日礼包 (每天 1 次) ----------

	static readonly Dictionary<int, int[][]> adBonus = new Dictionary<int, int[][]>
	{
		{ 1, new[] { new[] { 10000, 2000 } } },
		{ 2, new[] { new[] { 10000, 5000 }, new[] { 1, 1 } } },
	};
	static readonly int[] adCount = { 0, 5, 1 };

	static object AdData(UserAccount a, int type, Dictionary<string, int> bonus)
	{
		WebUser u = U(a);
		Dictionary<string, object> list = new Dictionary<string, object>();
		foreach (int t in adBonus.Keys)
		{
			int used;
			u.Ads.TryGetValue(t, out used);
			list[t.ToString()] = new { count = adCount[t], ucount = used, bonus = adBonus[t].ToDictionary(p => p[0].ToString(), p => p[1]), display = 1, rmb = 0 };
		}
		return new { type = type, list = list, bonus = bonus, insert = new { rate = 3000, cd = 120 } };
	}

	static Reply AdBonus(UserAccount a, int type)
	{
		WebUser u = U(a);
		if (!adBonus.ContainsKey(type))
			return Api(null, 1, "没有这种广告");
		int used;
		u.Ads.TryGetValue(type, out used);
		if (used >= adCount[type])
			return Api(null, 1, "今日次数已用完, 请明天再来");
		u.Ads[type] = used + 1;
		foreach (int[] p in adBonus[type])
			Give(a, p[0], p[1]);
		return Api(AdData(a, type, adBonus[type].ToDictionary(p => p[0].ToString(), p => p[1])));
	}

	// ---------- 每日分享: 每天第一次分享成功得奖励, 与广告奖励同样格式 ----------

	static Reply ShareBonus(UserAccount a)
	{
		WebUser u = U(a);
		if (u.Share)
			return Api(null, 1, "今日已领取分享奖励");
		u.Share = true;
		Give(a, 10000, 3000);
		return Api(new { bonus = new Dictionary<string, int> { { "10000", 3000 } } });
	}

	// ---------- 宝箱: 每个房间一个, 进度是当天累积的赢金 (账号 WinNum 的增量), 每天三档 ----------

	static List<ServerRoom> Rooms() { return GameServer.Rooms ?? new List<ServerRoom>(); }

	static List<object> Boxes()
	{
		return Rooms().Select(m => (object)new
		{
			id = m.Index, name = m.Name + "宝箱", type = 1, count = 3, reset = 1, retime = 0, stime = 0, etime = 0, state = 1,
			group1 = m.Index, group2 = m.Index, group3 = m.Index, icon = "baoxiang_" + Math.Min(m.Index + 1, 5), roomid = m.Index
		}).ToList();
	}

	static readonly int[] jdTimes = { 10, 30, 60 };   // 每档需要的赢金: 底注的倍数

	static List<object> JdConf()
	{
		List<object> list = new List<object>();
		foreach (ServerRoom m in Rooms())
			for (int i = 0; i < jdTimes.Length; i++)
				list.Add(new { id = i + 1, group = m.Index, val1 = m.DiJin * jdTimes[i], val2 = 0 });
		return list;
	}

	static object Jd(UserAccount a, ServerRoom m, WebUser u)
	{
		return new { uid = a.Uid, boxid = m.Index, val = (int)Math.Min(int.MaxValue, a.WinNum - u.BoxBase), num1 = u.BoxStep, num2 = jdTimes.Length, time = Now(), vtime = 0, id = m.Index };
	}

	static void NewPrizes(ServerRoom m, WebUser u)
	{
		int[][] pool = { new[] { 10000, m.DiJin * 2 }, new[] { 10000, m.DiJin * 5 }, new[] { 10000, m.DiJin * 10 }, new[] { 1, 1 }, new[] { 3, 2 }, new[] { 5, 3 }, new[] { 10001, 2 } };
		u.BoxPrizes = pool.OrderBy(x => rnd.Next()).Take(6).Select((p, i) => new[] { i + 1, p[0], p[1] }).ToList();
	}

	static object PrizeData(ServerRoom m, WebUser u)
	{
		return new
		{
			list = u.BoxPrizes.Select(p => new { id = p[0], group = m.Index, item = p[1], val = p[2], gtype = 1, boxtype = 1 }).ToList(),
			cost = new { item = 10001, val = 1 }
		};
	}

	// 0 进度, 1 奖品, 2 开箱领取 (进度够了才行, 随机一件奖品), 3 花 1 钻石刷新奖品
	static Reply BoxCall(UserAccount a, Req r, int op)
	{
		ServerRoom m = Rooms().Find(x => x.Index == r.Int("boxid"));
		if (m == null)
			return Api(null, 1, "没有这个宝箱");
		WebUser u = U(a);
		if (u.BoxPrizes == null)
			NewPrizes(m, u);
		if (op == 0)
			return Api(new { jd = Jd(a, m, u) });
		if (op == 1)
			return Api(PrizeData(m, u));
		if (op == 3)
		{
			if (a.Coins[1] < 1)
				return Api(null, 1, CoinName[1] + "不足, 不能刷新");
			a.Coins[1] -= 1;
			NewPrizes(m, u);
			return Api(PrizeData(m, u));
		}
		Jd(a, m, u);
		if (u.BoxStep == 0)
			return Api(null, 1, "今日宝箱已全部领取");
		int need = m.DiJin * jdTimes[u.BoxStep - 1];
		if (a.WinNum - u.BoxBase < need)
			return Api(null, 1, "还差" + (need - (a.WinNum - u.BoxBase)) + "赢金才能开启宝箱");
		int[] got = u.BoxPrizes[rnd.Next(u.BoxPrizes.Count)];
		Give(a, got[1], got[2]);
		u.BoxBase += need;
		u.BoxStep = u.BoxStep < jdTimes.Length ? u.BoxStep + 1 : 0;
		return Api(new { list = new { id = got[0], group = m.Index, item = got[1], val = got[2], gtype = 1, boxtype = 1 }, jd = Jd(a, m, u) });
	}

	// ---------- 卡券兑换: 类型 2 话费 (花话费券, 币种 7, 要手机号), 3 实物 (花奖券, 币种 5, 要地址) ----------

	// autoid, 类型, 名称, 价格, 全服库存
	static readonly object[][] tickets =
	{
		new object[] { 1, 2, "5元话费", 50, 100 },
		new object[] { 2, 2, "10元话费", 100, 100 },
		new object[] { 3, 2, "30元话费", 300, 50 },
		new object[] { 4, 3, "麻将抱枕", 500, 20 },
		new object[] { 5, 3, "保温杯", 300, 30 },
	};
	const int TicketUserLimit = 3;   // 每人每项最多兑换次数

	static int TicketCoin(int type) { return type == 2 ? 7 : 5; }

	static int TicketUsed(int autoid) { return users.Values.Sum(x => x.Tickets.ContainsKey(autoid) ? x.Tickets[autoid] : 0); }

	static object TicketInfo(UserAccount a, object[] t)
	{
		int id = (int)t[0], type = (int)t[1], used;
		U(a).Tickets.TryGetValue(id, out used);
		return new
		{
			autoid = id, type = type, item = 10000 + TicketCoin(type), val = (int)t[3], ex_item = 10000 + TicketCoin(type), ex_val = (int)t[3],
			my_val = (int)a.Coins[TicketCoin(type)], g_left = (int)t[4] - TicketUsed(id), g_val = (int)t[4], u_left = TicketUserLimit - used,
			u_val = TicketUserLimit, u_type = 0, u_time = string.Empty, g_type = 0, g_time = string.Empty, name = (string)t[2],
			info = t[2] + ", 需" + t[3] + CoinName[TicketCoin(type)], pic = "ticket_" + id + ".png"
		};
	}

	static Reply TicketList(UserAccount a, int type)
	{
		return Api(new { item = 10000 + TicketCoin(type), my_val = (int)a.Coins[TicketCoin(type)], list = tickets.Where(t => (int)t[1] == type).Select(t => TicketInfo(a, t)).ToList() });
	}

	static Reply TicketExchange(UserAccount a, int type, int id)
	{
		object[] t = tickets.FirstOrDefault(x => (int)x[0] == id);
		if (t == null)
			return Api(null, 1, "没有这个兑换项");
		type = (int)t[1];
		WebUser u = U(a);
		int coin = TicketCoin(type), cost = (int)t[3], used;
		u.Tickets.TryGetValue(id, out used);
		string need = type == 2 ? "tel" : "address";
		if (!u.Contact.ContainsKey(need) || u.Contact[need] == string.Empty)
			return Api(null, 1, type == 2 ? "请先填写手机号码" : "请先填写收货地址");
		if (a.Coins[coin] < cost)
			return Api(null, 1, CoinName[coin] + "不足");
		if (used >= TicketUserLimit)
			return Api(null, 1, "您的兑换次数已用完");
		if ((int)t[4] - TicketUsed(id) <= 0)
			return Api(null, 1, "已被兑完");
		a.Coins[coin] -= cost;
		u.Tickets[id] = used + 1;
		return Api(new
		{
			req_id = id, req_type = type, my_val = (int)a.Coins[coin], ex_item = 10000 + coin, g_left = (int)t[4] - TicketUsed(id), g_val = (int)t[4],
			u_left = TicketUserLimit - used - 1, u_val = TicketUserLimit, msg = "成功兑换" + t[2] + (type == 2 ? ", 将充值到 " + u.Contact["tel"] : ", 将寄往 " + u.Contact["address"])
		});
	}

	static object Contact(UserAccount a)
	{
		Dictionary<string, string> c = U(a).Contact;
		Func<string, string> g = k => c.ContainsKey(k) ? c[k] : string.Empty;
		return new { uid = a.Uid, tel = g("tel"), name = g("name"), address = g("address") };
	}

	// UITicketExchangeContact 发 tel, name, address (实物要三项都有, 话费只要手机号)
	static Reply SetContact(UserAccount a, Req r)
	{
		string tel = r["tel"].Trim(), name = r["name"].Trim(), addr = r["address"].Trim();
		if (!System.Text.RegularExpressions.Regex.IsMatch(tel, "^1\\d{10}$"))
			return Api(null, 1, "请填写正确的手机号码");
		if ((name == string.Empty) != (addr == string.Empty))
			return Api(null, 1, "请填写收货人和地址");
		Dictionary<string, string> c = U(a).Contact;
		c["tel"] = tel;
		if (name != string.Empty)
			c["name"] = name;
		if (addr != string.Empty)
			c["address"] = addr;
		return Api(new { contact = Contact(a) });
	}
}
