/*
 * Shows up to three room slots taken from Room.RoomList. Each slot has plus and minus buttons that
 * cycle a base-stake multiplier, and a create button that asks UIManage to enter that room with
 * the chosen multiplier. Show rebuilds the per-slot arrays and button states, and the click
 * handlers read and change maxAdd. CreateDesk sets isCreateing so that the event_Desk handler
 * subscribed in Init can hide the form once a desk with a password is reported. A type 100 event
 * instead shows a tip whose closing leaves the game, and OnDestroy removes the handler.
 */
using static ConstString;
using UnityEngine;

public class UIFrmCharteredRoom : UIFrmBase
{
    private const int RoomNum = 3;

    [SerializeField]
    private UIPlayAnimation[] btnAdds = null;

    [SerializeField]
    private UIPlayAnimation[] btnSubs = null;

    [SerializeField]
    private UIPlayAnimation[] btnCreates = null;

    [SerializeField]
    private UIInput[] InptDijins = null;

    [SerializeField]
    private UILabel[] lbDescs = null;

    [SerializeField]
    private UILabel[] lbTip = null;

    /// <summary>
    /// Base stakes copied from the room list in ShowInit; they are only used to fill the inputs at
    /// show time.
    /// </summary>
    private long[] DiJing;
    //三种不同类型房间的最大可加底
    private int[] maxAdd;

    //是否正在创建
    private bool isCreateing;

    /// <summary>
    /// Caches the create buttons' background sprites. SetbtnCreateState fills it lazily, so the
    /// child lookup happens only once per slot.
    /// </summary>
    private UISprite[] btnBackImg = new UISprite[RoomNum];

    protected override void Init()
    {
        base.Init();
        MessageLogic.event_Desk += MessageLogic_event_Desk;
    }

    private void MessageLogic_event_Desk(int type, string desc)
    {
        // Type 1 hides the form only when a desk password is set and this form started the create.
        // In both cases the pending flag is cleared, so a later desk event does not close the
        // form.
        if (type == 1)
        {
            if (Desk.DeskPwd > 0 && isCreateing)
            {
                Hide();
            }
            isCreateing = false;
        }
        else if (type == 100)
        {
            UIFrmGirlTips frm = UIManage.Self.GetFrm<UIFrmGirlTips>();
            frm.Show(1, desc, 1);
            // Closing the tip leaves the game through frmtip_eventFrmHide.
            frm.eventFrmHide += frmtip_eventFrmHide;
            isCreateing = false;
        }
    }

    private void frmtip_eventFrmHide()
    {
        UIManage.Self.LeaveGame();
    }

    public override void Show()
    {
        base.Show();
        ShowInit();
    }

    private void ShowInit()
    {
        
        // Slots are capped by both RoomNum and the list length. With two rooms, len is 2 and slot
        // index 2 is disabled in the second loop.
        int len = RoomNum;
        bool IsCanCreate = false;
        if (len > Room.RoomList.Count) len = Room.RoomList.Count;
        DiJing = new long[len];
        maxAdd = new int[len];
        for (int i = 0; i < len; ++i)
        {
            DiJing[i] = Room.RoomList[i].DiJin;
            // The multiplier restarts at 1 on every show, so the input shows the plain base stake.
            maxAdd[i] = 1;
            // Create needs both IsCreate and checkCanEnterRoom for the local player, while plus
            // and minus only depend on IsCreate.
            IsCanCreate = Room.RoomList[i].IsCreate;
            if (IsCanCreate)
            {
                IsCanCreate = Room.checkCanEnterRoom(Desk.Players[0], Room.RoomList[i]);
            }
            SetbtnCreateState(i, IsCanCreate);
            btnAdds[i].enabled = Room.RoomList[i].IsCreate;
            btnSubs[i].enabled = Room.RoomList[i].IsCreate;
            InptDijins[i].value = DiJing[i].ToString();
            lbDescs[i].text = Room.RoomList[i].roomDesc1;
        }
        //房间不足三个时, 没有房间的位置不能点
        for (int i = len; i < RoomNum; ++i)
        {
            SetbtnCreateState(i, false);
            btnAdds[i].enabled = false;
            btnSubs[i].enabled = false;
        }
        lbTip[0].text = Constring.strBaoFangTip1 + "\n" + Constring.strBaoFangTip2;

        transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
    }


    private void SetbtnCreateState(int idx, bool state)
    {
        if (btnBackImg[idx] == null)
        {
            // Found by a fixed child path under the create button.
            btnBackImg[idx] = btnCreates[idx].transform.Find("animation/back/root/Background").GetComponent<UISprite>();
        }
        if (state)
        {
            btnBackImg[idx].spriteName = "anniu_1";
        }
        else
        {
            btnBackImg[idx].spriteName = "anniu_3";
        }
        // Turning off the collider makes the button ignore clicks while it shows the disabled
        // sprite.
        btnCreates[idx].GetComponent<Collider>().enabled = state;
    }

    public void btnCloseOnClick()
    {
        Hide();
        UIManage.Self.ShowRoom();
    }

    private void btnAddsOnClick(int index)
    {
        // Cycles through 1..max_Dijing. With max_Dijing 3, clicks go 1→2→3→1, and with DiJin 100
        // the input shows 100, 200, 300, 100.
        maxAdd[index] = (maxAdd[index] % Room.RoomList[index].max_Dijing) + 1;
        InptDijins[index].value = (Room.RoomList[index].DiJin * maxAdd[index]).ToString();
    }

    private void btnSubsOnClick(int index)
    {
        // Wraps the other way: from 1 it jumps to max_Dijing, so the order is 1→3→2→1 when
        // max_Dijing is 3.
        maxAdd[index] = maxAdd[index] - 1;
        if (maxAdd[index] <= 0)
            maxAdd[index] = Room.RoomList[index].max_Dijing;
        InptDijins[index].value = (Room.RoomList[index].DiJin * maxAdd[index]).ToString();
    }

    public void btnAdd1OnClick()
    {
        btnAddsOnClick(0);
    }

    public void btnAdd2OnClick()
    {
        btnAddsOnClick(1);
    }

    public void btnAdd3OnClick()
    {

        btnAddsOnClick(2);
    }

    public void btnSub1OnClick()
    {
        btnSubsOnClick(0);
    }

    public void btnSub2OnClick()
    {
        btnSubsOnClick(1);
    }

    public void btnSub3OnClick()
    {
        btnSubsOnClick(2);
    }

    public void btnCreate1OnClick()
    {
        CreateDesk(0);
    }

    public void btnCreate2OnClick()
    {
        CreateDesk(1);
    }

    public void btnCreate3OnClick()
    {
        CreateDesk(2);
    }

    public void btnFindOnClick()
    {
        UIManage.Self.ShowFrmFindDesk();
    }

    private void CreateDesk(int index)
    {
        // Creating is refused while a game is in progress.
        if (MessageLogic.IsInGameing)
        {
            UIFrmGirlTips frmgirl = UIManage.Self.GetFrm<UIFrmGirlTips>();
            frmgirl.Show(2, Constring.strRoomInGameCreateFalse, 1);
            return;
        }
        // Rooms that do not allow creation are ignored without any message.
        if (Room.RoomList[index].IsCreate)
        {
            if (Room.checkCanEnterRoom(Desk.Players[0], Room.RoomList[index]))
            {
                // The multiplier is narrowed to a byte and the password argument is 0. The flag is
                // set so the desk event can close this form.
                UIManage.Self.EnterRoom(Room.RoomList[index], (byte)maxAdd[index], 0);
                isCreateing = true;
            }
            else
            {
                UIFrmGirlTips frmgirl = UIManage.Self.GetFrm<UIFrmGirlTips>();
                frmgirl.Show(2, Constring.strRoomCreateFalse, 1);
            }
        }
    }

    private void OnDestroy()
    {
        MessageLogic.event_Desk -= MessageLogic_event_Desk;
    }
}
