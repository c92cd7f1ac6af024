/*
 * Plain data classes that mirror the replies of the treasure-box interfaces. Each *Ret class wraps
 * its payload in a data field, and that payload holds either a list of records or single records.
 * The prize reply, the reward reply and the refresh reply share the BaoXiangBoxPrize and
 * BaoXiangUserJd types.
 */
using System.Collections.Generic;

/// <summary>
/// 宝箱列表信息接口回调数据结构。
/// </summary>
public class BaoXiangBoxInfoRet
{
	public BaoXiangBoxInfoList data;
}

public class BaoXiangBoxInfoList
{
	public List<BaoXiangBoxInfo> list;
}

public class BaoXiangBoxInfo
{
	public int id;
	public string name;
	public int type;
	public int count;
	public int reset;
	public int retime;
	public int stime;
	public int etime;
	public int state;
	public int group1;
	public int group2;
	public int group3;
	public string icon;
	public int roomid;
}

/// <summary>
/// 获取所有的宝箱进度列表信息接口回调数据结构。
/// </summary>
public class BaoXiangJdConfRet
{
	public BaoXiangJdConfList data;
}

public class BaoXiangJdConfList
{
	public List<BaoXiangJdConf> list;
}

public class BaoXiangJdConf
{
	public int id;
	public int group;
	public int val1;
	public int val2;
}

/// <summary>
/// 获取用户当前宝箱宝箱进度信息接口回调数据结构。
/// </summary>
public class BaoXiangUserJdRet
{
	public BaoXiangUserJdData data;
}

public class BaoXiangUserJdData
{
	public BaoXiangUserJd jd;
}

public class BaoXiangUserJd
{
	public int uid;
	public int boxid;
	/// <summary>
	/// 累积人头赢金。
	/// </summary>
	public int val;
	public int num1;
	public int num2;
	public int time;
	public int vtime;
	public int id;
}

/// <summary>
/// 获取宝箱打开时会送出的道具列表接口回调数据结构。
/// </summary>
public class BaoXiangBoxPrizeRet
{
	public BaoXiangBoxPrizeData data;
}

public class BaoXiangBoxPrizeData
{
	public List<BaoXiangBoxPrize> list;
	/// <summary>
	/// cost sits beside the prize list, so one reply carries both the prizes and the item and val
	/// held in BaoXiangBoxPrizeCost.
	/// </summary>
	public BaoXiangBoxPrizeCost cost;
}

public class BaoXiangBoxPrize
{
	public int id;
	public int group;
	public int item;
	public int val;
	public int gtype;
	public int boxtype;
}

public class BaoXiangBoxPrizeCost
{
	public int item;
	public int val;
}

/// <summary>
/// 开宝箱领取接口回调数据结构。
/// </summary>
public class BaoXiangRewardRet
{
	public BaoXiangRewardData data;
}

public class BaoXiangRewardData
{
	/// <summary>
	/// Despite its name, list holds one BaoXiangBoxPrize, not a collection, so the reply data must
	/// have a single object here.
	/// </summary>
	public BaoXiangBoxPrize list;
	/// <summary>
	/// Holds a BaoXiangUserJd record, the same type as the progress reply, returned alongside the
	/// reward.
	/// </summary>
	public BaoXiangUserJd jd;
}

/// <summary>
/// 刷新宝箱中的奖品接口回调数据结构。
/// </summary>
public class BaoXiangRefreshRet
{
	/// <summary>
	/// Reuses BaoXiangBoxPrizeData, so a refresh reply has the same list-plus-cost shape as the
	/// prize reply.
	/// </summary>
	public BaoXiangBoxPrizeData data;
}
