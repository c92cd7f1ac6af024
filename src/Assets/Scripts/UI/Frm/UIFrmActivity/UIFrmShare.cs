/*
 * Share window: Show puts the version's share text in the label, and each share button passes "0"
 * or "1" as the target to Plugins.Share along with that text and link, then closes the window.
 */
using UnityEngine;

/// <summary>
/// 每日分享: 把游戏分享到微信好友或朋友圈, 分享结果回到 ShareManager 领奖
/// </summary>
public class UIFrmShare : UIFrmBase
{
    [SerializeField] private UILabel lbMsg;

    public override void Show()
    {
        base.Show();
        lbMsg.text = GameVerInterface.VerInfo.ShareMsg;
    }

    public void sm_friend_click() { Share("0"); }
    public void sm_timeline_click() { Share("1"); }

    private void Share(string shareTo)
    {
        GameVerInfo info = GameVerInterface.VerInfo;
        Plugins.Share(string.Empty, "webpage", shareTo, info.ShareMsg, info.ShareMsg, info.URLScanMa);
        Hide();
    }

    public void sm_close_click()
    {
        Hide();
    }
}
