using System;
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
		Assert.Equal(new byte[] { 0xFF, 0x00, 45, 0, 0, 0, 2, 0, 11, 0, 0xD2, 0x04, 0, 0, 0x2E, 0x16, 0, 0, 0, 0xFF }, head);

		MessageData got = new MessageData();
		Assert.True(got.byte2MessageHead(head));
		Assert.Equal(2, got.MessageCmd);
		Assert.Equal(11, got.MessageSCmd);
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
		Assert.Equal(GameMath.getMd5Hash("123456PWD_KEY_PLACEHOLDER"), MessageData.PwdMd5("123456"));
		byte[] b = new byte[10];
		Assert.True(GameMath.LongToBytes(0x0102030405060708L, b, 1));
		Assert.Equal(new byte[] { 0, 8, 7, 6, 5, 4, 3, 2, 1, 0 }, b);
		Assert.Equal("1.2.3.4", GameZXMath.IP2String(1 | 2 << 8 | 3 << 16 | 4 << 24));
	}
}
