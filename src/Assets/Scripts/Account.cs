/*
 * Keeps a local JSON list of saved accounts and reads login credentials from an Android Java class
 * or from GameSDK. SaveAccountList builds an entry from MyInfo, stores the password only as a
 * 32-character hash, and usually moves that entry to the front of the list before writing the
 * whole list to the file. GetUserInfoFromPubpath_Local reads the file back through
 * ReadeAccountList and treats entry 0 as the account to log in with. AccountListInfo holds the
 * list with a version field and looks entries up by uid.
 */
using System;
using System.Collections.Generic;


using UnityEngine;
using LitJson;


public class Account
{
	


	

	/// <summary>
	/// Get the User info from external(login or active return)
	/// </summary>
	/// <returns>
	/// 
	/// </returns>
	public static bool GetUserInfo_FromExternal(ref string userid, ref string pwd, ref string nick, ref int sp, ref int gameid)
	{
		// Only the Android activity route is consulted here, so nick and gameid keep whatever
		// values the caller passed in.
		bool result = false;

	

		//Android
		result = GetUserInfoFrom_AndroidActivity(ref userid, ref pwd, ref nick, ref sp);

		return result;
	}




	/// <summary>
	/// Get User via GameSDK
	/// </summary>
	/// <param name="userid">Userid.</param>
	/// <param name="pwd">Password.</param>
	/// <param name="nick">Nickname.</param>
	/// <param name="sp">sp.</param>
	public static bool GetUserInfoFrom_Local(ref string userid, ref string pwd, ref string nick, ref int sp)
	{
		// GameSDK.GetPlayerInfo fills userid, pwd and sp, and its return value is passed straight
		// back; nick is not passed to it and keeps its incoming value.
		return GameSDK.GetPlayerInfo(GameConfig.GameId, ref userid, ref pwd, ref sp);
	}


	/// <summary>
	/// Calls the static Java methods GetUserid and GetPwd on the class named by
	/// HallConfig.packageName. Any exception, for example when that class cannot be loaded, is
	/// swallowed and gives false.
	/// </summary>
	private static bool GetUserInfoFrom_AndroidActivity(ref string userid, ref string pwd, ref string nick, ref int sp)
	{
		//Android
		try
		{
			using (AndroidJavaClass jc =
				new AndroidJavaClass(HallConfig.packageName))
			{
				// A zero raw class pointer means the Java class was not resolved, so neither ref
				// is touched.
				if (jc.GetRawClass().ToInt32() == 0)
					return false;

				userid = jc.CallStatic<string>("GetUserid");
				pwd = jc.CallStatic<string>("GetPwd");

				// Success depends only on a non-empty userid; pwd has already been written to the
				// ref even when it is empty or null.
				if (userid != null && userid.Length > 0)
				{
					return true;
				}
			}


		}
		catch (Exception e)
		{
		}

		return false;
	}

	/// <summary>
	/// Get User from account list
	/// </summary>
	/// <returns> if return false,it means that user need to do guest/phone login first</returns>
	public static bool GetUserInfoFromPubpath_Local(string PubAccount, ref AccountListInfo accountList, ref string userid, ref string pwd, ref string nick, ref int sp, ref int gameid)
	{


		// A null result covers both a missing file and JSON that fails to parse.
		AccountListInfo accountInfo = Account.ReadeAccountList(PubAccount);


		if (null == accountInfo)
		{
			return false;

		}

		if (accountInfo.AccountList.Count < 1)
		{
			return false;

		}
		//check if it is a pure temp account 
		if (accountInfo.AccountList[0].userid == string.Empty &&
			accountInfo.AccountList[0].pwd == string.Empty)
			return false;

		// The refs are assigned only after every check has passed, so on a false return all of
		// them keep the caller's values. Entry 0 is the most recently saved account because
		// SaveAccountList inserts at the front.
		accountList = accountInfo;

		userid = accountInfo.AccountList[0].userid;
		pwd = accountInfo.AccountList[0].pwd;
		nick = accountInfo.AccountList[0].nick;
		sp = accountInfo.AccountList[0].sp;
		gameid = accountInfo.AccountList[0].gameid;

		return true;
	}





	/// <summary>
	/// Save the AccountList file
	/// </summary>
	/// <param name="filepath"></param>
	/// <param name="list"></param>
	/// <param name="myinfo"></param>
	public static bool SaveAccountList(string filepath, AccountListInfo list, MyInfo myinfo)
	{
		// When myinfo is null, the list is written back unchanged.
		if (myinfo != null)
		{
			//插入数组
			AccountInfo _account = new AccountInfo();


			_account.lasttime = (int)GameSDK.GetCurrTime();
			_account.gameid = GameConfig.GameId;
			_account.nick = myinfo.nick;
			// Length is the only test: any 32-character value is taken as an existing MD5 digest
			// and kept, while anything else, such as "abc", is hashed with MessageData.PwdMd5.
			_account.pwd = myinfo.pwd.Length == 32 ? myinfo.pwd : MessageData.PwdMd5(myinfo.pwd);	//只存 32 位 md5 (登录照样可用), 不存明文
			_account.head = myinfo.head;
			_account.uid = myinfo.uid;
			_account.sp = myinfo.sp;
			_account.userid = myinfo.userid;


			// CurAccount is set even when the branch below leaves the list order alone.
			MessageLogic.CurAccount = _account;

			// The list is reordered only when Plugins.LoginSp is zero or less; otherwise the file
			// is rewritten with the list exactly as passed in.
			if (Plugins.LoginSp <= 0)
			{
				// Removing the first entry with the same uid and then inserting at index 0 keeps
				// one entry per uid and puts it first, e.g. saving B in [A,B,C] gives [B,A,C].
				for (int i = 0; i < list.AccountList.Count; i++)
				{
					if (list.AccountList[i].uid == myinfo.uid)
					{
						list.AccountList.RemoveAt(i);
						break;
					}
				}

				list.AccountList.Insert(0, _account);
			}

		}

		//保存





		string tmpJson = JsonMapper.ToJson(list);

		// The method returns true without inspecting the outcome of the write.
		FileSDK.WriteFilestr(filepath, tmpJson);


		return true;
	}


	public static AccountListInfo ReadeAccountList(string filepath)
	{
		string tmpJson = FileSDK.GetFileStr(filepath);
		if (tmpJson == null)
		{
			return null;

		}

		//反序列化账号列表
		try
		{
			return JsonMapper.ToObject<AccountListInfo>(tmpJson);
		}
		catch (Exception e)
		{
			// A parse failure is logged and reported as null, the same result as a missing file.
			UnityEngine.Debug.Log("err=" + e.Message);
			return null;
		}
	}
}


public class AccountInfo
{
	/// <summary>
	/// The string defaults are string.Empty, and the empty-account check in
	/// GetUserInfoFromPubpath_Local compares against that value.
	/// </summary>
	public string userid = string.Empty;
	public string pwd = string.Empty;
	public string nick = string.Empty;
	public string head = string.Empty;

	public int  coin = 0;

	public int sp = 0;
	public int uid = 0;
	public int gameid = 0;
	public int lasttime = 0;
}

public class AccountListInfo
{
	public int AccountVer = 0;
	public List<AccountInfo> AccountList = new List<AccountInfo>();


	/// <summary>
	/// Linear scan that returns the first entry with a matching uid, or null.
	/// </summary>
	public AccountInfo GetAccountInfoByUid(int uid)
	{
		for (int i = 0; i < AccountList.Count; i++)
		{
			if (AccountList[i].uid == uid)
				return AccountList[i];

		}

		return null;
	}

}
