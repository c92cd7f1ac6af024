/*
 * Keeps the game's XML and JSON config files current and serves them to the rest of the code. A
 * refresh starts at AllConfigCheck. The local version file supplies a version number and a check
 * address, and the check reply sets GameConfig feature flags and names a file list. Each listed
 * file whose version differs from the local copy is fetched from a randomly chosen mirror and
 * written under the persistent data folder. Every step ends in OnCheckFinish, which hands a status
 * code to OneConfigCheckFinish; that method saves the new list only when no file download failed,
 * then notifies the caller once. Reads look in the persistent folder first, fall back to bundled
 * Resources, and are cached per path in ConfigMap.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class ConfigManage
{
	/// <summary>
	/// Cache of file text keyed by relative path, filled by GetConfigInfo. A null read is cached
	/// too, and only ClearConfigInfo drops entries, so files saved by a refresh are not seen
	/// through GetConfigInfo until the cache is cleared.
	/// </summary>
	private static Dictionary<string, string> ConfigMap = new Dictionary<string, string>();

	/// <summary>
	/// Caller's callback for the current AllConfigCheck run; it is cleared right after its single
	/// call.
	/// </summary>
	private static CheckConfigFinshCallBack CheckAllConfigCallback;

	private static string[] URL_Config_DownLoad;

	/// <summary>
	/// Completion hook set by CheckAllConfigVer; OnCheckFinish calls it with the status code and
	/// callbackArg.
	/// </summary>
	private CheckConfigFinshCallBack CheckFinshCallback;

	private object callbackArg;

	/// <summary>
	/// Number of &lt;f&gt; entries in the downloaded list. DownedCount counts entries that were
	/// already current plus downloads that have reported back, and the run ends when it reaches
	/// FileCount.
	/// </summary>
	private int FileCount;

	private int DownedCount;

	/// <summary>
	/// Text of the downloaded file list and the local path it belongs to. Both are held back until
	/// OneConfigCheckFinish decides whether to save the list.
	/// </summary>
	private static string MainText = string.Empty;

	private static string MainTextPath = string.Empty;

	/// <summary>
	/// Set by any failed sub-file download. While it is true the held list is not saved, so the old
	/// local version stays and the next run asks for the files again.
	/// </summary>
	private static bool hasDownError = false;

	private static string ConfigPath
	{
		get
		{
			return Application.persistentDataPath;
		}
	}

	/// <summary>
	/// Query string shared by every request; plat is the numeric RuntimePlatform value. It reads
	/// GameConfig.GameId and GameCurrSP, so GameConfig.ConfigInit must have loaded the game config
	/// first.
	/// </summary>
	private static string GetWWWSubmitArg()
	{
		return string.Concat(new object[]
		{
			"gameid=",
			GameConfig.GameId,
			"&sp=",
			GameConfig.GameCurrSP,
			"&plat=",
			(int)Application.platform,
			"&channel=",
			GameConfig.GameChannel,
			"&channel_ver=",
			GameConfig.GameChannelVer
		});
	}

	/// <summary>
	/// Starts one refresh from the version file at file: its root ver attribute goes into the check
	/// request and its check attribute gives the address. Status codes passed on are -1 for a
	/// negative version, -2 for a failed request, 1 when the reply names no list, and 0 once the
	/// list was processed. A parse error in the file propagates to the caller.
	/// </summary>
	public void CheckAllConfigVer(string file, object arg, CheckConfigFinshCallBack callback)
	{
		string checkUrl = string.Empty;
		this.CheckFinshCallback = callback;
		this.callbackArg = arg;
		// A missing or empty file gives version 0 and leaves checkUrl empty, so only a negative
		// ver attribute takes the -1 branch.
		int configVer = GetConfigVer(file, ref checkUrl);
		if (configVer >= 0)
		{
			string url = checkUrl + "?" + GetWWWSubmitArg() + "&ver=" + configVer + "&fid=0";
			// The file path rides along as the callback argument, so later steps know where the
			// list is saved.
			MessageLogic.instance.StartCoroutine(GameWWW.WWW(url, null, 5, 5f, 0f, new GameWWW.WWWCallBack(this.CheckControlConfigCallBack), file));
		}
		else
		{
			this.OnCheckFinish(-1);
		}
	}

	private void OnCheckFinish(int ret)
	{
		if (this.CheckFinshCallback != null)
		{
			this.CheckFinshCallback(ret, this.callbackArg);
		}
	}

	/// <summary>
	/// Reads the file, parses it as XML and takes the root element's ver attribute; it also copies
	/// the check attribute into checkpath when present. Malformed XML or a missing ver attribute
	/// throws to the caller.
	/// </summary>
	private int GetConfigVer(string filepath, ref string checkpath)
	{
		int result = 0;
		string text = string.Empty;
		try
		{
			text = ConfigManage.ReadConfig(filepath);
			if (text != null && !text.Equals(string.Empty))
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = null;
				xmlDocument.LoadXml(text);
				XmlNode xmlNode = xmlDocument.SelectSingleNode("//root");
				result = int.Parse(xmlNode.Attributes["ver"].Value);
				if (checkpath != null && xmlNode.Attributes["check"] != null)
				{
					checkpath = xmlNode.Attributes["check"].Value;
				}
			}
		}
		catch (Exception)
		{
			throw;
		}
		return result;
	}

	/// <summary>
	/// Version lookup for listed sub-files: text before the last "&lt;root" is dropped so that only
	/// that element is parsed. A missing file, or one where "&lt;root" is not found after the first
	/// character, reports 0, which for a non-zero listed version triggers a download.
	/// </summary>
	private int GetConfigVer(string filepath)
	{
		int result = 0;
		string text = string.Empty;
		try
		{
			text = ConfigManage.ReadConfig(filepath);
			int rootIndex = (text == null) ? -1 : text.LastIndexOf("<root");
			if (rootIndex > 0)
			{
				text = text.Substring(rootIndex);
				if (text != null && !text.Equals(string.Empty))
				{
					XmlDocument xmlDocument = new XmlDocument();
					xmlDocument.XmlResolver = null;
					xmlDocument.LoadXml(text);
					XmlNode xmlNode = xmlDocument.SelectSingleNode("//root");
					result = int.Parse(xmlNode.Attributes["ver"].Value);
				}
			}
		}
		catch (Exception)
		{
			throw;
		}
		return result;
	}

	/// <summary>
	/// Expects &lt;root&gt;&lt;url&gt; holding &lt;u url=...&gt; mirror entries and
	/// &lt;root&gt;&lt;list&gt; holding &lt;f fn ver fid&gt; file entries.
	/// </summary>
	private void CheckSubConfigVer(string text)
	{
		List<string> list = null;
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(text);
		XmlNode xmlNode = xmlDocument.SelectSingleNode("//root//url");
		XmlNodeList childNodes = xmlNode.ChildNodes;
		list = new List<string>();
		for (int i = 0; i < childNodes.Count; i++)
		{
			if (childNodes[i].Name.Equals("u"))
			{
				list.Add(childNodes[i].Attributes["url"].Value);
			}
		}
		xmlNode = xmlDocument.SelectSingleNode("//root//list");
		childNodes = xmlNode.ChildNodes;
		// FileCount is totalled in a full pass before any download starts, so a download callback
		// never compares against a partial count.
		this.FileCount = 0;
		this.DownedCount = 0;
		for (int j = 0; j < childNodes.Count; j++)
		{
			if (childNodes[j].Name.Equals("f"))
			{
				this.FileCount++;
			}
		}
		for (int k = 0; k < childNodes.Count; k++)
		{
			if (childNodes[k].Name.Equals("f"))
			{
				string fileName = childNodes[k].Attributes["fn"].Value;
				int ver = int.Parse(childNodes[k].Attributes["ver"].Value);
				string fid = childNodes[k].Attributes["fid"].Value;
				int configVer = GetConfigVer(fileName);
				// Example: the list says ver 7 for a file whose local copy says 6, so it is
				// fetched with &ver=6; equal versions count as done at once.
				if (ver != configVer)
				{
					DownLoadSubConfig(list, fileName, fid, configVer);
				}
				else
				{
					this.DownedCount++;
				}
			}
		}
		// Finishes here only when nothing needed fetching, including an empty list (0 == 0);
		// otherwise DownLoadSubConfigCallBack reports the finish.
		if (this.DownedCount == this.FileCount)
		{
			this.OnCheckFinish(0);
		}
	}

	/// <summary>
	/// Handles the '|'-separated reply to the version check. Field 0 is the list address; fields 1,
	/// 2, 5, 6, 7 and 8 switch flags on when non-empty; field 3 is the game-count limit and field 4
	/// the comma-separated pay channel list. Flags are only ever set to 1 here. Example:
	/// "L|x||10|2,3" sets LoginSelEnable to 1, leaves TicketExchangeEnable as it was, sets the
	/// limit to 10 and sets PayChannelList to {2,3}.
	/// </summary>
	private void CheckControlConfigCallBack(int result, float btime, float etime, float delaytime, WWW www, object obj)
	{
		string file = (string)obj;
		if (result == 0 && www != null && www.error == null)
		{
			string reply = www.text;
			UnityEngine.Debug.Log("ConfigManage.CheckControlConfigCallBack: " + reply);
			string[] array = reply.Split(new char[]
			{
				'|'
			});
			string listUrl = string.Empty;
			if (array.Length > 0 && !array[0].Equals(string.Empty))
			{
				listUrl = array[0];
			}
			if (array.Length > 1 && !array[1].Equals(string.Empty))
			{
				GameConfig.LoginSelEnable = 1;
			}
			if (array.Length > 2 && !array[2].Equals(string.Empty))
			{
				GameConfig.TicketExchangeEnable = 1;
			}
			if (array.Length > 3 && !array[3].Equals(string.Empty))
			{
				GameConfig.TicketExchangeLimitGameNum = int.Parse(array[3]);
			}
			if (array.Length > 4 && !array[4].Equals(string.Empty))
			{
				GameConfig.PayChannelList = this._ParsePayChannelList(array[4]);
			}
			if (array.Length > 5 && !array[5].Equals(string.Empty))
			{
				GameConfig.RankEnable = 1;
			}
			if (array.Length > 6 && !array[6].Equals(string.Empty))
			{
				GameConfig.MoreGameEnable = 1;
			}
			if (array.Length > 7 && !array[7].Equals(string.Empty))
			{
				GameConfig.DailyGiftEnable = 1;
			}
			if (array.Length > 8 && !array[8].Equals(string.Empty))
			{
				GameConfig.FreeCoinEnable = 1;
			}
			if (!listUrl.Equals(string.Empty))
			{
				try
				{
					GameWWW.DownLoad(listUrl + "?" + GetWWWSubmitArg() + "&fid=0", null, file, new DownLoadCallback(ControlConfigCallBack), 5f);
				}
				catch (Exception)
				{
					// Only exceptions thrown while starting the list download land here, and they
					// are reported as -2.
					UnityEngine.Debug.LogError("url=" + www.url + " txt=" + reply);
					this.OnCheckFinish(-2);
				}
			}
			else
			{
				// A reply without a list address ends the run with status 1 and no files fetched.
				this.OnCheckFinish(1);
			}
		}
		else
		{
			if (www != null)
			{
				UnityEngine.Debug.LogError(www.error);
			}
			this.OnCheckFinish(-2);
		}
	}

	/// <summary>
	/// Turns "2,3" into {2,3}. Null or empty input gives null, and a non-numeric entry throws
	/// FormatException.
	/// </summary>
	private int[] _ParsePayChannelList(string str)
	{
		if (string.IsNullOrEmpty(str))
		{
			return null;
		}
		string[] array = str.Split(new char[]
		{
			','
		});
		int[] channels = new int[array.Length];
		for (int i = 0; i < array.Length; i++)
		{
			channels[i] = int.Parse(array[i]);
		}
		return channels;
	}

	/// <summary>
	/// Completion of the list download. A null www is reported as 0 without any further check. On
	/// success the list text is held in MainText for OneConfigCheckFinish rather than saved now.
	/// </summary>
	private void ControlConfigCallBack(WWW www, object obj)
	{
		if (www != null)
		{
			UnityEngine.Debug.Log(www.url);
		}
		string path = (string)obj;
		if (www == null)
		{
			this.OnCheckFinish(0);
		}
		else if (www.error == null)
		{
			UnityEngine.Debug.Log("www.text" + www.text);
			ConfigManage.MainTextPath = path;
			ConfigManage.MainText = www.text;
			this.CheckSubConfigVer(www.text);
		}
		else
		{
			this.OnCheckFinish(-2);
		}
	}

	/// <summary>
	/// Builds mirror?query&amp;fid=&lt;fid&gt;&amp;ver=&lt;local version&gt; from a random entry.
	/// Random.Range with ints excludes the upper bound, so any mirror can be picked, and url must
	/// not be empty.
	/// </summary>
	private void DownLoadSubConfig(List<string> url, string filepath, string fid, int ver)
	{
		int index = UnityEngine.Random.Range(0, url.Count);
		string fileUrl = url[index] + "?" + GetWWWSubmitArg() + "&fid=" + fid + "&ver=" + ver;
		UnityEngine.Debug.Log("tmpurl=" + fileUrl);
		MessageLogic.instance.StartCoroutine(GameWWW.WWW(fileUrl, null, 5, 5f, 0f, new GameWWW.WWWCallBack(DownLoadSubConfigCallBack), filepath));
	}

	/// <summary>
	/// Counts every download, failed or not, so the run finishes once each started download
	/// reports. Failures show only through hasDownError, because the status passed on is 0 either
	/// way. Replies of five characters or fewer are not written.
	/// </summary>
	private void DownLoadSubConfigCallBack(int result, float btime, float etime, float delaytime, WWW www, object obj)
	{
		string path = (string)obj;
		if (result != 0 || www == null || www.error != null)
		{
			ConfigManage.hasDownError = true;
		}
		if (result == 0 && www != null && www.error == null && www.text.Length > 5)
		{
			ConfigManage.SaveFile(path, www.text);
		}
		this.DownedCount++;
		if (this.DownedCount >= this.FileCount)
		{
			this.OnCheckFinish(0);
		}
	}

	/// <summary>
	/// Writes content under the persistent data folder at the relative path, replacing any existing
	/// file. Paths that resolve outside that folder are logged and skipped.
	/// </summary>
	private static void SaveFile(string path, string content)
	{
		string filepath = ConfigManage.ConfigPath + "/" + path;
		try
		{
			if (!ConfigManage.IsInsideConfigPath(filepath))
			{
				UnityEngine.Debug.LogError("ConfigManage.SaveFile: invalid path " + path);
				return;
			}
			if (File.Exists(filepath))
			{
				File.Delete(filepath);
			}
			FileSDK.MakeFileDir(filepath);
			FileSDK.WriteFilestr(filepath, content);
		}
		catch (Exception)
		{
			throw;
		}
	}

	private static bool IsInsideConfigPath(string filepath)
	{
		// The base gets exactly one trailing separator, so a sibling folder whose name starts with
		// the same text does not match. Full paths resolve "..", so "a/../../x" ends up outside
		// and fails.
		string basePath = Path.GetFullPath(ConfigManage.ConfigPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		string fullPath = Path.GetFullPath(filepath);
		return fullPath.StartsWith(basePath, StringComparison.Ordinal);
	}

	/// <summary>
	/// Returns the persistent copy if one exists, else the bundled TextAsset loaded from Resources
	/// by the same path, else null; Resources.Load takes the path without a file extension.
	/// </summary>
	private static string ReadConfig(string filepath)
	{
		string result = null;
		try
		{
			string path = ConfigPath + "/" + filepath;
			if (File.Exists(path))
			{
				result = FileSDK.GetFileStr(path);
			}
			else
			{
				UnityEngine.Object asset = Resources.Load(filepath);
				if (asset != null)
				{
					result = ((TextAsset)asset).text;
				}
			}
		}
		catch (Exception)
		{
			result = null;
			throw;
		}
		return result;
	}

	/// <summary>
	/// The first call for a path reads the file and stores the result, null included; later calls
	/// return the stored text.
	/// </summary>
	public static string GetConfigInfo(string filepath)
	{
		if (!ConfigManage.ConfigMap.ContainsKey(filepath))
		{
			ConfigManage.ConfigMap.Add(filepath, ConfigManage.ReadConfig(filepath));
		}
		return ConfigManage.ConfigMap[filepath];
	}

	public static void ClearConfigInfo()
	{
		ConfigManage.ConfigMap.Clear();
	}

	/// <summary>
	/// Entry point for a full refresh. It resets the shared state of any earlier run, then starts
	/// from the version list file, with 2 as the argument passed back to the callback.
	/// </summary>
	public static void AllConfigCheck(CheckConfigFinshCallBack callback)
	{
		ConfigManage.CheckAllConfigCallback = callback;
		ConfigManage.hasDownError = false;
		ConfigManage.MainText = string.Empty;
		ConfigManage configManage = new ConfigManage();
		configManage.CheckAllConfigVer(GameConfig.GameconfigverFile, 2, new CheckConfigFinshCallBack(OneConfigCheckFinish));
	}

	/// <summary>
	/// Final step of every run, whatever the status. It saves the held list only after a clean run,
	/// so a failed run leaves the old versions on disk; then it calls the caller's callback once
	/// and clears it.
	/// </summary>
	private static void OneConfigCheckFinish(int ret, object arg)
	{
		if (!ConfigManage.hasDownError && ConfigManage.MainText.Length > 0)
		{
			ConfigManage.SaveFile(ConfigManage.MainTextPath, ConfigManage.MainText);
		}
		if (ConfigManage.CheckAllConfigCallback != null)
		{
			ConfigManage.CheckAllConfigCallback(ret, arg);
			ConfigManage.CheckAllConfigCallback = null;
		}
	}

	public static SrcItemConfig GetSrcItemConfig()
	{
		string configInfo = GetConfigInfo(GameConfig.SrcItemConfigFile);
		if (configInfo != null)
		{
			return XMlDesSer.XmlDeserialize<SrcItemConfig>(configInfo);
		}
		return null;
	}

	public static ShopConfig GetShopConfig()
	{
		string configInfo = GetConfigInfo(GameConfig.ShopConfigFile);
		if (configInfo != null)
		{
			return XMlDesSer.XmlDeserialize<ShopConfig>(configInfo);
		}
		return null;
	}

	public static TaskConfig GetTaskConfig()
	{
		string configInfo = GetConfigInfo(GameConfig.TaskConfigFile);
		if (configInfo != null)
		{
			return XMlDesSer.XmlDeserialize<TaskConfig>(configInfo);
		}
		return null;
	}

	public static VipConfig GetVipConfig()
	{
		string configInfo = GetConfigInfo(GameConfig.VIPConfigFile);
		if (configInfo != null)
		{
			return XMlDesSer.XmlDeserialize<VipConfig>(configInfo);
		}
		return null;
	}

	/// <summary>
	/// Unlike the XML getters, this one skips ConfigMap and reads the JSON fresh on each call;
	/// SaveGameSet writes the same file back as JSON.
	/// </summary>
	public static GameSet GetGameSetConfig()
	{
		string text = ReadConfig(GameConfig.GameSetFile);
		if (text != null)
		{
			return JsonMapper.ToObject<GameSet>(text);
		}
		return null;
	}

	public static GameRuleXml GetGameRuleConfig()
	{
		string configInfo = GetConfigInfo(GameConfig.GameRuleFile);
		if (configInfo != null)
		{
			return XMlDesSer.XmlDeserialize<GameRuleXml>(configInfo);
		}
		return null;
	}

	public static FAQAndTitle GetGameFAQAndTitleConfig()
	{
		string configInfo = GetConfigInfo(GameConfig.GameFAQAndTitleFile);
		if (configInfo != null)
		{
			return XMlDesSer.XmlDeserialize<FAQAndTitle>(configInfo);
		}
		return null;
	}

	public static void SaveGameSet(GameSet config)
	{
		string content = JsonMapper.ToJson(config);
		SaveFile(GameConfig.GameSetFile, content);
	}

	public static LoginPrize GetLoginPrizeConfig()
	{
		string configInfo = GetConfigInfo(GameConfig.GameLoginPrizeFile);
		if (configInfo != null)
		{
			return XMlDesSer.XmlDeserialize<LoginPrize>(configInfo);
		}
		return null;
	}
}
