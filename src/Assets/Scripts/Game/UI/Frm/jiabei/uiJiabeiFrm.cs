/*
 * Shows a panel with the local player's count of item 3 and lets them spend 1, 2 or 4 of it by a
 * server message, or opens the shop buy form for shop item 3 when they hold too few. Awake hides
 * the panel and stops its tween. Show slides it in with the TweenTransform, and Hide slides it
 * back out, deactivating the object only when the reverse tween finishes. Each spend or cancel
 * also hides uiDaojishi, and each Hide calls GameRun.Self.waitForPiao.
 */
using UnityEngine;

public class uiJiabeiFrm : MonoBehaviour {

    #region  变量
    [SerializeField]
    UILabel currHave;

    GameObject objself;
    TweenTransform twAni;
    #endregion

    #region  初始化
    void Awake() {
        objself = this.gameObject;
        objself.SetActive(false);
        twAni = GetComponent<TweenTransform>();
        // Disabled so the tween does not play by itself; Show and Hide drive it.
        twAni.enabled = false;
    }
    #endregion

    #region  显示/隐藏
    public void Show() {
        Player p0 = Desk.Players[0];
        objself.SetActive(true);
        ItemSrc item = p0.Bag.FindItem(3);
        int curr = 0;
        if (item != null) {
            curr = p0.Bag.FindItem(3).Count;
        }
        currHave.text = curr.ToString();
        twAni.PlayForward();
        // Clearing here drops the deactivate callback left by an earlier Hide, so the panel is not
        // switched off when the forward tween ends.
        twAni.onFinished.Clear();
    }
    #endregion

    #region  　逻辑
    public void sm_1_Click() {
        Player p0 = Desk.Players[0];
        ItemSrc itemcard = p0.Bag.FindItem(3);
        if (itemcard != null && itemcard.Count > 0) {
            //使用道具
            MessageLogic.SendMsg_2_74(3, 1, 0, 0, 0, string.Empty);
            Hide();
            uiDaojishi.Self.Hide();
            return;
        } else{
            ShopItem shopitem = ShopConfig.GetShopItemByID(3);
            UIManage.Self.GetFrm<UIFrmShopBuyItem>().ShowBuyItem(shopitem);
        }
    }

    public void sm_2_Click() {
        Player p0 = Desk.Players[0];
        ItemSrc itemcard = p0.Bag.FindItem(3);
        // Count > 1 means at least two items, matching the amount sent below; with fewer, the shop
        // form opens instead.
        if (itemcard != null && itemcard.Count > 1) {
            //使用道具
            MessageLogic.SendMsg_2_74(3, 2, 0, 0, 0, string.Empty);
            Hide();
            uiDaojishi.Self.Hide();
            return;
        } else {
            ShopItem shopitem = ShopConfig.GetShopItemByID(3);
            UIManage.Self.GetFrm<UIFrmShopBuyItem>().ShowBuyItem(shopitem);
        }
    }

    public void sm_4_Click() {
        // The four-item option is refused with a tip shown for 10 when the player has no VipInfo.
        if(Desk.Players[0].VipInfo ==null){
             UIManage.Self.ShowAllSuccesTips(ConstString.Constring.strCanSai2,10);
            return; 
        }
        Player p0 = Desk.Players[0];
        ItemSrc itemcard = p0.Bag.FindItem(3);
        // Count > 3 means at least four items.
        if (itemcard != null && itemcard.Count > 3) {
            //使用道具
            MessageLogic.SendMsg_2_74(3, 4, 0, 0, 0, string.Empty);
            Hide();
            uiDaojishi.Self.Hide();
            return;
        } else {
            ShopItem shopitem = ShopConfig.GetShopItemByID(3);
            UIManage.Self.GetFrm<UIFrmShopBuyItem>().ShowBuyItem(shopitem);
        }
    }

    public void sm_No_click() {
        Hide();
        uiDaojishi.Self.Hide();
    }
    #endregion

    public void Hide() {
        GameRun.Self.waitForPiao();
        twAni.PlayReverse();
        twAni.onFinished.Clear();
        // The object is deactivated only once the slide-out finishes, through hide.
        twAni.AddOnFinished(new EventDelegate(hide));
    }
    private void hide() {
        objself.SetActive(false);
    }
}
