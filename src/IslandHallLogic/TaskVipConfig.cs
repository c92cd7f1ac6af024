using System;
using System.Collections.Generic;

/*
 * 任务配置 game/task （XMlDesSer：根元素名不限，常用 <root ver="1">）
 * <root ver="1">
 *   <TaskList1>                                   新手任务
 *     <Task>
 *       <TaskID>1</TaskID><TaskName>首次对局</TaskName><TaskDesc>完成一局游戏</TaskDesc>
 *       <Prize><PrizeItem><PrizeType>10000</PrizeType><PrizeVal>500</PrizeVal></PrizeItem></Prize>
 *     </Task>
 *   </TaskList1>
 *   <TaskList2> ... </TaskList2>                  日常任务
 * </root>
 * PrizeType 小于 10000 是物品 id（PrizeVal 个），否则是货币 PrizeType-10000
 */
public class TaskConfig
{
    public List<Task> TaskList1 = new List<Task>();
    public List<Task> TaskList2 = new List<Task>();

    public Task GetTask(int taskId)
    {
        Task t = TaskList1.Find(x => x.TaskID == taskId);
        return t != null ? t : TaskList2.Find(x => x.TaskID == taskId);
    }
}

public class Task
{
    public int TaskID;
    public string TaskName = string.Empty;
    public string TaskDesc = string.Empty;
    public List<PrizeItem> Prize = new List<PrizeItem>();
}

/*
 * VIP 配置 game/vipinfo，VipInfo 按 MinVal 从小到大
 * <root ver="1">
 *   <VipInfo>
 *     <Vip>
 *       <VipLevel>1</VipLevel><VipName>VIP1</VipName><MinVal>1000</MinVal>
 *       <Desc>每日礼包|专属标识</Desc><PrizeCost>10</PrizeCost>
 *       <Prize><PrizeItem><PrizeType>10000</PrizeType><PrizeVal>5000</PrizeVal></PrizeItem></Prize>
 *     </Vip>
 *   </VipInfo>
 * </root>
 * MinVal 是进入该档所需的 VIP 积分（Player.VipLevel）；Desc 用 '|' 分行；PrizeType 同任务
 */
public class VipConfig
{
    public Vip[] VipInfo = new Vip[0];

    /// <summary>积分所在的档，不够第一档返回 null</summary>
    public Vip GetVip(long vipPoints)
    {
        Vip ret = null;
        foreach (Vip v in VipInfo)
        {
            if (vipPoints >= v.MinVal)
            {
                ret = v;
            }
        }
        return ret;
    }

    public int GetVipIndex(Vip vip)
    {
        return Array.IndexOf(VipInfo, vip);
    }

    /// <summary>下一档，已是最高档返回 null</summary>
    public Vip VipGetNextVip(Vip vip)
    {
        int i = GetVipIndex(vip) + 1;
        return i < VipInfo.Length ? VipInfo[i] : null;
    }
}

public class Vip
{
    public int VipLevel;
    public string VipName = string.Empty;
    public long MinVal;
    public string Desc = string.Empty;
    public long PrizeCost;      // 领取礼包花费的 CoinName[1]
    public List<PrizeItem> Prize = new List<PrizeItem>();
}
