/*
 * Seat card that shows a player's nick and Coin0 from Desk.Players; the index stored by SetUser is
 * what a click passes to uiUserinfo.ShowUserFrm.
 */
using UnityEngine;

/// <summary>
/// 一个座位的头像卡: 昵称, 银子; 点击看玩家详情
/// </summary>
public class uiUserItem : MonoBehaviour
{
    [SerializeField]
    UILabel lbNick;
    [SerializeField]
    UILabel lbCoin;

    int index;

    public void SetUser(int idx)
    {
        index = idx;
        Player p = Desk.Players[idx];
        lbNick.text = p.Nick;
        lbCoin.text = p.m_Coin0.ToString();
    }

    public void ShowUser(int idx)
    {
        SetUser(idx);
        gameObject.SetActive(true);
    }

    /// <param name="ani">调用方的动画标记; 卡片直接隐藏</param>
    public void Hide(bool ani)
    {
        gameObject.SetActive(false);
    }

    void OnClick()
    {
        uiUserinfo.Self.ShowUserFrm(index);
    }
}
