/*
 * Shows one shop item's name, description, price and icon in a popup opened by ShowBuyItem; the
 * close button hides it.
 */
using UnityEngine;

/// <summary>
/// 快捷购买: 缺少某件物品时显示商城里的这件物品 (名称、说明、价格)
/// </summary>
public class UIFrmShopBuyItem : UIFrmBase
{
    [SerializeField] private UILabel lbName;
    [SerializeField] private UILabel lbDesc;
    [SerializeField] private UILabel lbPrice;
    [SerializeField] private UITexture imgItem;

    public void ShowBuyItem(ShopItem item)
    {
        base.Show();
        lbName.text = item.ItemName;
        lbDesc.text = item.Shopdesc;
        // The price text is the number directly followed by the currency name found at index
        // CoinType.
        lbPrice.text = item.CoinVal + ConstString.CoinName[item.CoinType];
        imgItem.mainTexture = item.GetShopIco();
    }

    public void sm_close_click()
    {
        Hide();
    }
}
