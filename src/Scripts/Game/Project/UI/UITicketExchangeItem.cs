/*
 * Three pieces of the ticket exchange window. List rows open a prize's detail, and the detail
 * panel's exchange button opens the contact form for the prize's type and autoid. The contact
 * forms check their input and post it to the TicketExchange setContact API. Each move between
 * these pieces goes through UIFrmTicketExchange, fetched from UIManage. The two contact subclasses
 * differ only in the fields they read and check before calling the shared Save.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 卡券兑换: 列表里的一个奖品, 点击看详情
/// </summary>
public class UITicketExchangeItem : MonoBehaviour
{
    [SerializeField] private UILabel lbName;
    [SerializeField] private UILabel lbCost;
    [SerializeField] private UILabel lbLeft;

    public TicketExchangeInfo Info { get; private set; }

    public void Show(TicketExchangeInfo info)
    {
        Info = info;
        Refresh();
    }

    public void Refresh()
    {
        lbName.text = Info.name;
        lbCost.text = Info.ex_val.ToString();
        lbLeft.text = Info.g_left.ToString();
    }

    public void OnClick()
    {
        UIManage.Self.GetFrm<UIFrmTicketExchange>().ShowDetail(Info);
    }
}

/// <summary>
/// 奖品详情, 兑换前先填写联系方式
/// </summary>
public class UITicketExchangeItemDetail : MonoBehaviour
{
    [SerializeField] private UILabel lbName;
    [SerializeField] private UILabel lbInfo;
    [SerializeField] private UILabel lbCost;

    private TicketExchangeInfo info;

    public void Show(TicketExchangeInfo info)
    {
        this.info = info;
        lbName.text = info.name + " x" + info.val;
        lbInfo.text = info.info;
        // Shown as cost over the player's own amount, for example "200/150".
        lbCost.text = info.ex_val + "/" + info.my_val;
        gameObject.SetActive(true);
    }

    public void btnExchange()
    {
        UIManage.Self.GetFrm<UIFrmTicketExchange>().ShowContact(info.type, info.autoid);
    }

    public void btnClose()
    {
        gameObject.SetActive(false);
    }
}

/// <summary>
/// 联系方式: 保存到服务器后兑换 Id(奖品autoid, 0表示只保存)
/// </summary>
public class UITicketExchangeContact : MonoBehaviour
{
    public int Id { get; private set; }

    public void Show(int id)
    {
        Id = id;
        gameObject.SetActive(true);
    }

    public void btnClose()
    {
        gameObject.SetActive(false);
    }

    protected void Save(string tel, string name, string address)
    {
        Dictionary<string, string> data = new Dictionary<string, string> {
            { "tel", tel }, { "name", name }, { "address", address },
        };
        // No extra argument is passed; SaveCallback receives the outcome.
        ApiWWW.request("TicketExchange", "setContact", data, null, SaveCallback);
    }

    private void SaveCallback(int status, string msg, object arg, string text)
    {
        // Status 0 tells the window the contact was saved; any other status shows the returned
        // message for 3 seconds.
        if (status == 0)
            UIManage.Self.GetFrm<UIFrmTicketExchange>().SetContactSuccess();
        else
            UIManage.Self.ShowAllSuccesTips(msg, 3);
    }
}

/// <summary>
/// 话费类奖品: 手机号
/// </summary>
public class UITicketExchangeContactTel : UITicketExchangeContact
{
    [SerializeField] private UIInput txtTel;

    public void btnOk()
    {
        string tel = txtTel.value.Trim();
        // A return of 0 counts as a valid phone number; any other result shows the tip and nothing
        // is sent.
        if (Regest.check_userid_str_isphone(tel) != 0)
            UIManage.Self.ShowAllSuccesTips("请输入正确的手机号", 3);
        else
            Save(tel, string.Empty, string.Empty);
    }
}

/// <summary>
/// 实物奖品: 收件人、电话、地址
/// </summary>
public class UITicketExchangeContactAddress : UITicketExchangeContact
{
    [SerializeField] private UIInput txtName;
    [SerializeField] private UIInput txtTel;
    [SerializeField] private UIInput txtAddress;

    public void btnOk()
    {
        // Fields are trimmed first, so a name or address made only of spaces counts as empty and
        // gets the single combined tip.
        string name = txtName.value.Trim(), tel = txtTel.value.Trim(), address = txtAddress.value.Trim();
        if (name == string.Empty || address == string.Empty || Regest.check_userid_str_isphone(tel) != 0)
            UIManage.Self.ShowAllSuccesTips("请填写收件人、正确的手机号和地址", 3);
        else
            Save(tel, name, address);
    }
}
