/*
 * Keeps one instance of each window type and switches between the lobby (CurrScene 0) and the
 * table (CurrScene 1) as MessageLogic events arrive. A game-server login shows the lobby and asks
 * for the login prize. Sitting down, through event_Desk type 1 or message 2_99, hides every window
 * and shows the table. A leave answer on 2_11, or LeaveGame, goes back. CurrScene guards each
 * switch so a repeated event does not redo it. Lobby actions send requests with the local player
 * Desk.Players[0], and their callbacks refresh a window only while it is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI管理: 加载并缓存窗体, 大厅与牌桌的切换, 各窗体共用的操作
/// </summary>
public class UIManage : MonoBehaviour
{
    public static UIManage Self;

    public Json_GetPrize_LoginPrize LibaoVal;      //登录奖励/礼包信息
    public Login_InputInfo Curr_libao;            //当前推送的礼包

    /// <summary>
    /// 当前场景 0大厅 1牌桌
    /// </summary>
    public int CurrScene { get; private set; }

    /// <summary>
    /// Keyed by window type, so each type has a single instance. GetFrm adds entries and nothing
    /// here removes them, so a loaded window is kept for the life of this object.
    /// </summary>
    private Dictionary<Type, UIFrmBase> frmDic = new Dictionary<Type, UIFrmBase>();

    void Awake()
    {
        Self = this;
        DontDestroyOnLoad(gameObject);
        // Every handler added here is removed in OnDestroy. The events are reached through the
        // MessageLogic type, so a missed removal would keep calling into this object after it is
        // destroyed.
        MessageLogic.event_Login += OnLogin;
        MessageLogic.event_LoginGame += OnLoginGame;
        MessageLogic.event_Desk += OnDesk;
        MessageLogic.event_DecodeMsg_2_99 += EnterGame;
        MessageLogic.event_KeyCode += OnKeyCode;
        MessageLogic.event_DecodeMsg_2_11 += OnRoom;
    }

    void OnDestroy()
    {
        MessageLogic.event_Login -= OnLogin;
        MessageLogic.event_LoginGame -= OnLoginGame;
        MessageLogic.event_Desk -= OnDesk;
        MessageLogic.event_DecodeMsg_2_99 -= EnterGame;
        MessageLogic.event_KeyCode -= OnKeyCode;
        MessageLogic.event_DecodeMsg_2_11 -= OnRoom;
    }

    #region 窗体
    /// <summary>
    /// 取得窗体, 第一次时从 UIPrefabs/类名 加载并挂到UI根下(隐藏状态)
    /// </summary>
    public T GetFrm<T>() where T : UIFrmBase
    {
        UIFrmBase frm;
        if (!frmDic.TryGetValue(typeof(T), out frm))
        {
            // Loads the prefab named after the class (GetFrm<UIFrmTips>() loads "UIFrmTips"). It
            // is then parented here, so it survives scene loads along with this object.
            frm = ResHelper.Self.LoadUIFrm<T>(typeof(T).Name);
            frm.SetParent(transform);
            frmDic[typeof(T)] = frm;
        }
        return (T)frm;
    }

    public int GetFrmState<T>() where T : UIFrmBase
    {
        UIFrmBase frm;
        if (!frmDic.TryGetValue(typeof(T), out frm))
            return (int)IFormState.None;
        return (int)(frm.Visible ? IFormState.Show : IFormState.Hide);
    }

    /// <summary>
    /// 隐藏所有窗体并回到大厅场景(重新登录时)
    /// </summary>
    public void HideAll()
    {
        HideFrms();
        SetScene(0);
    }

    private void HideFrms()
    {
        // Iterates over a copy of the values, so a Hide that loads another window through GetFrm
        // cannot change frmDic during the loop.
        foreach (UIFrmBase frm in new List<UIFrmBase>(frmDic.Values))
            frm.Hide();
    }

    public void ShowAllSuccesTips(string msg, int time)
    {
        GetFrm<AllSuccesTips>().Show(msg, time);
    }
    #endregion

    #region 大厅
    //登录服拒绝(密码错误等): 显示服务器的说明
    private void OnLogin(int ret, Player p, string desc)
    {
        // Results 1 and 2 are not treated as refusals. Any other result shows the server's text
        // for 3 seconds, or shows nothing if that text is empty.
        if (ret != 1 && ret != 2 && !string.IsNullOrEmpty(desc))
            GetFrm<UIFrmTips>().Show(desc, 3f);
    }

    //登录游戏服成功 → 显示大厅, 请求登录奖励 (在牌桌里断线重登时留在牌桌)
    private void OnLoginGame(int ret, Player p)
    {
        if (ret != 1)
        {
            MessageLogic.ReLogin();     //游戏服拒绝: 回到登录选择
            GetFrm<UIFrmTips>().Show("登录游戏服务器失败", 3f);
            return;
        }
        if (CurrScene == 1) return;
        HideFrms();
        ShowRoom();
        // With a null callback AskPrize falls back to PrizeCallback. That method returns at once
        // for type 3, so the login prize gives no popup from this class.
        AskPrize(3, null);
        Plugins.OnLogin();              //广告配置
        BaoXiangManager.Self.Init();    //宝箱配置; 进房(2_11)时显示宝箱进度
    }

    public void ShowRoom()
    {
        GetFrm<UIFrmBG>().Show();
        GetFrm<UIFrmLaba>().Show();
        GetFrm<UIFrmRoom>().Show();
    }

    /// <summary>
    /// 大厅房间按钮: 0~2 进入对应房间, 3 包房
    /// </summary>
    public void ShowRoomInfo(int idx)
    {
        if (idx == 3)
        {
            GetFrm<UIFrmCharteredRoom>().Show();
            return;
        }
        // Index 3 was handled above, and an index at or past the room list's length is ignored.
        // The in-game check runs before the entry check, so a player in the middle of a game sees
        // that message first.
        if (idx >= Room.RoomList.Count) return;
        RoomType room = Room.RoomList[idx];
        if (MessageLogic.IsInGameing)
            GetFrm<UIFrmGirlTips>().Show(2, ConstString.Constring.strRoomInGameEnterFalse, 1);
        else if (!Room.checkCanEnterRoom(Desk.Players[0], room))
            GetFrm<UIFrmGirlTips>().Show(2, ConstString.Constring.strRoomEnterFalse, 1);
        else
            EnterRoom(room, 0, 0);
    }

    /// <summary>
    /// 进入房间, createDijin>0 创建包房(底金倍数), deskPwd>0 加入该号码的包房
    /// 成功后服务器回2_11并坐桌(3_1), 坐下后event_Desk(1)切到牌桌
    /// </summary>
    public void EnterRoom(RoomType room, byte createDijin, int deskPwd)
    {
        MessageLogic.SendMsg_2_11(1, room.RoomIndex, room.RoomId, 0, 0, 0, createDijin, deskPwd);
    }

    public void ShowFrmFindDesk()
    {
        // The filter keeps at most 9 characters, so "1234567890" becomes "123456789". Checking and
        // finishing are left to UIFrmFindDesk.
        GetFrm<UIFrmInputNum>().Show("请输入房间号", string.Empty, string.Empty,
            val => val.Length > 9 ? val.Substring(0, 9) : val,
            UIFrmFindDesk.CheckDeskPwdRet, UIFrmFindDesk.InputNumFinish);
    }

    public void ShowEditHead() { GetFrm<UIFrmEditHead>().Show(); }
    public void ShowEditNick() { GetFrm<UIFrmEditNick>().Show(); }
    public void ShowEditPWD() { GetFrm<UIFrmEditPWD>().Show(); }
    public void ShowEditSignTxt() { GetFrm<UIFrmEditSignTxt>().Show(); }
    public void ShowEditUser() { GetFrm<UIFrmEditUser>().Show(); }
    public void ShowMyBag() { GetFrm<UIFrmBagItem>().Show(); }
    public void ShowPlayerInfo() { GetFrm<UIFrmPlayerinfo>().Show(Desk.Players[0]); }   //大厅里自己的头像按钮(在预制体上)
    public void ShowSendLaba() { GetFrm<UIfrmSendLaba>().Show(); }
    public void ShowChongzhi() { GetFrm<UIFrmShop>().Show(); }
    public void ShowLoginAds() { GetFrm<UIFrmAds>().Show(); }

    //切换账号
    public void ShowLogin()
    {
        MessageLogic.ReLogin();
    }

    /// <summary>
    /// 修改玩家信息 1账号 2昵称 3头像 6签名 7密码 8性别
    /// </summary>
    public void ChangeUserInfo(int type, string val)
    {
        Player me = Desk.Players[0];
        StartCoroutine(Regest.EditUinfo(type, me.Uid, me.sp, me.pwdMd5, val, EditUinfoCallback));
    }

    private void EditUinfoCallback(int result, int uid, int opt, string editresult, string msg)
    {
        // On success the player info window is refreshed only if it is already shown, so an edit
        // does not open it. A non-empty server message replaces the generic text.
        if (result == 0 && GetFrmState<UIFrmPlayerinfo>() == (int)IFormState.Show)
            GetFrm<UIFrmPlayerinfo>().Show(Desk.Players[0]);
        ShowAllSuccesTips(string.IsNullOrEmpty(msg) ? (result == 0 ? "修改成功" : "修改失败") : msg, 3);
    }

    /// <summary>
    /// 领取奖励 1VIP每日礼包 3登录奖励
    /// </summary>
    public void AskPrize(int prizeType, GetPrizeCallback callback)
    {
        Player me = Desk.Players[0];
        GameWWW.GetPrize(me.Uid, me.pwdMd5, me.sp, prizeType, 0, null, callback ?? PrizeCallback);
    }

    private void PrizeCallback(int result, string msg, int prizetype, int daynum)
    {
        // Only the VIP daily gift (type 1) is handled. On success the coin refresh is sent first,
        // and then both VIP windows show the prize of the player's VIP entry.
        if (prizetype != 1) return;
        if (result == 0)
        {
            Vip vip = Desk.Players[0].VipInfo;
            MessageLogic.SendMsg_3_5(1);        //刷新自己的金币
            GetFrm<UIFrmVipPrizeResult>().ShowResult(vip.Prize, vip.VipLevel);
            GetFrm<UIFrmVipPrize>().ShowResult();
        }
        else
            ShowAllSuccesTips(string.IsNullOrEmpty(msg) ? "领取失败" : msg, 3);
    }

    /// <summary>
    /// 设置任务状态 1完成 2领奖
    /// </summary>
    public void DoTask2Server(int taskId, int taskState)
    {
        Player me = Desk.Players[0];
        GameWWW.SetTaskInfo(me.Uid, me.pwdMd5, me.sp, taskId, taskState, null, TaskCallback);
    }

    private void TaskCallback(int result, string msg, int taskId, int taskState)
    {
        if (result != 0)
        {
            if (!string.IsNullOrEmpty(msg)) ShowAllSuccesTips(msg, 3);
            return;
        }
        Task task = GameConfig.TaskConfig.GetTask(taskId);
        // Refreshes the row only when the task is found in the config and the task window is open.
        // An error that carries no text is silent.
        if (task != null && GetFrmState<UIFrmTask>() == (int)IFormState.Show)
            GetFrm<UIFrmTask>().SetTaskItemState(task);
    }

    /// <summary>
    /// 购买礼包: 交给渠道SDK支付, SDK选好金额后回调 ThirdPayT2G → UiFrmPay.DoPay
    /// </summary>
    public void Pay_BuyItem(Login_InputInfo libao)
    {
        Plugins.ThirdPayG2T();
    }

    public void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }

    /// <summary>
    /// 交给第三方SDK处理的事件 2切换账号 4退出
    /// </summary>
    public void sm_Android_Events(int type)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(HallConfig.packageName))
        {
            if (jc.GetRawClass().ToInt32() == 0) return;
            jc.CallStatic("androidEvents", type);
        }
    }

    private void OnKeyCode(KeyCode key)
    {
        // Escape opens the exit prompt only in the lobby; on the table this handler does nothing.
        if (key == KeyCode.Escape && CurrScene == 0)
            GetFrm<UIFrmExit>().Show();
    }
    #endregion

    #region 牌桌
    private void OnDesk(int type, string desc)
    {
        // Other desk event types are ignored here.
        if (type == 1) EnterGame();
    }

    //在牌桌上离开了房间(uiMainOper 换桌/离开): 回到大厅
    private void OnRoom(int ret, int opt, CurrRoomInfo room, string desc)
    {
        // Acts only on a successful leave (ret 1, opt 2) while on the table. LeaveGame switches to
        // the lobby before its own answer arrives, so that answer changes nothing.
        if (ret == 1 && opt == 2 && CurrScene == 1) LeaveGame();
    }

    //坐下(或断线重连回到桌子)后切到牌桌
    private void EnterGame()
    {
        // Both event_Desk type 1 and message 2_99 call this, so the guard stops a second call from
        // hiding the table's windows again.
        if (CurrScene == 1) return;
        HideFrms();
        SetScene(1);
        GetFrm<uiGameMain>().Show();
    }

    /// <summary>
    /// 离开桌子和房间, 回到大厅
    /// </summary>
    public void LeaveGame()
    {
        if (MessageLogic.IsInGameing)
        {
            GetFrm<UIFrmGirlTips>().Show(2, ConstString.Constring.strNoLeave, 1);
            return;
        }
        // A roomIndex of -1 means there is no current room, so no leave message is sent. ShowRoom
        // still runs in either scene.
        if (Room.currRoomInfo.roomIndex != -1)
            MessageLogic.SendMsg_2_11(2, Room.currRoomInfo.roomIndex, 0, 0, 0, 0);
        if (CurrScene == 1)
        {
            GetFrm<uiGameMain>().Hide();
            SetScene(0);
        }
        ShowRoom();
    }

    private void SetScene(int scene)
    {
        CurrScene = scene;
        GameStart.Table.SetActive(scene == 1);
    }
    #endregion
}
