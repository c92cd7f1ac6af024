/*
 * Loads the hall text, match rule and phrase configuration into static fields, and builds
 * achievement tier tables. ConstString.Init fetches XML text by key through
 * ConfigManage.GetConfigInfo and deserializes it with XMlDesSer.XmlDeserialize into the data
 * classes declared here. It then splits the comma lists of ConstChinese into the static arrays
 * that other code reads. AchieveConfig turns '@'-separated parallel strings from its own config
 * key into ordered tier lists and answers tier lookups. It loads itself on the first lookup if
 * nothing has been loaded yet. The remaining classes are plain field holders, several of them the
 * targets of that deserialization.
 */
using System;
using UnityEngine;

/// <summary>
/// The static fields start null; Init fills the ones it loads, so code that reads those fields must
/// run after it.
/// </summary>
public class ConstString
{
    /// <summary>
    /// The whole deserialized hall string object, kept so single texts can be read after Init as
    /// well as the split arrays below.
    /// </summary>
    public static ConstChinese Constring;
    public static MatchRuleXml matchRule;
    public static string[] CoinName;
    public static string[] LevelName;
    public static string[] coinScale;
    public static string[] nameArr;
    public static string[] AwardTypeName;
    public static string[] generalTips;
    public static phraseTips DuanYuList;
    public static string[] gameTips;

    /// <summary>
    /// Seeds System.Random with ranNum, so the same ranNum always picks the same name. Next(0,
    /// Length) excludes its upper bound, so the index runs from 0 to Length-1: with three names it
    /// is 0, 1 or 2, fixed for a given seed. nameArr must be assigned and non-empty before the
    /// call.
    /// </summary>
    public static string GetRobtName(int ranNum)
    {
        System.Random random = new System.Random(ranNum);
        string rbtName = nameArr[random.Next(0, nameArr.Length)];
        return rbtName;
    }

    public static void Init()
    {
        // The hall strings are read first. When the lookup returns null, Constring and the four
        // comma arrays keep whatever they held before, which is null on a first run.
        string xmlStr = ConfigManage.GetConfigInfo("game/hallstring");
       if(xmlStr !=null)
        {
            ConstChinese constchinese = XMlDesSer.XmlDeserialize<ConstChinese>(xmlStr);
            Constring = constchinese;
            // Each comma list becomes one array entry per item with no trimming, so "a, b" yields
            // "a" and " b". Positions in these arrays match positions in the config lists.
            CoinName = constchinese.coinNameList.Split(',');
            coinScale = constchinese.coinScale.Split(',');
            LevelName = constchinese.LevelNameList.Split(',');
            AwardTypeName = constchinese.strAwardType.Split(',');
        }

        // matchRule and DuanYuList are loaded whether or not the hall strings were found; each
        // lookup result goes straight to the deserializer.
        xmlStr = ConfigManage.GetConfigInfo("game/matchRule");
        matchRule = XMlDesSer.XmlDeserialize<MatchRuleXml>(xmlStr);

        xmlStr = ConfigManage.GetConfigInfo("game/gameduanyu");
        DuanYuList = XMlDesSer.XmlDeserialize<phraseTips>(xmlStr);

    }
}

/// <summary>
/// Target type for the hall string XML read in ConstString.Init. Each public field holds one
/// display text. coinNameList, coinScale, LevelNameList and strAwardType hold comma lists that Init
/// splits into ConstString's arrays.
/// </summary>
public class ConstChinese
{
    #region login
    public string strLoginTip1;
    public string strLoginTip2;
    public string strLoginTip3;
    public string strLoginTip4;
    public string strLoginTip5;
    public string strLoginTip6;
    public string strLoginTip7;
    public string strLoginTip8;
    public string strLoginTip9;
    public string strLoginTip10;
    public string strLoginTip11;
    public string strLoginTip12;
    public string strLoginTip13;
    public string strLoginTip14;
    #endregion

    #region 注册界面提示
    public string RegTip1;
    public string RegTip2;
    public string RegTip3;
    public string RegTip4;
    public string RegTip5;
    public string RegTip6;
    public string RegTip7;
    public string RegTip8;
    public string RegTip9;
    public string RegTip10;
    public string RegTip11;
    public string RegTip12;
    public string RegTip13;
    public string RegTip14;
    public string RegTip15;
    public string RegTip16;
    public string RegTip17;
    public string RegTip18;
    public string RegTip19;
    public string RegTip20;
    public string RegTip21;
    #endregion

    #region 游戏进入提示
    public string strDijin;
    public string strJin;
    public string strJinRu;//房间进入标题
    public string strRoomEnter;//房间最低进入
    public string strRoomNotEnter;
    public string strRoomBuFengDing;//不封顶
    public string strRoomFengDing;//封顶
    public string strRoomCreateFalse;//创建房间失败
    public string strRoomEnterFalse;//加入房间失败
    public string strRoomInGameCreateFalse;//创建房间失败,你已经在游戏中了
    public string strRoomInGameEnterFalse;//加入房间失败,你已经在游戏中了
    public string strCongzhiOK;//选择充值档次成功
    public string strHuiYuan;//会员身份
    #endregion

    #region 报名界面提示
    public string strYiShang;//已上
    public string strJinTian;//今天
    public string strMingTian;//明天
    public string strYiBaoMing;//已经报名
    public string strWeiBaoMing;//未报名
    public string strJiZhan;//集战
    public string strBiSaiRenShu;//比赛人数
    public string strJinRuBiSai;//进入比赛
    public string strBaoMingBiSai;//报名比赛
    public string strJuLiKaiSai;//距离开赛
    public string strBaoMingChengGong;//报名成功
    #endregion

    #region 比赛报名界面提示
    public string strMatchTip1;
    public string strMatchTip2;
    public string strMatchTip3;
    public string strMatchTip4;
    public string strMatchTip5;
    public string strMatchTip6;
    public string strMatchTip7;
    public string strMatchTip8;
    public string strMatchTip9;
    public string strMatchTip10;
    public string strMatchTip11;
    public string strMatchTip12;
    public string strMatchTip13;
    public string strMatchTip14;
    public string strMatchTip15;
    public string strMatchTip16;
    public string strMatchTip17;
    public string strQuXiaoBaoMingChengGong;
    public string strGuanJun;
    public string strYaJun;
    public string strJiJun;
    public string strMing;
    #endregion

    #region 聊天提示
    public string strChatTip1;
    public string strChatTip2;
    public string strChatTip3;
    public string strXiaoShi;
    public string strFen;
    public string strMiao;
    public string strTian;
    #endregion

    #region 砸蛋
    public string strDiBaoTip1;
    public string strDiBaoTip2;
    public string strDiBaoTip3;
    public string strQuanPing;
    public string strChuanKou;
    #endregion

    #region 房间提示
    public string strRoonType1;
    public string strRoonType2;
    #endregion

    #region 分享送金币
    public string coinNameList;
    public string LevelNameList;
    public string coinScale;//金币比例
    public string nameList;//随机名字列表
    public string strAwardType;//奖励类型
    public string strAwardTip1;
    public string strAwardTip2;
    public string strAwardTip3;
    public string strAwardTip4;
    public string strAwardTip5;
    public string strAwardTip6;
    public string strAwardTip7;
    public string strAwardTip8;
    public string strAwardTip9;
    public string strAwardTip10;
    public string strMianFei;
    public string strAwardTip11;
    #endregion

    #region 领取金币界面提示
    public string strCheckErr;
    public string strMoneyErr;
    public string strMoneyTooBig;
    public string strNoId;
    public string strLingqu;
    public string strMeirijaingli;
    public string strCheckTimeTooShort;
    public string strIdErr;
    #endregion

    #region 保险柜
    public string strSafeBoxTip1;
    public string strSafeBoxTip2;
    public string strSafeBoxTip3;
    public string strSafeBoxTip4;
    public string strSafeBoxTip5;
    public string strSafeBoxNoCunkuan;
    public string strSafeBoxTip6;
    public string strSafeBoxTip7;
    public string strSafeBoxTip8;
    public string strSafeBoxTip9;
    public string strSafeBoxTip10;
    public string strSafeBoxTip11;
    public string strSafeBoxTip12;
    public string strSafeBoxTip13;
    public string strSafeBoxTip14;
    public string strSafeBoxTip15;
    public string strSafeBoxTip16;
    public string strSafeBoxTip17;
    #endregion

    #region 设置界面提示
    public string strSoundON;
    public string strSoundOFF;
    public string strMusicON;
    public string strMusicOFF;
    #endregion

    #region 大厅提示
    public string strRoomTip1;
    public string strRoomTip2;
    public string strRoomTip3;
    public string strRoomTip4;
    public string strRoomTip5;
    public string strRoomTip6;
    public string strRoomTip7;
    public string strRoomTip8;
    public string strRoomTip9;
    public string strRoomTip10;
    public string strTipExitApp;

    public string strYuan;
    public string strXing;
    public string strJiaSong;//送
    public string strXunZhang;//勋
    #endregion

    #region 登陆游戏界面
    public string strInputDesc1;
    public string strInputDesc2;
    public string strInputDesc3;
    public string strInputDesc4;
    public string strInputDesc5;
    public string strInputDesc6;
    public string strTrylater;
    public string strCheckVer;
    public string strLoadGame;
    public string strLogining;
    public string strFirstTips;
    public string strEditUser;
    public string strGetCoin;
    public string strKickLogin;
    public string strAskPrize;
    public string strBankTips;
    public string strBankOper0;
    public string strBankOper1;
    public string strBankOper2;
    public string strBankOper3;
    public string strBankOper4;
    public string strTigerTips;
    public string strBaoFangTip1;
    public string strBaoFangTip2;
    public string strBaoFangTip3;

    public string strMsgFormat0;//消息类型1
    public string strMsgFormat1;//消息类型2
    public string strMsgFormat2;//消息类型3
    public string strMsgFormat3;
    #endregion

    #region 排行榜界面
    public string strCoinRank;
    public string strVipRank;
    public string strMenRank;
    public string strCharmRank;
    #endregion

    #region 同城约玩界面
    public string strLbsActivity;
    public string strLbsPushCost;
    public string strLbsQiPaiShi;
    public string strLbsNoPhone;
    public string strLbsPlayUser;
    public string strMi;
    public string strLbsSendMsg;
    public string strLbsDistance;
    public string strDianhua;
    public string strLbsFaBuShiJian;
    public string strLbsSearch;
    public string strLbsGpsTip;
    public string strLbsDownLoadMap;
    public string strLbsCaiShen;
    public string strLbsSearchRet;
    #endregion

    #region 
    public string strSendGiftMsg;
    public string strPaiYouLieBiao;
    public string strLiWuLieBiao;
    public string strLiuYanLieBiao;
    public string strMissConnaction;//【取消】
    public string strWait;//【等待】
    public string strChongzhiChenggong;
    public string strChongzhiLibao;
    public string strDuiHuanchenggong;

    public string strPayTitle;
    public string strPayDesc;
    public string strNiYou;
    public string strGPSDingWei;
    public string strSearchCost;//同城搜索扣费
    public string strcaoshenCost;//财神推送扣费
    public string strNoPaiYou;
    public string strNan;
    public string strNv;
    public string strOnGame;
    public string strOverMap;
    public string strYiWanCheng;
    public string strRankMingHou;
    public string strShuruHDName;
    public string strShuruPhone;
    public string strShuruAddr;
    public string strShuruQPSName;
    public string strBuZu;//不足
    public string strYuYinBtn;
    public string strYuYinBtn2;

    public string strChuanSong; //传送位置
    public string strNetBad;
    public string strImgUploading;

    public string strDelete;//删除
    public string strADD;//添加好友
    public string strHaoyou;
    public string strShouLiwu;
    public string strRen;
    public string strCi;
    #endregion

    #region 约战房
    public string strWeiDaDao;//未达到大赢家次数
    public string strLeiDaMax;//当前炸弹的最大金额为
    public string strLeiDaUp;
    public string strLeiDaUp2;
    public string strNoJianJinBi;
    public string strLeiDaUp3;//扣除
    public string strLeiDaUp4;//分
    public string strBoFangYuYin;//是否播放语音
    public string strBoFangYuYin1;//是否播放语音

    public string strNoLeiDa; //麻醉
    public string strLeiDa;// 炸弹
    public string strJi;// 级
    public string strNoFriendLeida;//该房间不能使用麻醉蛋
    public string strNoNear;//你还没有进入附近

    public string strMissGps;//不能传送了
    public string strGiftFrom;//来自于
    public string strYuYin;//语音！
    public string strSendTo;//送给

    public string strNoFriend;//不能添加为好友
    public string strZuoTian;//昨天
    public string strQianTian;//前天
    public string strMaxLevel;//已充值到最高档位

    public string strGetCoin1;//恭喜您获得抽奖金币
    public string strNoDiBao;//没有底保机会

    public string strLaidoubugou;
    public string strLaidoutips_3;
    public string strPay1;
    public string strPay2;

    public string strJiangLi;
    public string strRenWuJinDu;
    public string strYouXiaoQi;
    public string strYouXiaoQi1;
    public string strLoginPrz;
    public string strLoginPrz1;

    public string[] RoomName;//动态房间名字
    public string strLoadingGame;

    public string strmenkan;

    public string strNiHaiYou;
    public string strGetDiBao;
    public string strGetDiBaoOver;//老用户

    public string strMissRestart;//取消
    public string strRestart;//重开
    public string strMissNet;//放弃
    public string strFenPeiDuiShou;
    public string strFenPeiDuiShou1;
    public string strJixutips;
    public string strHuanzuotips;
    public string strRebegintips;
    public string strTaskSay;
    public string strShuRuBaoFang;//请输入爆房值
    public string strNoLeave;//你不能离开
    public string strNoYuYinSheBei;//监测不到语音设备

    public string strKaiShi;//开始比赛
    public string strwaitque;//等待确认

    public string strBiSaiRank;//比赛排名
    public string strBiSaiOver;//比赛结束,当前排名第
    public string strDescChaju;//当前排名
    public string[] strWinerTitle;//冠亚季军称号
    public string strBSKInfo;//比赛开始
    #endregion

    #region
    public string strBaoMingInfo;//比赛还有时间报名
    public string strBaoMingInfo1;//报名比赛

    public string strCanSai;//您已报名
    public string strCanSai1;//，请耐心等待比赛开始
    public string strCanSai2;
    public string strCanSai3;//开赛！比赛前最后
    public string strCanSai4;//比赛结束后可领取奖励
    public string strCanSai5;//传送到比赛房，最终排名第
    public string strCanSai6;//比赛结束,最终排名
    public string strCanSai7;//比赛结束,获得
    public string strCanSai8;//，恭喜你打败所有对手，获得了冠军，更获得以下奖励：\n

    public string strBiSaiTips;//暂无报名信息
    public string strBiSaiTips1;
    public string strBiSaiTips2;
    public string strBiSaiTips3;//比赛将于
    public string strBiSaiTips4;//开启
    public string strBiSaiTips5;//选中的比赛已经开始了
    public string strBiSaiTips6;//请选择其他比赛房
    public string strBiSaiTips7;//服务器冲突
    public string strBiSaiTips8;//试玩账号无法开启比赛
    public string strBiSaiTips9;//请选择正式账号
    public string strBiSaiTips10;//报名费不足
    public string strNoPos;//【不】
    public string strJinYan;//禁言
    #endregion
    public string strNoPlayer;//不能攻击非玩家

    public string strCTip0;//绿色
    public string strCTip1;//普通
    public string strCTip2;//vip

    public string strBaoFangHao;//爆
    public string strjiabeiTip;//加倍道具
    public string strjiabeiTip1;
    public string strVipChat;//您没有招财官职，无法发送消息
    public string strHaveTips;
    public string strshouchong;
    public string strVIPTips;//您还不是vip本情况
    public string strNewMsg;

    public string strcurrDiJin;//当前有底金
    public string strcurrDiJin1;//份，记录中产生的盈利汇总后不够领取底金

    public string gifttips;//礼物不足

    public string strLeiDa_Fail;

    public string strCarTime;
    public string strCarDes;

    public string strCreateDeskTip;
    public string strPayFail;

    public string strBagCarUse;//道具无法使用
    public string strNoOpen;//功能暂未开放
    public string strstep2;
    public string strstep3;

    public string strCaifuIndex;//公告
    public string strCaifuIndex1;//设置

    public string faq_kefu_qq;//客服QQ
}

/// <summary>
/// One achievement as written in the config. strName, strVal, strDesc, strDesc2, PrizeType and
/// PrizeVal each hold '@'-separated values, and the k-th value of every field belongs to the k-th
/// tier. strName decides how many tiers there are, so the other five fields need at least as many
/// values.
/// </summary>
public class AchieveXMLType
{
    /// <summary>
    /// Matched against the id passed to AchieveConfig.GetAchieveType; the first matching Ach wins.
    /// </summary>
    public int ID;
    public string strVal;
    public string strDesc;
    public string strDesc2;
    public string strName;
    public string PrizeType;
    public string PrizeVal;
}

/// <summary>
/// Eight fixed slots, read in order 1 to 8 by AchieveConfig.Init; a slot left null is skipped.
/// </summary>
public class AchieveXML
{
    public AchieveXMLType AchieveList1;
    public AchieveXMLType AchieveList2;
    public AchieveXMLType AchieveList3;
    public AchieveXMLType AchieveList4;
    public AchieveXMLType AchieveList5;
    public AchieveXMLType AchieveList6;
    public AchieveXMLType AchieveList7;
    public AchieveXMLType AchieveList8;
}

/// <summary>
/// One parsed tier. Val is the threshold compared with a progress value in GetAchieveType,
/// PrizeType and PrizeVal are the parsed prize fields, and index is the tier's position in its
/// list.
/// </summary>
public class AchieveType
{
    public long Val;
    public string strDesc;
    public string strDesc2;
    public string strName;
    public byte PrizeType;
    public long PrizeVal;
    public int index;
}

/// <summary>
/// All tiers of one achievement, in the order they were listed in the config.
/// </summary>
public class Ach
{
    public int ID;
    public System.Collections.Generic.List<AchieveType> listAch = new System.Collections.Generic.List<AchieveType>();
}
/// <summary>
/// achList is shared static state: Init appends to it and GetAchieveType searches it.
/// </summary>
public static class AchieveConfig
{
    public static System.Collections.Generic.List<Ach> achList = new System.Collections.Generic.List<Ach>();
     
    /// <summary>
    /// Builds one Ach per non-null slot and appends it to achList without clearing the list, so a
    /// second call adds the same achievements again. GetAchieveType only calls this while achList
    /// is empty.
    /// </summary>
    public static void Init()
    {
        string xmlStr = ConfigManage.GetConfigInfo("game/gameAchieveXML");
        AchieveXML xml = XMlDesSer.XmlDeserialize<AchieveXML>(xmlStr);

        // The eight slots are separate fields, so the loop maps i = 0..7 onto
        // AchieveList1..AchieveList8 one by one.
        for (int i = 0; i < 8; i++)
        {
            AchieveXMLType xmlType = null;
            if (i == 0) { xmlType = xml.AchieveList1; }
            else if (i == 1) { xmlType = xml.AchieveList2; }
            else if (i == 2) { xmlType = xml.AchieveList3; }
            else if (i == 3) { xmlType = xml.AchieveList4; }
            else if (i == 4) { xmlType = xml.AchieveList5; }
            else if (i == 5) { xmlType = xml.AchieveList6; }
            else if (i == 6) { xmlType = xml.AchieveList7; }
            else if (i == 7) { xmlType = xml.AchieveList8; }

            if (xmlType == null) {  continue; }
            Ach ach = new Ach();
            ach.ID = xmlType.ID;

            // Split always returns at least one element, so every Ach gets at least one tier even
            // when a field contains no '@'.
            string[] strAchieveName = xmlType.strName.Split(new char[] { '@' });
            string[] strVal = xmlType.strVal.Split(new char[] { '@' });
            string[] strDesc = xmlType.strDesc.Split(new char[] { '@' });
            string[] strDesc2 = xmlType.strDesc2.Split(new char[] { '@' });
            string[] strPrizeType = xmlType.PrizeType.Split(new char[] { '@' });
            string[] strPrizeVal = xmlType.PrizeVal.Split(new char[] { '@' });

            // Tiers are built in config order. A missing value in any of the five other fields
            // throws IndexOutOfRangeException, and a non-numeric value throws FormatException from
            // Parse. PrizeType must fit in a byte (0 to 255) or byte.Parse throws
            // OverflowException.
            AchieveType[] j = new AchieveType[strAchieveName.Length];
            for (int k = 0; k < strAchieveName.Length; k++)
            {
                j[k] = new AchieveType();
                j[k].strName = strAchieveName[k];
                j[k].Val = long.Parse(strVal[k]);
                j[k].strDesc2 = strDesc2[k]; j[k].strDesc = strDesc[k]; j[k].PrizeType = byte.Parse(strPrizeType[k]);
                j[k].PrizeVal = long.Parse(strPrizeVal[k]);
                // Records the position; for example, "100@500@1000" gives tiers with Val 100, 500
                // and 1000 and index 0, 1 and 2.
                j[k].index = k;
            }

            // Copies in the same order, so listAch[k] keeps index k and GetAchieveType can rely on
            // position.
            for (int k = 0; k < j.Length; k++)
            {
                ach.listAch.Add(j[k]);
            }
            achList.Add(ach);

        }
    }

    /// <summary>
    /// Returns the tier, in the Ach whose ID equals ach.id, that ach.val has not yet reached; once
    /// every threshold is reached it returns the last tier. It returns null when no ID matches. The
    /// search assumes Val rises along listAch.
    /// </summary>
    public static AchieveType GetAchieveType(achieve ach)
    {
        AchieveType ret = null;

        // Lazy load: an empty list triggers Init, so callers need not call Init first.
        if (achList.Count == 0) {Init();    }

        for (int i = 0; i < achList.Count; i++)
        {
            if (ach.id == achList[i].ID)
            {
                // Below the first threshold the first tier is the target. With Vals 100, 500 and
                // 1000, a val of 50 returns the 100 tier.
                if (ach.val < achList[i].listAch[0].Val)
                {
                    ret = achList[i].listAch[0];
                }
                else if (ach.val >= achList[i].listAch[achList[i].listAch.Count - 1].Val)
                {
                    ret = achList[i].listAch[achList[i].listAch.Count - 1];
                }
                else
                {
                    // Scans from the top for the pair where listAch[j-1].Val <= val <
                    // listAch[j].Val and returns tier j, the next one to reach. With 100, 500 and
                    // 1000, a val of 100 gives the 500 tier and 700 gives the 1000 tier. A
                    // single-tier list never gets here, because one of the two branches above
                    // always holds for it.
                    for (int j = achList[i].listAch.Count - 1; j >= 1; j--)
                    {
                        if (ach.val < achList[i].listAch[j].Val && ach.val >= achList[i].listAch[j - 1].Val)
                        {
                            ret = achList[i].listAch[j];
                            break;
                        }
                    }
                }
                // Stops at the first Ach with a matching ID, so with duplicate IDs the one loaded
                // first wins.
                break;
            }
           
        }

        return ret;
    }
   
}

public class phraseXml
{
    public string duanyu;
    public string duanyuSound;
}
/// <summary>
/// Target of the game/gameduanyu config that ConstString.Init stores in DuanYuList; entries stay in
/// list order.
/// </summary>
public class phraseTips
{
    public System.Collections.Generic.List<phraseXml> duanyu;
}

/// <summary>
/// Target of the game/matchRule config stored in ConstString.matchRule; each field is kept as a raw
/// string.
/// </summary>
public class MatchRuleXml
{
    public string matchType2;
    public string matchType3;
    public string matchType4;
}

public class GameRuleXml
{
    public string RuleText;
}

public class FAQAndTitle
{
    public string FAQText;
    public string Title;
}

public class InputInfo
{
    public int money;
    public int level;
    public int givetype;
    public long givevalue;
    public long coin;
    public int descindex;
}
