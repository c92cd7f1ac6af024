/*
 * Keeps the shared list of rooms and the currently selected room, and decides whether a player may
 * enter or play in a room. Each check first compares the player's chatLevel with the room's
 * Limit_Level. It then walks the room's LimitCoin entries, reads the player's balance for each
 * coin type through GetCoin, and skips any entry whose min and max are both zero. The text helpers
 * build display strings from the same limits and amounts. Clear empties RoomList and replaces
 * currRoomInfo with a fresh one whose roomIndex is -1.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Room
{
	/// <summary>
	/// Same as the three-argument check with IsSafeBox false, so the type 2 balance is never added.
	/// </summary>
	public static bool checkCanEnterRoom(Player p, RoomType room)
	{
		return checkCanEnterRoom(p, room, false);
	}
	/// <summary>
	/// 1、条件不足， 2、条件过大 ，3等级不足， 0可以进入
	/// </summary>
	/// <param name="p"></param>
	/// <param name="room"></param>
	/// <returns></returns>
	public static int checkCanEnterRoom2(Player p, RoomType room)
	{
		// Level is tested before coins, so a player short on both gets 3. The first failing coin
		// entry decides between 1 and 2, and later entries are not looked at; for example,
		// limitMin 10001 with a balance of 5000 returns 1.
		if (p.chatLevel < room.Limit_Level)
		{
			return 3;
		}
		else
		{
		 	for (int i = 0; i < room.LimitCoin.Count; i++)
			{
				if(room.LimitCoin[i].limitMin == 0 && room.LimitCoin[i].limitMax == 0)
				{
					continue;
				}
				int type = room.LimitCoin[i].type;
				long val =  p.GetCoin(type);

				// A bound of zero is not checked, so min 0 with max 9999999 tests only the upper
				// side.
				if(room.LimitCoin[i].limitMin > 0 && val < room.LimitCoin[i].limitMin)
				{
					return 1;
				}
				else if(room.LimitCoin[i].limitMax > 0 && val > room.LimitCoin[i].limitMax)
				{
					return 2;
				}
			}
		}
		return 0;
	}

	public static bool checkCanEnterRoom(Player p ,RoomType room, bool IsSafeBox)
	{
		if(p.chatLevel < room.Limit_Level)
		{
			return false;
		}
		else
		{
			for (int i = 0; i < room.LimitCoin.Count; i++)
			{
				if(room.LimitCoin[i].limitMin == 0 && room.LimitCoin[i].limitMax == 0)
				{
					continue;
				}
				int type = room.LimitCoin[i].type;
				long val =  p.GetCoin(type);
				// For coin type 0 in safe-box mode the type 2 balance is added first; for example,
				// 8000 plus 3000 gives 11000, which passes limitMin 10001.
				if(IsSafeBox && type == 0)	//押运房间检查金币+保险的金币
				{
					val += p.GetCoin(2);
				}

				// && binds tighter than ||, so this reads as a failed minimum or a failed maximum.
				if(room.LimitCoin[i].limitMin > 0 && val < room.LimitCoin[i].limitMin || 
				   room.LimitCoin[i].limitMax > 0 && val > room.LimitCoin[i].limitMax)
				{
					return false;
				}
			}

			return true;
		}
	}

	/// <summary>
	/// 该方法等同于检查最小够不够， 用于，豆子，金币
	/// </summary>
	/// <param name="p"></param>
	/// <param name="room"></param>
	/// <returns></returns>
	public static bool checkCanPlayGame(Player p, RoomType room)
	{
		if (p.chatLevel < room.Limit_Level)
		{
			return false;
		}
		else
		{
			for (int i = 0; i < room.LimitCoin.Count; i++)
			{
				if(room.LimitCoin[i].limitMin == 0 && room.LimitCoin[i].limitMax == 0)
				{
					continue;
				}
				int type = room.LimitCoin[i].type;
				long val =  p.GetCoin(type);

				// Only the minimum is enforced here, so a balance above limitMax still passes.
				if(room.LimitCoin[i].limitMin > 0 && val < room.LimitCoin[i].limitMin)
				{
					return false;
				}
			}
			return true;
		}
	}
	static public string GetLimitDesc(RoomType room)
	{
		string strLimitDesc = string.Empty;

		if (room.Limit_Level > 0)
		{
			strLimitDesc += room.Limit_Level.ToString() + ConstString.Constring.strHuiYuan + ConstString.Constring.strYiShang;
		}

		for (int i = 0; i < room.LimitCoin.Count; i++)
		{
			if(room.LimitCoin[i].limitMin == 0 && room.LimitCoin[i].limitMax == 0)
			{
				continue;
			}
			// An entry with a max shows as "min-max name". An entry with only a min shows as "min
			// name"; for example, min 10001 and max 0 shows only the formatted 10001 and the coin
			// name.
			if (room.LimitCoin[i].limitMax > 0)
			{
				// The entry's type indexes the CoinName table directly, so it must lie within that
				// table.
				string strCoinName = ConstString.CoinName[(int)room.LimitCoin[i].type];
				strLimitDesc += GetCoinNumStr(room.LimitCoin[i].limitMin) + "-" + GetCoinNumStr(room.LimitCoin[i].limitMax) + strCoinName;
			}
			else
			{
				string strCoinName = ConstString.CoinName[(int)room.LimitCoin[i].type];
				strLimitDesc += GetCoinNumStr(room.LimitCoin[i].limitMin) + strCoinName;
			}
		}
		return strLimitDesc;
	}
	static public string GetRoomDiJingDes(RoomType room)
	{
		string info = string.Empty;
		string strCoinName = string.Empty;
		// Coin type 0 takes its label from strJin instead of CoinName.
		if(room.CoinType == 0)
		{
			strCoinName = ConstString.Constring.strJin;
		}
		else
		{
			strCoinName =ConstString.CoinName[room.CoinType];
		}
		info = GetCoinNumStr(room.DiJin) + " " + strCoinName;
		return info;
	}

	/// <summary>
	/// Splits the amount into counts of 100000000, 10000 and 1000, adding coinScale labels 8, 4 and
	/// 3, then any remainder. For example, 123456789 becomes 1, 2345, 6 and 789, each count
	/// followed by its label. A negative amount yields an empty string.
	/// </summary>
	private static string GetCoinNumStr(long num)
	{
		string info = string.Empty;
		long tmpNum = num;
		long tmp;
		//处理亿级别
		if(tmpNum >= 100000000)
		{
			tmp = tmpNum/100000000;
			info += tmp.ToString() + ConstString.coinScale[8];
			tmpNum -= tmp*100000000;
		}
		//处理万级别
		if(tmpNum >= 10000)
		{
			tmp = tmpNum/10000;
			info += tmp.ToString() + ConstString.coinScale[4];
			tmpNum -= tmp*10000;
		}

		if(tmpNum >= 1000)
		{
			tmp = tmpNum/1000;
			info += tmp.ToString() + ConstString.coinScale[3];
			tmpNum -= tmp*1000;
		}
		if(tmpNum > 0)
		{
			info += tmpNum.ToString();
		}
		// Zero produces no parts above, so it is set to "0" explicitly.
		if(num == 0)
		{
			info = "0";
		}
		return info;
	}

	/// <summary>
	/// Rooms are looked up by RoomIndex, not by their position in this list.
	/// </summary>
	public static List<RoomType> RoomList = new List<RoomType>();

	public static CurrRoomInfo currRoomInfo = new CurrRoomInfo();

	public static void Clear()
	{
		RoomList.Clear();
		currRoomInfo = new CurrRoomInfo();
	}
//获取房间进入条件提示
	public static string GetRoomTip(Player p,RoomType room)
	{
		string tip = string.Empty;
		// Uses the two-argument check, so the type 2 balance is not counted toward the tip.
		if(Room.checkCanEnterRoom(p, room))
		{
			tip = room.roomDesc1;
		}else{
			tip = room.roomDesc2;
		}
		return tip;
	}

	/// <summary>
	/// Returns the first room whose RoomIndex matches the selection, or null if there is none.
	/// </summary>
	public static RoomType GetCurrRoomType()
	{
		int index = Room.currRoomInfo.roomIndex;
		for(int i = 0; i < RoomList.Count;i++)
		{
			if(RoomList[i].RoomIndex == index)
			{
				return RoomList[i];
			}
		}
		return null;
	}
	//某个桌号为多少的房间信息
	public static RoomType GetRoomTypeByRoomIndex(int roomindex)
	{
		for(int i = 0; i < RoomList.Count;i++)
		{
			if(RoomList[i].RoomIndex == roomindex)
			{
				return RoomList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the list position rather than the room itself, or -1 when nothing matches.
	/// </summary>
	public static int GetIndesByRoomIndex(int roomindex)
	{
		for(int i = 0; i < RoomList.Count;i++)
		{
			if(RoomList[i].RoomIndex == roomindex)
			{
				return i;
			}
		}
		return -1;
	}
}





public class RoomType
{
	public int RoomIndex;
	public int RoomId;
	public byte roomtype;
	public int CoinType;
	public string RoomName;
	public long DiJin;
	public int CurrNum;
	public int RoomPower;
	public bool IsCreate;
	public byte IsFengDing;
	public byte RoomState;
	public List<Limit_RoomCoin> LimitCoin = new List<Limit_RoomCoin>();
	public int Limit_Level;
	public int max_Dijing = 1;
	public int boxid;

	public string roomDesc1 = string.Empty;	//满足进入房间条件下的描述
	public string roomDesc2 = string.Empty;	//不满足进入房间条件下的描述
	public string roomDesc3 = string.Empty;//旁观描述
	public int Peoplenum;//房间人数
}

public class Limit_RoomCoin
{
	/// <summary>
	/// Used both as the coin type passed to GetCoin and as the index into CoinName.
	/// </summary>
	public byte type;
	/// <summary>
	/// 为0 时表示没有此限制，如果也要限制值，请在其大一个数; 如10001：表示大于1万金币
	/// </summary>
	public int limitMin;
	/// <summary>
	/// 为0 时表示没有此限制,如果也要限制值，请在其小一个数；如9999999：表示 小于1000万金币
	/// </summary>
	public int limitMax;
}
/// <summary>
/// 点击桌子后，里面的各项信息
/// </summary>
public class CurrRoomInfo
{
	/// <summary>
	/// 桌子类型
	/// </summary>
	public int roomIndex = -1;

	public byte matchType;

	public int bsIndex;

	public int matchId;

	public byte coinType;

	public int diJin;

	public byte IsInMatch;
}
