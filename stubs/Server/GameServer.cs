// Stand-in for the game's login server and game server (TCP, 127.0.0.1): the framing is the client's own
// MessageData (20-byte header + body ≤ 1024). One thread per connection; all state under Store.Lock.
// This file: sockets, framing, login (1_x), keep-alive (100_1). Lobby (2_x, 3_x): GameServerLobby.cs.
// The hand (4_x): GameServerTable.cs.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class Conn
{
    public Socket Sock;
    public bool IsGame;            // false: login server connection
    public UserAccount Acc;            // after 1_1 / 2_1
    public int RoomIndex;          // room entered (0 none)
    public ServerSeat Seat;        // seat at a desk (null none)

    public void Send(MessageData m)
    {
        m.EncryptMsg(m);
        byte[] buf = new byte[MessageData.MessageHeadSize + m.MessageSize];
        m.MessageHead2Byte(buf);
        Array.Copy(m.MessageValue, 0, buf, MessageData.MessageHeadSize, m.MessageSize);
        try
        {
            lock (this)
                Sock.Send(buf);
        }
        catch (Exception) { }     // the peer went away: its reader thread cleans up
    }
}

public static partial class GameServer
{
    static TcpListener loginListener, gameListener;
    public static List<Conn> Conns = new List<Conn>();
    static Random rnd = new Random();

    public static void Start(int loginPort, int gamePort)
    {
        lock (Store.Lock)
        {
            Conns = new List<Conn>();
            InitLobby();
        }
        loginListener = Listen(loginPort, false);
        gameListener = Listen(gamePort, true);
    }

    public static void Stop()
    {
        loginListener.Stop();
        gameListener.Stop();
        lock (Store.Lock)
        {
            StopTimers();
            Desks.Clear();
            foreach (Conn c in Conns)
            {
                c.Seat = null;
                c.Sock.Close();
            }
            Conns.Clear();
        }
    }

    public static void Kick(int uid, int delaySeconds)
    {
        lock (Store.Lock)
        {
            Conn c = Conns.Find(x => x.IsGame && x.Acc != null && x.Acc.Uid == uid);
            MessageData m = Msg(1, 2);
            m.WriteDate((short)0);
            m.WriteDate((byte)delaySeconds);
            c.Send(m);                           // the client closes the socket itself and logs in again
        }
    }

    static TcpListener Listen(int port, bool isGame)
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, port);
        l.Start();
        Thread t = new Thread(() =>
        {
            try
            {
                while (true)
                {
                    Socket s = l.AcceptSocket();
                    s.NoDelay = true;
                    Conn c = new Conn { Sock = s, IsGame = isGame };
                    lock (Store.Lock)
                        Conns.Add(c);
                    new Thread(() => ReadLoop(c)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }   // listener stopped
            catch (ObjectDisposedException) { }
        });
        t.IsBackground = true;
        t.Start();
        return l;
    }

    static bool ReadAll(Socket s, byte[] buf, int len)
    {
        int got = 0;
        while (got < len)
        {
            int n = s.Receive(buf, got, len - got, SocketFlags.None);
            if (n <= 0)
                return false;
            got += n;
        }
        return true;
    }

    static void ReadLoop(Conn c)
    {
        byte[] head = new byte[MessageData.MessageHeadSize];
        try
        {
            while (ReadAll(c.Sock, head, head.Length))
            {
                MessageData m = new MessageData();
                if (!m.byte2MessageHead(head))
                    break;
                m.MessageValue = new byte[m.MessageSize];
                if (!ReadAll(c.Sock, m.MessageValue, m.MessageSize))
                    break;
                lock (Store.Lock)
                    Dispatch(c, m);
            }
        }
        catch (SocketException) { }
        catch (ObjectDisposedException) { }
        catch (Exception e)
        {
            Console.WriteLine("[game server] " + e);
        }
        c.Sock.Close();
        lock (Store.Lock)
        {
            Conns.Remove(c);
            OnClosed(c);
        }
    }

    static void Dispatch(Conn c, MessageData m)
    {
        int id = m.MessageCmd * 1000 + m.MessageSCmd;
        if (id == 1001) { Login_1_1(c, m); return; }
        if (id == 100001) { KeepAlive(c, m); return; }
        if (id == 2001) { Login_2_1(c, m); return; }
        if (c.Acc == null || !c.IsGame)
            return;
        if (m.MessageCmd == 4)
            Table(c, m);
        else
            Lobby(c, id, m);
    }

    // ---------- message helpers ----------
    public static MessageData Msg(int cmd, int scmd)
    {
        MessageData m = new MessageData();
        m.InitMessageHead((ushort)cmd, (ushort)scmd, 0, 0);
        return m;
    }

    // fixed-width UTF-8 string, NUL padded, cut to len bytes
    public static void Str(MessageData m, string s, int len)
    {
        byte[] b = Encoding.UTF8.GetBytes(s ?? string.Empty);
        Array.Copy(b, 0, m.MessageValue, m.MessageSize, Math.Min(b.Length, len));
        m.MessageSize = (ushort)(m.MessageSize + len);
    }

    // the rest of the body as UTF-8 (no terminating NUL)
    public static void Text(MessageData m, string s)
    {
        byte[] b = Encoding.UTF8.GetBytes(s ?? string.Empty);
        int n = Math.Min(b.Length, m.MessageValue.Length - m.MessageSize);
        Array.Copy(b, 0, m.MessageValue, m.MessageSize, n);
        m.MessageSize = (ushort)(m.MessageSize + n);
    }

    public static string ReadStr(MessageData m, int len)
    {
        return m.ReadUTf8String(len).TrimEnd('\0');
    }

    public static int Now()
    {
        return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    // ---------- 1_1 login server ----------
    static void Login_1_1(Conn c, MessageData m)
    {
        string userid = ReadStr(m, 32);
        string pwd = ReadStr(m, 32);
        int sp = m.ReadInt16();
        ReadStr(m, 32);                              // nick (the account's own is sent back)
        m.ReadByte();                                // platform
        int gameId = m.ReadInt32();
        UserAccount a = Store.ByUserid(userid);
        MessageData r = Msg(1, 1);
        if (a == null || a.PwdMd5 != pwd)
        {
            r.WriteDate((byte)3);
            Text(r, a == null ? "账号不存在" : "密码错误");
            c.Send(r);
            return;
        }
        a.Sp = sp;
        r.WriteDate((byte)1);
        r.WriteDate(gameId);
        r.WriteDate(rnd.Next(1, int.MaxValue));      // token
        Str(r, a.Nick, 32);
        r.WriteDate(a.Uid);
        for (int i = 0; i < 7; i++)
            r.WriteDate(a.Coins[i]);
        r.WriteDate((byte)a.TouX);
        r.WriteDate((byte)a.Sex);
        r.WriteDate(0);                              // playerType
        r.WriteDate(a.WinNum);
        r.WriteDate(a.LoseNum);
        r.WriteDate(0x0100007F);                     // last login ip 127.0.0.1
        r.WriteDate(Now());
        r.WriteDate(0);
        r.WriteDate(0x0100007F);                     // game server ip 127.0.0.1 (octets a,b,c,d = bytes 0..3)
        r.WriteDate(0x0100007F);
        r.WriteDate(((IPEndPoint)gameListener.LocalEndpoint).Port);
        r.WriteDate(Now());
        r.WriteDate((byte)0);                        // hidden flags
        r.WriteDate(a.LoginDays);
        r.WriteDate((byte)a.Sp);
        r.WriteDate(0);                              // MinSaveMoney
        r.WriteDate((byte)0);                        // bank password set
        r.WriteDate(a.VipLevel);
        r.WriteDate((byte)(a.VipLevel > 0 ? 1 : 0)); // VIP prize count
        r.WriteDate((byte)0);
        r.WriteDate(0);
        r.WriteDate((short)a.Newhead);
        Str(r, a.Autograph, 120);
        c.Acc = a;
        c.Send(r);
    }

    // ---------- 2_1 game server ----------
    static void Login_2_1(Conn c, MessageData m)
    {
        m.ReadInt32();
        m.ReadInt32();
        UserAccount a = Store.ByUserid(ReadStr(m, 32));
        string pwd = ReadStr(m, 32);
        MessageData r = Msg(2, 1);
        if (a == null || a.PwdMd5 != pwd)
        {
            r.WriteDate((byte)0);
            c.Send(r);
            return;
        }
        // logged in elsewhere: the old connection is told (2_2) and dropped
        Conn old = Conns.Find(x => x != c && x.IsGame && x.Acc == a);
        if (old != null)
        {
            old.Send(Msg(2, 2));
            old.Acc = null;
            c.Seat = old.Seat;
            c.RoomIndex = old.RoomIndex;
            old.Seat = null;                     // the old client closes on 2_2
        }
        c.Acc = a;
        ServerSeat seat = c.Seat ?? FindSeat(a);
        r.WriteDate((byte)1);
        r.WriteDate(rnd.Next(1, int.MaxValue));
        Str(r, a.Nick, 32);
        r.WriteDate(a.Uid);
        r.WriteDate(a.TouX);
        r.WriteDate((byte)a.Sex);
        for (int i = 0; i < 7; i++)
            r.WriteDate(a.Coins[i]);
        r.WriteDate(a.WinNum);
        r.WriteDate(a.LoseNum);
        r.WriteDate(0L);
        r.WriteDate(0L);
        r.WriteDate(a.GameWin);
        r.WriteDate(a.GameLose);
        r.WriteDate(0);
        r.WriteDate(ChatLevel(a));
        r.WriteDate(0);
        r.WriteDate((byte)(seat != null ? seat.Site : 0));
        r.WriteDate(seat != null ? seat.Desk.Id : 0);
        r.WriteDate(seat != null ? seat.Desk.Room.Index : 0);
        r.WriteDate((byte)1);                        // not full
        c.Send(r);
        if (seat != null)
            Reconnect(c, seat);
    }

    static void KeepAlive(Conn c, MessageData m)
    {
        MessageData r = Msg(100, 1);
        r.WriteDate((int)m.ReadUInt16());
        r.WriteDate(Now());
        c.Send(r);
    }

    public static int ChatLevel(UserAccount a)
    {
        return 1 + a.GameWin / 10;
    }
}
