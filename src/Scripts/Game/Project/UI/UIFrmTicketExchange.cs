/*
 * Lists items that can be exchanged, in two categories picked by toggles. Awake finds its child
 * widgets by hierarchy path. OnCheck maps the toggles to type 2 or 3, and ShowByType resets the
 * scroll view, destroys old rows and popups, and calls TicketExchangeManager.init for that type.
 * ShowCallback then builds a grid from the manager's InfoList and shows the balance from ItemVal.
 * The detail and contact popups are loaded from Resources on first use and cached.
 * SetContactSuccess starts the exchange through the manager, and ExchangeCallback applies the
 * result to the balance and to the matching row.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIFrmTicketExchange : UIFrmBase
{
    private UITexture ItemIconTexture;
    private UILabel ItemNumLabel;
    private List<UIToggle> ToggleTypes = new List<UIToggle>();
    private Transform Scor;
    private int CurrType;
    /// <summary>
    /// Grid layout: the number of columns, the scale of each cell, and the cell size and gap in
    /// panel units.
    /// </summary>
    public int ItemColCount = 4;
    public float ItemScale = 0.9f;
    public float ItemWidth = 189;
    public float ItemHeight = 235;
    public float ItemBeginY = -30;
    public float ItemGap = 0f;
    /// <summary>
    /// Position and clip offset that the scroll panel is reset to each time the category changes.
    /// </summary>
    public float ScorPosX = 38.4f;
    public float ScorPosY = 55.6f;
    public float ScorClipOffsetX = -1;
    public float ScorClipOffsetY = 171.7f;
    UITicketExchangeItemDetail ItemDetail;
    UITicketExchangeContactTel ContactTel;
    UITicketExchangeContactAddress ContactAddress;
    void Awake()
    {
        // These paths must match the prefab hierarchy. If a path is missing, Find returns null and
        // the GetComponent call throws.
        ItemIconTexture = transform.Find("main/itemNumLabel/itemIconTexture").GetComponent<UITexture>();
        ItemNumLabel = transform.Find("main/itemNumLabel").GetComponent<UILabel>();
        ToggleTypes.Add(transform.Find("main/btnType1").GetComponent<UIToggle>());
        ToggleTypes.Add(transform.Find("main/btnType2").GetComponent<UIToggle>());
        Scor = transform.Find("main/windowroot/scor").GetComponent<Transform>();
    }
    void Start()
    {
      
    }
    protected override void Init()
    {
        base.Init();
    }
    public override void Show()
    {
        base.Show();
        // Resetting to 0 makes ShowByType rebuild, even if the same type was shown before the
        // frame was hidden.
        CurrType = 0;
        ToggleTypes[0].value = true;
        OnCheck();
    }
    public void btnClose()
    {
        this.Hide();
    }
    public void OnCheck()
    {
        for (int i = 0; i < ToggleTypes.Count; i++)
        {
            if (ToggleTypes[i].value)
            {
                // The first toggle gives type 2 and the second gives type 3. ShowContact(int, int)
                // uses the same numbers: 2 opens the phone form and anything else opens the
                // address form.
                ShowByType(i + 2);
                break;
            }
        }
    }
    #region UI Page

    /// <summary>
    /// Clears the balance display, destroys every grid cell under Scor and destroys any popups, so
    /// the next category starts empty.
    /// </summary>
    void Reset()
    {
        ItemIconTexture.mainTexture = null;
        ItemNumLabel.text = string.Empty;
        foreach (Transform child in Scor.transform)
        {
            Destroy(child.gameObject);
        }
        if (ItemDetail != null) Destroy(ItemDetail.gameObject);
        if (ContactTel != null) Destroy(ContactTel.gameObject);
        if (ContactAddress != null) Destroy(ContactAddress.gameObject);
    }
    void ShowByType(int type)
    {
        if (CurrType == type)
        {
            return;
        }
        CurrType = type;
        Scor.transform.localPosition = new Vector3(ScorPosX, ScorPosY, 0);
        Scor.GetComponent<UIPanel>().clipOffset = new Vector2(ScorClipOffsetX, ScorClipOffsetY);
        Reset();
        // The manager loads data for the chosen type, and the grid is only built later, in
        // ShowCallback.
        TicketExchangeManager.Self.init(CurrType);
    }
    public void ShowCallback()
    {
        int id = TicketExchangeManager.Self.GetItemTypeId(CurrType);
        ResHelper.Self.AddItemToUI(id, ItemIconTexture, 60, true);
        ItemNumLabel.text = TicketExchangeManager.Self.ItemVal.ToString();

        List<TicketExchangeInfo> list = TicketExchangeManager.Self.InfoList;
        // Centres the grid on x = 0. With 4 columns, width 189 and gap 0, the start is -1.5 * 189
        // = -283.5, so the columns sit at -283.5, -94.5, 94.5 and 283.5.
        float tBeginPosX = (-ItemColCount + 1) * 0.5f * (ItemWidth + ItemGap);
        float tBeginPosY = ItemBeginY;
        for (int i = 0; i < list.Count; i++)
        {
            GameObject prefab = Instantiate(Resources.Load("UIPrefabs/UITicketExchangeItem")) as GameObject;
            UITicketExchangeItem tit = prefab.GetComponent<UITicketExchangeItem>();
            tit.transform.parent = Scor;
            tit.transform.localScale = new Vector3(ItemScale, ItemScale, ItemScale);
            float tPosX = tBeginPosX + (i % ItemColCount) * (ItemWidth + ItemGap);
            // i / ItemColCount is integer division, which gives the row number. For example, cell
            // 5 with 4 columns is in row 1, at y = -30 - 235 = -265.
            float tPosY = tBeginPosY - ItemHeight * Mathf.Floor((i / ItemColCount));
            tit.transform.localPosition = new Vector3(tPosX, tPosY, 0);
            tit.Show(list[i]);
        }
    }

    public void ShowDetail(TicketExchangeInfo info)
    {
        if (ItemDetail == null)
        {
            GameObject prefab = Instantiate(Resources.Load("UIPrefabs/UITicketExchangeItemDetail")) as GameObject;
            ItemDetail = prefab.GetComponent<UITicketExchangeItemDetail>();
            ItemDetail.transform.parent = transform;
            ItemDetail.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            ItemDetail.transform.localPosition = Vector3.zero;
        }
        // Sets the popup's panel two depths above this frame, so it draws on top.
        ItemDetail.transform.GetComponent<UIPanel>().depth = this.panel.depth + 2;
        ItemDetail.Show(info);
    }
    #endregion

    #region UI Contact
    public void ShowContact(int type, int id)
    {
        if (type == 2)
        {
            if (ContactTel == null)
            {
                GameObject prefab = Instantiate(Resources.Load("UIPrefabs/UITicketExchangeContactTel")) as GameObject;
                ContactTel = prefab.GetComponent<UITicketExchangeContactTel>();
                ContactTel.transform.parent = transform;
                ContactTel.transform.localScale = Vector3.one;
                ContactTel.transform.localPosition = Vector3.zero;
            }
            ContactTel.Show(id);
        }
        else
        {
            if (ContactAddress == null)
            {
                GameObject prefab = Instantiate(Resources.Load("UIPrefabs/UITicketExchangeContactAddress")) as GameObject;
                ContactAddress = prefab.GetComponent<UITicketExchangeContactAddress>();
                ContactAddress.transform.parent = transform;
                ContactAddress.transform.localScale = Vector3.one;
                ContactAddress.transform.localPosition = Vector3.zero;
            }
            ContactAddress.Show(id);
        }
    }
    /// <summary>
    /// Opens the contact form for the current category with id 0.
    /// </summary>
    public void ShowContact()
    {
        ShowContact(CurrType, 0);
    }
    /// <summary>
    /// Reads the id from whichever contact popups exist. If both exist, the address popup wins
    /// because its branch runs last. The exchange request is sent only when the id is positive.
    /// </summary>
    public void SetContactSuccess()
    {
        UIManage.Self.GetFrm<UIFrmTips>().Show("保存成功！", 1.0f);
        int contactId = 0, contactType = 0;
        if (ContactTel != null)
        {
            contactId = ContactTel.Id;
            contactType = 2;
            ContactTel.btnClose();
        }
        if (ContactAddress != null)
        {
            contactId = ContactAddress.Id;
            contactType = 3;
            ContactAddress.btnClose();
        }
        if (contactId > 0)
        {
            TicketExchangeManager.Self.exchange(contactType, contactId);
        }
    }
    #endregion

    public void ExchangeCallback(int ret, string msg, object arg, TicketExchangeData data)
    {
        // Success means ret 0 and non-null data. The server's message is shown, the detail popup
        // is closed, the balance is updated and the exchanged row is refreshed. Any other result
        // just shows msg.
        if (ret == 0 && data != null)
        {
            MarketPraise.Self.CheckStep(MarketPraise.STEP_2);
            UIManage.Self.GetFrm<UIFrmTipsModal>().Show(data.msg);

            if (ItemDetail != null)
            {
                ItemDetail.btnClose();
            }
            ItemNumLabel.text = data.my_val.ToString();
            refreshItem(data.req_id);
        }
        else
        {
            UIManage.Self.GetFrm<UIFrmTipsModal>().Show(msg);
        }
    }

    /// <summary>
    /// Finds the first grid cell whose Info.autoid equals id and refreshes only that cell.
    /// </summary>
    private void refreshItem(int id)
    {
        UITicketExchangeItem it = null;
        for (int i = 0; i < Scor.childCount; i++)
        {
            it = Scor.GetChild(i).GetComponent<UITicketExchangeItem>();
            if (it.Info.autoid == id)
            {
                it.Refresh();
                break;
            }
        }
    }
}
