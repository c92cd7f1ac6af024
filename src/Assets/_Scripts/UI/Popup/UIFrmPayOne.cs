/*
 * Shows the room's name and entry limit on one line and the player's amount of the room's coin on
 * the next; closing just hides the window.
 */
using UnityEngine;

/// <summary>
/// 牌桌里金币不够时: 显示房间的进入条件和自己的金币 (充值从不成功, 这里只显示)
/// </summary>
public class UIFrmPayOne : UIFrmBase
{
    [SerializeField] private UILabel lbDesc;

    public void Show(Player p, int type, RoomType room)
    {
        base.Show();
        lbDesc.text = string.Format("{0}: {1}\n{2}: {3}", room.RoomName, Room.GetLimitDesc(room), ConstString.CoinName[room.CoinType], p.GetCoin(room.CoinType));
    }

    public void sm_close_click()
    {
        Hide();
    }
}
