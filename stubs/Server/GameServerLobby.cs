// Stand-in game server, lobby part: rooms (2_10..2_14), matches (2_20..2_26), player data, items and shop
// (2_30..2_80, 3_5, 3_7), desks (3_1, 3_3), chat and voice (3_10, 3_11).
using System;
using System.Collections.Generic;
using System.Linq;

public class ServerRoom
{
    public int Index;
    public string Name;
    public int DiJin;
    public long Min, Max;          // coin0 needed to enter (Max 0 = none)
}

public class ServerMatch
{
    public byte Type;
    public int BsIndex, MatchId, RoomIndex, MinNum, MaxNum, Fee;
    public string Name, Desc;
    public int[] Award = new int[7];
    public List<int> Applied = new List<int>();   // uids signed up
}

public static partial class GameServer
{
    public static List<ServerRoom> Rooms;
    public static List<ServerMatch> Matches;
    public const long DiBaoMoney = 2000;        // 破产补助 amount
    public const long DiBaoLine = 1000;         // coins below this may ask for it
    public const int DiBaoTimes = 3;            // per day
    static SrcItemConfig ItemConfig;            // the client's own item and shop configs (game/srcitem, game/shop)
    static ShopConfig Shop;

    static void InitLobby()
    {
        Rooms = new List<ServerRoom>
        {
            new ServerRoom { Index = 1, Name = "新手场", DiJin = 100, Min = 1000 },
            new ServerRoom { Index = 2, Name = "中级场", DiJin = 500, Min = 10000 },
            new ServerRoom { Index = 3, Name = "高级场", DiJin = 2000, Min = 50000 },
        };
        ServerMatch match = new ServerMatch { Type = 2, BsIndex = 1, MatchId = 1, RoomIndex = 3, MinNum = 3, MaxNum = 30, Fee = 0, Name = "新手赛", Desc = "报名免费，满3人开赛" };
        match.Award[0] = 10000;
        Matches = new List<ServerMatch> { match };
        ItemConfig = GameConfig.SrcItemList;
        Shop = GameConfig.ShopList;
        Desks = new List<ServerDesk>();
        NextDeskId = 1;
        rnd = Seed.HasValue ? new Random(Seed.Value) : new Random();
    }

    static void Lobby(Conn c, int id, MessageData m)
    {
        UserAccount a = c.Acc;
        MessageData r;
        switch (id)
        {
            case 2010:
                r = Msg(2, 10);
                r.WriteDate((byte)Rooms.Count);
                foreach (ServerRoom room in Rooms)
                {
                    r.WriteDate(room.Index);
                    r.WriteDate((byte)1);            // room type
                    r.WriteDate((byte)0);            // coin type
                    r.WriteDate(room.DiJin);
                    r.WriteDate(0);                  // level needed
                    r.WriteDate(People(room.Index));
                    r.WriteDate(0);
                    r.WriteDate((byte)1);            // private desks can be made
                    r.WriteDate((byte)0);
                    r.WriteDate((byte)1);            // fan cap
                    Str(r, room.Name, 36);
                    r.WriteDate((byte)1);            // limits for coin type 0
                    r.WriteDate((int)room.Min);
                    r.WriteDate((int)room.Max);
                }
                c.Send(r);
                break;
            case 2011: EnterRoom(c, m); break;
            case 2012:
                {
                    int index = m.ReadInt32();
                    ServerRoom room = Rooms.Find(x => x.Index == index);
                    r = Msg(2, 12);
                    r.WriteDate(room.Index);
                    r.WriteDate((byte)5);            // private desk stake up to ×5
                    r.MessageSize += 8;
                    Str(r, "底注" + room.DiJin + "，携带" + room.Min + "金币以上可进入", 128);
                    Str(r, "金币不足" + room.Min + "，不能进入", 128);
                    Str(r, "观战", 128);
                    c.Send(r);
                }
                break;
            case 2013: PrivateDesk(c, m.ReadInt32(), m.ReadByte()); break;
            case 2014:
                r = Msg(2, 14);
                r.WriteDate((byte)Rooms.Count);
                foreach (ServerRoom room in Rooms)
                {
                    r.WriteDate(room.Index);
                    r.WriteDate(People(room.Index));
                }
                c.Send(r);
                break;
            case 2020:
                {
                    byte type = m.ReadByte();
                    List<ServerMatch> list = Matches.FindAll(x => x.Type == type);
                    r = Msg(2, 20);
                    r.WriteDate(type);
                    r.WriteDate((byte)list.Count);
                    foreach (ServerMatch x in list)
                    {
                        r.WriteDate(x.Type);
                        r.WriteDate(x.BsIndex);
                        r.WriteDate(x.MatchId);
                        r.WriteDate(Now() - 3600);   // sign-up opened
                        r.WriteDate(Now() - 3600);   // begins
                        r.WriteDate(Now() + 86400);  // ends
                        r.WriteDate(x.MinNum);
                        r.WriteDate(x.MaxNum);
                        r.WriteDate(x.Applied.Count);
                        r.WriteDate(0);
                        r.WriteDate(x.RoomIndex);
                        Str(r, x.Name, 32);
                    }
                    r.WriteDate((byte)list.Count);
                    foreach (ServerMatch x in list)
                    {
                        r.WriteDate((byte)0);
                        r.WriteDate((byte)0);
                        r.WriteDate((byte)x.MaxNum);
                        r.WriteDate((byte)x.MaxNum);
                        r.WriteDate((byte)0);
                        r.WriteDate(0);
                    }
                    c.Send(r);
                }
                break;
            case 2021:
                {
                    ServerMatch x = FindMatch(m.ReadByte(), m.ReadInt32());
                    r = Msg(2, 21);
                    r.WriteDate(x.Type);
                    r.WriteDate(x.BsIndex);
                    r.WriteDate(x.MatchId);
                    r.WriteDate(x.Applied.Count);
                    r.WriteDate(0);
                    Str(r, x.Desc, 100);
                    for (int i = 0; i < 7; i++) r.WriteDate(x.Award[i]);
                    for (int i = 0; i < 7; i++) r.WriteDate(i == 0 ? x.Fee : 0);
                    for (int i = 0; i < 7; i++) r.WriteDate(0);
                    r.MessageSize += 4;              // award giving flags
                    r.WriteDate(1);                  // winners
                    Str(r, string.Empty, 32);
                    c.Send(r);
                }
                break;
            case 2023:
                {
                    byte opt = m.ReadByte();
                    ServerMatch x = FindMatch(m.ReadByte(), m.ReadInt32());
                    r = Msg(2, 23);
                    if (x == null || (opt == 1 && a.Coins[0] < x.Fee))
                    {
                        r.WriteDate((byte)0);
                        r.WriteDate(opt);
                        Text(r, x == null ? "比赛不存在" : "金币不足，不能报名");
                    }
                    else
                    {
                        x.Applied.Remove(a.Uid);
                        if (opt == 1)
                        {
                            x.Applied.Add(a.Uid);
                            a.Coins[0] -= x.Fee;
                        }
                        r.WriteDate((byte)1);
                        r.WriteDate(opt);
                        r.WriteDate(x.Type);
                        r.WriteDate(x.BsIndex);
                        r.WriteDate(0);
                        r.WriteDate(0);
                    }
                    c.Send(r);
                    if (x != null && opt == 1 && x.Applied.Count == x.MinNum)
                    {
                        // enough players signed up: the match starts (2_26 state 3) for each of them
                        MessageData p = Msg(2, 26);
                        p.WriteDate(0);
                        p.WriteDate((int)x.Type);
                        p.WriteDate(x.BsIndex);
                        p.WriteDate(3);
                        foreach (Conn y in Conns.Where(y => y.IsGame && y.Acc != null && x.Applied.Contains(y.Acc.Uid)))
                            y.Send(p);
                    }
                }
                break;
            case 2024:
                {
                    List<ServerMatch> list = Matches.FindAll(x => x.Applied.Contains(a.Uid));
                    r = Msg(2, 24);
                    r.WriteDate((byte)1);
                    r.WriteDate((byte)list.Count);
                    foreach (ServerMatch x in list)
                    {
                        r.WriteDate(x.Type);
                        r.WriteDate(x.BsIndex);
                        r.WriteDate(0);
                        r.WriteDate((byte)0);
                    }
                    c.Send(r);
                }
                break;
            case 2025:
                {
                    // go to a match's room: ret 1 enter and sign up, 2 enter (signed up already), 0 no such match
                    byte opt = m.ReadByte();
                    int roomIndex = m.ReadInt32();
                    ServerMatch x = FindMatch(m.ReadByte(), m.ReadInt32());
                    r = Msg(2, 25);
                    r.WriteDate(opt);
                    r.WriteDate((byte)(x == null ? 0 : x.Applied.Contains(a.Uid) ? 2 : 1));
                    r.WriteDate(x == null ? roomIndex : x.RoomIndex);
                    r.WriteDate(x == null ? (byte)0 : x.Type);
                    r.WriteDate(x == null ? 0 : x.BsIndex);
                    r.WriteDate(x == null ? 0 : x.MatchId);
                    r.WriteDate(0);
                    Text(r, x == null ? "比赛不存在" : string.Empty);
                    c.Send(r);
                }
                break;
            case 2030:
                {
                    // ret 0 given, 1 not poor enough, 2 used up today
                    byte ret = a.Coins[0] >= DiBaoLine ? (byte)1 : a.DiBaoTimes >= DiBaoTimes ? (byte)2 : (byte)0;
                    if (ret == 0)
                    {
                        a.DiBaoTimes++;
                        a.Coins[0] += DiBaoMoney;
                    }
                    r = Msg(2, 30);
                    r.WriteDate((byte)1);
                    r.WriteDate(ret);
                    r.WriteDate(ret == 0 ? DiBaoMoney : 0L);
                    r.WriteDate((byte)(DiBaoTimes - a.DiBaoTimes));
                    c.Send(r);
                }
                break;
            case 2031:
                {
                    // opt 1 login password (2 bank, 3 both: there is no bank password here); ret 1 changed, 0 wrong old password
                    byte opt = m.ReadByte();
                    string old = ReadStr(m, 32), pwd = ReadStr(m, 32);
                    byte ret = (byte)(old == a.PwdMd5 && pwd.Length == 32 && opt != 2 ? 1 : 0);
                    if (ret == 1)
                        a.PwdMd5 = pwd;
                    r = Msg(2, 31);
                    r.WriteDate(opt);
                    r.WriteDate(ret);
                    r.WriteDate(m.ReadInt64());
                    r.WriteDate(0L);
                    c.Send(r);
                }
                break;
            case 2032:
                r = Msg(2, 32);
                r.WriteDate(long.Parse(a.PhoneNum));
                r.WriteDate((byte)0);
                c.Send(r);
                break;
            case 2033:
                r = Msg(2, 33);
                r.WriteDate((byte)1);
                r.WriteDate(m.ReadByte());
                r.WriteDate(DiBaoMoney);
                r.WriteDate(0L);
                c.Send(r);
                break;
            case 2050: TaskReward(c, m.ReadByte()); break;
            case 2060:
                {
                    byte opt = m.ReadByte();
                    int uid = m.ReadInt32();
                    byte site = m.ReadByte();
                    r = Msg(2, 60);
                    r.WriteDate(opt);
                    r.WriteDate(uid);
                    r.WriteDate(site);
                    if (opt == 1)
                    {
                        // achievements 3..10: games, wins, losses, coins won, coins lost, charm, login days, VIP level
                        long[] v = { a.GameWin + a.GameLose, a.GameWin, a.GameLose, a.WinNum, a.LoseNum, a.Coins[3], a.LoginDays, a.VipLevel };
                        foreach (long x in v)
                            r.WriteDate((int)x);
                    }
                    c.Send(r);
                }
                break;
            case 2072:
                r = Msg(2, 72);
                r.WriteDate(m.ReadByte());
                Items(r, a.Bag);
                Items(r, a.Received);
                c.Send(r);
                break;
            case 2073:
                r = Msg(2, 73);
                r.WriteDate(m.ReadByte());
                r.WriteDate((byte)(a.MotoringID > 0 ? 1 : 0));
                r.WriteDate((short)a.MotoringID);
                r.WriteDate(a.MotoringTime);
                c.Send(r);
                break;
            case 2074: UseItem(c, m); break;
            case 2076: BuyItem(c, m.ReadInt32(), m.ReadInt32(), m.ReadByte()); break;
            case 2077: Exchange(c, m.ReadByte(), m.ReadInt32()); break;
            case 2080:
                r = Msg(2, 80);
                r.WriteDate(m.ReadByte());
                r.WriteDate((byte)1);
                r.WriteDate((byte)a.Tasks.Count(t => t.Key < 1000));
                foreach (KeyValuePair<int, int> t in a.Tasks.Where(t => t.Key < 1000))
                {
                    r.WriteDate((short)t.Key);
                    r.WriteDate((byte)t.Value);
                }
                c.Send(r);
                break;
            case 3001: SitDesk(c, m.ReadByte(), m.ReadInt32(), m.ReadInt32(), m.ReadByte()); break;
            case 3003:
                if (c.Seat != null)
                    c.Send(DeskPlayers(c.Seat.Desk));
                break;
            case 3005: c.Send(PlayerData(a, m.ReadInt32(), c.Seat)); break;
            case 3007: PlayerCard(c, m.ReadByte(), m.ReadInt32()); break;
            case 3010: Chat(c, m); break;
            case 3011: Voice(c, m); break;
        }
    }

    static int People(int roomIndex)
    {
        return Conns.Count(x => x.IsGame && x.Acc != null && x.RoomIndex == roomIndex)
            + Desks.Where(d => d.Room.Index == roomIndex).Sum(d => d.Seats.Count(s => s.Bot));
    }

    static ServerMatch FindMatch(byte type, int bsIndex)
    {
        return Matches.Find(x => x.Type == type && x.BsIndex == bsIndex);
    }

    static void Items(MessageData r, Dictionary<int, int> items)
    {
        r.WriteDate((short)items.Count(x => x.Value > 0));
        foreach (KeyValuePair<int, int> x in items.Where(x => x.Value > 0))
        {
            r.WriteDate(x.Key);
            r.WriteDate(x.Value);
        }
    }

    // ---------- rooms ----------
    static void EnterRoom(Conn c, MessageData m)
    {
        byte opt = m.ReadByte();
        int roomIndex = m.ReadInt32();
        m.ReadInt32();
        byte isMatch = m.ReadByte(), matchType = m.ReadByte();
        int bsIndex = m.ReadInt32();
        byte createFlag = m.ReadByte();
        int pwd = m.ReadInt32();
        ServerRoom room = Rooms.Find(x => x.Index == roomIndex);
        MessageData r = Msg(2, 11);
        string refuse = null;
        if (c.Seat != null && c.Seat.Desk.Playing)
            refuse = "游戏中，不能离开";
        else if (opt == 1 && room == null)
            refuse = "房间不存在";
        else if (opt == 1 && (c.Acc.Coins[0] < room.Min || (room.Max > 0 && c.Acc.Coins[0] > room.Max)))
            refuse = c.Acc.Coins[0] < room.Min ? "金币不足" + room.Min + "，不能进入该房间" : "金币过多，请去更高级的房间";
        if (refuse != null)
        {
            r.WriteDate((byte)0);
            Text(r, refuse);
            c.Send(r);
            return;
        }
        if (c.Seat != null)
            LeaveDesk(c);
        r.WriteDate((byte)1);
        r.WriteDate(opt);
        if (opt == 1)
        {
            c.RoomIndex = roomIndex;
            ServerMatch match = isMatch == 1 ? FindMatch(matchType, bsIndex) : null;
            r.WriteDate(roomIndex);
            r.WriteDate(matchType);
            r.WriteDate(bsIndex);
            r.WriteDate(match != null ? match.MatchId : 0);
            r.WriteDate((byte)0);
            r.WriteDate(room.DiJin);
            r.WriteDate(isMatch);
            r.WriteDate(createFlag);                 // stake multiple for a new private desk (→ 3_1 opt 4)
            r.WriteDate(pwd);                        // private desk to join (→ 3_1 opt 3)
        }
        else
            c.RoomIndex = 0;
        c.Send(r);
    }

    // 2_13: find (opt 0) or create (opt 1) a private desk by its number
    static void PrivateDesk(Conn c, int pwd, byte opt)
    {
        ServerDesk d = Desks.Find(x => x.Pwd == pwd && pwd > 0);
        MessageData r = Msg(2, 13);
        if (opt == 1 && d == null && pwd > 0)
        {
            d = NewDesk(Rooms[0], pwd, Rooms[0].DiJin, c.Acc.Uid);
        }
        if (d == null || (opt == 1 && d.Owner != c.Acc.Uid))
        {
            r.WriteDate((byte)2);
            Text(r, d == null ? "桌子不存在，请检查桌号" : "桌号已被使用");
            c.Send(r);
            return;
        }
        UserAccount host = d.Seats.Select(s => s.Acc).FirstOrDefault(x => x.Uid == d.Owner) ?? Store.ByUid(d.Owner);
        r.WriteDate((byte)1);
        r.WriteDate(d.Room.Index);
        r.WriteDate(d.Id);
        r.WriteDate(d.Pwd);
        r.WriteDate(d.Dijin);
        r.WriteDate(opt);
        Text(r, host != null ? host.Nick : string.Empty);
        c.Send(r);
    }

    // ---------- player data ----------
    public static MessageData PlayerData(UserAccount a, int type, ServerSeat seat)
    {
        MessageData r = Msg(3, 5);
        r.WriteDate(type);
        r.WriteDate((byte)0);
        r.WriteDate((byte)1);
        r.WriteDate(0L);
        r.WriteDate((byte)(seat != null ? seat.Site : 0));
        r.WriteDate(0);
        r.WriteDate(0);
        PlayerBlock(r, a);
        return r;
    }

    // the part 3_5 and 3_7 share: uid .. skip byte
    static void PlayerBlock(MessageData r, UserAccount a)
    {
        r.WriteDate(a.Uid);
        r.WriteDate(ChatLevel(a));
        r.WriteDate(0);
        r.WriteDate(DiBaoMoney);
        r.WriteDate((byte)0);
        r.WriteDate(0);
        r.WriteDate(a.GameWin);
        r.WriteDate(a.GameLose);
        r.WriteDate(a.WinNum);
        r.WriteDate(a.LoseNum);
        for (int i = 0; i < 7; i++)
            r.WriteDate(a.Coins[i]);
        r.WriteDate(0);                              // title
        r.WriteDate(0L);
        r.WriteDate((byte)0);
    }

    static void PlayerCard(Conn c, byte type, int uid)
    {
        ServerSeat seat = c.Seat != null ? c.Seat.Desk.Seats.FirstOrDefault(s => s.Acc.Uid == uid) : null;
        UserAccount a = seat != null ? seat.Acc : Store.ByUid(uid);
        MessageData r = Msg(3, 7);
        if (a == null)
        {
            r.WriteDate((byte)0);
            c.Send(r);
            return;
        }
        r.WriteDate((byte)1);
        r.WriteDate(type);
        r.WriteDate((byte)(seat != null ? seat.Site : 0));
        r.WriteDate(0);
        r.WriteDate(0);
        PlayerBlock(r, a);
        r.WriteDate(a.TouX);
        r.WriteDate((byte)a.Sex);
        r.WriteDate((short)a.Newhead);
        r.WriteDate(a.VipLevel);
        r.WriteDate(0);
        Str(r, a.Autograph, 120);
        Items(r, a.Bag);
        Items(r, a.Received);
        c.Send(r);
    }

    // ---------- items, shop, exchange, tasks ----------
    static void UseItem(Conn c, MessageData m)
    {
        UserAccount a = c.Acc;
        int itemId = m.ReadInt32(), num = m.ReadInt32();
        byte useType = m.ReadByte();
        int target = m.ReadInt32();
        m.ReadInt32();
        string text = m.ReadUTf8String(m.ReadInt32());
        int have;
        a.Bag.TryGetValue(itemId, out have);
        ServerSeat seat = c.Seat;
        ServerSeat tseat = seat != null ? seat.Desk.Seats.FirstOrDefault(s => s.Acc.Uid == target) : null;
        UserAccount t = tseat != null ? tseat.Acc : Store.ByUid(target);
        bool car = IsCar(itemId);                    // a car's count in the bag is its expiry time
        bool ok = num > 0 && have >= (car ? Now() : num);
        if (ok && itemId == 3)                       // 加倍卡: only while the hand waits for jiabei / piao
            ok = seat != null && seat.Desk.Phase == HandPhase.Piao && (num == 1 || num == 2 || num == 4);
        if (ok && (itemId == 4 || itemId == 5 || itemId == 6))
            ok = t != null;
        MessageData r = Msg(2, 74);
        r.WriteDate((byte)(ok ? 1 : 0));
        r.WriteDate(itemId);
        r.WriteDate(num);
        r.WriteDate(useType);
        r.WriteDate(target);
        if (!ok)
        {
            c.Send(r);
            return;
        }
        if (car)
        {
            a.MotoringID = itemId;
            a.MotoringTime = have;
        }
        else
            a.Bag[itemId] = have - num;
        c.Send(r);
        if (itemId == 1)                             // 小喇叭: to every logged-in client
        {
            foreach (Conn x in Conns.Where(x => x.IsGame && x.Acc != null))
                x.Send(ChatMsg(3, 2, 2, a, seat, text));
        }
        else if (itemId == 3)
        {
            seat.Jiabei = num;
            SendDesk(seat.Desk, DeskPlayers(seat.Desk));
        }
        else if (itemId == 4 || itemId == 5 || itemId == 6)
        {
            if (itemId == 4)
                t.JinYan = 1;
            else
                t.Coins[3] += itemId == 5 ? 1 : -1;  // 鲜花 +1 魅力, 鸡蛋 -1
            int got;
            t.Received.TryGetValue(itemId, out got);
            t.Received[itemId] = got + 1;
            if (seat != null)
                SendDesk(seat.Desk, DeskPlayers(seat.Desk));
        }
        else if (car && seat != null)
            SendDesk(seat.Desk, DeskPlayers(seat.Desk));
    }

    static bool IsCar(int itemId)
    {
        ItemSrc item = ItemConfig.GetSrcItemById(itemId);
        return item != null && item.SrcType == (int)ProtType.ST_Car;
    }

    static void BuyItem(Conn c, int itemId, int num, byte coinType)
    {
        UserAccount a = c.Acc;
        ShopItem item = ShopConfig.GetShopItemByCointype(Shop, coinType, itemId);
        long cost = item != null ? item.CoinVal * num : 0;
        MessageData r = Msg(2, 76);
        bool ok = item != null && num > 0 && coinType < 8 && a.Coins[coinType] >= cost;
        r.WriteDate((byte)(ok ? 1 : 2));
        r.WriteDate(itemId);
        r.WriteDate(num);
        r.WriteDate(coinType);
        if (!ok)
        {
            Text(r, item == null ? "商品不存在" : "余额不足，购买失败");
            c.Send(r);
            return;
        }
        a.Coins[coinType] -= cost;
        long got = (long)item.SrcNum * num;
        if (item.Srcid >= 10000)
            a.Coins[item.Srcid - 10000] += got;
        else
        {
            int have;
            a.Bag.TryGetValue(item.Srcid, out have);
            a.Bag[item.Srcid] = IsCar(item.Srcid) ? Math.Max(have, Now()) + 30 * 86400 * (int)got : have + (int)got;
        }
        r.WriteDate(item.Srcid);
        r.WriteDate(got);
        c.Send(r);
    }

    // 2_77: diamonds (coin 1) → silver coins (coin 0), 1 : 1000
    static void Exchange(Conn c, byte coinType, int val)
    {
        UserAccount a = c.Acc;
        bool ok = coinType == 1 && val > 0 && a.Coins[1] >= val;
        if (ok)
        {
            a.Coins[1] -= val;
            a.Coins[0] += val * 1000L;
            c.Send(PlayerData(a, 1, c.Seat));
        }
        string text = ok ? "成功兑换" + val * 1000L + "金币" : "您的钻石不足，兑换失败";
        byte[] b = System.Text.Encoding.UTF8.GetBytes(text);
        MessageData r = Msg(2, 77);
        r.WriteDate((byte)(ok ? 1 : 0));
        r.WriteDate(coinType);
        r.WriteDate(val);
        r.WriteDate((byte)0);
        r.WriteDate(ok ? val * 1000L : 0L);
        r.WriteDate(b.Length);
        r.WriteDate(b);
        c.Send(r);
    }

    // 2_50: task rewards. type 1 daily login prize, 2 games-played prize, 3+ achievement prizes; each once.
    static void TaskReward(Conn c, byte type)
    {
        UserAccount a = c.Acc;
        int[] coins = new int[7];
        bool ok = !a.Tasks.ContainsKey(1000 + type) && (type != 2 || a.GameWin + a.GameLose > 0);
        if (ok)
        {
            coins[0] = type == 1 ? 500 : type == 2 ? 1000 : 200;
            a.Tasks[1000 + type] = 2;
            a.Coins[0] += coins[0];
        }
        MessageData r = Msg(2, 50);
        r.WriteDate(type);
        r.WriteDate((byte)(ok ? 1 : 0));
        if (ok)
            foreach (int x in coins)
                r.WriteDate(x);
        c.Send(r);
    }

    // ---------- chat ----------
    static MessageData ChatMsg(byte type1, byte type2, int frmId, UserAccount a, ServerSeat seat, string text)
    {
        MessageData r = Msg(3, 10);
        r.WriteDate(type1);
        r.WriteDate(type2);
        r.WriteDate((byte)0);
        r.WriteDate(frmId);
        r.WriteDate(a.TouX);
        r.WriteDate(a.Uid);
        r.WriteDate(0);
        r.WriteDate(0);
        if (type1 == 3)
            r.WriteDate((byte)(seat != null ? seat.Site : 0));
        Text(r, text);
        return r;
    }

    static void Chat(Conn c, MessageData m)
    {
        byte type1 = m.MessageValue[0], type2 = m.MessageValue[1];
        int frmId = m.MessageValue[3];
        string text = System.Text.Encoding.UTF8.GetString(m.MessageValue, 24, m.MessageSize - 24).TrimEnd('\0');
        if (c.Acc.JinYan != 0)
            return;
        MessageData r = ChatMsg(type1, type2, frmId, c.Acc, c.Seat, text);
        if ((frmId & 2) != 0 || c.Seat == null)
        {
            foreach (Conn x in Conns.Where(x => x.IsGame && x.Acc != null && ((frmId & 2) != 0 || x == c)))
                x.Send(r);
        }
        else
            SendDesk(c.Seat.Desk, r);
    }

    // 3_11 voice message: the file is uploaded over HTTP; its name goes to the desk
    static void Voice(Conn c, MessageData m)
    {
        m.ReadByte();
        int uid = m.ReadInt32();
        byte site = m.ReadByte(), isAuto = m.ReadByte();
        string nick = ReadStr(m, 32);
        int len = m.ReadInt16();
        byte[] name = new byte[Math.Max(0, m.MessageSize - m.GetReadSize())];
        m.ReadDate(ref name);
        MessageData r = Msg(3, 11);
        r.WriteDate((byte)1);
        r.WriteDate(uid);
        r.WriteDate(site);
        r.WriteDate(isAuto);
        Str(r, nick, 32);
        r.WriteDate((short)name.Length);
        r.WriteDate(name);
        if (c.Seat != null)
            SendDesk(c.Seat.Desk, r);
        else
            c.Send(r);
    }
}
