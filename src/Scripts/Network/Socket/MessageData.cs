/*
 * Builds and parses the packets of a TCP protocol: a fixed 20-byte header followed by a body of at
 * most 1024 bytes held in MessageValue. For sending, InitMessageHead sizes the body buffer. The
 * WriteDate overloads then append values, with MessageSize serving as both write cursor and body
 * length. The caller stamps the check byte with EncryptMsg and serializes the header with
 * MessageHead2Byte. For receiving, byte2MessageHead parses and validates a header, the body is
 * placed in MessageValue, and the Read methods consume it from ReadIndex forward, never past
 * MessageSize; multi-byte reads use BitConverter and so follow the machine's byte order.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

public class MessageData
{
    //Message head 20
    //byte HeadPad	 byte MessageFree ushort to uint MessageSize ushort to uint MessageOrdush ushort to uint MessageCmd ushort to uint MessageSCmd int 4 to uint MessageUid int 4 to uint MessageToken byte MessageCheck byte MessageEnd
    // 1 + 1 +2 +2 +2 +2 +4 +4 +1 +1 =20
    const int HeadSize = 20;
    private static string pwdKey = "PWD_KEY_PLACEHOLDER";

    byte HeadPad;
    byte MessageFree;
    public UInt16 MessageSize;			//网络数据对象(body) 其他类型都是 同 UInt16 size 
    public UInt16 MessageOrder;
    public UInt16 MessageCmd;		//网络数据对象体,消息命令
    public UInt16 MessageSCmd;
    int MessageUid;
    int MessageToken;
    byte MessageCheck;
    byte MessageEnd;
    public byte[] MessageValue;			//网络数据内容
    /// <summary>
    /// Read cursor into MessageValue, starting at 0 on a new object; the Read methods advance it
    /// only when the read stays within MessageSize, and SetReadSize clamps it to MessageSize.
    /// </summary>
    UInt16 ReadIndex;

    public static int MessageHeadSize
    {
        get
        {
            return HeadSize;
        }
    }

    public MessageData()
    {
    }
    /// <summary>
    /// 设置默认包头
    /// </summary>
    /// <param name="cmd"></param>
    /// <param name="scmd"></param>
    public void InitMessageHead(ushort cmd, ushort scmd, int Uid, int Token)
    {
        // Uses a 1024-byte body buffer, the largest body that CheckMessageHead and
        // clientSocket.SendMessage accept.
        InitMessageHead(cmd, scmd, 1024, Uid, Token);
    }

    public static string PwdMd5(string pwd)
    {
        return GameMath.getMd5Hash(pwd + pwdKey);
    }

    ///<summary>
    /// 字符串应为英文或数字组成
    ///</summary>
    public static bool checkString_IsDC_(string str)
    {
        // In .NET, \w also matches underscore and non-ASCII letters and digits, and the + makes an
        // empty string fail.
        return Regex.IsMatch(str, @"^\w+$");
    }

    /// <summary>
    /// 判断是不是数字
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static bool CheckString_isD(string str)
    {
        // Accepts digit strings with at least one nonzero digit: "007" passes, while "0", "000"
        // and the empty string fail.
        return Regex.IsMatch(str, @"^[0-9]*[1-9][0-9]*$");
    }

    /// <summary>
    /// 设置网络包的包头
    /// </summary>
    /// <param name="cmd">Cmd.</param>
    /// <param name="scmd">Scmd.</param>
    /// <param name="msgdataSize">Msgdata size.</param>
    public void InitMessageHead(ushort cmd, ushort scmd, int msgdataSize, int Uid, int Token)
    {
        // Both marker bytes are 0xff because CheckMessageHead rejects any header whose first or
        // last byte differs.
        HeadPad = 0xff;
        MessageFree = 0x00;	//默认自由设置byte类型
        MessageCmd = cmd;
        MessageSCmd = scmd;
        MessageUid = Uid;
        MessageToken = Token;
        // The check byte stays 0 until EncryptMsg fills it in; that call must come after
        // MessageSize and MessageOrder reach their final values, because it reads them.
        MessageCheck = 0;//校验值
        MessageEnd = 0xff;
        // MessageSize starts at 0, so the first WriteDate lands at offset 0 of the fresh buffer.
        MessageSize = 0;
        MessageValue = new byte[msgdataSize];
    }

    /// <summary>
    /// A parsed header is valid only when both markers are 0xff and the declared body length is at
    /// most 1024; the check byte and the command fields are not examined.
    /// </summary>
    bool CheckMessageHead()
    {
        if (HeadPad != 0xff)
            return false;
        if (MessageEnd != 0xff)
            return false;
        if (MessageSize > 1024)
            return false;
        return true;
    }

    /// <summary>
    /// <para> 高层封包校验 </para>
    /// </summary>
    public void EncryptMsg(MessageData msg)
    {

        // The local shadows the MessageCheck field and only msg.MessageCheck is written, so the
        // object this runs on changes only when it is msg itself, as in clientSocket.SendMessage.
        byte MessageCheck = 39;
        // Since & binds tighter than |, this is (39 | size low byte | order low byte) & (scmd low
        // byte | uid low byte) & token low byte; for size 4, order 0, scmd 2, uid 1 and token 3 it
        // gives 39 & 3 & 3 = 3.
        MessageCheck = (byte)((MessageCheck | msg.MessageSize & 0xff | msg.MessageOrder & 0xff) & (msg.MessageSCmd & 0xff | msg.MessageUid & 0xff) & (msg.MessageToken & 0xff));
        msg.MessageCheck = MessageCheck;
    }

    public bool byte2MessageHead(byte[] data)
    {
        // An array shorter than 20 bytes makes an index or BitConverter access throw; the catch
        // turns that into a false return, and fields read before the failure stay overwritten.
        try
        {
            HeadPad = data[0];
            MessageFree = data[1];
            MessageSize = BitConverter.ToUInt16(data, 2);
            MessageOrder = BitConverter.ToUInt16(data, 4);
            MessageCmd = BitConverter.ToUInt16(data, 6);
            MessageSCmd = BitConverter.ToUInt16(data, 8);
            MessageUid = BitConverter.ToInt32(data, 10);
            MessageToken = BitConverter.ToInt32(data, 14);
            MessageCheck = data[18];
            MessageEnd = data[19];
            if (!CheckMessageHead())
                return false;
            return true;
        }
        catch (Exception)
        {
        }
        return false;
    }

    /// <summary>
    /// Messages the head to byte.
    /// </summary>
    /// <returns>The head to byte.</returns>
    /// <param name="data">Data.</param>

    public bool MessageHead2Byte(byte[] data, int dataIndex)
    {
        // Returns false without writing anything when the 20 header bytes would not fit after
        // dataIndex, for example a 25-byte array with dataIndex 6.
        if (data.Length < dataIndex + HeadSize)
        {
            return false;
        }
        int i = dataIndex;
        data[i] = HeadPad;
        i++;
        data[i] = MessageFree;
        i++;
        // The offset advances by each field's width (1, 1, 2, 2, 2, 2, 4, 4, 1, 1) and ends at
        // dataIndex + 20; multi-byte fields go through GameMath helpers.
        GameMath.Ushort16ToBytes(MessageSize, data, i);
        i = i + 2;
        GameMath.Ushort16ToBytes(MessageOrder, data, i);
        i = i + 2;
        GameMath.Ushort16ToBytes(MessageCmd, data, i);
        i = i + 2;
        GameMath.Ushort16ToBytes(MessageSCmd, data, i);
        i = i + 2;
        GameMath.Int32ToBytes(MessageUid, data, i);
        i = i + 4;
        GameMath.Int32ToBytes(MessageToken, data, i);
        i = i + 4;
        data[i] = MessageCheck;
        i++;
        data[i] = MessageEnd;
        i++;
        return true;
    }

    public bool MessageHead2Byte(byte[] data)
    {
        return MessageHead2Byte(data, 0);
    }

    /// <summary>
    /// Gets the size of the write.
    /// </summary>
    /// <returns>The write size.</returns>
    public int GetWriteSize()
    {
        return MessageSize;
    }

    /// <summary>
    /// Gets the size of the read.
    /// </summary>
    /// <returns>The read size.</returns>
    public int GetReadSize()
    {
        return ReadIndex;
    }

    /// <summary>
    /// Sets the size of the read.
    /// </summary>
    /// <returns>The read size.</returns>
    /// <param name="index">Index.</param>
    public int SetReadSize(UInt16 index)
    {
        // Clamping keeps later reads from starting past the body; with MessageSize 10,
        // SetReadSize(15) sets and returns 10.
        if (index > MessageSize)
        {
            index = MessageSize;
        }
        ReadIndex = index;
        return ReadIndex;
    }


    /// <summary>
    /// Writes the date.
    /// </summary>
    /// <returns>The date.</returns>
    /// <param name="date">Date.</param>
    /// <param name="bindex">Bindex.</param>
    /// <param name="len">Length.</param>
    public int WriteDate(byte[] date, int bindex, int len)
    {
        // Only the source range is checked here; the destination must have room for len bytes
        // after MessageSize, or Array.Copy throws and MessageSize stays unchanged.
        if (date.Length < bindex + len)
        {
            return -1;
        }
        Array.Copy(date, bindex, MessageValue, MessageSize, len);
        // The ushort cast keeps MessageSize 16-bit, and every WriteDate overload returns the new
        // body length.
        MessageSize = (ushort)(MessageSize + len);
        return MessageSize;
    }


    public int WriteDate(byte[] date)
    {
        int Length = date.Length;
        // CopyTo throws before MessageSize changes if MessageValue lacks room for the whole array.
        date.CopyTo(MessageValue, MessageSize);
        MessageSize = (ushort)(MessageSize + Length);
        return MessageSize;
    }

    public int WriteDate(byte date)
    {
        MessageValue[MessageSize] = date;
        MessageSize = (ushort)(MessageSize + 1);
        return MessageSize;
    }

    public int WriteDate(sbyte date)
    {
        MessageValue[MessageSize] = (byte)date;
        MessageSize = (ushort)(MessageSize + 1);
        return MessageSize;
    }

    public int WriteDate(short int16)
    {
        // Multi-byte writes go through GameMath with MessageSize as the offset, then advance by
        // the type's width: 2 for 16-bit, 4 for 32-bit and 8 for 64-bit.
        GameMath.Short16ToBytes(int16, MessageValue, MessageSize);
        MessageSize = (ushort)(MessageSize + 2);
        return MessageSize;
    }

    public int WriteDate(ushort uint16)
    {
        GameMath.Ushort16ToBytes(uint16, MessageValue, MessageSize);
        MessageSize = (ushort)(MessageSize + 2);
        return MessageSize;
    }


    public int WriteDate(int int32)
    {
        GameMath.Int32ToBytes(int32, MessageValue, MessageSize);
        MessageSize = (ushort)(MessageSize + 4);
        return MessageSize;
    }

    public int WriteDate(uint uint32)
    {
        GameMath.UInt32ToBytes(uint32, MessageValue, MessageSize);
        MessageSize = (ushort)(MessageSize + 4);
        return MessageSize;
    }

    public int WriteDate(long int64)
    {
        GameMath.LongToBytes(int64, MessageValue, MessageSize);
        MessageSize = (ushort)(MessageSize + 8);
        return MessageSize;

    }

    public int WriteDate(string str, int len)
    {
        // All UTF-8 bytes of str are copied, but MessageSize advances by len alone. Encoded bytes
        // beyond len sit past MessageSize and are overwritten by the next write, and positions
        // between the string's end and len keep whatever MessageValue already held there.
        byte[] tmpbyte = System.Text.Encoding.UTF8.GetBytes(str);
        tmpbyte.CopyTo(MessageValue, MessageSize);
        MessageSize = (ushort)(MessageSize + len);
        return MessageSize;
    }


    /// <summary>
    /// Reads the date.
    /// </summary>
    /// <returns>The date.</returns>
    /// <param name="date">Date.</param>
    public int ReadDate(ref byte[] date)
    {
        // The caller's array length sets how many bytes are read; when the body is too short, the
        // method returns -1 and leaves both the array and ReadIndex unchanged.
        int Length = date.Length;
        if (ReadIndex + Length <= MessageSize)
        {
            Array.Copy(MessageValue, ReadIndex, date, 0, Length);
            ReadIndex = (ushort)(ReadIndex + Length);
            return Length;
        }
        return -1;
    }

    public int ReadDate(ref byte date)
    {
        // Each ref overload follows one rule: on success it stores the value, advances ReadIndex
        // by the value's width and returns that width; otherwise it returns -1 and leaves the ref
        // argument untouched.
        int Length = 1;
        if (ReadIndex + Length <= MessageSize)
        {
            date = MessageValue[ReadIndex];
            ReadIndex = (ushort)(ReadIndex + Length);
            return Length;
        }
        return -1;
    }

    public byte ReadByte()
    {
        // When too few bytes remain, the value-returning readers leave ReadIndex unmoved and
        // return 0, which a caller cannot tell apart from a real zero.
        int Length = 1;
        if (ReadIndex + Length <= MessageSize)
        {
            byte tmp = MessageValue[ReadIndex];
            ReadIndex = (ushort)(ReadIndex + Length);
            return tmp;
        }
        return 0;
    }

    public sbyte ReadSByte()
    {
        int Length = 1;
        if (ReadIndex + Length <= MessageSize)
        {
            sbyte tmp = (sbyte)MessageValue[ReadIndex];
            ReadIndex = (ushort)(ReadIndex + Length);
            return tmp;
        }
        // ReadSByte returns -1, not 0, when the body is exhausted.
        return -1;
    }

    public int ReadDate(ref UInt16 date)
    {
        int Length = 2;
        if (ReadIndex + Length <= MessageSize)
        {
            // BitConverter reads in the machine's byte order, which has to match how the sender
            // wrote the field.
            date = BitConverter.ToUInt16(MessageValue, ReadIndex);
            ReadIndex = (ushort)(ReadIndex + Length);
            return Length;
        }
        return -1;
    }

    public int ReadDate(ref Int16 date)
    {
        int Length = 2;
        if (ReadIndex + Length <= MessageSize)
        {
            date = BitConverter.ToInt16(MessageValue, ReadIndex);
            ReadIndex = (ushort)(ReadIndex + Length);
            return Length;
        }
        return -1;
    }

    public Int16 ReadInt16()
    {
        int Length = 2;
        if (ReadIndex + Length <= MessageSize)
        {
            Int16 tmp = BitConverter.ToInt16(MessageValue, ReadIndex);
            ReadIndex = (ushort)(ReadIndex + Length);
            return tmp;
        }
        return 0;
    }

    public UInt16 ReadUInt16()
    {
        int Length = 2;
        if (ReadIndex + Length <= MessageSize)
        {
            UInt16 tmp = BitConverter.ToUInt16(MessageValue, ReadIndex);
            ReadIndex = (ushort)(ReadIndex + Length);
            return tmp;
        }
        return 0;
    }

    public int ReadDate(ref UInt32 date)
    {
        int Length = 4;
        if (ReadIndex + Length <= MessageSize)
        {
            date = BitConverter.ToUInt32(MessageValue, ReadIndex);
            ReadIndex = (ushort)(ReadIndex + Length);
            return Length;
        }
        return -1;
    }

    public int ReadDate(ref Int32 date)
    {
        int Length = 4;
        if (ReadIndex + Length <= MessageSize)
        {
            date = BitConverter.ToInt32(MessageValue, ReadIndex);
            ReadIndex = (ushort)(ReadIndex + Length);
            return Length;
        }
        return -1;
    }

    public Int32 ReadInt32()
    {
        int Length = 4;
        if (ReadIndex + Length <= MessageSize)
        {
            Int32 tmp = BitConverter.ToInt32(MessageValue, ReadIndex);
            ReadIndex = (ushort)(ReadIndex + Length);
            return tmp;
        }
        return 0;
    }

    public UInt32 ReadUInt32()
    {
        int Length = 4;
        if (ReadIndex + Length <= MessageSize)
        {
            UInt32 tmp = BitConverter.ToUInt32(MessageValue, ReadIndex);
            ReadIndex = (ushort)(ReadIndex + Length);
            return tmp;
        }
        return 0;
    }

    public int ReadDate(ref UInt64 date)
    {
        int Length = 8;
        if (ReadIndex + Length <= MessageSize)
        {
            date = BitConverter.ToUInt64(MessageValue, ReadIndex);
            ReadIndex = (ushort)(ReadIndex + Length);
            return Length;
        }
        return -1;
    }

    public int ReadDate(ref Int64 date)
    {
        int Length = 8;
        if (ReadIndex + Length <= MessageSize)
        {
            date = BitConverter.ToInt64(MessageValue, ReadIndex);
            ReadIndex = (ushort)(ReadIndex + Length);
            return Length;
        }
        return -1;
    }

    public UInt64 ReadUInt64()
    {
        int Length = 8;
        if (ReadIndex + Length <= MessageSize)
        {
            UInt64 tmp = BitConverter.ToUInt64(MessageValue, ReadIndex);
            ReadIndex = (ushort)(ReadIndex + Length);
            return tmp;
        }
        return 0;
    }

    public Int64 ReadInt64()
    {
        int Length = 8;
        if (ReadIndex + Length <= MessageSize)
        {
            Int64 tmp = BitConverter.ToInt64(MessageValue, ReadIndex);
            ReadIndex = (ushort)(ReadIndex + Length);
            return tmp;
        }
        return 0;
    }

    /// <summary>
    /// len counts bytes, not characters; a multi-byte UTF-8 character cut off by len decodes as a
    /// replacement character.
    /// </summary>
    public int ReadDate(ref string date, int len)
    {
        if (ReadIndex + len <= MessageSize)
        {
            date = System.Text.Encoding.UTF8.GetString(MessageValue, ReadIndex, len);
            ReadIndex = (ushort)(ReadIndex + len);
            return len;
        }
        return -1;
    }

    public string ReadString(int len, System.Text.Encoding enc)
    {
        if (ReadIndex + len <= MessageSize)
        {
            string date = enc.GetString(MessageValue, ReadIndex, len);
            ReadIndex = (ushort)(ReadIndex + len);
            return date;
        }
        return string.Empty;
    }

    public string ReadString(System.Text.Encoding enc)
    {
        // Decodes everything from ReadIndex to MessageSize and moves the cursor to the end; with
        // nothing left, the count is 0 and the result is an empty string.
        if (ReadIndex <= MessageSize)
        {
            String date = enc.GetString(MessageValue, ReadIndex, (MessageSize - ReadIndex));
            ReadIndex = MessageSize;
            return date;
        }
        return string.Empty;
    }

    /// <summary>
    /// Behaves like ReadString(len, Encoding.UTF8) and returns an empty string when fewer than len
    /// bytes remain.
    /// </summary>
    public string ReadUTf8String(int len)
    {
        if (ReadIndex + len <= MessageSize)
        {
            string date = System.Text.Encoding.UTF8.GetString(MessageValue, ReadIndex, len);
            ReadIndex = (ushort)(ReadIndex + len);
            return date;
        }
        return string.Empty;
    }
}
