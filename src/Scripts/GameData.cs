/*
 * Decodes three win (hu) bitmasks into display names, fan values and scores. GameHuRet.Init picks
 * one hand pattern through ranked, mutually exclusive flag checks, fills huname and hufanshu with
 * one entry per item, adds up jiafanshu and multiplies the sum by chengfanshu into zongfanshu,
 * then works out defen from fields set beforehand and from GameRun.Self. GetHuName then joins the
 * names with the gen count and the win-way label. SuanfenRet works per seat: Sethutype fills that
 * seat's name and fan lists, with each flag counted on its own, updates shared fields such as
 * zimo, isdianpao and huSoundId, and tests the product of the fans against fengdinglevel.
 * AllAddAniString, run after Sethutype for the same seat, copies the name/fan pairs into ani0 and
 * ani1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
//************** 胡牌返回的数据结构 **************
public class GameHuRet
{
    /// <summary>
    /// Stays -1 until Init matches a pattern. Init writes codes 0 to 13, and 0 is shared by several
    /// patterns, so the code alone does not identify one pattern.
    /// </summary>
    public int HuPaiTyp = -1;       // 胡牌牌型
    public string[] userNames = new string[3]; // 所有玩家的名字
    /// <summary>
    /// 1 by default and after DIANPAO. Init sets 2 for ZIMO, 3 for GANGKAI, 4 for GANGPAO and 5 for
    /// QIANGGANG, and GetHuName adds a label only for 2 to 5.
    /// </summary>
    public int huway = 1;// 胡牌方式
    public List<string> huname = new List<string>(); //胡牌喻意
    //胡牌说明
    public List<string> hufanshu = new List<string>();		//所有玩家胡牌方式及倍数
    public List<int> jiafanshu = new List<int>();		//所有玩家胡牌方式及倍数
    public List<int> chengfanshu = new List<int>();		//所有玩家胡牌方式及倍数
    /// <summary>
    /// None of fangjiandijin, caifubeilv, winfan or losecount is assigned in this class, so they
    /// must be set before Init multiplies them into defen.
    /// </summary>
    public int fangjiandijin;//房间低金
    public int caifubeilv;//财富倍率
    public int winfan;//胡牌总返
    public byte losecount;// 出局玩家人数
    /// <summary>
    /// Ranges 0 to 3. The highest GENG bit present wins.
    /// </summary>
    public byte daigen;// 带跟数
    public long defen;// 1个玩家棋牌得分
    /// <summary>
    /// Sum of jiafanshu, then multiplied by each chengfanshu entry. See the trace at the end of
    /// Init.
    /// </summary>
    public int zongfanshu;			//总番数 

    /// <summary>
    /// Same value as TIAN_HU, but the two are tested against different masks: this one against
    /// hutype0, TIAN_HU against hutype1.
    /// </summary>
    private const long HFO_WIN = 0x8000L;//天胡
    private const long HFO_QIDUI = 0x80L;          // 七对
    private const long HFO_PPH = 0x04L;            // 碰碰胡
    private const long HFO_PH = 0x01L;             // 平胡,屁胡

    // hutype1
    private const long YINGHU = 0x80000000L;
    private const long ZIMO = 0x40000000L;            // 自摸
    private const long DIANPAO = 0x20000000L;            // 点炮, 仅在一炮多响时指定
    private const long GANGKAI = 0x10000000L;            // 杠开
    private const long HAIDILAO = 0x08000000L;            // 海底捞
    private const long QIANGGANG = 0x04000000L;            // 抢杠
    private const long BUHUA = 0x02000000L;            // 补花
    private const long MENQING = 0x01000000L;           // 门清
    private const long HFO_19 = 0x00800000L;              // 19
    private const long HFO_JYS = 0x00400000L;            // 将一色
    private const long LONG1 = 0x00200000L;            // 龙七对
    private const long LONG2 = 0x00100000L;            // 双龙七对
    private const long LONG3 = 0x00080000L;            // 三龙七对

    private const long GENG1 = 0x00040000L;         // 带跟1
    private const long GENG2 = 0x00020000L;       // 带跟2
    private const long GENG3 = 0x00010000L;          // 带跟3

    private const long TIAN_HU = 0x00008000L;            // 天胡
    private const long DI_HU = 0x00004000L;            // 地胡
    private const long GANGPAO = 0x00002000L;            // 杠跑
    // hutype2

    private const long HFO_QYS = 0x01L;            // 清一色

    /// <summary>
    /// Joins the names, then the gen text, then the win-way label. For example, names A and B with
    /// huway 2 give " A B" plus the self-draw text; Trim removes the leading space.
    /// </summary>
    public string GetHuName()
    {
        string name = string.Empty;
        foreach (string item in huname)
        {
            // Empty names are skipped so they do not leave double spaces.
            if (!item.Equals(string.Empty))
            {
                name = name + " " + item;
            }
        }
        // The gen text is appended with no separator, so any spacing must come from the sf_daigen
        // format.
        if (daigen > 0)
        {
            name += string.Format(GameString.cnString.sf_daigen, daigen);
        }
        // huway 1, the default and the DIANPAO case, adds no label.
        if (huway == 2)
        {
            name = name + " " + GameString.cnString.Sf_zimo;
        }
        else if (huway == 3)
        {
            name = name + " " + GameString.cnString.sf_gangkai;
        }
        else if (huway == 4)
        {
            name = name + " " + GameString.cnString.sf_gangpao;
        }
        else if (huway == 5)
        {
            name = name + " " + GameString.cnString.Hu_QiangGang;
        }
        return name.Trim();
    }

    /// <summary>
    /// The four lists are cleared first so entries from an earlier call do not carry over into the
    /// names or the fan total.
    /// </summary>
    public void Init(long hutype0, long hutype1, long hutype2)
    {
        huname.Clear();
        hufanshu.Clear();
        jiafanshu.Clear();
        chengfanshu.Clear();
        bool isPPH = false;
        bool isQinDui = false;
        bool isTianhu = false;
        bool is19 = false;
        bool isJYS = false;
        byte islongpai = 0;
        bool isQYS = false;
        //hutype0(  )
        if ((hutype0 & HFO_PPH) > 0)
        {
            isPPH = true;
        }
        else if ((hutype0 & HFO_QIDUI) > 0)
        {
            isQinDui = true;
        }
        else if ((hutype0 & HFO_WIN) > 0)
        {
            isTianhu = true;
        }
        //hutype1(  )
        if ((hutype1 & HFO_19) > 0)
        {
            is19 = true;
        }
        else if ((hutype1 & HFO_JYS) > 0)
        {
            isJYS = true;
        }
        // The highest long count present wins: LONG3, then LONG2, then LONG1.
        if ((hutype1 & LONG3) > 0)
        {
            islongpai = 3;
        }
        else if ((hutype1 & LONG2) > 0)
        {
            islongpai = 2;
        }
        else if ((hutype1 & LONG1) > 0)
        {
            islongpai = 1;
        }
        if ((hutype1 & HFO_QYS) > 0)
        {
            isQYS = true;
        }
        // Tian hu and di hu add a x4 multiplier that does not depend on the pattern. The HuPaiTyp
        // of 0 set here is overwritten by any pattern branch below that matches.
        if ((hutype1 & TIAN_HU) > 0)
        {
            HuPaiTyp = 0;
            huname.Add(GameString.cnString.Hu_TianHu);
            hufanshu.Add("x4");
            chengfanshu.Add(4);
        }
        else if ((hutype1 & DI_HU) > 0)
        {
            HuPaiTyp = 0;
            huname.Add(GameString.cnString.Hu_DiHu);
            hufanshu.Add("x4");
            chengfanshu.Add(4);
        }
        // The first matching bit decides huway. If none of the five bits is set, huway keeps its
        // current value (1 on a new object).
        if ((hutype1 & ZIMO) > 0)
        {
            huway = 2;
        }
        else if ((hutype1 & DIANPAO) > 0)
        {
            huway = 1;
        }
        else if ((hutype1 & GANGKAI) > 0)
        {
            huway = 3;
        }
        else if ((hutype1 & GANGPAO) > 0)
        {
            huway = 4;
        }
        else if ((hutype1 & QIANGGANG) > 0)
        {
            huway = 5;
        }
        // If no GENG bit is set, daigen keeps its current value.
        if ((hutype1 & GENG3) > 0)
        {
            daigen = 3;
        }
        else if ((hutype1 & GENG2) > 0)
        {
            daigen = 2;
        }
        else if ((hutype1 & GENG1) > 0)
        {
            daigen = 1;
        }

        // Pattern chain: peng peng hu first, then 19 without qi dui, then the qi dui family, then
        // the WIN-only case. At most one branch adds to jiafanshu.
        if (isPPH)
        {
            // Within peng peng hu, QYS outranks JYS; either gives 8 fan, and a plain hand gives 2.
            if (isQYS)
            {
                HuPaiTyp = 1;
                huname.Add(GameString.cnString.Hu_QingDuiZi);
                hufanshu.Add("8" + GameString.cnString.Sf_fan);
                jiafanshu.Add(8);
            }
            else if (isJYS)
            {
                HuPaiTyp = 2;
                huname.Add(GameString.cnString.Hu_JiangDuiZi);
                hufanshu.Add("8" + GameString.cnString.Sf_fan);
                jiafanshu.Add(8);
            }
            else
            {
                HuPaiTyp = 3;
                huname.Add(GameString.cnString.Hu_PengPengHu);
                hufanshu.Add("2" + GameString.cnString.Sf_fan);
                jiafanshu.Add(2);
            }
        }
        else if (is19 && !isQinDui)     //幺九七对在七对里算
        {
            if (!isQinDui)
            {
                HuPaiTyp = 0;
                huname.Add(GameString.cnString.Hu_QuanDaiYao);
                hufanshu.Add("4" + GameString.cnString.Sf_fan);
                jiafanshu.Add(4);
            }
        }
        else if (isQinDui)
        {
            // Qing yi se qi dui doubles with each long: 16, 32, 64 and 128 fan for 0 to 3 longs.
            if (isQYS)
            {
                if (islongpai == 0)
                {
                    HuPaiTyp = 4;
                    huname.Add(GameString.cnString.Hu_QingQiDui);
                    hufanshu.Add("16" + GameString.cnString.Sf_fan);
                    jiafanshu.Add(16);
                }
                else if (islongpai == 1)
                {
                    HuPaiTyp = 5;
                    huname.Add(GameString.cnString.Hu_QingLongQiDui);
                    hufanshu.Add("32" + GameString.cnString.Sf_fan);
                    jiafanshu.Add(32);
                }
                else if (islongpai == 2)
                {
                    HuPaiTyp = 6;
                    huname.Add(GameString.cnString.Hu_QingYiSe + GameString.cnString.Hu_Shuanglong + GameString.cnString.Hu_QiDui);
                    hufanshu.Add("64" + GameString.cnString.Sf_fan);
                    jiafanshu.Add(64);
                }
                else if (islongpai == 3)
                {
                    HuPaiTyp = 7;
                    huname.Add(GameString.cnString.Hu_QingYiSe + GameString.cnString.Hu_Sanlong + GameString.cnString.Hu_QiDui);
                    hufanshu.Add("128" + GameString.cnString.Sf_fan);
                    jiafanshu.Add(128);
                }
            }
            else if (isJYS)
            {
                if (islongpai == 2)
                {
                    HuPaiTyp = 0;
                    huname.Add(GameString.cnString.Hu_JiangYiSe + GameString.cnString.Hu_Shuanglong + GameString.cnString.Hu_QiDui);
                    hufanshu.Add("64" + GameString.cnString.Sf_fan);
                    jiafanshu.Add(64);
                }
                else if (islongpai == 3)
                {
                    HuPaiTyp = 0;
                    huname.Add(GameString.cnString.Hu_JiangYiSe + GameString.cnString.Hu_Sanlong + GameString.cnString.Hu_QiDui);
                    hufanshu.Add("128" + GameString.cnString.Sf_fan);
                    jiafanshu.Add(128);
                }
                else
                {
                    HuPaiTyp = 0;
                    huname.Add(GameString.cnString.Hu_JiangQiDui);
                    hufanshu.Add("32" + GameString.cnString.Sf_fan);
                    jiafanshu.Add(32);
                }
            } 
            else if (is19)
            {
                HuPaiTyp = 0;
                huname.Add(GameString.cnString.Hu_YaoJiuQiDui);
                hufanshu.Add("128" + GameString.cnString.Sf_fan);
                jiafanshu.Add(128);
            }
            else if (islongpai == 1)
            {
                HuPaiTyp = 8;
                huname.Add(GameString.cnString.Hu_LongQiDui);
                hufanshu.Add("8" + GameString.cnString.Sf_fan);
                jiafanshu.Add(8);
            }
            else if (islongpai == 2)
            {
                HuPaiTyp = 9;
                huname.Add(GameString.cnString.Hu_Shuanglong + GameString.cnString.Hu_QiDui);
                hufanshu.Add("16" + GameString.cnString.Sf_fan);
                jiafanshu.Add(16);
            }
            else if (islongpai == 3)
            {
                HuPaiTyp = 10;
                huname.Add(GameString.cnString.Hu_Sanlong + GameString.cnString.Hu_QiDui);
                hufanshu.Add("32" + GameString.cnString.Sf_fan);
                jiafanshu.Add(32);
            }
            else
            {
                HuPaiTyp = 11;
                huname.Add(GameString.cnString.Hu_QiDui);
                hufanshu.Add("4" + GameString.cnString.Sf_fan);
                jiafanshu.Add(4);
            }
        }
        else if (isTianhu)  //仅有胡天胡的情况下显示
        {
            if (isQYS)
            {
                HuPaiTyp = 12;
                huname.Add(GameString.cnString.Hu_QingYiSe);
                string s1 = "4" + GameString.cnString.Sf_fan;
                hufanshu.Add(s1);
                jiafanshu.Add(4);
            }
            else
            {
                HuPaiTyp = 13;
                huname.Add(GameString.cnString.Hu_PiHu);
                string s1 = "1"+ GameString.cnString.Sf_fan;
                hufanshu.Add(s1);
                jiafanshu.Add(1);
            }
        }   
        // Sum first, then product. Example: TIAN_HU with PPH and QYS gives jiafanshu [8] and
        // chengfanshu [4], so a new object's zongfanshu goes 8, then 32. If only the multiplier
        // was added, the result stays 0.
        foreach(int jia in jiafanshu)
        {
            zongfanshu += jia;
        }
        foreach (int cheng in chengfanshu)
        {
            zongfanshu *= cheng;
        } 
        // 算出棋牌得分
       defen = fangjiandijin * caifubeilv * winfan * losecount * GameRun.Self.currDeskData.JiaBeiVal[0];
    }
}
//************** 算分数据结构 **************
public class SuanfenRet
{
    /// <summary>
    /// A const int inside byte range, so it converts implicitly when added to the byte fan lists. A
    /// value above 255 would not compile there.
    /// </summary>
    private const int huazhufan = 16;
    public int caifubeilv;
    public int fengding;
    public bool showChaJiao;

    // hutype0
    private const long HFO_WIN = 0x8000L;
    private const long HFO_FYS = 0x40L;
    private const long HFO_QQR = 0x20L;
    private const long HFO_JYS = 0x10L;
    private const long HFO_HUANZ = 0x4000L;
    private const long HFO_SYQD = 0x800L;
    private const long HFO_SLQD = 0x400L;
    private const long HFO_LQD = 0x200L;
    private const long HFO_DSY = 0x100L;
    private const long HFO_XSY = 0x08L;
    private const long HFO_PPH = 0x04L;
    private const long HFO_QD = 0x02L;
    private const long HFO_PH = 0x01L;
    private const long HFO_SLQD1 = 0x2000L;
    private const long HFO_LQD1 = 0x1000L;

    // hutype1
    private const long YINGHU = 0x80000000L;
    private const long ZIMO = 0x40000000L;
    private const long DIANPAO = 0x20000000L;
    private const long GANGKAI = 0x10000000L;
    private const long HAIDILAO = 0x08000000L;
    /// <summary>
    /// Tested against hutype1 by Sethutype.
    /// </summary>
    private const long HAIDIPAO = 0x100L;
    private const long QIANGGANG = 0x04000000L;
    private const long BUHUA = 0x02000000L;
    private const long MENQING = 0x01000000L;
    private const long KWX = 0x00800000L;
    private const long M4G1 = 0x00400000L;
    private const long A4G1 = 0x00200000L;
    private const long SZY1 = 0x00100000L;
    private const long GANGPAO = 0x00080000L;
    private const long A4G12 = 0x00040000L;
    private const long A4G13 = 0x00020000L;
    /// <summary>
    /// Sethutype tests this bit in hutype1 to mark liangdao, and in hutype2 to pick the 16-fan step
    /// for the gang wins.
    /// </summary>
    private const long LIANGD = 0x1000L;
    private const long M4G12 = 0x2000L;
    private const long M4G13 = 0x4000L;
    private const long HFO_QYS = 0x01L;

    // hutype2
    private const long LIANGANG1 = 0x01L;
    private const long LIANGANG2 = 0x10L;
    private const long LIANGANG3 = 0x100L;
    private const long LIANGANG4 = 0x1000L;

    public int fangjiandijing;
    public string[] userNames = new string[3];
    public List<byte[]> MyHandsPai = new List<byte[]>();

    /// <summary>
    /// Default 4 lies outside seats 0 to 2 of the three-element arrays. Sethutype writes the seat
    /// index here for ZIMO or GANGKAI, and a later seat overwrites an earlier one.
    /// </summary>
    public byte zimo = 4;			// 座位号为自摸的玩家
    public bool ishuangzhuang = false;		// 双捉庄
    public int daipiao = 0;      // 是否有带票	
    /// <summary>
    /// One value for the whole object; each Sethutype call may rewrite it.
    /// </summary>
    public byte huSoundId = 58;   // 听牌音ID	
    public byte dianpao = 4;				// 座位号为放炮的玩家
    public byte Baohuseat = 10;               //支持查叫的玩家座位号
    public bool isdianpao = false;		// 放炮
    public bool[] isdafei = new bool[3];	//玩家有没有品字8喜(大飞)
    public string[] huName = new string[3];	//玩家所胡的牌
    public long[,] Hudefen = new long[3,3];		// 所有玩家的得分
    public long[] Chadefen = new long[3];		// 查叫的玩家得分
    public long[] defen = new long[3];			// 3个玩家总的得分
    public long[] Gangdefen = new long[3];		// 每个人的杠得分

    public int[] gangwinfan = new int[3];		// 赢家杠的番数
    public int[] ganglosefan = new int[3];		// 输家杠的番数
    /// <summary>
    /// Each seat's fan product is compared with this value. Left at 0, every seat is flagged.
    /// </summary>
    public int fengdinglevel;				//封顶番数
    public List<int> WinerIndex = new List<int>();

    /// <summary>
    /// Entries start as null. Sethutype creates the lists for its seat, so it must run before
    /// AllAddAniString reads that seat. Every flag adds one name and one fan, so the two lists stay
    /// the same length.
    /// </summary>
    public List<string>[] huname = new List<string>[3];		// 所有玩家的胡牌名字
    public List<byte>[] hufanshu = new List<byte>[3];		// 每个玩家胡的所有牌型(番数)	
    public int[] Allfanshu = new int[3];         //每个玩家所有番数相乘之后的结果
    public bool[] isfengding = new bool[3];      //每个玩家是是否达到封顶

    public List<byte>[] hu_chuqianIdx = new List<byte>[4];	//胡的那张牌,是出牌的索引
    public byte[] userpaiinfo = new byte[3];	//是胡牌还是还查叫，0代表胡牌 , 1代表查叫，3代表未胡且未查叫
    public int[] userfanshu = new int[3];
    public long[] gangfen = new long[3];		// 杠得分
    public long[] hupai = new long[3];			// 接炮玩家胡牌加的分
    public long[] piaoFen = new long[3];			//派出飘分
    public byte[] piaoCount = new byte[3]; 		//玩家选了飘几
    //亮到相关
    public bool[] isliangdao = new bool[3];			// 玩家是否亮到
    public byte[] liangdaobyte = new byte[3];     //亮到类型，下叫-1,未下叫-2,自摸加杠-2,明杠-4,暗杠-8,抢杠-16
    //亮到動畫
    public List<string>[] ani0 = new List<string>[3];			//胡牌特效字符串数组
    public List<string>[] ani1 = new List<string>[3];			//胡牌特效字符串数组

    /// <summary>
    /// Creates only the animation lists; the huname and hufanshu slots are filled by Sethutype.
    /// </summary>
    public SuanfenRet()
    {
        for (var i = 0; i < 3; i++)
        {
            ani0[i] = new List<string>();
            ani1[i] = new List<string>();
        }
        
    }
    public void Init()
    {
    }
    /// <summary>
    /// Replaces the seat's lists, then tests each flag on its own so fans stack. For example, PPH
    /// and QYS give the names PengPengHu and QingYiSe, fans [2, 4], and a product of 8.
    /// </summary>
    public void Sethutype(long hutype0, long hutype1, long hutype2, byte index)
    {
        huname[index] = new List<string>();
        hufanshu[index] = new List<byte>();
        Debug.Log("hutype0:"+ hutype0 + " hutype1:" + hutype1+ " hutype2:" + hutype2);
        // Only ever set to true here, and shared by all seats.
        if ((hutype0 & HFO_HUANZ) > 0)
        {
            ishuangzhuang = true;
            Debug.Log("Huangzhuangaaaaaa");
        }
        // hutype0
        if ((hutype0 & HFO_PPH) > 0)
        {
            Debug.Log("HFO_PPH");
            huname[index].Add(GameString.cnString.Hu_PengPengHu);
            hufanshu[index].Add(2);
        }
        // The QYS bit is read from hutype1.
        if ((hutype1 & HFO_QYS) > 0)
        {
            Debug.Log("HFO_QYS");
            huname[index].Add(GameString.cnString.Hu_QingYiSe);
            hufanshu[index].Add(4);
        }
        if ((hutype0 & HFO_QD) > 0)
        {
            Debug.Log("HFO_QD");
            huname[index].Add(GameString.cnString.Hu_QiDui);
            hufanshu[index].Add(4);
        }
        if ((hutype0 & HFO_XSY) > 0)
        {
            Debug.Log("HFO_XSY");
            huname[index].Add(GameString.cnString.Hu_XiaoSanYuan);
            hufanshu[index].Add(4);
        }
        if ((hutype0 & HFO_DSY) > 0)
        {
            Debug.Log("HFO_DSY");
            huname[index].Add(GameString.cnString.Hu_DaSanYuan);
            hufanshu[index].Add(8);
        }
        if ((hutype0 & HFO_SYQD) > 0)
        {
            Debug.Log("HFO_SYQD");
            huname[index].Add(GameString.cnString.Hu_SanYuan + GameString.cnString.Hu_QiDui);
            hufanshu[index].Add(huazhufan);
        }
        if ((hutype0 & HFO_SLQD) > 0)
        {
            Debug.Log("HFO_SLQD");
            huname[index].Add(GameString.cnString.Hu_Shuang + GameString.cnString.Hu_Long + GameString.cnString.Hu_QiDui);
            hufanshu[index].Add(huazhufan);
        }
        if ((hutype0 & HFO_LQD) > 0)
        {
            Debug.Log("HFO_LQD");
            huname[index].Add(GameString.cnString.Hu_Long + GameString.cnString.Hu_QiDui);
            hufanshu[index].Add(8);
        }
        if ((hutype1 & ZIMO) > 0)
        {
            zimo = index;
            Debug.Log("ZIMO="+ zimo);
        }
        if ((hutype1 & DIANPAO) > 0)
        {
            isdianpao = true;
            Debug.Log("DIANPAO=" + dianpao);
        }
        // Fan ladder: LIANGD in hutype2 gives 16, then LIANGANG3 gives 8, LIANGANG2 gives 4, and
        // otherwise 2. Gang kai also records the seat as self-draw.
        if ((hutype1 & GANGKAI) > 0)
        {
            huname[index].Add(GameString.cnString.Hu_GangKai);
            if ((hutype2 & LIANGD) > 0)
            {
                hufanshu[index].Add(huazhufan);
            }
            else if ((hutype2 & LIANGANG3) > 0)
            {
                hufanshu[index].Add(8);
            }
            else if ((hutype2 & LIANGANG2) > 0)
            {
                hufanshu[index].Add(4);
            }
            else
            {
                hufanshu[index].Add(2);
            }
            zimo = index;
        }
        // Same ladder as gang kai, but marks the win as a discard win (isdianpao).
        if ((hutype1 & QIANGGANG) > 0)
        {
            huname[index].Add(GameString.cnString.Hu_QiangGang);
            if ((hutype2 & LIANGD) > 0)
            {
                hufanshu[index].Add(huazhufan);
            }
            else if ((hutype2 & LIANGANG3) > 0)
            {
                hufanshu[index].Add(8);
            }
            else if ((hutype2 & LIANGANG2) > 0)
            {
                hufanshu[index].Add(4);
            }
            else
            {
                hufanshu[index].Add(2);
            }
            isdianpao = true;
        }
        if ((hutype1 & KWX) > 0)
        {
            Debug.Log("KaWuXing");
            huname[index].Add(GameString.cnString.Hu_KaWuXing);
            hufanshu[index].Add(2);
        }
        // Ming variants give 2, 4 and 6 fan, and an variants below give 4, 8 and 12. Each bit adds
        // its own entry, so several can stack.
        if ((hutype1 & M4G1) > 0)
        {
            huname[index].Add(GameString.cnString.Hu_Ming + GameString.cnString.Hu_SiGuiYi);
            hufanshu[index].Add(2);
        }
        if ((hutype1 & M4G12) > 0)
        {
            huname[index].Add(GameString.cnString.Hu_Ming + GameString.cnString.Hu_SiGuiYi);
            hufanshu[index].Add(4);
        }
        if ((hutype1 & M4G13) > 0)
        {
            huname[index].Add(GameString.cnString.Hu_Ming + GameString.cnString.Hu_SiGuiYi);
            hufanshu[index].Add(6);
        }
        if ((hutype1 & A4G1) > 0)
        {
            huname[index].Add(GameString.cnString.Hu_An + GameString.cnString.Hu_SiGuiYi);
            hufanshu[index].Add(4);
        }
        if ((hutype1 & A4G12) > 0)
        {
            huname[index].Add(GameString.cnString.Hu_An + GameString.cnString.Hu_SiGuiYi);
            hufanshu[index].Add(8);
        }
        if ((hutype1 & A4G13) > 0)
        {
            huname[index].Add(GameString.cnString.Hu_An + GameString.cnString.Hu_SiGuiYi);
            hufanshu[index].Add(12);
        }
        // Unlike the gang ladders, this test reads LIANGD from hutype1.
        if ((hutype1 & LIANGD) > 0)
        {
            isliangdao[index] = true;
        }
        if ((hutype1 & SZY1) > 0)
        {
            huname[index].Add(GameString.cnString.Hu_ShouZhuaYi);
            hufanshu[index].Add(4);
        }
        // Same ladder as gang kai, but marks a discard win.
        if ((hutype1 & GANGPAO) > 0)
        {
            huname[index].Add(GameString.cnString.Hu_GangShangPao);
            if ((hutype2 & LIANGD) > 0)
            {
                hufanshu[index].Add(huazhufan);
            }
            else if ((hutype2 & LIANGANG3) > 0)
            {
                hufanshu[index].Add(8);
            }
            else if ((hutype2 & LIANGANG2) > 0)
            {
                hufanshu[index].Add(4);
            }
            else
            {
                hufanshu[index].Add(2);
            }
            isdianpao = true;
        }
        if ((hutype1 & HAIDIPAO) > 0)
        {
            huname[index].Add(GameString.cnString.Hu_HaiDiPao);
            hufanshu[index].Add(2);
        }
        if ((hutype1 & HAIDILAO) > 0)
        {
            huname[index].Add(GameString.cnString.Hu_HaiDiLao);
            hufanshu[index].Add(2);
        }
        // Pi hu is only a fallback when nothing else was added; its single fan of 1 makes the
        // product 1.
        if ((hutype0 & HFO_WIN) > 0 || (hutype0 & HFO_PH) > 0)
        {
            huSoundId = 70;
            if (huname[index].Count == 0)
            {
                Debug.Log("Hu_PiHu");
                huname[index].Add(GameString.cnString.Hu_PiHu);
                hufanshu[index].Add(1);
            }
        }
        // Later lines overwrite earlier ones, so priority runs DSY, XSY, QYS, KWX, the qi dui
        // family, PPH, GANGPAO, GANGKAI, then WIN/PH. With no match the previous value stays (58
        // at first, or an earlier seat's).
        if ((hutype1 & GANGKAI) > 0) { huSoundId = 77; }
        if ((hutype1 & GANGPAO) > 0) { huSoundId = 78; }
        if ((hutype0 & HFO_PPH) > 0) { huSoundId = 71; }
        if ((hutype0 & HFO_QD) > 0 || (hutype0 & HFO_SYQD) > 0 || (hutype0 & HFO_SLQD) > 0 || (hutype0 & HFO_LQD) > 0) { huSoundId = 76; }
        if ((hutype1 & KWX) > 0) { huSoundId = 73; }
        if ((hutype1 & HFO_QYS) > 0) { huSoundId = 72; }
        if ((hutype0 & HFO_XSY) > 0) { huSoundId = 75; }
        if ((hutype0 & HFO_DSY) > 0) { huSoundId = 74; }

        Debug.Log("Shuname["+ index + "]=" + huname[index].Count + "Shufanshu[" + index + "]=" + hufanshu[index].Count
            + "hutype0=" + hutype0 + "hutype1=" + hutype1 + "hutype2=" + hutype2);
        // Product starts at 1. An empty list leaves it at 1, and it is then not added to
        // Allfanshu.
        int add_result = 1;
        foreach(var shu in hufanshu[index])
        {
            add_result *= shu;
        }
        // Example: fans [2, 4] give 8, which a level of 8 flags. The flag is only ever set to true
        // here.
        if(add_result >= fengdinglevel)
        {
            isfengding[index] = true;
        }
        if(hufanshu[index].Count > 0)
        {
            // Added with +=, so calling Sethutype twice for the same seat sums both products.
            Allfanshu[index] += add_result;
        }
        Debug.Log("isfengding=" + isfengding[index]+ "index=" + index + "fengdinglevel=" + fengdinglevel +"sum="+ add_result);
        
    }

    /// <summary>
    /// Copies pairs only when the counts match and are non-zero. It appends without clearing, so
    /// repeated calls duplicate entries.
    /// </summary>
    public void AllAddAniString(byte index)
    {
        Debug.Log("huname[" + index + "]=" + huname[index].Count + "hufanshu[" + index + "]=" + hufanshu[index].Count);
        if (huname[index].Count == hufanshu[index].Count && huname[index].Count >0)
        {
            for (var i = 0; i < huname[index].Count; i++)
            {
                Debug.Log("index:" +index + " huname:"+ huname[index][i]+" hufanshu"+ hufanshu[index][i]);
                AddAniString(index, huname[index][i], hufanshu[index][i]);
            }
        }
    }
    /// <summary>
    /// A fan of 0, the only byte below 1, adds empty strings to both lists so they stay the same
    /// length. The index must be 0 to 2, the slots the constructor filled.
    /// </summary>
    public void AddAniString(byte index, string huname,byte fanshu)
    {
        if (fanshu < 1){
            ani0[index].Add(string.Empty);
            ani1[index].Add(string.Empty);
        }else{
            ani0[index].Add(huname);
            ani1[index].Add(fanshu.ToString());
        } 
    }
}
