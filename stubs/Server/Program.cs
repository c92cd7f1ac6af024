// Stand-in for the game's servers (login + game server over TCP, web server over HTTP), all on 127.0.0.1.
// Run as a console program, or started in-process by the tests through StandInServers.Start/Stop.
using System;
using System.Threading;

public static class StandInServers
{
    public static int LoginPort, GamePort, WebPort;

    public static void Start(int loginPort = 4002, int gamePort = 4003, int webPort = 8800)
    {
        LoginPort = loginPort;
        GamePort = gamePort;
        WebPort = webPort;
        Store.Reset();
        GameServer.Start(loginPort, gamePort);
        WebServer.Start(webPort);
    }

    public static void Stop()
    {
        GameServer.Stop();
        WebServer.Stop();
    }

    // 测试用: 踢下线 (1_2), 客户端 delaySeconds 秒后重新登录
    public static void Kick(int uid, int delaySeconds)
    {
        GameServer.Kick(uid, delaySeconds);
    }

    // args (optional): loginPort gamePort webPort
    public static void Main(string[] args)
    {
        if (args.Length == 3)
            Start(int.Parse(args[0]), int.Parse(args[1]), int.Parse(args[2]));
        else
            Start();
        Console.WriteLine("login server 127.0.0.1:" + LoginPort + ", game server 127.0.0.1:" + GamePort + ", web server http://127.0.0.1:" + WebPort + "/");
        foreach (UserAccount a in Store.Accounts)
            Console.WriteLine("account " + a.Userid + " / 123456  uid " + a.Uid + "  nick " + a.Nick + "  coins " + a.Coins[0]);
        Console.WriteLine("Enter or Ctrl-C to stop");
        ManualResetEvent quit = new ManualResetEvent(false);
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
        new Thread(() => { Console.ReadLine(); quit.Set(); }) { IsBackground = true }.Start();
        quit.WaitOne();
        Stop();
    }
}
