/*
 * Holds one player's record as public fields filled from server messages. Derived values come from
 * these fields: head image name, VIP tier, voice pack, and a charm level equal to the digit count
 * of m_Coin3 (12345 gives 5, capped at 9). The eight coin fields are reached by type number
 * through GetCoin and SetCoin, and UpdatePlayerCoin raises the static event_PlayerChange after
 * each change. PlayerTask keeps task states and pays prizes into the bag or the coins. MyInfo
 * holds the login account and GameInfo holds the bankruptcy subsidy amount.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// 玩家（Desk.Players[0] 是自己），字段由 MessageLogic 的消息填充
/// </summary>
public class Player
{
    public static event Event_PlayerChange event_PlayerChange;

    public int m_Uid;
    public int Uid { get { return m_Uid; } }
    public string Nick = string.Empty;
    public string Userid = string.Empty;
    public string pwdMd5 = string.Empty;
    public string Autograph = string.Empty;     // 个性签名
    public string Newhead = string.Empty;       // 上传的头像 "uid_index"
    public int Token;
    public int Gameid;
    public int sp;
    public int State;                           // PlayerState
    public int Deskid;
    public int RoomIndex;
    public int TouX;                            // 系统头像编号
    public int chatLevel;
    public int playerType;
    public int GameWinNum;
    public int GameLoseNum;
    public int Ip;
    public int LastLoginIP;
    public int LastLoginTime;
    public int LoginDay;
    public int Title;
    public int KingHuKG;
    public int Kinghucount;
    public int MotoringID;                      // 座驾
    public int MotoringTime;
    public int LoginState;
    public int VipPrizeCount;
    public long VipLevel;                       // VIP 积分，与 Vip.MinVal 比较
    public byte Siteid;
    public byte PlayerIndex;
    public byte Usex;                           // 1 男 2 女
    public byte PlatformType;
    public byte JiabeiNum;
    public byte JinYan;
    public bool IsReConnect;
    public bool Enable;
    public bool IsFull;
    public bool IsBankPwd;
    public long m_Coin0, m_Coin1, m_Coin2, m_Coin3, m_Coin4, m_Coin5, m_Coin6, m_Coin7;
    public long WinNun;
    public long LoseNum;
    public long DiBao;
    public PlayerTask Task = new PlayerTask();
    public PlayerBag Bag = new PlayerBag();
    public List<achieve> achieve = new List<achieve>();

    /// <summary>头像资源名 headImg/{TouX}</summary>
    public string HeadImgName { get { return TouX.ToString(); } }

    /// <summary>当前 VIP 档，不够第一档为 null</summary>
    public Vip VipInfo { get { return GameConfig.VipConfig.GetVip(VipLevel); } }

    /// <summary>魅力等级，按魅力值 m_Coin3 的位数（0..9）</summary>
    public int MeiliLevel { get { return m_Coin3 <= 0 ? 0 : Math.Min(9, (int)Math.Log10(m_Coin3) + 1); } }

    /// <summary>语音包：gameconfig 的 Player_Sound1(男)/Player_Sound2(女) 按头像编号取</summary>
    public int SoundID
    {
        get
        {
            int[,] s = GameConfig.PlayerSoundIndex;
            // Usex 0 or 1 selects row 0 and anything else row 1; the column is TouX modulo the
            // column count, e.g. TouX 7 with 5 columns gives column 2.
            return s[Usex < 2 ? 0 : 1, TouX % s.GetLength(1)];
        }
    }

    public long GetCoin(int type)
    {
        switch (type)
        {
            case 0: return m_Coin0;
            case 1: return m_Coin1;
            case 2: return m_Coin2;
            case 3: return m_Coin3;
            case 4: return m_Coin4;
            case 5: return m_Coin5;
            case 6: return m_Coin6;
            case 7: return m_Coin7;
        }
        // Types outside 0-7 read as 0.
        return 0;
    }

    void SetCoin(int type, long val)
    {
        // Types outside 0-7 are ignored.
        switch (type)
        {
            case 0: m_Coin0 = val; break;
            case 1: m_Coin1 = val; break;
            case 2: m_Coin2 = val; break;
            case 3: m_Coin3 = val; break;
            case 4: m_Coin4 = val; break;
            case 5: m_Coin5 = val; break;
            case 6: m_Coin6 = val; break;
            case 7: m_Coin7 = val; break;
        }
    }

    /// <summary>
    /// 改变货币 flag 1 增加 val，否则设为 val
    /// </summary>
    public void UpdatePlayerCoin(int coinType, long val, int flag)
    {
        long old = GetCoin(coinType);
        // flag 1 adds val, so a negative val lowers the balance; any other flag overwrites the
        // balance.
        SetCoin(coinType, flag == 1 ? old + val : val);
        if (event_PlayerChange != null)
        {
            // Raised after every call with the old and new values, even when the type is unknown
            // and both values are 0.
            event_PlayerChange(this, 1, old, GetCoin(coinType), Nick);
        }
    }

    public achieve GetAchieveByID(int id)
    {
        return achieve.Find(a => a.id == id);
    }

    /// <summary>
    /// 清空为新玩家（保留座位序号）
    /// </summary>
    public void Clear()
    {
        byte index = PlayerIndex;
        Player empty = new Player();
        // Copies every instance field, public and private, from a new Player, so Task, Bag and
        // achieve become that Player's new empty objects; the static event is not touched.
        foreach (FieldInfo f in typeof(Player).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
        {
            f.SetValue(this, f.GetValue(empty));
        }
        // The copy overwrote PlayerIndex too, so the saved seat index is put back.
        PlayerIndex = index;
    }
}

/// <summary>
/// 玩家的任务状态
/// </summary>
public class PTask
{
    public int TaskID;
    public int TaskState;   // 0 未完成 1 完成 2 已领奖
}

public class PlayerTask
{
    public List<PTask> TaskList = new List<PTask>();

    public void SetTaskState(int taskId, int state)
    {
        // Updates the existing entry for the id or adds a new one, so each task id appears once.
        PTask t = TaskList.Find(x => x.TaskID == taskId);
        if (t == null)
        {
            t = new PTask();
            t.TaskID = taskId;
            TaskList.Add(t);
        }
        t.TaskState = state;
    }

    /// <summary>
    /// 发放任务奖励（PrizeType 小于 10000 是物品，否则是货币 PrizeType-10000）
    /// </summary>
    public void GiveTaskPrize(Player p, int taskId)
    {
        Task task = GameConfig.TaskConfig.GetTask(taskId);
        if (task == null)
        {
            // An unknown task id gives nothing.
            return;
        }
        foreach (PrizeItem prize in task.Prize)
        {
            // PrizeType 10006 adds PrizeVal to coin type 6; a PrizeType below 10000 is an item id,
            // and PrizeVal is cast to int for it.
            if (prize.PrizeType < 10000)
            {
                p.Bag.AddItem(prize.PrizeType, (int)prize.PrizeVal);
            }
            else
            {
                p.UpdatePlayerCoin(prize.PrizeType - 10000, prize.PrizeVal, 1);
            }
        }
    }
}

/// <summary>
/// 登陆帐号信息（MessageLogic.MyGameInfo）
/// </summary>
public class MyInfo
{
    public string userid = string.Empty;
    public string pwd = string.Empty;       // 明文或 32 位 md5
    public string nick = string.Empty;
    public string head = string.Empty;
    public string PhoneNum = string.Empty;
    public int sp;
    public int uid;
    public int token;
    public bool IsLogin;
    public bool flgBindIdentity;

    public void Clear()
    {
        // Resets every field to its empty value for a new login.
        userid = pwd = nick = head = PhoneNum = string.Empty;
        sp = uid = token = 0;
        IsLogin = flgBindIdentity = false;
    }
}

public static class GameInfo
{
    public static long DiBaoMoney;  // 破产补助金额 (2_33)
}
