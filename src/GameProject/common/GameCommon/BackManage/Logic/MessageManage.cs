/*
 * Keeps one active client socket that the main thread and, during async connects, the socket IO
 * thread both touch; a lock guards the swaps. The uid and token set after login go into every
 * outgoing header through InitMessageHead. SendMessage refuses when not connected, and pre_Decode,
 * run on the main thread, drains received messages into event_MessageArrivaled. Connecting tries
 * the primary addresses and then the backups, either synchronously or through a chain of async
 * callbacks. CloseSocket and Clear tear the connection down.
 */
using System.Collections.Generic;

/// <summary>
/// 管理与服务器的 socket：连接（登陆服 index 1，游戏服 index 2）、消息头里的 uid 和 token、收发、关闭
/// </summary>
public static class MessageManage
{
    public static event Event_MessageArrivaled event_MessageArrivaled;
    public static event Event_Socket_Close event_Socket_Close;

    static clientSocket mSocket;
    static readonly object mLock = new object();   // mSocket 在主线程和 IO 线程(异步连接换地址)都会改
    static int mUid;
    static int mToken;

    public static clientSocket Socket { get { return mSocket; } }

    public static bool IsConnected { get { return mSocket != null && mSocket.Connected; } }

    public static void SetMessageUid(int uid) { mUid = uid; }

    public static void SetMessageToken(int token) { mToken = token; }

    public static void InitMessageHead(MessageData msg, ushort cmd, ushort scmd)
    {
        msg.InitMessageHead(cmd, scmd, mUid, mToken);
    }

    public static int SendMessage(MessageData msg)
    {
        // Returns -1 without sending when no socket is connected, and 0 once the message is handed
        // to the socket.
        if (!IsConnected)
        {
            return -1;
        }
        mSocket.SendMessage(msg);
        return 0;
    }

    /// <summary>
    /// 主线程里取出收到的完整消息并分发
    /// </summary>
    public static void pre_Decode()
    {
        MessageData msg;
        // Drains every complete message on each call; if a handler closes the socket, the loop
        // stops at the next check.
        while (IsConnected && (msg = mSocket.pre_Decode()) != null)
        {
            if (event_MessageArrivaled != null)
            {
                event_MessageArrivaled(msg);
            }
        }
    }

    public static void SetNewConnect(string ip, int port, int index)
    {
        mSocket = new clientSocket(ip, port, index);
    }

    public static bool ConnectServer()
    {
        // SetNewConnect must run first, because mSocket is used directly.
        mSocket.SockConnect();
        return mSocket.Connected;
    }

    /// <summary>
    /// 同步连接：依次试主地址和备用地址
    /// </summary>
    public static bool connectLoginServer(string[] ips, string[] ipsBak, int port)
    {
        foreach (string ip in AllIP(ips, ipsBak))
        {
            SetNewConnect(ip, port, 1);
            if (ConnectServer())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 异步连接：依次试主地址和备用地址，结果在 IO 线程回调 cb
    /// </summary>
    public static void AsyncConnectLoginServer(string[] ips, string[] ipsBak, int port, int socketIndex, clientSocket.CallBack_Socket_ConnectResult cb)
    {
        AsyncConnect(AllIP(ips, ipsBak), 0, port, socketIndex, cb);
    }

    static void AsyncConnect(List<string> ips, int i, int port, int socketIndex, clientSocket.CallBack_Socket_ConnectResult cb)
    {
        clientSocket socket = new clientSocket(ips[i], port, socketIndex);
        lock (mLock) mSocket = socket;
        socket.ConnectFinish += delegate (clientSocket s, bool connected)
        {
            lock (mLock)
            {
                // Moves on to the next address only if this attempt failed, another address
                // remains and this socket is still current; otherwise cb gets the result on the IO
                // thread.
                if (!connected && i + 1 < ips.Count && mSocket == s)    // 已被关闭(或另开了连接)就不再连下一个地址
                {
                    AsyncConnect(ips, i + 1, port, socketIndex, cb);
                }
                else
                {
                    cb(s, connected);
                }
            }
        };
        socket.SockAsyncConnect();
    }

    static List<string> AllIP(string[] ips, string[] ipsBak)
    {
        // Primary addresses come first, then the backups. ipsBak may be null but ips may not, and
        // the async path needs at least one address.
        List<string> list = new List<string>(ips);
        if (ipsBak != null)
        {
            list.AddRange(ipsBak);
        }
        return list;
    }

    public static void CloseSocket()
    {
        clientSocket socket;
        // The socket is detached under the lock so a pending connect callback sees it is no longer
        // current; the disconnect and the close event happen outside the lock.
        lock (mLock)
        {
            socket = mSocket;
            mSocket = null;
        }
        if (socket == null)
        {
            return;
        }
        socket.DisConnect();
        if (event_Socket_Close != null)
        {
            event_Socket_Close(socket.MyIndex);
        }
    }

    public static void Clear()
    {
        CloseSocket();
        // Later headers carry uid and token 0 until they are set again.
        mUid = 0;
        mToken = 0;
    }
}
