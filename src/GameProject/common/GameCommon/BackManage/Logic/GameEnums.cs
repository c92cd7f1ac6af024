// uiMainOper 用 EnumPlayerState 称呼同一个玩家状态
global using EnumPlayerState = PlayerState;

/// <summary>
/// 玩家在桌子上的状态（Player.State 是 int，服务器在 3_3 里发同样的值）
/// </summary>
public static class PlayerState
{
    public const int None = 0;      // 不在桌子上
    public const int Watch = 1;     // 坐下未准备 / 一局结束
    public const int Library = 2;   // 已准备
    public const int Gameing = 3;   // 游戏中
}

/// <summary>
/// 房间的比赛类型：小于 Gold 的是普通房间，2、3、4 是比赛
/// </summary>
public enum MatchType
{
    Gold = 2,
}

public enum Reg_Type
{
    REG_EMAIL,
    REG_PHONE,
}

/// <summary>
/// 登陆渠道（与 Plugins.LoginSp 比较）
/// </summary>
public static class vp_Channel
{
    public const int t2Wx = Plugins.LOGIN_SP_WX;
}

/// <summary>
/// MessageLogic.m_LoginState 的值：0 空闲 1 连接登陆服 2 登陆服成功 3 游戏服成功 100 失败
/// </summary>
public static class TcpState
{
    public const int State_Login2 = 3;
}

/// <summary>
/// 网页请求类型（OperWWW 的 arr2）
/// </summary>
public enum RequestType : byte
{
    downGameXML = 1,
}

/// <summary>
/// 物品类型 ItemSrc.SrcType：1 普通物品 2 礼物 3 座驾
/// </summary>
public enum ProtType
{
    ST_Car = 3,
}
