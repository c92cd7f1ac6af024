/*
 * Holds the deserialized server rank data and four static lists of rank entries, one per type code
 * 0–3. Creating a RankStore appends it to the list chosen by its type code, and FindList and
 * ClearList pick the same lists by the same codes, so entries stay until that type's list is
 * cleared.
 */
using System.Collections.Generic;

public class allUserInfo
{
	public List<userInfo> info = new List<userInfo>();
}
public class userInfo
{
	public string userId;

	public string userNick;

	public string userData;

	public string userRank;
}
public class RankStore
{
	public static List<RankStore> CoinRankList = new List<RankStore>();

	public static List<RankStore> LaidouRankList = new List<RankStore>();

	public static List<RankStore> LevelRankList = new List<RankStore>();

	public static List<RankStore> CharmRankList = new List<RankStore>();

	public string uid;

	public int Rank;

	public string Nick;

	public long val;

	public int RankType;

	/// <summary>
	/// Registration happens in the constructor; a code outside 0–3 adds the entry to no list, and
	/// the constructor does not set RankType.
	/// </summary>
	public RankStore(int ranktype)
	{
		switch (ranktype)
		{
		case 0:
			CoinRankList.Add(this);
			break;
		case 1:
			LaidouRankList.Add(this);
			break;
		case 2:
			LevelRankList.Add(this);
			break;
		case 3:
			CharmRankList.Add(this);
			break;
		}
	}

	public static List<RankStore> FindList(int val)
	{
		switch (val)
		{
		case 0:
			return CoinRankList;
		case 1:
			return LaidouRankList;
		case 2:
			return LevelRankList;
		case 3:
			return CharmRankList;
		default:
			return null;
		}
	}

	public static void ClearList(int val)
	{
		switch (val)
		{
		case 0:
			CoinRankList.Clear();
			break;
		case 1:
			LaidouRankList.Clear();
			break;
		case 2:
			LevelRankList.Clear();
			break;
		case 3:
			CharmRankList.Clear();
			break;
		}
	}
}
