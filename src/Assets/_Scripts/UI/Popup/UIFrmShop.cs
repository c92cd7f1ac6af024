using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 商城: 分页列出商城里的物品, 点击物品打开购买窗口
/// </summary>
public class UIFrmShop : UIFrmBase
{
    [SerializeField] private UILabel[] lbItems;     //一页的物品格子
    [SerializeField] private UILabel lbPage;

    private List<ShopItem> items = new List<ShopItem>();
    private int page;

    private int PageCount { get { return Math.Max(1, (items.Count + lbItems.Length - 1) / lbItems.Length); } }

    public override void Show()
    {
        base.Show();
        items.Clear();
        foreach (ShopType shop in GameConfig.ShopList.List)
            items.AddRange(shop.ItemList);
        page = 0;
        ShowPage();
    }

    private void ShowPage()
    {
        for (int i = 0; i < lbItems.Length; i++)
        {
            int idx = page * lbItems.Length + i;
            lbItems[i].gameObject.SetActive(idx < items.Count);
            if (idx < items.Count)
                lbItems[i].text = items[idx].ItemName + "  " + items[idx].CoinVal + ConstString.CoinName[items[idx].CoinType];
        }
        lbPage.text = (page + 1) + "/" + PageCount;
    }

    private void BuyItem(int i)
    {
        UIManage.Self.GetFrm<UIFrmShopBuyItem>().ShowBuyItem(items[page * lbItems.Length + i]);
    }

    public void sm_item0_click() { BuyItem(0); }
    public void sm_item1_click() { BuyItem(1); }
    public void sm_item2_click() { BuyItem(2); }
    public void sm_item3_click() { BuyItem(3); }
    public void sm_next_click() { page = (page + 1) % PageCount; ShowPage(); }
    public void sm_prev_click() { page = (page + PageCount - 1) % PageCount; ShowPage(); }
    public void sm_close_click() { Hide(); }
}
