/*
 * Sends account requests to web endpoints as Unity coroutines: registration, user-name and
 * nickname checks, SMS codes, attribute updates and profile edits. Each request posts a WWWForm
 * signed with an MD5 skey built from some of its fields. Each coroutine yields on the WWW request
 * and reports through one of the delegates declared below. A network error, or a reply that does
 * not parse, is reported as result 1000 by every coroutine except the SMS code request, which
 * reports -1. Auto_Regest and Reg first fetch generated account data and then chain into
 * IERegistUser, so their success comes from that coroutine's callback. The check_ methods validate
 * input locally and return 0 for usable, 1 for a length out of range and 2 for a format problem.
 */
using UnityEngine;
using System.Collections;
using System;
using LitJson;
using System.Text.RegularExpressions;
using System.Text;
/// <summary>
/// 注册回调
/// </summary>
/// <param name="Result"></param>
public delegate void RegistResult(Reg_Type regType, int Result, string userid, string pwd, int sp, string str);
/// <summary>
/// 注册回调
/// </summary>
/// <param name="Result"></param>
public delegate void RegistPhoneCodeResult(Reg_Type regType, int Result, string phone, string yzm);

/// <summary>
/// Receives the reply's retint, the uid parsed back from the reply, the edit type, the edited value
/// and the message.
/// </summary>
public delegate void RegistEditUinfoCallback(int Result, int uid, int opt, string editresult, string msg);

public class Regest
{
	//根据用户输入进行注册
	public static IEnumerator IERegistUser(Reg_Type reg_type, string userid, string pwd, string nick, int sp, int sex, int headid, string Yzm, RegistResult callBack)
	{
		int	Result = -1;
		WWWForm form = new WWWForm();
		// The server receives only the MD5 of the password, while the callback gets the plain pwd
		// back unchanged.
		string md5pwd = MessageData.PwdMd5(pwd);
		nick = str2utf8(nick);
		// Values are concatenated as text before hashing. For example, user "abc", sp 1, sex 0 and
		// head 3 give "abc1" + md5pwd + "03". Changing the order or the set of values changes the
		// key.
		string skey = userid + sp + md5pwd + sex + headid;
		skey = MessageData.PwdMd5(skey);
		form.AddField("uname",userid);
		form.AddField("nick",nick);
		form.AddField("sp",sp);
		form.AddField("pwd",md5pwd);
		form.AddField("sex",sex);
		form.AddField("head",headid);
		form.AddField("gameid",GameConfig.GameId);
		form.AddField("type",(int)Application.platform);
		form.AddField("channel",GameConfig.GameChannel);
		form.AddField("imei",SystemInfo.deviceUniqueIdentifier);
		form.AddField("ver",GameConfig.VersionId);
		form.AddField("skey",skey);
		
		WWW www = new WWW(GameConfig.REG_URL, form);
		yield return www;
		
		Json_RegiestReg_Type retinfo = null;
		Debug.Log("www =" + www.text + Time.time);
		if(www.error == null)
		{
			try
			{
				string ret = www.text.Trim();
				retinfo = JsonMapper.ToObject<Json_RegiestReg_Type>(ret);
				if(retinfo != null)
				{
					ret = retinfo.ret.ToString();
					// On success the server's user name, sp and result replace the locals, so the
					// callback reports what the server returned rather than what was sent.
					userid = retinfo.uname;
					sp = retinfo.Spint;
					Result = retinfo.Retint;
				}
				else
				{
					// A null result from JsonMapper is handled like a failed reply: result 1000
					// with the RegTip19 text.
					retinfo = new Json_RegiestReg_Type();
					Result = 1000;
					retinfo.ret = Result.ToString();
					retinfo.str = ConstString.Constring.RegTip19;
				}
			}
			catch(Exception ex)
			{ 
				retinfo = new Json_RegiestReg_Type();
				Result = 1000;
				retinfo.ret = Result.ToString();
				retinfo.str = ConstString.Constring.RegTip19;
				Debug.LogError(ex.Message); 
			}
		}else{
			Result = 1000;
			retinfo = new Json_RegiestReg_Type();
			Result = 1000;
			retinfo.ret = Result.ToString();
			retinfo.str = ConstString.Constring.RegTip19;
			Debug.LogError (www.error);
		}
		
		if(callBack != null)
		{
			// Every failure path creates retinfo, so retinfo.str can be read here without a null
			// check.
			callBack(reg_type, Result, userid, pwd, sp,retinfo.str);
		}
	}

	// 判断用户名是否存在
	public static IEnumerator IEcheck_user_is_Exist(Reg_Type reg_type, string userid, int sp, RegistResult callBack)
	{
		WWWForm form = new WWWForm();
		// The skey hashes only the check type, not the value, so it is the same for every user
		// name checked.
		string skey = "1";	//类型为1,即用户名类型
		skey = MessageData.PwdMd5(skey);
		form.AddField("strval",userid);
		form.AddField("type",1);
		form.AddField("sp",sp);
		form.AddField("skey",skey);
		WWW www = new WWW(GameConfig.REG_CHECK_USERID_URL, form);
		yield return www;
	
		string ret = www.text.Trim();
		// Created up front so the failure paths can fill it in; on success it is replaced by the
		// parsed reply.
		Json_CheckReg_Type checkinfo = new Json_CheckReg_Type();
		if(www.error == null && ret != string.Empty && ret != null)
		{
			try
			{
				checkinfo = JsonMapper.ToObject<Json_CheckReg_Type>(ret);
			}
			catch(Exception ex)
			{ 
				checkinfo.type = "1";
				checkinfo.strval = userid;
				checkinfo.ret = "1000";
				checkinfo.str = ConstString.Constring.RegTip19;
				Debug.LogError(ex.Message); 
			}
		}else{
			checkinfo.type = "1";
			checkinfo.strval = userid;
			checkinfo.ret = "1000";
			checkinfo.str = ConstString.Constring.RegTip19;
			Debug.LogError (www.error);
		}

		if(callBack != null)
		{
			// The password slot is empty because this check has none. strval comes from the reply
			// on success, or is the checked user name on failure.
			callBack(reg_type,checkinfo.Regint, checkinfo.strval, string.Empty,sp,checkinfo.str);
		}
	}


	// 获得手机短信动态验证码
	public static void GetPhoneYZM (MonoBehaviour monBhv,string userid, int type, RegistPhoneCodeResult callBack)
	{
		// The coroutine runs on monBhv, so destroying that behaviour ends the request before the
		// callback fires.
		monBhv.StartCoroutine(IeSetPhoneYZM(userid, type, callBack));
	}
	public static IEnumerator IeSetPhoneYZM(string userid, int type, RegistPhoneCodeResult callBack)
	{
		string sp = GameConfig.GameCurrSP.ToString();
		WWWForm form = new WWWForm();
		// Signature over phone, current sp and option type in that order; the type is sent as opt.
		string skey = userid+sp+type.ToString();
		skey =  MessageData.PwdMd5(skey);
		form.AddField("tel",userid);
		form.AddField("sp",sp);
		form.AddField("opt",type);
		form.AddField("skey",skey);
		
		WWW www = new WWW(GameConfig.REG_GET_PHONE_URL, form);
		yield return www;
		
		string ret = www.text.Trim();
		// Only an 18-character reply counts. Characters 0 to 5 are the code, index 6 is skipped,
		// and the 11 characters from index 7 must equal the requested number (6 + 1 + 11 = 18).
		// Any other length yields -1 with empty strings.
		if(ret.Length == 18)
		{
			string yzm = ret.Substring(0,6);
			string sphone = ret.Substring(7,ret.Length - 7);
			if(userid == sphone)
			{
				if(callBack != null)
				{
					callBack(Reg_Type.REG_PHONE, 0, sphone , yzm);
				}
			}else{
				//获取手机号与预想中手机号对不上
				if(callBack != null)
				{
					callBack(Reg_Type.REG_PHONE, -1, string.Empty , string.Empty);
				}
			}
		}else{
			if(callBack != null)
			{
				callBack(Reg_Type.REG_PHONE, -1, string.Empty , string.Empty);
			}
		}
	}


	// 判断昵称是否存在
	
	public static IEnumerator IEcheck_nick_is_Exist(Reg_Type regType, string nick, int sp, RegistResult callBack)
	{
		WWWForm form = new WWWForm();
		// The nick gets the same UTF-8 round trip as in IERegistUser, so both requests send the
		// same form of the text.
		nick = str2utf8(nick);
		string skey = "2";	//类型为2,即昵称类型
		skey = MessageData.PwdMd5(skey);
		form.AddField("strval",nick);
		form.AddField("type",2);
		form.AddField("sp",sp);
		form.AddField("skey",skey);
		WWW www = new WWW(GameConfig.REG_CHECK_NICK_URL, form);
		yield return www;
		
		string ret = www.text.Trim();
		Json_CheckReg_Type checkinfo = new Json_CheckReg_Type();
		if(www.error == null && ret != string.Empty && ret != null)
		{
			try
			{
				checkinfo = JsonMapper.ToObject<Json_CheckReg_Type>(ret);
			}
			catch(Exception ex)
			{ 
				checkinfo.type = "2";
				checkinfo.strval = nick;
				checkinfo.ret = "1000";
				checkinfo.str = ConstString.Constring.RegTip19;
				Debug.LogError(ex.Message); 
			}
		}else{
			checkinfo.type = "2";
			checkinfo.strval = nick;
			checkinfo.ret = "1000";
			checkinfo.str = ConstString.Constring.RegTip19;
			Debug.LogError (www.error);
		}
		
		if(callBack != null)
		{
			callBack(regType, checkinfo.Regint, checkinfo.strval, string.Empty , sp,checkinfo.str);
		}
	}


	// 用于写属性
	public static IEnumerator IESetSexAndHead(string userid, int sp, int sex, int head,string nick, string pwd, RegistResult callBack)
	{
		int result = 0;
		WWWForm form = new WWWForm();
		// Signature covers user name, sp, sex and head. nick is not sent, and pwd is only handed
		// back through the callback.
		string skey = userid +sp+sex+head;
		skey = MessageData.PwdMd5(skey);
		form.AddField("uname",userid);
		form.AddField("sp",sp);
		form.AddField("sex",sex);
		form.AddField("head",head);
		form.AddField("skey",skey);
		
		WWW www = new WWW (GameConfig.REG_UPDATE_URL, form);
		yield return www;
		// 1000 covers both a network error and a reply that does not parse; otherwise the server's
		// Retint is the result.
		try { result = www.error == null ? JsonMapper.ToObject<Json_RegiestReg_Type>(www.text.Trim()).Retint : 1000; }
		catch (Exception) { result = 1000; }
		// Always reports REG_EMAIL, whatever kind of account was registered.
		callBack(Reg_Type.REG_EMAIL, result, userid,pwd,sp,string.Empty);
	}

	// 用于编辑基本信息
	public static IEnumerator IESetPlayerInfo(string uid, string Newuserid, int sp, int sex, int head,string nick, string pwd, RegistResult callBack)
	{
		int result = 0;
		WWWForm form = new WWWForm();
		// Unlike IESetSexAndHead, this signs uid and the new user name instead of sp; sp is only
		// handed back to the callback.
		string skey = uid + Newuserid +sex+head;
		skey = MessageData.PwdMd5(skey);
		form.AddField("uid",uid);
		form.AddField("newuname",Newuserid);
		form.AddField("sex",sex);
		form.AddField("head",head);
		form.AddField("skey",skey);
		
		WWW www = new WWW (GameConfig.REG_UPDATE_URL, form);
		yield return www;
		try { result = www.error == null ? JsonMapper.ToObject<Json_RegiestReg_Type>(www.text.Trim()).Retint : 1000; }
		catch (Exception) { result = 1000; }
		// The callback receives the new user name, not uid.
		callBack(Reg_Type.REG_EMAIL, result, Newuserid,pwd,sp,string.Empty);
	}


	// 自动申请账号
	public static void Auto_Regest(	MonoBehaviour mono, RegistResult RegCallBack)
	{
		// Success is reported later by the chained IERegistUser; this coroutine calls RegCallBack
		// itself only on failure.
		mono.StartCoroutine(IEAuto_Regest(mono, RegCallBack));
	}

	private static IEnumerator IEAuto_Regest(MonoBehaviour mono, RegistResult RegCallBack)
	{
		Json_AutoRet_Type autoinfo = null;
		WWWForm form = new WWWForm();
		form.AddField("type",(int)Application.platform);
		form.AddField("sp",GameConfig.GameCurrSP);
		form.AddField("gameid",GameConfig.GameId);
		form.AddField("channel", GameConfig.GameChannel);
		form.AddField("ver",GameConfig.VersionId);
		WWW www = new WWW(GameConfig.URL_AUTOREGEST_INFO, form);
		yield return www;
		if(www.error == null)
		{
			try { autoinfo = JsonMapper.ToObject<Json_AutoRet_Type>(www.text); } catch (Exception) { }	//回复不是 JSON: 下面回调失败
			if(autoinfo != null)
			{
				// Server-generated credentials are registered as REG_EMAIL with Yzm "0", and the
				// chained coroutine also runs on mono.
				mono.StartCoroutine(IERegistUser(Reg_Type.REG_EMAIL, autoinfo.uid, autoinfo.pwd, autoinfo.nick, autoinfo.Spint, autoinfo.Sexint, autoinfo.Headint, "0", RegCallBack));
			}
		}
		
		// Reached for a network error or for a reply that did not parse, since autoinfo then stays
		// null.
		if(www.error != null || autoinfo == null)
		{
			Debug.LogError (www.error);
			RegCallBack(Reg_Type.REG_EMAIL, 1000,string.Empty, string.Empty,0,string.Empty);
		}
	}



	public static void Reg(	MonoBehaviour mono,string uname, string pwd, RegistResult RegCallBack)
	{
		mono.StartCoroutine(_Reg(mono, uname, pwd,RegCallBack));
	}
	
	private static IEnumerator _Reg(MonoBehaviour mono, string uname, string pwd, RegistResult RegCallBack)
	{
		Json_AutoRet_Type autoinfo = null;
		WWWForm form = new WWWForm();
		form.AddField("type",(int)Application.platform);
		form.AddField("sp",GameConfig.GameCurrSP);
		form.AddField("gameid",GameConfig.GameId);
		form.AddField("channel", GameConfig.GameChannel);
		form.AddField("ver",GameConfig.VersionId);
		WWW www = new WWW(GameConfig.URL_AUTOREGEST_INFO, form);
		yield return www;
		if(www.error == null)
		{
			try { autoinfo = JsonMapper.ToObject<Json_AutoRet_Type>(www.text); } catch (Exception) { }	//回复不是 JSON: 下面回调失败
			if(autoinfo != null)
			{
				// Same flow as IEAuto_Regest, except the caller's name and password replace the
				// generated ones. The server-supplied nick, sp, sex and head are kept.
				autoinfo.uid = uname;
				autoinfo.pwd = pwd;
				mono.StartCoroutine(IERegistUser(Reg_Type.REG_EMAIL, autoinfo.uid, autoinfo.pwd, autoinfo.nick, autoinfo.Spint, autoinfo.Sexint, autoinfo.Headint, "0", RegCallBack));
			}
		}
		
		if(www.error != null || autoinfo == null)
		{
			Debug.LogError (www.error);
			RegCallBack(Reg_Type.REG_EMAIL, 1000,string.Empty, string.Empty,0,string.Empty);
		}
	}
	/// <summary>
	/// Posts one profile edit as positional fields arr0 to arr8, signed with the server time. When
	/// the reply's retint is 0, it mirrors the new value locally. In the switch, edittype 1 is
	/// userid, 2 nick, 3 head, 6 Autograph, 7 password and 8 Usex; 4 and 5 change nothing locally.
	/// </summary>
	public static IEnumerator EditUinfo(
		int edittype,	//编辑类型
		int uid,	//用户ID
		int sp,	//支持点
		string pwd,			//用户密码 明文
		string editval,	//编辑值
		RegistEditUinfoCallback callBack)
	{
		string pwdmd5 = string.Empty;
		// A 32-character pwd is taken as already hashed and sent as is; anything else is hashed
		// first.
		if(pwd.Length != 32)
		{
			pwdmd5 = MessageData.PwdMd5(pwd);
		}else{
			pwdmd5 = pwd;
		}

		// Keeps the plain new value, because for edittype 7 editval is replaced by its hash below
		// and MyGameInfo.pwd needs the plain text.
		string editvalsrc = editval;
		if(edittype == 7 && editval.Length != 32)
		{
			//密码编辑的话 需要再MD5
			editval = MessageData.PwdMd5(editval);
		}
		Debug.Log("edittype=" + edittype + " uid=" + uid + " editval=" + (edittype == 7 ? "***" : editval));

		Json_EditUserinfo_Type ret = new Json_EditUserinfo_Type();
		WWWForm form = new WWWForm();
		// Server time goes into both arr5 and the skey, so the key is tied to that timestamp.
		int currtime = MessageLogic.Time_Server;
		// The key text follows arr0 to arr5: "1", uid, sp, hashed password, platform number, time.
		// For example, uid 42, sp 1, platform 11 and time 1000 give "1421" + pwdmd5 + "111000".
		string skey = "1" + uid.ToString() + sp.ToString() + pwdmd5 + ((int)Application.platform).ToString() + currtime.ToString();
		skey = MessageData.PwdMd5(skey);
		form.AddField("arr0",1);
		form.AddField("arr1",uid);
		form.AddField("arr2",sp);	//支持点
		form.AddField("arr3",pwdmd5);
		form.AddField("arr4",(int)Application.platform);
		form.AddField("arr5",currtime);
		form.AddField("arr6",skey);
		form.AddField("arr7",edittype);
		form.AddField("arr8",editval);
		
		WWW www = new WWW(GameConfig.REG_UPDATE_URL, form);
		yield return www;
		
		if(edittype != 7)
		{
			Debug.Log(www.text);
		}
		try
		{
			if(www.error == null)
			{
				// A parse failure here jumps to the catch, which builds the same failure reply as
				// a network error.
				ret = JsonMapper.ToObject<Json_EditUserinfo_Type>(www.text.Trim());
			}else{
				ret.arr0 = "1";
				ret.arr1 = uid.ToString();
				ret.arr7 = edittype.ToString();
				ret.arr8 = editval;
				ret.result = "1000";
				ret.msg = ConstString.Constring.RegTip19;
				Debug.LogError (www.error);
			}
		}catch(Exception ex){
			ret.arr0 = "1";
			ret.arr1 = uid.ToString();
			ret.arr7 = edittype.ToString();
			ret.arr8 = editval;
			ret.result = "1000";
			ret.msg = ConstString.Constring.RegTip19;
			Debug.LogError(ex.Message); 
		}

		//编辑属性
		if(ret.retint == 0)	//改成功了
		{
			// Local copies change only after a result of 0, and the value applied is arr8 from the
			// reply, not the editval that was sent.
			switch(edittype)
			{
				case 1:
					// The user name lives in three places: MyGameInfo, the seat-0 player and the
					// saved account entry. The account file is rewritten only when the list holds
					// this uid.
					MessageLogic.MyGameInfo.userid = ret.arr8;
					Desk.Players[0].Userid = ret.arr8;
					AccountInfo acc = MessageLogic.AccountList.GetAccountInfoByUid(uid);
					if(acc != null)
					{
						acc.userid = ret.arr8;
						Account.SaveAccountList(GameConfig.AccountDataPath, MessageLogic.AccountList, null);
					}
					break;
				case 2:
					MessageLogic.MyGameInfo.nick = ret.arr8;
					Desk.Players[0].Nick = ret.arr8;
					acc = MessageLogic.AccountList.GetAccountInfoByUid(uid);
					if(acc != null)
					{
						acc.nick = ret.arr8;
						Account.SaveAccountList(GameConfig.AccountDataPath, MessageLogic.AccountList, null);
					}
					break;
				case 3:
					MessageLogic.MyGameInfo.head = ret.arr8;
					// int.Parse throws if arr8 is not a number, which ends the coroutine before
					// the callback runs.
					Desk.Players[0].TouX = int.Parse(ret.arr8);
					acc = MessageLogic.AccountList.GetAccountInfoByUid(uid);
					if(acc != null)
					{
						acc.head = ret.arr8;
						Account.SaveAccountList(GameConfig.AccountDataPath, MessageLogic.AccountList, null);
					}
					break;
				case 4:
					break;
				case 5:
					break;
				case 6:
					Desk.Players[0].Autograph = ret.arr8;
					break;
				case 7:
					// MyGameInfo keeps the plain new password from editvalsrc, while the seat-0
					// player gets the reply's arr8.
					MessageLogic.MyGameInfo.pwd = editvalsrc;
					Desk.Players[0].pwdMd5 = ret.arr8;
					acc = MessageLogic.AccountList.GetAccountInfoByUid(uid);
					if(acc != null)
					{
						acc.pwd = editval;	//账号文件只存 md5
						Account.SaveAccountList(GameConfig.AccountDataPath, MessageLogic.AccountList, null);
					}
					break;
				case 8:
					Desk.Players[0].Usex = byte.Parse(ret.arr8);
					acc = MessageLogic.AccountList.GetAccountInfoByUid(uid);
					break;
				
			}
		}

		//callBack
		if (callBack != null) 
		{
			// On failure paths arr1 is the uid that was sent, so parsing it back yields that uid.
			callBack(ret.retint,int.Parse(ret.arr1),edittype,ret.arr8,ret.msg);
		}
	}



	//判断是否是正确的手机号
	public static int check_userid_str_isphone(string userid)
	{
		// Shared length gate: 5 to 30 characters, otherwise 1.
		if(userid.Length < 5 || userid.Length > 30)
		{
			return 1;
		}
		// This test does not catch a space at index 0, but the anchored pattern below rejects it.
		if(userid.IndexOf(" ") > 0)
		{
			return 2;
		}

		// Accepts exactly 11 digits starting with 13, 14, 15 or 18. For example, 13812345678
		// returns 0 and 17012345678 returns 2.
		string pattern =  "^(13([0-9])|14([0-9])|15([0-9])|18([0-9]))\\d{8}$";
		Regex reg = new Regex(pattern);
		if(reg.IsMatch(userid))
		{
			return 0;
		}else{
			return 2;
		}
	}
	//判断是否是正确的email
	public static int check_userid_str_isemail(string userid)
	{
		if(userid.Length < 5 || userid.Length > 30)
		{
			return 1;
		}
		if(userid.IndexOf(" ") > 0)
		{
			return 2;
		}
		
		string pattern = @"\w{1,}@\w{1,}\.\w{1,}";
		Regex reg = new Regex(pattern);
		if(reg.IsMatch(userid))
		{
			return 0;
		}else{
			return 2;
		}
	}
	//判断密码是否超过限制
	public static int check_is_pwd(string pwd)
	{
		// 6 to 20 characters; the pattern then allows only word characters, so punctuation returns
		// 2.
		if(pwd.Length < 6 || pwd.Length > 20)
		{
			return 1;
		}
		if(pwd.IndexOf(" ") > 0)
		{
			return 2;
		}
		
		string pattern = @"^\w{6,20}$";
		Regex reg = new Regex(pattern);
		if(reg.IsMatch(pwd))
		{
			return 0;
		}else{
			return 2;
		}
	}
	//判断昵称是否不合法
	public static int check_nick_str(string nick)
	{
		// Length is counted in UTF-8 bytes, not characters. Five common Chinese characters take 15
		// bytes and pass, six take 18 and return 1. An empty nick also returns 1, so nick[0] below
		// is never read on an empty string.
		int length = System.Text.Encoding.GetEncoding("utf-8").GetBytes(nick).Length;
		if( length > 15 || length < 5)	
		{
			return 1;
		}
		
		
		if(nick.IndexOf(" ") > 0)
		{
			return 2;
		}
		
		if(nick[0]>='0' && nick[0]<='9')
		{
			return 2;
		}
		return 0;	//可以使用
	}

	/// <summary>
	/// Encodes to UTF-8 bytes and decodes them straight back, returning the text rebuilt from those
	/// bytes; applied to nicks before they are sent.
	/// </summary>
	private static string str2utf8(string str)
	{
		System.Text.Encoding utf8 = System.Text.Encoding.GetEncoding("utf-8");
		byte[] utf8Bytes = utf8.GetBytes(str);
		return System.Text.Encoding.UTF8.GetString(utf8Bytes);
	}
}
