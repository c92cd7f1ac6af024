/*
 * Holds the shared state of a three-seat card table, the player's item bag, and the client's calls
 * into the host Android code for third-party login, sharing, payment and ads. Desk keeps static
 * seat data in Players, where slot 0 is read as the local player. It turns server seat-enable
 * arrays into per-player change events (20 joined, 21 left) and desk events (2 full, 3 someone
 * left). PlayerBag rebuilds or adjusts the inventory from server data through GameConfig's item
 * list. Plugins stores login credentials in PlayerPrefs, calls static Java methods on
 * HallConfig.packageName, and passes any credentials it obtains to MessageLogic.Login_server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All members are static, so there is one table per process. InitDeskPlayer must run before
/// GetPlayerByID, Clear, IsInDesk or GetSiteIndexBySiteId, because Players starts with null slots
/// and those methods read them directly.
/// </summary>
public static class Desk
{
    /// <summary>
    /// Seat count: NextSite wraps modulo this value, and the lookup loops and the full-desk test in
    /// Update_deskPlayer use it.
    /// </summary>
    public const int DeskPlayerNum = 3;
    public const int DeskMinPlayerNum = 3;
    public const bool IsAutoReady = true;
    public static int Deskid = 0;// 桌号
    public static int DeskType = 0; // 0 完全匹配;1 邀请 2;创建 3 快速开始 4观看 5在线桌子 recent played
    public static int DeskPwd = 0;// 桌子密码
    public static int BaseRate = 0;// 基础倍率
    public static int CoinRate = 0;//金币倍率
    public static int Owner = 0;//创建人
    /// <summary>
    /// Raised with a player and a code. Update_deskPlayer sends 20 on join and 21 on leave, and
    /// Player_event_PlayerChange forwards the type it receives from Player.event_PlayerChange.
    /// </summary>
    public static event Event_Player_Change event_DeskPlayerChangeInfo;

    //用户配置
    public static UserDefDesk UserDesk = new UserDefDesk();
    //桌子里的所有玩家
    public static Player[] Players = new Player[DeskPlayerNum];
    public static byte DiZhuSiteID = 0;
    /// <summary>
    /// Raised by Update_deskPlayer with code 2 when the desk becomes full and code 3 when any seat
    /// is vacated, both with an empty string.
    /// </summary>
    public static event Event_Desk event_Desk;
    /// <summary>
    /// Linear scan over all slots by m_Uid; returns the first match, or null when no slot has that
    /// uid.
    /// </summary>
    public static Player GetPlayerByID(int uid)
    {
        foreach (Player p in Players)
        {
            if (p.m_Uid == uid)
                return p;
        }
        return null;
    }

    /// <summary>
    /// Fills every slot with a fresh Player whose PlayerIndex equals its slot, then subscribes to
    /// the static Player.event_PlayerChange. Each call adds one more subscription, so a second call
    /// makes every change be forwarded twice.
    /// </summary>
    public static void InitDeskPlayer()
    {
        for (int i = 0; i < Players.Length; i++)
        {
            Players[i] = new Player();
            Players[i].PlayerIndex = (byte)i;
        }
        Player.event_PlayerChange += new Event_PlayerChange(Player_event_PlayerChange);
    }

    /// <summary>
    /// Drops the old value, new value and nick, and forwards only the player and the change type.
    /// </summary>
    private static void Player_event_PlayerChange(Player p, int type, long ovalue, long nvalue, string nick)
    {
        event_DeskPlayerChangeInfo(p, type);
    }

    /// <summary>
    /// siteEnable is indexed like Players, so it must not be longer than DeskPlayerNum. The count
    /// taken before the loop makes the full event fire only on the transition. Example: 2 seats
    /// enabled before and all three true after gives p=2, c=3 and event 2; repeating the same array
    /// gives p=3 and no event.
    /// </summary>
    public static void Update_deskPlayer(bool[] siteEnable)
    {
        int p = currDeskPlayerNum;
        bool someoneLeft = false;
        for (int i = 0; i < siteEnable.Length; i++)
        {
            // Joining: Enable is set first, so handlers see the player as seated when code 20
            // arrives.
            if (siteEnable[i] == true && Players[i].Enable == false)
            {//新座位逇人
                Players[i].Enable = true;
                if (event_DeskPlayerChangeInfo != null)
                    event_DeskPlayerChangeInfo.Invoke(Players[i], 20);
            }
            // Leaving: code 21 fires while Enable is still true, so handlers can still read the
            // seat as occupied; only after that is it cleared.
            if (siteEnable[i] == false && Players[i].Enable == true)
            {//离开座位的人
                someoneLeft = true;
                if (event_DeskPlayerChangeInfo != null)
                    event_DeskPlayerChangeInfo.Invoke(Players[i], 21);
                Players[i].Enable = false;
            }
        }

        int c = currDeskPlayerNum;
        if (c == DeskPlayerNum && p < DeskPlayerNum && event_Desk != null)
        {
            event_Desk(2, string.Empty);
        }

        // Fires once per call however many seats emptied. If one player leaves and another joins
        // in the same call on a full desk, p=3 and c=3, so only event 3 is raised.
        if (someoneLeft && event_Desk != null)
            event_Desk(3, string.Empty);
    }


    //获得座位上的玩家,不包括-1座位是对手
    public static Player GetPlayerBySiteId(byte siteid)
    {
        // Slot 0 matches even when it is not enabled, while other slots must be enabled; returns
        // null when nothing matches.
        for (int i = 0; i < DeskPlayerNum; i++)
        {
            if (Players[i] != null && (Players[i].Enable || i == 0))
            {
                if (Players[i].Siteid == siteid)
                    return Players[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike GetPlayerBySiteId, slot 0 must also be enabled here to match.
    /// </summary>
    public static byte GetPlayerIndexBySiteId(byte siteid)
    {
        if (Players != null)
        {
            for (int i = 0; i < DeskPlayerNum; i++)
            {
                if (Players[i] != null && Players[i].Enable && Players[i].Siteid == siteid)
                    return (byte)i;
            }
        }
        return 255;//无效
    }

    //桌面上索引为0-2排序相对于自己的索引
    public static byte GetSiteIndexBySiteId(byte siteid)
    {
        // Walks the seats forward from the local player's seat (Players[0].Siteid) with NextSite
        // and returns the step at which siteid is reached. Example: own seat 2 and siteid 1 give
        // s=2 at i=0, s=0 at i=1, s=1 at i=2, so the result is 2. A siteid of 3 or more never
        // matches and yields 255.
        if (Players != null)
        {
            byte s = Players[0].Siteid;
            for (byte i = 0; i < DeskPlayerNum; i++)
            {
                if (siteid == s)
                    return i;
                s = NextSite(s);
            }
        }
        return 255;//无效
    }

    public static byte GetMySiteID()
    {
        return Players[0].Siteid;
    }

    /// <summary>
    /// Maps a site id to a slot through GetPlayerIndexBySiteId. DeskIndex2PukeHelperIndex returns
    /// its input unchanged, so a missing seat yields 255 here as well.
    /// </summary>
    public static byte GetPukeHelperIndexBySite(byte siteid)
    {
        byte index = GetPlayerIndexBySiteId(siteid);
        return DeskIndex2PukeHelperIndex(index);
    }

    /// <summary>
    /// The local player counts as out of the desk only when both desk id and site id are 0, so seat
    /// 0 at a nonzero desk still counts as seated.
    /// </summary>
    public static bool IsInDesk() //Ture in Desk, False Not in Desk 
    {
        if (Players[0].Deskid == 0 && Players[0].Siteid == 0)
            return false;
        else
            return true;
    }

    /// <summary>
    /// Wraps forward through the seats: 0→1, 1→2, 2→0.
    /// </summary>
    public static byte NextSite(byte site)
    {
        return (byte)((site + 1) % DeskPlayerNum);
    }

    /// <summary>
    /// Counts enabled, non-null slots, giving 0 to DeskPlayerNum; Update_deskPlayer compares this
    /// count before and after applying a seat array.
    /// </summary>
    public static byte currDeskPlayerNum
    {
        get
        {
            byte num = 0;
            if (Players != null)
            {
                for (int i = 0; i < DeskPlayerNum; i++)
                {
                    if (Players[i] != null && Players[i].Enable == true)
                        num++;
                }
            }
            return num;
        }
    }

    //桌子索引转为经典玩法索引
    public static byte DeskIndex2PukeHelperIndex(byte index)
    {
        // Identity mapping: desk slot indexes and helper indexes are the same, including 255.
        return index;
    }

    //调用该函数情况，1/接受桌子解散，2/掉线重连重置桌子信息
    public static void Clear()
    {
        // DeskType and DeskPwd are not reset here. Player slots are cleared through Player.Clear
        // rather than replaced, so the same Player objects stay in the array.
        Deskid = 0;
        BaseRate = 0;
        CoinRate = 0;
        Owner = 0;
        DiZhuSiteID = 0;

        UserDesk.Clear();

        for (int i = 0; i < Players.Length; i++)
        {
            Players[i].Clear();
        }
    }
}

/////////////////////////////////////////
public class PrizeItem
{
    public int PrizeType;
    public long PrizeVal;
}

/////////////////////////////////////////
public class achieve
{
    public int id;
    public long val;
}

//用户配置
public class UserDefPlayer
{
    public void Clear()
    {

    }
}

////用户配置
public class UserDefDesk
{
    public void Clear()
    {

    }
}

//玩家背包
public class PlayerBag
{
    public List<ItemSrc> MyItem = new List<ItemSrc>();		//自己的物品
    public List<ItemSrc> RecItem = new List<ItemSrc>();		//兑奖物品

    /// <summary>
    /// Returns the first MyItem entry whose Srcid matches, or null.
    /// </summary>
    public ItemSrc FindItem(int itemid)
    {
        for (int i = 0; i < MyItem.Count; i++)
        {
            if (MyItem[i].Srcid == itemid)
                return MyItem[i];
        }
        return null;
    }

    /// <summary>
    /// Despite the name, returns the matching ItemSrc from RecItem itself rather than a count; null
    /// when absent.
    /// </summary>
    public ItemSrc GetRevItemCountByID(int itemid)
    {
        for (int i = 0; i < RecItem.Count; i++)
        {
            if (RecItem[i].Srcid == itemid)
                return RecItem[i];
        }
        return null;
    }

    /// <summary>
    /// A negative num consumes items: an existing entry is adjusted and floored at 0 but stays in
    /// the list, e.g. Count 3 with num -5 becomes 0. A new entry is created only for a positive
    /// num, via CloneItem, and is skipped when CloneItem returns null.
    /// </summary>
    public void AddItem(int itemid, int num)
    {
        bool have = false;
        for (int i = 0; i < MyItem.Count; i++)
        {
            if (MyItem[i].Srcid == itemid)
            {
                have = true;
                MyItem[i].Count += num;
                if (MyItem[i].Count < 0)
                    MyItem[i].Count = 0;
                break;
            }
        }

        if (have == false && num > 0)
        {
            ItemSrc item = GameConfig.SrcItemList.CloneItem(itemid, num);
            if (item != null)
                MyItem.Add(item);
        }
    }

    // 接收背包物品
    public void DecodeItem(Json_GetBag_Type items)
    {
        // Only a RetInt of 0 replaces the bag; any other code leaves both lists untouched. On
        // success both lists are emptied first, so a null or empty arr8 yields an empty bag.
        if (items.RetInt == 0)
        {
            MyItem.Clear();
            RecItem.Clear();
            if (items.arr8 != null && items.arr8.Length > 0)
            {
                for (int i = 0; i < items.arr8.Length; i++)
                {
                    // Entries with a zero or negative count are dropped.
                    if (items.arr8[i].numInt <= 0)
                    {
                        continue;
                    }

                    ItemSrc item = GameConfig.SrcItemList.CloneItem(items.arr8[i].Itemid, items.arr8[i].numInt);
                    if (item != null)
                    {
                        // typeInt 1 goes to MyItem and 2 to RecItem; any other type, or an id
                        // CloneItem cannot build, is logged and skipped.
                        if (items.arr8[i].typeInt == 1) // 物品
                        {
                            MyItem.Add(item);
                        }
                        else if (items.arr8[i].typeInt == 2)// 兑奖
                        {
                            RecItem.Add(item);
                        }
                        else
                        {
                            Debug.LogError("not find type=" + items.arr8[i].typeInt);
                        }
                    }
                    else
                    {
                        Debug.LogError("not find item =" + items.arr8[i].Itemid);
                    }
                }
            }
        }
    }
}

/// <summary>
/// Each Android call builds a fresh AndroidJavaClass for HallConfig.packageName, returns quietly
/// when its raw class pointer is zero, and logs exceptions from the call instead of rethrowing
/// them.
/// </summary>
public class Plugins
{
    public const string PLAYER_UID_ = "PLAYER_UID_";
    public const string PLAYER_PWD_ = "PLAYER_PWD_";
    public const string PLAYER_SP_ = "PLAYER_SP_";
    /// <summary>
    /// PlayerPrefs keys for the stored Wx login pair: written by LoginWxSave, read by LoginWxGet
    /// and removed by LoginWxDel.
    /// </summary>
    public const string PLAYER_WX_OPENID = "PLAYER_WX_OPENID";
    public const string PLAYER_WX_PWD = "PLAYER_WX_PWD";

    public const string PLAYER_THIRD_ACCOUNT = "PLAYER_THIRD_ACCOUNT";

    public const int LOGIN_SP_WX = 102; //登录网关渠道标识-微信
    public const int LOGIN_SP_OPPO = 103;//登录网关渠道标识
    public const int LOGIN_SP_TMGP = 104;//登录网关渠道标识-应用宝

    /// <summary>
    /// Set to the code passed to ThirdLoginCallback, and reset to empty when that login fails.
    /// </summary>
    public static string ThirdAccount = string.Empty;
    /// <summary>
    /// Set to LOGIN_SP_WX by LoginWx() only on the path without a third-party account.
    /// </summary>
    public static int LoginSp;

    /// <summary>
    /// With a third-party account configured, only the LOGIN_SP_TMGP channel goes on to the native
    /// Wx login, and the stored pair is not read. Otherwise a stored pair logs straight in to the
    /// game server, and if either value is missing the native login is started instead.
    /// </summary>
    public static void LoginWx()
    {
        if(GameConfig.ThirdAcccount > 0)
        {
            if (GameConfig.ThirdSpLogin == LOGIN_SP_TMGP)
			{
                LoginWxAndroid();
            }
            return;
		}

        LoginSp = LOGIN_SP_WX;

        string uname = string.Empty;
        string pwd = string.Empty;
        bool login = LoginWxGet(ref uname, ref pwd);
        if (login)
        {
            MessageLogic.Login_server(uname, pwd);
        }
        else
        {
            LoginWxAndroid();
        }
    }

    /// <summary>
    /// Calls the native loginQq method when a third-party account is configured on the
    /// LOGIN_SP_TMGP channel.
    /// </summary>
    public static void LoginQq()
	{
        if (GameConfig.ThirdAcccount > 0)
        {
            if (GameConfig.ThirdSpLogin == LOGIN_SP_TMGP)
            {
                using (AndroidJavaClass jc = new AndroidJavaClass(HallConfig.packageName))
                {
                    if (jc.GetRawClass().ToInt32() == 0)
                        return;
                    try
                    {
                        jc.CallStatic("loginQq");
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("jc.CallStatic(\"loginQq\": StackTrace=" + e.StackTrace + ", Message=" + e.Message);
                    }
                }
            }
            return;
        }
    }

    public static void LoginWxAndroid()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(HallConfig.packageName))
        {
            if (jc.GetRawClass().ToInt32() == 0)
                return;
            try
            {
                jc.CallStatic("loginWx");
            }
            catch (Exception e)
            {
                Debug.LogError("jc.CallStatic(\"loginWx\": StackTrace=" + e.StackTrace + ", Message=" + e.Message);
            }
        }
    }

    /// <summary>
    /// Coroutine, so it must be run with StartCoroutine. It posts the device and game identity plus
    /// the code, with skey set to MessageData.PwdMd5 of the code followed by GameCurrSP, then
    /// yields until the response arrives.
    /// </summary>
    public static IEnumerator LoginWx(string code)
    {
        Json_LoginWxRet_Type ret = null;
        WWWForm form = new WWWForm();
        form.AddField("type", (int)Application.platform);
        form.AddField("sp", GameConfig.GameCurrSP);
        form.AddField("gameid", GameConfig.GameId);
        form.AddField("channel", GameConfig.GameChannel);
        form.AddField("ver", GameConfig.VersionId);
        form.AddField("imei", SystemInfo.deviceUniqueIdentifier);
        form.AddField("code", code);
        form.AddField("skey", MessageData.PwdMd5(code + GameConfig.GameCurrSP));

        WWW www = new WWW(GameConfig.URL_LOGIN_WX, form);
        Debug.Log("www=" + www.url);
        yield return www;
        Debug.Log("text length=" + (www.text != null ? www.text.Length : 0));

        if (www.error == null)
        {
            ret = LitJson.JsonMapper.ToObject<Json_LoginWxRet_Type>(www.text);
            if (ret != null)
            {
                // A nonzero ret shows the server's own message text; zero passes the returned
                // uname and pwd to Login_server.
                if (ret.ret != 0)
                {
                    UIManage.Self.GetFrm<UIFrmTips>().Show(ret.str, 3.0f);
                }
                else
                {
                    MessageLogic.Login_server(ret.uname, ret.pwd);
                }
            }
        }

        // A transport error or a null parse result shows the generic failure tip. A parsed nonzero
        // ret has already shown its own text and does not reach here.
        if (www.error != null || ret == null)
        {
            Debug.LogError(www.error);
            UIManage.Self.GetFrm<UIFrmTips>().Show("微信登录失败~", 3.0f);
        }
    }

    public static void LoginWxSave(string uname, string pwd)
    {
        PlayerPrefs.SetString(PLAYER_WX_OPENID, uname);
        PlayerPrefs.SetString(PLAYER_WX_PWD, pwd);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Out values keep whatever the caller passed when a key is missing; the result is true only
    /// when neither value equals string.Empty.
    /// </summary>
    public static bool LoginWxGet(ref string uname, ref string pwd)
    {
        if (PlayerPrefs.HasKey(PLAYER_WX_OPENID))
        {
            uname = PlayerPrefs.GetString(PLAYER_WX_OPENID);
        }

        if (PlayerPrefs.HasKey(PLAYER_WX_PWD))
        {
            pwd = PlayerPrefs.GetString(PLAYER_WX_PWD);
        }

        if (uname != string.Empty && pwd != string.Empty)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Removes both keys but does not call PlayerPrefs.Save, unlike LoginWxSave.
    /// </summary>
    public static void LoginWxDel()
    {
        if (PlayerPrefs.HasKey(PLAYER_WX_OPENID))
        {
            PlayerPrefs.DeleteKey(PLAYER_WX_OPENID);
        }

        if (PlayerPrefs.HasKey(PLAYER_WX_PWD))
        {
            PlayerPrefs.DeleteKey(PLAYER_WX_PWD);
        }
    }

    /// <summary>
    /// Passes all six strings unchanged, in this order, to the native share method.
    /// </summary>
    public static void Share(string thumbImageStr, string mediaType, string shareTo, string text, string title, string url)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(HallConfig.packageName))
        {
            if (jc.GetRawClass().ToInt32() == 0)
                return;
            try
            {
                jc.CallStatic("share", thumbImageStr, mediaType, shareTo, text, title, url);
            }
            catch (Exception e)
            {
                Debug.LogError("jc.CallStatic(\"share\": StackTrace=" + e.StackTrace + ", Message=" + e.Message);
            }
        }
    }

    public static void ThirdLogin()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(HallConfig.packageName))
        {
            if (jc.GetRawClass().ToInt32() == 0)
                return;
            try
            {
                jc.CallStatic("thirdLogin");
            }
            catch (Exception e)
            {
                Debug.LogError("jc.CallStatic(\"thirdLogin\": StackTrace=" + e.StackTrace + ", Message=" + e.Message);
            }
        }
    }

    /// <summary>
    /// Sends the code together with the login channel and device id to the thirdLogin API; the
    /// reply arrives in ThirdLoginRetCallback.
    /// </summary>
    public static void ThirdLoginCallback(string code)
    {
        Dictionary<string, string> requestHead = new Dictionary<string, string>()
        {
            { "req_sp", GameConfig.ThirdSpLogin + string.Empty},
            { "req_imei", SystemInfo.deviceUniqueIdentifier },
            { "req_code", code + string.Empty },
        };

        ThirdAccount = code;
        ApiWWW.request("Login", "thirdLogin", requestHead, null, ThirdLoginRetCallback);
    }

    /// <summary>
    /// Success needs status 0 and a non-empty body. A parse error or missing field is logged and
    /// falls through to the failure path, which clears ThirdAccount and shows the failure tip.
    /// </summary>
    static void ThirdLoginRetCallback(int status, string msg, object arg, string text)
    {
        ThirdLoginRet req = new ThirdLoginRet();
        try
        {
            if (status == 0 && text != string.Empty)
            {
                req = LitJson.JsonMapper.ToObject<ThirdLoginRet>(text);
                MessageLogic.Login_server(req.data.uname, req.data.pwd);
                return;
            }
        }
        catch (Exception e)
        {
            Debug.LogError("UiFrmPay.ThirdLoginRetCallback: StackTrace=" + e.StackTrace + ", Message=" + e.Message);
        }
        ThirdAccount = string.Empty;
        Debug.LogError(msg);
        UIManage.Self.GetFrm<UIFrmTips>().Show("登录失败~", 3.0f);
    }

    /// <summary>
    /// Builds the role info from the local player in slot 0; a VIP level GetVip does not find falls
    /// back to the first VipInfo entry. The native side receives the JSON, a '|' and the original
    /// code joined into one string.
    /// </summary>
    public static void ThirdGetRoleInfo(string code)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(HallConfig.packageName))
        {
            if (jc.GetRawClass().ToInt32() == 0)
                return;
            try
            {
                ThirdRoleInfo data = new ThirdRoleInfo();
                Player player = Desk.Players[0];
                VipConfig vipconfig = GameConfig.VipConfig;
                Vip vip = vipconfig.GetVip(player.VipLevel);
                if (vip == null)
                {
                    vip = vipconfig.VipInfo[0];
                }

                data.gameid = GameConfig.GameId;
                data.uid = player.Uid;
                data.nick = player.Nick;
                data.level = GameSDK.GetVipLevelByCoin6(player.m_Coin6);
                data.vip = vipconfig.GetVipIndex(vip);
                data.coin = (int)player.m_Coin0;

                string json = LitJson.JsonMapper.ToJson(data) + "|" + code;
                jc.CallStatic("getRoleInfoCallback", json);
            }
            catch (Exception e)
            {
                Debug.LogError("jc.CallStatic(\"getRoleInfoCallback\": StackTrace=" + e.StackTrace + ", Message=" + e.Message);
            }
        }
    }

    /// <summary>
    /// Sends type and the stored third account back to the native side, or an empty string when no
    /// account is stored.
    /// </summary>
    public static void ThirdGetAccount(string type)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(HallConfig.packageName))
        {
            if (jc.GetRawClass().ToInt32() == 0)
                return;
            try
            {
                string account = string.Empty;

                if (PlayerPrefs.HasKey(PLAYER_THIRD_ACCOUNT))
                {
                    account = PlayerPrefs.GetString(PLAYER_THIRD_ACCOUNT);
                }

                jc.CallStatic("thirdGetAccountCallback", type, account);
            }
            catch (Exception e)
            {
                Debug.LogError("jc.CallStatic(\"thirdGetAccountCallback\": StackTrace=" + e.StackTrace + ", Message=" + e.Message);
            }
        }
    }

    /// <summary>
    /// A null or empty msg deletes the stored account and anything else replaces it; either way the
    /// change is saved at once.
    /// </summary>
    public static void ThirdSetAccount(string msg)
    {
        if (string.IsNullOrEmpty(msg))
            PlayerPrefs.DeleteKey(PLAYER_THIRD_ACCOUNT);
        else
            PlayerPrefs.SetString(PLAYER_THIRD_ACCOUNT, msg);

        PlayerPrefs.Save();
    }

    public static void ThirdPayG2T()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(HallConfig.packageName))
        {
            if (jc.GetRawClass().ToInt32() == 0)
                return;
            try
            {
                jc.CallStatic("thirdPayG2T");
            }
            catch (Exception e)
            {
                Debug.LogError("jc.CallStatic(\"thirdPayG2T\": StackTrace=" + e.StackTrace + ", Message=" + e.Message);
            }
        }
    }

    /// <summary>
    /// Forwards the custom string to the pay frame's DoPay.
    /// </summary>
    public static void ThirdPayT2G(string custom)
    {
        UiFrmPay.Self.DoPay(custom);
    }

    public static void PlayAd(string key)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(HallConfig.packageName))
        {
            if (jc.GetRawClass().ToInt32() == 0)
                return;
            try
            {
                jc.CallStatic("playAd", key);
            }
            catch (Exception e)
            {
                Debug.LogError("jc.CallStatic(\"playAd\": StackTrace=" + e.StackTrace + ", Message=" + e.Message);
            }
        }
    }

    /// <summary>
    /// Hands the ad key to AdManager.GetBonus.
    /// </summary>
    public static void PlayAdCallback(string key)
    {
        AdManager.Self.GetBonus(key);
    }

    public static void OnLogin()
    {
        AdManager.Self.GetConf();
    }
}


/// <summary>
/// Shape of the thirdLogin response as read by LitJson; only data.uname and data.pwd are used.
/// </summary>
class ThirdLoginRet
{
    public ThirdLoginData data;
}

class ThirdLoginData
{
    public string uname;
    public string pwd;
    public int sex;
    public int head;
}

/// <summary>
/// Serialized by LitJson in ThirdGetRoleInfo, so the field names become the JSON keys.
/// </summary>
class ThirdRoleInfo
{
    public int gameid;
    public int uid;
    public string nick;
    public int level;
    public int vip;
    public int coin;
}
