using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;
using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// Needs exactly one live component. Awake stores it in instance, and the static methods reach
/// coroutines and the per-connection fields through instance, so calling them before Awake throws a
/// NullReferenceException.
/// </summary>
public class MessageLogic : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and not cleared in the shown code. ReLogin, Login_server_sp, Start_SendReLogin,
    /// WWWLoadRes and OnConnectResult all dereference it.
    /// </summary>
    public static MessageLogic instance;
    /// <summary>
    /// Credentials and identity of the local user. The login coroutines store userid, pwd, sp and
    /// nick before connecting, and OnLogin fills token, uid, nick and head. EventConnectResult and
    /// Start_SendReLogin read these values back to send or repeat a login, so they must stay intact
    /// between the two server hops.
    /// </summary>
    public static MyInfo MyGameInfo = new MyInfo();
    public static AccountInfo CurAccount = null;
    /// <summary>
    /// Filled by Account.GetUserInfoFromPubpath_Local during credential lookup and written back by
    /// Account.SaveAccountList after a successful game login.
    /// </summary>
    public static AccountListInfo AccountList = new AccountListInfo();
    /// <summary>
    /// Taken from the fifth field of a web login reply in WebLogin_Callback and reset by Clear.
    /// </summary>
    public static string SpMyHeadURL = string.Empty;
    public static int inputMoneyRate = 100;
    public static int inputmoney5Rate = 100;
    /// <summary>
    /// Replaced by the value the login server sends in the 1/1 reply, so this initial value applies
    /// only until a login succeeds.
    /// </summary>
    public static int MinSaveMoney = 1000000;
    public static int MinPutoutMoney = 500000;
    /// <summary>
    /// Login progress as this file uses it: 0 idle, 1 login-server login in progress, 2 login
    /// server accepted, 3 game server accepted, 100 failed. Login_server_sp refuses to start unless
    /// the value is 0 or 100.
    /// </summary>
    public static int m_LoginState = 0;

    /// <summary>
    /// Read-only view of the opt byte of the last leave-desk reply in DecodeMsg_3_1 (2, 7, 8 or 9).
    /// A later successful sit-down resets it to 0.
    /// </summary>
    public static int G_SuanFenOverState
    {
        get
        {
            return SuanFenOverSend3_1;
        }
    }
    /// <summary>
    /// Advanced by one per second in Timer_Onsecond only once it is positive. The login reply and
    /// every 100/1 message replace it with the server's value.
    /// </summary>
    public static int Time_Server = 0;		//现在时间（时间戳）
    /// <summary>
    /// Checked only when the login reply code is 3: true makes OnLogin answer with SendMsg_1_2
    /// instead of closing the socket.
    /// </summary>
    public static bool IsKick = false;
    private static int SuanFenOverSend3_1 = 0;
    /// <summary>
    /// Set by the game-state handlers below: OnGameSuanFen sets it, and OnGameStart and
    /// OnSuanFenOver clear it.
    /// </summary>
    public static bool IsInSuanFen = false;
    public static bool IsInGameing = false;
    /// <summary>
    /// 1 after a successful connect; 0 after a failed connect, a local CloseSocket or a loss
    /// reported by Update. Update reports a lost connection only while this is 1, so each drop is
    /// reported once.
    /// </summary>
    public static int socketState = 0;
    /// <summary>
    /// Set by CloseSocket so that a close made by this client raises no event_Socket_Close. The
    /// next connect result clears it.
    /// </summary>
    public static bool isInitiativeClose = false;
    /// <summary>
    /// Sequence value put into each keep-alive packet. Being a ushort, it wraps from 65535 back to
    /// 0.
    /// </summary>
    private ushort KeepLiveCount = 0;
    /// <summary>
    /// The two game-server addresses, as ints, taken from the login reply. Load_Level converts them
    /// to strings and passes them to the async connect.
    /// </summary>
    private int[] GameIP = new int[2];
    private int GamePort = 0;
    /// <summary>
    /// Handover slots between the connect callbacks and Update: 0 means nothing pending, 1
    /// connected, 2 failed. OnConnectResult writes them, and Update consumes them and resets them
    /// to 0.
    /// </summary>
    private int loginsocketresult = 0;
    private int gamesocketresult = 0;

    private long AwakeTime = 0;

    /// <summary>
    /// Counts finished rounds towards GameConfig.Cost_PlayGame. It is reset when it reaches that
    /// value, when a type-2 task reward arrives, and in Clear.
    /// </summary>
    private static int PlayGameNum = 0;

    /// <summary>
    /// Set from bits 1 and 2 of the login reply's flag byte. They are only ever set to true here;
    /// Clear leaves them as they are.
    /// </summary>
    public static bool IsHidden_InputPanel = false;
    public static bool IsHidden_AwardPanel = false;
    public static bool IsShowAd = false;
    /// <summary>
    /// Set true at the end of Start's setup. Ie_GetStartArg waits for it and then clears it.
    /// </summary>
    public static bool IsStart = false;

    /// <summary>
    /// Static events raised by the handlers below. Because they are static, subscriptions outlive
    /// scene loads and stay until the subscriber removes them.
    /// </summary>
    public static event Event_OnStart event_OnStart;
    public static event Event_OnUpdate event_OnUpdate;
    public static event Event_Function event_ClearGame;
    public static event Event_GetUserInfo_Finish event_GetUserInfo_Finish;
    public static event Event_Login event_Login;
    public static event Event_BeginLogin event_BeginLogin;
    public static event Event_LoginGame event_LoginGame;
    public static event Event_DecodeMsg_2_2 event_DecodeMsg_2_2;
    public static event Event_ConnectResult event_ConnectResult;
    public static event Event_Socket_Close event_Socket_Close;
    public static event Event_MessageArrivaled event_MessageArrivaled;
    public static event Event_Player_Change event_DeskPlayerChangeInfo;
    public static event Event_Desk event_Desk;
    public static event Event_Chat event_Chat;
    public static event Event_MoreChat event_MoreChat;
    public static event Event_InputMoney event_InputMoney;
    public static event Event_DecodeMsg_2_30 event_DecodeMsg_2_30;
    public static event Event_DecodeMsg_2_10 event_DecodeMsg_2_10;
    public static event Event_DecodeMsg_2_11 event_DecodeMsg_2_11;
    public static event Event_DecodeMsg_2_13 event_DecodeMsg_2_13;
    public static event Event_DecodeMsg_2_20 event_DecodeMsg_2_20;
    public static event Event_DecodeMsg_2_31 event_DecodeMsg_2_31;
    public static event Event_DecodeMsg_2_23 event_DecodeMsg_2_23;
    public static event Event_DecodeMsg_2_50 event_DecodeMsg_2_50;
    public static event Event_DecodeMsg_2_60 event_DecodeMsg_2_60;
    public static event Event_DecodeMsg_2_74 event_DecodeMsg_2_74;
    public static event Event_DecodeMsg_2_75 event_DecodeMsg_2_75;
    public static event Event_DecodeMsg_2_76 event_DecodeMsg_2_76;
    public static event Event_DecodeMsg_2_77 event_DecodeMsg_2_77;
    public static event Event_DecodeMsg_2_80 event_DecodeMsg_2_80;
    public static event Event_DecodeMsg_3_7 event_DecodeMsg_3_7;
    public static event Event_DecodeMsg_3_8 event_DecodeMsg_3_8;
    public static event Event_DecodeMsg_3_11 event_DecodeMsg_3_11;
    public static event Event_void event_DecodeMsg_2_99;
    public static event Event_MatchInfo event_AddMatinfo;
    public static event Event_Score event_Score;
    public static event Event_SetSound event_SetSound;
    public static event Event_ChangeDeskColor event_ChangeDeskColor;
    public static event Event_Prize event_Prize;
    public static event Event_GameState event_GameState;
    public static event Event_MatchState event_MatchState;
    public static event Event_Arg event_beginCheckconfig;
    public static event Event_Arg event_FinishCheckconfig;
    public static event Event_Arg event_BeginAutoReg;
    public static event Event_Arg event_EndAutoReg;
    public static event Event_KeyCode event_KeyCode;

    /// <summary>
    /// 购买平台币
    /// </summary>
    /// <param name="uid">用户ID</param>
    /// <param name="usp">用户sp</param>
    /// <param name="money">金额</param>
    /// <param name="gameid">游戏id</param>
    public static void GetIapManager(int uid,int usp,int money,int gameid)
    {
    }
    /// <summary>
    /// Runs Plugins.LoginWx as a coroutine on this component, using the received code.
    /// </summary>
    public void LoginWxCallback(string code)
    {
        StartCoroutine(Plugins.LoginWx(code));
    }
    /// <summary>
    /// Turns a WeChat error code into a tip shown for 3 seconds: -4 gives the refused-authorisation
    /// text, -2 the cancelled text, and any other number the generic failure text. Int32.Parse
    /// throws FormatException on a non-numeric string, and then no tip appears.
    /// </summary>
    public void LoginWxCallbackError(string errCodeStr)
    {
        string str = string.Empty;
        int err = Int32.Parse(errCodeStr);
        if (err == -4)
        {
            str = "微信用户拒绝授权";
        }
        else if (err == -2)
        {
            str = "微信用户取消";
        }
        else
        {
            str = "微信登录失败";
        }
        UIFrmTips tips = UIManage.Self.GetFrm<UIFrmTips>();
        tips.Show(str, 3.0f);
    }
    /// <summary>
    /// This and the receivers below pass their string unchanged to ShareManager, Plugins or
    /// MarketPraise. They hold no state of their own.
    /// </summary>
    public void ShareCallback(string code)
    {
        ShareManager.Self.ShareCallback(code);
    }
    /// <summary>
    /// 第三方登陆回调
    /// </summary>
    /// <param name="code"></param>
    public void ThirdLoginCallback(string code)
    {
        Plugins.ThirdLoginCallback(code);
    }
    /// <summary>
    /// 第三方sp登陆回调
    /// </summary>
    /// <param name="code"></param>
    public void ThirdGetRoleInfo(string code)
    {
        Plugins.ThirdGetRoleInfo(code);
    }
    /// <summary>
    /// 第三方获取记录账号
    /// </summary>
    /// <param name="type"></param>
    public void ThirdGetAccount(string type)
    {
        Plugins.ThirdGetAccount(type);
    }
    /// <summary>
    /// 第三方设置账号
    /// </summary>
    /// <param name="msg"></param>
    public void ThirdSetAccount(string msg)
    {
        Plugins.ThirdSetAccount(msg);
    }
    /// <summary>
    /// 第三方支付
    /// </summary>
    /// <param name="msg"></param>
    public void ThirdPayT2G(string msg)
    {
        Plugins.ThirdPayT2G(msg);
    }
    /// <summary>
    /// 引导好评
    /// </summary>
    /// <param name="msg"></param>
    public void ThirdMarketPraiseT2G(string msg)
    {
        MarketPraise.Self.PraiseBackT2G(msg);
    }


    /// <summary>
    /// Full restart of the login flow. It closes the socket and clears all session stores, returns
    /// m_LoginState to 0 so Login_server_sp will accept a new attempt, hides every UI form, and
    /// reruns the credential lookup in GetStartArg.
    /// </summary>
    public static void ReLogin()
    {
        instance.OnClearGameInfo();
        m_LoginState = 0;
        UIManage.Self.HideAll();
        instance.GetStartArg();
    }
    /// <summary>
    /// The msg argument is ignored; any call simply triggers ReLogin.
    /// </summary>
    public void ThirdReLoginT2G(string msg)
    {
        ReLogin();
    }

    //广告视屏播放回调
    public void PlayAdCallback(string key)
    {
        Plugins.PlayAdCallback(key);
    }
    /// <summary>
    /// Sets instance first, so the static methods work even if an early return below cuts the rest
    /// of Awake short.
    /// </summary>
    void Awake()
    {
        instance = this;
        // Only a packaged Android build reads native channel metadata. Editor runs force
        // IsUnity3dPack to true further down, so they skip this branch.
        if (Application.platform == RuntimePlatform.Android && !HallConfig.IsUnity3dPack)
        {
            // Asks a helper Java class for the name of the game's own Java class and stores it in
            // HallConfig.packageName. The Java calls below and in ShUnity then use that name.
            using (AndroidJavaClass packageClassnameJc = new AndroidJavaClass("com.garratia.utils.Utils"))
            {
                // A raw class pointer of zero means the Java class was not found. The return then
                // leaves Awake entirely, so the editor flag, the connect timeout, Luach_Android
                // and the frame-rate cap below are all skipped.
                if (packageClassnameJc.GetRawClass().ToInt32() == 0)
                {
                    return;
                }
                // A failed call is swallowed, and packageName keeps whatever value it had before.
                try
                {
                    HallConfig.packageName = packageClassnameJc.CallStatic<string>("GetGameString");
                }
                catch (Exception ex)
                {
                }
            }
            // Reads the channel switches from the application's metadata into GameConfig. The
            // integer switches are later compared with 0 to enable or disable features such as
            // third-party login.
            using (AndroidJavaClass jc = new AndroidJavaClass(HallConfig.packageName))
            {
                if (jc.GetRawClass().ToInt32() == 0)
                {
                    return;
                }
                try
                {
                    // The channel id is kept as a string; SendMsg_1_1 later parses it with
                    // short.Parse, so it must be numeric and no larger than 32767.
                    GameConfig.GameChannel = jc.CallStatic<string>("getMetaDataString", "CHANNEL_ID");
                    GameConfig.GameChannelVer = jc.CallStatic<string>("getMetaDataString", "CHANNEL_VER");

                    GameConfig.LoginSelEnable = jc.CallStatic<int>("getMetaDataInt", "CHANNEL_LOGIN_SEL_ENABLE");
                    GameConfig.TicketExchangeEnable = jc.CallStatic<int>("getMetaDataInt", "CHANNEL_TICKET_EXCHANGE_ENABLE");

                    GameConfig.ShareEnable = jc.CallStatic<int>("getMetaDataInt", "CHANNEL_SHARE_ENABLE");
                    GameConfig.PayDisable = jc.CallStatic<int>("getMetaDataInt", "CHANNEL_PAY_DISABLE");
                    GameConfig.ThirdAcccount = jc.CallStatic<int>("getMetaDataInt", "CHANNEL_IS_THIRD_ACCOUNT");
                    GameConfig.ThirdSpLogin = jc.CallStatic<int>("getMetaDataInt", "CHANNEL_THIRD_SP_LOGIN");
                    GameConfig.ThirdSpPay = jc.CallStatic<int>("getMetaDataInt", "CHANNEL_THIRD_SP_PAY");
                    GameConfig.KefuQQDisable = jc.CallStatic<int>("getMetaDataInt", "CHANNEL_KEFU_QQ_DISABLE");
                    GameConfig.ThirdExit = jc.CallStatic<int>("getMetaDataInt", "CHANNEL_IS_THIRD_EXIT");
                    GameConfig.ReloginDisable = jc.CallStatic<int>("getMetaDataInt", "CHANNEL_RELOGIN_DISABLE");

                    // Reached only if every metadata read succeeded. An exception in any read
                    // skips the remaining reads and initGame, and only its message is logged.
                    jc.CallStatic("initGame");
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.Message);
                }
            }
        }

        // In the Windows or macOS editor, marking the build as a Unity3d pack makes Awake and
        // Start skip the native Java calls.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            HallConfig.IsUnity3dPack = true;
        }

        // The connect timeout is 5000 on every platform, since both branches set the same value.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            clientSocket.ConnectTimeOut = 5000;
        }
        else
        {
            clientSocket.ConnectTimeOut = 5000;
        }
        // Packaged Android builds look up the package name again and ask GameVerInterface for
        // version information.
        if (Application.platform == RuntimePlatform.Android && !HallConfig.IsUnity3dPack)
        {
            Luach_Android();
        }


        // Caps rendering at 30 frames per second for the whole application.
        Application.targetFrameRate = 30;
    }



    public static MessageLogic getInstance()
    {
        return instance;
    }

    //初始化游戏参数
    void Start()
    {
        // Records the start-up time from GameSDK.GetCurrTime. Nothing else in this file reads it.
        AwakeTime = GameSDK.GetCurrTime();
        AndroidJNI.AttachCurrentThread();
        GameConfig.ConfigInit();
        // Keeps this object, and so its message and desk subscriptions, alive across scene loads.
        DontDestroyOnLoad(gameObject);
        // From here on, every message MessageManage delivers goes to DecodeGameMsg through
        // OnDateArrivaled. Socket-close notices go to OnSocket_Close.
        MessageManage.event_MessageArrivaled += OnDateArrivaled;
        MessageManage.event_Socket_Close += OnSocket_Close;
        Desk.event_Desk += OnDeskChange;
        Desk.event_DeskPlayerChangeInfo += OnDeskPlayerChangeInfo;
        // The desk players must exist before any message is decoded, because nearly every decoder
        // reads Desk.Players[0].
        Desk.InitDeskPlayer();
        Time_Server = 0;

        // Subscribers run before the virtual OnStart hook, and before IsStart releases any pending
        // Ie_GetStartArg.
        if (event_OnStart != null)
        {
            event_OnStart();
        }
        IsStart = true;
        OnStart();


        // Only packaged builds try to remove the native splash screen, after the half-second delay
        // in ShUnity.
        if (HallConfig.IsUnity3dPack == false)
        {
            StartCoroutine(ShUnity());
        }


        // Stage 1 of the configuration-check progress; ConfigCheckCallback reports stage 2.
        if (event_beginCheckconfig != null)
        {
            event_beginCheckconfig(1, 0);
        }

        // On Android the configuration check is not started here. It runs only when something
        // calls the public AllConfigCheck, and until then the credential lookup never starts.
        if (Application.platform == RuntimePlatform.Android)
        {
        }
        else
        {
            ConfigManage.AllConfigCheck(ConfigCheckCallback);
        }
    }
    public void AllConfigCheck()
    {
        ConfigManage.AllConfigCheck(ConfigCheckCallback);
    }
    /// <summary>
    /// Waits half a second, then calls removeSplash on the game's Java class on every platform
    /// except the Windows editor. If the class is missing, the coroutine ends quietly, and
    /// exceptions from the call are swallowed.
    /// </summary>
    IEnumerator ShUnity()
    {
        yield return new WaitForSeconds(0.5f);
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(HallConfig.packageName))
            {
                if (jc.GetRawClass().ToInt32() == 0)
                {
                    yield break;
                }
                try
                {
                    jc.CallStatic("removeSplash");
                }
                catch (Exception ex)
                {
                }
            }
        }
    }

    /// <summary>
    /// Android start-up path: it refreshes HallConfig.packageName from the helper Java class and
    /// then asks GameVerInterface for version information. A missing class or a failed call leaves
    /// both steps undone without any error.
    /// </summary>
    void Luach_Android()
    {
        using (AndroidJavaClass packageClassnameJc = new AndroidJavaClass("com.garratia.utils.Utils"))
        {
            if (packageClassnameJc.GetRawClass().ToInt32() == 0)
            {
                return;
            }
            try
            {
                HallConfig.packageName = packageClassnameJc.CallStatic<string>("GetGameString");
                GameVerInterface.GetGameVerInfo();
            }
            catch (Exception ex)
            {
            }
        }
    }


    /// <summary>
    /// A result of 0 makes the cached configuration be cleared and reloaded. Whatever the result,
    /// the finish event fires with stage 2 and the credential lookup is scheduled.
    /// </summary>
    void ConfigCheckCallback(int ret, System.Object arg)
    {
        if (ret == 0)
        {
            ConfigManage.ClearConfigInfo();
            GameConfig.ConfigInit();
        }
        if (event_FinishCheckconfig != null)
        {
            event_FinishCheckconfig(2, 0);
        }
        StartCoroutine(Ie_GetStartArg());

    }
    /// <summary>
    /// Polls once per frame until Start has set IsStart. This way GetStartArg never runs before the
    /// UI and the desk set up in Start exist. It then clears the flag.
    /// </summary>
    IEnumerator Ie_GetStartArg()
    {
        while (!IsStart)
        {
            yield return 1;
        }
        GetStartArg();
        IsStart = false;
    }



    /// <summary>
    /// Resets per-session fields and stops the one-second timer. The shared stores are reset
    /// separately in ClearGloble.
    /// </summary>
    void Clear()
    {
        SpMyHeadURL = string.Empty;
        m_LoginState = 0;
        Time_Server = 0;
        KeepLiveCount = 0;
        PlayGameNum = 0;
        for (int i = 0; i < GameIP.Length; i++)
        {
            GameIP[i] = 0;
        }
        GamePort = 0;
        CancelInvoke("Timer_Onsecond");
    }

    /// <summary>
    /// Clears this component's session fields and then the shared MyGameInfo, MessageManage,
    /// GameMatchs, Desk and Room stores, so no data from a previous login survives a relogin.
    /// </summary>
    void ClearGloble()
    {
        Clear();
        MyGameInfo.Clear();
        MessageManage.Clear();
        GameMatchs.Clear();
        Desk.Clear();
        Room.Clear();
    }
    /// <summary>
    /// Closes the socket through CloseSocket, which marks the close as local so Update raises no
    /// loss event. It then clears every store and only afterwards raises event_ClearGame, so
    /// subscribers see the emptied state.
    /// </summary>
    public void OnClearGameInfo()
    {
        CloseSocket();
        ClearGloble();
        if (event_ClearGame != null)
        {
            event_ClearGame();
        }
    }

    void Update()
    {
        // Drives MessageManage's decoding every frame while connected.
        if (MessageManage.IsConnected)
        {
            MessageManage.pre_Decode();
        }


        // Turns a connect result stored by a callback into EventConnectResult during this frame.
        // Resetting the slot to 0 makes each result lead to exactly one event and at most one
        // login packet.
        if (loginsocketresult > 0)
        {
            if (loginsocketresult == 1)
            {
                EventConnectResult(1, true);
            }
            else
            {
                EventConnectResult(1, false);
            }
            loginsocketresult = 0;
        }

        // The same handover for the game-server socket; a successful connect here sends the 2/1
        // game login.
        if (gamesocketresult > 0)
        {
            if (gamesocketresult == 1)
            {
                EventConnectResult(2, true);
            }
            else
            {
                EventConnectResult(2, false);
            }
            gamesocketresult = 0;
        }

        // Polls the socket state every frame before the loss check below.
        if (MessageManage.Socket != null)
        {
            MessageManage.Socket.CheckSockState();
        }
        // A connection that was up (socketState 1) and is now down counts as a loss. It is
        // reported only if this client did not close it itself.
        if (MessageManage.Socket != null && socketState == 1 && !MessageManage.IsConnected)
        {
            if (event_Socket_Close != null && !isInitiativeClose)
            {
                // Code 2 means the game-server session was lost after a full login (state 3). Code
                // 1 covers every earlier stage.
                if (m_LoginState == 3)
                {
                    event_Socket_Close(2);
                }
                else
                {
                    event_Socket_Close(1);
                }
            }
            // Clearing socketState makes the same loss not be reported again on the next frame.
            socketState = 0;
        }
        if (event_OnUpdate != null)
        {
            event_OnUpdate();
        }
        OnUpdate();

        // On devices that GameSDK counts as pads, the Escape key is forwarded to event_KeyCode
        // subscribers.
        if (GameSDK.IsPad() && Input.GetKeyDown(KeyCode.Escape))
        {
            event_KeyCode(KeyCode.Escape);
        }
    }

    /// <summary>
    /// Empty hooks for subclasses. Each runs after the matching static event has fired.
    /// </summary>
    public virtual void OnStart()
    {
    }
    public virtual void OnUpdate()
    {
    }

    /// <summary>
    /// 每秒钟执行一次
    /// </summary>
    void Timer_Onsecond()
    {
        // The counter only advances once a server time has arrived. Until then it stays 0, and
        // both modulo checks below are true every second.
        if (Time_Server > 0)
        {
            Time_Server++;
        }

        // Example: at a server time of 1000, CheckUpdate runs because 1000 % 50 is 0. At 1020 the
        // unused assets are unloaded because 1020 % 60 is 0; at 3000 both happen.
        if (Time_Server % 50 == 0)
        {
            GameMatchs.CheckUpdate();
        }

        if (Time_Server % 60 == 0)
        {
            Resources.UnloadUnusedAssets();
        }
    }


    /// <summary>
    /// 更新桌子旁边的玩家
    /// </summary>
    /// <param name="p"></param>
    /// <param name="type"></param>
    static void OnDeskPlayerChangeInfo(Player p, int type)
    {
        // Player changes are dropped while disconnected. DecodeMsg_3_7 also calls this directly
        // after updating a player.
        if (MessageManage.IsConnected == false)
            return;

        if (event_DeskPlayerChangeInfo != null)
        {
            event_DeskPlayerChangeInfo(p, type);
        }
    }
    /// <summary>
    /// 当进入桌子成功后，会被调用
    /// </summary>
    /// <param name="type"></param>
    /// <param name="errDesc"></param>
    void OnDeskChange(int type, string errDesc)
    {
        // Desk changes are dropped while disconnected. DecodeMsg_3_1 calls this with 1 for a seat
        // taken, 4 for leaving, 5 when the reply carries site and desk 0, and 100 with the
        // server's text on failure.
        if (MessageManage.IsConnected == false)
            return;

        if (event_Desk != null)
        {
            event_Desk(type, errDesc);
        }
    }

    /// <summary>
    /// 当消息到达被调用
    /// </summary>
    /// <param name="msg"></param>
    private void OnDateArrivaled(MessageData msg)
    {
        // Decodes first, so subscribers of event_MessageArrivaled already see the state the
        // message updated.
        DecodeGameMsg(msg);
        if (event_MessageArrivaled != null)
        {
            event_MessageArrivaled(msg);
        }
    }

    /// <summary>
    /// 当socket断开调用
    /// </summary>
    /// <param name="type"></param>
    void OnSocket_Close(int type)
    {
        if (event_Socket_Close != null)
        {
        }
    }

    void OnLogin(int ret, Player p, string desc)
    {

        // Any code other than 1 marks the login as failed. For code 2 the next branch at once
        // replaces this with 2, so codes 1 and 2 both count as success.
        if (ret != 1 || ret == 2)
        {
            m_LoginState = 100;
        }
        // On success the identity from the login reply is copied into MyGameInfo. The credentials
        // are then saved with GameSDK.SavePlayerInfo, so a later GetStartArg can find them.
        if (ret == 1 || ret == 2)
        {
            m_LoginState = 2;
            MyGameInfo.nick = p.Nick;
            MyGameInfo.token = p.Token;
            MyGameInfo.uid = p.Uid;
            MyGameInfo.head = p.HeadImgName;
            MyGameInfo.IsLogin = true;
            MyGameInfo.sp = p.sp;
            GameSDK.SavePlayerInfo(GameConfig.GameId, MyGameInfo.userid, MyGameInfo.pwd, MyGameInfo.sp);
            // Third-party channels hand the stored third-party account back to the plugin.
            // Otherwise the WeChat credentials are saved only when the login came through the
            // WeChat channel and are deleted for any other channel.
            if (GameConfig.ThirdAcccount > 0)
            {
                if (!string.IsNullOrEmpty(Plugins.ThirdAccount))
                {
                    Plugins.ThirdSetAccount(Plugins.ThirdAccount);
                }
            }
            else
            {
                if (Plugins.LoginSp == vp_Channel.t2Wx)
                {
                    Plugins.LoginWxSave(MyGameInfo.userid, MyGameInfo.pwd);
                }
                else
                {
                    Plugins.LoginWxDel();
                }
            }

            // The token here is the transformed one from DecodeMsg_1_1. CloseSocket then ends the
            // login-server connection and marks the close as local, so Update reports no loss
            // before the game-server connect starts.
            MessageManage.SetMessageToken(p.Token);
            MessageManage.SetMessageUid(p.Uid);
            CloseSocket();
        }
        else if (ret == 3)
        {
            // Code 3 with IsKick set answers with SendMsg_1_2 on the still-open connection;
            // without IsKick the connection is simply closed.
            if (IsKick)
            {
                SendMsg_1_2();
            }
            else
            {
                CloseSocket();
            }
        }
        else if (ret == 4)
        {
            // Code 4 closes and retries the same credentials after one second. m_LoginState is
            // already 100, so Login_server_sp will accept the retry.
            CloseSocket();
            Start_SendReLogin(1);
        }
        else if (ret == 5 || ret == 6)
        {
            CloseSocket();
        }
        else if (ret == 7)
        {
            CloseSocket();
        }
        else if (ret == 100)
        {
            CloseSocket();
        }

        // Subscribers see the result before the game-server connect is scheduled.
        if (event_Login != null)
        {
            event_Login(ret, p, desc);
        }
        // A successful login continues to the game server on the next frame through Load_Level.
        if (ret == 1 || ret == 2)
        {
            LoadGameScreen();
        }

    }

    private void OnGetUserInfo_Finish(int Result, string userid, string pwd, string nick, int sp)
    {
        // Reports the credential lookup result to subscribers. Both GetStartArg and
        // WebLogin_Callback end here.
        if (event_GetUserInfo_Finish != null)
        {
            event_GetUserInfo_Finish(Result, userid, pwd, nick, sp);
        }
    }

    void OnLoginGame(int ret, Player logMyinfo)
    {

        // Subscribers run before m_LoginState changes, so during the event they still see state 2.
        if (event_LoginGame != null)
        {
            event_LoginGame(ret, logMyinfo);
        }
        if (ret != 1)
        {
            m_LoginState = 100;
        }

        // A successful game login saves the account list, marks the session as logged in (state 3)
        // and starts the periodic work. It then requests the initial data the UI needs.
        if (ret == 1)
        {
            Account.SaveAccountList(GameConfig.AccountDataPath, AccountList, MyGameInfo);
            m_LoginState = 3;//登陆成功
            logMyinfo.LoginState = 2;//表示玩家是已经登陆成功 
            // One keep-alive goes out at once; KeepLive below then schedules the 15-second
            // repetition.
            SendMsg_KeepLive();
            // The guard stops a relogin from starting a second one-second timer next to one that
            // is still running.
            if (!IsInvoking("Timer_Onsecond"))
            {
                InvokeRepeating("Timer_Onsecond", 0, 1);
            }
            // The requests below go out in this order. Their replies are decoded independently in
            // DecodeMsg_2_33, DecodeMsg_2_32, DecodeMsg_2_10 and so on.
            SendMsg_2_33(1);
            SendMsg_2_32(1);
            SendMsg_2_10();
            // Asks for the match lists of types 2, 3 and 4. These are the only types
            // DecodeMsg_2_20 stores; it logs any other type as undefined.
            for (byte i = 2; i < 5; i++)
            {
                SendMsg_2_20(i);
            }
            SendMsg_2_24();
            SendMsg_2_72(1);		//物品数据
            SendMsg_2_80(1);
            KeepLive();
            SendMsg_3_5(1);		//自己的数据
            SendMsg_2_60(1, 0, 0);		//成就
        }
    }
    /// <summary>
    /// This and the next two methods only forward their arguments to the matching static event, if
    /// it has subscribers.
    /// </summary>
    public static void OnShowScore(bool boo)
    {
        if (event_Score != null)
        {
            event_Score(boo);
        }
    }

    public static void OnChangeDeskColor(byte type, int index)
    {
        if (event_ChangeDeskColor != null)
        {
            event_ChangeDeskColor(type, index);
        }
    }

    public static void OnGameSoundSet(int type, bool On_Off, float value)
    {
        if (event_SetSound != null)
        {
            event_SetSound(type, On_Off, value);
        }
    }


    void LoadGameScreen()
    {
        StartCoroutine(Load_Level());
    }
    /// <summary>
    /// Waits one frame so that OnLogin and the event_Login subscribers have finished. It then turns
    /// the two stored addresses into strings with IP2String and connects to the game server on the
    /// port from the login reply.
    /// </summary>
    IEnumerator Load_Level()
    {
        yield return 1;
        string[] ipstring = new string[GameIP.Length];
        for (int i = 0; i < GameIP.Length; i++)
        {
            ipstring[i] = GameZXMath.IP2String(GameIP[i]);
        }
        instance.AysncLoginGame(ipstring, GamePort);
        yield break;
    }

    void OnApplicationQuit()
    {
        // Closes the socket when the application quits, marking the close as local.
        CloseSocket();
    }


    /// <summary>
    /// Marks a round as running, sets the local player's state to Gameing and raises game state 1.
    /// It always returns 0.
    /// </summary>
    public static int OnGameStart()
    {
        IsInSuanFen = false;
        IsInGameing = true;
        Desk.Players[0].State = PlayerState.Gameing;
        if (event_GameState != null)
        {
            event_GameState(1);
        }
        return 0;
    }

    /// <summary>
    /// 算分
    /// </summary>
    /// <returns></returns>
    public static int OnGameSuanFen()
    {
        // Scoring phase: it counts the round, clears the reconnect flag, sets the local player to
        // Watch and raises game state 2. Before that it requests the desk player data (3/3) and
        // the achievements (2/60).
        IsInSuanFen = true;
        PlayGameNum++;
        Desk.Players[0].IsReConnect = false;
        if (GameConfig.Cost_PlayGame > 0 && event_Prize != null)
        {
            event_Prize(2, PlayGameNum);
        }
        Desk.Players[0].State = PlayerState.Watch;
        SendMsg_3_3(Desk.Players[0].Uid);
        SendMsg_2_60(1, 0, 0);		//成就
        if (event_GameState != null)
        {
            event_GameState(2);
        }
        // Example: with Cost_PlayGame at 3, the third scored round raises event_Prize(2, 3) and
        // then resets the counter to 0. With Cost_PlayGame at 0 no prize event fires, and the
        // counter keeps growing.
        if (PlayGameNum == GameConfig.Cost_PlayGame)
        {
            PlayGameNum = 0;
        }
        return 0;
    }

    public static int OnGameOver()
    {
        IsInGameing = false;
        Desk.Players[0].IsReConnect = false;
        // Only rooms whose match type is below MatchType.Gold are checked against the player's
        // balance.
        if (Room.currRoomInfo.matchType < (byte)MatchType.Gold)
        {
            RoomType currRoom = Room.GetCurrRoomType();
            // If the player can no longer meet the room's conditions, the client leaves the desk
            // (if seated) and the room. It returns 1 without raising game state 3.
            if (!Room.checkCanPlayGame(Desk.Players[0], currRoom))
            {
                if (Desk.Deskid > 0)
                {//银子不足后，会被强行退出
                    SendMsg_3_1((byte)2, Desk.Deskid, 0);
                }
                SendMsg_2_11((byte)2, currRoom.RoomIndex, currRoom.RoomId, 0, 0, 0);
                return 1;
            }
        }
        if (event_GameState != null)
        {
            event_GameState(3);
        }
        return 0;
    }
    /// <summary>
    /// Same end-of-round state as OnGameOver, but without the room check, so it never leaves the
    /// room and always returns 0.
    /// </summary>
    public static int OnGameOver_NoTick()
    {
        IsInGameing = false;
        Desk.Players[0].IsReConnect = false;
        if (event_GameState != null)
        {
            event_GameState(3);
        }
        return 0;
    }
    /// <summary>
    /// Ends the scoring phase and the round together and raises game state 4.
    /// </summary>
    public static void OnSuanFenOver()
    {
        Desk.Players[0].IsReConnect = false;
        IsInSuanFen = false;
        IsInGameing = false;
        if (event_GameState != null)
        {
            event_GameState(4);
        }
    }

    void OnAddMatinfo(GameMatchInfo match)
    {
        if (event_AddMatinfo != null)
        {
            event_AddMatinfo(match);
        }
    }

    public void LoginGame(string[] ip, int sport)
    {
        bool login = false;
        // Tries each address in turn over a blocking connect and stops at the first success.
        // Exceptions count as failures, and the connect always uses socket index 1.
        for (int i = 0; i < ip.Length; i++)
        {
            MessageManage.SetNewConnect(ip[i], sport, 1);
            try
            {
                login = MessageManage.ConnectServer();
                if (login)
                {
                    break;
                }
            }
            catch (Exception)
            {
            }
        }
        if (event_ConnectResult != null)
        {
            event_ConnectResult(login, 2);
        }
        // Only after a successful connect does it send the 2/1 game login. SendMsg_2_1 still
        // refuses it unless m_LoginState is 2.
        if (login)
        {
            SendMsg_2_1(MyGameInfo.token, MyGameInfo.uid, MyGameInfo.sp, GameConfig.GameId, MyGameInfo.userid, MyGameInfo.pwd);
        }
    }
    public void AysncLoginGame(string[] ip, int sport)
    {
        // Non-blocking game-server connect on socket index 2. The result comes back through
        // LoginGameCallback, OnConnectResult and Update.
        MessageManage.AsyncConnectLoginServer(ip, null, sport, 2, LoginGameCallback);
    }
    static void LoginGameCallback(clientSocket socket, bool connect)
    {
        OnConnectResult(socket.MyIndex, connect);
    }
    /// <summary>
    /// Logs in with an empty nick and the current channel sp from GameConfig.
    /// </summary>
    public static int Login_server(string id, string pw)
    {
        return Login_server_sp(id, pw, string.Empty, GameConfig.GameCurrSP);
    }
    /// <summary>
    /// Makes the same call as Login_server. SendMsg_1_1 treats a password of exactly 32 characters
    /// as an existing hash, so a hashed password passes through unchanged.
    /// </summary>
    public static int Login_server_md5(string id, string pw)
    {
        return Login_server_sp(id, pw, string.Empty, GameConfig.GameCurrSP);
    }
    public static int Login_server_sp(string id, string pw, string nick, int sp)
    {
        // Returns -2 while another login is in progress or finished (states 1, 2 or 3). Returns 0
        // once a new attempt has been scheduled.
        if (m_LoginState != 0 && m_LoginState != 100)
            return -2;
        if (event_BeginLogin != null)
        {
            event_BeginLogin();
        }
        // The state goes to 1 before the coroutine starts, so a second call in the same frame is
        // already refused.
        m_LoginState = 1;
        instance.StartCoroutine(IE_AsyncLogin_server_sp(id, pw, nick, sp));
        return 0;
    }

    /// <summary>
    /// Blocking variant: it stores the credentials, waits one frame (an int yield waits one frame
    /// in Unity coroutines) and connects synchronously. It then sends the 1/1 login or marks the
    /// login as failed.
    /// </summary>
    static IEnumerator IE_Login_server_sp(string id, string pw, string nick, int sp)
    {
        MyGameInfo.userid = id;
        MyGameInfo.pwd = pw;
        MyGameInfo.sp = sp;
        MyGameInfo.nick = nick;
        m_LoginState = 1;
        yield return 10;
        if (connectLoginServer())
        {
            if (event_ConnectResult != null)
            {
                event_ConnectResult(true, 1);
            }
            m_LoginState = 1;
            SendMsg_1_1(id, pw, nick, sp, GameConfig.GameId, GameConfig.VersionId, (byte)(int)Application.platform);
        }
        else
        {
            if (event_ConnectResult != null)
            {
                event_ConnectResult(false, 1);
            }
            m_LoginState = 100;
        }
    }

    /// <summary>
    /// Stores the credentials that EventConnectResult will send and waits one frame. It then starts
    /// the async login-server connect on socket index 1.
    /// </summary>
    static IEnumerator IE_AsyncLogin_server_sp(string id, string pw, string nick, int sp)
    {
        MyGameInfo.userid = id;
        MyGameInfo.pwd = pw;
        MyGameInfo.sp = sp;
        MyGameInfo.nick = nick;
        m_LoginState = 1;
        yield return 10;
        AsyncconnectLoginServer(1, LoginConnectCallBack);
    }

    /// <summary>
    /// Same as the async coroutine but without the one-frame wait.
    /// </summary>
    static void ConnectAsyncLogin_server_sp(string id, string pw, string nick, int sp)
    {
        MyGameInfo.userid = id;
        MyGameInfo.pwd = pw;
        MyGameInfo.sp = sp;
        MyGameInfo.nick = nick;
        m_LoginState = 1;
        AsyncconnectLoginServer(1, LoginConnectCallBack);
    }

    static void LoginConnectCallBack(clientSocket socket, bool connect)
    {
        OnConnectResult(socket.MyIndex, connect);
    }
    /// <summary>
    /// Runs on the main thread from Update. Type 1 is the login server: failure sets state 100, and
    /// success sends the 1/1 login from MyGameInfo. Type 2 is the game server: success sends the
    /// 2/1 login with the token and uid from OnLogin.
    /// </summary>
    void EventConnectResult(int socktype, bool connect)
    {
        if (socktype == 1)
        {
            if (event_ConnectResult != null)
            {
                event_ConnectResult(connect, 1);
            }

            if (connect == false)
            {
                m_LoginState = 100;
            }
            if (connect)
            {
                SendMsg_1_1(MyGameInfo.userid, MyGameInfo.pwd, MyGameInfo.nick, MyGameInfo.sp, GameConfig.GameId, GameConfig.VersionId, (byte)(int)(Application.platform));        	
            }
        }
        else if (socktype == 2)
        {
            if (event_ConnectResult != null)
            {
                event_ConnectResult(connect, 2);
            }
            if (connect)
            {
                SendMsg_2_1(MyGameInfo.token, MyGameInfo.uid, MyGameInfo.sp, GameConfig.GameId, MyGameInfo.userid, MyGameInfo.pwd);
            }
        }
    }

    static void OnConnectResult(int socktype, bool connect)
    {
        // socketState follows the connect result, and the local-close marker is cleared, so a
        // later drop of this new connection will be reported.
        if (connect)
        {
            socketState = 1;
        }
        else
        {
            socketState = 0;
        }
        isInitiativeClose = false;

        // Only the matching slot is set; Update raises the events and sends the login packet. A
        // socket index other than 1 or 2 leaves both slots alone.
        if (socktype == 1)
        {
            if (connect)
            {
                instance.loginsocketresult = 1;
            }
            else
            {
                instance.loginsocketresult = 2;
            }
        }
        else if (socktype == 2)
        {
            if (connect)
            {
                instance.gamesocketresult = 1;
            }
            else
            {
                instance.gamesocketresult = 2;
            }
        }
    }
    static bool connectLoginServer()
    {
        // Blocking connect to the configured login server on port 4002, with a backup address.
        return MessageManage.connectLoginServer(GameConfig.LoginIP, GameConfig.LoginIPBak, 4002);
    }

    static void AsyncconnectLoginServer(int socketindex, clientSocket.CallBack_Socket_ConnectResult result)
    {
        // Non-blocking connect to the same primary and backup login servers on port 4002. The
        // given socket index comes back in the callback as MyIndex.
        MessageManage.AsyncConnectLoginServer(GameConfig.LoginIP, GameConfig.LoginIPBak, 4002, socketindex, result);
    }



    public static int applyEnterRoom(byte opt, int roomIndex, int roomID, byte ismatch)
    {
        if (opt == 1 && ismatch == 1)
        {
        }
        // Sends the room request with match type and match index 0. The zero return does not
        // depend on whether sending worked.
        SendMsg_2_11(opt, roomIndex, roomID, ismatch, 0, 0);          
        return 0;
    }

    public static bool IsTryPlayer()
    {
        // Any uid of 100000 or less counts as a trial player: 100000 gives true, 100001 gives
        // false.
        return (Desk.Players[0].Uid <= 100000);
    }



    public static void Start_SendReLogin(float t)
    {
        // The credentials are taken at call time. Changes to MyGameInfo during the delay do not
        // change the relogin.
        instance.StartCoroutine(instance.DelaySendReLogin(MyGameInfo.userid, MyGameInfo.pwd, MyGameInfo.nick, MyGameInfo.sp, t));
    }
    IEnumerator DelaySendReLogin(string id, string pw, string nick, int sp, float delTime)
    {
        // Waits the given time in seconds; DecodeMsg_1_2 passes a delay from 0 to 255.
        // Login_server_sp can still return -2 and do nothing if m_LoginState is not 0 or 100 by
        // then.
        yield return new WaitForSeconds(delTime);
        Login_server_sp(id, pw, nick, sp);
    }
    void SendKeepLive()
    {
        SendMsg_KeepLive();
    }
    void KeepLive()
    {
        // Starts a 15-second keep-alive repetition, the first one right away. The guard stops a
        // relogin from stacking a second repetition.
        if (!IsInvoking("SendKeepLive"))
        { //每15秒更新一次服务器
            InvokeRepeating("SendKeepLive", 0, 15);
        }
    }

    public static void WWWLoadRes(string url, System.Object savedate, Event_WWW_LoadFinish evt)
    {
        // Adds one of the configured URL prefixes in front of the relative url. Example: with
        // three prefixes, a random 0..99 taken modulo 3 picks index 0, 1 or 2, so the load is
        // spread across the hosts.
        string[] shUrl = GameConfig.URLSP_Head;
        int selIndex = UnityEngine.Random.Range(0, 100) % shUrl.Length;
        url = shUrl[selIndex] + url;
        instance.StartCoroutine(instance.Download(url, savedate, evt));
    }

    /// <summary>
    /// Waits for the request to finish and always reports ret 0. The caller has to check the WWW
    /// object itself to see whether the download succeeded.
    /// </summary>
    IEnumerator Download(string url, System.Object savedate, Event_WWW_LoadFinish evt)
    {
        int ret = 0;
        WWW www = new WWW(url);
        yield return www;

        if (evt != null)
        {
            evt(ret, savedate, www);
        }
    }

    public static void CloseSocket()
    {
        // Marks the close as local before closing, so Update raises no event_Socket_Close for it.
        socketState = 0;
        isInitiativeClose = true;
        MessageManage.CloseSocket();
    }

    void GetStartArg()
    {
        // Third-party login channels show the background and login-select forms and hand the whole
        // login to the plugin. The local credential lookup is skipped.
        if (GameConfig.ThirdAcccount > 0 && GameConfig.ThirdSpLogin != 0)
        {
            UIManage.Self.GetFrm<UIFrmBG>().Show(true);
            UIManage.Self.GetFrm<UIFrmLoginSel>().Show();
            Plugins.ThirdLogin();
            return;
        }
        UIManage.Self.GetFrm<UIFrmBG>().Show(true);
        UIManage.Self.GetFrm<UIFrmLoginSel>().Show();
        bool ret = false;
        string userid = string.Empty;
        string pwd = string.Empty;
        string nick = string.Empty;
        int sp = 0;
        int gameid = GameConfig.GameId;
        int type = 0;
        // Lookup order: external source first (type 1), then the shared account file, then local
        // storage (type 2). The first source that finds an account wins.
        ret = GetUserInfo_FromExternal(ref userid, ref pwd, ref nick, ref sp, ref gameid);
        if (ret)
        {
            type = 1;
        }
        else
        {
            if (!ret)
            {
                ret = Account.GetUserInfoFromPubpath_Local(GameConfig.AccountDataPath, ref AccountList, ref userid, ref pwd, ref nick, ref sp, ref gameid);
            }
            if (!ret)
            {
                ret = GetUserInfoFrom_Local(ref userid, ref pwd, ref nick, ref sp);
            }
            if (ret == true)
            {
                type = 2;
            }
        }
        // Only type 2 results are reported through OnGetUserInfo_Finish. External credentials
        // (type 1) and a failed lookup raise no event, and no login starts from here in any case.
        if (type == 2)
        {
            OnGetUserInfo_Finish(type, userid, pwd, nick, sp);
        }
    }

    private void autoRegestCallback(Reg_Type regtype, int result, string userid, string pwd, int sp, string desc)
    {

        // Subscribers always receive the registration result. Only result 0 goes straight on to a
        // login with the new account and an empty nick.
        if (event_EndAutoReg != null)
        {
            event_EndAutoReg(result, desc);
        }

        if (result == 0)
        {
            Login_server_sp(userid, pwd, String.Empty, sp);
        }
    }

    public void Reg(string uname, string pwd)
    {
        // Registration is async; autoRegestCallback receives the outcome.
        Regest.Reg(this, uname, pwd, autoRegestCallback);
    }

    bool GetUserInfo_FromExternal(ref string userid, ref string pwd, ref string nick, ref int sp, ref int gameid)
    {
        return Account.GetUserInfo_FromExternal(ref userid, ref pwd, ref nick, ref sp, ref gameid);
    }

    void WebLogin_Callback(string msg)
    {
        string uname = string.Empty;
        string pw = string.Empty;
        string nick = string.Empty;
        int sp = 0;
        int getinfo = 0;
        // A web login reply has five newline-separated fields: name, nick or password, sp, an
        // unread field, and the head image URL. Any other field count falls back to the local
        // account.
        string[] strs = msg.Split('\n');
        if (strs.Length == 5)
        {
            uname = strs[0];
            nick = strs[1];
            sp = int.Parse(strs[2]);
            SpMyHeadURL = strs[4];
            // With sp 0 the second field is the password and the nick stays empty.
            if (sp == 0)
            {
                pw = nick;
                nick = string.Empty;
            }
            else
            {
                // For other sp values the password is made from the name, padded with '0' to six
                // characters, plus the sp. Example: name "abc" and sp 3 give "abc0003", and the
                // nick becomes "3" followed by the given nick.
                pw = uname;
                for (int i = pw.Length; i < 6; i++)
                {
                    pw += "0";
                }
                pw += sp.ToString();
                nick = sp.ToString() + nick;
            }
            getinfo = 1;
        }
        else
        {//本地帐号
            bool ret = GetUserInfoFrom_Local(ref uname, ref pw, ref nick, ref sp);
            if (ret)
            {
                getinfo = 1;
            }
        }


        // The result is always reported, and a login starts only if credentials were found.
        OnGetUserInfo_Finish(getinfo, uname, pw, nick, sp);
        if (getinfo == 1)
        {
            Login_server_sp(uname, pw, nick, sp);
        }

    }
    bool GetUserInfoFrom_Local(ref string userid, ref string pwd, ref string nick, ref int sp)
    {
        return Account.GetUserInfoFrom_Local(ref userid, ref pwd, ref nick, ref sp);
    }
    public bool GetAccountInfo_Local(ref string userid, ref string pwd, ref string nick, ref int sp)
    {
        bool haveinfo = false;
        // The web player cannot answer synchronously: it asks the page for user info and returns
        // false. The answer comes later through WebLogin_Callback.
        if (GameSDK.IsWebPlayer())
        {
            Application.ExternalCall("Getuinfo", gameObject.name, "WebLogin_Callback");
        }
        else
        {
            int gameid = GameConfig.GameId;
            // Same lookup order as GetStartArg, but the first hit is returned to the caller
            // instead of being reported.
            haveinfo = GetUserInfo_FromExternal(ref userid, ref pwd, ref nick, ref sp, ref gameid);
            if (!haveinfo)
            {
                haveinfo = Account.GetUserInfoFromPubpath_Local(GameConfig.AccountDataPath, ref AccountList, ref userid, ref pwd, ref nick, ref sp, ref gameid);
            }
            if (!haveinfo)
            {
                haveinfo = GetUserInfoFrom_Local(ref userid, ref pwd, ref nick, ref sp);
            }
        }
        return haveinfo;
    }


    private int DecodeGameMsg(MessageData Msg)
    {
        int retval = 0;
        // Dispatches on command and sub-command. Only the 1/1 login decoder returns a meaningful
        // code (the result byte); the others return 0, and pairs not listed here are ignored.
        switch (Msg.MessageCmd)
        {
            case 1:
                switch (Msg.MessageSCmd)
                {
                    case 1:
                        retval = DecodeMsg_1_1(Msg);
                        break;
                    case 2:
                        DecodeMsg_1_2(Msg);
                        break;
                }
                break;
            case 2:
                switch (Msg.MessageSCmd)
                {
                    case 1:
                        retval = DecodeMsg_2_1(Msg);
                        break;
                    case 2:
                        retval = DecodeMsg_2_2(Msg);
                        break;
                    case 10:
                        retval = DecodeMsg_2_10(Msg);
                        break;
                    case 11:
                        retval = DecodeMsg_2_11(Msg);
                        break;
                    case 12:
                        retval = DecodeMsg_2_12(Msg);
                        break;
                    case 13:
                        retval = DecodeMsg_2_13(Msg);
                        break;
                    case 14:
                        retval = DecodeMsg_2_14(Msg);
                        break;
                    case 20:
                        retval = DecodeMsg_2_20(Msg);
                        break;
                    case 21:
                        retval = DecodeMsg_2_21(Msg);
                        break;
                    case 22:
                        retval = DecodeMsg_2_22(Msg);
                        break;
                    case 23:
                        retval = DecodeMsg_2_23(Msg);
                        break;
                    case 24:
                        retval = DecodeMsg_2_24(Msg);
                        break;
                    case 25:
                        retval = DecodeMsg_2_25(Msg);
                        break;
                    case 26:
                        retval = DecodeMsg_2_26(Msg);
                        break;
                    case 30:
                        retval = DecodeMsg_2_30(Msg);
                        break;
                    case 31:
                        retval = DecodeMsg_2_31(Msg);
                        break;
                    case 32:
                        retval = DecodeMsg_2_32(Msg);
                        break;
                    case 33:
                        retval = DecodeMsg_2_33(Msg);
                        break;
                    case 50:
                        retval = DecodeMsg_2_50(Msg);
                        break;
                    case 60:
                        retval = DecodeMsg_2_60(Msg);
                        break;
                    case 72:
                        retval = DecodeMsg_2_72(Msg);
                        break;
                    case 73:
                        retval = DecodeMsg_2_73(Msg);
                        break;
                    case 74:
                        retval = DecodeMsg_2_74(Msg);
                        break;
                    case 75:
                        retval = DecodeMsg_2_75(Msg);
                        break;
                    case 76:
                        retval = DecodeMsg_2_76(Msg);
                        break;
                    case 77:
                        retval = DecodeMsg_2_77(Msg);
                        break;
                    case 80:
                        retval = DecodeMsg_2_80(Msg);
                        break;
                    case 99:
                        retval = DecodeMsg_2_99(Msg);
                        break;
                    default:
                        break;
                }

                break;
            case 3:
                switch (Msg.MessageSCmd)
                {
                    case 1:
                        retval = DecodeMsg_3_1(Msg);
                        break;
                    case 3:
                        retval = DecodeMsg_3_3(Msg);
                        break;
                    case 5:
                        retval = DecodeMsg_3_5(Msg);
                        break;
                    case 6:
                        retval = DecodeMsg_3_6(Msg);
                        break;
                    case 7:
                        retval = DecodeMsg_3_7(Msg);
                        break;
                    case 8:
                        retval = DecodeMsg_3_8(Msg);
                        break;
                    case 10:
                        retval = DecodeMsg_3_10(Msg);
                        break;
                    case 11:
                        retval = DecodeMsg_3_11(Msg);
                        break;
                    case 20:
                        // 3/20 and 3/21 are accepted without any processing.
                        break;
                    case 21:
                        break;
                    default:
                        break;
                }
                break;
            case 4:
                switch (Msg.MessageSCmd)
                {
                    case 1:
                        retval = DecodeMsg_4_1(Msg);
                        break;
                }
                break;
            case 100:
                switch (Msg.MessageSCmd)
                {
                    case 1:
                        // Server time message: the first int is skipped and the second replaces
                        // Time_Server.
                        Msg.ReadInt32();
                        Time_Server = Msg.ReadInt32();
                        break;
                }
                break;

        }
        return retval;
    }

    static int SendMessage(MessageData msg)
    {
        // Returns MessageManage's result. Callers that return it pass it on; the others return 0
        // whatever it is.
        return MessageManage.SendMessage(msg);
    }


    static void InitMessageHead(MessageData Msg, ushort cmd, ushort scmd)
    {
        MessageManage.InitMessageHead(Msg, cmd, scmd);
    }
    public static int Bytes2PlayerInfo(byte[] data, int startIndex, Player player)
    {
        // Reads one fixed 122-byte player record starting at the site id byte, little-endian on
        // the usual platforms as BitConverter reads them. It returns the bytes used, so
        // DecodeMsg_3_3 can step to the next record.
        int mPos = startIndex;
        player.Siteid = data[mPos];
        mPos++;
        // Four bytes after the site id are skipped.
        mPos += 4;
        player.State = BitConverter.ToInt32(data, mPos);
        mPos += 4;
        player.m_Uid = BitConverter.ToInt32(data, mPos);
        mPos += 4;
        // The nick takes a fixed 32-byte slot, whatever the length of the text in it.
        player.Nick = GameSDK.GetUTF8String(Encoding.UTF8.GetString(data, mPos, 32));
        mPos += 32;
        player.TouX = BitConverter.ToInt32(data, mPos);
        mPos += 4;
        player.Usex = data[mPos];
        mPos++;
        player.VipLevel = BitConverter.ToInt32(data, mPos);
        mPos += 4;
        player.chatLevel = BitConverter.ToInt32(data, mPos);
        mPos += 4;
        player.playerType = BitConverter.ToInt32(data, mPos);
        mPos += 4;
        // Coin order in this record is 0, 5, 3, 6, then the win and loss counts, then coin 7. This
        // differs from the 1/1 and 3/5 replies.
        player.m_Coin0 = BitConverter.ToInt64(data, mPos);
        mPos += 8;
        player.m_Coin5 = BitConverter.ToInt64(data, mPos);
        mPos += 8;
        player.m_Coin3 = BitConverter.ToInt64(data, mPos);
        mPos += 8;
        player.m_Coin6 = BitConverter.ToInt64(data, mPos);
        mPos += 8;

        player.GameWinNum = BitConverter.ToInt32(data, mPos);
        mPos += 4;
        player.GameLoseNum = BitConverter.ToInt32(data, mPos);
        mPos += 4;
        player.m_Coin7 = BitConverter.ToInt64(data, mPos);
        mPos += 8;
        player.Ip = BitConverter.ToInt32(data, mPos);
        mPos += 4;
        player.PlatformType = data[mPos];
        mPos++;
        player.JiabeiNum = data[mPos];
        mPos++;
        player.MotoringID = BitConverter.ToInt16(data, mPos);
        mPos += 2;
        int newHeadIndex = BitConverter.ToInt16(data, mPos);
        mPos += 2;
        // A positive head index gives the key uid_index, so uid 12345 with index 3 gives
        // "12345_3". Zero or a negative index means no custom head.
        if (newHeadIndex > 0)
        {
            player.Newhead = player.m_Uid + "_" + newHeadIndex;
        }
        else
        {
            player.Newhead = string.Empty;
        }
        player.JinYan = data[mPos];
        // One byte after the mute flag is skipped. The sum of all fields is 122, which is the
        // value returned.
        mPos++;
        mPos++;
        return mPos - startIndex;
    }

    /// <summary>
    /// 发送登陆信息 1 1
    /// </summary>
    /// <param name="uname"></param>
    /// <param name="pwd"></param>
    /// <returns></returns>
    public static int SendMsg_1_1(string uname, string pwd, int sp)
    {
        // Sends the 1/1 login with an empty nick, the configured game and version ids, and the
        // current platform value.
        return SendMsg_1_1(uname, pwd, string.Empty, sp, GameConfig.GameId, GameConfig.VersionId, (byte)(int)Application.platform);
    }

    public static int SendMsg_1_1(string uname, string pwd, string nick, int sp, int GameId, int VersionId, byte platform)
    {
        MessageData Msg = new MessageData();
        string md5pwd;
        int pos = 0;
        int len;
        int defaultIP = 0;
        // Limits are checked on character count; -1 for a long name and -2 for a long password,
        // with nothing sent.
        if (uname.Length > 32)
        {
            return -1;
        }
        if (pwd.Length > 32)
        {
            return -2;
        }
        InitMessageHead(Msg, 1, 1);
        // Account names go out in lower case, so the server sees "Abc" and "abc" as one account.
        uname = uname.ToLower();
        byte[] strBytes = Encoding.UTF8.GetBytes(uname);
        Array.Copy(strBytes, 0, Msg.MessageValue, pos, strBytes.Length);
        // Fixed slots: name 32 bytes, password hash 32 bytes, sp 2, nick 32, platform 1, game id
        // 4, version 4, two flag bytes, channel 2, default IP 4 and device id 50, for 165 bytes in
        // all.
        pos += 32;
        // A 32-character password counts as an already computed MD5 hex string; any other length
        // is hashed first.
        if (pwd.Length == 32)
        {//md5
            md5pwd = pwd;
        }
        else
        {
            md5pwd = MessageData.PwdMd5(pwd);
        }
        strBytes = Encoding.UTF8.GetBytes(md5pwd);
        Array.Copy(strBytes, 0, Msg.MessageValue, pos, strBytes.Length);
        pos += 32;
        // sp is sent as a 16-bit value.
        GameZXMath.Short16ToBytes((short)sp, Msg.MessageValue, pos);
        pos += 2;
        strBytes = Encoding.UTF8.GetBytes(nick);
        len = strBytes.Length;
        // Only up to 31 bytes of the nick are copied, so at least the last byte of its 32-byte
        // slot is left unwritten.
        if (len > 31) len = 31;
        Array.Copy(strBytes, 0, Msg.MessageValue, pos, len);
        pos += 32;
        // The platform byte is the numeric value of Unity's RuntimePlatform enum.
        Msg.MessageValue[pos] = platform; pos += 1;
        GameZXMath.Int32ToBytes(GameId, Msg.MessageValue, pos);
        pos += 4;
        GameZXMath.Int32ToBytes(VersionId, Msg.MessageValue, pos);
        pos += 4;

        Msg.MessageValue[pos] = 2;
        pos += 1; //是否是内地省份
        Msg.MessageValue[pos] = (byte)GameConfig.Matchflag;
        pos += 1;	//标识 比赛版 1
        // short.Parse throws if GameChannel is not a number that fits in 16 bits. The login then
        // stops before anything is sent.
        GameZXMath.Short16ToBytes(short.Parse(GameConfig.GameChannel), Msg.MessageValue, pos);
        pos += 2;

        GameZXMath.Int32ToBytes(defaultIP, Msg.MessageValue, pos);//默认IP地址
        pos += 4;

        // The device identifier gets a 50-byte slot.
        strBytes = Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier);
        Array.Copy(strBytes, 0, Msg.MessageValue, pos, strBytes.Length);
        pos += 50;
        // 165 bytes: 32+32+2+32+1+4+4+1+1+2+4+50.
        Msg.MessageSize = (ushort)(pos);
        SendMessage(Msg);
        return 0;
    }

    public static int SendMsg_1_2()
    {
        MessageData Msg = new MessageData();
        int pos = 0;
        InitMessageHead(Msg, 1, 2);
        // Single-byte packet with value 1; OnLogin sends it in answer to login result 3 when
        // IsKick is set.
        Msg.MessageValue[pos] = 1; pos += 1;
        Msg.MessageSize = (ushort)pos;
        SendMessage(Msg);
        return 0;
    }

    /// <summary>
    /// 登陆2 1  
    /// </summary>
    /// <param name="uname"></param>
    /// <param name="pwd"></param>
    /// <returns></returns>
    public static int SendMsg_2_1(int token, int uid, int sp, int gameid, string uname, string pwd)
    {
        MessageData Msg = new MessageData();
        string md5pwd;
        int pos = 0;
       
        // -1 for a long name, -2 for a long password, and -3 unless the login server has accepted
        // the login (state 2). Nothing is sent in these cases.
        if (uname.Length > 32)
        {           
            return -1;
        }
        if (pwd.Length > 32)
        {
            return -2;
        }
        if (m_LoginState != 2)
        {           
            return -3;
        }

        InitMessageHead(Msg, 2, 1);
        // Layout: sp 4, game id 4, lower-case name in a 32-byte slot, password hash in 32 bytes, a
        // byte 2, three zero bytes, platform 1 and version 4, for 81 bytes.
        GameZXMath.Int32ToBytes(sp, Msg.MessageValue, pos);
        pos += 4;
        GameZXMath.Int32ToBytes(gameid, Msg.MessageValue, pos);
        pos += 4;
        uname = uname.ToLower();
        byte[] uToArry = Encoding.UTF8.GetBytes(uname);
        Array.Copy(uToArry, 0, Msg.MessageValue, pos, uToArry.Length);
        // A zero byte is written right after the name inside its slot.
        Msg.MessageValue[pos + uToArry.Length] = 0;
        pos += 32;
        if (pwd.Length == 32)
        {//md5
            md5pwd = pwd;
        }
        else
        {
            md5pwd = MessageData.PwdMd5(pwd);
        }
        uToArry = Encoding.UTF8.GetBytes(md5pwd);
        Array.Copy(uToArry, 0, Msg.MessageValue, pos, uToArry.Length);
        pos += 32;
        Msg.MessageValue[pos] = 2; pos += 1;

        Msg.MessageValue[pos] = 0; pos += 1;
        Msg.MessageValue[pos] = 0; pos += 1;
        Msg.MessageValue[pos] = 0; pos += 1;
        Msg.MessageValue[pos] = (byte)(int)Application.platform; pos += 1;
        GameZXMath.Int32ToBytes(GameConfig.VersionId, Msg.MessageValue, pos);
        pos += 4;

        // 81 bytes: 4+4+32+32+1+3+1+4.
        Msg.MessageSize = (ushort)pos;
        SendMessage(Msg);
        return 0;
    }

    /// <summary>
    /// 上下分成功确认2 3
    /// </summary>
    /// <param name="opt">1成功 0失败</param>
    /// <param name="val"></param>
    /// <returns></returns>
    public static int SendMsg_2_3(byte opt, int val)
    {
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 2, 3);
        // Built with the sequential WriteDate writer instead of explicit offsets. The field order
        // is the wire order.
        Msg.WriteDate(opt);
        Msg.WriteDate(val);
        SendMessage(Msg);
        return 0;
    }

    /// <summary>
    /// 请求房间列表2 10
    /// </summary>
    /// <returns></returns>
    public static int SendMsg_2_10()
    {
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 2, 10);
        // One-byte request with value 1. DecodeMsg_2_10 ignores the reply once the room list is
        // filled.
        Msg.MessageValue[0] = 1;
        Msg.MessageSize = 1;
        SendMessage(Msg);
        return 0;
    }


    /// <summary>
    /// 请求进入房间2 11
    /// </summary>
    /// <returns></returns>
    public static int SendMsg_2_11(byte opt, int roomIndex, int roomId, byte isMatch, byte matchtype, int bsIndex)
    {
        return SendMsg_2_11(opt, roomIndex, roomId, isMatch, matchtype, bsIndex, 0, 0);
    }

    /// <summary>
    /// 请求进入房间2 11
    /// </summary>
    /// <returns></returns>
    /// <param name="matchtype">比赛类型</param>
    public static int SendMsg_2_11(byte opt, int roomIndex, int roomId, byte isMatch, byte matchtype, int bsIndex, byte createflag, int pwd)
    {
        // Entering a room (opt 1) first leaves any desk and the current room. Leaving a room (opt
        // 2) first leaves the desk. The new request goes out after these leave requests.
        if (opt == 1)
        {
            if (Desk.IsInDesk())
            {
                SendMsg_3_1((byte)2, Desk.Deskid, 0);
            }
            if (Room.currRoomInfo.roomIndex != -1)
            {
                SendMsg_2_11((byte)2, Room.currRoomInfo.roomIndex, 0, 0, 0, 0);
            }
        }
        if (opt == 2 && Desk.IsInDesk())
        {
            SendMsg_3_1((byte)2, Desk.Deskid, 0);
        }
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 2, 11);
        Msg.WriteDate(opt);
        Msg.WriteDate(roomIndex);
        Msg.WriteDate(roomId);
        Msg.WriteDate(isMatch);
        Msg.WriteDate(matchtype);
        Msg.WriteDate(bsIndex);
        Msg.WriteDate(createflag);
        Msg.WriteDate(pwd);
        // Returns MessageManage's send result.
        return SendMessage(Msg);
    }

    /// <summary>
    /// 请求房间信息2 12
    /// </summary>
    /// <param name="roomIndex"></param>
    /// <returns></returns>
    public static int SendMsg_2_12(int roomIndex)
    {
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 2, 12);
        // Asks for one room's descriptions; DecodeMsg_2_10 sends one of these per room.
        Msg.WriteDate(roomIndex);
        SendMessage(Msg);
        return 0;
    }
    /// <summary>
    /// 请求进入私人桌
    /// </summary>
    /// <param name="pwd">桌子密码</param>
    /// <param name="opt">0 进入 1 创建</param>
    public static void SendMsg_2_13(int pwd, byte opt)
    {
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 2, 13);
        // Sends the desk password and the opt byte; DecodeMsg_2_13 raises the reply.
        Msg.WriteDate(pwd);
        Msg.WriteDate(opt);
        SendMessage(Msg);
    }
    /// <summary>
    /// 请求各房间人数
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static int SendMsg_2_14(byte type)
    {
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 2, 14);
        // DecodeMsg_2_10 sends this with type 1 after the room list; DecodeMsg_2_14 stores the
        // counts.
        Msg.WriteDate(type);
        SendMessage(Msg);
        return 0;
    }
    /// <summary>
    /// 2 20请求比赛列表
    /// </summary>
    /// <param name="type"></param>
    public static int SendMsg_2_20(byte type)
    {
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 2, 20);
        // OnLoginGame sends this with types 2, 3 and 4.
        Msg.WriteDate(type);
        return SendMessage(Msg);
    }
    /// <summary>
    /// 2 21请求比赛详情
    /// </summary>
    public static int SendMsg_2_21(byte matchType, int bsIndex, int Matchid)
    {
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 2, 21);
        // DecodeMsg_2_20 sends this for each newly seen match, and DecodeMsg_2_26 when a joined
        // match reaches state 3.
        Msg.WriteDate(matchType);
        Msg.WriteDate(bsIndex);
        Msg.WriteDate(Matchid);
        return SendMessage(Msg);
    }
    /// <summary>
    /// 2 22请求比赛场排行
    /// </summary>
    public static int SendMsg_2_22(byte matchType, int bsIndex)
    {
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 2, 22);
        Msg.WriteDate(matchType);
        Msg.WriteDate(bsIndex);
        return SendMessage(Msg);
    }
    /// <summary>
    /// 请求报名
    /// </summary>
    /// <param name="opt"></param>
    /// <param name="matchType"></param>
    /// <param name="bsIndex"></param>
    /// <param name="Matchid"></param>
    /// <returns></returns>
    public static int SendMsg_2_23(byte opt, byte matchType, int bsIndex, int Matchid)
    {
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 2, 23);
        Msg.WriteDate(opt);
        Msg.WriteDate(matchType);
        Msg.WriteDate(bsIndex);
        Msg.WriteDate(Matchid);
        return SendMessage(Msg);
    }
    public static int SendMsg_2_24()
    {
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 2, 24);
        // Sends the fixed value 1; DecodeMsg_2_24 marks the listed matches as joined.
        Msg.WriteDate((byte)1);
        return SendMessage(Msg);
    }

    public static int SendMsg_2_25(byte opt, int roomIndex, byte matchType, int bsIndex, int matchID)
    {
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 2, 25);
        Msg.WriteDate(opt);
        Msg.WriteDate(roomIndex);
        Msg.WriteDate(matchType);
        Msg.WriteDate(bsIndex);
        Msg.WriteDate(matchID);
        return SendMessage(Msg);
    }



    /// <summary>
    /// 请求破产补助信息
    /// </summary>
    /// <returns></returns>
    public static int SendMsg_2_30()
    {
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 2, 30);
        // Sends opt 1 and a zero amount. DecodeMsg_2_30 refreshes the player data for result 0 and
        // shows an ad for result 2.
        Msg.WriteDate((byte)1);
        Msg.WriteDate((long)0);
        return SendMessage(Msg);
    }
    /// <summary>
    /// 修改密碼
    /// </summary>
    /// <param name="opt"></param>
    /// <param name="val"></param>
    /// <returns></returns>
    public static int SendMsg_2_31(byte opt, string pwd_md5, string new_pwd_md5, long val)
    {
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 2, 31);
        Msg.WriteDate(opt);//1登录密码 2取款密码 3一同修改两个
        // Both password hashes take fixed 32-byte slots.
        Msg.WriteDate(pwd_md5, 32);
        Msg.WriteDate(new_pwd_md5, 32);
        Msg.WriteDate(val);
        return SendMessage(Msg);
    }

    public static int SendMsg_2_32(byte opt)
    {
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 2, 32);
        // OnLoginGame sends opt 1; DecodeMsg_2_32 stores the phone number and the identity flag.
        Msg.WriteDate(opt);
        return SendMessage(Msg);
    }

    public static int SendMsg_2_33(byte opt)
    {
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 2, 33);
        Msg.WriteDate(opt);//0请求所有
        return SendMessage(Msg);
    }

    /// <summary>
    /// 请求领取任务奖励
    /// </summary>
    /// <param name="opt"></param>
    /// <returns></returns>
    public static int SendMsg_2_50(byte opt)
    {
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 2, 50);
        // DecodeMsg_2_50 handles the reward list and follow-up requests.
        Msg.WriteDate(opt);
        return SendMessage(Msg);
    }

    /// <summary>
    /// 请求玩家信息2 60
    /// </summary>
    /// <returns></returns>
    public static int SendMsg_2_60(byte opt, int uid, byte siteid)
    {
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 2, 60);
        // OnLoginGame, OnGameSuanFen and DecodeMsg_2_50 send this with opt 1, uid 0 and site 0.
        Msg.WriteDate(opt);
        Msg.WriteDate(uid);
        Msg.WriteDate(siteid);
        return SendMessage(Msg);
    }


    /// <summary>
    /// 请求物品（道具）列表2 72
    /// </summary>
    /// <param name="opt"></param>
    /// <returns></returns>
    public static int SendMsg_2_72(byte opt)
    {
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 2, 72);
        // With opt 1 the reply replaces the local bag, and DecodeMsg_2_72 then sends 2/73.
        Msg.WriteDate(opt);
        return SendMessage(Msg);
    }

    /// <summary>
    /// 请求自定义座驾 
    /// </summary>
    /// <returns></returns>
    public static int SendMsg_2_73(byte opt)
    {
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 2, 73);
        // DecodeMsg_2_72 sends this with opt 1; DecodeMsg_2_73 stores the vehicle.
        Msg.WriteDate(opt);
        return SendMessage(Msg);
    }


    /// <summary>
    /// 请求道具列表兑换状态
    /// </summary>
    /// <param name="opt"></param>
    /// <returns></returns>
    public static int SendMsg_2_80(byte opt)
    {
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 2, 80);
        // OnLoginGame sends this with opt 1; DecodeMsg_2_80 updates the task states.
        Msg.WriteDate(opt);
        return SendMessage(Msg);
    }


    /// <summary>
    /// 请求使用道具
    /// </summary>
    /// <returns></returns>
    public static int SendMsg_2_74(int itemid, int num, byte usetype, int usetarget, int targetSite, string chatmsg)
    {
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 2, 74);
        Msg.WriteDate(itemid);
        Msg.WriteDate(num);
        Msg.WriteDate(usetype);
        Msg.WriteDate(usetarget);
        Msg.WriteDate(targetSite);
        // The chat text goes out as an int byte length followed by its UTF-8 bytes.
        byte[] strByte = Encoding.UTF8.GetBytes(chatmsg);
        Msg.WriteDate(strByte.Length);
        Msg.WriteDate(strByte);
        return SendMessage(Msg);
    }


    /// <summary>
    /// 请求购买物品2 76
    /// </summary>
    /// <param name="itemid">商品ID（固定存储金币等其他货币，itemid）</param>
    /// <param name="num">数量（如果是固定货币，数量类型）</param>
    /// <returns></returns>
    public static int SendMsg_2_76(int itemid, int num, byte BuyCoinType)
    {
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 2, 76);
        Msg.WriteDate(itemid);
        Msg.WriteDate(num);
        // DecodeMsg_2_76 deducts the price locally only after a successful reply.
        Msg.WriteDate(BuyCoinType);
        return SendMessage(Msg);
    }
    /// <summary>
    /// 请求商城信息
    /// </summary>
    /// <param name="cointype"></param>
    /// <param name="coinval"></param>
    /// <returns></returns>
    public static int SendMsg_2_77(int cointype, int coinval)
    {
        // The coin type is truncated to a byte, so 256 goes out as 0.
        byte shType = (byte)cointype;
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 2, 77);
        Msg.WriteDate(shType);
        Msg.WriteDate(coinval);
        return SendMessage(Msg);
    }


    /// <summary>
    ///请求玩家数据3 5
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static int SendMsg_3_5(int type)
    {
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 3, 5);
        // The type is sent as a 4-byte int; the login flow and the refresh paths send 1, and
        // DecodeMsg_3_5 treats type 3 as a completed top-up.
        Msg.WriteDate(type);
        SendMessage(Msg);
        return 0;
    }


    /// <summary>
    /// 请求坐桌3  1
    /// </summary>
    /// <returns></returns>
    public static int SendMsg_3_1(byte opt, int deskid, int pwd)
    {
        return SendMsg_3_1(opt, deskid, pwd, 0);
    }

    /// <summary>
    /// 请求坐桌3  1
    /// </summary>
    /// <returns></returns>
    public static int SendMsg_3_1(byte opt, int deskid, int pwd, byte dijin)
    {
        // Sitting down (opt 1, 3 or 4) in a known room is checked locally first. A non-zero check
        // result is stored in GameRun.Self.EnterRoomRet, the client leaves the desk and the room,
        // and nothing is sent.
        RoomType currRoom = Room.GetCurrRoomType();
        int ret = 0;
        // The result is cleared first, so a 0 afterwards means the last request passed the local
        // check or was not checked.
        GameRun.Self.EnterRoomRet = 0;
        if (currRoom != null)
        {
            if (opt == 1 || opt == 3 || opt == 4)
            {   
                ret = Room.checkCanEnterRoom2(Desk.Players[0], currRoom);
                if (ret != 0)
                {
                    GameRun.Self.EnterRoomRet = ret;
                    if (Desk.IsInDesk())
                    {
                        SendMsg_3_1((byte)2, Desk.Deskid, 0);
                    }
                    SendMsg_2_11((byte)2, currRoom.RoomIndex, 0, 0, 0, 0);
                    return 0;
                }
            }
        }
        // Layout: opt 1, desk id 4, password 4, stake byte 1, for 10 bytes.
        MessageData Msg = new MessageData();
        int pos = 0;
        InitMessageHead(Msg, 3, 1);
        Msg.MessageValue[pos] = opt;
        pos += 1;
        GameZXMath.Int32ToBytes(deskid, Msg.MessageValue, pos);
        pos += 4;
        GameZXMath.Int32ToBytes(pwd, Msg.MessageValue, pos);
        pos += 4;
        Msg.MessageValue[pos] = dijin;
        pos += 1;
        Msg.MessageSize = (ushort)pos;
        SendMessage(Msg);
        return 0;
    }

    public static int SendMsg_3_3(int uid)
    {
        MessageData Msg = new MessageData();
        int pos = 0;
        InitMessageHead(Msg, 3, 3);
        // A 4-byte uid asks for the desk player list; DecodeMsg_3_3 decodes the reply.
        GameZXMath.Int32ToBytes(uid, Msg.MessageValue, pos);
        pos += 4;
        Msg.MessageSize = (ushort)pos;
        SendMessage(Msg);
        return 0;
    }
    /// <summary>
    /// 请求其他玩家数据3 7
    /// </summary>
    /// <param name="type"></param>
    /// <param name="uid"></param>
    /// <param name="siteid"></param>
    /// <returns></returns>
    public static int SendMsg_3_7(int type, int uid, int siteid)
    {
        MessageData Msg = new MessageData();
        int pos = 0;
        InitMessageHead(Msg, 3, 7);
        // Layout: type 1, uid 4, site 1, for 6 bytes; type and site are cut down to bytes.
        Msg.MessageValue[pos] = (byte)(type);
        pos += 1;
        GameZXMath.Int32ToBytes(uid, Msg.MessageValue, pos);
        pos += 4;
        Msg.MessageValue[pos] = (byte)(siteid);
        pos += 1;
        Msg.MessageSize = (ushort)pos;
        SendMessage(Msg);
        return 0;
    }

    /// <summary>
    /// 发送聊天信息3 10
    /// </summary>
    /// <returns></returns>
    public static int SendMsg_3_10(byte type1, byte bype2, byte range, string str)
    {
        return SendMsg_3_10(type1, bype2, range, 0, str);
    }
    public static int SendMsg_3_10(byte type1, byte bype2, byte range, int frmID, string str)
    {
        MessageData msg = new MessageData();
        int pos = 0;
        InitMessageHead(msg, 3, 10);
        // Layout: type1, bype2 and range one byte each, form id 4, three 4-byte slots with only
        // their first byte written, a length slot of 4 bytes holding a 16-bit value, the sender's
        // site byte, then the text.
        msg.MessageValue[pos] = type1;
        pos += 1;
        msg.MessageValue[pos] = bype2;
        pos += 1;
        msg.MessageValue[pos] = range;
        pos += 1;
        GameZXMath.Int32ToBytes(frmID, msg.MessageValue, pos);
        pos += 4;
        msg.MessageValue[pos] = 0;
        pos += 4;
        msg.MessageValue[pos] = 0;
        pos += 4;
        msg.MessageValue[pos] = 0;
        pos += 4;
        // The length field holds the UTF-8 byte count plus one, for the zero terminator written
        // after the text.
        ushort strLen = (ushort)(Encoding.UTF8.GetByteCount(str));
        GameZXMath.Ushort16ToBytes((ushort)(strLen + 1), msg.MessageValue, pos);
        pos += 4;
        msg.MessageValue[pos] = Desk.Players[0].Siteid;
        pos += 1;
        byte[] strToByte = Encoding.UTF8.GetBytes(str);
        Array.Copy(strToByte, 0, msg.MessageValue, pos, strToByte.Length);
        msg.MessageValue[pos + strToByte.Length] = 0;
        pos += strToByte.Length;
        // The size covers 24 header bytes plus the text. Example: "hi" has 2 bytes, so the length
        // field is 3 and the size is 26; the terminator falls outside that size.
        msg.MessageSize = (ushort)pos;
        SendMessage(msg);
        return 0;
    }

    public static int SendMsg_3_11(byte type, int uid, byte site, byte isauto, string nick, string filename)
    {
        MessageData Msg = new MessageData();
        // The length field is the character count of filename, and the same count sizes the string
        // field that follows.
        short fileLen = (short)filename.Length;
        InitMessageHead(Msg, 3, 11);
        Msg.WriteDate(type);
        Msg.WriteDate(uid);
        Msg.WriteDate(site);
        Msg.WriteDate(isauto);
        Msg.WriteDate(nick, 32);
        Msg.WriteDate(fileLen);
        Msg.WriteDate(filename, fileLen);
        return SendMessage(Msg);
    }

    public static int SendMsg_4_1(byte opt)
    {
        MessageData Msg = new MessageData();
        InitMessageHead(Msg, 4, 1);
        // Single opt byte; the 4/1 reply is dispatched but not processed.
        Msg.WriteDate(opt);
        return SendMessage(Msg);
    }

    int SendMsg_KeepLive()
    {
        MessageData Msg = new MessageData();
        int pos = 0;
        InitMessageHead(Msg, 100, 1);
        // Four-byte payload with the 16-bit counter in its low bytes. The counter goes up after
        // each send, so consecutive keep-alives carry 0, 1, 2 and so on.
        GameZXMath.Ushort16ToBytes(KeepLiveCount, Msg.MessageValue, pos);
        pos += 4;
        Msg.MessageSize = (ushort)pos;
        SendMessage(Msg);
        KeepLiveCount++;
        return 0;
    }

    /// <summary>
    /// 登陆结果1 1
    /// </summary>
    private int DecodeMsg_1_1(MessageData Msg)
    {
        Player player = Desk.Players[0];
        int pos = 0;
        string desc = string.Empty;
        int loginDays = 0;
        // Codes 1 and 2 carry a full profile; 3 to 7 and 100 carry only a text. The code is
        // returned to DecodeGameMsg and passed on to OnLogin.
        byte ret = Msg.ReadByte();
        pos++;
        if (ret == 1 || ret == 2)
        {
            PTask task;
            // The task list is rebuilt from both configured task lists, each task with state 0.
            // DecodeMsg_2_80 later fills in the real states.
            player.Task.TaskList.Clear();   //再次登录(被踢或重登)时不重复加入
            for (int i = 0; i < GameConfig.TaskConfig.TaskList1.Count; i++)
            {
                task = new PTask();
                task.TaskID = GameConfig.TaskConfig.TaskList1[i].TaskID;
                task.TaskState = 0;
                player.Task.TaskList.Add(task);
            }
            for (int i = 0; i < GameConfig.TaskConfig.TaskList2.Count; i++)
            {
                task = new PTask();
                task.TaskID = GameConfig.TaskConfig.TaskList2[i].TaskID;
                task.TaskState = 0;
                player.Task.TaskList.Add(task);
            }
            player.Gameid = Msg.ReadInt32();
            player.Token = Msg.ReadInt32();
            player.Nick = GameSDK.GetUTF8String(Msg.ReadUTf8String(32));
            player.m_Uid = Msg.ReadInt32();
            player.m_Coin0 = Msg.ReadInt64();
            player.m_Coin1 = Msg.ReadInt64();
            player.m_Coin2 = Msg.ReadInt64();
            player.m_Coin3 = Msg.ReadInt64();
            player.m_Coin4 = Msg.ReadInt64();
            player.m_Coin5 = Msg.ReadInt64();
            player.m_Coin6 = Msg.ReadInt64();
            player.TouX = Msg.ReadByte();
            player.Usex = Msg.ReadByte();
            player.playerType = Msg.ReadInt32();
            player.WinNun = Msg.ReadInt64();
            player.LoseNum = Msg.ReadInt64();
            player.LastLoginIP = Msg.ReadInt32();
            player.LastLoginTime = Msg.ReadInt32();
            // One int between the last login time and the server addresses is skipped.
            Msg.ReadInt32();
            // The game-server addresses and port are stored for Load_Level, which connects to them
            // after OnLogin.
            GameIP[0] = Msg.ReadInt32();
            GameIP[1] = Msg.ReadInt32();
            GamePort = Msg.ReadInt32();
            player.Userid = MyGameInfo.userid;
            // The stored hash follows the same rule as SendMsg_1_1: a 32-character password is
            // used as is, anything else is hashed.
            if (MyGameInfo.pwd.Length == 32)
            {
                player.pwdMd5 = MyGameInfo.pwd;
            }
            else
            {
                player.pwdMd5 = MessageData.PwdMd5(MyGameInfo.pwd);
            }
            Time_Server = Msg.ReadInt32();
            // Bit 1 hides the input panel and bit 2 the award panel. A flag value of 3 sets both.
            byte hiddenFlag = Msg.ReadByte();
            if ((hiddenFlag & 1) > 0)
            {
                IsHidden_InputPanel = true;
            }
            if ((hiddenFlag & 2) > 0)
            {
                IsHidden_AwardPanel = true;
            }
            loginDays = Msg.ReadInt32();
            // Maps the login-day count onto 1 to 7: 7 days gives 7, 8 gives 1, 14 gives 7, and 0
            // stays 0.
            player.LoginDay = loginDays % 7;
            if (loginDays > 0 && player.LoginDay == 0)
            {
                player.LoginDay = 7;
            }
            player.sp = Msg.ReadByte();
            // The minimum deposit comes from the server from here on.
            MinSaveMoney = Msg.ReadInt32();
            player.IsBankPwd = Msg.ReadByte() > 0;
            player.VipLevel = Msg.ReadInt32();
            player.VipPrizeCount = Msg.ReadByte();
            player.Kinghucount = Msg.ReadByte();
            player.KingHuKG = Msg.ReadInt32();
            // Without a VIP level in the local VipInfo, the VIP prize and count values just read
            // are cleared.
            if (player.VipInfo == null || player.VipInfo.VipLevel <= 0)
            {
                player.VipPrizeCount = 0;
                player.Kinghucount = 0;
            }
            int newHeadIndex = Msg.ReadInt16();
            if (newHeadIndex > 0)
            {
                player.Newhead = player.Uid + "_" + newHeadIndex;
            }
            else
            {
                player.Newhead = string.Empty;
            }
            player.Autograph = GameSDK.GetUTF8String(Msg.ReadUTf8String(120));
            // Derives the session token from the server token: bytes 0, 1 and 3 of its 4-byte form
            // are bitwise inverted, and byte 2 is kept. Example: a first byte of 0x12 becomes
            // 0xED. The result is what MessageManage uses from now on.
            byte[] tokenBytes = new byte[4];
            GameZXMath.Int32ToBytes(player.Token, tokenBytes);
            tokenBytes[0] = (byte)~tokenBytes[0];
            tokenBytes[1] = (byte)~tokenBytes[1];
            tokenBytes[3] = (byte)~tokenBytes[3];
            player.Token = BitConverter.ToInt32(tokenBytes, 0);
            MessageManage.SetMessageToken(player.Token);
            MessageManage.SetMessageUid(player.Uid);
        }
        else if (ret == 7 || ret == 100)
        {
            // Failure codes carry only a UTF-8 text, which is passed on to OnLogin as desc.
            desc = Msg.ReadString(Encoding.UTF8);
        }
        else if (ret == 3 || ret == 4 || ret == 5 || ret == 6)
        {
            desc = Msg.ReadString(Encoding.UTF8);
        }
        OnLogin(ret, player, desc);
        return ret;
    }

    /// <summary>
    /// 被踢下线,延时重新登陆
    /// </summary>
    private int DecodeMsg_1_2(MessageData Msg)
    {
        // The relogin delay is the byte at offset 2 of the payload, in seconds, so 0 to 255.
        int pos = 2;
        int delay = Msg.MessageValue[pos];
        CloseSocket();
        // Resetting the state to 0 lets the delayed Login_server_sp be accepted.
        m_LoginState = 0;
        Start_SendReLogin(delay);
        return 0;
    }

    private int DecodeMsg_1_10(MessageData Msg)
    {
        return 0;
    }

    /// <summary>
    /// 登陆游戏服务器结果2 1
    /// </summary>
    private int DecodeMsg_2_1(MessageData Msg)
    {
        int pos = 0;
        Player player = Desk.Players[0];
        // Only result 1 carries a profile; any other result goes straight to OnLoginGame.
        byte ret = Msg.ReadByte();
        pos++;
        if (ret == 1)
        {
            player.Token = Msg.ReadInt32();
            player.Nick = GameSDK.GetUTF8String(Msg.ReadUTf8String(32));
            player.m_Uid = Msg.ReadInt32();
            player.TouX = Msg.ReadInt32();
            player.Usex = Msg.ReadByte();
            player.m_Coin0 = Msg.ReadInt64();
            player.m_Coin1 = Msg.ReadInt64();
            player.m_Coin2 = Msg.ReadInt64();
            player.m_Coin3 = Msg.ReadInt64();
            player.m_Coin4 = Msg.ReadInt64();
            player.m_Coin5 = Msg.ReadInt64();
            player.m_Coin6 = Msg.ReadInt64();
            player.WinNun = Msg.ReadInt64();
            player.LoseNum = Msg.ReadInt64();
            // Two 8-byte values after the loss count are skipped, as is one int after the game
            // loss count.
            Msg.ReadInt64();
            Msg.ReadInt64();
            player.GameWinNum = Msg.ReadInt32();
            player.GameLoseNum = Msg.ReadInt32();
            Msg.ReadInt32();
            player.chatLevel = Msg.ReadInt32();
            player.playerType = Msg.ReadInt32();
            player.Siteid = Msg.ReadByte();
            player.Deskid = Msg.ReadInt32();
            player.RoomIndex = Msg.ReadInt32();
            // A zero byte here means the player counts as full.
            player.IsFull = Msg.ReadByte() == 0;
            player.Enable = true;
            // A positive room index in the reply means the player was still in a room, so the
            // session counts as a reconnect.
            if (player.RoomIndex > 0)
            {
                player.IsReConnect = true;
            }
        }
        OnLoginGame(ret, player);
        return 0;
    }

    private int DecodeMsg_2_2(MessageData Msg)
    {
        // Closes through MessageManage directly, not through CloseSocket, so socketState and the
        // local-close marker are left unchanged.
        MessageManage.CloseSocket();
        if (event_DecodeMsg_2_2 != null)
        {
            event_DecodeMsg_2_2();
        }
        return 0;
    }

    /// <summary>
    /// 房间列表2 10
    /// </summary>
    private int DecodeMsg_2_10(MessageData Msg)
    {
        RoomType room;
        Limit_RoomCoin[] limits;
        int limitNum = 0;
        // The list is filled only once per session. ClearGloble empties it through Room.Clear,
        // which allows a reload on the next login.
        if (Room.RoomList.Count > 0)
        {
            return 0;
        }
        int roomNum = Msg.ReadByte();
        for (int i = 0; i < roomNum; i++)
        {
            room = new RoomType();
            room.RoomIndex = Msg.ReadInt32();
            room.roomtype = Msg.ReadByte();
            room.CoinType = Msg.ReadByte();
            room.DiJin = Msg.ReadInt32();
            room.Limit_Level = Msg.ReadInt32();
            room.CurrNum = Msg.ReadInt32();
            room.RoomPower = Msg.ReadInt32();
            room.IsCreate = Msg.ReadByte() == 1;
            room.RoomState = Msg.ReadByte();
            room.IsFengDing = Msg.ReadByte();
            room.RoomName = Msg.ReadUTf8String(36);
            // The coin limits come as all minimums first, then all maximums. Each limit's type is
            // its position, so limit 0 covers coin type 0.
            limitNum = Msg.ReadByte();
            limits = new Limit_RoomCoin[limitNum];
            for (byte j = 0; j < limitNum; j++)
            {
                limits[j] = new Limit_RoomCoin();
                limits[j].type = j;
                limits[j].limitMin = Msg.ReadInt32();
                room.LimitCoin.Add(limits[j]);
            }
            for (byte j = 0; j < limitNum; j++)
            {
                limits[j].limitMax = Msg.ReadInt32();
            }
            Room.RoomList.Add(room);
        }
        if (event_DecodeMsg_2_10 != null)
        {
            event_DecodeMsg_2_10(Room.RoomList);
        }
        // After the list is stored, each room's description is requested, then the player count
        // for every room.
        for (int i = 0; i < Room.RoomList.Count; i++)
        {
            SendMsg_2_12(Room.RoomList[i].RoomIndex);
        }
        SendMsg_2_14(1);
        return 0;
    }

    /// <summary>
    /// 进入房间结果2 11
    /// </summary>
    private int DecodeMsg_2_11(MessageData Msg)
    {
        // Result 1 carries an opt byte: opt 1 entered a room, opt 2 left one. Any other result
        // carries only a text.
        int ret = Msg.ReadByte();
        byte isMatch = 0;
        string desc = string.Empty;
        byte opt = 0;
        byte dijin = 0;
        int deskPwd = 0;
        if (ret == 1)
        {
            opt = Msg.ReadByte();
            if (opt == 1)
            {
                Room.currRoomInfo.roomIndex = Msg.ReadInt32();
                Room.currRoomInfo.matchType = Msg.ReadByte();
                Room.currRoomInfo.bsIndex = Msg.ReadInt32();
                Room.currRoomInfo.matchId = Msg.ReadInt32();
                Room.currRoomInfo.coinType = Msg.ReadByte();
                Room.currRoomInfo.diJin = Msg.ReadInt32();
                isMatch = Msg.ReadByte();
                dijin = Msg.ReadByte();
                deskPwd = Msg.ReadInt32();
                // After entering, a client not yet seated sits down automatically. With no stake
                // byte it joins a normal desk (opt 1) without a password, or a private desk (opt
                // 3) with one. A non-zero stake byte requests a stake desk (opt 4).
                if (!Desk.IsInDesk())
                {
                    if (dijin == 0)
                    {
                        if (deskPwd == 0)
                        {
                            SendMsg_3_1((byte)1, 0, deskPwd);
                        }
                        else
                        {
                            SendMsg_3_1((byte)3, 0, deskPwd);
                        }
                    }
                    else
                    {
                        SendMsg_3_1((byte)4, 0, 0, dijin);
                    }
                }
            }
            else if (opt == 2)
            {
                // -1 marks the client as being in no room; SendMsg_2_11 checks this before leaving
                // again.
                Room.currRoomInfo.roomIndex = -1;
            }
        }
        else
        {
            desc = Msg.ReadString(Encoding.UTF8);
        }
        if (event_DecodeMsg_2_11 != null)
        {
            event_DecodeMsg_2_11(ret, opt, Room.currRoomInfo, desc);
        }
        // Entering a type-2 match room also signs up for the match, but only if the match is known
        // and not yet joined. Otherwise an error is logged.
        if (opt == 1 && isMatch == 1 && Room.currRoomInfo.matchType == 2)
        {
            GameMatchInfo match = GameMatchs.GetGameMatchByTypeAndID(2, Room.currRoomInfo.bsIndex);
            if (match != null && match.PlayerState == 0)
            {
                SendMsg_2_23(1, match.match_type, match.bsIndex, match.matchId);
            }
            else
            {
                Debug.LogError("errr: not find match where roonIndex=" + Room.currRoomInfo.roomIndex);
            }
        }
        return 0;
    }

    /// <summary>
    /// 房间信息2 12
    /// </summary>
    private int DecodeMsg_2_12(MessageData Msg)
    {
        // Eight bytes after the stake byte are skipped, then three 128-byte descriptions are read.
        // Replies for rooms not in RoomList are read and dropped.
        int roomIndex = Msg.ReadInt32();
        byte maxDijing = Msg.ReadByte();
        string desc1, desc2, desc3;
        for (int i = 0; i < 8; i++)
        {
            Msg.ReadByte();
        }
        desc1 = GameSDK.GetUTF8String(Msg.ReadUTf8String(128));
        desc2 = GameSDK.GetUTF8String(Msg.ReadUTf8String(128));
        desc3 = GameSDK.GetUTF8String(Msg.ReadUTf8String(128));
        int index = Room.GetIndesByRoomIndex(roomIndex);
        if (index >= 0)
        {
            Room.RoomList[index].roomDesc1 = desc1;
            Room.RoomList[index].roomDesc2 = desc2;
            Room.RoomList[index].roomDesc3 = desc3;
            Room.RoomList[index].max_Dijing = maxDijing;
        }
        return 0;
    }

    /// <summary>
    /// 私人桌结果2 13
    /// </summary>
    private int DecodeMsg_2_13(MessageData Msg)
    {
        int ret = Msg.ReadByte();
        string desc = string.Empty;
        int value1 = 0;
        int value2 = 0;
        int value3 = 0;
        int value4 = 0;
        byte flag = 0;
        string info = string.Empty;
        if (ret == 1)
        {
            value1 = Msg.ReadInt32();
            value2 = Msg.ReadInt32();
            value3 = Msg.ReadInt32();
            value4 = Msg.ReadInt32();
            flag = Msg.ReadByte();
            info = Msg.ReadUTf8String(Msg.MessageSize - 18);
        }
        else
        {
            desc = Msg.ReadUTf8String(Msg.MessageSize - 1);
        }
        if (event_DecodeMsg_2_13 != null)
        {
            event_DecodeMsg_2_13(ret, desc, value1, value2, value3, value4, flag, info);
        }
        return 0;
    }

    /// <summary>
    /// 各房间人数2 14
    /// </summary>
    private int DecodeMsg_2_14(MessageData Msg)
    {
        int roomNum = Msg.ReadByte();
        int roomIndex, index, peopleNum;
        // Updates the player count of each listed room that is present in RoomList and skips the
        // others.
        for (int i = 0; i < roomNum; i++)
        {
            roomIndex = Msg.ReadInt32();
            peopleNum = Msg.ReadInt32();
            index = Room.GetIndesByRoomIndex(roomIndex);
            if (index >= 0)
            {
                Room.RoomList[index].Peoplenum = peopleNum;
            }
        }
        return 0;
    }

    /// <summary>
    /// 比赛列表2 20
    /// </summary>
    private int DecodeMsg_2_20(MessageData Msg)
    {
        // The first byte is skipped. Matches arrive in two sections: the match records first, then
        // a second section with the same index order.
        Msg.ReadByte();
        byte num = Msg.ReadByte();
        bool isExist = false;
        int bskCount, bskValue, normalMaxNum, vipMaxNum, prizeCoin, prizeValue;
        List<GameMatchInfo> matchList = null;
        GameMatchInfo match;
        List<GameMatchInfo> readList = new List<GameMatchInfo>();
        for (int i = 0; i < num; i++)
        {
            byte matchType = Msg.ReadByte();
            int bsIndex = Msg.ReadInt32();
            matchList = null;
            // Only types 2, 3 and 4 have lists; other types are logged, and the rest of their
            // record is not read.
            switch (matchType)
            {
                case 2:
                    matchList = GameMatchs.matchList2;
                    break;
                case 3:
                    matchList = GameMatchs.matchList3;
                    break;
                case 4:
                    matchList = GameMatchs.matchList4;
                    break;
                default:
                    Debug.LogError(" not define match_type =" + matchType);
                    break;
            }
            if (matchList != null)
            {
                match = GameMatchs.GetGameMatchByTypeAndID(matchType, bsIndex);
                if (match == null)
                {
                    match = new GameMatchInfo();
                    matchList.Add(match);
                    isExist = false;
                }
                else
                {
                    isExist = true;
                }
                match.match_type = matchType;
                match.bsIndex = bsIndex;
                match.matchId = Msg.ReadInt32();
                match.applyTime = Msg.ReadInt32();
                match.btime = Msg.ReadInt32();
                match.etime = Msg.ReadInt32();
                match.match_minnum = Msg.ReadInt32();
                match.match_maxnum = Msg.ReadInt32();
                match.applyNum = Msg.ReadInt32();
                match.match_order = Msg.ReadInt32();
                match.roomIndex = Msg.ReadInt32();
                string matchName = Msg.ReadUTf8String(32);
                // The 32-byte match name is cut at its first zero byte.
                int end = matchName.IndexOf('\0', 0);
                if (end >= 0)
                {
                    match.matchName = matchName.Substring(0, end);
                }
                else
                {
                    match.matchName = matchName;
                }
                readList.Add(match);
                // Details are asked for only the first time a match is seen; known matches keep
                // their details until 2/21 is received again.
                if (!isExist)
                {
                    SendMsg_2_21(match.match_type, match.bsIndex, match.matchId);
                }
            }
            else
            {
                // A null placeholder keeps readList aligned, so entry i of the second section
                // still belongs to match i of the first.
                readList.Add(null);
            }
        }
        // Second section: counts and prize values, matched to the first section by position. Null
        // entries are read and discarded.
        num = Msg.ReadByte();
        for (int i = 0; i < num; i++)
        {
            bskCount = Msg.ReadByte();
            bskValue = Msg.ReadByte();
            normalMaxNum = Msg.ReadByte();
            vipMaxNum = Msg.ReadByte();
            prizeCoin = Msg.ReadByte();
            prizeValue = Msg.ReadInt32();
            match = readList[i];
            if (match != null)
            {
                match.bskCount = bskCount;
                match.bsk_Value = bskValue;
                match.normalMaxNum = normalMaxNum;
                match.vipMaxNum = vipMaxNum;
                match.bsk_PrizeCoin = prizeCoin;
                match.bsk_PrizeValue = prizeValue;
            }
        }
        // Once the list is in place, GameMatchs checks whether a match needs to be rejoined and
        // subscribers are told the list changed.
        GameMatchs.CheckReconnectMachInfo();
        if (event_DecodeMsg_2_20 != null)
        {
            event_DecodeMsg_2_20();
        }
        GameMatchs.IsInitMatchInfo = true;
        return 0;
    }

    /// <summary>
    /// 比赛详情2 21
    /// </summary>
    private int DecodeMsg_2_21(MessageData Msg)
    {
        GameMatchInfo match;
        int coinNum;
        MatchCoin coin;
        // A reply for an unknown match is logged and dropped before its body is read.
        byte matchType = Msg.ReadByte();
        int bsIndex = Msg.ReadInt32();
        Msg.ReadInt32();
        match = GameMatchs.GetGameMatchByTypeAndID(matchType, bsIndex);
        if (match == null)
        {
            Debug.LogError(" not find match : matchtype=" + matchType + "  bsIndex=" + bsIndex);
            return 0;
        }
        match.bsIndex = bsIndex;
        match.applyNum = Msg.ReadInt32();
        match.match_order = Msg.ReadInt32();
        match.MatchDesc = Msg.ReadUTf8String(100);
        match.Award.Clear();
        // Award, entry fee and extra first-place award each come as 7 ints, one per coin type 0 to
        // 6. Only positive amounts are kept; 0,500,0,0,0,0,0 becomes one entry of 500 in coin type
        // 1.
        for (byte type = 0; type < 7; type++)
        {
            coinNum = Msg.ReadInt32();
            if (coinNum > 0)
            {
                coin = new MatchCoin();
                coin.coinNum = coinNum;
                coin.coinType = type;
                match.Award.Add(coin);
            }
        }
        match.applyMoney.Clear();
        for (byte type = 0; type < 7; type++)
        {
            coinNum = Msg.ReadInt32();
            if (coinNum > 0)
            {
                coin = new MatchCoin();
                coin.coinNum = coinNum;
                coin.coinType = type;
                match.applyMoney.Add(coin);
            }
        }
        match.extraFirstAward.Clear();
        for (byte type = 0; type < 7; type++)
        {
            coinNum = Msg.ReadInt32();
            if (coinNum > 0)
            {
                coin = new MatchCoin();
                coin.coinNum = coinNum;
                coin.coinType = type;
                match.extraFirstAward.Add(coin);
            }
        }
        match.awardGiving.Clear();
        // Exactly four distribution bytes follow the three coin tables.
        for (byte i = 0; i < 4; i++)
        {
            match.awardGiving.Add(Msg.ReadByte());
        }
        match.peopleWinNum = Msg.ReadInt32();
        match.FirstNick = Msg.ReadUTf8String(32);
        match.OnUpdateChange();
        return 0;
    }

    /// <summary>
    /// 比赛排行2 22
    /// </summary>
    private int DecodeMsg_2_22(MessageData Msg)
    {
        // A reply for an unknown match is logged and dropped.
        byte matchType = Msg.ReadByte();
        int bsIndex = Msg.ReadInt32();
        int bskValue;
        GameMatchInfo match = GameMatchs.GetGameMatchByTypeAndID(matchType, bsIndex);
        if (match == null)
        {
            Debug.LogError(" not find match : matchtype=" + matchType + "  bsIndex=" + bsIndex);
            return 0;
        }
        match.MatchAllNum = Msg.ReadInt32();
        match.myRanking = Msg.ReadInt32();
        match.myJiFen = Msg.ReadInt32();
        int rankNum = Msg.ReadInt32();
        match.matchRanking.Clear();
        MatchRanking ranking;
        // The ranking index is the position in the reply, starting at 0.
        for (int i = 0; i < rankNum; i++)
        {
            ranking = new MatchRanking();
            ranking.index = i;
            ranking.Nick = Msg.ReadUTf8String(32);
            ranking.uid = Msg.ReadInt32();
            ranking.JiFen = Msg.ReadInt32();
            match.matchRanking.Add(ranking);
        }
        match.myJiFenJiaChen = Msg.ReadInt16();
        match.MyBskCount = Msg.ReadByte();
        // A second count gives per-rank values that are matched by position. Values beyond the
        // rankings just read are consumed and dropped.
        rankNum = Msg.ReadInt16();
        for (int i = 0; i < rankNum; i++)
        {
            bskValue = Msg.ReadInt16();
            if (i < match.matchRanking.Count)
            {
                match.matchRanking[i].BskValue = bskValue;
            }
        }
        match.OnUpdateChange();
        return 0;
    }

    /// <summary>
    /// 报名结果2 23
    /// </summary>
    private int DecodeMsg_2_23(MessageData Msg)
    {
        string desc = string.Empty;
        // Result and opt are always present. Only result 1 carries the match identity, and any
        // other result carries a text.
        byte ret = Msg.ReadByte();
        byte opt = 0;
        byte matchType = 0;
        int bsIndex = 0;
        opt = Msg.ReadByte();
        if (ret == 1)
        {
            matchType = Msg.ReadByte();
            bsIndex = Msg.ReadInt32();
            Msg.ReadInt32();
            Msg.ReadInt32();
            GameMatchInfo match = GameMatchs.GetGameMatchByTypeAndID(matchType, bsIndex);
            if (match != null)
            {
                // Opt 1 marks the match as joined; any other opt marks it as left.
                if (opt == 1)
                {
                    match.PlayerState = 1;
                }
                else
                {
                    match.PlayerState = 0;
                }
                match.OnUpdateChange();
            }
            if (event_DecodeMsg_2_23 != null)
            {
                // Subscribers get the match, which may be null if it is not known locally, plus
                // the opt and an empty text.
                event_DecodeMsg_2_23(match, opt, string.Empty);
            }
        }
        else
        {
            desc = Msg.ReadString(Encoding.UTF8);
            if (event_DecodeMsg_2_23 != null)
            {
                event_DecodeMsg_2_23(null, opt, desc);
            }
        }
        return 0;
    }

    /// <summary>
    /// 已报名的比赛2 24
    /// </summary>
    private int DecodeMsg_2_24(MessageData Msg)
    {
        // The first byte is skipped. Each entry marks a known match as joined; unknown ones are
        // skipped.
        Msg.ReadByte();
        byte num = Msg.ReadByte();
        for (int i = 0; i < num; i++)
        {
            byte matchType = Msg.ReadByte();
            int bsIndex = Msg.ReadInt32();
            Msg.ReadInt32();
            Msg.ReadByte();
            GameMatchInfo match = GameMatchs.GetGameMatchByTypeAndID(matchType, bsIndex);
            if (match != null)
            {
                match.PlayerState = 1;
            }
        }
        return 0;
    }

    private int DecodeMsg_2_25(MessageData Msg)
    {
        // All fields, including a trailing text, are read so the whole message is consumed. Opt 1
        // with result 1 or 2 then enters the match's room as a match entry.
        byte opt = Msg.ReadByte();
        byte ret = Msg.ReadByte();
        int roomIndex = Msg.ReadInt32();
        byte matchType = Msg.ReadByte();
        int bsIndex = Msg.ReadInt32();
        Msg.ReadInt32();
        Msg.ReadInt32();
        Msg.ReadString(Encoding.UTF8);
        if (opt == 1)
        {
            if (ret == 1)
            {
                SendMsg_2_11((byte)1, roomIndex, 0, (byte)1, matchType, bsIndex);
            }
            else if (ret == 2)
            {
                SendMsg_2_11((byte)1, roomIndex, 0, (byte)1, matchType, bsIndex);
            }
        }
        return 0;
    }

    /// <summary>
    /// 比赛状态2 26
    /// </summary>
    private int DecodeMsg_2_26(MessageData Msg)
    {
        // One int is skipped before the match type, index and state, which are all 4-byte ints
        // here.
        Msg.ReadInt32();
        int matchType = Msg.ReadInt32();
        int bsIndex = Msg.ReadInt32();
        int state = Msg.ReadInt32();
        GameMatchInfo match = GameMatchs.GetGameMatchByTypeAndID((byte)matchType, bsIndex);
        // State 3 for a joined match asks for fresh match details.
        if (match != null && state == 3 && match.PlayerState == 1)
        {
            SendMsg_2_21(match.match_type, match.bsIndex, match.matchId);
        }
        // State 6 for a joined match sets its player state to 100. State 6 is not stored as
        // matchState, so the previous state stays visible.
        if (match != null && match.PlayerState == 1 && state == 6)
        {
            match.PlayerState = 100;
        }
        if (match != null && state != 6)
        {
            match.matchState = state;
        }
        // States 3 and 4 also refresh the player's own data.
        if (state == 3 || state == 4)
        {
            SendMsg_3_5(1);
        }
        if (event_MatchState != null)
        {
            event_MatchState(matchType, bsIndex, state);
        }
        // State 5 removes the match, after subscribers have seen that state.
        if (state == 5)
        {
            GameMatchs.RemoveMatch((byte)matchType, bsIndex);
        }
        return 0;
    }

    /// <summary>
    /// 破产补助2 30
    /// </summary>
    private int DecodeMsg_2_30(MessageData Msg)
    {
        // A trailing byte is read and dropped. For opt 1, result 0 refreshes the player data and
        // result 2 shows the ad for the relief coins.
        byte opt = Msg.ReadByte();
        byte ret = Msg.ReadByte();
        long coin = Msg.ReadInt64();
        Msg.ReadByte();
        if (event_DecodeMsg_2_30 != null)
        {
            event_DecodeMsg_2_30(opt, ret, coin);
        }
        if (opt == 1 && ret == 0)
        {
            SendMsg_3_5(1);
        }
        else if (opt == 1 && ret == 2)
        {
            AdManager.Self.ShowDibaoCoin();
        }
        return 0;
    }

    private int DecodeMsg_2_31(MessageData Msg)
    {
        // Passes opt, result and two 64-bit values to subscribers unchanged.
        byte opt = Msg.ReadByte();
        byte ret = Msg.ReadByte();
        long value1 = Msg.ReadInt64();
        long value2 = Msg.ReadInt64();
        if (event_DecodeMsg_2_31 != null)
        {
            event_DecodeMsg_2_31(opt, ret, value1, value2);
        }
        return 0;
    }

    private int DecodeMsg_2_32(MessageData Msg)
    {
        // The phone number arrives as an unsigned 64-bit number and is stored as its decimal
        // string.
        MyGameInfo.PhoneNum = Msg.ReadUInt64().ToString();
        MyGameInfo.flgBindIdentity = Msg.ReadByte() == 1;
        return 0;
    }

    private int DecodeMsg_2_33(MessageData Msg)
    {
        // Only a successful type-1 reply stores the relief amount; the second 64-bit value is
        // dropped.
        byte ret = Msg.ReadByte();
        if (ret == 1)
        {
            byte type = Msg.ReadByte();
            long money = Msg.ReadInt64();
            Msg.ReadInt64();
            if (type == 1)
            {
                GameInfo.DiBaoMoney = money;
            }
        }
        return 0;
    }

    /// <summary>
    /// 领取任务奖励结果2 50
    /// </summary>
    private int DecodeMsg_2_50(MessageData Msg)
    {
        // A failed result raises no event and sends nothing.
        byte type = Msg.ReadByte();
        byte ret = Msg.ReadByte();
        List<MatchCoin> coins = new List<MatchCoin>();
        if (ret == 1)
        {
            MatchCoin coin;
            // Exactly 7 amounts, one per coin type 0 to 6, zero amounts included.
            for (byte i = 0; i < 7; i++)
            {
                coin = new MatchCoin();
                coin.coinType = i;
                coin.coinNum = Msg.ReadInt32();
                coins.Add(coin);
            }
            if (event_DecodeMsg_2_50 != null)
            {
                event_DecodeMsg_2_50(type, coins);
            }
            // Reward types above 2 refresh the achievements and the player data. Type 1 refreshes
            // the player data. Type 2 also resets the round counter used by OnGameSuanFen.
            if (type > 2)
            {
                SendMsg_2_60(1, 0, 0);
                SendMsg_3_5(1);
            }
            if (type == 1)
            {
                SendMsg_3_5(1);
            }
            if (type == 2)
            {
                PlayGameNum = 0;
                SendMsg_3_5(1);
            }
        }
        return 0;
    }

    /// <summary>
    /// 成就2 60
    /// </summary>
    private int DecodeMsg_2_60(MessageData Msg)
    {
        // An int and a byte after opt are skipped. Only opt 1 replaces the achievement list.
        byte opt = Msg.ReadByte();
        Msg.ReadInt32();
        Msg.ReadByte();
        if (opt == 1)
        {
            Desk.Players[0].achieve.Clear();
            achieve item;
            for (byte i = 0; i < 8; i++)
            {
                item = new achieve();
                // Exactly 8 values, stored with ids 3 to 10 in the order received.
                item.id = (byte)(i + 3);
                item.val = Msg.ReadInt32();
                Desk.Players[0].achieve.Add(item);
            }
            if (event_DecodeMsg_2_60 != null)
            {
                event_DecodeMsg_2_60(Desk.Players[0].achieve);
            }
        }
        return 0;
    }

    /// <summary>
    /// 物品列表2 72
    /// </summary>
    private int DecodeMsg_2_72(MessageData Msg)
    {
        // Opt 1 replaces both lists of the local player. Entries with a count of 0 or less, or
        // with an item id unknown to SrcItemList, are left out.
        int opt = Msg.ReadByte();
        int myItemNum = 0;
        int recItemNum = 0;
        if (opt == 1)
        {
            Player player = Desk.Players[0];
            player.Bag.MyItem.Clear();
            player.Bag.RecItem.Clear();
            myItemNum = Msg.ReadInt16();
            ItemSrc item;
            for (int i = 0; i < myItemNum; i++)
            {
                int itemId = Msg.ReadInt32();
                int num = Msg.ReadInt32();
                if (num > 0)
                {
                    item = GameConfig.SrcItemList.CloneItem(itemId, num);
                    if (item != null)
                    {
                        player.Bag.MyItem.Add(item);
                    }
                }
            }
            recItemNum = Msg.ReadInt16();
            for (int i = 0; i < recItemNum; i++)
            {
                int itemId = Msg.ReadInt32();
                int num = Msg.ReadInt32();
                if (num > 0)
                {
                    item = GameConfig.SrcItemList.CloneItem(itemId, num);
                    if (item != null)
                    {
                        player.Bag.RecItem.Add(item);
                    }
                }
            }
            // The vehicle is asked for only after the item list has arrived.
            SendMsg_2_73(1);
        }
        return 0;
    }

    /// <summary>
    /// 座驾2 73
    /// </summary>
    private int DecodeMsg_2_73(MessageData Msg)
    {
        // All four fields are always read; the vehicle is stored only for opt 1 with result 1.
        int opt = Msg.ReadByte();
        int ret = Msg.ReadByte();
        int motoringId = Msg.ReadInt16();
        int motoringTime = Msg.ReadInt32();
        if (opt == 1 && ret == 1)
        {
            Desk.Players[0].MotoringID = motoringId;
            Desk.Players[0].MotoringTime = motoringTime;
        }
        return 0;
    }

    /// <summary>
    /// 使用道具结果2 74
    /// </summary>
    private int DecodeMsg_2_74(MessageData Msg)
    {
        // Result 2 carries chat text: the rest of the message after the 14 fixed bytes
        // (1+4+4+1+4).
        int ret = Msg.ReadByte();
        int itemId = Msg.ReadInt32();
        int num = Msg.ReadInt32();
        int useType = Msg.ReadByte();
        int useTarget = Msg.ReadInt32();
        string chatMsg = string.Empty;
        if (ret == 2)
        {
            chatMsg = Msg.ReadUTf8String(Msg.MessageSize - 14);
            if (event_DecodeMsg_2_74 != null)
            {
                event_DecodeMsg_2_74(ret, itemId, num, useType, useTarget, chatMsg);
            }
        }
        if (ret == 1)
        {
            Player player = Desk.Players[0];
            // Result 1 takes the used items out of the local bag before subscribers are told.
            // Other results apart from 2 raise nothing.
            player.Bag.AddItem(itemId, -num);
            if (event_DecodeMsg_2_74 != null)
            {
                event_DecodeMsg_2_74(ret, itemId, num, useType, useTarget, chatMsg);
            }
        }
        return 0;
    }

    private int DecodeMsg_2_75(MessageData Msg)
    {
        // All fields are passed on unchanged. The text length comes from the message itself.
        int value1 = Msg.ReadInt32();
        int value2 = Msg.ReadInt32();
        int value3 = Msg.ReadInt32();
        int value4 = Msg.ReadInt32();
        int value5 = Msg.ReadInt32();
        int flag = Msg.ReadByte();
        int value6 = Msg.ReadInt32();
        int msgLen = Msg.ReadInt32();
        string msg = Msg.ReadUTf8String(msgLen);
        if (event_DecodeMsg_2_75 != null)
        {
            event_DecodeMsg_2_75(value1, value2, value3, value4, value5, flag, value6, msgLen, msg);
        }
        return 0;
    }

    /// <summary>
    /// 购买物品结果2 76
    /// </summary>
    private int DecodeMsg_2_76(MessageData Msg)
    {
        // Result 1 carries what was received; result 2 carries a text made of the bytes after the
        // 10 fixed ones (1+4+4+1).
        int ret = Msg.ReadByte();
        int itemId = Msg.ReadInt32();
        int num = Msg.ReadInt32();
        int coinType = Msg.ReadByte();
        int getItemId = 0;
        long getNum = 0;
        string desc = string.Empty;
        if (ret == 1)
        {
            getItemId = Msg.ReadInt32();
            getNum = Msg.ReadInt64();
            Player player = Desk.Players[0];
            ShopItem shopItem = ShopConfig.GetShopItemByCointype(GameConfig.ShopList, coinType, itemId);
            if (shopItem != null)
            {
                // The price is worked out locally from the shop configuration: unit price times
                // count. Example: price 200 and count 3 take 600 from that coin type.
                player.UpdatePlayerCoin(coinType, -(shopItem.CoinVal * num), 1);
                // Received ids from 10000 up stand for coins: 10002 adds getNum to coin type 2.
                // Lower ids go into the bag. If the shop item is not found, nothing is changed
                // locally.
                if (getItemId >= 10000)
                {
                    player.UpdatePlayerCoin(getItemId - 10000, getNum, 1);
                }
                else
                {
                    player.Bag.AddItem(getItemId, (int)getNum);
                }
            }
        }
        else if (ret == 2)
        {
            desc = Msg.ReadUTf8String(Msg.MessageSize - 10);
        }
        if (event_DecodeMsg_2_76 != null)
        {
            event_DecodeMsg_2_76(ret, itemId, num, coinType, getItemId, getNum, desc);
        }
        return 0;
    }

    /// <summary>
    /// 商城信息2 77
    /// </summary>
    private int DecodeMsg_2_77(MessageData Msg)
    {
        // All fields are passed on unchanged. The text length comes from the message itself.
        int ret = Msg.ReadByte();
        int coinType = Msg.ReadByte();
        int coinVal = Msg.ReadInt32();
        int type = Msg.ReadByte();
        long value = Msg.ReadInt64();
        int msgLen = Msg.ReadInt32();
        string msg = Msg.ReadUTf8String(msgLen);
        if (event_DecodeMsg_2_77 != null)
        {
            event_DecodeMsg_2_77(ret, coinType, coinVal, type, value, msgLen, msg);
        }
        return 0;
    }

    /// <summary>
    /// 任务状态2 80
    /// </summary>
    private int DecodeMsg_2_80(MessageData Msg)
    {
        int opt = Msg.ReadByte();
        int ret = 0;
        int taskNum = 0;
        int taskId = 0;
        int taskState = 0;
        PlayerTask task = Desk.Players[0].Task;
        if (opt == 1)
        {
            // Only opt 1 with result 1 changes task states, each given as a 16-bit id and a state
            // byte. Subscribers are told for every opt 1 reply.
            ret = Msg.ReadByte();
            if (ret == 1)
            {
                taskNum = Msg.ReadByte();
                for (int i = 0; i < taskNum; i++)
                {
                    taskId = Msg.ReadInt16();
                    taskState = Msg.ReadByte();
                    task.SetTaskState(taskId, taskState);
                }
            }
            if (event_DecodeMsg_2_80 != null)
            {
                event_DecodeMsg_2_80();
            }
        }
        return 0;
    }

    /// <summary>
    /// 断线重连信息2 99
    /// </summary>
    private int DecodeMsg_2_99(MessageData Msg)
    {
        // Stores where the player was when the connection dropped: the room and match context, the
        // seat and desk, and the desk password. Subscribers of event_DecodeMsg_2_99 can then
        // restore the screen.
        Room.currRoomInfo.roomIndex = Msg.ReadInt32();
        Room.currRoomInfo.matchType = Msg.ReadByte();
        Room.currRoomInfo.bsIndex = Msg.ReadInt32();
        Room.currRoomInfo.matchId = Msg.ReadInt32();
        Room.currRoomInfo.coinType = Msg.ReadByte();
        Room.currRoomInfo.diJin = Msg.ReadInt32();
        Room.currRoomInfo.IsInMatch = Msg.ReadByte();
        Desk.Players[0].Siteid = Msg.ReadByte();
        Desk.Players[0].Deskid = Msg.ReadInt32();
        Desk.DeskPwd = Msg.ReadInt32();
        if (event_DecodeMsg_2_99 != null)
        {
            event_DecodeMsg_2_99();
        }
        return 0;
    }

    /// <summary>
    /// 聊天信息3 10
    /// </summary>
    private int DecodeMsg_3_10(MessageData Msg)
    {
        // Parsed by fixed offsets, not with the sequential reader: type1 0, type2 1, range 2
        // (skipped), form id 3, two arguments at 7 and 11, two skipped ints. The text starts at
        // 23.
        int pos = 0;
        byte siteId = 0;
        int playerIndex = 0;
        string chatMsg;
        int type1 = Msg.MessageValue[pos];
        pos++;
        int type2 = Msg.MessageValue[pos];
        pos++;
        pos++;
        int frmID = BitConverter.ToInt32(Msg.MessageValue, pos);
        pos += 4;
        int chatArg1 = BitConverter.ToInt32(Msg.MessageValue, pos);
        pos += 4;
        int chatArg2 = BitConverter.ToInt32(Msg.MessageValue, pos);
        pos += 4;
        BitConverter.ToInt32(Msg.MessageValue, pos);
        pos += 4;
        BitConverter.ToInt32(Msg.MessageValue, pos);
        pos += 4;
        // Type 3 carries the sender's site byte, which is mapped to a player index. Other types
        // keep index 0 and start the text one byte earlier.
        if (type1 == 3)
        {
            siteId = Msg.MessageValue[pos];
            pos++;
            playerIndex = Desk.GetPlayerIndexBySiteId(siteId);
        }
        // The text runs to the end of the message, so any zero terminator the sender put inside
        // the counted size stays in the string.
        chatMsg = Encoding.UTF8.GetString(Msg.MessageValue, pos, Msg.MessageSize - pos);
        if (event_Chat != null)
        {
            event_Chat(type1, type2, playerIndex, frmID, chatMsg);
        }
        if (event_MoreChat != null)
        {
            // The richer event gets the second argument before the first.
            event_MoreChat(type1, type2, playerIndex, frmID, chatArg2, chatArg1, chatMsg);
        }
        return 0;
    }

    private int DecodeMsg_3_11(MessageData Msg)
    {
        // Only result 1 is decoded and raised; other results are dropped.
        int ret = Msg.ReadByte();
        if (ret == 1)
        {
            int uid = Msg.ReadInt32();
            int site = Msg.ReadByte();
            byte isauto = Msg.ReadByte();
            string nick = Msg.ReadUTf8String(32);
            int fileLen = Msg.ReadInt16();
            string filename = Msg.ReadUTf8String(fileLen);
            if (event_DecodeMsg_3_11 != null)
            {
                event_DecodeMsg_3_11(ret, uid, site, isauto, nick, filename);
            }
        }
        return 0;
    }

    /// <summary>
    /// 玩家数据3 5
    /// </summary>
    private int DecodeMsg_3_5(MessageData Msg)
    {
        Player player = null;
        int type = Msg.ReadInt32();
        int coinType = Msg.ReadByte();
        int opt = Msg.ReadByte();
        long coinVal = Msg.ReadInt64();
        // The amount's sign follows opt: opt 2 makes it negative and opt 1 positive. Example: 500
        // with opt 2 becomes -500, and -500 with opt 1 becomes 500.
        if ((coinVal > 0 && opt == 2) || (coinVal < 0 && opt == 1))
        {
            coinVal = -coinVal;
        }
        byte siteId = Msg.ReadByte();
        Msg.ReadInt32();
        Msg.ReadInt32();
        int uid = Msg.ReadInt32();
        int siteIndex = Desk.GetSiteIndexBySiteId(siteId);
        // Matches the local player by uid first. Otherwise it accepts only site index 1 or 2 whose
        // player has the same uid; any other sender is logged and dropped.
        if (uid == Desk.Players[0].Uid)
        {
            player = Desk.Players[0];
        }
        else if (siteIndex != 0 && siteIndex < 3 && Desk.Players[siteIndex].Uid == uid)
        {
            player = Desk.Players[siteIndex];
        }
        if (player == null)
        {
            Debug.LogError(" not find uid=" + uid + " player uid=" + Desk.Players[0].Uid + "  sIndex=" + siteIndex + " siteid=" + siteId);
            return 0;
        }
        player.chatLevel = Msg.ReadInt32();
        player.playerType = Msg.ReadInt32();
        player.DiBao = Msg.ReadInt64();
        Msg.ReadByte();
        Msg.ReadInt32();
        player.GameWinNum = Msg.ReadInt32();
        player.GameLoseNum = Msg.ReadInt32();
        player.WinNun = Msg.ReadInt64();
        player.LoseNum = Msg.ReadInt64();
        player.m_Coin0 = Msg.ReadInt64();
        player.m_Coin1 = Msg.ReadInt64();
        player.m_Coin2 = Msg.ReadInt64();
        player.m_Coin3 = Msg.ReadInt64();
        player.m_Coin4 = Msg.ReadInt64();
        player.m_Coin5 = Msg.ReadInt64();
        player.m_Coin6 = Msg.ReadInt64();
        player.Title = Msg.ReadInt32();
        Msg.ReadInt64();
        Msg.ReadByte();
        // Type 3 means a finished top-up: a chat tip shows the success text, and subscribers of
        // event_InputMoney get the signed amount.
        if (type == 3)
        {
            if (event_Chat != null)
            {
                event_Chat(1, 1, 0, 3, ConstString.Constring.strCongzhiOK);
            }
            if (event_InputMoney != null)
            {
                event_InputMoney(coinType, coinVal);
            }
        }
        return 0;
    }

    /// <summary>
    /// 其他玩家数据3 7
    /// </summary>
    private int DecodeMsg_3_7(MessageData Msg)
    {
        Player player = null;
        int ret = Msg.ReadByte();
        if (ret == 1)
        {
            // A byte is skipped before the site id, and two ints before the uid.
            Msg.ReadByte();
            byte siteId = Msg.ReadByte();
            Msg.ReadInt32();
            Msg.ReadInt32();
            int uid = Msg.ReadInt32();
            int siteIndex = Desk.GetSiteIndexBySiteId(siteId);
            if (uid == Desk.Players[0].Uid)
            {
                player = Desk.Players[0];
            }
            else
            {
                // Unlike DecodeMsg_3_5, any seat whose uid matches is accepted, whatever its site.
                for (int i = 0; i < Desk.Players.Length; i++)
                {
                    if (Desk.Players[i].m_Uid == uid)
                    {
                        player = Desk.Players[i];
                        break;
                    }
                }
            }
            if (player == null)
            {
                Debug.LogError(" not find uid=" + uid + " player uid=" + Desk.Players[0].Uid + "  sIndex=" + siteIndex + " siteid=" + siteId);
                return 0;
            }
            player.chatLevel = Msg.ReadInt32();
            player.playerType = Msg.ReadInt32();
            player.DiBao = Msg.ReadInt64();
            Msg.ReadByte();
            Msg.ReadInt32();
            player.GameWinNum = Msg.ReadInt32();
            player.GameLoseNum = Msg.ReadInt32();
            player.WinNun = Msg.ReadInt64();
            player.LoseNum = Msg.ReadInt64();
            player.m_Coin0 = Msg.ReadInt64();
            player.m_Coin1 = Msg.ReadInt64();
            player.m_Coin2 = Msg.ReadInt64();
            player.m_Coin3 = Msg.ReadInt64();
            player.m_Coin4 = Msg.ReadInt64();
            player.m_Coin5 = Msg.ReadInt64();
            player.m_Coin6 = Msg.ReadInt64();
            player.Title = Msg.ReadInt32();
            Msg.ReadInt64();
            Msg.ReadByte();
            player.TouX = Msg.ReadInt32();
            player.Usex = Msg.ReadByte();
            int newHeadIndex = Msg.ReadInt16();
            if (newHeadIndex > 0)
            {
                player.Newhead = player.m_Uid + "_" + newHeadIndex;
            }
            else
            {
                player.Newhead = string.Empty;
            }
            long oldVipLevel = player.VipLevel;
            player.VipLevel = Msg.ReadInt32();
            // A player who moves from a level with no VIP configuration to one with a
            // configuration gets one VIP prize, unless a prize is already pending.
            if (player.VipPrizeCount <= 0 && GameConfig.VipConfig.GetVip(oldVipLevel) == null && GameConfig.VipConfig.GetVip(player.VipLevel) != null)
            {
                player.VipPrizeCount = 1;
            }
            player.KingHuKG = Msg.ReadInt32();
            string autograph = Msg.ReadUTf8String(120);
            // The 120-byte signature is cut at its first zero byte and stored for other players
            // only. The local player's signature comes from the login reply.
            if (player.PlayerIndex != 0)
            {
                int end = autograph.IndexOf('\0', 0);
                if (end >= 0)
                {
                    player.Autograph = autograph.Substring(0, end);
                }
                else
                {
                    player.Autograph = autograph;
                }
            }
            int myItemNum = 0;
            int recItemNum = 0;
            // Replaces the player's bag with the lists in the reply, using the same filtering as
            // DecodeMsg_2_72.
            player.Bag.MyItem.Clear();
            player.Bag.RecItem.Clear();
            myItemNum = Msg.ReadInt16();
            ItemSrc item;
            for (int i = 0; i < myItemNum; i++)
            {
                int itemId = Msg.ReadInt32();
                int num = Msg.ReadInt32();
                if (num > 0)
                {
                    item = GameConfig.SrcItemList.CloneItem(itemId, num);
                    if (item != null)
                    {
                        player.Bag.MyItem.Add(item);
                    }
                }
            }
            recItemNum = Msg.ReadInt16();
            for (int i = 0; i < recItemNum; i++)
            {
                int itemId = Msg.ReadInt32();
                int num = Msg.ReadInt32();
                if (num > 0)
                {
                    item = GameConfig.SrcItemList.CloneItem(itemId, num);
                    if (item != null)
                    {
                        player.Bag.RecItem.Add(item);
                    }
                }
            }
            if (event_DecodeMsg_3_7 != null)
            {
                event_DecodeMsg_3_7(ret, player);
            }
            // The chosen player's uid always equals uid here, so OnDeskPlayerChangeInfo follows
            // whenever the player was found.
            if (player.Uid == uid)
            {
                OnDeskPlayerChangeInfo(player, 1);
            }
        }
        return 0;
    }

    private int DecodeMsg_3_8(MessageData Msg)
    {
        // Type and two values are passed on unchanged.
        int type = Msg.ReadByte();
        int value1 = Msg.ReadInt32();
        int value2 = Msg.ReadInt32();
        if (event_DecodeMsg_3_8 != null)
        {
            event_DecodeMsg_3_8(type, value1, value2);
        }
        return 0;
    }

    private int DecodeMsg_3_6(MessageData Msg)
    {
        // The whole message is read and dropped, and no event is raised.
        int uid = Msg.ReadInt32();
        byte opt = Msg.ReadByte();
        Msg.ReadByte();
        Msg.ReadInt64();
        Msg.ReadInt64();
        return 0;
    }

    /// <summary>
    /// 坐桌结果3 1
    /// </summary>
    private int DecodeMsg_3_1(MessageData Msg)
    {
        byte siteId = 0;
        int deskId = 0;
        int deskPwd = 0;
        int baseRate = 0;
        byte opt = 0;
        byte ret = Msg.ReadByte();
        string desc = string.Empty;
        // Result 1 carries opt, site, desk, password and base rate; any other result carries a
        // text and raises desk change 100.
        if (ret == 1)
        {
            opt = Msg.ReadByte();
            siteId = Msg.ReadByte();
            deskId = Msg.ReadInt32();
            deskPwd = Msg.ReadInt32();
            baseRate = Msg.ReadInt32();
            // Sitting-down opts (1, 3, 4, 6) set the seat and desk. A desk id above zero makes the
            // player a watcher, and a password above zero makes the desk private (type 1).
            if (opt == 1 || opt == 3 || opt == 4 || opt == 6)
            {
                Desk.Players[0].Siteid = siteId;
                Desk.Players[0].Deskid = deskId;
                Desk.Deskid = deskId;
                Desk.DeskPwd = deskPwd;
                Desk.BaseRate = baseRate;
                if (Desk.Players[0].Deskid > 0)
                {
                    Desk.Players[0].State = PlayerState.Watch;
                }
                if (deskPwd > 0)
                {
                    Desk.DeskType = 1;
                }
                else
                {
                    Desk.DeskType = 0;
                }
                // A reply with site 0 and desk 0 is a seat-less success, reported as change 5. A
                // real seat is change 1 and clears G_SuanFenOverState.
                if (siteId == 0 && deskId == 0)
                {
                    OnDeskChange(5, string.Empty);
                }
                else
                {
                    OnDeskChange(1, string.Empty);
                    SuanFenOverSend3_1 = 0;
                }
            }
            else if (opt == 2 || opt == 7 || opt == 8 || opt == 9)
            {
                // Leaving opts (2, 7, 8, 9) are recorded for G_SuanFenOverState. They clear the
                // seat, desk and password and mark all three seats as empty.
                SuanFenOverSend3_1 = opt;
                Desk.DeskType = 0;
                OnDeskChange(4, string.Empty);
                Desk.Players[0].State = 0;
                Desk.Deskid = 0;
                Desk.Players[0].Siteid = 0;
                Desk.Players[0].Deskid = 0;
                Desk.DeskPwd = 0;
                bool[] deskPlayers = new bool[3];
                for (int i = 0; i < deskPlayers.Length; i++)
                {
                    deskPlayers[i] = false;
                }
                Desk.Update_deskPlayer(deskPlayers);
            }
        }
        else
        {
            desc = Msg.ReadString(Encoding.UTF8);
            OnDeskChange(100, desc);
        }
        return 0;
    }

    /// <summary>
    /// 桌子玩家信息3 3
    /// </summary>
    private int DecodeMsg_3_3(MessageData Msg)
    {
        int pos = 0;
        int len;
        Player[] players = Desk.Players;
        int[] siteIndexs = new int[3];
        bool[] deskPlayers = new bool[3];
        // Fixed header: desk id, base rate, coin rate and owner at 4 bytes each, two skipped
        // bytes, then the player count at offset 18. Records start at offset 19.
        Desk.Deskid = BitConverter.ToInt32(Msg.MessageValue, pos);
        pos += 4;
        Desk.BaseRate = BitConverter.ToInt32(Msg.MessageValue, pos);
        pos += 4;
        Desk.CoinRate = BitConverter.ToInt32(Msg.MessageValue, pos);
        pos += 4;
        Desk.Owner = BitConverter.ToInt32(Msg.MessageValue, pos);
        pos += 4;
        pos++;
        pos++;
        byte playerNum = Msg.MessageValue[pos];
        pos++;
        // With no players the flags keep their default of false, so Update_deskPlayer marks every
        // seat as empty.
        if (playerNum > 0)
        {
            byte siteId;
            for (int i = 0; i < siteIndexs.Length; i++)
            {
                siteIndexs[i] = 255;
                deskPlayers[i] = false;
            }
            for (int i = 0; i < playerNum; i++)
            {
                siteId = Msg.MessageValue[pos];
                // Each record begins with its site id, which is mapped to a seat index. That
                // seat's flag is set, and the record is decoded into that seat's Player.
                siteIndexs[i] = Desk.GetSiteIndexBySiteId(siteId);
                deskPlayers[siteIndexs[i]] = true;
                // Each record is 122 bytes, as returned by Bytes2PlayerInfo. The second record
                // starts at offset 141, the third at 263.
                len = Bytes2PlayerInfo(Msg.MessageValue, pos, players[siteIndexs[i]]);
                pos += len;
            }
        }
        Desk.Update_deskPlayer(deskPlayers);
        return 0;
    }

    private int DecodeMsg_4_1(MessageData Msg)
    {
        return 0;
    }

    //输入信息
    void StartIPhonePayCallBack(string info)
    {
        // The input has the form money_orderid, with an optional third field for the pay type. At
        // least one underscore is needed, since splits[1] is read without a check.
        string[] splits = info.Split('_');
        string money = splits[0];
        string orderid = splits[1];
        // Money "0" shows the girl tips form with the second field as its text.
        if (!money.Equals("0"))
        {
            // An order id of three or more characters leads to a signed payment request.
            if (orderid.Length > 2)
            {
                // The signature is the MD5 of uid, money, order id, game id and a fixed key
                // string, joined in that order. The server must build the same string to verify
                // it.
                string key = GameMath.getMd5Hash(MyGameInfo.uid + money + orderid + GameConfig.GameId + "IAP_SIGN_KEY_PLACEHOLDER");
                string mURL = string.Empty;

                // A missing third field gives pay type "2".
                string payid = (splits.Length <= 2) ? "2" : splits[2];
                // The request URL carries uid, money, order id, game id, signature and pay type as
                // query parameters.
                mURL = "http://pay.example/gameurl/pay/iap.php?uid=" + MyGameInfo.uid +
                       "&money=" + money + "&orderid=" + orderid
                                         + "&gameid=" + GameConfig.GameId + "&key=" + key + 
                       "&ctype=" + payid;
                // The URL is queued with IosPay instead of being requested here.
                IosPay.AddPayInfo(mURL);
            }
            else
            {//错误
                string key = GameSDK.GetInputMoneyKey(MyGameInfo.userid + MyGameInfo.sp.ToString() + money.ToString());
            }
        }
        else
        {
            // Shows the second field as the message of the tips form.
            UIManage.Self.GetFrm<UIFrmGirlTips>().Show(2, orderid, 1);
        }
    }

    System.Collections.IEnumerator inputbackcall(string url)
    {
        // Requests the url up to three times and stops at the first reply with non-empty text.
        // Failed attempts are not reported.
        int trycount = 0;
        while (trycount < 3)
        {
            WWW www = new WWW(url);
            yield return www;
            try
            {
                if (www.text.Length > 0)
                {
                    break;
                }
            }
            catch (Exception ex)
            {
            }
            trycount++;
        }

    }

    public static int chongzhi(int money)
    {
        // Top-up in coin type 2.
        return chongzhi(money, 2);
    }


    public static int chongzhi(int money, int cointype)
    {
        // Returns 1 before login, because the key needs the logged-in account.
        if (MyGameInfo.IsLogin == false)  //验证客户端是否有登陆验证
        {
            return 1;    //未登陆状态下连不到服务器！
        }

        // The key is made by GameSDK from user id, sp and amount joined as strings. Example: user
        // "abc", sp 3 and money 10 give the input "abc310".
        string key = GameSDK.GetInputMoneyKey(MyGameInfo.userid + MyGameInfo.sp.ToString() + money.ToString());
        // The web player passes the top-up to the page's inputmoney2 function and returns 0.
        if (GameSDK.IsWebPlayer())
        {
            Application.ExternalCall("inputmoney2", MyGameInfo.userid, MyGameInfo.sp, money, key, GameConfig.GameId, cointype);
            return 0;
        }
        // On iOS and macOS nothing happens here and the method returns -1.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
        {
        }
        else
        {
            // Other platforms open the configured top-up page in a browser, with user, sp, uid,
            // amount, key, game id and coin type as query parameters. The method then returns -1.
            GameSDK.OpenNewURL(GameConfig.URL_InputMoney + "?userid=" + MyGameInfo.userid + "&sp=" + MyGameInfo.sp + "&uid=" + MyGameInfo.uid + "&money=" + money + "&key=" + key + "&gameid=" + GameConfig.GameId + "&ctype=" + cointype);
        }
        return -1;
    }
}
