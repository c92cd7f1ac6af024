/*
 * Shows rewards just claimed: a level sprite named "num" plus the level, one icon and amount per
 * prize, and hidden slots for the rest. Prize types below 10000 are items; other types are coin
 * types offset by 10000. The prize list must not be longer than ItemIco, and lbNum must be at
 * least as long as ItemIco.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIFrmVipPrizeResult : UIFrmBase
{
    [SerializeField]
    private UITexture[] ItemIco;

    [SerializeField]
    private UILabel[] lbNum;

    [SerializeField]
    private UISprite UISpriteLevel;

    public void ShowResult(List<PrizeItem> prizelist,int level)
    {
        base.Show();
        UISpriteLevel.spriteName = "num" + level;

        int len = 0;

        SrcItemConfig item = GameConfig.SrcItemList;
        for (int i = 0; i < prizelist.Count; i++)
        {
            Texture2D tmpIcon = null;
            if (prizelist[i].PrizeType < 10000)
            {
                ItemSrc its = item.GetSrcItemById(prizelist[i].PrizeType);
                tmpIcon = its.GetItemIco();
            }
            else
            {
                tmpIcon = GameWWW.GetCoinTexture(prizelist[i].PrizeType - 10000);
            }

            ItemIco[i].mainTexture = tmpIcon;
            lbNum[i].text = "+" + prizelist[i].PrizeVal;

            ItemIco[i].enabled = true;
            lbNum[i].enabled = true;

            len++;
        }

        for (int i = len; i < ItemIco.Length; i++)
        {
            ItemIco[i].enabled = false;
            lbNum[i].enabled = false;
        }
    }

    public void btnClose()
    {
        this.Hide();
    }
}
