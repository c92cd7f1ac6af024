/*
 * Holds the game's settings as static state for the whole program. ConfigInit loads two XML files
 * through ConfigManage into configxml and hallURL, and most properties read straight from those
 * objects. They throw NullReferenceException if read before ConfigInit or after a file could not
 * be read. Feature flags and limits are public fields that ConfigManage sets from the server's
 * check reply, while larger XML configs load lazily on first access and stay cached in private
 * fields.
 */
using LitJson;
using System;
using UnityEngine;

public class GameConfig
{
	public static bool Test_ShowLogin;

	/// <summary>
	/// Relative paths passed to ConfigManage; each is looked up under the persistent data folder
	/// first, then in Resources.
	/// </summary>
	public const string GameconfigverFile = "game/gameconfigver_w";

	public const string HallUrlFile = "game/hallurl_w";

	public const string MatchrootFile = "payxml/GameMatch";

	public const string GameConfigFile = "game/gameconfig";

	public const string GameHallString = "game/hallstring";

	public const string SrcItemConfigFile = "game/srcitem";

	public const string ShopConfigFile = "game/shop";

	public const string TaskConfigFile = "game/task";

	public const string VIPConfigFile = "game/vipinfo";

	public const string GameFAQAndTitleFile = "game/gamefaqandtitle";

	public const string GameRuleFile = "game/gameRule";

	public const string GameLoginPrizeFile = "game/gameloginprize";

	public const string DayTaskFile = "payxml/DayTask";

	public const string GameICOString = "payxml/GameIcon";

	public const string GameSetFile = "gameset";

	/// <summary>
	/// Channel and channel version go into every server request built by
	/// ConfigManage.GetWWWSubmitArg.
	/// </summary>
	public static string GameChannel = "1";

	public static string GameChannelVer = "1";

	public const string color_myNick = "58cf64";

	public const string color_otherNick = "5aaec9";

	private static int TalkingDateFlag;

	private static int youshuDateFlag = 1;

	/// <summary>
	/// Lazy caches for the getters below. Null means not loaded yet, so a failed load is retried on
	/// the next access.
	/// </summary>
	private static SrcItemConfig mSrcItemList;

	/// <summary>
	/// When above zero, replaces the configured SP value returned by GameCurrSP.
	/// </summary>
	public static int GameSp_Ex;

	public static int ThirdAcccount;

	/// <summary>
	/// LoginSelEnable and TicketExchangeEnable, like RankEnable, MoreGameEnable, DailyGiftEnable
	/// and FreeCoinEnable, are set to 1 by ConfigManage.CheckControlConfigCallBack when their reply
	/// field is non-empty; that method never sets them back to 0.
	/// </summary>
	public static int LoginSelEnable;

	public static int TicketExchangeEnable;

	/// <summary>
	/// Minimum games played before ticket exchange opens; zero or less means no minimum (see
	/// IsTicketExchangeEnable).
	/// </summary>
	public static int TicketExchangeLimitGameNum;

	public static int ShareEnable;

	/// <summary>
	/// Pay channels parsed from field 4 of the check reply, so "2,3" gives {2,3}; it stays null
	/// until such a field arrives.
	/// </summary>
	public static int[] PayChannelList;

	public static int RankEnable;

	public static int MoreGameEnable;

	public static int FreeCoinEnable;

	public static int DailyGiftEnable;

	public static int PayDisable;

	public static int ThirdSpLogin;

	public static int ThirdSpPay;

	public static int KefuQQDisable;

	public static int ThirdExit;

	public static int ReloginDisable;

	private static ShopConfig mShopList;

	private static TaskConfig mTaskConfig;

	private static VipConfig mVipConfig;

	private static GameSet mGameSetConfig;

	private static FAQAndTitle mGameFAQAndTitle;

	private static GameRuleXml mGameRuleXml;

	private static LoginPrize mLoginPrize;

	/// <summary>
	/// Sound index table built by InitGameConfig, with row 0 from Player_Sound1 and row 1 from
	/// Player_Sound2.
	/// </summary>
	public static int[,] PlayerSoundIndex;

	public const int LoginPort = 4002;

	public const float KeepLiveTime = 15f;

	public const int Const_OnLine = 1800;

	/// <summary>
	/// Deserialized game config and hall address file; both stay null until ConfigInit has read
	/// them.
	/// </summary>
	private static GameConfigXML configxml;

	private static HallURL hallURL;

	public static string GameName
	{
		get
		{
			return GameConfig.configxml.GameName;
		}
	}

	public static int GameId
	{
		get
		{
			return GameConfig.configxml.GameId;
		}
	}

	public static bool showSmallGame
	{
		get
		{
			return GameConfig.configxml.showSmallGame;
		}
	}

	public static string Ad_pic_url
	{
		get
		{
			return GameConfig.hallURL.Ad_pic_url;
		}
	}

	public static string Active_Url
	{
		get
		{
			return GameConfig.hallURL.Active_Url;
		}
	}

	public static string[] URL_GetgameNum
	{
		get
		{
			return GameConfig.hallURL.URL_GetgameNum;
		}
	}

	public static string Active_adsUrl
	{
		get
		{
			return GameConfig.hallURL.Active_adsUrl;
		}
	}

	public static int VersionId
	{
		get
		{
			return GameConfig.configxml.VersionId;
		}
	}

	/// <summary>
	/// GameSp_Ex wins when positive. With GameSp_Ex 0 and a config value of 12 this returns 12;
	/// with GameSp_Ex 30 it returns 30. The value feeds the request query and GameDataPath.
	/// </summary>
	public static int GameCurrSP
	{
		get
		{
			if (GameConfig.GameSp_Ex > 0)
			{
				return GameConfig.GameSp_Ex;
			}
			return GameConfig.configxml.GameCurrSP;
		}
	}

	/// <summary>
	/// Changes only the in-memory config object; nothing here writes it back to disk.
	/// </summary>
	public static int Cost_PlayGame
	{
		get
		{
			return GameConfig.configxml.PlayGameNumPrize;
		}
		set
		{
			GameConfig.configxml.PlayGameNumPrize = value;
		}
	}

	public static int Matchflag
	{
		get
		{
			return GameConfig.configxml.Matchflag;
		}
	}

	public static string SoundResPath
	{
		get
		{
			return GameConfig.configxml.Sound_url;
		}
	}

	public static int BskAddFen
	{
		get
		{
			return GameConfig.configxml.BskAddFen;
		}
	}

	public static int Lbs_HD
	{
		get
		{
			return GameConfig.configxml.Lbs_HD;
		}
	}

	public static int Lbs_Qps
	{
		get
		{
			return GameConfig.configxml.Lbs_Qps;
		}
	}

	public static int Lbs_Game
	{
		get
		{
			return GameConfig.configxml.Lbs_Game;
		}
	}

	/// <summary>
	/// TalkingDate and youshuDate wrap private flags whose defaults are 0 and 1.
	/// </summary>
	public static int TalkingDate
	{
		get
		{
			return GameConfig.TalkingDateFlag;
		}
		set
		{
			GameConfig.TalkingDateFlag = value;
		}
	}

	public static int youshuDate
	{
		get
		{
			return GameConfig.youshuDateFlag;
		}
		set
		{
			GameConfig.youshuDateFlag = value;
		}
	}

	public static string LbsCaiShenCost
	{
		get
		{
			return GameConfig.configxml.LbsCaiShenCost;
		}
	}

	/// <summary>
	/// The address getters from here on pass straight through to HallURL fields; the array-valued
	/// ones hold several entries of one kind.
	/// </summary>
	public static string[] LoginIP
	{
		get
		{
			return GameConfig.hallURL.LoginIP;
		}
	}

	public static string[] LoginIPBak
	{
		get
		{
			return GameConfig.hallURL.LoginIPBak;
		}
	}

	public static string[] UrlGetNews
	{
		get
		{
			return GameConfig.hallURL.UrlGetNews;
		}
	}

	public static string[] URLSP_Head
	{
		get
		{
			return GameConfig.hallURL.URLSP_Head;
		}
	}

	public static string LogoResPath
	{
		get
		{
			return GameConfig.hallURL.LogoResPath;
		}
	}

	public static string URL_ItemIco
	{
		get
		{
			return GameConfig.hallURL.URL_ItemIco;
		}
	}

	public static string REG_URL
	{
		get
		{
			return GameConfig.hallURL.REG_URL;
		}
	}

	public static string REG_CHECK_USERID_URL
	{
		get
		{
			return GameConfig.hallURL.REG_CHECK_USERID_URL;
		}
	}

	public static string REG_CHECK_NICK_URL
	{
		get
		{
			return GameConfig.hallURL.REG_CHECK_NICK_URL;
		}
	}

	public static string REG_GET_PHONE_URL
	{
		get
		{
			return GameConfig.hallURL.REG_GET_PHONE_URL;
		}
	}

	public static string REG_UPDATE_URL
	{
		get
		{
			return GameConfig.hallURL.REG_UPDATE_URL;
		}
	}

	public static string[] URL_USERHEAD
	{
		get
		{
			return GameConfig.hallURL.URL_USERHEAD;
		}
	}

	public static string URL_AUTOREGEST_INFO
	{
		get
		{
			return GameConfig.hallURL.URL_AUTOREGEST_INFO;
		}
	}

	public static string[] UrlGetPrizeInfo
	{
		get
		{
			return GameConfig.hallURL.UrlGetPrizeInfo;
		}
	}

	public static string[] UrlGetPrizeConvert
	{
		get
		{
			return GameConfig.hallURL.UrlGetPrizeConvert;
		}
	}

	public static string[] UrlGetUserInfo
	{
		get
		{
			return GameConfig.hallURL.UrlGetUserInfo;
		}
	}

	public static string URL_FindPassword
	{
		get
		{
			return GameConfig.hallURL.URL_FindPassword;
		}
	}

	/// <summary>
	/// Editor and Windows player builds get the PC payment address, and every other platform gets
	/// URL_InputMoney.
	/// </summary>
	public static string URL_InputMoney
	{
		get
		{
			if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer)
			{
				return GameConfig.hallURL.URL_InputMoney_PC;
			}
			return GameConfig.hallURL.URL_InputMoney;
		}
	}

	public static string URL_UpdateVer
	{
		get
		{
			return GameConfig.hallURL.URL_UpdateVer;
		}
	}

	public static string URL_GoService
	{
		get
		{
			return GameConfig.hallURL.URL_GoService;
		}
	}

	public static string URL_UplpadHead
	{
		get
		{
			return GameConfig.hallURL.URL_UplpadHead;
		}
	}

	public static string URL_BuyItem
	{
		get
		{
			return GameConfig.hallURL.URL_BuyItem;
		}
	}

	public static string URL_TaskInfo
	{
		get
		{
			return GameConfig.hallURL.URL_TaskInfo;
		}
	}

	public static string URL_PrizeInfo
	{
		get
		{
			return GameConfig.hallURL.URL_PrizeInfo;
		}
	}

	public static string[] URL_PayConfig
	{
		get
		{
			return GameConfig.hallURL.URL_PayConfig;
		}
	}

	public static string URL_Friend
	{
		get
		{
			return GameConfig.hallURL.URL_Friend;
		}
	}

	public static string URL_Lbs
	{
		get
		{
			return GameConfig.hallURL.URL_Lbs;
		}
	}

	public static string URL_Hiddenshop
	{
		get
		{
			return GameConfig.hallURL.URL_Hiddenshop;
		}
	}

	public static string URL_Daytask
	{
		get
		{
			return GameConfig.hallURL.URL_Daytask;
		}
	}

	public static string URL_GameIco
	{
		get
		{
			return GameConfig.hallURL.URL_GameIco;
		}
	}

	public static string URL_GameXml
	{
		get
		{
			return GameConfig.hallURL.URL_GameXml;
		}
	}

	public static string[] URL_Rank
	{
		get
		{
			return GameConfig.hallURL.URL_Rank;
		}
	}

	public static string URL_GetPos
	{
		get
		{
			return GameConfig.hallURL.URL_GetPos;
		}
	}

	public static string URL_DownLoadMap
	{
		get
		{
			return GameConfig.hallURL.URL_DownLoadMap;
		}
	}

	public static string URL_MoneyCost
	{
		get
		{
			return GameConfig.hallURL.URL_MoneyCost;
		}
	}

	public static string URL_LBS_PHP
	{
		get
		{
			return GameConfig.hallURL.URL_LBS_PHP;
		}
	}

	public static string URL_FBHD
	{
		get
		{
			return GameConfig.hallURL.URL_FBHD;
		}
	}

	public static string URL_UpLoadYuYin
	{
		get
		{
			return GameConfig.hallURL.URL_UpLoadYuYin;
		}
	}

	public static string URL_GameAdPic
	{
		get
		{
			return GameConfig.hallURL.URL_GameAdPic;
		}
	}

	public static string[] URL_CheckVer
	{
		get
		{
			return GameConfig.hallURL.URL_CheckVer;
		}
	}

	public static string URL_ZhuanPan
	{
		get
		{
			return GameConfig.hallURL.URL_ZhuanPan;
		}
	}

	public static string URL_SaiZi
	{
		get
		{
			return GameConfig.hallURL.URL_SaiZi;
		}
	}

	public static string URL_Randomnick
	{
		get
		{
			return GameConfig.hallURL.URL_Randomnick;
		}
	}

	public static string URL_PC_ScanMa
	{
		get
		{
			return GameConfig.hallURL.URL_PC_ScanMa;
		}
	}

	public static string URL_LOGIN_WX
	{
		get
		{
			return GameConfig.hallURL.URL_LOGIN_WX;
		}
	}

	public static string URL_API
	{
		get
		{
			return GameConfig.hallURL.URL_API;
		}
	}

	public static bool IsTicketExchangeEnable
	{
		get
		{
			// Reads the player at index 0 of Desk.Players, so that slot must be filled.
			Player receiver = Desk.Players[0];
		    long gameNum = receiver.GameWinNum + receiver.GameLoseNum;
		    Debug.LogFormat("IsTicketExchangeEnable: limit={0}, gameNum={1}", TicketExchangeLimitGameNum, gameNum);
            // Example: with a limit of 10, 6 wins and 3 losses give 9 games, so the result is
            // false. At 10 games, or with a limit of 0, it is true whenever TicketExchangeEnable
            // is positive.
            return TicketExchangeEnable > 0 && (TicketExchangeLimitGameNum <= 0 || gameNum >= TicketExchangeLimitGameNum);
		}
	}

	public static SrcItemConfig SrcItemList
	{
		get
		{
			// Each lazy getter loads once through ConfigManage. Because the cached result is
			// tested against null, a missing file means a new read attempt on every access.
			if (GameConfig.mSrcItemList == null)
			{
				GameConfig.mSrcItemList = ConfigManage.GetSrcItemConfig();
			}
			return GameConfig.mSrcItemList;
		}
	}

	public static ShopConfig ShopList
	{
		get
		{
			if (GameConfig.mShopList == null)
			{
				GameConfig.mShopList = ConfigManage.GetShopConfig();
			}
			return GameConfig.mShopList;
		}
	}

	public static TaskConfig TaskConfig
	{
		get
		{
			if (GameConfig.mTaskConfig == null)
			{
				GameConfig.mTaskConfig = ConfigManage.GetTaskConfig();
			}
			return GameConfig.mTaskConfig;
		}
	}

	public static VipConfig VipConfig
	{
		get
		{
			if (GameConfig.mVipConfig == null)
			{
				GameConfig.mVipConfig = ConfigManage.GetVipConfig();
			}
			return GameConfig.mVipConfig;
		}
	}

	public static GameSet GameSetConfig
	{
		get
		{
			if (GameConfig.mGameSetConfig == null)
			{
				GameConfig.mGameSetConfig = ConfigManage.GetGameSetConfig();
			}
			// The only lazy getter with a fallback: a missing or unreadable gameset file yields a
			// default GameSet, so callers never get null here.
			if (GameConfig.mGameSetConfig == null)
			{
				GameConfig.mGameSetConfig = new GameSet();
			}
			return GameConfig.mGameSetConfig;
		}
	}

	public static FAQAndTitle GameFAQAndTitleConfig
	{
		get
		{
			if (GameConfig.mGameFAQAndTitle == null)
			{
				GameConfig.mGameFAQAndTitle = ConfigManage.GetGameFAQAndTitleConfig();
			}
			return GameConfig.mGameFAQAndTitle;
		}
	}

	public static GameRuleXml GameRuleXmlConfig
	{
		get
		{
			if (GameConfig.mGameRuleXml == null)
			{
				GameConfig.mGameRuleXml = ConfigManage.GetGameRuleConfig();
			}
			return GameConfig.mGameRuleXml;
		}
	}

	public static LoginPrize LoginPrizeConfig
	{
		get
		{
			if (GameConfig.mLoginPrize == null)
			{
				GameConfig.mLoginPrize = ConfigManage.GetLoginPrizeConfig();
			}
			return GameConfig.mLoginPrize;
		}
	}

	/// <summary>
	/// Base folder for per-SP data, made of the fixed name, a dot and GameCurrSP. It sits under the
	/// SD card on Android, the local application data folder on Windows, and the persistent data
	/// folder elsewhere. Example: SP 12 on Android gives "/mnt/sdcard/" + name + ".12/". The iOS
	/// branch and the fallback build the same path.
	/// </summary>
	public static string GameDataPath
	{
		get
		{
			string text = "qp.gamehall.example";
			if (Application.platform == RuntimePlatform.Android)
			{
				return string.Concat(new object[]
				{
					"/mnt/sdcard/",
					text,
					".",
					GameConfig.GameCurrSP,
					"/"
				});
			}
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
			{
				return string.Concat(new object[]
				{
					Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
					"/",
					text,
					".",
					GameConfig.GameCurrSP,
					"/"
				});
			}
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				return string.Concat(new object[]
				{
					Application.persistentDataPath,
					"/",
					text,
					".",
					GameConfig.GameCurrSP,
					"/"
				});
			}
			return string.Concat(new object[]
			{
				Application.persistentDataPath,
				"/",
				text,
				".",
				GameConfig.GameCurrSP,
				"/"
			});
		}
	}

	public static string AccountDataPath
	{
		get
		{
			// The account file lives in an account subfolder of GameDataPath, so its location
			// changes whenever GameCurrSP does.
			return GameConfig.GameDataPath + "account/Account.xml";
		}
	}

	/// <summary>
	/// The head, image, activity, exchange and advertisement folders are relative names ending in a
	/// slash, so a file name can follow directly.
	/// </summary>
	public static string HeadDataPath
	{
		get
		{
			return "head/";
		}
	}

	public static string ImgDataPath
	{
		get
		{
			return "img/";
		}
	}

	public static string ActivityImgPath
	{
		get
		{
			return "Activity/";
		}
	}

	public static string ExchangeImgPath
	{
		get
		{
			return "exchange/";
		}
	}

	public static string adImgPath
	{
		get
		{
			return "advertisement/";
		}
	}

	/// <summary>
	/// Parses the game config and builds PlayerSoundIndex. The column count comes from
	/// Player_Sound1, so Player_Sound2 needs at least as many comma-separated entries. Example:
	/// "3,5" and "4,6" give row 0 {3,5} and row 1 {4,6}. A missing file leaves configxml unset.
	/// </summary>
	public static void InitGameConfig()
	{
		string configInfo = ConfigManage.GetConfigInfo(GameConfig.GameConfigFile);
		if (configInfo != null)
		{
			GameConfig.configxml = XMlDesSer.XmlDeserialize<GameConfigXML>(configInfo);
			string[] sounds1 = GameConfig.configxml.Player_Sound1.Split(new char[]
			{
				','
			});
			string[] sounds2 = GameConfig.configxml.Player_Sound2.Split(new char[]
			{
				','
			});
			int count = sounds1.Length;
			GameConfig.PlayerSoundIndex = new int[2, count];
			for (int i = 0; i < count; i++)
			{
				GameConfig.PlayerSoundIndex[0, i] = Convert.ToInt32(sounds1[i]);
				GameConfig.PlayerSoundIndex[1, i] = Convert.ToInt32(sounds2[i]);
			}
		}
	}

	/// <summary>
	/// Must run before ConfigManage.AllConfigCheck, because request queries read GameId and
	/// GameCurrSP from configxml. ConstString and GameTip are initialized after both files are
	/// loaded. Because ConfigManage caches reads, files saved by a later refresh take effect here
	/// only after ConfigManage.ClearConfigInfo.
	/// </summary>
	public static void ConfigInit()
	{
		GameConfig.InitGameConfig();
		string configInfo = ConfigManage.GetConfigInfo(GameConfig.HallUrlFile);
		if (configInfo != null)
		{
			GameConfig.hallURL = XMlDesSer.XmlDeserialize<HallURL>(configInfo);
		}
		ConstString.Init();
		GameTip.Init();
	}
}

/// <summary>
/// Plain data object filled by the XML deserializer from the hall address file; GameConfig exposes
/// its fields through read-only static properties.
/// </summary>
public class HallURL
{
	/// <summary>
	/// Login server addresses, with LoginIPBak holding the backup list.
	/// </summary>
	public string[] LoginIP;

	public string[] LoginIPBak;

	public string[] UrlGetNews;

	public string[] URLSP_Head;

	public string LogoResPath;

	public string REG_URL;

	public string REG_CHECK_USERID_URL;

	public string REG_CHECK_NICK_URL;

	public string REG_GET_PHONE_URL;

	public string REG_UPDATE_URL;

	public string[] URL_USERHEAD;

	public string URL_AUTOREGEST_INFO;

	public string URL_EDIT_REGEST_INFO;

	public string[] UrlGetPrizeInfo;

	public string[] UrlGetPrizeConvert;

	public string[] UrlGetUserInfo;

	public string URL_FindPassword;

	/// <summary>
	/// Two payment page addresses; GameConfig.URL_InputMoney returns URL_InputMoney_PC on the
	/// editor and Windows player.
	/// </summary>
	public string URL_InputMoney;

	public string URL_InputMoney_PC;

	public string URL_UpdateVer;

	public string URL_GoService;

	public string URL_UplpadHead;

	public string URL_BuyItem;

	public string URL_TaskInfo;

	public string URL_PrizeInfo;

	public string URL_ItemIco;

	public string[] URL_PayConfig;

	public string URL_Friend;

	public string URL_Lbs;

	public string URL_Hiddenshop;

	public string URL_Daytask;

	public string URL_GameIco;

	public string URL_GameXml;

	public string[] URL_Rank;

	public string URL_GetPos;

	public string URL_DownLoadMap;

	public string URL_MoneyCost;

	public string URL_LBS_PHP;

	public string URL_FBHD;

	public string URL_UpLoadYuYin;

	public string URL_GameAdPic;

	/// <summary>
	/// Version check addresses as a list, read through GameConfig.URL_CheckVer.
	/// </summary>
	public string[] URL_CheckVer;

	public string URL_ZhuanPan;

	public string URL_SaiZi;

	public string URL_Randomnick;

	public string Ad_pic_url;

	public string Active_Url;

	public string Active_adsUrl;

	public string[] URL_GetgameNum;

	public string URL_PC_ScanMa;

	public string URL_LOGIN_WX;

	public string URL_API;
}
