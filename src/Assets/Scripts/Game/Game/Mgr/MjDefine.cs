// 牌桌的编号定义. 客户端和替身服务器(stubs/Server)共用这一处, 改了两边一起变.
//
// 牌值(一个byte): 花色*10+点数. 卡五星三人玩, 84张 = 21种 x 4:
//   筒 1-9 = 1..9, 条 1-9 = 11..19, 中发白 = 31,32,33. 0 = 牌背(看不到的牌).
//   mjPrefabs/mjMeshes 的子物体和 Sound/1_{sid}_0_{牌值} 用同样的值.
//
// 一局的顺序: 4_1 三家准备 -> 4_12 底金/倍率(开局动画, 加倍 2_74 道具3) -> 飘 4_9 (三家都选了) ->
//   4_10 每人13张(庄家的第14张用 4_20 摸) -> 4_20 摸牌 / 4_21 操作 ... -> 4_48 胡牌 -> 4_49 亮牌 -> 4_50 算分 -> 4_100.
//   4_20: oper = OPER_NULL 从牌头摸, = 杠的 PaiOper 时杠后从牌尾补; extra = 摸后牌墙剩余张数.
//   4_21 广播的 pai2: 杠时是杠分 gangbei (高4位 付分座位号, 5 = 另两家都付; 低4位 2的幂), 0xFF = 不算分; 其他操作 0.
//   别人打出的牌和补杠的牌(抢杠), 另两家都要回答: 操作或 OPER_GUO.
//   4_9 客户端发 opt: 1 = 不飘, k+1 = 飘k; 服务器广播 piaoCount = opt-1.

/// <summary>牌的操作, 线上一个byte</summary>
public enum PaiOper
{
    OPER_NULL = 0,
    OPER_CHUPAI = 1,
    OPER_CHI_L = 2,
    OPER_CHI_M = 3,
    OPER_CHI_R = 4,
    OPER_PENG = 5,
    OPER_MGANG = 6,     // 明杠(别人打出的)
    OPER_BGANG = 7,     // 补杠(碰后摸到第4张)
    OPER_AGANG = 8,     // 暗杠
    OPER_PIZI = 9,
    OPER_LAIZIG = 10,
    OPER_BUHUA = 11,
    OPER_TING = 12,
    OPER_JIABEI = 13,
    OPER_HU = 14,
    OPER_ZHAHU = 15,
    OPER_HAIDILAO = 16,
    OPER_LIANGDAO = 17,
    OPER_GUO = 18,
    OPER_BUPIAO = 20,   // 不飘, 飘n = OPER_BUPIAO + n
    OPER_PIAO1, OPER_PIAO2, OPER_PIAO3, OPER_PIAO4, OPER_PIAO5, OPER_PIAO6, OPER_PIAO7, OPER_PIAO8, OPER_PIAO9,
}

/// <summary>4_21 杠的类型字节: 明杠按打出者的座位号, 补杠分算分/不算分, 暗杠</summary>
public enum PaiGang
{
    GSZJ = 0, GSXJ = 1, GSCD = 2, GSCR = 3, GSBG = 4, GSBG_FEN = 5, GSAG = 6,
}

/// <summary>DeskData.CurrGameState 一局的阶段</summary>
public enum EnumDeskState
{
    DataInit = 0, Jiabei = 1, Piao = 2, Playing = 3, Over = 4,
}

/// <summary>Desk.DeskType 的值(int): 1 好友(密码)桌, 2 创建的桌</summary>
public static class EnumDeskType
{
    public const int friendRoom = 1;
    public const int roommateRoom = 2;
}

/// <summary>牌的材质名: Resources/mjMaterial/名字</summary>
public enum MjColor { normal, select, unclick }

/// <summary>牌的动画名: Resources/Animations/名字</summary>
public enum MjAni { }

/// <summary>特效预制体名: Resources/mjPrefabs/eff_名字 (EffectHelper 预建 0..18)</summary>
public enum EffectNameIndex
{
    None, Chi, Peng, Gang, Hu, Liang, bupiao, piao1, piao2, piao3, piao4, piao5, piao6, piao7, piao8, piao9, CurrPai,
}

public static class GameString
{
    public static CNString cnString = new CNString();
}
