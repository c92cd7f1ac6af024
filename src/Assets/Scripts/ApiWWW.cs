/*
 * Posts a form to GameConfig.URL_API/com/task and hands the parsed JSON reply to the caller's
 * callback. request adds fixed identity fields and an MD5 check value, then wraps the callback and
 * the caller's arg in a WWWArg for GameWWW.DownLoad. GameWWW.DownLoad later invokes response,
 * which unpacks the WWWArg.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;


public static class ApiWWW
{
	public static void request(string com, string task, Dictionary<string, string> dict, object arg, ApiWWWCallback callback)
	{
		string posturl = string.Format("{0}/{1}/{2}", GameConfig.URL_API, com, task);

		WWWForm form = new WWWForm();
		string query = string.Empty;

		if (null == dict)
			dict = new Dictionary<string, string>();


		// Dictionary.Add throws if the caller's dict already holds any of these keys, and the
		// caller's dictionary is changed in place.
		dict.Add("uid", Desk.Players[0].Uid.ToString());
		dict.Add("gid", GameConfig.GameId.ToString());
		dict.Add("pid", GameConfig.GameChannel);
		dict.Add("ver", GameConfig.GameChannelVer);
		dict.Add("mach", ((int)Application.platform).ToString());

		dict.Add("tnow", MessageLogic.Time_Server.ToString());

		// chk is the MD5 of com, task, mach, gid, pid and tnow joined in that order with no
		// separators; uid and ver are not part of it.
		string chk = MessageData.PwdMd5(com + task + dict["mach"] + dict["gid"] + dict["pid"] + dict["tnow"]);

		dict.Add("chk", chk);

		foreach (KeyValuePair<string, string> kv in dict)
		{
			form.AddField(kv.Key, kv.Value);
			// query is built only for the log line below, and its values are not URL-encoded.
			query += string.Format("&{0}={1}", kv.Key, kv.Value);
		}


		WWWArg wwwArg = new WWWArg();
		wwwArg.arg = arg;
		wwwArg.callback = callback;

		Debug.Log("ApiWWW.request: " + posturl + "?" + query);

		GameWWW.DownLoad(posturl, form, wwwArg, response);
	}

	private static void response(WWW www, object arg)
	{
		ApiWWWCallbackRet ret = new ApiWWWCallbackRet();
		try
		{
			if (www.error == null && www.text != string.Empty)
			{
				Debug.Log("ApiWWW.response: " + www.text);
				ret = JsonMapper.ToObject<ApiWWWCallbackRet>(www.text);
			}
			else
			{
				ret.status = 1;
				ret.msg = "未知错误";
			}
		}
		catch (Exception e)
		{
			ret.status = 1;
			ret.msg = "未知错误";
		}

		// arg must be the WWWArg built in request, or this cast throws.
		WWWArg cb = (WWWArg)arg;
		if (null != cb.callback)
		{
			ApiWWWCallback f = cb.callback as ApiWWWCallback;
			if (null != f)
				f(ret.status, ret.msg, cb.arg, www.text);
		}
	}
}

public class ApiWWWCallbackRet
{
	public int status;
	public string msg;
}
