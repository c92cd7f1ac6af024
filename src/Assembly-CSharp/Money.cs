/*
 * Plain data classes with public fields. Constructing a money or smoney adds the new instance to
 * that class's static list, so every instance created is kept there unless it is removed
 * elsewhere. ChongZhiTemp holds a single shared static instance, and the remaining classes have no
 * behaviour.
 */
using System.Collections.Generic;

public class money
{
	public int m;

	public int rmb;

	public string lddes;

	public int pic;

	public long ldval;

	public int ldtype;

	public string vip;

	public string giftbag;

	public string cid;

	public string pid;

	public string shopid;

	public string desc;

	public int souccs;

	public static List<money> myPaylist = new List<money>();

	public money()
	{
		// This runs for every construction, including temporary objects, so the list only grows
		// here.
		myPaylist.Add(this);
	}
}
public class smoney
{
	public int rmb;

	public string st;

	public string kefu;

	public long coin;

	public string coindes;

	public int cointype;

	public int idx;

	public string val;

	public string val2;

	public int sb;

	public static List<smoney> mysmoneylist = new List<smoney>();

	public smoney()
	{
		mysmoneylist.Add(this);
	}
}
public class giftrec
{
	public string id;

	public string num;
}
public class ChongZhiTemp
{
	public string Gift;

	public string Tip;

	public string Tip2;

	public long Toval;

	/// <summary>
	/// This instance is created once, when the class is first used.
	/// </summary>
	public static ChongZhiTemp chongzhitemp = new ChongZhiTemp();
}
public class map
{
	public string sp;

	public string imei;

	public string vgameid;

	public string type;

	public string vcode;

	public string yys;
}
public class BaseJsonObj
{
	public string arr0 = null;

	public string arr1 = null;

	public string result = null;

	public string msg = null;
}
