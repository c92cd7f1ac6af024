/*
 * Runs a paid action window. ShowIdx resets the window, shows the cost taken from
 * GameConfig.LbsCaiShenCost as "amount_coinIndex", and picks a tip panel by idx. btnBai plays a
 * rotation and after one second checks the player's coin balance. If the balance is too low it
 * shows the no-money panel, and otherwise it posts a signed form to URL_MoneyCost and waits up to
 * ten seconds. ResponseCaishen maps the server's ret to codes 1 to 4 and raises them through the
 * static event_CaishenCallback, which Init subscribes CaishenCallback to. Codes 1 and 2 reopen the
 * window through ShowIdx, and codes 3 and 4 close it and show a tip.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using LitJson;
public class Caishen : UIFrmBase
{
    /// <summary>
    /// Static, so it is shared by every Caishen instance. Init adds CaishenCallback to it.
    /// </summary>
    public static event EventCaishenCallback event_CaishenCallback;

    [SerializeField]
    private GameObject caishentips;

    [SerializeField]
    private UILabel lbcost;
    [SerializeField]
    private UILabel lbtimes;
    /// <summary>
    /// Holds the label's original text, used as the format template in ShowIdx.
    /// </summary>
    string lbtimesTxt = string.Empty;
    [SerializeField]
    private GameObject[] Tipsobj;
    [SerializeField]
    private GameObject nomoney;
    [SerializeField]
    private UILabel lbnomoeny;

    [SerializeField]
    private TweenRotation CaishenAni;
    [SerializeField]
    private GameObject btn0;
    [SerializeField]
    private GameObject btn1;
    /// <summary>
    /// Blocks repeated taps while the animation or request is running. It is reset by ShowIdx and
    /// by the not-enough-coin path.
    /// </summary>
    private bool isbai = false;
    private string[] caishencost = new string[] { };

    protected override void Init()
    {
        base.Init();
        lbtimesTxt = lbtimes.text;
        event_CaishenCallback += CaishenCallback;
    }

    /// <summary>
    /// show出财神界面
    /// idx=0 显示贺年图片
    /// idx=1 显示超过单日上限图片
    /// idx=2 显示由于游戏崩溃无法领奖
    /// idx=3 财神次数上限
    /// </summary>
    /// <param name="idx"></param>
    /// <param name="ret"></param>
    public void ShowIdx(int idx, string ret)
    {
        Show();
        Player player = Desk.Players[0];
        string vipname = string.Empty;
        // Falls back to the first VipConfig entry when the player has no VipInfo.
        if (player.VipInfo == null)
        {
            vipname = GameConfig.VipConfig.VipInfo[0].VipName;
        }
        else
        {
            vipname = player.VipInfo.VipName;
        }
        nomoney.SetActive(false);
        caishencost = GameConfig.LbsCaiShenCost.Split('_');
        // For example, a config of "1000_0" shows "1000" followed by CoinName[0].
        lbcost.text = caishencost[0] + ConstString.CoinName[int.Parse(caishencost[1])];
        lbtimes.text = string.Format(lbtimesTxt, vipname, 0, 0);
        // The times label is filled in but kept hidden.
        lbtimes.gameObject.SetActive(false);

        isbai = false;
        CaishenAni.transform.localRotation = Quaternion.Euler(Vector3.zero);
        CaishenAni.enabled = false;
        switch (idx)
        {
            case 1:
                Tipsobj[0].SetActive(false);
                Tipsobj[1].SetActive(true);
                UIManage.Self.GetFrm<UIFrmGetCoin>().Show(ret);
                break;
            case 2:
                Tipsobj[0].SetActive(false);
                Tipsobj[1].SetActive(true);
                UIManage.Self.ShowAllSuccesTips(ret, 5);
                break;
            // Case 3 leaves Tipsobj as it was and only opens the limit panel.
            case 3:
                cishushangxian();
                break;
            default:
                Tipsobj[0].SetActive(true);
                Tipsobj[1].SetActive(false);
                break;
        }
        caishentips.SetActive(true);
    }

    public void btnBai()
    {
        if (!isbai)
        {
            isbai = true;
            CaishenAni.enabled = true;
            StartCoroutine(bai());
        }
    }

    IEnumerator bai()
    {
        // The one-second delay lets the rotation play before the balance check.
        yield return new WaitForSeconds(1f);
        string[] caishencost = GameConfig.LbsCaiShenCost.Split('_');
        // Only the amount is compared against m_Coin0, and the coin index is used just for the
        // label text.
        if (Desk.Players[0].m_Coin0 < long.Parse(caishencost[0]))
        {
            isbai = false;
            CaishenAni.transform.localRotation = Quaternion.Euler(Vector3.zero);
            CaishenAni.enabled = false;
            nomoney.SetActive(true);
            btn0.SetActive(true);
            btn1.SetActive(false);
            lbnomoeny.text = ConstString.CoinName[int.Parse(caishencost[1])] + ConstString.Constring.strBuZu;
        }
        else
        {
            // isbai stays true while the request is pending, so further taps do nothing.
            StartCoroutine(RequestCaishen(long.Parse(caishencost[0])));
        }
    }

    void cishushangxian()
    {
        nomoney.SetActive(true);
        btn0.SetActive(false);
        btn1.SetActive(true);
        // "\n" is passed as the format argument to put a line break into the tip.
        lbnomoeny.text = string.Format(ConstString.Constring.strCTip2, "\n");
    }

    public void close()
    {
        Hide();
        UIManage.Self.ShowRoom();
    }

    public void sm_chongzhi()
    {
        // 打开商城
        UIManage.Self.ShowChongzhi();
        
    }

    public void sm_moneyclose()
    {
        nomoney.SetActive(false);
    }

    public void sm_upgrade()
    {
    }

    IEnumerator RequestCaishen(long val)
    {
        int currtime = MessageLogic.Time_Server;
        // Hashes the same values sent as arr0 to arr5, in the same order. The leading int 6 joins
        // the string as text, matching arr0.
        string skey = MessageData.PwdMd5(6 + Desk.Players[0].Uid.ToString()
        + Desk.Players[0].sp.ToString()
        + Desk.Players[0].pwdMd5
        + ((int)Application.platform).ToString()
        + currtime.ToString());

        WWWForm form = new WWWForm();
        form.AddField("arr0", 6);
        form.AddField("arr1", Desk.Players[0].Uid);
        form.AddField("arr2", Desk.Players[0].sp);
        form.AddField("arr3", Desk.Players[0].pwdMd5);
        form.AddField("arr4", (int)Application.platform);
        form.AddField("arr5", currtime);
        form.AddField("arr6", skey);

        WWW www = new WWW(GameConfig.URL_MoneyCost, form);
        int maxWait = 10;
        // Polls once a second, at most 10 times. On a timeout or error it raises code 3, which
        // closes the window and shows the connection tip.
        while (maxWait > 0 && !www.isDone)
        {
            yield return new WaitForSeconds(1.0f);
            maxWait--;
        }
        // 超时或者网络错误: 网络不稳定，请重试。
        if (!www.isDone || www.error != null)
        {
            if (event_CaishenCallback != null)
            {
                event_CaishenCallback(3, ConstString.Constring.strMissConnaction);
            }
            www.Dispose();
            yield break;
        }
        yield return www;

        if (www.error == null)
        {
            if (!www.text.Equals(string.Empty))
            {
                ResponseCaishen(www.text);
            }
        }
        else
        {
            UIManage.Self.GetFrm<UIFrmGirlTips>().Show(2, ConstString.Constring.strMissConnaction, 1);
        }
        www.Dispose();
    }

    protected void ResponseCaishen(string json)
    {
        Debug.Log(String.Format("Caishen.ResponseCaishen: {0}", json));
        CaishenJsonObj caishenobj = null;
        try
        {
            // Any parse failure raises code 4 with the connection message.
            caishenobj = JsonMapper.ToObject<CaishenJsonObj>(json);
        }
        catch (Exception)
        {
            if (event_CaishenCallback != null)
            {
                event_CaishenCallback(4, ConstString.Constring.strMissConnaction);
            }
            return;
        }
        if (caishenobj.ret == 0)
        {
            // ok
            string vals = caishenobj.value + "_" + caishenobj.type;
            if (event_CaishenCallback != null)
            {
                event_CaishenCallback(1, vals);
            }
        }
        else if (caishenobj.ret == 1)
        {
            if (event_CaishenCallback != null)
            {
                event_CaishenCallback(2, caishenobj.msg);
            }
        }
        else if (caishenobj.ret == 2)
        {
            if (event_CaishenCallback != null)
            {
                event_CaishenCallback(3, caishenobj.msg);
            }
        }
        else
        {
            if (event_CaishenCallback != null)
            {
                event_CaishenCallback(4, ConstString.Constring.strMissConnaction);
            }
        }
    }

    protected void CaishenCallback(int ret, string desc)
    {
        // Codes 3 and 4 are handled the same way: close the window and show desc for 5 units.
        if (ret == 1)
        {
            BaicaishenRet(true, desc);
        }
        else if (ret == 2) // 重复领取
        {
            BaicaishenRet(false, desc);
        }
        else if (ret == 3) // 领取超过上线
        {
            close();
            UIManage.Self.ShowAllSuccesTips(desc, 5);
        }
        else // 解析错误
        {
            close();
            UIManage.Self.ShowAllSuccesTips(desc, 5);
        }
    }

    protected void BaicaishenRet(bool isBingo, string ret)
    {
        if (isBingo)
        {
            // "500_0" becomes ShowIdx(1, "500" + CoinName[0]), which opens the got-coin window.
            string[] vals = ret.Split('_');
            int idx = int.Parse(vals[1]);
            ShowIdx(1, vals[0] + ConstString.CoinName[idx]);
        }
        else
        {
            ShowIdx(2, ret);
        }
    }
}

/// <summary>
/// The server reply, filled by JsonMapper matching the JSON keys to these field names.
/// </summary>
public class CaishenJsonObj
{
    public int ret;
    public int value;
    public string type;
    public string result;
    public string msg;
}
