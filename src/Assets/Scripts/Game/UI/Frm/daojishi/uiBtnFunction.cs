/*
 * Runs the table's function bar: ShowDijin writes the current desk's base stake into the label,
 * ShowDijinAni pops the label to 1.5x and tweens it back over 0.5 s, and the share button calls
 * the platform share.
 */
using UnityEngine;

/// <summary>
/// 牌桌上的功能条: 底金, 分享
/// </summary>
public class uiBtnFunction : MonoBehaviour
{
    public static uiBtnFunction Self;

    [SerializeField]
    UILabel txtDijin;

    void Awake()
    {
        Self = this;
    }

    public void ShowDijin()
    {
        txtDijin.text = GameString.cnString.Sf_dijin + " " + GameRun.Self.currDeskData.DeskDijin;
    }

    public void ShowDijinAni()
    {
        txtDijin.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        TweenScale.Begin(txtDijin.gameObject, 0.5f, Vector3.one);
    }

    public void sm_share_click()
    {
        Plugins.Share(string.Empty, "1", "0", GameVerInterface.VerInfo.ShareMsg, string.Empty, GameVerInterface.VerInfo.URLScanMa);
    }
}
