using UnityEngine;

/// <summary>
/// 购买一件商城物品(2_76), 成功后显示购买结果
/// </summary>
public class UIFrmShopBuyItem : UIFrmBase
{
    [SerializeField] private UILabel lbName;
    [SerializeField] private UILabel lbDesc;
    [SerializeField] private UILabel lbPrice;
    [SerializeField] private UITexture imgItem;

    private ShopItem item;

    void Awake()
    {
        MessageLogic.event_DecodeMsg_2_76 += OnBuyResult;
    }

    void OnDestroy()
    {
        MessageLogic.event_DecodeMsg_2_76 -= OnBuyResult;
    }

    public void ShowBuyItem(ShopItem shopItem)
    {
        base.Show();
        item = shopItem;
        lbName.text = item.ItemName;
        lbDesc.text = item.Shopdesc;
        lbPrice.text = item.CoinVal + ConstString.CoinName[item.CoinType];
        imgItem.mainTexture = item.GetShopIco();
    }

    public void sm_buy_click()
    {
        MessageLogic.SendMsg_2_76(item.Itemid, 1, (byte)item.CoinType);
    }

    public void sm_close_click()
    {
        Hide();
    }

    private void OnBuyResult(int ret, int itemId, int num, int coinType, int getItemId, long getNum, string desc)
    {
        if (!Visible || itemId != item.Itemid) return;
        Hide();
        if (ret == 1)
            UIManage.Self.GetFrm<UIFrmBuyResult>().Show(item, num, coinType, (int)(item.CoinVal * num), desc);
        else
            UIManage.Self.ShowAllSuccesTips(desc, 3);
    }
}
