/*
 * Checks whether the app needs an update and prompts the player. Half a second after Start, a
 * GameVer/check request goes out through ApiWWW. Its JSON reply stores the download URL in the
 * shared static VerInfo and, for update levels 1 or 2, shows UIFrmTop with the description. A
 * second route, appupdate then CheckVer, queries a randomly chosen version URL and reads an XML
 * reply through Decode_Update_msg, which also fills the share fields. Choosing option 0 in the
 * prompt opens the URL and exits the app.
 */
using System.Xml;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class GameVerInterface : MonoBehaviour
{
    /// <summary>
    /// Shared by the instance callbacks and the static helpers; each decode overwrites
    /// AppGameUpdateURL, so the latest reply decides what OpenUpdate opens.
    /// </summary>
    public static GameVerInfo VerInfo = new GameVerInfo();

    void Start()
    {
        StartCoroutine(DelayCheckAndroidVer());
    }

    public void CheckAPPVer() {
    }

    /// <summary>
    /// Exe程序检测版本,新的协议   .net
    /// </summary>
    public void CheckAndroidVer()
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // Sends no parameters; the reply arrives in CheckAndroidVerCallback.
        ApiWWW.request(@"GameVer", @"check", dic, null, new ApiWWWCallback(CheckAndroidVerCallback));
    }

    /// <summary>
    /// Delays the check by 0.5 seconds so it does not run in the same frame as Start.
    /// </summary>
    System.Collections.IEnumerator DelayCheckAndroidVer(){
        yield return new WaitForSeconds(0.5f);
        CheckAndroidVer();
    }

    void CheckAndroidVerCallback(int status, string msg, System.Object arg, string text)
    {
        var retcheckVerInfo = new GameVerCheckRet();

        try {
            //有通知推荐升级
            if (status == 0 && text != string.Empty)
            {
                retcheckVerInfo = LitJson.JsonMapper.ToObject<GameVerCheckRet>(text);
                if (retcheckVerInfo.data != null)
                {
                    int update = retcheckVerInfo.data.update;
                    var tip = retcheckVerInfo.data.desc;

                    // Stored before the level is tested, so even update 0 replaces the URL.
                    VerInfo.AppGameUpdateURL = retcheckVerInfo.data.url;
                    if (update == 0) {
                        
                    } else if (update == 1) //普通推荐升级
                    {
                        if (VerInfo.AppGameUpdateURL.Length > 0)
                        {
							UIFrmTop uitop = UIManage.Self.GetFrm<UIFrmTop>();
                            uitop.OnOperRet += frm_OnOperRet;
                            uitop.Show(1, tip);
                            // Returning here skips AllConfigCheck for a level-1 prompt with a URL;
                            // the other paths, including level 2 and parse errors, reach it.
                            return;
                        }
                    }
                    else if (update == 2) //强制升级
                    {
						// Level 2 shows the prompt even without a URL, in which case OpenUpdate
						// only exits the app.
						UIFrmTop uitop = UIManage.Self.GetFrm<UIFrmTop>();
						uitop.OnOperRet += frm_OnOperRet;
                        uitop.Show(2,tip);
                    }
                }
            }
        } catch(Exception ex) {
            Debug.LogError("GameVerInterface.CheckAndroidVerCallback: StackTrace=" + ex.StackTrace + ", Message=" + ex.Message);
        }

        MessageLogic.getInstance().AllConfigCheck();

    }

    void CheckExeAppVer() {
    }
    //取得游戏的版本信息
    public static void GetGameVerInfo()
    {
        if (HallConfig.IsUnity3dPack)
            return;

        using (AndroidJavaClass jo = new AndroidJavaClass(HallConfig.packageName))
        {
            // A zero raw class handle is treated as no class, so nothing is called.
            if (jo.GetRawClass().ToInt32() == 0)
                return;

            try
            {
                // Any failure of the Java call is swallowed, leaving VerInfo unchanged.
                string msg = jo.CallStatic<string>("GetGameVerInfo", new object[0] { });
                if(msg != null && msg.Length > 0)
                	SetGameVerInfo(msg);
            }
            catch (Exception)
            {
            }
        }
    }

    public static void SetGameVerInfo(string xml)
    {
        string _tip = string.Empty;
       // The tip and the update level are discarded; only the VerInfo fields change.
       Decode_Update_msg(xml, ref _tip);
    }

    /**
    * 解码游戏更新信息
    * @param info
    */
    static int Decode_Update_msg(string msg, ref string tip)
    {
        int ret = 0;

        try
        {
            XmlDocument xml = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities.
            xml.XmlResolver = null;

            xml.LoadXml(msg);
            XmlNode root = xml.SelectSingleNode("root");
            XmlNode node = root.SelectSingleNode("data");
            // Expects root/data with upstate, url and title, then root/share with msg and surl; a
            // missing node or attribute throws a NullReferenceException that the catch logs.
            ret = System.Convert.ToInt32(node.Attributes["upstate"].Value);
            VerInfo.AppGameUpdateURL = node.Attributes["url"].Value;
            tip = node.Attributes["title"].Value;

            // Fields are set in order, so if share is missing, the data values and upstate level
            // are already stored and upstate is still returned.
            node = root.SelectSingleNode("share");
            VerInfo.ShareMsg = node.Attributes["msg"].Value;
            VerInfo.URLScanMa = node.Attributes["surl"].Value;
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }

        // Stays 0, meaning no update, when parsing fails before upstate is read.
        return ret;
    }



    void appupdate(string str)
    {
        // Needs exactly four underscore-separated parts and ignores the first: "a_b_c_d" sets
        // m_pName to b, m_Qdid to c and m_Vercode to d. Any other count does nothing.
        string[] v = str.Split('_');

        if (v.Length == 4)
        {
            VerInfo.m_pName = v[1];
            VerInfo.m_Qdid = v[2];
            VerInfo.m_Vercode = v[3];

            CheckVer();
        }
    }

    static void OpenUpdate()
    {
        if (VerInfo.AppGameUpdateURL.Length > 0)
        {
            GameSDK.OpenNewURL(VerInfo.AppGameUpdateURL);
        }

        // Exits the app whether or not a URL is known.
        GameSDK.ExitApp();
    }



    void CheckVer()
    {
        // The integer Range excludes its maximum, so i is always a valid index into URL_CheckVer.
        int i = UnityEngine.Random.Range(0, GameConfig.URL_CheckVer.Length);
        // The math parameter carries the numeric value of Application.platform.
        string url = GameConfig.URL_CheckVer[i] + "?"
            + "gid=" + GameConfig.GameId
            + "&sp=" + GameConfig.GameCurrSP
            + "&math=" + (int)(Application.platform)
            + "&qdid=" + VerInfo.m_Qdid
            + "&ver=" + VerInfo.m_Ver
            + "&vercode=" + VerInfo.m_Vercode
            + "&pname=" + VerInfo.m_pName;
        
        Debug.Log("url=" + url);
        // Runs on UIManage.Self as the coroutine host; the reply goes to WWWCallBack.
        UIManage.Self.StartCoroutine(GameWWW.WWW(url, null, 3, 3.0f, 0.0f, new GameWWW.WWWCallBack(WWWCallBack), null));

    }

    void WWWCallBack(int result, float btime, float etime, float delaytime, WWW www, System.Object arg)
    {
        string tip = string.Empty;
        // Failed, erroneous or empty replies are ignored without logging.
        if (result == 0 && www.error == null && www.text != null && www.text.Length > 0)
        {
            Debug.Log("GameVerInterface: WWWCallBack:=" + www .text);
            int update = Decode_Update_msg(www.text, ref tip);
            // Uses the same levels as the JSON route, but this route has no early return and does
            // not call AllConfigCheck.
            if (update == 1)
            {
                if (VerInfo.AppGameUpdateURL.Length > 0)
                {
                    UIFrmTop uitop = UIManage.Self.GetFrm<UIFrmTop>();
                    uitop.OnOperRet += frm_OnOperRet;
                    uitop.Show(1, tip); 
                }
            }
            else if (update == 2)
            {
                UIFrmTop uitop = UIManage.Self.GetFrm<UIFrmTop>();
                uitop.OnOperRet += frm_OnOperRet;
                uitop.Show(2, tip);
            }
        }

    }

    /// <summary>
    /// Receives the option the player picked in UIFrmTop; only 0 triggers OpenUpdate, and any other
    /// value does nothing here.
    /// </summary>
    void frm_OnOperRet(int val)
    {
        if (val == 0)
            OpenUpdate();
    }
}

/// <summary>
/// Gid, Sp and m_Gamever read GameConfig on every access; the other fields hold their defaults
/// until a reply or appupdate sets them.
/// </summary>
public class GameVerInfo
{
    public string Gid
    {
        get
        {
            return GameConfig.GameId.ToString();
        }
    }
    public string Sp
    {
        get
        {
            return GameConfig.GameCurrSP.ToString();
        }
    }
    public string m_Qdid = "0";
    public string m_Ver = string.Empty;
    public string m_Vercode = "1";
    public string m_pName = string.Empty;
    public string m_Gamever
    {
        get
        {
            return GameConfig.VersionId.ToString();
        }
    }
    public string ShareMsg = string.Empty;
    public string ShareURL = string.Empty;
    public string URLScanMa = string.Empty;
    public string AppGameUpdateURL = string.Empty;
}


///<summary>
///版本检测反回协议
///</summary>
public class GameVerCheckRet
{
    /// <summary>
    /// Matches a JSON reply shaped like {"data":{"update":n,"url":...,"desc":...}}; the callback
    /// skips everything when data is null.
    /// </summary>
    public GameVerCheckData data;
}

public class GameVerCheckData
{
    /// <summary>
    /// The callback treats 0 as no update, 1 as a recommended update and 2 as a forced update.
    /// </summary>
    public int update;
    public string url;
    public string desc;

}
