/*
 * Popup that previews the ad daily gift bag. Show writes the price and fills one label/texture
 * slot per bonus entry, then blanks the remaining slots. Confirming hides the popup and hands off
 * to AdManager; closing only hides it.
 */
using UnityEngine;

public class UIFrmAdDailyGiftBag : UIFrmBase {
    static UIFrmAdDailyGiftBag self;
    public static UIFrmAdDailyGiftBag Self { get { return self; } }

    [SerializeField]
    UILabel[] GiftLb;

    [SerializeField]
    UITexture[] GiftTex;

    [SerializeField]
    UILabel rmb;

    /// <summary>
    /// The first instance to wake becomes Self. Later instances leave it unchanged.
    /// </summary>
    void Awake()
    {
        if (self == null)
        {
            self = this;
        }
    }

    protected override void Init()
    {
        base.Init();
    }

    public void Show(AdGetConfInfo confInfo)
    {
        base.Show();

        rmb.text = confInfo.rmb.ToString();

        int cur_index = 0;

        // Slots are filled in the order the bonus dictionary enumerates. Keys are item ids stored
        // as strings, and int.Parse throws on a non-numeric key. The bonus map must have no more
        // entries than GiftLb and GiftTex have slots.
        foreach (var item in confInfo.bonus)
        {
            int itemid = int.Parse(item.Key);
            int val = item.Value;

            ItemSrc itemSrc = GameConfig.SrcItemList.GetSrcItemById(itemid);

            GiftLb[cur_index].text = string.Format("{0}x{1}", ResHelper.Self.GetItemName(itemid), val);
            ResHelper.Self.AddItemToUI(itemid, GiftTex[cur_index], 45, false, 45);

            cur_index++; 
        }

        int item_size = confInfo.bonus.Count;

        // 剩余的地方填空
        for (; cur_index < GiftLb.Length; cur_index++)
        {
            GiftLb[cur_index].text = string.Empty;
            GiftTex[cur_index].mainTexture = null;
        }
    }

    public void sm_ok()
    {
        base.Hide();

        AdManager.Self.ShowDailyGiftBagDo();
    }

    public void sm_close()
    {
        base.Hide();
    }
}
