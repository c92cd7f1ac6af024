/*
 * Loads the prize catalog XML from one of several mirror URLs, sorts the prizes into four lists,
 * downloads prize images, submits redemption requests and fetches the user's saved delivery
 * details. Every coroutine runs on the MonoBehaviour stored in mon, so mon must be set before
 * DownLoadAwardImg, askGetPrize or askGetUserInfo is called. dh_myinfo is filled by
 * IEaskGetUserInfo, sent by IEaskGetPrize and checked by GameAwards.CheckAwardUInfo.
 * GameAwards.UrlPath, chosen from the catalog, prefixes every image URL.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System;
using System.Collections.Generic;

public static class Award
{
	/// <summary>
	/// Index 0 collects the items with hot greater than 0, and each prize is also added to the list
	/// given by its ptype. A ptype outside 0 to 3 throws inside the parse, which stops parsing and
	/// leaves IsLoadXml false.
	/// </summary>
	public static List<GameAwards>[] awardCurrAwardArr = new List<GameAwards>[4];//显示的数据
	public static bool IsLoadXml = false;//是否成功加载到数据
	static GameAwards selectAward;//选中的奖项
	public static dh_userInfo dh_myinfo = new dh_userInfo();//当前用戶兑换信息
	public static MonoBehaviour mon;


	//从服务器尝试读取最新的XML兑换文件
	public static IEnumerator askAwardXml()
	{
		int urlidx = 0;
		//生成随机url
		int[] index = new int[GameConfig.UrlGetPrizeInfo.Length];
		for (int i = 0; i < GameConfig.UrlGetPrizeInfo.Length; i++)
		{
			index[i] = i;

		}

		// Shuffles the mirror order with Length random swaps. Random.Range(0,100) % Length is not
		// uniform when 100 is not a multiple of Length: with Length 3, index 0 comes up for 34 of
		// the 100 values.
		for (int i = 0; i < GameConfig.UrlGetPrizeInfo.Length; i++)
		{
			int tmp;
			int idx1 = UnityEngine.Random.Range(0, 100) % GameConfig.UrlGetPrizeInfo.Length;
			int idx2 = UnityEngine.Random.Range(0, 100) % GameConfig.UrlGetPrizeInfo.Length;


			tmp = index[idx1];
			index[idx1] = index[idx2];
			index[idx2] = tmp;
		}



		//初始化生活用品数组
		for (int i = 0; i < awardCurrAwardArr.Length; i++)
		{
			// The lists are reset before any download, so the previous catalog is gone even if
			// every mirror fails.
			awardCurrAwardArr[i] = new List<GameAwards>();
		}

		//尝试加载新文件
		WWW www = null;
		// Tries each mirror once in the shuffled order and stops at the first one with no error;
		// the URL is the base plus the player's sp plus ".xml". If every mirror fails, the parse
		// below throws and the exception is swallowed.
		while (urlidx < GameConfig.UrlGetPrizeInfo.Length)
		{
			www = new WWW(GameConfig.UrlGetPrizeInfo[index[urlidx]] + MessageLogic.MyGameInfo.sp + ".xml");
			urlidx++;

			yield return www;
			if (www.error == null)
				break;
		}

		//检测xml
		try
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(www.text);


			//加载URL路径
			XmlNode xmlNode = xmlDoc.SelectSingleNode("//urls");
			XmlNode xmlNode1;

			//随机选取url列表里的路径
			int urlNum = int.Parse(xmlNode.Attributes["num"].Value);
			// Picks an id from 1 to urlNum; with num 3, a value from 0 to 99 taken modulo 3 plus 1
			// gives 1, 2 or 3.
			int urlSelectID = UnityEngine.Random.Range(0, 100) % urlNum + 1;
			xmlNode = xmlNode.SelectSingleNode("u[@id=" + urlSelectID + "]");

			GameAwards.UrlPath = xmlNode.Attributes["ad"].Value;


			//提取奖品
			xmlNode = xmlDoc.SelectSingleNode("//prize");
			// Prizes are looked up as p[@id=1] up to p[@id=num]. A missing id makes xmlNode1 null
			// and throws, which ends parsing but keeps the prizes already added.
			int awardNum = int.Parse(xmlNode.Attributes["num"].Value);

			for (int i = 0; i < awardNum; i++)
			{
				xmlNode1 = xmlNode.SelectSingleNode("p[@id=" + (i + 1) + "]");

				GameAwards tmpAward = new GameAwards();

				tmpAward.awardID = int.Parse(xmlNode1.Attributes["pid"].Value);//奖品ID
				tmpAward.strName = xmlNode1.Attributes["name"].Value;
				tmpAward.strUrlimg = xmlNode1.Attributes["ad"].Value;
				tmpAward.coinType = int.Parse(xmlNode1.Attributes["coint"].Value);
				tmpAward.coinVal = int.Parse(xmlNode1.Attributes["val"].Value);
				tmpAward.des = xmlNode1.Attributes["str"].Value;//小提示
				tmpAward.awardType = int.Parse(xmlNode1.Attributes["addrtype"].Value);//vip 还是手机还是qq

				tmpAward.ptype = int.Parse(xmlNode1.Attributes["ptype"].Value);//所属类型

				// The hot and sort attributes must be present, or the lookup throws, but they may
				// be empty, which leaves the default 0.
				if (xmlNode1.Attributes["hot"].Value != string.Empty)
				{
					tmpAward.hot = int.Parse(xmlNode1.Attributes["hot"].Value);//是否热卖
				}
				if (xmlNode1.Attributes["sort"].Value != string.Empty)
				{
					tmpAward.sort = int.Parse(xmlNode1.Attributes["sort"].Value);//排序 
				}


				if (tmpAward.hot > 0)
				{
					awardCurrAwardArr[0].Add(tmpAward);
				}

				awardCurrAwardArr[tmpAward.ptype].Add(tmpAward);

			}

			IsLoadXml = true;
		}
		catch (Exception e)
		{
		}

		//热卖数组排序
		awardCurrAwardArr[0].Sort((GameAwards a, GameAwards b) =>
		{
			// Hot items are sorted in descending order of hot. This sort runs even when parsing
			// failed.
			return b.hot - a.hot;
		});

		for (int i = 1; i < awardCurrAwardArr.Length; i++)
		{
			awardCurrAwardArr[i].Sort((GameAwards a, GameAwards b) =>
			{
				// Lists 1 to 3 are sorted in descending order of sort.
				return b.sort - a.sort;
			});
		}
	}




	public static void DownLoadAwardImg(GameAwards award)
	{

		// A download starts only when there is no image yet; a second call made before the first
		// download finishes starts another download.
		if (null == award.image)
			mon.StartCoroutine(loadImage(award, GameAwards.UrlPath + award.strUrlimg));
	}

	public static event LoadImgFinish eventLoadImgFinish;

	public static IEnumerator loadImage(GameAwards award, string url)
	{
		WWW www = new WWW(url);
		yield return www;
		try
		{
			// A 2847-byte response is not used as the image. The event fires only when the award
			// has an image, so a failed load notifies no listener.
			if (www.error == null && www.bytes.Length != 2847)
			{


				award.image = www.texture;
			}

			if (eventLoadImgFinish != null && award.image != null)
			{
				eventLoadImgFinish(award);
			}

			www.Dispose();
		}
		catch (Exception e)
		{
			www.Dispose();

		}
	}

	public static void askGetPrize(GameAwards aw, AwardCallBack callback)
	{
		mon.StartCoroutine(IEaskGetPrize(aw, callback));
	}

	public static IEnumerator IEaskGetPrize(GameAwards aw, AwardCallBack callback)
	{

		int ret = 0;



		WWWForm form = new WWWForm();

		string time = MessageLogic.Time_Server.ToString();
		string uid = MessageLogic.MyGameInfo.uid.ToString();

		form.AddField("uid", uid);
		form.AddField("pid", aw.awardID);
		form.AddField("qq", dh_myinfo.QQ);
		form.AddField("telmoney", dh_myinfo.TelMoney);
		form.AddField("uname", dh_myinfo.Name);
		form.AddField("bianma", dh_myinfo.Bianma);
		form.AddField("addr", dh_myinfo.Addr);
		form.AddField("tel", dh_myinfo.Tel);
		form.AddField("time", time);


		// ckey hashes uid, award id, QQ, TelMoney, Bianma, Tel and time in that order; uname and
		// addr are sent but are not part of the hash.
		string md5psw = MessageData.PwdMd5(uid + aw.awardID.ToString() + dh_myinfo.QQ + dh_myinfo.TelMoney + dh_myinfo.Bianma + dh_myinfo.Tel + time);
		form.AddField("ckey", md5psw);

		// One mirror is picked at random, and unlike the catalog load there is no retry on another
		// mirror.
		int urlidx = UnityEngine.Random.Range(0, 100) % GameConfig.UrlGetPrizeConvert.Length;
		WWW www = new WWW(GameConfig.UrlGetPrizeConvert[urlidx], form);
		yield return www;


		try
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(www.text);

			XmlNode xmlNode = xmlDoc.SelectSingleNode("//user");
			// dhk is parsed before the switch, so if dhk is missing the switch is skipped while
			// ret keeps the parsed state. Only state 9 writes dhk into the local player's m_Coin5.
			ret = int.Parse(xmlNode.Attributes["state"].Value);

			long dhk = long.Parse(xmlNode.Attributes["dhk"].Value);

			switch (ret)
			{
				case 9:
					Desk.Players[0].m_Coin5 = dhk;

					break;
				case 6:
					break;
				default:
					break;
			}

		}
		catch (Exception e)
		{
		}

		// ret stays 0 when the request or the XML fails before state is read. The callback is
		// invoked outside the try, so it must not be null.
		callback(ret);





	}


	public static void askGetUserInfo()
	{
		mon.StartCoroutine(IEaskGetUserInfo());
	}

	public static IEnumerator IEaskGetUserInfo()
	{

		// Waits one frame at a time until MessageLogic.Time_Server reaches 100, because that time
		// goes into the ckey.
		while (MessageLogic.Time_Server < 100)
		{
			yield return 1;
		}

		WWWForm form = new WWWForm();

		string time = MessageLogic.Time_Server.ToString();
		string uid = MessageLogic.MyGameInfo.uid.ToString();

		form.AddField("uid", uid);
		form.AddField("time", time);

		string md5psw = MessageData.PwdMd5(uid + time);
		form.AddField("ckey", md5psw);

		int urlidx = UnityEngine.Random.Range(0, 100) % GameConfig.UrlGetUserInfo.Length;
		WWW www = new WWW(GameConfig.UrlGetUserInfo[urlidx], form);
		yield return www;


		try
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(www.text);

			XmlNode xmlNode = xmlDoc.SelectSingleNode("//userAddr");
			int ret = int.Parse(xmlNode.Attributes["state"].Value);

			// The fields are copied only when state is 1; otherwise dh_myinfo keeps its earlier
			// values.
			if (ret == 1)
			{
				//检测是否已经填写了 QQ和话费地址
				dh_myinfo.QQ = xmlNode.Attributes["qq"].Value;
				dh_myinfo.TelMoney = xmlNode.Attributes["telmoney"].Value;
				dh_myinfo.Name = xmlNode.Attributes["uname"].Value;
				dh_myinfo.Bianma = xmlNode.Attributes["bianma"].Value;
				dh_myinfo.Addr = xmlNode.Attributes["addr"].Value;
				dh_myinfo.Tel = xmlNode.Attributes["tel"].Value;
			}

		}
		catch (Exception e)
		{
		}


	}

	private static void Clear()
	{
	}
}






public class GameAwards
{


	/// <summary>
	/// 奖品图片
	/// </summary>
	public Texture image;
	/// <summary>
	/// 奖品ID
	/// </summary>
	public int awardID;
	/// <summary>
	/// 奖品名称
	/// </summary>
	public string strName;
	/// <summary>
	/// 奖品图片相对路径
	/// UrlPath(url文件夹下得随机组合根Url）+url（奖品自己的URl)
	/// </summary>
	public static string UrlPath;
	public string strUrlimg;
	/// <summary>
	/// Money币的类型
	/// </summary>
	public int coinType;
	/// <summary>
	/// Money币的数量
	/// </summary>
	public int coinVal;
	/// <summary>
	/// 介绍，
	/// </summary>
	public string des;
	/// <summary>
	/// 是否是热卖商品
	/// </summary>
	public int hot;//热卖
	/// <summary>
	/// Higher sort values are listed first within lists 1 to 3.
	/// </summary>
	public int sort;
	/// <summary>
	/// 二级分类
	/// </summary>
	public int ptype;
	/// <summary>
	/// 地址类型
	/// </summary>
	public int awardType;



	/// <summary>
	/// coinVal of 0 or less shows the free label; otherwise the label is the amount followed by
	/// ConstString.CoinName[coinType].
	/// </summary>
	public string strCoin
	{
		get
		{
			if (coinVal > 0)
			{
				return coinVal.ToString() + ConstString.CoinName[coinType];
			}

			return ConstString.Constring.strMianFei;
		}
	}

	/// <summary>
	/// 判断是否满足兑换类型的要求
	/// </summary>
	/// <returns>0通过检查，其他为货币不足，-1为未知类型</returns>
	public int CheckAward(Player p)
	{

		// Each known coinType returns coinType+1 when the matching balance is below coinVal; for
		// example, type 5 with m_Coin5 40 and coinVal 50 returns 6. An unknown type returns -1.
		int ret = 0;



		switch (coinType)
		{
			case 0:
				if (p.m_Coin0 < coinVal)
					ret = 1;

				break;
			case 1:
				if (p.m_Coin1 < coinVal)
					ret = 2;

				break;
			case 2:
				if (p.m_Coin3 < coinVal)
					ret = 3;

				break;
			case 3:
				if (p.m_Coin4 < coinVal)
					ret = 4;

				break;
			case 4:
				if (p.m_Coin3 < coinVal)
					ret = 5;

				break;
			case 5:
				if (p.m_Coin5 < coinVal)
					ret = 6;

				break;
			case 6:
				if (p.m_Coin6 < coinVal)
					ret = 7;

				break;
			case 7:
				if (p.m_Coin7 < coinVal)
					ret = 8;

				break;
			default:
				ret = -1;
				break;

		}

		return ret;
	}

	/// <summary>
	/// 判断是否满足兑换条件的用户信息要求
	/// </summary>
	/// <returns>0 通过检查 1 话费 2 qq 3 地址</returns>
	public int CheckAwardUInfo()
	{

		// awardType 0 needs no details, types 1 and 2 need one field each, and type 3 needs all
		// four postal fields. Any other type gives -1.
		int ret = 0;



		//检测是否已经填写地址话费地址
		switch (awardType)
		{
			case 0:
				break;
			case 1:
				if (Award.dh_myinfo.TelMoney == string.Empty)
					ret = 1;
				break;
			case 2:
				if (Award.dh_myinfo.QQ == string.Empty)
					ret = 2;
				break;
			case 3:
				if (Award.dh_myinfo.Name == string.Empty ||
					Award.dh_myinfo.Tel == string.Empty ||
					Award.dh_myinfo.Bianma == string.Empty ||
					Award.dh_myinfo.Addr == string.Empty)
					ret = 3;
				break;
			default:
				ret = -1;
				break;

		}

		return ret;
	}
}

public class dh_userInfo
{
	public string QQ = string.Empty;
	public string TelMoney = string.Empty;
	public string Name = string.Empty;
	public string Bianma = string.Empty;
	public string Addr = string.Empty;
	public string Tel = string.Empty;
}
