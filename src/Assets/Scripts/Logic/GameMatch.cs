/*
 * Holds the client's match lists, one static list for each match type 2, 3 and 4, and answers
 * lookups by type and bsIndex or by room index. GetCurrRoomMatch ties these lists to
 * Room.currRoomInfo and the server clock. CheckUpdate compares each list with server time and
 * requests a fresh list through SendMsg_2_20 when matches have ended. Clear empties all three
 * lists and resets IsInitMatchInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameMatchs
{
	
	/// <summary>
	/// Returns the first match with that bsIndex in the list for the given type, or null for an
	/// unknown type or no hit. Unlike the methods below, it logs nothing for an unknown type.
	/// </summary>
	public static GameMatchInfo GetGameMatchByTypeAndID(byte type, int bsIndex)
	{
		List<GameMatchInfo> list = null;
		switch(type)
		{
		case 2:
			list = matchList2;
			break;
		case 3:
			list = matchList3;
			break;
		case 4:
			list = matchList4;
			break;
		default:
			break;
		}
		if(list!= null)
		{
			for(int i = 0; i < list.Count; i++)
			{
				if(list[i].bsIndex == bsIndex)
				{
					return list[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Removes only the first entry with that bsIndex.
	/// </summary>
	public static void RemoveMatch( byte type,int bsIndex)
	{
		List<GameMatchInfo> list = null;
		switch(type)
		{
		case 2:
			list = matchList2;
			break;
		case 3:
			list = matchList3;
			break;
		case 4:
			list = matchList4;
			break;
		default:
			Debug.LogError(" not define match_type =" + type);
			break;
		}
		if(list!= null)
		{
			for(int i = 0; i < list.Count; i++)
			{
				if(list[i].bsIndex == bsIndex)
				{
					list.RemoveAt(i);
					return ;
				}
			}
		}
	}

	//当前房间的比赛信息
	public static GameMatchInfo GetCurrRoomMatch()
	{
		if(Room.currRoomInfo.roomIndex > -1)
		{
			// The room's own match wins only if IsShowMatch holds at the current server time.
			// Otherwise the first shown match in the same room is used, searching types 2, 3, then
			// 4.
			if(Room.currRoomInfo.matchType >= 2)
			{
				int time = MessageLogic.Time_Server;
				GameMatchInfo match = GetGameMatchByTypeAndID(Room.currRoomInfo.matchType, Room.currRoomInfo.bsIndex);
				if(match != null && match.IsShowMatch(time))
				{
					return match;
				}
			}
			List<GameMatchInfo> matchList = GetMatchListByRoomIndex(Room.currRoomInfo.roomIndex);
			for(int i = 0; i < matchList.Count; i++)
			{
				if(matchList[i].IsShowMatch(MessageLogic.Time_Server))
				{
					return matchList[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Builds a new list on every call, ordered by type 2, 3, 4, so callers can change it without
	/// touching the stored lists.
	/// </summary>
	public static List<GameMatchInfo> GetMatchListByRoomIndex(int roomindex)
	{
		List<GameMatchInfo> matchList = new List<GameMatchInfo>();
		for(int i = 0; i < matchList2.Count; i++)
		{
			if(matchList2[i].roomIndex == roomindex)
			{
				matchList.Add( matchList2[i]);
			}
		}
		for(int i = 0; i < matchList3.Count; i++)
		{
			if(matchList3[i].roomIndex == roomindex)
			{
				matchList.Add(matchList3[i]);
			}
		}
		for(int i = 0; i < matchList4.Count; i++)
		{
			if(matchList4[i].roomIndex == roomindex)
			{
				matchList.Add(matchList4[i]);
			}
		}
		return matchList;
	}

	/// <summary>
	/// If several matches of that type share the room, the first one is returned.
	/// </summary>
	public static GameMatchInfo GetGameMatchByRoomIndex(byte type, int roomIndex)
	{
		List<GameMatchInfo> list = null;
		switch(type)
		{
		case 2:
			list = matchList2;
			break;
		case 3:
			list = matchList3;
			break;
		case 4:
			list = matchList4;
			break;
		default:
			Debug.LogError(" not define match_type =" + type);
			break;
		}
		if(list!= null)
		{
			for(int i = 0; i < list.Count; i++)
			{
				if(list[i].roomIndex == roomIndex)
				{
					return list[i];
				}
			}
		}
		return null;
	}

	private static bool CheckReConnectMatch = false;

	public static void CheckReconnectMachInfo()
	{
		if(!CheckReConnectMatch)
		{
			// On a reconnect into a room with match type 2 or above, sets that match's PlayerState
			// to 1.
			if(Desk.Players[0].IsReConnect && Room.currRoomInfo.matchType >= 2)
			{
				GameMatchInfo match = GetGameMatchByTypeAndID(Room.currRoomInfo.matchType, Room.currRoomInfo.bsIndex);
				if(match != null)
				{
					match.PlayerState = 1;
				}
			}
			CheckReConnectMatch = false;
		}
	}

	private static void CheckUpdateMatchListByType(byte  type)
	{
		List<GameMatchInfo> list = null;
		switch(type)
		{
		case 2:
			list = matchList2;
			break;
		case 3:
			list = matchList3;
			break;
		case 4:
			list = matchList4;
			break;
		default:
			break;
		}
		// A refresh is requested when some match has passed its etime without being flagged. Each
		// expired match is flagged once. For example, with two matches of which one ended, the
		// first scan flags it and sends; the next scan finds nothing new.
		bool IsUpdateMatch = false;
		if(list != null)
		{
			for(int i = 0; i < list.Count; i++)
			{
				if(!list[i].IsUpdate && list[i].etime < MessageLogic.Time_Server)
				{
					list[i].IsUpdate = true;	//防止重复更新
					IsUpdateMatch = true;
				}
			}
		}
		if(!IsUpdateMatch)
		{
			int k = 0;
			for(int i = 0; i < list.Count; i++)
			{
				if(list[i].IsUpdate)
				{
					k ++;
				}
			}
			// When every entry is already flagged, a refresh is requested again on each scan. An
			// empty list gives k = 0 = Count, so it also requests every time.
			if(k == list.Count)
			{
				IsUpdateMatch = true;
			}
		}
		if(IsUpdateMatch)
		{
			MessageLogic.SendMsg_2_20(type);
		}
	}
	

	public static void CheckUpdate()
	{
		// The type values 2, 3 and 4 correspond to the three lists.
		for(byte type = 2; type < 5; type++)
		{
			CheckUpdateMatchListByType(type);
		}
	}

	public static List<GameMatchInfo> matchList2 = new List<GameMatchInfo>();
	public static List<GameMatchInfo> matchList3 = new List<GameMatchInfo>();
	public static List<GameMatchInfo> matchList4 = new List<GameMatchInfo>();
	public static bool IsInitMatchInfo = false;
	/// <summary>
	/// Empties all three lists and resets IsInitMatchInfo; CheckReConnectMatch is left as it is.
	/// </summary>
	public static void Clear()
	{
		matchList2.Clear ();
		matchList3.Clear ();
		matchList4.Clear ();
		IsInitMatchInfo = false;
	}
}
