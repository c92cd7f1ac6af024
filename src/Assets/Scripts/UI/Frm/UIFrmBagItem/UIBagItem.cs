/*
 * One bag slot that shows an item's icon and count and marks itself as selected. Selection is
 * broadcast through a static event shared by every slot. Selecting does not clear other slots, so
 * a listener has to call unSelectItem on the previous one. Each slot subscribes once to ItemSrc's
 * icon-download event, so an icon arriving later replaces the placeholder texture. OnDestroy
 * removes that subscription.
 */
using UnityEngine;


// 选定时触发的事件
public delegate void SelectItem(UIBagItem item);

public class UIBagItem : MonoBehaviour {
    [SerializeField]
    UISprite back;
    [SerializeField]
    UITexture itemico;
    [SerializeField]
    UILabel itemCount;

    /// <summary>
    /// Static, so one subscriber hears selections from every slot.
    /// </summary>
    public static event SelectItem eventSelectItem;

    public string BackNameSel = "diban_neikuang_1";
    public string BackNameUnSel = "zhuye_labakuang";

    [HideInInspector]
    public ItemSrc mItemSrc;

    UIPlayAnimation Ani;

    bool IsAddEvent;

    /// <summary>
    /// A null item turns the slot into an empty cell with no icon, count or animation. The
    /// animation component is fetched once and cached.
    /// </summary>
    public void ShowItem(ItemSrc item)
    {
        if (Ani == null)
        {
            Ani = GetComponent<UIPlayAnimation>();
        }
        if (item != null)
        {
            // The flag keeps repeated ShowItem calls from adding the handler more than once.
            if (!IsAddEvent)
            {
                ItemSrc.eventDownSrcItemIco += ItemSrc_eventDownSrcItemIco;
                IsAddEvent = true;
            }

            mItemSrc = item;

            back.spriteName = BackNameUnSel;
            // Car-type items always show a count of "1" rather than item.Count.
            if (item.SrcType == (int)ProtType.ST_Car)
            {
                itemCount.text = "1";
            }
            else
            {
                itemCount.enabled = true;
                itemCount.text = item.Count.ToString();
            }

            itemico.mainTexture = item.GetItemIco();
            itemico.enabled = true;
            Ani.enabled = true;
            itemCount.enabled = true;
        }
        else
        {
            mItemSrc = null;

            back.spriteName = BackNameUnSel;
            itemico.enabled = false;
            Ani.enabled = false;
            itemCount.enabled = false;
        }
    }
    public void unSelectItem()
    {
        back.spriteName = BackNameUnSel;
    }
    /// <summary>
    /// Empty slots cannot be selected and raise no event.
    /// </summary>
    public void SelectItem()
    {
        if (mItemSrc == null)
        {
            return;
        }
        back.spriteName = BackNameSel;

        if (eventSelectItem!=null)
        {
            eventSelectItem(this);
        }
    }

    /// <summary>
    /// Replaces the icon only while this slot is enabled, active and still showing the same Srcid,
    /// because the slot may have been reassigned since the download started.
    /// </summary>
    void ItemSrc_eventDownSrcItemIco(ItemSrc item)
    {
        if (enabled && gameObject.activeSelf && mItemSrc != null)
        {
            if (mItemSrc.Srcid == item.Srcid)
            {
                itemico.mainTexture = item.GetItemIco();
            }
        }
    }

    void OnDestroy()
    {
        ItemSrc.eventDownSrcItemIco -= ItemSrc_eventDownSrcItemIco;
    }
}
