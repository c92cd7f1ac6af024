/*
 * Drives the three-seat mahjong table. GameMsg calls the G_* methods as server messages arrive.
 * Each one updates DeskData (hands, hand counts, discards, melds) and MJHelper, then Draw lays the
 * tiles out under a 3x3 grid of root transforms, one per player and per row. Player 0 is the local
 * player: clicks on its hand tiles come back through Majiang.eventPai into OnPai, which either
 * edits the 暗铺 choice, sends the 亮倒 message, or calls Chupai to send the discard. A discard leaves
 * the local hand only when the server echoes it to G_Oper, and CanChupai gates every local
 * discard. G_Init resets all state for each new hand, and G_ReConnect rebuilds it from a snapshot.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 牌桌控制: GameMsg 收到的 4_x 消息进 G_*, 带动牌桌的界面; 牌的编号和一局的顺序见 MjDefine.cs
/// </summary>
public class GameRun : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the last instance that woke.
    /// </summary>
    public static GameRun Self;

    /// <summary>
    /// Replaced with a fresh DeskData by G_Init each hand; the rest of the class reads it through
    /// dd.
    /// </summary>
    public DeskData currDeskData = new DeskData();
    public MJHelper mjHelper = new MJHelper();
    /// <summary>
    /// Indexed by player index, 0 being the local player. Once Liangdao[0] is set, OnPai only
    /// accepts the last drawn tile and ShowMyTing stops overwriting the fixed winning-tile list.
    /// </summary>
    public bool[] Liangdao = new bool[3];           // 谁已亮倒
    public bool isliangpaiing;                      // 正在亮倒(选牌)
    public bool isAnpuing;                          // 正在选按铺
    public int EnterRoomRet;
    public bool CanChupai { get; private set; }     // 该我出牌
    /// <summary>
    /// True while the local player is choosing the discard that completes 亮倒, or while the
    /// operations MJHelper currently offers include OPER_LIANGDAO.
    /// </summary>
    public bool canliangdao { get { return isliangpaiing || mjHelper.CurrOper.Exists(o => o.Oper == PaiOper.OPER_LIANGDAO); } }

    DeskData dd { get { return currDeskData; } }
    /// <summary>
    /// The first index is the player and the second is the row: 0 hand, 1 discards, 2 melds. Draw
    /// fills these roots.
    /// </summary>
    Transform[,] roots = new Transform[3, 3];      // 每个玩家: 手牌, 打出的牌, 碰杠
    Object prefPai;
    DeskPai deskPai;
    /// <summary>
    /// Looked up lazily and cached once found; until a DeskPai exists it returns null.
    /// </summary>
    DeskPai Wall { get { if (deskPai == null) deskPai = FindObjectOfType<DeskPai>(); return deskPai; } }

    void Awake()
    {
        Self = this;
        prefPai = Resources.Load("mjPrefabs/Majiang");
        string[] kinds = { "hand", "out", "meld" };
        for (int i = 0; i < 3; i++)
            for (int j = 0; j < 3; j++)
            {
                // Each root is a child named by row and player, e.g. out1; the nine roots are
                // built once and reused for every hand.
                roots[i, j] = new GameObject(kinds[j] + i).transform;
                roots[i, j].parent = transform;
                // x = i*6-6 puts players 0, 1 and 2 at -6, 0 and 6, and z = j*0.5-i*0.2 spaces the
                // rows, e.g. player 1's discard row sits at (0, 0, 0.3).
                roots[i, j].localPosition = new Vector3(i * 6 - 6, 0, j * 0.5f - i * 0.2f);
            }
        MessageLogic.event_DecodeMsg_2_74 += OnUseItem;
    }

    void OnDestroy()
    {
        // Removes the handler so the static event no longer reaches this destroyed component.
        MessageLogic.event_DecodeMsg_2_74 -= OnUseItem;
    }

    // 加倍卡(道具3)用了就是这局的加倍
    void OnUseItem(int ret, int itemId, int num, int useType, int useTarget, string desc)
    {
        // Only a successful use (ret 1) of item 3 stores num as the local player's doubling value;
        // other items and failures are ignored.
        if (ret == 1 && itemId == 3) dd.JiaBeiVal[0] = num;
    }

    ////////////////////////////// 显示 //////////////////////////////
    void Draw(int i)
    {
        // Sorts a copy, so the stored hand order that AutoChupai relies on is left untouched.
        List<byte> h = new List<byte>(dd.Hands[i]);
        h.Sort();
        // For the local player the count follows the real tiles. Other players' values are mostly
        // unknown, so the list is padded with 0 (tile back) up to HandCount; e.g. an empty hand
        // with HandCount 13 draws 13 backs.
        if (i == 0) dd.HandCount[0] = h.Count;
        while (h.Count < dd.HandCount[i]) h.Add(0);
        Lay(roots[i, 0], h);
        Lay(roots[i, 1], dd.Outs[i]);
        // Each meld is stored as {tile, PaiOper}; a peng expands to three copies of the tile and
        // any gang type expands to four.
        Lay(roots[i, 2], dd.Melds[i].SelectMany(m => Enumerable.Repeat(m[0], m[1] == (byte)PaiOper.OPER_PENG ? 3 : 4)));
    }
    void DrawAll() { for (int i = 0; i < 3; i++) Draw(i); }

    void Lay(Transform root, IEnumerable<byte> vals)
    {
        // Children are reused in order: the k-th value goes to the k-th child. New tiles are
        // instantiated only when values outnumber children, and leftover children are deactivated
        // rather than destroyed.
        int k = 0;
        foreach (byte v in vals)
        {
            Majiang mj = k < root.childCount ? root.GetChild(k).GetComponent<Majiang>() : NewPai(root);
            mj.PaiVal = v;
            mj.LocalPos = new Vector3(0.3f * k++, 0, 0);
            mj.Visible = true;
        }
        for (; k < root.childCount; k++) root.GetChild(k).gameObject.SetActive(false);
    }

    Majiang NewPai(Transform root)
    {
        Majiang mj = (Instantiate(prefPai) as GameObject).GetComponent<Majiang>();
        mj.SetParent(root);
        // Only tiles created under the local hand root get the click handler. Because children are
        // reused rather than recreated, each tile subscribes once.
        if (root == roots[0, 0])
        {
            mj.eventPai += OnPai;
            mj.EventsEnable = true;
        }
        return mj;
    }

    IEnumerable<Majiang> MyPai(ICollection<byte> vals)
    {
        // GetComponentsInChildren skips inactive objects by default, so tiles hidden by Lay never
        // match. Every visible tile whose value is in vals is returned, duplicates included.
        return roots[0, 0].GetComponentsInChildren<Majiang>().Where(m => vals.Contains(m.PaiVal));
    }

    public void ActiveOperPai(PlayerOper po)
    {
        PaiArr.ReColor();
        // A ting offer highlights every tile in TingChu; any other offer highlights only the tiles
        // equal to the offered tile.
        foreach (Majiang m in MyPai(po.Oper == PaiOper.OPER_TING ? mjHelper.TingChu : new List<byte> { po.Pai }))
            PaiArr.ChangeColor(m, MjColor.select);
    }

    /// <summary>每个玩家的牌型给算分界面: [0] 胡的牌, 然后手牌 {牌,张数}, 碰杠 {牌,张数,0}</summary>
    public List<byte[]> PaiXing(int i, bool win)
    {
        List<byte> h = new List<byte>(dd.Hands[i]);
        // Entry 0 is always present: {HuPai, 1} for a winner, {0, 0} otherwise.
        List<byte[]> ret = new List<byte[]> { win ? new byte[] { dd.HuPai, 1 } : new byte[] { 0, 0 } };
        // One copy of the winning tile is taken out so it is not counted again among the hand
        // groups.
        if (win) h.Remove(dd.HuPai);
        // Example: hand 3,1,1,2,3 winning on 3 gives {3,1}, then {1,2}, {2,1}, {3,1}.
        foreach (var g in h.GroupBy(p => p).OrderBy(g => g.Key)) ret.Add(new byte[] { g.Key, (byte)g.Count() });
        // Meld entries carry a third byte 0, which tells them apart from the two-byte hand
        // entries; a peng counts 3 tiles and any gang counts 4.
        foreach (byte[] m in dd.Melds[i]) ret.Add(new byte[] { m[0], (byte)(m[1] == (byte)PaiOper.OPER_PENG ? 3 : 4), 0 });
        return ret;
    }

    ////////////////////////////// 出牌, 亮倒 //////////////////////////////
    void OnPai(Majiang mj, int way)
    {
        byte v = mj.PaiVal;
        // way 1 and 2 are hover in and hover out; only a click (0) acts.
        if (way != 0) return;
        // While 暗铺 is being chosen, clicks only toggle tiles in MJHelper.Anpu and re-highlight the
        // whole selection. This works even when it is not the player's turn to discard.
        if (isAnpuing)
        {
            mjHelper.ToggleAnpu(v);
            PaiArr.ReColor();
            foreach (Majiang m in MyPai(mjHelper.Anpu)) PaiArr.ChangeColor(m, MjColor.select);
            return;
        }
        if (!CanChupai) return;
        if (isliangpaiing)
        {
            // The discard that completes 亮倒 must be one of LiangChu. The revealed tiles are the
            // hand without 暗铺 and without that discard, and the 4_13 message is sent before the
            // discard's 4_21.
            if (!mjHelper.LiangChu.Contains(v)) return;
            List<byte> liang = mjHelper.NoAnpu();
            liang.Remove(v);
            GameMsg.Self.SendMsg_4_13(liang, (byte)mjHelper.Anpu.Count);
            isliangpaiing = false;
            PaiArr.UnLockColor();
        }
        else if (Liangdao[0] && v != dd.LastQi) return;     // 亮倒后只打摸到的牌
        Chupai(v);
    }

    void Chupai(byte v)
    {
        // The hand is not changed here; the tile leaves dd.Hands[0] only when the server echoes
        // the discard to G_Oper. CanChupai is cleared first so a second click cannot send another
        // discard.
        CanChupai = false;
        uiDaojishi.Self.Hide();
        uiGameOper.Self.Hide();
        PaiArr.ReColor();
        GameMsg.Self.SendMsg_4_21(PaiOper.OPER_CHUPAI, v, 0);
    }

    /// <summary>出牌超时或托管: 打摸到的牌</summary>
    public void AutoChupai()
    {
        if (!CanChupai) return;
        // Any pending 亮倒 or 暗铺 choice is abandoned first.
        LiangDaoGuo();
        List<byte> h = dd.Hands[0];
        // Prefers the last drawn tile. If that tile is no longer in the hand, it falls back to the
        // last element of the stored, unsorted list.
        Chupai(h.Contains(dd.LastQi) ? dd.LastQi : h[h.Count - 1]);
    }

    void MyTurn()
    {
        // In auto mode AutoChupai runs after one second through Invoke, which G_Init's
        // CancelInvoke cancels; otherwise the countdown is shown.
        if (uiDaojishi.Self.IsAutoState) Invoke("AutoChupai", 1f);
        else uiDaojishi.Self.ShowOper(2, 15);
    }

    public void LiangDaoCaozuo(UILabel tip, Transform anpuBtn)
    {
        List<byte> h = dd.Hands[0];
        mjHelper.Anpu.Clear();
        tip.gameObject.SetActive(true);
        // Checks whether any value occurs at least three times, e.g. three 5s. If one does, the
        // player first picks the 暗铺 tiles and the anpu button is shown.
        if (h.Distinct().Any(k => h.Count(p => p == k) >= 3))    // 有暗刻, 先选按铺
        {
            isAnpuing = true;
            tip.text = GameString.cnString.Liang_xuanze;
            anpuBtn.gameObject.SetActive(true);
        }
        else
        {
            tip.text = GameString.cnString.Liang_dachu;
            // With no triplet, MJHelper works out the allowed discards directly and the hand is
            // greyed to match.
            mjHelper.CheckAnpuafter();
            LiangDaoHandPai();
        }
    }

    /// <summary>亮倒时不能打的牌变灰</summary>
    public void LiangDaoHandPai()
    {
        PaiArr.ReColor();
        // Tiles whose value is not in LiangChu are greyed because they cannot complete 亮倒.
        foreach (Majiang m in roots[0, 0].GetComponentsInChildren<Majiang>().Where(m => !mjHelper.LiangChu.Contains(m.PaiVal)))
            PaiArr.ChangeColor(m, MjColor.unclick);
    }

    public void LiangDaoGuo()
    {
        // Leaves both selection modes and restores all tile colours, so a later click is a plain
        // discard.
        isliangpaiing = isAnpuing = false;
        mjHelper.Anpu.Clear();
        PaiArr.ReColor();
        PaiArr.UnLockColor();
    }

    void ShowMyTing()
    {
        List<byte> t = MJHelper.TingPai(dd.Hands[0]);
        // After 亮倒 the list fixed by G_LiangDao is kept; otherwise an empty ting result is stored
        // as null, which hides the ting button.
        if (!Liangdao[0]) mjHelper.CurrCanhuPai[0] = t.Count > 0 ? t : null;
        uiGameOper.Self.ShowTingBtn(mjHelper.CurrCanhuPai[0] != null);
    }

    void Turn(byte idx)
    {
        dd.CurrPlayerIndex = idx;
        dd.CurrPlayerSeat = Desk.Players[idx].Siteid;
    }

    void Take(byte idx, byte pai, int n)
    {
        // For the local player the real tile values are removed; for others only HandCount drops,
        // since their tiles are unknown. Removing a value that is not in the hand leaves the list
        // unchanged.
        for (int k = 0; k < n; k++)
            if (idx == 0) dd.Hands[0].Remove(pai);
            else dd.HandCount[idx]--;
    }

    ////////////////////////////// GameMsg 调用 //////////////////////////////
    /// <summary>清桌, 准备下一局 (uiMainOper 都传 true)</summary>
    public void G_Init(bool clear)
    {
        // Fresh data and helper objects replace the old ones instead of being cleared.
        currDeskData = new DeskData();
        mjHelper = new MJHelper();
        Liangdao = new bool[3];
        CanChupai = isliangpaiing = isAnpuing = false;
        // Cancels a pending AutoChupai or piaoDaojishi and stops a waiting showSuanfen, so nothing
        // from the previous hand fires after the reset.
        CancelInvoke();
        StopAllCoroutines();
        PaiArr.ReColor();
        PaiArr.UnLockColor();
        DrawAll();
        if (Wall != null) Wall.Hide();
        EffectHelper.Self.HideCurrDachu();
        uiGameOper.Self.Init();
        uiGameOper.Self.Hide();
        uiSuanfen.Self.ShowSuanfen(false);
        uiUserinfo.Self.Init();
        uiUserinfo.Self.Clear_PiaoFen();
        uiDaojishi.Self.Hide();
    }

    public void G_PlayerReady(byte idx, byte msgId)
    {
        // Message id 20 marks the player ready; any other id puts the player back to Watch.
        Desk.Players[idx].State = msgId == 20 ? EnumPlayerState.Library : EnumPlayerState.Watch;
    }

    /// <summary>4_12: 开局, 开场动画和加倍</summary>
    public void G_SetCaifu(int dijin, int caifubeilv)
    {
        dd.DeskDijin = dijin;
        // Entering Jiabei is what lets waitForPiao move on to the piao choice.
        dd.CurrGameState = (uint)EnumDeskState.Jiabei;
        uiMainOper.Self.GameBegin();
        uiGameBegin.Self.Show();
    }

    /// <summary>加倍之后选飘</summary>
    public void waitForPiao()
    {
        // The state check means repeated calls switch from Jiabei to Piao only once.
        if (dd.CurrGameState != (uint)EnumDeskState.Jiabei) return;
        dd.CurrGameState = (uint)EnumDeskState.Piao;
        UIPiaoFen.Self.ShowPiao(true, 3);
        Invoke("piaoDaojishi", 0f);     // 关加倍界面的人随后会停掉倒计时, 下一帧再开
    }
    void piaoDaojishi() { uiDaojishi.Self.ShowOper(4, 8); }

    public void G_PlayerSelectPiao(byte idx, byte piaoMax, byte piaoCount)
    {
        dd.Piao[idx] = piaoCount;
        // The effect is chosen by offset: piaoCount 2 gives OPER_BUPIAO + 2 = OPER_PIAO2, and 0
        // shows 不飘.
        EffectHelper.Self.ShowOperEffect(idx, (PaiOper)((int)PaiOper.OPER_BUPIAO + piaoCount));
        uiUserinfo.Self.ReShowDingque(dd.Piao);
        uiUserinfo.Self.ShowPiaoFen(piaoCount == 0 ? GameString.cnString.Sf_BuPiao : GameString.cnString.Sf_Piao + piaoCount, idx);
    }

    /// <summary>4_10: 发牌, 每人13张</summary>
    public void G_Begin(byte bankerIdx, byte[] dice, List<byte> myHand)
    {
        dd.CurrGameState = (uint)EnumDeskState.Playing;
        dd.Hands[0] = myHand;
        // The local hand comes from the message and the other two players get 13 face-down tiles;
        // 39 = 3 x 13 tiles are then dealt from the wall.
        dd.HandCount[1] = dd.HandCount[2] = 13;
        MessageLogic.OnGameStart();
        UIPiaoFen.Self.ShowPiao(false, 0);
        // If the opening panel is still up it is closed; otherwise the three seats' info is shown
        // directly.
        if (uiGameBegin.Self.gameObject.activeSelf) uiGameBegin.Self.Hide();
        else for (byte i = 0; i < 3; i++) uiUserinfo.Self.ShowUserInfo(i);
        Wall.Init();
        Wall.SetSaiziArr(bankerIdx, dice);
        Wall.Show();
        Wall.Fapai(39, true);
        DrawAll();
        ShowMyTing();
    }

    /// <summary>4_20 摸牌</summary>
    public void G_Qipai(byte idx, PaiOper oper, byte pai, int left)
    {
        Turn(idx);
        // The second argument is true only for an ordinary draw (OPER_NULL).
        Wall.Fapai(1, oper == PaiOper.OPER_NULL);
        uiGameOper.Self.Hide();
        uiDaojishi.Self.Hide();
        if (idx == 0)
        {
            dd.Hands[0].Add(pai);
            // LastQi is the tile 亮倒 restricts discards to and the one AutoChupai prefers.
            dd.LastQi = pai;
            CanChupai = true;
            mjHelper.CheckSelf(pai);
            uiGameOper.Self.CheckOper(false, pai);
            MyTurn();
        }
        else dd.HandCount[idx]++;
        Draw(idx);
    }

    /// <summary>4_21 广播的操作</summary>
    public void G_Oper(byte idx, PaiOper oper, byte pai, byte pai2)
    {
        // A pass changes nothing on the table.
        if (oper == PaiOper.OPER_GUO) return;
        uiGameOper.Self.Hide();
        uiDaojishi.Self.Hide();
        Turn(idx);
        switch (oper)
        {
            case PaiOper.OPER_CHUPAI:
                Take(idx, pai, 1);
                dd.Outs[idx].Add(pai);
                // LastPaiIdx records who discarded, so a following peng or gang can take the tile
                // back out of that player's discards.
                dd.LastPaiIdx = idx;
                SoundHelper.Self.PlayOper(idx, oper, pai);
                Draw(idx);
                // After Draw the discard row has at least Outs.Count children, so the last
                // discard's tile can be taken for the marker.
                PaiArr.CurrDachuPai = roots[idx, 1].GetChild(dd.Outs[idx].Count - 1).GetComponent<Majiang>();
                EffectHelper.Self.ShowCurrDachu(PaiArr.CurrDachuPai.transform);
                if (idx == 0)
                {
                    CanChupai = false;
                    ShowMyTing();
                }
                else
                {
                    // Another player's discard may be claimed, so the local options are computed
                    // and offered.
                    mjHelper.CheckOther(pai, false);
                    uiGameOper.Self.CheckOper(true, pai);
                }
                return;
            case PaiOper.OPER_PENG:
            case PaiOper.OPER_MGANG:
                // A peng by the local player while already holding three of that tile records the
                // tile in BugangPaiNoFen.
                if (idx == 0 && oper == PaiOper.OPER_PENG && dd.Hands[0].Count(p => p == pai) == 3) dd.BugangPaiNoFen.Add(pai);
                // Takes 2 tiles from the hand for a peng and 3 for an exposed gang; the claimed
                // discard makes up the 3 or 4.
                Take(idx, pai, oper == PaiOper.OPER_PENG ? 2 : 3);
                // LastIndexOf picks the latest copy. The discarder's row must contain the tile, or
                // RemoveAt(-1) throws.
                dd.Outs[dd.LastPaiIdx].RemoveAt(dd.Outs[dd.LastPaiIdx].LastIndexOf(pai));    // 刚打出的那张
                Draw(dd.LastPaiIdx);
                EffectHelper.Self.HideCurrDachu();
                dd.Melds[idx].Add(new byte[] { pai, (byte)oper });
                break;
            case PaiOper.OPER_AGANG:
                Take(idx, pai, 4);
                dd.Melds[idx].Add(new byte[] { pai, (byte)oper });
                break;
            case PaiOper.OPER_BGANG:
                Take(idx, pai, 1);
                // The existing peng meld is upgraded in place; a matching meld must exist, or Find
                // returns null and this line throws.
                dd.Melds[idx].Find(m => m[0] == pai)[1] = (byte)oper;
                if (idx != 0)       // 抢杠
                {
                    // Another player's added gang can be robbed, so the tile is checked like a
                    // discard with the robbing flag set.
                    mjHelper.CheckOther(pai, true);
                    uiGameOper.Self.CheckOper(true, pai);
                }
                break;
            case PaiOper.OPER_HU:
                dd.HuPai = pai;
                CanChupai = false;
                break;
            // Any other operation returns before the effects, sound and redraw.
            default:
                return;
        }
        EffectHelper.Self.ShowOperEffect(idx, oper);
        if (oper != PaiOper.OPER_HU) SoundHelper.Self.PlayOper(idx, oper, pai);
        // Gang score is shown only for gang types and only when pai2 is not 0xFF; discards have
        // already returned above.
        if (oper != PaiOper.OPER_PENG && oper != PaiOper.OPER_HU && pai2 != 0xFF) uiUserinfo.Self.ShowGangfen(idx, oper, pai2);
        // After the local player pengs it is their turn to discard: old options are cleared, ting
        // choices are recomputed and the countdown starts.
        if (idx == 0 && oper == PaiOper.OPER_PENG)
        {
            CanChupai = true;
            mjHelper.CurrOper.Clear();
            mjHelper.CheckTing();
            uiGameOper.Self.CheckOper(false, pai);
            MyTurn();
        }
        Draw(idx);
    }

    /// <summary>4_13 亮倒: tiles 亮出的牌, annum 按铺的张数</summary>
    public void G_LiangDao(byte idx, List<byte> tiles, byte annum)
    {
        Liangdao[idx] = true;
        // An empty ting result is stored as null.
        List<byte> t = MJHelper.TingPai(tiles);
        mjHelper.CurrCanhuPai[idx] = t.Count > 0 ? t : null;
        // The local hand stays as it is; only the ting button is shown.
        if (idx == 0) uiGameOper.Self.ShowTingBtn(true);
        else
        {
            // Other players' revealed tiles replace the face-down list and are drawn face up.
            dd.Hands[idx] = tiles;
            Draw(idx);
        }
        EffectHelper.Self.ShowOperEffect(idx, PaiOper.OPER_LIANGDAO);
    }

    public void G_Hupai(GameHuRet ret)
    {
        uiSuanfen.Self.ShowHupai(ret);
    }

    /// <summary>4_49 亮出所有人的手牌和牌墙</summary>
    public void G_SetLeftPai(List<byte>[] peng, List<byte>[] gang, List<byte> wall, List<byte>[] hands, byte[] grade)
    {
        for (int i = 0; i < 3; i++)
        {
            // A null entry leaves that player's hand and count untouched.
            if (hands[i] == null) continue;
            dd.Hands[i] = hands[i];
            dd.HandCount[i] = hands[i].Count;
            Draw(i);
        }
        Wall.SetLeftPai(wall);
    }

    /// <summary>4_50 算分: 胡牌界面看一会儿再显示</summary>
    public void G_Suanfen(SuanfenRet ret)
    {
        // Ends the hand and blocks any further discard before the delayed score screen appears.
        dd.CurrGameState = (uint)EnumDeskState.Over;
        CanChupai = false;
        uiGameOper.Self.Hide();
        uiDaojishi.Self.Hide();
        MessageLogic.OnGameSuanFen();
        StartCoroutine(showSuanfen(ret));
    }
    IEnumerator showSuanfen(SuanfenRet ret)
    {
        // Leaves the win screen up for three seconds; G_Init stops this coroutine if a new hand
        // starts first.
        yield return new WaitForSeconds(3f);
        for (byte i = 0; i < 3; i++) uiUserinfo.Self.SetUserInfo(i);     // 座位上的金币: 算分后服务器发来的
        uiSuanfen.Self.ShowSuanfen(ret, true);
    }

    /// <summary>
    /// 4_60 断线重连. handCnt 按玩家索引; outPais 桌上打出的牌(都放在最后出牌人那里); pengInfo 每副 {座位号, 牌, PaiOper, 0};
    /// piao 按座位号. gangInfo/handpai/startGang/kidLevel/lastFangjian 不用
    /// </summary>
    public void G_ReConnect(byte[] handCnt, List<byte> myHand, byte dachu, byte lastIdx, byte[] gangInfo, int lastFangjian, int dijin,
        List<byte> outPais, List<byte> handpai, List<byte[]> pengInfo, byte startGang, byte kidLevel, byte[] piao)
    {
        // Starts from a full reset, then refills hands, counts, discards and melds from the
        // snapshot.
        G_Init(true);
        dd.CurrGameState = (uint)EnumDeskState.Playing;
        dd.DeskDijin = dijin;
        dd.Hands[0] = myHand;
        handCnt.CopyTo(dd.HandCount, 0);
        dd.Outs[lastIdx].AddRange(outPais);
        dd.LastPaiIdx = lastIdx;
        // pengInfo is seat-ordered, so each seat id is converted to a player index; melds keep the
        // {tile, PaiOper} form used in live play.
        foreach (byte[] p in pengInfo) dd.Melds[Desk.GetPlayerIndexBySiteId(p[0])].Add(new byte[] { p[1], p[2] });
        // piao arrives in seat order and is stored by player index.
        for (byte s = 0; s < 3; s++) dd.Piao[Desk.GetPlayerIndexBySiteId(s)] = piao[s];
        uiUserinfo.Self.Reconnect();
        Wall.Hide();
        DrawAll();
        // A hand of 3n+2 tiles means a discard is due, e.g. 14 tiles, or 11 after one meld; 13 or
        // 10 tiles means waiting.
        CanChupai = myHand.Count % 3 == 2;
        if (CanChupai)
        {
            mjHelper.CheckTing();
            MyTurn();
        }
        else ShowMyTing();
    }
}
