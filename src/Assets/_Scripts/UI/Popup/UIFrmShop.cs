/*
 * Lists every item of every shop as one line of name, price and coin name; the last newline is
 * trimmed, and a shop list with no items gives an empty label.
 */
using UnityEngine;

/// <summary>
/// 商城: 列出商城里的物品和价格
/// </summary>
public class UIFrmShop : UIFrmBase
{
    [SerializeField] private UILabel lbItems;

    public override void Show()
    {
        base.Show();
        string text = string.Empty;
        foreach (ShopType shop in GameConfig.ShopList.List)
            foreach (ShopItem item in shop.ItemList)
                text += item.ItemName + "  " + item.CoinVal + ConstString.CoinName[item.CoinType] + "\n";
        lbItems.text = text.TrimEnd('\n');
    }

    public void sm_close_click()
    {
        Hide();
    }
}
