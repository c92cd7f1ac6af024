/*
 * Plain data classes that LitJson fills from web replies by matching public field names. Numbers
 * that arrive as strings are converted through JsonRet.ToInt each time a converted property is
 * read, so nothing is cached and changing the string field changes the result. Nested types such
 * as bag items, prize lists, the buy result and gift items are filled the same way, as arrays,
 * lists or objects inside the reply.
 */
using System.Collections.Generic;

// 网页接口返回的 JSON（LitJson）。字符串字段要用 JSON 字符串，int 字段用 JSON 整数；
// *int / *Int 由同名的字符串字段换算，非数字时返回码为 1000（其它数值为 0）。

static class JsonRet
{
    /// <summary>
    /// Returns def whenever int.TryParse fails, which covers null, empty, non-numeric and
    /// out-of-range text; surrounding spaces and a sign are accepted, so " -3" gives -3 while "3.0"
    /// gives def.
    /// </summary>
    public static int ToInt(string s, int def)
    {
        int v;
        return int.TryParse(s, out v) ? v : def;
    }
}

// 自动注册 URL_AUTOREGEST_INFO
public class Json_AutoRet_Type
{
    public string uid, pwd, nick, sp, sex, head;
    public int Spint { get { return JsonRet.ToInt(sp, 0); } }
    public int Sexint { get { return JsonRet.ToInt(sex, 0); } }
    public int Headint { get { return JsonRet.ToInt(head, 0); } }
}

// 注册 REG_URL
public class Json_RegiestReg_Type
{
    public string ret, uname, sp, str;
    /// <summary>
    /// Example: ret "0" gives 0, while ret "err" or a missing ret gives 1000, so an unreadable code
    /// never reads as 0.
    /// </summary>
    public int Retint { get { return JsonRet.ToInt(ret, 1000); } }
    public int Spint { get { return JsonRet.ToInt(sp, 0); } }
}

// 帐号 / 昵称是否存在
public class Json_CheckReg_Type
{
    public string type, strval, ret, str;
    public int Regint { get { return JsonRet.ToInt(ret, 1000); } }
}

// 修改资料 REG_UPDATE_URL
public class Json_EditUserinfo_Type
{
    public string arr0, arr1, arr7, arr8, result, msg;
    public int retint { get { return JsonRet.ToInt(result, 1000); } }
}

// 微信登陆 URL_LOGIN_WX
public class Json_LoginWxRet_Type
{
    public int ret;     // 0 成功
    public string str, uname, pwd;
}

// 背包 URL_BuyItem arr0=2
public class Json_GetBag_Type
{
    public string result, msg;
    /// <summary>
    /// In each bag entry, Itemid has to arrive as a JSON integer, while num and type arrive as
    /// strings and are read through numInt and typeInt.
    /// </summary>
    public Json_BagItem[] arr8;
    public int RetInt { get { return JsonRet.ToInt(result, 1000); } }
}

public class Json_BagItem
{
    public int Itemid;
    public string num, type;    // type 1 物品 2 兑奖
    public int numInt { get { return JsonRet.ToInt(num, 0); } }
    public int typeInt { get { return JsonRet.ToInt(type, 0); } }
}

// 上传头像 / 文件
public class Json_UploadHead_Type
{
    public int regInt;  // 0 成功
    public string msg, picName;
}

public class Json_UploadFile_Type
{
    public int regInt;
    public string name;
}

// 任务 URL_TaskInfo
public class Json_SetTaskInfo_Type
{
    public string result, msg, arr7, arr8;  // arr7 任务id arr8 状态
    public int retint { get { return JsonRet.ToInt(result, 1000); } }
}

// 领奖 URL_PrizeInfo
public class Json_GetPrize_Type
{
    public string result, msg, arr7, arr8;  // arr7 奖励类型 arr8 天数
    public int retint { get { return JsonRet.ToInt(result, 1000); } }
}

// 领奖类型 3（登陆奖励 / 礼包）
public class Json_GetPrize_LoginPrize
{
    public string result;
    public List<LoginPrizeItem> arr10;      // 每日奖励
    public Login_InputInfo arr11, arr12;    // 礼包
}

public class LoginPrizeItem
{
    public string s;        // 名称
    public string type;     // "0" 货币
    public string prizeid;
}

public class Login_InputInfo
{
    public List<LoginPrizeItem> tools;
    public string s1, s2, s3, s6;   // 说明1 说明2 标题 按钮
}

// 购买 URL_BuyItem arr0=1
public class Json_BuyItem_Type
{
    public string result, msg;
    /// <summary>
    /// Starts as an empty object, so when a reply has no arr8 key, tidInt, tcountInt and
    /// coin_typeInt read 0 rather than failing on null.
    /// </summary>
    public Json_BuyItem_Ret arr8 = new Json_BuyItem_Ret();
    public int RetInt { get { return JsonRet.ToInt(result, 1000); } }
}

public class Json_BuyItem_Ret
{
    public string tid, tcount, coin_type;
    public int tidInt { get { return JsonRet.ToInt(tid, 0); } }
    public int tcountInt { get { return JsonRet.ToInt(tcount, 0); } }
    public int coin_typeInt { get { return JsonRet.ToInt(coin_type, 0); } }
}

// 好友聊天记录（本地文件）
public class Smsdetail
{
    public string fuid;
    /// <summary>
    /// Starts empty, so a record with no messages yet can be appended to directly.
    /// </summary>
    public List<smstotime> msgs = new List<smstotime>();
}

// 礼物 URL_Lbs / URL_Hiddenshop
public class RecGiftJsonObj
{
    public string result, msg, arr8;
}

public class SendGiftJsonObj
{
    public string result, msg;
    public SendGiftSms arr8;
}

public class SendGiftSms
{
    public string sms, stime, tid;
}

public class RecGiftListJsonObj
{
    public string result, msg;
    public RecGiftItem[] arr8;
}

public class RecGiftItem
{
    public string type, toolid, num;
}

public class HiddenGiftJsonObj
{
    public string result, msg, arr8, arr10;  // arr8 物品id arr10 消息
}
