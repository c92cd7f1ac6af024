/*
 * Fetches and redeems exchange items through ApiWWW and passes the results to UIFrmTicketExchange.
 * init stores the list, the owned ticket count and, for each request type, the ticket item id;
 * exchange updates the owned count and the redeemed entry's remaining count in place. Both
 * requests complete in callbacks, so InfoList and ItemVal change only when a reply arrives.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 卡券兑换：取兑换列表（URL_API TicketExchange/getList），兑换（TicketExchange/exchange），结果交给 UIFrmTicketExchange
/// </summary>
public class TicketExchangeManager
{
    private static TicketExchangeManager _instance = null;
    public static TicketExchangeManager Self
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TicketExchangeManager();
            }
            return _instance;
        }
    }

    public List<TicketExchangeInfo> InfoList = new List<TicketExchangeInfo>();
    public int ItemVal;                                             // 自己拥有的兑换券数
    Dictionary<int, int> itemTypeIds = new Dictionary<int, int>();  // 兑换类型 -> 所用的券（物品 id）

    /// <summary>
    /// Returns 0 for a type whose list hasn't arrived yet.
    /// </summary>
    public int GetItemTypeId(int type)
    {
        int id;
        return itemTypeIds.TryGetValue(type, out id) ? id : 0;
    }

    /// <summary>取兑换列表 type 2 话费 3 实物</summary>
    public void init(int type)
    {
        Dictionary<string, string> args = new Dictionary<string, string> { { "req_type", type.ToString() } };
        // The type goes in as the callback argument, so initCallback knows which type the returned
        // ticket id belongs to.
        ApiWWW.request("TicketExchange", "getList", args, type, initCallback);
    }

    void initCallback(int status, string msg, object arg, string text)
    {
        // On failure the message is shown, and the old list, count and ids stay as they were.
        if (status != 0)
        {
            UIManage.Self.GetFrm<UIFrmTipsModal>().Show(msg);
            return;
        }
        TicketExchangeListData data = JsonMapper.ToObject<TicketExchangeListRet>(text).data;
        InfoList = data.list;
        ItemVal = data.my_val;
        itemTypeIds[(int)arg] = data.item;
        UIManage.Self.GetFrm<UIFrmTicketExchange>().ShowCallback();
    }

    /// <summary>兑换 id 为 contactId 的物品（联系方式类型 contactType）</summary>
    public void exchange(int contactType, int contactId)
    {
        Dictionary<string, string> args = new Dictionary<string, string> { { "req_type", contactType.ToString() }, { "req_id", contactId.ToString() } };
        ApiWWW.request("TicketExchange", "exchange", args, null, exchangeCallback);
    }

    void exchangeCallback(int status, string msg, object arg, string text)
    {
        // data stays null when the request fails, and the window's ExchangeCallback is still
        // called so it can report status and msg.
        TicketExchangeData data = status == 0 ? JsonMapper.ToObject<TicketExchangeRet>(text).data : null;
        if (data != null)
        {
            ItemVal = data.my_val;
            foreach (TicketExchangeInfo info in InfoList)
            {
                // Every entry gets the new owned count, but only the entry whose autoid equals
                // req_id gets the new g_left.
                info.my_val = data.my_val;
                if (info.autoid != data.req_id) continue;
                info.g_left = data.g_left;      //列表里这一项的剩余 (UITicketExchangeItem.Refresh)
            }
        }
        UIManage.Self.GetFrm<UIFrmTicketExchange>().ExchangeCallback(status, msg, arg, data);
    }
}

// {"status":0,"msg":"","data":{"item":券的物品id,"my_val":拥有数,"list":[TicketExchangeInfo...]}}
public class TicketExchangeListRet
{
    public TicketExchangeListData data;
}

public class TicketExchangeListData
{
    public int item;
    public int my_val;
    public List<TicketExchangeInfo> list = new List<TicketExchangeInfo>();
}
