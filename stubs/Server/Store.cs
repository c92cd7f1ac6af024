// Stand-in for the game's account database (the real servers' storage): accounts kept in memory,
// shared by the stand-in game server (GameServer*.cs) and the stand-in web server (WebServer*.cs).
// Reset on every StandInServers.Start. Accounts made at start (password "123456" for each):
//   test1 (uid 10001), test2 (uid 10002), test3 (uid 10003): 50000 coins, 20 diamonds, a few items and a car each.
using System;
using System.Collections.Generic;

public class UserAccount
{
    public string Userid;          // 账号, lower-case (the client lower-cases it)
    public string PwdMd5;          // MessageData.PwdMd5(plain password), as the client sends it
    public string Nick;
    public int Uid;
    public int Sp;
    public int TouX;               // head number
    public int Sex = 1;            // 1 male, 2 female (the client's Player.Usex)
    public long[] Coins = new long[8];   // 0 silver coins, 1 diamonds, 3 charm (魅力), 5 tickets, 6 VIP coin, 7 ladou
    public string Autograph = string.Empty;
    public int VipLevel;
    public int Newhead;            // uploaded head index (0 = none); the client names it uid_index
    public Dictionary<int, int> Bag = new Dictionary<int, int>();       // itemId → count
    public Dictionary<int, int> Received = new Dictionary<int, int>();  // gifts received: itemId → count
    public int MotoringID;         // car item in use (0 none)
    public int MotoringTime;
    public Dictionary<int, int> Tasks = new Dictionary<int, int>();     // taskId → state (0 open, 1 done, 2 prize taken)
    public List<int> Friends = new List<int>();
    public int GameWin, GameLose;
    public long WinNum, LoseNum;
    public int LoginDays = 1;
    public int DiBaoTimes;         // bankruptcy aid taken today
    public int JinYan;             // muted (禁言) by an item
    public string PhoneNum = "0";
}

public static class Store
{
    public static readonly object Lock = new object();
    public static List<UserAccount> Accounts = new List<UserAccount>();
    public static int NextUid = 10001;

    public static void Reset()
    {
        lock (Lock)
        {
            Accounts = new List<UserAccount>();
            NextUid = 10001;
            for (int i = 1; i <= 3; i++)
            {
                UserAccount a = Create("test" + i, MessageData.PwdMd5("123456"), "玩家" + i);
                a.Coins[0] = 50000;
                a.Coins[1] = 20;
                a.TouX = i;
                a.Bag[1] = 3;   // 小喇叭
                a.Bag[3] = 5;   // 加倍卡
                a.Bag[5] = 2;   // 鲜花
                a.Bag[6] = 2;   // 鸡蛋
                a.Bag[101] = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 30 * 86400;   // 红色跑车 (a car's count is its expiry time)
            }
        }
    }

    public static UserAccount ByUserid(string userid)
    {
        lock (Lock)
            return Accounts.Find(a => string.Equals(a.Userid, userid, StringComparison.OrdinalIgnoreCase));
    }

    public static UserAccount ByUid(int uid)
    {
        lock (Lock)
            return Accounts.Find(a => a.Uid == uid);
    }

    public static UserAccount Create(string userid, string pwdMd5, string nick)
    {
        lock (Lock)
        {
            UserAccount a = new UserAccount();
            a.Userid = userid.ToLower();
            a.PwdMd5 = pwdMd5;
            a.Nick = string.IsNullOrEmpty(nick) ? userid : nick;
            a.Uid = NextUid++;
            Accounts.Add(a);
            return a;
        }
    }
}
