/*
 * Shows a chat panel of preset phrases, sends chat through MessageLogic and shows incoming chat in
 * per-seat bubbles. Awake registers this instance as Self, subscribes to MessageLogic.event_Chat
 * and hides the panel, and OnDestroy unsubscribes. The first time the panel opens, it builds one
 * clickable label per preset phrase. Clicking a label sends that phrase through the static
 * SendChatMsg, which relies on Self for its rate limit. Incoming chat reaches AddChat, which
 * strips the coloured name prefix, shows the text in the sender's bubble and, for preset phrases,
 * plays the matching voice clip.
 */
using UnityEngine;

public class UIFrmGameChat : MonoBehaviour
{
    public static UIFrmGameChat Self;

    [SerializeField]
    UIPanel PanelDuanYu;
    [SerializeField]
    UILabel UILabelDuanYu;

    [SerializeField]
    GameObject ObjCenter;

    /// <summary>
    /// Position of the first phrase label. Each later label sits DuanYuSpace lower, so label 2
    /// lands at y = 62 - 2*36 = -10.
    /// </summary>
    const float DuanYuBeginX = -190;
    const float DuanYuBeginY = 62;
    const float DuanYuSpace = 36;

    [SerializeField]
    uichatboxItem[] chatBoxArr;

    //////////////////////////////////////////
    bool IsInit = false;

    /// <summary>
    /// Server time of the last accepted send, compared in SendChatMsg against
    /// MessageLogic.Time_Server.
    /// </summary>
    int LastSendChatTime = 0;


    void Awake()
    {
        Self = this;
        MessageLogic.event_Chat += MessageLogic_event_Chat;
        HiddenChatPanel();
    }

    void MessageLogic_event_Chat(int type, int type2, int siteIndex, int frmId, string msg)
    {
        AddChat(type,type2,siteIndex,frmId,msg);
    }

    /////////////////////////////////////////UI直接调用////////////////////////////////////////
    public void ShowChatPanel()
    {
        ObjCenter.SetActive(true);

        // The labels are built only once, so reopening the panel does not duplicate them.
        if (!IsInit)
        {
            InitDuanYu();
            IsInit = true;
        }
    }
    public void HiddenChatPanel()
    {
        ObjCenter.SetActive(false);
    }

    public void CloseMe()
    {
        HiddenChatPanel();
    }

    void OnDestroy()
    {
 	    MessageLogic.event_Chat -=MessageLogic_event_Chat;
    }

    public void NoChat(int jinyan, Player usePlayer)
    {
        // Zero shows nothing. Any other value shows the mute tip, filled with the player's nick
        // when a player is given.
        if (jinyan == 0)
        {
            return;
        }
        else
        {
            if (usePlayer != null)
            {
                UIManage.Self.ShowAllSuccesTips(string.Format(ConstString.Constring.strJinYan, usePlayer.Nick), 3);
            }
            else
            {
                UIManage.Self.ShowAllSuccesTips(string.Format(ConstString.Constring.strJinYan, string.Empty), 1);
            }
        }
    }
    /// <summary>
    /// 实际有多少显示多少
    /// </summary>
    void InitDuanYu()
    {
        if (ConstString.DuanYuList == null)
        {
            return;
        }

        for (int i = 0; i < ConstString.DuanYuList.duanyu.Count; i++)
        {
            // UILabelDuanYu serves as a template: each copy gets the phrase text and a click
            // handler, is activated, and is reparented under the panel.
            UILabel temLabel = Object.Instantiate<UILabel>(UILabelDuanYu);
            temLabel.text = ConstString.DuanYuList.duanyu[i].duanyu;
            UIEventListener listener = UIEventListener.Get(temLabel.gameObject);
            listener.onClick = DuanYuLabel_OnClick;
            temLabel.gameObject.SetActive(true);
            temLabel.transform.parent = PanelDuanYu.transform;
            temLabel.transform.localScale = Vector3.one;
            temLabel.transform.localPosition = new Vector3(DuanYuBeginX, DuanYuBeginY - i * DuanYuSpace);
        }
    }

    void DuanYuLabel_OnClick(GameObject obj)
    {
        UILabel temLabel = obj.GetComponent<UILabel>();
        if (temLabel!=null && temLabel.text.Length>0)
        {
            // The sender's nick sits inside a colour tag closed by [-], and AddChat relies on that
            // [-] to split the name from the text.
            string chatMsg = "[5aaec9]" + Desk.Players[0].Nick + ":[-]" + temLabel.text;
            SendChatMsg(chatMsg, 3, 0);
            CloseMe();
        }
    }

	int GetDuanYuIndex(string msg)
    {
		for(int i=0;i<ConstString.DuanYuList.duanyu.Count;i++)
        {
            if (ConstString.DuanYuList.duanyu[i].duanyu.Equals(msg))
            {
                return i;
            }
        }
        return -1;
    }

    /////////////////////////自定义方法///////////////////
    /// <summary>
    ///1本局群聊2.私聊--;3.预设表情
    /// </summary>
    /// <param name="str"></param>
    /// <param name="type2"></param>
    /// <param name="range"></param>
    public static void SendChatMsg(string str, byte type2, int range)
    {
        if (str == string.Empty)
        {
            return;
        }
        // Rejects sends within 10 server-time units of the last one: after a send at 100, the next
        // is accepted from 110.
        if (Self.LastSendChatTime + 10 > MessageLogic.Time_Server)
        {
            UIFrmTips tips = UIManage.Self.GetFrm<UIFrmTips>();
            tips.Show("您的发言太快，请稍后再发！", 2);
            return;
        }
        // Messages are sent only in login state 3; otherwise they are dropped and LastSendChatTime
        // stays unchanged.
        if (MessageLogic.m_LoginState == 3)
        {
            int id = 0;
            // Ranges 1 and 2 carry id 3, and every other range carries 0.
            if (range == 2 || range==1)
            {
                id = 3;
            }
            MessageLogic.SendMsg_3_10(3, type2, (byte)range, id, str);
            Self.LastSendChatTime = MessageLogic.Time_Server;
        }
    }

    void AddChat(int type, int type2, int siteIndex, int frmid, string msg)
    {
        if (type == 1 || type == 2)
        {

        }
        else if (type == 3)
        {
            if (type2 == 1 || type2 == 3)
            {
                // Everything after the first [-] is the message body without the coloured name.
                int pos = msg.IndexOf("[-]");
                string leftmsg = msg.Substring(pos+3,msg.Length-(pos+3));
                // A bubble appears only for seats that have a chat box and for messages whose
                // frmid is 0.
                if (siteIndex < 3  && frmid==0)
                {
                    chatBoxArr[siteIndex].ShowTxt(leftmsg);
                }

                if (type2 == 3 && siteIndex < 3)
                {
                    // Preset phrases are matched by exact text to find their clip, and text that
                    // matches none plays nothing.
                    int pos2 = GetDuanYuIndex(leftmsg);
                    if (pos2 >= 0)
                    {
                        PlayChatSound(pos2 + 1, siteIndex, 3);
                    }
                   
                }
            }
        }

        if ((frmid & 2) > 0)
        {
            string temstr = msg;
            if (type == 1)
            {
                temstr = ConstString.Constring.strChatTip1+msg;
            }
            else
            {
                temstr = ConstString.Constring.strChatTip2+msg;
            }
        }
        ///////////////////////////////////
        string wzStr = msg;
        if (type == 3 && siteIndex == 0)
        {
            // For seat 0 the name's colour code is swapped for another colour while the body is
            // kept.
            int pos3 = msg.IndexOf("[-]");
            string leftmsg = msg.Substring(pos3 + 3, msg.Length - (pos3 + 3));
           string name= msg.Substring(0,pos3).Replace("5aaec9","58cf64");
            wzStr = name + "[-]" + leftmsg;
        }

        if ((frmid & 2) > 0)
        {
            if (type == 1)
            {
                wzStr = ConstString.Constring.strChatTip1+msg;
            }
            else
            {
                wzStr = ConstString.Constring.strChatTip2+msg;
            }
        }

    }

    void PlayChatSound(int chatIndex, int siteIndex, int psoundType)
    {
        // Usex below 2 selects 1, otherwise 5; for example, Usex 0 with phrase sound s gives the
        // clip name 2_1_s.
        int sex = Desk.Players[siteIndex].Usex < 2 ? 1 : 5;

        // chatIndex is one-based, so it is shifted back by one to index the phrase list.
        string soundName = "2_" + sex + "_" + ConstString.DuanYuList.duanyu[chatIndex - 1].duanyuSound;
        SoundHelper.Self.PlaySound(soundName);
    }
}
