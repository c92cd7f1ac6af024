using UnityEngine;

public class GameDebug  {
	public GameDebug() {}	
    public static string PrintByte2String(byte[] date) {
        return System.BitConverter.ToString(date);
    }
    public static string PrintByte2String(byte[] date, int leng)
    {
        return System.BitConverter.ToString(date, 0, leng);
    }
    public static string PrintInt162String(short[] date, int leng) {
        string ret = string.Empty;
        for (int i = 0; i < leng; i++)
        {
            ret += " " + date[i].ToString("x");
        }
        return ret;
    }
    public static string PrintInt162String(short[] date)
    {
        string ret = string.Empty;
		for(int i=0;i<date.Length;i++)
		{
            ret += " " + date[i].ToString("x");
		}	
		return ret;		
    }
}
