/*
 * Static helpers write integers into byte arrays least significant byte first, format an Int32 as
 * dotted text from those bytes, and left-pad strings. The overloads without an index write from
 * position zero, and IP2String takes its byte order from Int32ToBytes.
 */
using UnityEngine;
using System;

public class GameZXMath
{
  public static bool Ushort16ToBytes(UInt16 value, byte[] data, int dataIndex)
  {
    int byteNum = sizeof(UInt16);
    if (data.Length < byteNum) {
      return false;
    }
    // Byte i takes bits 8i to 8i+7, so 0x1234 writes 0x34 and then 0x12.
    for (int i = 0; i < byteNum; i++) {
      data[dataIndex++] = (byte)((value >> (i * 8)) & 0xFF);
    }
    return true;
  }

  public static bool Ushort16ToBytes(UInt16 value, byte[] data)
  {
    return Ushort16ToBytes(value, data, 0);
  }

  public static bool Short16ToBytes(Int16 value, byte[] data, int dataIndex)
  {
    int byteNum = sizeof(Int16);
    if (data.Length < byteNum) {
      return false;
    }
    for (int i = 0; i < byteNum; i++) {
      // The Int16 is widened to int with its sign kept before shifting, and the 0xFF mask keeps
      // only the wanted byte, so -2 writes 0xFE and then 0xFF.
      data[dataIndex++] = (byte)((value >> (i * 8)) & 0xFF);
    }
    return true;
  }

  public static bool Short16ToBytes(Int16 value, byte[] data)
  {
    return Short16ToBytes(value, data, 0);
  }

  public static bool Int32ToBytes(Int32 value, byte[] data, int dataIndex)
  {
    int byteNum = sizeof(Int32);
    if (data.Length < byteNum) {
      return false;
    }
    for (int i = 0; i < byteNum; i++) {
      data[dataIndex++] = (byte)((value >> (i * 8)) & 0xFF);
    }
    return true;
  }

  public static bool Int32ToBytes(Int32 value, byte[] data)
  {
    return Int32ToBytes(value, data, 0);
  }


  public static bool LongToBytes(Int64 value, byte[] data, int dataIndex)
  {
    int byteNum = sizeof(Int64);
    if (data.Length < byteNum) {
      return false;
    }
    for (int i = 0; i < byteNum; i++) {
      data[dataIndex++] = (byte)((value >> (i * 8)) & 0xFF);
    }
    return true;
  }

  public static bool LongToBytes(Int64 value, byte[] data)
  {
    return LongToBytes(value, data, 0);
  }

  public static string IP2String(Int32 ip)
  {
    string str;
    byte[] buff = new byte[4];
    Int32ToBytes(ip, buff);
    str = buff[0].ToString();
    for (int i = 1; i < buff.Length; i++) {
      str = str + "." + buff[i].ToString();
    }
    return str;
  }

  public static string FillString(string str, int Maxlen, string fill)
  {
    string result = string.Empty;
    int strlen = str.Length;

    // This adds fill once for each character str is short of Maxlen, so ("7", 3, "0") gives "007".
    // A str at or over Maxlen comes back unpadded and not cut short.
    for (int i = 0; i < Maxlen - strlen; i++) {
      result += fill;
    }
    result = result + str;

    return result;

  }
}
