/*
 * Handles the share result from the SDK. Only a successful share triggers a bonus request. The
 * server reply is parsed like an ad-reward response, and the granted items are listed in a modal
 * message. A lazily created single instance serves all calls.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 分享：SDK 的分享结果（MessageLogic.ShareCallback），成功后领分享奖励（URL_API Share/getBonus）
/// </summary>
public class ShareManager
{
    private static ShareManager _instance = null;
    public static ShareManager Self
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ShareManager();
            }
            return _instance;
        }
    }

    /// <summary>code "0" 分享成功，其它为失败或取消</summary>
    public void ShareCallback(string code)
    {
        // Any code other than "0" counts as failed or cancelled and requests no bonus.
        if (code != "0")
        {
            UIManage.Self.GetFrm<UIFrmTips>().Show("分享未完成", 3.0f);
            return;
        }
        ApiWWW.request("Share", "getBonus", null, null, GetBonusCallback);
    }

    // data.bonus {"物品id":数量}，与广告奖励相同
    void GetBonusCallback(int status, string msg, object arg, string text)
    {
        if (status != 0)
        {
            UIManage.Self.GetFrm<UIFrmTips>().Show(msg, 3.0f);
            return;
        }
        AdGetConfRet resp = JsonMapper.ToObject<AdGetConfRet>(text);
        string bonus = string.Empty;
        foreach (KeyValuePair<string, int> kv in resp.data.bonus)
        {
            // Builds text such as "nameAx2, nameBx1", with a separator only before the second and
            // later items; keys must be numeric item ids or int.Parse throws.
            bonus += string.Format("{0}{1}x{2}", bonus == string.Empty ? string.Empty : ", ", ResHelper.Self.GetItemName(int.Parse(kv.Key)), kv.Value);
        }
        UIManage.Self.GetFrm<UIFrmTipsModal>().Show(string.Format("恭喜你获得{0}!", bonus));
        // Sent only after a successful bonus and after the modal is shown.
        MessageLogic.SendMsg_3_5(1);
    }
}
