/*
 * Evaluates 卡五星 hands from plain tile-value lists and works out which actions the local player has
 * at the table. The static part counts tiles into a 34-slot array and runs a backtracking split
 * into a pair plus triplets or runs; IsHu, TingPai, TingChupai and HuFlags all use it. The
 * instance part reads the current desk through GameRun.Self on every call and rebuilds CurrOper
 * whenever CheckOther or CheckSelf runs. When a win is possible it sends 4_22 and waits for
 * AskHuCallBack, which may withdraw the win option. DeskData holds one round's state, indexed by
 * player index.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>玩家可做的一个操作</summary>
public class PlayerOper
{
    public PaiOper Oper;
    public byte Pai;
    public PlayerOper(byte idx, PaiOper oper, byte pai) { Oper = oper; Pai = pai; }
}

/// <summary>一张桌子一局的数据. 索引都是玩家索引(0 = 自己)</summary>
public class DeskData
{
    public uint CurrGameState = (uint)EnumDeskState.DataInit;
    public byte CurrPlayerIndex;        // 当前摸牌/出牌的玩家
    public byte CurrPlayerSeat;         // 他的座位号
    public int DeskDijin;
    public int[] JiaBeiVal = { 1, 1, 1 };
    public byte[] Piao = new byte[3];
    public byte rec4_100Cmd;
    public byte LastPaiIdx;             // 最后出牌的人
    public byte LastQi;                 // 自己最后摸到的牌
    public byte HuPai;
    public List<byte> BugangPaiNoFen = new List<byte>();   // 能杠时选了碰的牌, 以后补杠不算分
    public List<byte>[] Hands = { new List<byte>(), new List<byte>(), new List<byte>() };  // 自己的手牌; 别人亮出的牌
    public int[] HandCount = new int[3];
    public List<byte>[] Outs = { new List<byte>(), new List<byte>(), new List<byte>() };
    /// <summary>
    /// Each meld is a two-byte array holding the tile value and the PaiOper cast to byte; CheckSelf
    /// and GetDeskNoShow read melds in this form.
    /// </summary>
    public List<byte[]>[] Melds = { new List<byte[]>(), new List<byte[]>(), new List<byte[]>() };  // {牌, (byte)PaiOper}
}

/// <summary>
/// 卡五星的规则: 静态方法只用牌值列表(服务器也用), 实例部分是自己在牌桌上能做的操作
/// </summary>
public class MJHelper
{
    public static readonly byte[] AllKinds = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 11, 12, 13, 14, 15, 16, 17, 18, 19, 31, 32, 33 };

    /// <summary>
    /// The slot index is the tile value itself, so 34 slots cover values 0..33.
    /// </summary>
    static int[] Counts(IEnumerable<byte> pais)
    {
        int[] c = new int[34];
        foreach (byte p in pais) c[p]++;
        return c;
    }

    /// <summary>3n+2张能胡: n副刻子/顺子(字牌无顺)+将, 或七对</summary>
    public static bool IsHu(IEnumerable<byte> pais) { return HuCounts(Counts(pais)); }

    /// <summary>
    /// Changes counts during the search but puts every one back before returning, so the caller's
    /// array is unchanged afterwards.
    /// </summary>
    static bool HuCounts(int[] c)
    {
        int n = c.Sum();
        if (n % 3 != 2) return false;
        // A four-of-a-kind counts as two pairs here, because only evenness is checked.
        if (n == 14 && c.All(x => x % 2 == 0)) return true;
        // Tries each kind with at least two copies as the pair and asks Melds whether the rest
        // splits into sets; e.g. for 2,2,3,4,5 the pair 2,2 leaves the run 3,4,5, so the result is
        // true.
        for (int i = 1; i < 34; i++)
        {
            if (c[i] < 2) continue;
            c[i] -= 2;
            bool ok = Melds(c, 1);
            c[i] += 2;
            if (ok) return true;
        }
        return false;
    }

    static bool Melds(int[] c, int i)
    {
        while (i < 34 && c[i] == 0) i++;
        // The lowest remaining kind has to start a set, because no lower tile is left that could
        // join it in a run; when nothing is left, the split has succeeded.
        if (i == 34) return true;
        bool ok = false;
        // The triplet is tried first, and the run i,i+1,i+2 only if that branch fails; e.g.
        // 1,1,2,2,3,3 has no triplet and splits into two 1-2-3 runs.
        if (c[i] >= 3) { c[i] -= 3; ok = Melds(c, i); c[i] += 3; }
        // i < 30 keeps dragons out of runs, and i % 10 <= 7 makes 7-8-9 the highest run of a suit,
        // so no run crosses from one suit into the next.
        if (!ok && i < 30 && i % 10 <= 7 && c[i + 1] > 0 && c[i + 2] > 0)
        {
            c[i]--; c[i + 1]--; c[i + 2]--;
            ok = Melds(c, i);
            c[i]++; c[i + 1]++; c[i + 2]++;
        }
        return ok;
    }

    /// <summary>3n+1张时能胡的牌</summary>
    public static List<byte> TingPai(IEnumerable<byte> pais)
    {
        int[] c = Counts(pais);
        List<byte> ret = new List<byte>();
        foreach (byte k in AllKinds)
        {
            // Kinds already held four times are skipped, since no fifth copy exists; e.g. the hand
            // 1,1,2,3 returns 1 and 4.
            if (c[k] == 4) continue;
            c[k]++;
            if (HuCounts(c)) ret.Add(k);
            c[k]--;
        }
        return ret;
    }

    /// <summary>3n+2张时打出后能听牌的牌</summary>
    static List<byte> TingChupai(List<byte> pais)
    {
        List<byte> ret = new List<byte>();
        // For each distinct tile, one copy is removed from a fresh copy of the hand, and the tile
        // is kept if the rest waits on at least one tile.
        foreach (byte p in pais.Distinct())
        {
            List<byte> l = new List<byte>(pais);
            l.Remove(p);
            if (TingPai(l).Count > 0) ret.Add(p);
        }
        return ret;
    }

    /// <summary>
    /// 胡牌的牌型位(SuanfenRet.Sethutype 的 hutype0/hutype1). hand = 胡后的手牌(含胡的牌), pengs/gangs = 碰/杠的牌(每副一个).
    /// 自摸/点炮/杠开/杠上炮/抢杠/海底/亮倒/赢 等看局面的位由服务器加.
    /// </summary>
    public static void HuFlags(List<byte> hand, List<byte> pengs, List<byte> gangs, byte huPai, out long t0, out long t1)
    {
        // Both words start at 0 and bits are only OR-ed in; c counts the concealed hand, while all
        // adds one copy per peng or gang tile and is used only for the one-suit check.
        t0 = t1 = 0;
        int[] c = Counts(hand);
        int[] all = Counts(hand.Concat(pengs).Concat(gangs));
        // Seven pairs needs all 14 tiles concealed, so any peng or gang rules it out.
        bool qidui = hand.Count == 14 && c.All(x => x % 2 == 0);
        if (qidui)
        {
            int quads = c.Count(x => x == 4);
            if (quads == 1) t0 |= 0x200;                                // 龙七对
            else if (quads > 1) t0 |= 0x400;                            // 双龙七对
            if (c[31] > 0 && c[32] > 0 && c[33] > 0) t0 |= 0x800;       // 三元七对
            // The plain seven-pairs bit is set only when no quad or dragon bit was set above.
            if (t0 == 0) t0 |= 0x02;                                    // 七对
        }
        else
        {
            // Looks only at concealed tiles: exactly one pair, with every other kind a triplet;
            // any kind held once or four times rules it out.
            if (c.Count(x => x == 2) == 1 && c.All(x => x == 0 || x == 2 || x == 3)) t0 |= 0x04;   // 碰碰胡
            // A dragon counts as a set when its triplet is in the hand or its tile is among the
            // pengs or gangs.
            int dragons = new[] { 31, 32, 33 }.Count(k => c[k] >= 3 || pengs.Contains((byte)k) || gangs.Contains((byte)k));
            if (dragons == 3) t0 |= 0x100;                                                        // 大三元
            else if (dragons == 2 && new[] { 31, 32, 33 }.Any(k => c[k] == 2)) t0 |= 0x08;        // 小三元
            // Applies only when the winning tile is a suited 5 (5 or 15) with its 4 and 6 in hand;
            // one 4-5-6 is removed and the rest must still win, so the 5 has to fill the middle of
            // a run; the counts are restored afterwards.
            if (huPai < 30 && huPai % 10 == 5 && c[huPai - 1] > 0 && c[huPai + 1] > 0)
            {
                c[huPai - 1]--; c[huPai]--; c[huPai + 1]--;
                if (HuCounts(c)) t1 |= 0x800000;                                                  // 卡五星
                c[huPai - 1]++; c[huPai]++; c[huPai + 1]++;
            }
            if (c.Any(x => x == 4)) t1 |= 0x200000;                                               // 暗四归一
        }
        // Uses c, so the bit is set when a peng tile also sits in the concealed hand.
        if (pengs.Any(k => c[k] > 0)) t1 |= 0x400000;                                             // 明四归一
        if (hand.Count == 2) t1 |= 0x100000;                                                      // 手抓一
        // Skip(30) covers slots 30..33, so no dragon may appear anywhere, melds included; the
        // product of the totals of slots 0..9 and 10..19 is 0 exactly when one of the two suits is
        // absent.
        if (all.Skip(30).All(x => x == 0) && all.Take(10).Sum() * all.Skip(10).Take(10).Sum() == 0) t1 |= 0x01;   // 清一色
        if (t0 == 0 && t1 == 0) t0 = 0x01;                                                        // 屁胡
    }

    //////////////////////////// 自己在牌桌上 ////////////////////////////
    public List<PlayerOper> CurrOper = new List<PlayerOper>();
    public bool IsAskingHu;                                 // 等 4_22 的回答
    public List<byte>[] CurrCanhuPai = new List<byte>[3];   // 每个玩家能胡的牌, null = 没听
    public List<byte> TingChu = new List<byte>();           // 打出后能听的牌
    public List<byte> Anpu = new List<byte>();              // 亮倒时按铺(不亮)的刻子
    public List<byte> LiangChu = new List<byte>();          // 按铺之后亮倒能打的牌

    /// <summary>
    /// Looked up on every access, so these methods always see the current desk, and hand is that
    /// desk's live Hands[0] list.
    /// </summary>
    DeskData dd { get { return GameRun.Self.currDeskData; } }
    List<byte> hand { get { return dd.Hands[0]; } }

    /// <summary>别人打出的牌(onlyHu: 补杠的牌, 只能抢杠): 碰, 明杠, 胡</summary>
    public void CheckOther(byte pai, bool onlyHu)
    {
        CurrOper.Clear();
        int n = hand.Count(p => p == pai);
        // Peng and exposed kong are offered only for a normal discard and only before the local
        // player has laid down.
        if (!onlyHu && !GameRun.Self.Liangdao[0])
        {
            if (n >= 2) CurrOper.Add(new PlayerOper(0, PaiOper.OPER_PENG, pai));
            if (n == 3) CurrOper.Add(new PlayerOper(0, PaiOper.OPER_MGANG, pai));
        }
        // The discarded tile is tested together with the hand without being added to it.
        if (IsHu(hand.Concat(new[] { pai }))) AddHu(pai);
    }

    /// <summary>自己摸牌后: 自摸, 暗杠, 补杠, 听/亮倒. 亮倒后只能胡</summary>
    public void CheckSelf(byte pai)
    {
        CurrOper.Clear();
        // The drawn tile is already in hand at this point, so the hand itself is tested; pai only
        // labels the option.
        if (IsHu(hand)) AddHu(pai);
        if (GameRun.Self.Liangdao[0]) return;
        foreach (byte k in hand.Distinct())
        {
            if (hand.Count(p => p == k) == 4) CurrOper.Add(new PlayerOper(0, PaiOper.OPER_AGANG, k));
            // An added kong is offered for any held kind that matches one of the local player's
            // peng melds.
            if (dd.Melds[0].Any(m => m[0] == k && m[1] == (byte)PaiOper.OPER_PENG)) CurrOper.Add(new PlayerOper(0, PaiOper.OPER_BGANG, k));
        }
        CheckTing();
    }

    /// <summary>该自己出牌时: 打哪些牌能听, 能听就能亮倒</summary>
    public void CheckTing()
    {
        // TingChu is refreshed even after laying down, but the listen and lay-down options are
        // added only before that; both carry the first candidate tile.
        TingChu = TingChupai(hand);
        if (TingChu.Count > 0 && !GameRun.Self.Liangdao[0])
        {
            CurrOper.Add(new PlayerOper(0, PaiOper.OPER_TING, TingChu[0]));
            CurrOper.Add(new PlayerOper(0, PaiOper.OPER_LIANGDAO, TingChu[0]));
        }
    }

    void AddHu(byte pai)
    {
        CurrOper.Add(new PlayerOper(0, PaiOper.OPER_HU, pai));
        // The win option waits for the 4_22 reply, and AskHuCallBack clears this flag.
        IsAskingHu = true;
        GameMsg.Self.SendMsg_4_22();
    }

    /// <summary>4_22 的回答: 这把胡的钱的下限/上限/底. 上限不到下限不能胡</summary>
    public void AskHuCallBack(byte pai, long coinMin, long coinMax, long coinBase)
    {
        IsAskingHu = false;
        // Example: min 500 and max 300 remove every win option, while equal limits keep it.
        if (coinMax < coinMin) CurrOper.RemoveAll(o => o.Oper == PaiOper.OPER_HU);
    }

    /// <summary>手牌去掉按铺的刻子</summary>
    public List<byte> NoAnpu()
    {
        List<byte> l = new List<byte>(hand);
        foreach (byte k in Anpu) { l.Remove(k); l.Remove(k); l.Remove(k); }
        return l;
    }

    /// <summary>选好按铺后: 亮倒能打的牌</summary>
    public void CheckAnpuafter() { LiangChu = TingChupai(NoAnpu()); }

    /// <summary>按铺选/不选一个刻子, 选了还得能听</summary>
    public void ToggleAnpu(byte k)
    {
        // Toggling a chosen kind again just deselects it, and a kind held fewer than three times
        // can't be chosen.
        if (Anpu.Remove(k) || hand.Count(p => p == k) < 3) return;
        Anpu.Add(k);
        // The choice is undone when hiding that triplet leaves no discard that keeps a wait.
        if (TingChupai(NoAnpu()).Count == 0) Anpu.Remove(k);
    }

    /// <summary>我还看不到的这种牌的张数</summary>
    public int GetDeskNoShow(byte pai)
    {
        int seen = hand.Count(p => p == pai) + dd.Hands[1].Count(p => p == pai) + dd.Hands[2].Count(p => p == pai);
        for (int i = 0; i < 3; i++)
        {
            seen += dd.Outs[i].Count(p => p == pai);
            // A peng meld accounts for 3 copies and any other meld for 4.
            foreach (byte[] m in dd.Melds[i]) if (m[0] == pai) seen += m[1] == (byte)PaiOper.OPER_PENG ? 3 : 4;
        }
        // Example: two in hand and one discarded, with no melds, gives 4 - 3 = 1.
        return 4 - seen;
    }
}
