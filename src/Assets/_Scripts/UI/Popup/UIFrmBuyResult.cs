/*
 * Fills a popup with a bought shop item's name, count, description and icon; hiding goes through
 * the base form.
 */
using UnityEngine;

/// <summary>
/// 购买结果显示
/// </summary>
public class UIFrmBuyResult : UIFrmBase
{
    [SerializeField] private UILabel lbName;
    [SerializeField] private UILabel lbDesc;
    [SerializeField] private UITexture UITextureItem;

    /// <summary>
    /// 购买结果
    /// </summary>
    public void Show(ShopItem item,int count,int cointype,int coinval,string desc)
    {
        base.Show();
        // For example, an item named Potion bought 3 times reads "Potion  x3".
        lbName.text =item.ItemName+"  x"+count;
        lbDesc.text = desc;
        ItemSrc itemSrc = GameConfig.SrcItemList.GetSrcItemById(item.Srcid);
        UITextureItem.mainTexture = item.GetShopIco();
        // The icon is drawn at 60 by 60 whatever its own size.
        UITextureItem.height = 60;
        UITextureItem.width = 60;

    }

    public void HiddenBuyResult()
    {
        base.Hide();
    }
  
}
