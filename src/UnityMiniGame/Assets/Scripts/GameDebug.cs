/*
 * Formats arrays as hex text. Bytes go through BitConverter as hyphen-joined pairs, so {0x1A,0x2B}
 * gives "1A-2B". Shorts become lowercase hex, each prefixed by a space, so -1 gives " ffff".
 */
using UnityEngine;

public class GameDebug  {
	public GameDebug() {}	
    public static string PrintByte2String(byte[] data) {
        return System.BitConverter.ToString(data);
    }
    public static string PrintByte2String(byte[] data, int leng)
    {
        return System.BitConverter.ToString(data, 0, leng);
    }
    public static string PrintInt162String(short[] data, int leng) {
        string ret = string.Empty;
        for (int i = 0; i < leng; i++)
        {
            ret += " " + data[i].ToString("x");
        }
        return ret;
    }
    public static string PrintInt162String(short[] data)
    {
        string ret = string.Empty;
		for(int i=0;i<data.Length;i++)
		{
            ret += " " + data[i].ToString("x");
		}	
		return ret;		
    }
}
