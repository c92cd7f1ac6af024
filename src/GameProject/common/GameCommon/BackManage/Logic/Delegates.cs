/*
 * Declares the delegate types for MessageLogic's events, for configuration and web-request
 * callbacks, and for window callbacks. It holds no logic; the meaning of each argument is settled
 * by whoever raises or handles the delegate.
 */
using System.Collections.Generic;
using UnityEngine;

// MessageLogic 的事件
public delegate void Event_OnStart();
public delegate void Event_OnUpdate();
public delegate void Event_Function();
public delegate void Event_BeginLogin();
public delegate void Event_void();
public delegate void Event_DecodeMsg_2_2();
public delegate void Event_DecodeMsg_2_20();
public delegate void Event_DecodeMsg_2_80();
public delegate void Event_GetUserInfo_Finish(int result, string userid, string pwd, string nick, int sp);
/// <summary>
/// UIManage.OnLogin treats any ret other than 1 and 2 as a refusal and shows desc when it is not
/// empty.
/// </summary>
public delegate void Event_Login(int ret, Player p, string desc);
/// <summary>
/// For UIManage, ret 1 is success; any other value sends the player back to login with a tip.
/// </summary>
public delegate void Event_LoginGame(int ret, Player p);
public delegate void Event_ConnectResult(bool connected, int socketType);    // socketType 1 登陆服 2 游戏服
public delegate void Event_Socket_Close(int type);                           // 1 登陆游戏服前 2 之后
public delegate void Event_MessageArrivaled(MessageData msg);
public delegate void Event_Player_Change(Player p, int type);                // 1 资料 20 入座 21 离开
public delegate void Event_PlayerChange(Player p, int type, long oldValue, long newValue, string nick);
/// <summary>
/// UIManage acts only on type 1, which switches it to the table.
/// </summary>
public delegate void Event_Desk(int type, string desc);
public delegate void Event_Chat(int type1, int type2, int playerIndex, int frmId, string msg);
public delegate void Event_MoreChat(int type1, int type2, int playerIndex, int frmId, int uid, int headId, string msg);
public delegate void Event_InputMoney(int coinType, long coinVal);
public delegate void Event_DecodeMsg_2_10(List<RoomType> rooms);
/// <summary>
/// UIManage passes 1 as SendMsg_2_11's first argument to enter a room and 2 to leave. It returns to
/// the lobby when this event carries ret 1 and opt 2 while the table is shown.
/// </summary>
public delegate void Event_DecodeMsg_2_11(int ret, int opt, CurrRoomInfo roomInfo, string desc);
public delegate void Event_DecodeMsg_2_13(int ret, string desc, int roomIndex, int deskId, int pwd, int dijin, int opt, string hostName);
public delegate void Event_DecodeMsg_2_23(GameMatchInfo match, int opt, string desc);
public delegate void Event_DecodeMsg_2_30(int opt, int ret, long coin);
public delegate void Event_DecodeMsg_2_31(int opt, int ret, long v1, long v2);
public delegate void Event_DecodeMsg_2_50(int type, List<MatchCoin> coins);
public delegate void Event_DecodeMsg_2_60(List<achieve> list);
public delegate void Event_DecodeMsg_2_74(int ret, int itemId, int num, int useType, int useTarget, string desc);
public delegate void Event_DecodeMsg_2_75(int v1, int v2, int v3, int v4, int v5, int flag, int v6, int msgLen, string msg);
public delegate void Event_DecodeMsg_2_76(int ret, int itemId, int num, int coinType, int getItemId, long getNum, string desc);
public delegate void Event_DecodeMsg_2_77(int ret, int coinType, int coinVal, int revCoinType, long revCoinVal, int len, string desc);
public delegate void Event_DecodeMsg_3_7(int ret, Player player);
public delegate void Event_DecodeMsg_3_8(int type, int v1, int v2);
public delegate void Event_DecodeMsg_3_11(int ret, int uid, int site, byte isAuto, string nick, string fileName);
public delegate void Event_MatchInfo(GameMatchInfo match);
public delegate void Event_MatchState(int matchType, int bsIndex, int state);
public delegate void Event_Score(bool show);
public delegate void Event_SetSound(int type, bool on, float value);
public delegate void Event_ChangeDeskColor(byte type, int index);
public delegate void Event_Prize(int type, int count);
public delegate void Event_GameState(int state);                             // 1 开始 2 算分 3 结束 4 算分结束
public delegate void Event_Arg(int type, object arg);
/// <summary>
/// UIManage opens the exit prompt when Escape arrives in the lobby.
/// </summary>
public delegate void Event_KeyCode(KeyCode key);
public delegate void Event_WWW_LoadFinish(int ret, object arg, WWW www);
public delegate void BeginRecord_CallBack(int result);                       // 0 无设备 1 无权限 10 成功

// 配置、网页请求
public delegate void CheckConfigFinshCallBack(int ret, object arg);
/// <summary>
/// UITicketExchangeContact treats status 0 as success; otherwise it shows msg as a tip.
/// </summary>
public delegate void ApiWWWCallback(int status, string msg, object arg, string text);
public delegate void AwardCallBack(int ret);
public delegate void LoadImgFinish(GameAwards award);
public delegate void DownLoadCallBack(WWW www);
public delegate void AdManagerGetConfEvent();
public delegate void MyFriendOper(int oper, int ret, string msg, int count);
public delegate void MyGiftOper(int oper, int ret, string msg, int val);
public delegate void MyChatOper(string text, int oper, string fuid, string sms);
public delegate void MyGetGiftOper(int oper, int ret, string msg, List<giftrec> list);
public delegate void MyGameOper(int type, int ret, string msg);
public delegate void BuyItemCallback(int ret, string msg, int tid, int tcount, int coinType, int extra);
public delegate void EventDownSrcItemIco(ItemSrc item);
public delegate void EventDownShopItemIco(ShopItem item);
public delegate void DownGameIcoCallBack(gameid g);
public delegate void DownItemIcoCallBack(ShopItem item);
public delegate void EventCaishenCallback(int ret, string msg);

// 窗体
public delegate void UIFrmOperRet(int val);
public delegate void TipsModalYes();
public delegate void TipsModalNo();
