/*
 * Shows the first player's bag as a five-column grid of pooled item cells, padded with empty
 * cells. Selecting a cell (via the static UIBagItem event) fills the info label and decides
 * whether the use button appears. The use button sends message 2_74, and the reply handler marks a
 * car item as the player's current vehicle and refreshes the player info form if it is open. Both
 * event subscriptions are removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIFrmBagItem : UIFrmBase {

    [SerializeField]
    UIBagItem bagItemPrfb;

    [SerializeField]
    UILabel lbItemInfo;

    [SerializeField]
    Transform bagItemRoot;

    [SerializeField]
    UIPlayAnimation btnUse;

    /// <summary>
    /// Cell pool; it only grows, and cells are reassigned by position on every redraw.
    /// </summary>
    List<UIBagItem> ListBagItem = new List<UIBagItem>();

    const int BeginItemPosX = 33;
    const int BeginItemPosY = -40;

    const int ItemWidth = 66;
    const int ItemHeight = 63;

    /// <summary>
    /// Grid is padded with empty cells up to this count; a bag with more items simply gets more
    /// cells and no padding.
    /// </summary>
    const int MaxItemCount = 20;

    bool IsAddEvent;

    protected override void Init()
    {
        base.Init();

        // Subscribed once per form instance here, unlike the selection event, which is guarded in
        // Show.
        MessageLogic.event_DecodeMsg_2_74 += MessageLogic_event_DecodeMsg_2_74;
    }

    void MessageLogic_event_DecodeMsg_2_74(int ret, int itemid, int num, int usetype, int usetarget, string desc)
    {
        // Only ret 1 counts as success; any other value just shows the server's desc text as a
        // tip.
        if (ret == 1)
        {
            PlayerBag bag = Desk.Players[0].Bag;
            ItemSrc item = bag.FindItem(itemid);
            if (item != null && item.SrcType == (int)ProtType.ST_Car)
            {
                // Marks the used car as current by its item id.
                Desk.Players[0].MotoringID = itemid;

                if (mCurrSelectItem != null && mCurrSelectItem.mItemSrc.BagCanUse==1)
                {
                    if (Desk.Players[0].MotoringID == item.Srcid)
                    {
                        lbItemInfo.text = ConstString.Constring.strBagCarUse;
                    }
                }

                // Redraws player info only when that form is already showing, so the new vehicle
                // appears there.
                if (UIManage.Self.GetFrmState<UIFrmPlayerinfo>() == (int)IFormState.Show)
                {
                    UIManage.Self.GetFrm<UIFrmPlayerinfo>().Show(Desk.Players[0]);
                }
            }
        }
        else
        {
            UIManage.Self.ShowAllSuccesTips(desc, 5);
        }
    }

    public override void Show()
    {
        base.Show();

        // Show can run many times; the flag keeps the static event from gaining duplicate
        // handlers.
        if (!IsAddEvent)
        {
            UIBagItem.eventSelectItem += UIBagItem_eventSelectItem;
            IsAddEvent = true;
        }

        ShowBagItems();
    }
    private void ShowBagItems()
    {
        PlayerBag bag = Desk.Players[0].Bag;
        UIBagItem item;
        int p = 0; // 位置偏移量

        // Clears the selection first, because the redraw below may give this cell a different
        // item.
        if (mCurrSelectItem != null)
        {
            mCurrSelectItem.unSelectItem();
            mCurrSelectItem = null;
        }
        btnUse.gameObject.SetActive(false);
        lbItemInfo.text = string.Empty;


        // Only entries with Count above 0 get a cell; p counts the cells placed so far and indexes
        // the pool.
        for (int i = 0; i < bag.MyItem.Count; i++)
        {
            if (bag.MyItem[i].Count > 0)
            {
                if (p >= ListBagItem.Count)
                {
                    item = Instantiate(bagItemPrfb);
                    ListBagItem.Add(item);
                }
                else
                {
                    item = ListBagItem[p];
                }


                // Five columns. For example, p=7 gives x=2 and y=1, so the position is (33+2*66,
                // -40-1*63) = (165, -103).
                int x = p % 5;
                int y = p / 5;

                int _x = BeginItemPosX + x * ItemWidth;
                int _y = BeginItemPosY - y * ItemHeight;

                item.transform.parent = bagItemRoot;
                item.transform.localPosition = new Vector3(_x, _y, 0f);
                item.transform.localScale = new Vector3(1f, 1f, 1f);
                item.ShowItem(bag.MyItem[i]);

                item.gameObject.SetActive(true);
                p++;
            }
        }
        // Indexing uses p, not i; i only bounds the loop. With 3 items, cells 3 to 19 become empty
        // slots.
        for (int i = p; i < MaxItemCount; i++)
        {
            if (p >= ListBagItem.Count)
            {
                item = Instantiate(bagItemPrfb);
                ListBagItem.Add(item);
            }
            else
            {
                item = ListBagItem[p];
            }

            int x = p % 5;
            int y = p / 5;

            int _x = BeginItemPosX + x * ItemWidth;
            int _y = BeginItemPosY - y * ItemHeight;

            item.transform.parent = bagItemRoot;
            item.transform.localPosition = new Vector3(_x, _y, 0f);
            item.transform.localScale = new Vector3(1f, 1f, 1f);
            item.ShowItem(null);
            item.gameObject.SetActive(true);
            p++;
        }
    }

    UIBagItem mCurrSelectItem;
    /// <summary>
    /// Reselecting the same cell is ignored; otherwise the old cell is unselected before the new
    /// one is stored.
    /// </summary>
    void UIBagItem_eventSelectItem(UIBagItem item)
    {
        if (mCurrSelectItem == item)
        {
            return;
        }

        if (mCurrSelectItem != null)
        {
            mCurrSelectItem.unSelectItem();
        }
        mCurrSelectItem = item;

        if (item.mItemSrc.SrcType == (int)ProtType.ST_Car)
        {
            // For car items, Count holds an expiry time compared with the server time. The label
            // shows the expiry date in [ff0000]…[-] colour markup, or an expired text.
            if (item.mItemSrc.Count >= MessageLogic.Time_Server)
            {
                DateTime dt = GameSDK.GetNoralTime(item.mItemSrc.Count.ToString());
                lbItemInfo.text = item.mItemSrc.SrcDesc + " " + ConstString.Constring.strYouXiaoQi + ":[ff0000]" + dt.Year + "-" + dt.Month + "-" + dt.Day + "[-]";

                // The car currently in use shows the in-use text instead of its expiry.
                if (Desk.Players[0].MotoringID == item.mItemSrc.Srcid)
                {
                    lbItemInfo.text = ConstString.Constring.strBagCarUse;
                }
            }
            else
            {
                lbItemInfo.text = item.mItemSrc.SrcDesc + " [ff0000]"+ConstString.Constring.strYouXiaoQi1+"[-]";
            }
        }
        else
        {
            lbItemInfo.text = item.mItemSrc.SrcDesc;
        }

        // The use button shows only for usable items, and is hidden for cars whose Count is not
        // beyond the server time.
        if (item.mItemSrc.BagCanUse == 1)
        {
            if (item.mItemSrc.SrcType == (int)ProtType.ST_Car && item.mItemSrc.Count <= MessageLogic.Time_Server)
            {
                if (btnUse.gameObject.activeSelf)
                {
                    btnUse.gameObject.SetActive(false);
                }
                
            }
            else
            {
                if (!btnUse.gameObject.activeSelf)
                {
                    btnUse.gameObject.SetActive(true);
                } 
            }
        }
        else
        {
            if (btnUse.gameObject.activeSelf)
            {
                btnUse.gameObject.SetActive(false);
            }
        }
    }

    public void btnUseOnClick()
    {
        if (mCurrSelectItem != null && mCurrSelectItem.mItemSrc.BagCanUse == 1)
        {
            Debug.Log("used item=" + mCurrSelectItem.mItemSrc.Srcid + " name=" + mCurrSelectItem.mItemSrc.SrcName);
            // The result comes back asynchronously through the 2_74 handler above.
            MessageLogic.SendMsg_2_74(mCurrSelectItem.mItemSrc.Srcid, 1, 0, 0, 0, string.Empty);
        }
    }

    public void btnCloseOnClick()
    {
        Hide();
    }

    void OnDestroy()
    {
        UIBagItem.eventSelectItem -= UIBagItem_eventSelectItem;
        MessageLogic.event_DecodeMsg_2_74 -= MessageLogic_event_DecodeMsg_2_74;
    }
}
