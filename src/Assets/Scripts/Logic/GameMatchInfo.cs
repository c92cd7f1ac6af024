/*
 * Data holders for a match, its coin amounts and its ranking rows. String and list fields start
 * empty rather than null, so readers can print or iterate them before any data arrives.
 */
using System.Collections.Generic;

/// <summary>
/// 一场比赛（2_20 列表，2_21 详情，2_22 排行）
/// </summary>
public class GameMatchInfo
{
    public byte match_type;
    public int bsIndex;
    public int matchId;
    public int applyTime;       // 开始报名时间（服务器时间戳）
    public int btime;
    public int etime;
    public int match_minnum;
    public int match_maxnum;
    public int applyNum;
    public int match_order;
    public int roomIndex;
    public string matchName = string.Empty;
    public string MatchDesc = string.Empty;
    public string FirstNick = string.Empty;
    public int bskCount;
    public int bsk_Value;
    public int normalMaxNum;
    public int vipMaxNum;
    public int bsk_PrizeCoin;
    public int bsk_PrizeValue;
    public int peopleWinNum;
    public int MatchAllNum;
    public int myRanking;
    public int myJiFen;
    public int myJiFenJiaChen;
    public int MyBskCount;
    public List<MatchCoin> Award = new List<MatchCoin>();
    public List<MatchCoin> applyMoney = new List<MatchCoin>();
    public List<MatchCoin> extraFirstAward = new List<MatchCoin>();
    public List<byte> awardGiving = new List<byte>();
    public List<MatchRanking> matchRanking = new List<MatchRanking>();
    public int PlayerState;     // 0 未报名 1 已报名 100 已淘汰
    public int matchState;
    public bool IsUpdate;

    /// <summary>
    /// The body is empty, so calling it has no effect.
    /// </summary>
    public void OnUpdateChange() { }    // 详情或排行更新后; 没有界面订阅

    /// <summary>
    /// 从开始报名到比赛结束之间显示
    /// </summary>
    public bool IsShowMatch(int serverTime)
    {
        // Both ends are inclusive: with applyTime 100 and etime 200, server times 100 and 200 show
        // the match, while 99 and 201 don't.
        return serverTime >= applyTime && serverTime <= etime;
    }
}

public class MatchCoin
{
    public int coinType;
    public int coinNum;
}

public class MatchRanking
{
    public int index;
    public string Nick = string.Empty;
    public int uid;
    public int JiFen;
    public int BskValue;
}
