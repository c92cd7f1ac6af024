/*
 * Runs the player's action panel. Start collects the button transforms, the tile strips and the
 * count labels by child name, then hides everything. checkOper and ShowOper read
 * GameRun.Self.mjHelper.CurrOper, the list of PlayerOper options, and decide which buttons appear
 * and where. Each click handler picks the matching entry from that same list, sends it with
 * GameMsg.Self.SendMsg_4_21 and hides the panel. When several chi or gang options exist,
 * showOperSelect lays out tiles whose Owner holds the option's index in CurrOper, and
 * OperPai_Click reads that index back. Separate strips show ting tiles per seat, and a timed
 * message label shows short texts.
 */
using UnityEngine;  
using System.Collections;
using System.Collections.Generic;

/**
 * 玩家所有的操作界面
 * */
public class uiGameOper : MonoBehaviour
{
    /// <summary>
    /// Set only by the first instance whose Start runs, so later instances never replace Self.
    /// </summary>
    private static uiGameOper self = null;
    public static uiGameOper Self
    {
        get
        {
            return self;
        }
    }

    [SerializeField]
    GameObject objBtnArr;
    [SerializeField]
    GameObject objSelectShow;
    [SerializeField]
    GameObject[] objTingShow;
    [SerializeField]
    GameObject objDqueShow;

    //操作按钮的Transform
    Transform[] operBtnArr = new Transform[7];
    //操作按钮的Gameobject
    GameObject[] gameBtnArr = new GameObject[7];

    //操作时生成的牌的数组
    Majiang[] operPaiArr;
    //操作时生成的听牌牌组的List
    List<Majiang[]> tingPaiArr;
    //每个听牌牌组上显示的张数
    UILabel[,] paiNumArr;

    //选择定缺时，花色状态显示牌
    Majiang[] dquePaiArr;

    //操作按钮时的数字提示
    [SerializeField]
    UILabel errTipsTxt;
    [SerializeField]
    UILabel liangdao;

    //停中列表显示出出牌数和牌背景条
    UISprite[] operBack = new UISprite[2];
    [SerializeField]
    GameObject[] TingArr;
    /// <summary>
    /// Two background sprites for each of the three ting strips. showTingArr resizes them to fit
    /// the tiles.
    /// </summary>
    UISprite[,] tingBack = new UISprite[3, 2];

    /// <summary>
    /// Horizontal step between visible action buttons. ShowOper multiplies it by each button's
    /// rank.
    /// </summary>
    private Vector3 Offset = new Vector3(-94, 0, 0);
    /// <summary>
    /// Anything that touches the buttons or strips needs this to have run first, because the arrays
    /// are filled here. Until then, their elements are null.
    /// </summary>
    void Start()
    {
        if (self == null)
        {
            self = this;
        }

        operPaiArr = this.objSelectShow.GetComponentsInChildren<Majiang>();
        this.tingPaiArr = new List<Majiang[]>();
        this.tingPaiArr.Add(this.objTingShow[0].GetComponentsInChildren<Majiang>());
        this.tingPaiArr.Add(this.objTingShow[1].GetComponentsInChildren<Majiang>());
        this.tingPaiArr.Add(this.objTingShow[2].GetComponentsInChildren<Majiang>());

        // Holds nine count labels per ting strip, found as children num0 to num8. A strip can
        // therefore show at most nine tiles.
        this.paiNumArr = new UILabel[3, 9];
        dquePaiArr = objDqueShow.GetComponentsInChildren<Majiang>();
        Transform tt;
        for (int i = 0; i < 3; i++)
        {
            tt = objTingShow[i].transform;
            for (int j = 0; j < 9; j++)
            {
                this.paiNumArr[i, j] = tt.Find("num" + j).GetComponent<UILabel>();
            }
        }
        // Button indices used throughout are: 0 liangdao, 1 peng, 2 gang, 3 hu, 4 guo, 5 ting, and
        // 6 the anpuqueren object.
        tt = this.objBtnArr.transform;
        operBtnArr[0] = tt.Find("btnLiangdao");
        operBtnArr[1] = tt.Find("btnPeng");
        operBtnArr[2] = tt.Find("btnGang");
        operBtnArr[3] = tt.Find("btnHu");
        operBtnArr[4] = tt.Find("btnGuo");
        operBtnArr[5] = tt.Find("btnCTing");
        operBtnArr[6] = this.anpuqueren.transform;
        for (int i = 0; i < 7; i++)
        {
            gameBtnArr[i] = operBtnArr[i].gameObject;
        }

        operBack[0] = this.objSelectShow.transform.Find("back1").GetComponent<UISprite>();
        operBack[1] = this.objSelectShow.transform.Find("back2").GetComponent<UISprite>();
        for (int i = 0; i < 3; i++)
        {
            tingBack[i, 0] = this.objTingShow[i].transform.Find("back1").GetComponent<UISprite>();
            tingBack[i, 1] = this.objTingShow[i].transform.Find("back2").GetComponent<UISprite>();
        }

        // Strip tiles report clicks and hovers through eventPai. The second argument selects send,
        // highlight or recolour in OperPai_Click.
        foreach (Majiang m in operPaiArr)
        {
            m.eventPai += OperPai_Click;
            m.EventsEnable = true;
        }
        this.liangdao.gameObject.SetActive(false);
        // Init runs last, so the panel starts with every button, strip and message hidden.
        Init();
    }

    public void HideShowTing(int idx)
    {
        objTingShow[idx].SetActive(false);
    }

    /// <summary>
    /// 操作牌的鼠标点击0，备用 ，指向1
    /// </summary>
    /// <param name="val"></param>
    private void OperPai_Click(Majiang val, int way)
    {
        byte fromseat = 0;
        DeskData dd = GameRun.Self.currDeskData;
        // Owner is the option's index in CurrOper, set by showOperSelect. Every tile of a
        // three-tile chi group therefore resolves to the same option and sends its Pai.
        PlayerOper po = GameRun.Self.mjHelper.CurrOper[val.Owner];
        switch (way)
        {
            //点击0
            case 0:
                // Gang options carry an extra byte. For a gang from a discard it comes from the
                // current player's seat: 3, 2 or 1 map to their PaiGang values, and any other seat
                // maps to GSZJ. For a bugang it depends on whether the tile is in BugangPaiNoFen.
                // Other operations send 0.
                switch (po.Oper)
                {
                    case PaiOper.OPER_MGANG:
                        switch (dd.CurrPlayerSeat)
                        {
                            case 3:
                                fromseat = (byte)PaiGang.GSCR;
                                break;
                            case 2:
                                fromseat = (byte)PaiGang.GSCD;
                                break;
                            case 1:
                                fromseat = (byte)PaiGang.GSXJ;
                                break;
                            default:
                                fromseat = (byte)PaiGang.GSZJ;
                                break;
                        }
                        break;
                    case PaiOper.OPER_BGANG:
                        if (dd.BugangPaiNoFen.Contains(val.PaiVal))
                            fromseat = (byte)PaiGang.GSBG;
                        else
                            fromseat = (byte)PaiGang.GSBG_FEN;
                        break;
                    case PaiOper.OPER_AGANG:
                        fromseat = (byte)PaiGang.GSAG;
                        break;
                } 
                GameMsg.Self.SendMsg_4_21(po.Oper, po.Pai, fromseat);
                PaiArr.ReColor();
                Hide();
                break;
            //点击1
            case 1:
                GameRun.Self.ActiveOperPai(po);
                break;
            //点击2
            case 2:
                PaiArr.ReColor();
                break;
        }
    }

    /// <summary>
    /// Fuller reset than Hide. It also deactivates the whole button container, the per-seat TingArr
    /// markers, anpuqueren and the message label.
    /// </summary>
    public void Init()
    {
        errTipsTxt.enabled = false;
        if (objBtnArr.activeSelf)
            objBtnArr.SetActive(false);

        if (objDqueShow.activeSelf)
            objDqueShow.SetActive(false);

        if (objSelectShow.activeSelf)
            objSelectShow.SetActive(false);
        
        for (int i = 0; i < 3; i++)
        {
            if (objTingShow[i].activeSelf)
                objTingShow[i].SetActive(false);
            if (TingArr[i].activeSelf)
                TingArr[i].SetActive(false);
        }

        anpuqueren.SetActive(false);
        message.SetActive(false);
    }

    /// <summary>
    /// 隐藏操作界面
    /// </summary>
    public void Hide()
    {
        // Hides the buttons one by one but leaves their container active, so ShowOper can show
        // them again without touching objBtnArr. TingArr markers are left as they are.
        errTipsTxt.enabled = false;
        if (objDqueShow.activeSelf)
            objDqueShow.SetActive(false);

        if (objSelectShow.activeSelf)
            objSelectShow.SetActive(false);

        for (int i = 0; i < 7; i++)
        {
            gameBtnArr[i].SetActive(false);
        }
        if (this.liangdao.gameObject.activeSelf)
        {
            this.liangdao.gameObject.SetActive(false);
        }
        foreach (GameObject g in objTingShow)
        {
            g.SetActive(false);
        }
    }

    /// <summary>
    /// Runs as a coroutine so it can wait for mjHelper to finish its hu check before reading the
    /// options.
    /// </summary>
    public void CheckOper(bool flgdachu, byte val)
    {
        StartCoroutine(checkOper(flgdachu, val));
    }
    /// <summary>
    /// Timeout path. It has an effect only while the guo button is visible, because sm_guo_click
    /// checks that first.
    /// </summary>
    public void DaojishiOver()
    {
        sm_guo_click();
    }
    /// <summary>
    /// Remembers whether the last checkOper asked for a guo to be sent. sm_guo_click consults it
    /// later.
    /// </summary>
    bool flgNeedSendGuo = false;
    IEnumerator checkOper(bool needSendguo, byte val)
    {
        MJHelper mjhelper = GameRun.Self.mjHelper;
        DeskData data = GameRun.Self.currDeskData;
        flgNeedSendGuo = needSendguo;

        // Re-checks once per frame until IsAskingHu clears.
        while (mjhelper.IsAskingHu)
            yield return 1;

        List<PlayerOper> ret = mjhelper.CurrOper;
        if (ret.Count > 0)
        {
            int huidx = -1;
            for (byte i = 0; i < ret.Count; i++)
            {
                if (ret[i].Oper == PaiOper.OPER_HU)
                {
                    huidx = i;
                    break;
                }
            }
            ShowOper(ret);

            // A countdown of type 1 starts only when the player cannot discard. sm_guo_click hides
            // the countdown only when its type is 1.
            if (!GameRun.Self.CanChupai)
            {
                uiDaojishi.Self.ShowOper(1, 8);
            }
        }
        else if (needSendguo)
        {
            // With nothing offered, guo is sent at once, without showing any buttons.
            GameMsg.Self.SendMsg_4_21(PaiOper.OPER_GUO, 0, 0);
        }
    }

    public void checkOper(List<PlayerOper> pop)
    {
        ShowOper(pop);
    }

    public void ShowTipsErr()
    {
        // Shows the tip fully opaque, then fades it to transparent over 1 s after a 2 s delay.
        errTipsTxt.enabled = true;
        errTipsTxt.alpha = 1f;
        TweenAlpha ta = TweenAlpha.Begin(errTipsTxt.gameObject, 1f, 0f);
        ta.delay = 2f;
    }

    public void ShowTingBtn(bool val)
    {
        GameObject tingobj = operBtnArr[5].gameObject;
        if (tingobj.activeSelf != val)
            tingobj.SetActive(val);
    }

    private void ShowOper(List<PlayerOper> ret)
    {
        // Indexed like operBtnArr 0–5. No case sets index 5, so ShowOper always hides the ting
        // button, and ShowTingBtn has to turn it back on.
        bool[] showbtn = new bool[6] { false, false, false, false, false, false };
        // The hu sound replaces the default as soon as any hu option is present.
        string chupaiflag = "btnChi";
        if (ret.Count > 0)
        {
            foreach (PlayerOper po in ret)
            {
                switch (po.Oper)
                {
                    case PaiOper.OPER_CHI_L:
                    case PaiOper.OPER_CHI_M:
                    case PaiOper.OPER_CHI_R:
                        break;
                    case PaiOper.OPER_PENG:
                        showbtn[1] = true;
                        showbtn[4] = true;
                        break;
                    case PaiOper.OPER_MGANG:
                    case PaiOper.OPER_BGANG:
                    case PaiOper.OPER_AGANG:
                    case PaiOper.OPER_PIZI:
                    case PaiOper.OPER_LAIZIG:
                        showbtn[2] = true;
                        showbtn[4] = true;
                        break;
                    case PaiOper.OPER_BUHUA:
                        break;
                    case PaiOper.OPER_JIABEI:
                        break;
                    case PaiOper.OPER_HU:
                        chupaiflag = "btnHu";
                        showbtn[3] = true;
                        showbtn[4] = true;
                        break;
                    case PaiOper.OPER_TING:
                        break;
                    case PaiOper.OPER_LIANGDAO:
                        showbtn[0] = true;
                        break;
                    case PaiOper.OPER_GUO:
                        showbtn[4] = true;
                        break;
                }
            }
            SoundHelper.Self.PlaySound(chupaiflag);
            int ii = 0;
            // Visible buttons are placed from the highest index down, the first at x 0 and each
            // later one a further Offset left. For example, hu with guo and gang puts guo at 0, hu
            // at -94 and gang at -188.
            for (int i = 5; i > -1; i--)
            {
                if (showbtn[i])
                {
                    operBtnArr[i].localPosition = Offset * ii++;
                }
                gameBtnArr[i].SetActive(showbtn[i]);
            }
            objBtnArr.SetActive(true);
        }
    }

    /// <summary>
    /// 隐藏操作按钮界面
    /// </summary>
    public void HideOper()
    {
        // Covers all seven entries, including anpuqueren, but leaves the strips and labels alone.
        for (int i = 0; i < gameBtnArr.Length; i++)
        {
            gameBtnArr[i].SetActive(false);
        }
    }

    /// <summary>
    /// 吃牌点击
    /// </summary>
    public void sm_chi_click()
    {
        List<PlayerOper> pop = GameRun.Self.mjHelper.CurrOper;
        if (pop.Count > 0)
        {
            List<int> chiarr = new List<int>();
            for (int i = 0; i < pop.Count; i++)
            {
                if (pop[i].Oper == PaiOper.OPER_CHI_L || pop[i].Oper == PaiOper.OPER_CHI_M || pop[i].Oper == PaiOper.OPER_CHI_R)
                {
                    chiarr.Add(i);
                }
            }
            // Several chi options open the tile picker, and a single one is sent directly. With
            // none, nothing happens.
            if (chiarr.Count > 1)
            {
                showOperSelect(chiarr, true);
            }
            else if (chiarr.Count == 1)
            {
                PaiArr.ReColor();
                GameMsg.Self.SendMsg_4_21(pop[chiarr[0]].Oper, pop[chiarr[0]].Pai, 0);
                uiDaojishi.Self.Hide();
                Hide();
            }
        }
    }

    /// <summary>
    /// 碰牌点击
    /// </summary>
    public void sm_peng_click()
    {
        List<PlayerOper> pop = GameRun.Self.mjHelper.CurrOper;
        if (pop.Count > 0)
        {
            // Only the first peng option is sent. The panel is hidden even if none was found.
            for (int i = 0; i < pop.Count; i++)
            {
                if (pop[i].Oper == PaiOper.OPER_PENG)
                {
                    PaiArr.ReColor();
                    GameMsg.Self.SendMsg_4_21(pop[i].Oper, pop[i].Pai, 0);
                    uiDaojishi.Self.Hide();
                    break;
                }
            }
        }
        Hide();
    }

    /// <summary>
    /// 杠牌点击
    /// </summary>
    public void sm_gang_click()
    {
        List<PlayerOper> pop = GameRun.Self.mjHelper.CurrOper;
        if (pop.Count > 0)
        {
            List<int> gangarr = new List<int>();
            for (int i = 0; i < pop.Count; i++)
            {
                if (pop[i].Oper == PaiOper.OPER_LAIZIG || pop[i].Oper == PaiOper.OPER_BGANG || pop[i].Oper == PaiOper.OPER_AGANG || pop[i].Oper == PaiOper.OPER_PIZI || pop[i].Oper == PaiOper.OPER_MGANG)
                {
                    gangarr.Add(i);
                }
            }

            // Same rule as chi: with several gang-type options the player picks a tile, otherwise
            // the only one is sent with its computed byte.
            if (gangarr.Count > 1)
            {
                showOperSelect(gangarr, false);
            }
            else if (gangarr.Count == 1)
            {
                byte fromseat = 0;
                PaiArr.ReColor();
                DeskData dd = GameRun.Self.currDeskData;
                PlayerOper pper = pop[gangarr[0]];
                switch (pper.Oper)
                {
                    case PaiOper.OPER_MGANG:
                        switch (dd.CurrPlayerSeat)
                        {
                            case 3:
                                fromseat = (byte)PaiGang.GSCR;
                                break;
                            case 2:
                                fromseat = (byte)PaiGang.GSCD;
                                break;
                            case 1:
                                fromseat = (byte)PaiGang.GSXJ;
                                break;
                            default:
                                fromseat = (byte)PaiGang.GSZJ;
                                break;
                        }
                        break;
                    case PaiOper.OPER_BGANG:
                        if (dd.BugangPaiNoFen.Contains(pper.Pai))
                            fromseat = (byte)PaiGang.GSBG;
                        else
                            fromseat = (byte)PaiGang.GSBG_FEN;
                        break;
                    case PaiOper.OPER_AGANG:
                        fromseat = (byte)PaiGang.GSAG;
                        break;
                }

                GameMsg.Self.SendMsg_4_21(pper.Oper, pper.Pai, fromseat);
                uiDaojishi.Self.Hide();
                Hide();
            }
        }
    }
    /// <summary>
    /// 胡牌点击
    /// </summary>
    public void sm_hu_click()
    {
        List<PlayerOper> pop = GameRun.Self.mjHelper.CurrOper;
        DeskData dd = GameRun.Self.currDeskData;
        if (pop.Count > 0)
        {
            for (int i = 0; i < pop.Count; i++)
            {
                if (pop[i].Oper == PaiOper.OPER_HU)
                {
                    byte fromseat = 0;
                    // Sends the current player's seat unless CurrPlayerIndex is 0, in which case
                    // it sends 4.
                    if (dd.CurrPlayerIndex != 0)
                    {
                        fromseat = dd.CurrPlayerSeat;
                    }
                    else
                    {
                        fromseat = 4;
                    }
                    GameMsg.Self.SendMsg_4_21(pop[i].Oper, pop[i].Pai, fromseat);
                    break;
                }
            }
        }
        Hide();
    }

    /// <summary>
    /// 过牌点击
    /// </summary>
    public void sm_guo_click()
    {
        // The visible guo button acts as the gate, so the timeout and click paths cannot act when
        // guo is not offered.
        if (gameBtnArr[4].activeSelf)
        {
            if (uiDaojishi.Self.currOperType == 1)
            {
                uiDaojishi.Self.Hide();
            }
            // The guo message goes out only if the last checkOper call requested it.
            if (flgNeedSendGuo)
            {
                GameMsg.Self.SendMsg_4_21(PaiOper.OPER_GUO, 0, 0);
            }

            if (GameRun.Self.canliangdao)
            {
                GameRun.Self.LiangDaoGuo();
            }

            Hide();
        }
    }

    /// <summary>
    /// 晾牌按钮
    /// </summary>
    public void sm_Liangdao_click()
    {
        // Enters the liangdao flow. The label and the anpuqueren transform are handed to GameRun.
        // ShowOper with a single guo option then hides buttons 0–5 except guo and places guo at x
        // 0.
        GameRun.Self.isliangpaiing = true;
        operBtnArr[5].gameObject.SetActive(false);
        GameRun.Self.LiangDaoCaozuo(liangdao, operBtnArr[6]);
        for (int i = 0; i < 4; i++)
        {
            operBtnArr[i].gameObject.SetActive(false);
        }
        PlayerOper pper = new PlayerOper(0, PaiOper.OPER_GUO, 0);
        List<PlayerOper> pop = new List<PlayerOper>();
        pop.Add(pper);
        ShowOper(pop);
    }

    /// <summary>
    /// 按铺按钮
    /// </summary>
    public void sm_Anpu_click()
    {
        // Hide runs first and clears all seven buttons and the label. Only guo and anpuqueren are
        // then shown again, with the label text changed. The GameRun and mjHelper calls follow in
        // this order after isAnpuing is cleared.
        this.Hide();
        operBtnArr[4].gameObject.SetActive(true);
        operBtnArr[6].gameObject.SetActive(true);
        this.liangdao.text = GameString.cnString.Liang_dachu;
        this.liangdao.gameObject.SetActive(true);
        GameRun.Self.isAnpuing = false;
        GameRun.Self.mjHelper.CheckAnpuafter();
        GameRun.Self.LiangDaoHandPai();
    }

    #region 鼠标移动上去显示渲染
    /// <summary>
    /// 吃牌鼠标移动
    /// </summary>
    public void sm_chi_MouseIn()
    {
        List<PlayerOper> pop = GameRun.Self.mjHelper.CurrOper;
        if (pop.Count > 0)
        {
            List<int> chiarr = new List<int>();
            for (int i = 0; i < pop.Count; i++)
            {
                if (pop[i].Oper == PaiOper.OPER_CHI_L || pop[i].Oper == PaiOper.OPER_CHI_M || pop[i].Oper == PaiOper.OPER_CHI_R)
                {
                    chiarr.Add(i);
                }
            }
            // Highlighting happens only when there is exactly one choice. With several, the picker
            // tiles do their own highlighting.
            if (chiarr.Count == 1)
            {
                GameRun.Self.ActiveOperPai(pop[chiarr[0]]);
            }
        }
    }
    /// <summary>
    /// 碰牌鼠标移动
    /// </summary>
    public void sm_peng_MouseIn()
    {
        if (GameRun.Self == null)
            return;

        if (GameRun.Self == null)
            return;
        List<PlayerOper> pop = GameRun.Self.mjHelper.CurrOper;
        if (pop.Count > 0)
        {
            for (int i = 0; i < pop.Count; i++)
            {
                if (pop[i].Oper == PaiOper.OPER_PENG)
                {
                    GameRun.Self.ActiveOperPai(pop[i]);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// 杠牌鼠标移动
    /// </summary>
    public void sm_gang_MouseIn()
    {
        if (GameRun.Self == null)
            return;
        List<PlayerOper> pop = GameRun.Self.mjHelper.CurrOper;

        if (pop.Count > 0)
        {
            List<int> gangarr = new List<int>();
            for (int i = 0; i < pop.Count; i++)
            {
                if (pop[i].Oper == PaiOper.OPER_LAIZIG || pop[i].Oper == PaiOper.OPER_BGANG || pop[i].Oper == PaiOper.OPER_AGANG || pop[i].Oper == PaiOper.OPER_PIZI || pop[i].Oper == PaiOper.OPER_MGANG)
                {
                    gangarr.Add(i);
                }
            }

            if (gangarr.Count == 1)
            {
                GameRun.Self.ActiveOperPai(pop[gangarr[0]]);
            }
        }
    }
    /// <summary>
    /// 移走清除显示的渲染颜色
    /// </summary>
    public void sm_Btn_MouseOut()
    {
        PaiArr.ReColor();
    }
    #endregion

    /// <summary>
    /// 听牌点击
    /// </summary>
    public void sm_Ting_MouseClick()
    {
        // Active only while the player may discard. It highlights the first ting option.
        if (GameRun.Self.CanChupai)
        {
            List<PlayerOper> pop = GameRun.Self.mjHelper.CurrOper;
            foreach (PlayerOper p in pop)
            {
                if (p.Oper == PaiOper.OPER_TING)
                {
                    GameRun.Self.ActiveOperPai(p);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 听牌提示鼠标移上
    /// </summary>
    public void sm_Ting_MouseIn()
    {
        // Seat 0's list is always shown while the player cannot discard. While they can, it is
        // shown only if that seat's Liangdao flag is set. The two handlers below apply the same
        // rule to seats 1 and 2.
        if (!GameRun.Self.CanChupai)
        {
            showTingArr(GameRun.Self.mjHelper.CurrCanhuPai[0], 0);
        }
        else
        {
            if (GameRun.Self.Liangdao[0])
                showTingArr(GameRun.Self.mjHelper.CurrCanhuPai[0], 0);
        }
    }

    /// <summary>
    /// 听牌提示鼠标移走
    /// </summary>
    public void sm_Ting_MouseOut()
    {
        for (int i = 0; i < 3; i++)
        {
            if (objTingShow[i].activeSelf)
                objTingShow[i].SetActive(false);
        }
    }
    /// <summary>
    /// 下家听牌鼠标移到
    /// </summary>
    public void sm_Tingp1_MouseIn()
    {
        if (!GameRun.Self.CanChupai)
        {
            showTingArr(GameRun.Self.mjHelper.CurrCanhuPai[1], 1);
        }
        else
        {
            if (GameRun.Self.Liangdao[1])
                showTingArr(GameRun.Self.mjHelper.CurrCanhuPai[1], 1);
        }
    }
    /// <summary>
    /// 对家听牌鼠标移到
    /// </summary>
    public void sm_Tingp2_MouseIn()
    {
        if (!GameRun.Self.CanChupai)
        {
            showTingArr(GameRun.Self.mjHelper.CurrCanhuPai[2], 2);
        }
        else
        {
            if (GameRun.Self.Liangdao[2])
                showTingArr(GameRun.Self.mjHelper.CurrCanhuPai[2], 2);
        }
    }

    #region 显示碰杠或者吃牌时的显示选择

    /// <summary>
    /// Hides only the picker, leaving the buttons as they are.
    /// </summary>
    public void HideOperSelect()
    {
        objSelectShow.SetActive(false);
    }

    /// <summary>
    /// Fills the picker strip from the right. Chi groups take three tiles each, 45 apart, with 5
    /// extra between groups. Gang tiles take one each, 50 apart. Both start at x -40. The strip's
    /// two backgrounds are then sized from the final position.
    /// </summary>
    private void showOperSelect(List<int> idxs, bool operchi)
    {
        int checkOperChi = 45; //吃碰杠时图片有效宽度，和实际大小差距
        int checkOperInterval = 5; //前后牌组间距间隔
        
        int startpos = 0;
        List<PlayerOper> pop = GameRun.Self.mjHelper.CurrOper;

        foreach (Majiang m in operPaiArr)
        {
            m.gameObject.SetActive(false);
        }

        if (operchi)
        {
            // Example with two chi options: tiles 5, 4 and 3 go to -40, -85 and -130, and tiles 2,
            // 1 and 0 go to -180, -225 and -270. startpos ends at -320.
            int ipaiArr = idxs.Count * 3 - 1;
            startpos = -40;
            for (int i = 0; i < idxs.Count; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    operPaiArr[ipaiArr].transform.localPosition = new Vector3(startpos, 0, 0);
                    operPaiArr[ipaiArr--].Visible = true;

                    startpos -= checkOperChi;
                }
                startpos -= checkOperInterval;
            }

            // Group i fills tiles i*3 to i*3+2 with Pai, Pai+1 and Pai+2. Lower indices sit
            // further left, so the values rise left to right.
            for (int i = 0; i < idxs.Count; i++)
            {
                byte fstVal = pop[idxs[i]].Pai;

                operPaiArr[(i * 3)].PaiVal = fstVal;
                operPaiArr[(i * 3)].Owner = (byte)idxs[i];

                operPaiArr[(i * 3 + 1)].PaiVal = (byte)(fstVal + 1);
                operPaiArr[(i * 3 + 1)].Owner = (byte)idxs[i];

                operPaiArr[(i * 3 + 2)].PaiVal = (byte)(fstVal + 2);
                operPaiArr[(i * 3 + 2)].Owner = (byte)idxs[i];
            }
        }
        else
        {
            // Example with two gang options: tile 1 goes to -40 and tile 0 to -90, and startpos
            // ends at -140.
            int ipaiArr = idxs.Count - 1;
            startpos = -40;
            for (int i = 0; i < idxs.Count; i++)
            {
                operPaiArr[ipaiArr].transform.localPosition = new Vector3(startpos, 0, 0);
                operPaiArr[ipaiArr--].Visible = true;

                startpos -= checkOperChi + checkOperInterval;
            }

            for (int i = 0; i < idxs.Count; i++)
            {
                operPaiArr[i].PaiVal = pop[idxs[i]].Pai;
                operPaiArr[i].Owner = (byte)idxs[i];
            }
        }
        objSelectShow.SetActive(true);

        // While picking, only guo stays available besides the tiles, and the countdown gets 5
        // more.
        gameBtnArr[0].SetActive(false);
        gameBtnArr[1].SetActive(false);
        gameBtnArr[2].SetActive(false);
        gameBtnArr[3].SetActive(false);
        gameBtnArr[4].SetActive(true);

        // The two chi options above give widths 310 and 290. The two gangs give 130 and 110.
        this.operBack[0].width = -startpos - 10;
        this.operBack[1].width = -startpos - 30;
        uiDaojishi.Self.ShowOperAddTime(5);
    }
    #endregion

    #region 显示听牌或报听显示

    /// <summary>
    /// Shows one seat's ting tiles centred on x 0, each with its GetDeskNoShow count beneath. tArr
    /// can hold at most nine values, the label capacity per seat. A null list hides that seat's
    /// strip.
    /// </summary>
    public void showTingArr(List<byte> tArr, int lidx)
    {
        if (tArr != null)
        {
            objTingShow[lidx].SetActive(true);

            foreach (Majiang m in tingPaiArr[lidx])
            {
                m.gameObject.SetActive(false);
            }
            UILabel ul;
            // Enumerating the 2D array disables all 27 count labels, those of all three seats, not
            // only lidx.
            foreach (UILabel lab in this.paiNumArr)
            {
                ul = lab;
                ul.enabled = false;
            }

            int length = tArr.Count;
            // Centres the row: three tiles start at -(2*50)/2 = -50 and land at -50, 0 and 50.
            // (length-1)*50 is always even, so the halving is exact.
            Vector3 startpos = new Vector3(-(length - 1) * 50 / 2, 0, 0);
            int ii = 0;
            foreach (byte val in tArr)
            {
                this.tingPaiArr[lidx][ii].PaiVal = val;
                this.tingPaiArr[lidx][ii].gameObject.SetActive(true);
                this.tingPaiArr[lidx][ii].transform.localPosition = startpos;
                this.paiNumArr[lidx, ii].enabled = true;
                this.paiNumArr[lidx, ii].text = GameRun.Self.mjHelper.GetDeskNoShow(val).ToString();
                this.paiNumArr[lidx, ii].transform.localPosition = new Vector3(13, -18, -20) + startpos;
                startpos = startpos + new Vector3(50, 0, 0);

                ii++;
            }
            // Backgrounds grow by 50 per tile. Three tiles give widths 180 and 170.
            tingBack[lidx, 0].width = ii * 50 + 30;
            tingBack[lidx, 1].width = ii * 50 + 20;
            this.TingArr[lidx].SetActive(true);
        }
        else
        {
            objTingShow[lidx].SetActive(false);
        }
    }

    /// <summary>
    /// Clears both the strips and the per-seat markers, which Hide leaves alone.
    /// </summary>
    public void HideAllTing()
    {
        foreach (GameObject g in objTingShow)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in TingArr)
        {
            g.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// Held at button index 6, so Hide and HideOper switch it off along with the action buttons.
    /// </summary>
    public GameObject anpuqueren;

    public void showMessage(string msg)
    {
        // Both the stop and the start use the name string, which lets a new message cancel the
        // previous pending hide. Each message therefore stays for a full 1.5 s.
        StopCoroutine("messageHide");
        UILabel l = message.GetComponent<UILabel>();
        l.text = msg;
        message.SetActive(true);
        StartCoroutine("messageHide");
    }

    [SerializeField]
    GameObject message;
    IEnumerator messageHide()
    {
        yield return new WaitForSeconds(1.5f);
        message.SetActive(false);
    }
}
