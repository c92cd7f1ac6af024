/*
 * Plain data holders for the ticket exchange feature and its contact details, with no behaviour of
 * their own. TicketExchangeInfo describes one exchangeable entry. TicketExchangeData carries the
 * result of an exchange request, and TicketExchangeContact holds a user's phone, name and address.
 * The two Ret classes wrap a payload under a field named data, so a LitJson object mapping can
 * fill each layer by field name.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// 卡券兑换系统
/// </summary>
public class TicketExchangeInfo {
     
            public int autoid;
            public int type;
            public int item;
            public int val;
            public int ex_item;
            public int ex_val;
            public int my_val;
            public int g_left;
            public int g_val;
            public int u_left;
            public int u_val;
            public int u_type;
            public string u_time;
            public int g_type;
            public string g_time;
            public string name;
            public string info;
            public string pic;
}

public class TicketExchangeContact {
     
            public int uid;
            public string tel;
            public string name;
            public string address;
}

/// <summary>
/// Outer wrapper for an exchange result, whose payload sits under the data field.
/// </summary>
public class TicketExchangeRet {
     
    public TicketExchangeData data;
}
public class TicketExchangeData {
     
            public int req_id;
            public int req_type;
            public int my_val;
            public int ex_item;
            public int g_left;
            public int g_val;
            public int u_left;
            public int u_val;
            public string msg;
}

/// <summary>
/// Outer wrapper for a contact reply, nested two levels: data, then contact.
/// </summary>
public class TicketExchangeContactRet {
     
    public TicketExchangeContactData data;
}
public class TicketExchangeContactData {
    public TicketExchangeContact contact;
}
