/*
 * Static helpers that turn a string into an MD5 hex digest and write integers into a byte array
 * least-significant byte first. Each two-argument overload writes from index 0 by calling its
 * three-argument form. The unsigned 32-bit writer reinterprets its value as int and reuses the
 * signed writer. The writers return false without writing when the array is shorter than the
 * type's size.
 */
using UnityEngine;




using System.Security.Cryptography;
using System.Text;



public class GameMath
{

	public GameMath()
	{


	}


	/// <summary>
	/// 加密处理MD5
	/// </summary>
	/// <param name="input"></param>
	/// <returns></returns>
	public static string getMd5Hash(string input)
	{
		// step 1, calculate MD5 hash from input
		MD5 md5 = System.Security.Cryptography.MD5.Create();
		// Encoding.Default depends on the runtime and platform, so the same string can produce
		// different bytes, and so a different hash, across them.
		byte[] inputBytes = System.Text.Encoding.Default.GetBytes(input);
		byte[] hash = md5.ComputeHash(inputBytes);

		// step 2, convert byte array to hex string
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < hash.Length; i++)
		{
			// "x2" gives two lowercase hex digits per byte, so the 16-byte digest becomes 32
			// characters, e.g. byte 10 becomes "0a".
			sb.Append(hash[i].ToString("x2"));
		}
		return sb.ToString();
	}


	public static bool Ushort16ToBytes(ushort value, byte[] data, int dataIndex)
	{
		int len = 2;
		if (data.Length < len)
			return false;

		for (int i = 0; i < len; i++)
		{
			// Low byte goes first: 0x1234 stores 0x34 then 0x12.
			data[dataIndex++] = (byte)((value >> (i * 8)) & 0xff);
		}

		return true;
	}


	public static bool Ushort16ToBytes(ushort value, byte[] data)
	{
		return Ushort16ToBytes(value, data, 0);
	}

	public static bool Short16ToBytes(short value, byte[] data, int dataIndex)
	{
		int len = 2;
		if (data.Length < len)
			return false;

		for (int i = 0; i < len; i++)
		{
			// The mask keeps only the low byte after sign extension, so -2 stores 0xFE then 0xFF.
			data[dataIndex++] = (byte)((value >> (i * 8)) & 0xff);
		}

		return true;
	}

	public static bool Short16ToBytes(short value, byte[] data)
	{
		return Short16ToBytes(value, data, 0);
	}

	public static bool Int32ToBytes(int value, byte[] data, int dataIndex)
	{
		int len = 4;
		if (data.Length < len)
			return false;

		for (int i = 0; i < len; i++)
		{
			data[dataIndex++] = (byte)((value >> (i * 8)) & 0xff);
		}

		return true;
	}

	public static bool Int32ToBytes(int value, byte[] data)
	{
		return Int32ToBytes(value, data, 0);
	}


	public static bool UInt32ToBytes(uint value, byte[] data, int dataIndex)
	{
		// The cast keeps the bit pattern: 0xFFFFFFFF becomes -1 and still stores four 0xFF bytes.
		return Int32ToBytes((int)value, data, dataIndex);
	}

	public static bool UInt32ToBytes(uint value, byte[] data)
	{
		return Int32ToBytes((int)value, data, 0);
	}

	public static bool LongToBytes(long value, byte[] data, int dataIndex)
	{
		int len = 8;
		if (data.Length < len)
			return false;

		for (int i = 0; i < len; i++)
		{
			data[dataIndex++] = (byte)((value >> (i * 8)) & 0xff);
		}

		return true;
	}

	public static bool LongToBytes(long value, byte[] data)
	{
		return LongToBytes(value, data, 0);
	}



}
