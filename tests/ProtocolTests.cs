/*
 * Checks the client's wire format and socket helpers without the hall. It covers the 20-byte
 * `MessageData` header, the typed body writers and readers, and MD5 and byte-packing helpers. It
 * also covers the receive ring buffer, the UTF-8 length in a chat send over a loopback socket, and
 * the connect timeout against a listener that never accepts. Tests here change static state, such
 * as `clientSocket.ConnectTimeOut`, `MessageManage`'s connection and `Desk.Players`, so parallel
 * test runs are turned off for the assembly.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// 协议: MessageData 的包头与包体, GameMath 的 MD5 与字节打包
public class ProtocolTests
{
	[Fact]
	public void FrameRoundTripsHeaderAndBody()
	{
		MessageData msg = new MessageData();
		msg.InitMessageHead(2, 11, 1234, 5678);
		msg.WriteDate((byte)1);
		msg.WriteDate(70000);
		msg.WriteDate(-5L);
		msg.WriteDate("张三", 32);
		byte[] head = new byte[MessageData.MessageHeadSize];
		Assert.True(msg.MessageHead2Byte(head));
		// Header layout, traced: 0xFF at byte 0 and byte 19; body length 1 + 4 + 8 + 32 = 45 from
		// byte 2; command 2 at byte 6; sub-command 11 at byte 8; then 1234 (0x04D2) and 5678
		// (0x162E), both little-endian.
		Assert.Equal(new byte[] { 0xFF, 0x00, 45, 0, 0, 0, 2, 0, 11, 0, 0xD2, 0x04, 0, 0, 0x2E, 0x16, 0, 0, 0, 0xFF }, head);

		MessageData got = new MessageData();
		Assert.True(got.byte2MessageHead(head));
		Assert.Equal(2, got.MessageCmd);
		Assert.Equal(11, got.MessageSCmd);
		// Only the header travels through the bytes, so the body buffer is handed over directly.
		got.MessageValue = msg.MessageValue;
		Assert.Equal(1, got.ReadByte());
		Assert.Equal(70000, got.ReadInt32());
		Assert.Equal(-5L, got.ReadInt64());
		Assert.Equal("张三", got.ReadUTf8String(32).TrimEnd('\0'));
		Assert.Equal(0, got.ReadInt32());     // 读过包尾: 返回0, 不前进
	}

	[Fact]
	public void HeaderWithWrongMarksOrOversizedBodyIsRefused()
	{
		byte[] head = new byte[20];
		head[0] = 0xFF; head[19] = 0xFF;
		// An all-zero header with both 0xFF marks is accepted; a wrong start mark or a body length
		// of 1025 is refused.
		Assert.True(new MessageData().byte2MessageHead(head));
		head[0] = 0xFE;
		Assert.False(new MessageData().byte2MessageHead(head));
		head[0] = 0xFF;
		BitConverter.GetBytes((ushort)1025).CopyTo(head, 2);
		Assert.False(new MessageData().byte2MessageHead(head));
	}

	[Fact]
	public void Md5AndBytePacking()
	{
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", GameMath.getMd5Hash("abc"));
		// The password hash is the MD5 of the password with a fixed suffix appended.
		Assert.Equal(GameMath.getMd5Hash("123456PWD_KEY_PLACEHOLDER"), MessageData.PwdMd5("123456"));
		byte[] b = new byte[10];
		// Writes little-endian starting at offset 1, leaving bytes 0 and 9 untouched.
		Assert.True(GameMath.LongToBytes(0x0102030405060708L, b, 1));
		Assert.Equal(new byte[] { 0, 8, 7, 6, 5, 4, 3, 2, 1, 0 }, b);
		// The low byte of the address comes first in the dotted form.
		Assert.Equal("1.2.3.4", GameZXMath.IP2String(1 | 2 << 8 | 3 << 16 | 4 << 24));
	}

	// 定长字符串字段读出的是它的文字
	[Fact]
	public void StringFieldReadsAsItsText()
	{
		MessageData msg = new MessageData();
		msg.InitMessageHead(3, 7, 0, 0);
		msg.WriteDate("张三", 32);
		msg.WriteDate((byte)9);
		// The size is copied as well as the buffer, so the reads are bounded by the written
		// length.
		MessageData got = new MessageData { MessageValue = msg.MessageValue, MessageSize = msg.MessageSize };
		string s = null;
		Assert.Equal(32, got.ReadDate(ref s, 32));
		Assert.Equal("张三", s.TrimEnd('\0'));
		Assert.Equal(9, got.ReadByte());
	}

	// 收包的循环队列留一个空位: 最多存 MaxSize-1 字节, 报的空位和字节数都如实
	[Fact]
	public void ReceiveQueueReportsWhatItHolds()
	{
		cirularqueue q = new cirularqueue(8);
		Assert.Equal(7, q.GetFreeDateNum());
		// Only 7 of the 8 bytes fit, so byte 8 is dropped.
		Assert.Equal(7, q.Add2Queue(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, 0, 8));
		Assert.Equal(7, q.GetUseDateNum());
		byte[] got = new byte[8];
		// Peeking 8 fails because only 7 are held.
		Assert.False(q.PreGetQueueDate(got, 8));
		Assert.True(q.GetQueueDate(got, 5));
		Assert.Equal(5, q.GetFreeDateNum());
		Assert.Equal(3, q.Add2Queue(new byte[] { 9, 10, 11 }, 0, 3));
		Assert.Equal(2, q.GetFreeDateNum());
		Assert.True(q.GetQueueDate(got, 5));
		// After taking 1 to 5, the rest (6, 7) are followed by the newly added bytes, which wrap
		// around the end of the buffer.
		Assert.Equal(new byte[] { 6, 7, 9, 10, 11 }, got[..5]);
	}

	// 聊天 3_10 的长度字段是 UTF-8 字节数 (加结尾的 0), 中文也对得上
	[Fact]
	public void ChatLengthCountsUtf8Bytes()
	{
		TcpListener server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		MessageManage.SetNewConnect("127.0.0.1", ((IPEndPoint)server.LocalEndpoint).Port, 2);
		Assert.True(MessageManage.ConnectServer());
		using (TcpClient peer = server.AcceptTcpClient())
		{
			if (Desk.Players[0] == null) Desk.Players[0] = new Player();
			MessageLogic.SendMsg_3_10(3, 1, 0, "你好");
			byte[] got = new byte[MessageData.MessageHeadSize + 24 + 6];
			// A stream read can return fewer bytes than asked, so reading loops until the header,
			// 24 body bytes and the 6-byte text are all in.
			for (int n = 0; n < got.Length; ) n += peer.GetStream().Read(got, n, got.Length - n);
			// "你好" is 6 UTF-8 bytes, plus the trailing 0, giving 7 in the length field at body
			// offset 19.
			Assert.Equal(7, BitConverter.ToUInt16(got, MessageData.MessageHeadSize + 19));
			Assert.Equal("你好", System.Text.Encoding.UTF8.GetString(got, MessageData.MessageHeadSize + 24, 6));
		}
		MessageManage.CloseSocket();
		server.Stop();
	}

	// 不应答的服务器: 等待队列 (backlog 0) 已满, 新的连接请求没有回音
	static TcpListener Silent(string ip, List<TcpClient> queued)
	{
		TcpListener l = new TcpListener(IPAddress.Parse(ip), 0);
		// With a backlog of 0 and two pending connects filling the queue, further connection
		// attempts get no answer; the sleep lets those connects land first.
		l.Start(0);
		for (int i = 0; i < 2; i++)
		{
			TcpClient c = new TcpClient();
			c.ConnectAsync(ip, ((IPEndPoint)l.LocalEndpoint).Port);
			queued.Add(c);
		}
		Thread.Sleep(300);
		return l;
	}

	// 异步连接超时: 报连接失败, 并随即关掉套接字 (不等系统的连接超时)
	[Fact]
	public void ConnectTimeoutReportsFailureAndClosesSocket()
	{
		List<TcpClient> queued = new List<TcpClient>();
		// Uses a second loopback address so the silent listener has its own address.
		TcpListener silent = Silent("127.0.0.2", queued);
		int timeout = clientSocket.ConnectTimeOut;
		clientSocket.ConnectTimeOut = 300;
		clientSocket sock = new clientSocket("127.0.0.2", ((IPEndPoint)silent.LocalEndpoint).Port, 1);
		bool? connected = null;
		sock.ConnectFinish += (s, c) => connected = c;
		sock.SockAsyncConnect();
		// With a 300 ms timeout the failure must arrive well inside 3 s, and the socket must be
		// cleared soon after.
		Assert.True(SpinWait.SpinUntil(() => connected != null, 3000));
		Assert.False(connected.Value);
		Assert.True(SpinWait.SpinUntil(() => sock.Client == null, 1000));
		// The timeout is static, so it is restored for later tests.
		clientSocket.ConnectTimeOut = timeout;
		queued.ForEach(c => c.Dispose());
		silent.Stop();
	}
}
