/*
 * Box window driven by BaoXiangManager: ShowCallback draws the progress and one item per prize,
 * ShowDetail and ShowReward fill in the detail text, and refresh replies come back through
 * RefreshCallback. IsReqGetReward is cleared only when the window finishes hiding.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 宝箱窗口: 当前房间宝箱的进度和奖品; 进度满了选一个宝箱领奖; 可刷新奖品
/// </summary>
public class UIFrmBaoXiang : UIFrmBase
{
    [SerializeField] private UIBaoXiangItem[] items;
    [SerializeField] private UILabel lbJd;          //进度
    [SerializeField] private UILabel lbDetail;      //奖品说明

    /// <summary>
    /// 取到奖品列表后显示 (BaoXiangManager.getBoxPrize(true))
    /// </summary>
    public void ShowCallback()
    {
        base.Show();
        BaoXiangManager mgr = BaoXiangManager.Self;
        List<BaoXiangBoxPrize> list = mgr.BoxPrizeData.list;
        // Need must be positive, so a target of zero never counts as done; e.g. Done 5 and Need 5
        // pass true to the items.
        bool isDone = mgr.Need > 0 && mgr.Done >= mgr.Need;
        for (int i = 0; i < items.Length; i++)
        {
            // Slots beyond the end of the prize list are hidden.
            items[i].gameObject.SetActive(i < list.Count);
            if (i < list.Count) items[i].Show(i, list[i], isDone);
        }
        lbJd.text = mgr.Done + "/" + mgr.Need;
        lbDetail.text = string.Empty;
    }

    public void ShowDetail(int idx)
    {
        BaoXiangBoxPrize prize = BaoXiangManager.Self.BoxPrizeData.list[idx];
        lbDetail.text = ResHelper.Self.GetItemName(prize.item) + " x" + prize.val;
    }

    /// <summary>
    /// 开宝箱得到的奖品
    /// </summary>
    public void ShowReward(int idx, BaoXiangBoxPrize prize)
    {
        // Every button is turned off before the chosen slot shows its reward.
        foreach (UIBaoXiangItem item in items) item.SetBtnState(false);
        items[idx].Show(idx, prize, false, true);
        lbJd.text = BaoXiangManager.Self.Done + "/" + BaoXiangManager.Self.Need;
        lbDetail.text = ResHelper.Self.GetItemName(prize.item) + " x" + prize.val;
        MessageLogic.SendMsg_3_5(1);        //刷新自己的金币
    }

    public void RefreshCallback(int status, string msg, object arg)
    {
        if (status == 0)
            ShowCallback();
        else
            UIManage.Self.ShowAllSuccesTips(msg, 3);
    }

    public void btnRefresh()
    {
        BaoXiangManager.Self.refresh();
    }

    public void btnClose()
    {
        Hide();
    }

    //关闭后才能再开宝箱
    protected override void hideDone()
    {
        BaoXiangManager.Self.IsReqGetReward = false;
        base.hideDone();
    }
}
