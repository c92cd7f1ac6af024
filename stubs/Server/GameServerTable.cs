// Stand-in game server, table part: desks of three seats (the players and the server's bots), and the hand of
// 卡五星: ready 4_1, stakes 4_12, jiabei (2_74 item 3) and piao 4_9, deal 4_10, draw 4_20,
// discard and answers 4_21, 亮倒 4_13, hu question 4_22, banner 4_48, reveal 4_49, settlement 4_50, end 4_100,
// reconnect 2_99 + 4_60.
// Order of a hand: every seat ready (sitting down counts as ready; bots always are) → 4_12 → the players
// choose jiabei (2_74) and piao (4_9; 20 s, then 不飘) → the 4_9 of all seats → 4_10 to each player (13 tiles,
// seat by seat from the banker, taken from the head of the wall) → 4_20 banker draws → discard → answers ...
// Replacement tiles after a gang come from the tail of the wall.
// Bots discard the tile they drew and claim nothing; a player whose connection dropped is played the same way.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

public enum HandPhase { Wait, Piao, Play, Over }

public class ServerSeat
{
    public ServerDesk Desk;
    public byte Site;
    public UserAccount Acc;
    public bool Bot;
    public Conn Conn;
    public bool Ready;
    public int Jiabei = 1;                 // stake multiple: the number of 加倍卡 used (1, 2, 4), as GameRun takes it
    public int Piao = -1;                  // 0 不飘 .. 3, -1 not chosen yet
    public List<byte> Hand = new List<byte>();
    public List<byte> Discards = new List<byte>();
    public List<byte> Pengs = new List<byte>();
    public List<byte> Gangs = new List<byte>();
    public List<PaiOper> GangKinds = new List<PaiOper>();
    public List<byte> NoFenBu = new List<byte>();   // pengs made while holding the 4th tile: their 补杠 scores nothing
    public bool Liang;                     // 亮倒
    public long GangFen;
    public byte Drawn;

    public bool Auto { get { return Bot || Conn == null; } }
}

public class ServerDesk
{
    public int Id, Pwd, Dijin, Owner;
    public int Caifubeilv = 1, FengDing = 16;
    public ServerRoom Room;
    public ServerSeat[] Seats = new ServerSeat[3];
    public HandPhase Phase;
    public int Gen;                        // bumped at every step: stale timers do nothing
    public List<byte> Wall = new List<byte>();
    public int Head, Tail;
    public byte Banker;
    public byte[] Dice = new byte[4];
    public byte Turn;
    public bool WaitDiscard;
    public bool GangDraw;                  // the turn's tile came from the tail after a gang (杠开)
    public bool QiangGang;                 // the answers asked are for a 补杠 tile (抢杠), not a discard
    public bool DiscardAfterGang;          // the last discard followed a gang (杠上炮)
    public byte LastDiscard, LastSite;
    public long[] LastGangFen = new long[3];   // points of the last gang (undone when it is robbed)
    public Dictionary<int, PaiOper> Answers = new Dictionary<int, PaiOper>();   // site → answer to the last discard
    public List<int> Pending = new List<int>();

    public bool Playing { get { return Phase == HandPhase.Piao || Phase == HandPhase.Play; } }
}

public static partial class GameServer
{
    public static List<ServerDesk> Desks;
    static int NextDeskId;
    public static int? Seed;                    // set before Start for a reproducible shuffle
    public static List<byte> PresetWall;        // test hook: the next hand's wall (84 tiles, head first)
    public static int HandDelayMs = 500;        // all ready → hand starts
    public static int PiaoTimeoutMs = 20000;    // no piao chosen → 不飘
    public static int AnswerTimeoutMs = 15000;  // no answer to a discard → 过
    public static int AbsentTurnMs = 10000;     // a disconnected player's turn is played after this
    static List<Timer> timers = new List<Timer>();

    // the wall: 4 of each tile value (MjDefine.cs, MJHelper.AllKinds) = 84
    public static List<byte> NewWall()
    {
        List<byte> wall = new List<byte>();
        foreach (byte k in MJHelper.AllKinds)
            for (int i = 0; i < 4; i++)
                wall.Add(k);
        for (int i = wall.Count - 1; i > 0; i--)
        {
            int j = rnd.Next(i + 1);
            byte t = wall[i];
            wall[i] = wall[j];
            wall[j] = t;
        }
        return wall;
    }

    static void After(ServerDesk d, int ms, Action act)
    {
        int gen = d.Gen;
        Timer t = null;
        t = new Timer(_ =>
        {
            lock (Store.Lock)
            {
                timers.Remove(t);
                t.Dispose();
                if (d.Gen == gen && Desks.Contains(d))
                    act();
            }
        }, null, Timeout.Infinite, Timeout.Infinite);
        timers.Add(t);
        t.Change(ms, Timeout.Infinite);
    }

    static void StopTimers()
    {
        foreach (Timer t in timers)
            t.Dispose();
        timers.Clear();
    }

    // ---------- desks ----------
    static UserAccount NewBot(ServerDesk d, int site)
    {
        UserAccount b = new UserAccount { Uid = 90000 + d.Id * 10 + site, Nick = "电脑" + (d.Id * 10 + site), TouX = site + 1, Sex = site % 2 };
        b.Coins[0] = 1000000;
        return b;
    }

    static ServerDesk NewDesk(ServerRoom room, int pwd, int dijin, int owner)
    {
        ServerDesk d = new ServerDesk { Id = NextDeskId++, Room = room, Pwd = pwd, Dijin = dijin, Owner = owner };
        for (byte i = 0; i < 3; i++)
            d.Seats[i] = new ServerSeat { Desk = d, Site = i, Bot = true, Acc = NewBot(d, i), Ready = true };
        Desks.Add(d);
        return d;
    }

    static ServerSeat FindSeat(UserAccount a)
    {
        foreach (ServerDesk d in Desks)
            foreach (ServerSeat s in d.Seats)
                if (!s.Bot && s.Acc == a)
                    return s;
        return null;
    }

    public static void SendDesk(ServerDesk d, MessageData m)
    {
        foreach (ServerSeat s in d.Seats)
            if (s.Conn != null)
                s.Conn.Send(m);
    }

    static void SitDesk(Conn c, byte opt, int deskId, int pwd, byte dijin)
    {
        UserAccount a = c.Acc;
        MessageData r = Msg(3, 1);
        ServerRoom room = Rooms.Find(x => x.Index == c.RoomIndex);
        string refuse = null;
        if (c.Seat != null && c.Seat.Desk.Playing)
            refuse = "游戏中，不能离开";
        else if (opt != 2 && room == null)
            refuse = "请先进入房间";
        else if (opt != 2 && a.Coins[0] < room.Min)
            refuse = "金币不足" + room.Min + "，不能坐下";
        ServerDesk d = null;
        ServerSeat seat = null;
        if (refuse == null && opt == 3)
        {
            d = Desks.Find(x => x.Pwd == pwd && pwd > 0);
            seat = d != null && !d.Playing ? d.Seats.FirstOrDefault(s => s.Bot) : null;
            if (seat == null)
                refuse = d == null ? "桌子不存在" : "桌子已满";
        }
        if (refuse != null)
        {
            r.WriteDate((byte)0);
            Text(r, refuse);
            c.Send(r);
            return;
        }
        if (c.Seat != null)
            LeaveDesk(c);
        if (opt == 2)
        {
            r.WriteDate((byte)1);
            r.WriteDate(opt);
            r.MessageSize += 13;
            c.Send(r);
            return;
        }
        if (opt == 4)
        {
            int np;
            do np = rnd.Next(100000, 1000000); while (Desks.Exists(x => x.Pwd == np));
            d = NewDesk(room, np, room.DiJin * Math.Max(1, (int)dijin), a.Uid);
        }
        else if (opt != 3)
            d = NewDesk(room, 0, room.DiJin, 0);   // a matched desk has no owner (uiMainOper: the next-hand countdown)
        if (seat == null)
            seat = d.Seats[0];
        seat.Acc = a;
        seat.Bot = false;
        seat.Conn = c;
        seat.Ready = d.Pwd == 0;                // Desk.IsAutoReady: sitting down is ready; at a private desk 开始 (4_1) is
        c.Seat = seat;
        r.WriteDate((byte)1);
        r.WriteDate(opt);
        r.WriteDate(seat.Site);
        r.WriteDate(d.Id);
        r.WriteDate(d.Pwd);
        r.WriteDate(d.Dijin);
        c.Send(r);
        SendDesk(d, DeskPlayers(d));
        foreach (ServerSeat s in d.Seats)
            if (s.Ready && s != seat)
                c.Send(ReadyMsg(s, 20));
        if (seat.Ready)
            SendDesk(d, ReadyMsg(seat, 20));
        TryStart(d);
    }

    static void LeaveDesk(Conn c)
    {
        FreeSeat(c.Seat);
        c.Seat = null;
    }

    // the seat goes back to a bot; a desk with no player left is closed
    static void FreeSeat(ServerSeat seat)
    {
        ServerDesk d = seat.Desk;
        seat.Conn = null;
        seat.Bot = true;
        seat.Acc = NewBot(d, seat.Site);
        seat.Ready = true;
        if (d.Seats.All(s => s.Bot))
        {
            Desks.Remove(d);
            d.Gen++;
        }
        else
            SendDesk(d, DeskPlayers(d));
    }

    static void OnClosed(Conn c)
    {
        if (c.Seat == null)
            return;
        if (!c.Seat.Desk.Playing)
        {
            LeaveDesk(c);
            return;
        }
        ServerSeat s = c.Seat;
        s.Conn = null;                           // played by the server until the player comes back
        AutoStep(s.Desk);
    }

    static MessageData ReadyMsg(ServerSeat s, byte msgId)
    {
        MessageData m = Msg(4, 1);
        m.WriteDate(s.Site);
        m.WriteDate(msgId);
        return m;
    }

    public static MessageData DeskPlayers(ServerDesk d)
    {
        MessageData r = Msg(3, 3);
        r.WriteDate(d.Id);
        r.WriteDate(d.Dijin);
        r.WriteDate(d.Caifubeilv);
        r.WriteDate(d.Owner);
        r.WriteDate((short)0);
        r.WriteDate((byte)3);
        foreach (ServerSeat s in d.Seats)
        {
            UserAccount a = s.Acc;
            int state = d.Playing ? PlayerState.Gameing : s.Ready ? PlayerState.Library : PlayerState.Watch;
            r.WriteDate(s.Site);
            r.WriteDate(0);
            r.WriteDate(state);
            r.WriteDate(a.Uid);
            Str(r, a.Nick, 32);
            r.WriteDate(a.TouX);
            r.WriteDate((byte)a.Sex);
            r.WriteDate(a.VipLevel);
            r.WriteDate(ChatLevel(a));
            r.WriteDate(s.Bot ? 1 : 0);          // player type: 1 = server bot
            r.WriteDate(a.Coins[0]);
            r.WriteDate(a.Coins[5]);
            r.WriteDate(a.Coins[3]);
            r.WriteDate(a.Coins[6]);
            r.WriteDate(a.GameWin);
            r.WriteDate(a.GameLose);
            r.WriteDate(a.Coins[7]);
            r.WriteDate(0x0100007F);
            r.WriteDate((byte)0);
            r.WriteDate((byte)s.Jiabei);
            r.WriteDate((short)a.MotoringID);
            r.WriteDate((short)a.Newhead);
            r.WriteDate((byte)a.JinYan);
            r.WriteDate((byte)0);
        }
        return r;
    }

    static void Reconnect(Conn c, ServerSeat seat)
    {
        ServerDesk d = seat.Desk;
        seat.Conn = c;
        c.Seat = seat;
        c.RoomIndex = d.Room.Index;
        MessageData r = Msg(2, 99);
        r.WriteDate(d.Room.Index);
        r.WriteDate((byte)0);
        r.WriteDate(0);
        r.WriteDate(0);
        r.WriteDate((byte)0);
        r.WriteDate(d.Room.DiJin);
        r.WriteDate((byte)0);
        r.WriteDate(seat.Site);
        r.WriteDate(d.Id);
        r.WriteDate(d.Pwd);
        c.Send(r);
        c.Send(DeskPlayers(d));
        if (d.Phase == HandPhase.Piao)
            c.Send(Stakes(d));
        else if (d.Phase == HandPhase.Play)
            c.Send(HandState(d, seat));
    }

    static MessageData Stakes(ServerDesk d)
    {
        MessageData m = Msg(4, 12);
        m.WriteDate(d.Dijin);
        m.WriteDate(0);
        m.WriteDate(d.Caifubeilv);
        m.WriteDate(0);
        return m;
    }

    // 4_60: the running hand for a returning player
    static MessageData HandState(ServerDesk d, ServerSeat me)
    {
        MessageData m = Msg(4, 60);
        m.WriteDate((byte)d.Phase);
        m.WriteDate(d.Dijin);
        m.WriteDate(0);
        m.WriteDate(d.Caifubeilv);
        foreach (ServerSeat s in d.Seats)
            m.WriteDate((byte)s.Hand.Count);
        foreach (IGrouping<byte, byte> g in me.Hand.OrderBy(x => x).GroupBy(x => x))
        {
            m.WriteDate(g.Key);
            m.WriteDate((byte)g.Count());
        }
        foreach (ServerSeat s in d.Seats)
            m.WriteDate((byte)s.Gangs.Count);
        m.WriteDate((byte)0);
        m.WriteDate((byte)(d.Tail - d.Head + 1));
        List<byte> outs = d.Seats.SelectMany(s => s.Discards).ToList();
        m.WriteDate((byte)outs.Count);
        foreach (byte t in outs)
            m.WriteDate(t);
        m.WriteDate((byte)me.Hand.Count);
        foreach (byte t in me.Hand.OrderBy(x => x))
            m.WriteDate(t);
        List<byte[]> melds = new List<byte[]>();
        foreach (ServerSeat s in d.Seats)
        {
            melds.AddRange(s.Pengs.Select(t => new byte[] { s.Site, t, (byte)PaiOper.OPER_PENG, 0 }));
            melds.AddRange(s.Gangs.Select((t, i) => new byte[] { s.Site, t, (byte)s.GangKinds[i], 0 }));
        }
        m.WriteDate((byte)melds.Count);
        foreach (byte[] x in melds)
            m.WriteDate(x);
        m.WriteDate((byte)(d.GangDraw ? 1 : 0));
        m.WriteDate(d.LastDiscard);
        m.WriteDate(d.LastSite);             // GameRun puts all discards before this seat
        m.WriteDate(d.Dijin);
        m.WriteDate((byte)0);
        foreach (ServerSeat s in d.Seats)
            m.WriteDate((byte)Math.Max(0, s.Piao));
        return m;
    }

    // ---------- the hand ----------
    static void TryStart(ServerDesk d)
    {
        if (d.Playing || !d.Seats.All(s => s.Ready))
            return;
        d.Phase = HandPhase.Wait;
        d.Gen++;
        if (HandDelayMs <= 0)
            StartHand(d);
        else
            After(d, HandDelayMs, () => StartHand(d));
    }

    static void StartHand(ServerDesk d)
    {
        d.Phase = HandPhase.Piao;
        d.Gen++;
        foreach (ServerSeat s in d.Seats)
        {
            s.Hand.Clear(); s.Discards.Clear(); s.Pengs.Clear(); s.Gangs.Clear(); s.GangKinds.Clear(); s.NoFenBu.Clear();
            s.Liang = false; s.GangFen = 0; s.Jiabei = 1; s.Drawn = 0;
            s.Piao = s.Auto ? 0 : -1;
        }
        SendDesk(d, DeskPlayers(d));
        SendDesk(d, Stakes(d));
        if (d.Seats.All(s => s.Piao >= 0))
            Deal(d);
        else
            After(d, PiaoTimeoutMs, () => { foreach (ServerSeat s in d.Seats) if (s.Piao < 0) s.Piao = 0; Deal(d); });
    }

    static void Deal(ServerDesk d)
    {
        d.Gen++;
        foreach (ServerSeat s in d.Seats)
        {
            MessageData p = Msg(4, 9);
            p.WriteDate(s.Site);
            p.WriteDate((byte)3);
            p.WriteDate((byte)s.Piao);
            SendDesk(d, p);
        }
        d.Wall = PresetWall ?? NewWall();
        PresetWall = null;
        d.Dice = new byte[] { (byte)rnd.Next(1, 7), (byte)rnd.Next(1, 7), 0, 0 };
        d.Head = 39;
        d.Tail = d.Wall.Count - 1;
        d.Phase = HandPhase.Play;
        for (int k = 0; k < 3; k++)
        {
            ServerSeat s = d.Seats[(d.Banker + k) % 3];
            s.Hand.AddRange(d.Wall.GetRange(13 * k, 13));
            if (s.Conn == null)
                continue;
            MessageData m = Msg(4, 10);
            m.WriteDate(s.Site);
            m.WriteDate(d.Banker);
            m.WriteDate(d.Dice);
            m.WriteDate((byte)0);
            m.WriteDate((byte)13);
            foreach (byte t in s.Hand.OrderBy(x => x))
                m.WriteDate(t);
            s.Conn.Send(m);
        }
        Draw(d, d.Banker, PaiOper.OPER_NULL);
    }

    // gang: OPER_NULL a tile from the head of the wall, else the gang's oper and a tile from the tail
    static void Draw(ServerDesk d, byte site, PaiOper gang)
    {
        d.Gen++;
        if (d.Head > d.Tail)
        {
            Settle(d, new List<ServerSeat>(), null);   // 荒庄
            return;
        }
        byte tile = gang != PaiOper.OPER_NULL ? d.Wall[d.Tail--] : d.Wall[d.Head++];
        ServerSeat seat = d.Seats[site];
        seat.Hand.Add(tile);
        seat.Drawn = tile;
        d.Turn = site;
        d.WaitDiscard = true;
        d.GangDraw = gang != PaiOper.OPER_NULL;
        foreach (ServerSeat s in d.Seats)
        {
            if (s.Conn == null)
                continue;
            MessageData m = Msg(4, 20);
            m.WriteDate(site);
            m.WriteDate((int)gang);
            m.WriteDate(s == seat ? tile : (byte)0);
            m.WriteDate(d.Tail - d.Head + 1);   // tiles left in the wall
            s.Conn.Send(m);
        }
        AutoStep(d);
    }

    // whatever the server plays itself now: a bot's (or an absent player's) discard or answer
    static void AutoStep(ServerDesk d)
    {
        if (d.Phase == HandPhase.Piao)
        {
            foreach (ServerSeat s in d.Seats.Where(x => x.Auto && x.Piao < 0))
                s.Piao = 0;
            if (d.Seats.All(x => x.Piao >= 0))
                Deal(d);
            return;
        }
        if (d.Phase != HandPhase.Play)
            return;
        if (d.WaitDiscard)
        {
            ServerSeat s = d.Seats[d.Turn];
            Action discard = () => Discard(d, s, s.Hand.Contains(s.Drawn) ? s.Drawn : s.Hand[s.Hand.Count - 1]);
            if (s.Bot)
                discard();
            else if (s.Conn == null)             // an absent player gets some time to come back first
                After(d, AbsentTurnMs, () => { if (s.Conn == null) discard(); });
            return;
        }
        foreach (int site in d.Pending.ToList())
            if (d.Seats[site].Auto)
                Answer(d, d.Seats[site], PaiOper.OPER_GUO);
    }

    static void Oper(ServerDesk d, ServerSeat s, PaiOper oper, byte tile, byte pai2)
    {
        MessageData m = Msg(4, 21);
        m.WriteDate(s.Site);
        m.WriteDate((byte)oper);
        m.WriteDate(tile);
        m.WriteDate(pai2);
        SendDesk(d, m);
    }

    static void Discard(ServerDesk d, ServerSeat s, byte tile)
    {
        d.Gen++;
        s.Hand.Remove(tile);
        s.Discards.Add(tile);
        d.WaitDiscard = false;
        d.LastDiscard = tile;
        d.LastSite = s.Site;
        d.DiscardAfterGang = d.GangDraw;
        d.GangDraw = false;
        d.QiangGang = false;
        Oper(d, s, PaiOper.OPER_CHUPAI, tile, 0);
        AskOthers(d, s);
    }

    // the other two seats answer the tile just shown (a discard, or a 补杠 tile they may rob)
    static void AskOthers(ServerDesk d, ServerSeat s)
    {
        d.Answers.Clear();
        d.Pending = d.Seats.Where(x => x != s).Select(x => (int)x.Site).ToList();
        After(d, AnswerTimeoutMs, () => AutoAnswerAll(d));
        AutoStep(d);
    }

    static void AutoAnswerAll(ServerDesk d)
    {
        foreach (int site in d.Pending.ToList())
            Answer(d, d.Seats[site], PaiOper.OPER_GUO);
    }

    // an answer to the last discard; an impossible claim counts as 过
    static void Answer(ServerDesk d, ServerSeat s, PaiOper oper)
    {
        if (!d.Pending.Contains(s.Site))
            return;
        byte t = d.LastDiscard;
        int n = s.Hand.Count(x => x == t);
        if ((oper == PaiOper.OPER_HU && !CanHu(s.Hand.Concat(new[] { t }).ToList()))
            || (oper != PaiOper.OPER_HU && d.QiangGang)
            || (oper == PaiOper.OPER_PENG && n < 2) || (oper == PaiOper.OPER_MGANG && n < 3)
            || (oper != PaiOper.OPER_HU && oper != PaiOper.OPER_PENG && oper != PaiOper.OPER_MGANG))
            oper = PaiOper.OPER_GUO;
        d.Pending.Remove(s.Site);
        d.Answers[s.Site] = oper;
        if (d.Pending.Count == 0)
            Resolve(d);
    }

    // hu > gang > peng; several hu allowed
    static void Resolve(ServerDesk d)
    {
        d.Gen++;
        ServerSeat from = d.Seats[d.LastSite];
        byte t = d.LastDiscard;
        List<ServerSeat> order = new List<ServerSeat> { d.Seats[(d.LastSite + 1) % 3], d.Seats[(d.LastSite + 2) % 3] };
        List<ServerSeat> hu = order.Where(s => d.Answers[s.Site] == PaiOper.OPER_HU).ToList();
        if (hu.Count > 0)
        {
            if (d.QiangGang)
            {
                // the robbed 补杠 goes back to a peng and its points are undone
                int i = from.Gangs.LastIndexOf(t);
                from.Gangs.RemoveAt(i);
                from.GangKinds.RemoveAt(i);
                from.Pengs.Add(t);
                foreach (ServerSeat x in d.Seats)
                    x.GangFen -= d.LastGangFen[x.Site];
            }
            foreach (ServerSeat s in hu)
                s.Hand.Add(t);
            Settle(d, hu, from);
            return;
        }
        if (d.QiangGang)
        {
            Draw(d, from.Site, PaiOper.OPER_BGANG);
            return;
        }
        ServerSeat gang = order.FirstOrDefault(s => d.Answers[s.Site] == PaiOper.OPER_MGANG);
        ServerSeat peng = order.FirstOrDefault(s => d.Answers[s.Site] == PaiOper.OPER_PENG);
        if (gang != null)
        {
            from.Discards.RemoveAt(from.Discards.Count - 1);
            gang.Hand.RemoveAll(x => x == t);
            AddGang(d, gang, t, PaiOper.OPER_MGANG, from);
            Draw(d, gang.Site, PaiOper.OPER_MGANG);
        }
        else if (peng != null)
        {
            from.Discards.RemoveAt(from.Discards.Count - 1);
            if (peng.Hand.Count(x => x == t) == 3)
                peng.NoFenBu.Add(t);
            peng.Hand.Remove(t);
            peng.Hand.Remove(t);
            peng.Pengs.Add(t);
            Oper(d, peng, PaiOper.OPER_PENG, t, 0);
            d.Turn = peng.Site;
            d.WaitDiscard = true;
            peng.Drawn = 0;
            AutoStep(d);
        }
        else
            Draw(d, (byte)((d.LastSite + 1) % 3), PaiOper.OPER_NULL);
    }

    // gang points: 明杠 the discarder pays 2 stakes; 暗杠 each other seat 2; 补杠 each other seat 1 (none if the
    // peng was made while holding the 4th tile). pai2 of the 4_21 = gangbei: high nibble payer site
    // (5 = both others), low nibble 0 (uiUserinfo.ShowGangfen shows 2 stakes for 明/暗杠, 1 for 补杠, times 2^nibble); 0xFF no points.
    static void AddGang(ServerDesk d, ServerSeat s, byte t, PaiOper kind, ServerSeat from)
    {
        s.Gangs.Add(t);
        s.GangKinds.Add(kind);
        bool fen = !(kind == PaiOper.OPER_BGANG && s.NoFenBu.Contains(t));
        int bei = kind == PaiOper.OPER_BGANG ? 0 : 1;
        long pay = fen ? d.Dijin * (1L << bei) : 0;
        d.LastGangFen = new long[3];
        foreach (ServerSeat x in d.Seats.Where(x => x != s && (from == null || x == from)))
        {
            d.LastGangFen[x.Site] -= pay;
            d.LastGangFen[s.Site] += pay;
        }
        foreach (ServerSeat x in d.Seats)
            x.GangFen += d.LastGangFen[x.Site];
        Oper(d, s, kind, t, fen ? (byte)(((from == null ? 5 : from.Site) << 4)) : (byte)0xFF);
    }

    static void Table(Conn c, MessageData m)
    {
        ServerSeat s = c.Seat;
        if (s == null)
            return;
        ServerDesk d = s.Desk;
        switch (m.MessageSCmd)
        {
            case 1:
                {
                    byte opt = m.ReadByte();
                    if (d.Playing)
                        return;
                    s.Ready = opt == 20;
                    d.Gen++;                     // a start already on its way waits for the new ready
                    SendDesk(d, ReadyMsg(s, opt));
                    TryStart(d);
                }
                break;
            case 9:
                m.ReadByte();
                m.ReadByte();
                if (d.Phase == HandPhase.Piao && s.Piao < 0)
                {
                    s.Piao = Math.Min(3, Math.Max(0, m.ReadByte() - 1));
                    if (d.Seats.All(x => x.Piao >= 0))
                        Deal(d);
                }
                break;
            case 13:
                {
                    byte bh = m.ReadByte();
                    m.ReadByte();
                    int n = m.ReadByte();
                    byte[] tiles = new byte[n];
                    m.ReadDate(ref tiles);
                    byte annum = m.ReadByte();
                    if (d.Phase != HandPhase.Play || s.Liang || !d.WaitDiscard || d.Turn != s.Site)
                        return;
                    s.Liang = true;
                    MessageData r = Msg(4, 13);
                    r.WriteDate(bh);
                    r.WriteDate(s.Site);
                    r.WriteDate((byte)n);
                    r.WriteDate(tiles);
                    r.WriteDate(annum);
                    SendDesk(d, r);
                }
                break;
            case 21:
                {
                    m.ReadByte();
                    PaiOper oper = (PaiOper)m.ReadByte();
                    byte tile = m.ReadByte();
                    if (d.Phase != HandPhase.Play)
                        return;
                    if (!d.WaitDiscard)
                        Answer(d, s, oper);
                    else if (d.Turn == s.Site)
                        OwnTurn(d, s, oper, tile);
                }
                break;
            case 22:
                {
                    // may I hu: the tile and the coins at stake (min, max, base)
                    bool mine = d.WaitDiscard && d.Turn == s.Site;
                    long max = d.Seats.Where(x => x != s).Min(x => x.Acc.Coins[0]);
                    MessageData r = Msg(4, 22);
                    r.WriteDate(s.Site);
                    r.WriteDate(mine ? s.Drawn : d.LastDiscard);
                    r.WriteDate((long)d.Dijin);
                    r.WriteDate(max);
                    r.WriteDate((long)d.Dijin);
                    c.Send(r);
                }
                break;
        }
    }

    static void OwnTurn(ServerDesk d, ServerSeat s, PaiOper oper, byte tile)
    {
        if (oper == PaiOper.OPER_CHUPAI && s.Hand.Contains(tile))
            Discard(d, s, tile);
        else if (oper == PaiOper.OPER_AGANG && s.Hand.Count(x => x == tile) == 4)
        {
            s.Hand.RemoveAll(x => x == tile);
            AddGang(d, s, tile, PaiOper.OPER_AGANG, null);
            Draw(d, s.Site, PaiOper.OPER_AGANG);
        }
        else if (oper == PaiOper.OPER_BGANG && s.Pengs.Contains(tile) && s.Hand.Contains(tile))
        {
            s.Pengs.Remove(tile);
            s.Hand.Remove(tile);
            AddGang(d, s, tile, PaiOper.OPER_BGANG, null);
            d.WaitDiscard = false;               // the others may rob it (抢杠)
            d.QiangGang = true;
            d.LastDiscard = tile;
            d.LastSite = s.Site;
            AskOthers(d, s);
        }
        else if (oper == PaiOper.OPER_HU && CanHu(s.Hand))
            Settle(d, new List<ServerSeat> { s }, null);
    }

    // ---------- hu and settlement ----------
    static bool CanHu(List<byte> hand)
    {
        return MJHelper.IsHu(hand);
    }

    // multipliers of the hutype bits, as SuanfenRet.Sethutype shows them (杠开/抢杠/杠上炮 ×2 here: hutype2 is 0)
    static readonly long[] FanBits0 = { 0x02, 4, 0x04, 2, 0x08, 4, 0x100, 8, 0x200, 8, 0x400, 16, 0x800, 16 };
    static readonly long[] FanBits1 = { 0x01, 4, 0x100, 2, 0x2000, 4, 0x4000, 6, 0x20000, 12, 0x40000, 8, 0x80000, 2, 0x100000, 4,
        0x200000, 4, 0x400000, 2, 0x800000, 2, 0x4000000, 2, 0x8000000, 2, 0x10000000, 2 };

    // the winner's hutype bits: the hand's shape from MJHelper.HuFlags, the situation added here; returns the fan
    static int HuType(ServerDesk d, ServerSeat s, ServerSeat from, out long h0, out long h1)
    {
        MJHelper.HuFlags(s.Hand, s.Pengs, s.Gangs, from != null ? d.LastDiscard : s.Drawn, out h0, out h1);
        h0 |= 0x8000;                                                   // 赢
        h1 |= from != null ? 0x20000000L : 0x40000000L;                 // 点炮 / 自摸
        if (from == null && d.GangDraw) h1 |= 0x10000000;               // 杠开
        if (from != null && d.QiangGang) h1 |= 0x4000000;               // 抢杠
        else if (from != null && d.DiscardAfterGang) h1 |= 0x80000;     // 杠上炮
        if (d.Head > d.Tail) h1 |= from == null ? 0x8000000L : 0x100L;  // 海底捞 / 海底炮
        if (s.Liang) h1 |= 0x1000;                                      // 亮倒
        int fan = 1;
        for (int i = 0; i < FanBits0.Length; i += 2)
            if ((h0 & FanBits0[i]) != 0) fan *= (int)FanBits0[i + 1];
        for (int i = 0; i < FanBits1.Length; i += 2)
            if ((h1 & FanBits1[i]) != 0) fan *= (int)FanBits1[i + 1];
        return fan;
    }

    // 4_48 is read with the banner's own table (GameHuRet), not 4_50's: 碰碰胡 0x04, 七对 0x80, 赢 0x8000 (shown as
    // 屁胡 or 清一色: only for such hands); hutype1 清一色 0x01, 龙七对 0x200000, 双龙 0x100000, one way of winning:
    // 杠开 0x10000000, 杠上炮 0x2000, 抢杠 0x4000000, else 自摸/点炮. The banner has no name for 卡五星, 四归一, 三元, 手抓一.
    static void BannerBits(long h0, long h1, out long b0, out long b1)
    {
        b0 = (h0 & 0x04) | ((h0 & 0xE02) != 0 ? 0x80 : 0) | ((h0 & 0xFFE) == 0 && (h1 & 0xF00000) == 0 ? 0x8000 : 0);
        b1 = (h1 & 0x01) | ((h0 & 0x200) != 0 ? 0x200000 : 0) | ((h0 & 0x400) != 0 ? 0x100000 : 0)
            | ((h1 & 0x10000000) != 0 ? 0x10000000 : (h1 & 0x80000) != 0 ? 0x2000 : (h1 & 0x4000000) != 0 ? 0x4000000 : h1 & 0x60000000);
    }

    // winners empty: 荒庄. from null: 自摸 (both others pay), else the discarder pays each winner.
    static void Settle(ServerDesk d, List<ServerSeat> winners, ServerSeat from)
    {
        d.Gen++;
        d.Phase = HandPhase.Over;
        long[] h0 = new long[3], h1 = new long[3], hupai = new long[3], piaoFen = new long[3], delta = new long[3];
        int[] fans = new int[3];
        foreach (ServerSeat w in winners)
        {
            long a0, a1;
            int fan = fans[w.Site] = Math.Min(HuType(d, w, from, out a0, out a1), d.FengDing);
            h0[w.Site] = a0;
            h1[w.Site] = a1;
            foreach (ServerSeat l in d.Seats.Where(x => x != w && !winners.Contains(x) && (from == null || x == from)))
            {
                long pay = (long)d.Dijin * d.Caifubeilv * fan * w.Jiabei;
                long piao = (long)d.Dijin * (w.Piao + l.Piao);
                hupai[w.Site] += pay; hupai[l.Site] -= pay;
                piaoFen[w.Site] += piao; piaoFen[l.Site] -= piao;
            }
        }
        if (winners.Count == 0)
            foreach (ServerSeat s in d.Seats)
                h0[s.Site] = 0x4000;
        long shortfall = 0;
        foreach (ServerSeat s in d.Seats)
        {
            delta[s.Site] = hupai[s.Site] + piaoFen[s.Site] + s.GangFen;
            if (delta[s.Site] < -s.Acc.Coins[0])
            {
                shortfall += -s.Acc.Coins[0] - delta[s.Site];   // nobody pays more than they have,
                delta[s.Site] = -s.Acc.Coins[0];
            }
        }
        foreach (ServerSeat s in d.Seats.OrderByDescending(x => delta[x.Site]))
        {
            long cut = Math.Min(shortfall, Math.Max(0, delta[s.Site]));   // and nobody gets what was not paid
            delta[s.Site] -= cut;
            shortfall -= cut;
        }
        foreach (ServerSeat w in winners)
            Oper(d, w, PaiOper.OPER_HU, from != null ? d.LastDiscard : w.Drawn, 0);
        foreach (ServerSeat w in winners.Where(w => w.Conn != null))
        {
            MessageData b = Msg(4, 48);
            b.WriteDate(w.Site);
            b.WriteDate(d.Dijin);
            b.WriteDate(d.Caifubeilv);
            b.WriteDate(0);
            b.WriteDate((byte)w.Piao);
            b.WriteDate((byte)1);
            b.WriteDate((byte)1);
            long b0, b1;
            BannerBits(h0[w.Site], h1[w.Site], out b0, out b1);
            b.WriteDate(b0);
            b.WriteDate(b1);
            b.WriteDate(0L);
            b.WriteDate(fans[w.Site]);
            List<ServerSeat> losers = d.Seats.Where(x => x != w && !winners.Contains(x) && (from == null || x == from)).ToList();
            b.WriteDate((byte)losers.Count);
            foreach (ServerSeat l in losers)
                b.WriteDate(l.Site);
            w.Conn.Send(b);
        }
        SendDesk(d, Reveal(d));
        MessageData r = Msg(4, 50);
        r.WriteDate((byte)(winners.Count == 0 ? 2 : 1));
        r.WriteDate((byte)(winners.Count > 0 ? 1 : 0));
        r.WriteDate(d.Dijin);
        r.WriteDate(d.Caifubeilv);
        r.WriteDate(0);
        r.WriteDate(d.FengDing);
        r.WriteDate(0);
        r.WriteDate((byte)Math.Max(0, d.Tail - d.Head + 1));
        r.WriteDate((byte)0);
        r.WriteDate((byte)(d.Seats.Any(s => s.Liang) ? 1 : 0));
        r.WriteDate((byte)3);
        foreach (ServerSeat s in d.Seats)
        {
            int i = s.Site;
            s.Acc.Coins[0] += delta[i];
            if (winners.Count > 0)
            {
                if (winners.Contains(s)) { s.Acc.GameWin++; } else { s.Acc.GameLose++; }
                if (delta[i] > 0) s.Acc.WinNum += delta[i]; else s.Acc.LoseNum -= delta[i];
            }
            r.WriteDate(s.Site);
            r.WriteDate((byte)s.Piao);
            r.WriteDate(piaoFen[i]);
            r.WriteDate(s.GangFen);
            r.WriteDate(hupai[i]);
            r.WriteDate((byte)0);
            r.WriteDate(h0[i]);
            r.WriteDate(h1[i]);
            r.WriteDate(0L);
            r.WriteDate((byte)(s.Liang ? 1 : 0));
            r.WriteDate(delta[i]);
            r.WriteDate(s.Acc.Coins[0]);
            r.WriteDate((byte)10);
            r.WriteDate(from != null ? from.Site : (byte)4);
            r.WriteDate((byte)0);
            List<IGrouping<byte, byte>> groups = s.Hand.OrderBy(x => x).GroupBy(x => x).ToList();
            r.WriteDate((byte)groups.Count);
            foreach (IGrouping<byte, byte> g in groups)
            {
                r.WriteDate(g.Key);
                r.WriteDate((byte)g.Count());
                r.WriteDate((byte)0);
                r.WriteDate((byte)0);
            }
            r.WriteDate((byte)0);
        }
        SendDesk(d, r);
        MessageData over = Msg(4, 100);
        over.WriteDate((byte)2);
        SendDesk(d, over);
        if (winners.Count > 0)
            d.Banker = winners[0].Site;
        foreach (ServerSeat s in d.Seats)
        {
            s.Ready = s.Bot;
            s.Acc.JinYan = 0;                    // 禁言卡 lasts one hand
            if (!s.Bot && s.Conn != null)
                s.Conn.Send(PlayerData(s.Acc, 1, s));
        }
        foreach (ServerSeat s in d.Seats.Where(x => !x.Bot && x.Conn == null).ToList())
            FreeSeat(s);
        if (Desks.Contains(d))
            SendDesk(d, DeskPlayers(d));
    }

    // 4_49: melds, the rest of the wall, every hand
    static MessageData Reveal(ServerDesk d)
    {
        MessageData m = Msg(4, 49);
        m.WriteDate((byte)3);
        foreach (ServerSeat s in d.Seats)
        {
            m.WriteDate(s.Site);
            m.WriteDate((byte)(s.Pengs.Count * 3));
            foreach (byte t in s.Pengs)
            {
                m.WriteDate(t);
                m.WriteDate((byte)3);
            }
        }
        int left = Math.Max(0, d.Tail - d.Head + 1);
        m.WriteDate((byte)left);
        for (int i = 0; i < left; i++)
            m.WriteDate(d.Wall[d.Head + i]);
        m.WriteDate((byte)3);
        foreach (ServerSeat s in d.Seats)
        {
            m.WriteDate(s.Site);
            m.WriteDate((byte)(s.Gangs.Count * 4));
            foreach (byte t in s.Gangs)
                for (int k = 0; k < 4; k++)
                    m.WriteDate(t);
            m.WriteDate((byte)s.Hand.Count);
            foreach (byte t in s.Hand.OrderBy(x => x))
                m.WriteDate(t);
            m.WriteDate((byte)0);
        }
        return m;
    }
}
