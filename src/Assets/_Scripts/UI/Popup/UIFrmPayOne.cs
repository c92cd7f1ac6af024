using UnityEngine;

/// <summary>
/// 牌桌里的快速充值: 显示房间的进入条件和自己的金币, 输入金额去充值
/// </summary>
public class UIFrmPayOne : UIFrmBase
{
    [SerializeField] private UILabel lbDesc;
    [SerializeField] private UIInput txtMoney;

    private int payType;

    public void Show(Player p, int type, RoomType room)
    {
        base.Show();
        payType = type;
        lbDesc.text = string.Format("{0}: {1}\n{2}: {3}", room.RoomName, Room.GetLimitDesc(room), ConstString.CoinName[room.CoinType], p.GetCoin(room.CoinType));
    }

    public void sm_ok_click()
    {
        int money;
        if (!int.TryParse(txtMoney.value.Trim(), out money) || money <= 0) return;
        MessageLogic.chongzhi(money, payType);
        Hide();
    }

    public void sm_close_click()
    {
        Hide();
    }
}
