/*
 * Score screen for a finished round: Show fills one row for each player index 0..2 from a
 * SuanfenRet and sets that player's tiles, marking the winners listed in WinerIndex. The last
 * result is kept so it can be shown again.
 */
using UnityEngine;

/// <summary>
/// 算分界面: 每个玩家一行(胡牌名和番, 杠分, 飘分, 胡分, 得分)和他的牌
/// </summary>
public class uiFenFrm : MonoBehaviour
{
    [SerializeField]
    uiSfItem[] items;
    [SerializeField]
    UIpaixing[] paixing;

    SuanfenRet last;

    void Awake()
    {
        gameObject.SetActive(false);
    }

    /// <param name="ret">null: 再显示上一次的</param>
    public void Show(SuanfenRet ret)
    {
        // Show(null) relies on an earlier call having stored a result.
        if (ret != null) last = ret;
        ret = last;
        gameObject.SetActive(true);
        for (int i = 0; i < 3; i++)
        {
            uiSfItem it = items[i];
            it.Init(ret, i);
            // The hand-name row appears only when the player has hand names.
            if (ret.huname[i].Count > 0) it.ShowItem(string.Join(" ", ret.huname[i]), ret.Allfanshu[i], 0);
            it.ShowItem("杠分", ret.gangfen[i], 1);
            it.ShowItem(GameString.cnString.Sf_Piao, ret.piaoFen[i], 2);
            it.ShowItem("胡分", ret.hupai[i], 3);
            it.ShowDefen(ret.defen[i]);
            if (ret.isdafei[i]) it.ShowDafei();
            // Baohuseat is a seat number, so it is converted to a player index before the
            // comparison.
            if (Desk.GetPlayerIndexBySiteId(ret.Baohuseat) == i) it.ShowBaopai();
            paixing[i].setPaiVal = GameRun.Self.PaiXing(i, ret.WinerIndex.Contains(i));
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
