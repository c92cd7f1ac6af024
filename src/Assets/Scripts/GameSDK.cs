/*
 * Static helpers for unix-time conversion and platform checks. They save and read the last login
 * in PlayerPrefs, keyed by game id, and trim NUL-padded fixed-length strings. They also sign
 * recharge strings with MD5, split chat broadcasts into nick and text, and map m_Coin6 to a level
 * and a level band. Apart from the constant key and PlayerPrefs, the methods share no state.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// 平台相关的小工具
/// </summary>
public static class GameSDK
{
    /// <summary>
    /// Appended to the input before hashing in GetInputMoneyKey.
    /// </summary>
    const string InputMoneyKey = "INPUT_MONEY_KEY_PLACEHOLDER";     // 充值签名的密钥

    /// <summary>当前 unix 时间（秒）</summary>
    public static long GetCurrTime()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    /// <summary>unix 时间（秒）转本地时间</summary>
    public static DateTime GetNoralTime(string unixSeconds)
    {
        // Throws if the string is not a whole number of seconds.
        return DateTimeOffset.FromUnixTimeSeconds(long.Parse(unixSeconds)).LocalDateTime;
    }

    public static bool IsPad()
    {
        return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
    }

    public static bool IsWebPlayer()
    {
        return Application.platform == RuntimePlatform.WebGLPlayer;
    }

    public static void OpenNewURL(string url)
    {
        Application.OpenURL(url);
    }

    public static void ExitApp()
    {
        Application.Quit();
    }

    /// <summary>保存最后登陆的帐号</summary>
    public static void SavePlayerInfo(int gameId, string userid, string pwd, int sp)
    {
        PlayerPrefs.SetString(Plugins.PLAYER_UID_ + gameId, userid);
        // A 32-character value is taken as an MD5 already and stored as is; anything else is
        // hashed first.
        PlayerPrefs.SetString(Plugins.PLAYER_PWD_ + gameId, pwd.Length == 32 ? pwd : MessageData.PwdMd5(pwd));   // 存 md5, 不存明文
        PlayerPrefs.SetInt(Plugins.PLAYER_SP_ + gameId, sp);
        PlayerPrefs.Save();
    }

    public static bool GetPlayerInfo(int gameId, ref string userid, ref string pwd, ref int sp)
    {
        // With no saved account, the ref arguments are left unchanged and false is returned.
        if (!PlayerPrefs.HasKey(Plugins.PLAYER_UID_ + gameId))
        {
            return false;
        }
        userid = PlayerPrefs.GetString(Plugins.PLAYER_UID_ + gameId);
        pwd = PlayerPrefs.GetString(Plugins.PLAYER_PWD_ + gameId);
        sp = PlayerPrefs.GetInt(Plugins.PLAYER_SP_ + gameId);
        return userid != string.Empty;
    }

    /// <summary>定长字段读出的字符串去掉 '\0' 之后的部分</summary>
    public static string GetUTF8String(string str)
    {
        int end = str.IndexOf('\0');
        // Example: "abc\0\0" becomes "abc"; a string without a NUL comes back whole.
        return end >= 0 ? str.Substring(0, end) : str;
    }

    public static string GetInputMoneyKey(string str)
    {
        return GameMath.getMd5Hash(str + InputMoneyKey);
    }

    /// <summary>
    /// 喇叭消息 "[5aaec9]昵称:[-]内容" 拆成昵称和内容
    /// </summary>
    public static void GetNickAndChatByChatMsg(string msg, ref string nick, ref string chat)
    {
        // Matches an optional 6-hex colour tag, then the shortest text up to the first ":[-]",
        // then the rest; Singleline lets the content span lines. Without a match, nick is empty
        // and the whole message becomes the chat.
        Match m = Regex.Match(msg, @"^(?:\[[0-9a-fA-F]{6}\])?(.*?):\[-\](.*)$", RegexOptions.Singleline);
        nick = m.Success ? m.Groups[1].Value : string.Empty;
        chat = m.Success ? m.Groups[2].Value : msg;
    }

    /// <summary>
    /// 等级（0..30）：第 n 级需要 m_Coin6 达到 100*n*n
    /// </summary>
    public static int GetVIPLevel(long coin6)
    {
        int lv = 0;
        // Example: 2500 gives level 5 (100*5*5 = 2500), since level 6 needs 3600; the result is
        // capped at 30.
        while (lv < 30 && coin6 >= 100L * (lv + 1) * (lv + 1))
        {
            lv++;
        }
        return lv;
    }

    /// <summary>等级段 0..5（每 5 级一段，对应 ConstString.LevelName）</summary>
    public static int GetVipLevelByCoin6(long coin6)
    {
        // Divides the level by 5 and caps the result: levels 0-4 give 0 and levels 25-30 give 5.
        return Math.Min(GetVIPLevel(coin6) / 5, 5);
    }
}

/// <summary>
/// 打包配置
/// </summary>
public static class HallConfig
{
    public static string packageName = string.Empty;   // Android 侧 Java 类名（由 com.garratia.utils.Utils.GetGameString 得到）
    public static bool IsUnity3dPack;                   // 编辑器里运行
}
