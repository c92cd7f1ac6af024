/*
 * Finds a desk by number and shows its details before entering. The static InputNumFinish takes
 * the number from the input pad, subscribes a one-shot handler and sends message 2_13. On ret 1,
 * that handler shows this form with the reply's room, stake, host and password and hides the pad;
 * otherwise it shows the reply text. btnEnterOnClick enters the room with the stored password and
 * subscribes to event_Desk, so a type 1 desk event closes the form.
 */
using static ConstString;
using System;
using UnityEngine;

public class UIFrmFindDesk : UIFrmBase
{
    [SerializeField]
    private GameObject Deskinfo = null;

    [SerializeField]
    private UILabel lbDeskDesc = null;

    [SerializeField]
    private UILabel lbDijing = null;

    [SerializeField]
    private UILabel lbHost = null;

    [SerializeField]
    private UILabel lbMenkan = null;

    [SerializeField]
    private UILabel lbDeskTip = null;

    [SerializeField]
    private UILabel InputDeskPwd = null;

    private int mRoomIndex;

    private int mPwd;

    private static Event_DecodeMsg_2_13 fe;

    /// <summary>
    /// Init keeps the scene's label texts as format templates. Show formats from these templates,
    /// so repeated shows never format an already filled text.
    /// </summary>
    string const_Dijing = string.Empty;
    string const_Host = string.Empty;
    string const_Menkan = string.Empty;

    protected override void Init()
    {
        base.Init();
        const_Dijing = lbDijing.text;
        const_Host = lbHost.text;
        const_Menkan = lbMenkan.text;
    }

    public void Show(int opt, int roomIndex, int Deskid, int pwd, int dijin, string hostName)
    {
        base.Show();
        mRoomIndex = roomIndex;
        mPwd = pwd;
        RoomType roomtype = Room.GetRoomTypeByRoomIndex(roomIndex);
        lbDeskDesc.text = roomtype.roomDesc1;
        lbDijing.text = String.Format(const_Dijing, dijin);
        lbHost.text = String.Format(const_Host, hostName);
        lbMenkan.text = String.Format(const_Menkan, Room.GetLimitDesc(roomtype));
        // The password is shown in the label and kept in mPwd for entering.
        InputDeskPwd.text = pwd.ToString();

        Deskinfo.SetActive(true);
    }


    public void btnEnterOnClick()
    {
        if (MessageLogic.IsInGameing)
        {
            UIFrmGirlTips frmgirl = UIManage.Self.GetFrm<UIFrmGirlTips>();
            frmgirl.Show(2, Constring.strRoomInGameEnterFalse, 1);
            return;
        }
        RoomType roomtype = Room.GetRoomTypeByRoomIndex(mRoomIndex);
        if (Room.checkCanEnterRoom(Desk.Players[0], roomtype))
        {
            // Removing the handler before adding it keeps one subscription even if enter is
            // clicked more than once.
            MessageLogic.event_Desk -= MessageLogic_event_Desk;
            MessageLogic.event_Desk += MessageLogic_event_Desk;
            UIManage.Self.EnterRoom(roomtype, 0, mPwd);
        }
        else
        {
            UIFrmGirlTips frmgirl = UIManage.Self.GetFrm<UIFrmGirlTips>();
            frmgirl.Show(2, Constring.strRoomEnterFalse, 1);
        }
    }

    public void btnCloseOnClick()
    {
        Hide();
    }

    private void MessageLogic_event_Desk(int type, string desc)
    {
        // The handler removes itself after closing the form. If a type 1 event arrives while the
        // form is hidden, it stays subscribed.
        if (type == 1 && Visible)
        {
            Hide();
            MessageLogic.event_Desk -= MessageLogic_event_Desk;
        }
    }


    public static bool CheckDeskPwdRet(string val)
    {
        // Accepts 4 to 9 characters: "123" and "1234567890" are rejected, while "1234" passes.
        if (val.Length <= 3 || val.Length >= 10)
        {
            return false;
        }
        return true;
    }

    public static void InputNumFinish(string val, byte oper)
    {
        // Only oper 1 is handled; UIFrmInputNum passes 1 from OK and 0 from close.
        if (oper == 1)
        {
            int nval = 0;
            try
            {
                // Empty, non-numeric or overflowing text returns without sending, and zero or
                // negative numbers are ignored too.
                nval = int.Parse(val);
            }
            catch (Exception)
            {

                return;
            }

            if (nval > 0)
            {
                MessageLogic.event_DecodeMsg_2_13 += MessageLogic_event_DecodeMsg_2_13;
                MessageLogic.SendMsg_2_13(nval, 0);
            }
        }
    }

    private static void MessageLogic_event_DecodeMsg_2_13(int ret, string desc, int room_index, int deskid, int pwd, int dijin, int opt, string hostname)
    {
        // The handler removes itself first, so only one reply per request is handled.
        MessageLogic.event_DecodeMsg_2_13 -= MessageLogic_event_DecodeMsg_2_13;
        if (ret == 1)
        {
            UIManage.Self.GetFrm<UIFrmFindDesk>().Show(opt, room_index, deskid, pwd, dijin, hostname);
            UIManage.Self.GetFrm<UIFrmInputNum>().Hide();
        }
        else
        {
            UIFrmGirlTips frmgirl = UIManage.Self.GetFrm<UIFrmGirlTips>();
            frmgirl.Show(2, desc, 1);
        }
    }
}
