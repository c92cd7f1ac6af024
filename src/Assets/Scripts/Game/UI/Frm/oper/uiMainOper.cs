/*
 * Shows a singleton panel of end-of-round operation buttons and turns their clicks into network
 * messages and screen changes. ShowGameOper works only in the State_Login2 login state. It picks
 * which entries of btnArr are active from a type code (1, 2 or 3) and the desk type. Each click
 * handler resets the round with G_Init, shows the ready view, sends messages chosen by the local
 * player's state and desk type, and then hides the panel. The haveClickJixu flag is set by
 * sm_Ready_Click and read by the next type-1 show on a non-roommate desk, which then runs the
 * start and leave-desk flow instead of showing buttons.
 */
using UnityEngine;

public class uiMainOper : MonoBehaviour {

    #region  Variable
    /// <summary>
    /// Indices 0 to 7 are addressed directly below, so at least eight buttons must be assigned.
    /// </summary>
    [SerializeField]
    GameObject[] btnArr;                       //按钮组
    [SerializeField]
    UILabel btnTxtArr;                               //按钮文字组

    /// <summary>
    /// Assigned in Awake only while null, so the first instance stays as Self.
    /// </summary>
    static uiMainOper self = null;
    public static uiMainOper Self { get { return uiMainOper.self; } }

    /// <summary>
    /// Cleared by GameBegin and by a type-2 show.
    /// </summary>
    bool haveClickJixu;                                  //点击了继续游戏的标记
    #endregion

    #region  initialize
    GameObject objSelf;
    void Awake() {
        if (self == null) {
            self = this;
        }
        // Must be cached before Hide runs on the next line, because Hide deactivates through
        // objSelf.
        objSelf = this.gameObject;
        Hide();
    }


    public void GameBegin() {
        haveClickJixu = false;
        Hide();
    }
    #endregion

    #region  Method -my
    /// <summary>
    /// 显示按钮观察自己呀
    /// </summary>
    /// <param name="type"></param>
    public void ShowGameOper(byte type) {
        // The panel is activated before any check, so the DataInit early returns below leave it
        // visible with its previous button states.
        objSelf.SetActive(true);
        if (MessageLogic.m_LoginState == TcpState.State_Login2) {
            if (type == 1) {
                if (Desk.DeskType == EnumDeskType.roommateRoom) {
                    if (GameRun.Self.currDeskData.CurrGameState == (uint)EnumDeskState.DataInit) {
                        return;
                    }
                    btnArr[0].SetActive(false);
                    btnArr[5].SetActive(true);
                    btnArr[6].SetActive(false);
                }else{
                    // sm_Begin_Click already hides the panel; OnLeaveDesk then shows the ready
                    // view again and sends SendMsg_3_1(1,0,0).
                    if (haveClickJixu) {
                        sm_Begin_Click();
                        OnLeaveDesk();
                        return;
                    }
                    if (GameRun.Self.currDeskData.CurrGameState == (uint)EnumDeskState.DataInit) {
                        return;
                    }
                    btnArr[0].SetActive(true);
                    btnArr[5].SetActive(false);
                    btnArr[6].SetActive(false);
                }
                // These steps are shared by both desk branches of type 1: buttons 1 to 4 off and 7
                // on.
                btnArr[1].SetActive(false);
                btnArr[2].SetActive(false);
                btnArr[3].SetActive(false);
                btnArr[4].SetActive(false);
                btnArr[7].SetActive(true);
            } else if (type == 2) {
                if(Desk.DeskType == EnumDeskType.roommateRoom)
                    btnTxtArr.text = GameString.cnString.btn_QuitDesk;
                else
                    btnTxtArr.text = GameString.cnString.btn_ChangeDesk;
                btnArr[0].SetActive(false);
                btnArr[1].SetActive(true);
                btnArr[2].SetActive(true);
                btnArr[3].SetActive(false);
                btnArr[4].SetActive(false);
                btnArr[5].SetActive(false);
                btnArr[6].SetActive(false);
                btnArr[7].SetActive(true);
                haveClickJixu = false;
                // Runs for a friend room, or for any desk whose owner is not the local player
                // (Players[0]).
                if(Desk.DeskType == EnumDeskType.friendRoom || Desk.Owner != Desk.Players[0].Uid)
                    uiDaojishi.Self.ShowOper(3, 10);
            } else if (type == 3) {
                // Type 3 leaves btnArr[7] as it was.
                btnArr[0].SetActive(false);
                btnArr[1].SetActive(false);
                btnArr[2].SetActive(false);
                btnArr[3].SetActive(true);
                btnArr[4].SetActive(false);
                btnArr[5].SetActive(false);
                btnArr[6].SetActive(false);
            }
        } else {
            Hide();
        }
    }
    /// <summary>
    /// Hide also hides the uiDaojishi panel, while HideSelf only clears its auto state. Both
    /// null-check Self because Awake may call this before uiDaojishi exists.
    /// </summary>
    public void Hide() {
        if(uiDaojishi.Self != null) {
            uiDaojishi.Self.Hide();
            uiDaojishi.Self.IsAutoState = false;
        }
        objSelf.SetActive(false);
    }
    public void HideSelf() {
        if (uiDaojishi.Self != null) {
            uiDaojishi.Self.IsAutoState = false;
        }
        objSelf.SetActive(false);
    }
    #endregion

    #region　按钮事件

    #region　分享
    public void sm_share_click() {
        uiBtnFunction.Self.sm_share_click();
    }
    public void sm_kuaichong_click()
    {
        // The room type is looked up from the current room index.
        UIManage.Self.GetFrm<UIFrmPayOne>().Show(Desk.Players[0],3, Room.GetRoomTypeByRoomIndex(Room.currRoomInfo.roomIndex));	
    }
    #endregion
    
    /// <summary>
    /// 离开桌子的事件
    /// </summary>
    void OnLeaveDesk() {
        uiGameBegin.Self.ShowReady();
        MessageLogic.SendMsg_3_1(1,0,0);
    }
    /// <summary>
    /// 开始
    /// </summary>
    public void sm_Begin_Click() {
        // The message depends on state. None sends SendMsg_3_1(1). Library sends nothing. Any
        // other state sends SendMsg_4_1(true) in a friend room, and otherwise sends a leave pair
        // and then either shows the no-leave tip while in a game or leaves the game. Hide runs
        // even when not logged in.
        if (MessageLogic.m_LoginState == TcpState.State_Login2) {
            GameRun.Self.G_Init(true);
            uiGameBegin.Self.ShowReady();
            if (Desk.Players[0].State == EnumPlayerState.None) {
                MessageLogic.SendMsg_3_1(1,0,0);
            }else if(Desk.Players[0].State != EnumPlayerState.Library) {
                if(Desk.DeskType == EnumDeskType.friendRoom) {
                    GameMsg.Self.SendMsg_4_1(true);
                }else{
                    MessageLogic.SendMsg_3_1(2, 0, 0);
                    MessageLogic.SendMsg_2_11(2,Room.currRoomInfo.roomIndex,0,(byte)0, (byte)0, 0);
                    if (MessageLogic.IsInGameing)
                        UIManage.Self.GetFrm<UIFrmGirlTips>().Show((byte)2, ConstString.Constring.strNoLeave, 1);
                    else
                        UIManage.Self.LeaveGame();
                }
            }
        }
        Hide();
    }
    public void sm_Ready_Click() {
        if (MessageLogic.m_LoginState == TcpState.State_Login2) {
            // Marks the choice so that the next type-1 ShowGameOper on a non-roommate desk
            // continues automatically.
            haveClickJixu = true;
            GameRun.Self.G_Init(true);
            uiGameBegin.Self.ShowReady();
            if (Desk.Players[0].State == EnumPlayerState.None) {
                MessageLogic.SendMsg_3_1(1, 0, 0);
            } else if (Desk.Players[0].State != EnumPlayerState.Library) {
                GameMsg.Self.SendMsg_4_1(true);
            }
        }
        Hide();
    }
    /// <summary>
    /// 离开
    /// </summary>
    public void sm_Leave_Click() {
        if (MessageLogic.m_LoginState == TcpState.State_Login2) {
            GameRun.Self.G_Init(true);
            uiGameBegin.Self.ShowReady();
            // Any state except None first sends SendMsg_3_1(2); a friend room then follows with
            // SendMsg_3_1(1), other desks with SendMsg_2_11.
            if (Desk.Players[0].State != EnumPlayerState.None) {
                MessageLogic.SendMsg_3_1(2, 0, 0);
                if(Desk.DeskType == EnumDeskType.friendRoom) {
                    MessageLogic.SendMsg_3_1(1, 0, 0);
                }else{
                    MessageLogic.SendMsg_2_11(2, Room.currRoomInfo.roomIndex,0,(byte)0, (byte)0, 0);
                }
            } else if (Desk.Players[0].State == EnumPlayerState.None) { 
                MessageLogic.SendMsg_3_1(1, 0, 0);
            }
        }
        Hide();
    }
    /// <summary>
    /// 不托管
    /// </summary>
    public void sm_UnAuto_Click() {
            HideSelf();
    }

    public void sm_back_click() {
        // Every branch leaves the game; only the Library state sends SendMsg_4_1(false) first.
        if (Desk.Players[0].State == EnumPlayerState.None) {
            UIManage.Self.LeaveGame();
        }else if (Desk.Players[0].State != EnumPlayerState.Library) {
            UIManage.Self.LeaveGame();
        }else{
            GameMsg.Self.SendMsg_4_1(false);
            UIManage.Self.LeaveGame();
        }
        Hide();
    }
    #endregion
}
