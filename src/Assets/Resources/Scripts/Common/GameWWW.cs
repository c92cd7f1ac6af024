/*
 * Wraps Unity WWW requests in coroutines started on MessageLogic.instance, and hands each result
 * to a delegate along with an argument the caller supplies. Texture lookups try the local data
 * folder first, then Resources, and only then download; a downloaded image is written back to disk
 * as PNG. Head images are grouped by URL through MapHeadUrl and MapHeadArg, so callers asking at
 * the same time share one download. The bag, task and prize calls post numbered arrN fields plus a
 * sign, parse the JSON reply, update Desk.Players[0] or the UI, then call the delegate stored in a
 * WWWArg. Two WWW coroutines add retries, per-attempt timeouts and racing over several URLs.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LitJson;
using System.IO;

/// <summary>
/// www is null when the timed overload of IE_DownLoad gives up, so a handler for a timed call has
/// to test it before reading error, text or texture.
/// </summary>
public delegate void DownLoadCallback(WWW www, object callbackArg);
public delegate void ResultCallback(int result, string temp);
public delegate void GetImgCallBack(int result, Texture2D texture, object arg);

public delegate void UploadHeadCallback(int result, string msg, string pic);
public delegate void TaskCallback(int result, string msg, int arr7, int arr8);
public delegate void GetPrizeCallback(int result, string msg, int prizetype, int arr8);

public static class GameWWW
{
  /// <summary>
  /// Counts requesters per head URL while a download is pending. GetHeadImg adds or increments an
  /// entry, and the entry is removed on a local hit or when the download finishes.
  /// </summary>
  public static Dictionary<string, int> MapHeadUrl = new Dictionary<string, int> ();
  static Dictionary<string, DownHeadImgArg> MapHeadArg = new Dictionary<string, DownHeadImgArg>();   // 正在下载的头像: 后来的调用者也挂在它的回调上

  /// <summary>
  /// 异步请求
  /// </summary>
  /// <param name="url"></param>
  /// <param name="form"></param>
  /// <param name="callbackArg"></param>
  /// <param name="callback"></param>
  public static void DownLoad(string url, WWWForm form, object callbackArg, DownLoadCallback callback)
  {
    // A delay of 0 selects the plain yield path, which has no time limit.
    MessageLogic.instance.StartCoroutine(IE_DownLoad(url, form, callbackArg, callback, 0.0f));
  }

  /// <summary>
  /// 异步请求
  /// </summary>
  /// <param name="url"></param>
  /// <param name="form"></param>
  /// <param name="callbackArg"></param>
  /// <param name="callback"></param>
  public static void DownLoad(string url, WWWForm form, object callbackArg, DownLoadCallback callback, float delyTime)
  {
    MessageLogic.instance.StartCoroutine(IE_DownLoad(url, form, callbackArg, callback, delyTime));
  }

  // 异步请求的实现
  private static IEnumerator IE_DownLoad(string url, WWWForm form, object callbackArg, DownLoadCallback callback, float delyTime)
  {
    WWW www;
    if (form == null) {
      www = new WWW(url);
    } else {
      www = new WWW(url, form);
    }
    // With delyTime 0 the coroutine waits as long as the request takes. Otherwise delyTime is a
    // limit in seconds, polled once per frame; for example, with delyTime 3 and the request still
    // running at Time.time - btime = 3.02, the loop breaks and www is set to null.
    if (delyTime == 0.0f) {
      yield return www;
    } else {
      float btime = Time.time;
      while (www.isDone == false) {
        yield return 1;
        if (Time.time - btime > delyTime) {
          www = null;
          break;
        }
      }
    }

    // Without a callback only the error is logged, and a timed-out request logs nothing.
    if (null != callback) {
      callback(www, callbackArg);
    } else {
      if (null != www)
        Debug.Log(www.error);
    }
  }

  /// <summary>
  /// Decodes a file under GameConfig.GameDataPath into a 1x1 texture that LoadImage resizes. A
  /// missing file, or one that fails to decode, falls through to Resources.
  /// </summary>
  public static Texture2D GetTextureFromLocal(string path)
  {
    string localpath = GameConfig.GameDataPath + path;
    if (File.Exists(localpath)) {
      Texture2D texture = new Texture2D(1, 1);
      if (texture.LoadImage(FileSDK.GetFileData(localpath)) == true) {
        return texture;
      }
    }

    // Resources.Load takes paths without extensions, so a trailing .png or .jpg is cut:
    // "ComIco/a.png" becomes "ComIco/a". Other extensions pass unchanged.
    int len = path.Length;
    string ext = path;
    if (len > 4) {
      ext = path.Substring(len - 4, 4);
    }
    if (ext.Equals(".png") == true || ext.Equals(".jpg") == true) {
      path = path.Substring(0, len - 4);
    }
    // An exception from Resources.Load is swallowed and null is returned, the same as for a
    // missing asset.
    try {
      return Resources.Load<Texture2D>(path);
    } catch (Exception) {
    }
    return null;
  }

  /// <summary>
  /// Returns the texture at once when it is cached on disk or in Resources, and also fires callback
  /// with 0. Otherwise it returns null, and callback fires later from GetTextureCallbakc with 0 and
  /// the texture, or 1 and null. callback must not be null here.
  /// </summary>
  public static Texture2D GetTexture(string imgname, string url, object arg, GetImgCallBack callback)
  {
    Texture2D texture = GetTextureFromLocal(imgname);
    if (texture != null) {
      callback(0, texture, arg);
      return texture;
    }

    // 图片
    string localpath = GameConfig.GameDataPath + imgname;
    // The download target is the same GameDataPath + imgname that GetTextureFromLocal checks
    // first, so a saved download is found locally on the next call.
    DownHeadImgArg harg = new DownHeadImgArg();
    harg.obj = arg;
    harg.localPath = localpath;
    harg.callback = callback;

    DownLoad(url, null, harg, GetTextureCallbakc);

    return null;
  }

  public static void GetTextureCallbakc(WWW www, object callbackArg)
  {
    DownHeadImgArg arg = (DownHeadImgArg)callbackArg;
    // On success the texture is re-encoded as PNG, whatever format was downloaded, before it is
    // written to arg.localPath.
    if (www != null && www.error == null && www.texture != null) {
      byte[] bytes = www.texture.EncodeToPNG();
      FileSDK.WriteFileData(arg.localPath, bytes);
      arg.callback(0, www.texture, arg.obj);
    }
    else {
      arg.callback(1, null, arg.obj);
    }
  }

  /// <summary>
  /// Works like GetTexture but accepts a null callback. On a local hit it removes the MapHeadUrl
  /// entry that GetHeadImg has just added.
  /// </summary>
  public static Texture2D GetHeadTexture(string imgname, string url, object arg, GetImgCallBack callback)
  {
    Texture2D texture = GetTextureFromLocal(imgname);
    if (texture != null) {
      MapHeadUrl.Remove(url);
      if (callback != null) {
        callback(0, texture, arg);
      }
      return texture;
    }

    // 图片
    string localpath = GameConfig.GameDataPath + imgname;
    DownHeadImgArg harg = new DownHeadImgArg();
    harg.obj = arg;
    harg.localPath = localpath;
    harg.callback = callback;
    // Stored before DownLoad starts, so that a second GetHeadImg call for the same URL finds harg
    // and adds its delegate to harg.callback.
    MapHeadArg[url] = harg;

    DownLoad(url, null, harg, GetHeadTextureCallbakc);

    return null;
  }

  public static void GetHeadTextureCallbakc(WWW www, object callbackArg)
  {
    DownHeadImgArg arg = (DownHeadImgArg)callbackArg;
    // A null www carries no URL, so the matching entry cannot be found and every counter is
    // cleared instead; MapHeadArg is left as it is.
    if (www == null)
    {
      MapHeadUrl.Clear();
    }
    else
    {
      // Both map entries are removed before any callback runs, so a callback that asks for the
      // same head again starts a fresh download.
      MapHeadUrl.Remove(www.url);
      MapHeadArg.Remove(www.url);
    }
    if (www != null && www.error == null && www.texture != null) {
      // An image with both sides under 10 pixels is neither cached nor reported as success. An 8x8
      // reply gives result 1 and null, while 10x1 passes because only one side has to reach 10.
      if (www.texture.width >= 10 || www.texture.height >= 10) {
        byte[] bytes = www.texture.EncodeToPNG();
        FileSDK.WriteFileData(arg.localPath, bytes);
      }
      if (www.texture.width >= 10 || www.texture.height >= 10) {
        if (arg.callback != null) {
          arg.callback(0, www.texture, arg.obj);
        }
      }
      else {
        if (arg.callback != null) {
          arg.callback(1, null, arg.obj);
        }
      }
    }
    else {
      if (arg.callback != null) {
        arg.callback(1, null, arg.obj);
      }
    }
  }

  /// <summary>
  /// The URL joins a randomly chosen GameConfig.URL_USERHEAD entry with uid and imgname, so
  /// requests are merged only when the same base URL is picked. While a download for that URL is
  /// pending, later calls add their delegate to the stored DownHeadImgArg and return null. Every
  /// chained callback receives uid as its arg.
  /// </summary>
  public static Texture2D GetHeadImg(string imgname, int uid, GetImgCallBack callback)
  {
    string url = GameConfig.URL_USERHEAD[UnityEngine.Random.Range(0, GameConfig.URL_USERHEAD.Length)] + "?uid=" + uid + "&head=" + imgname;
    // GetHeadTexture prefixes this path with GameDataPath, which gives the same path UpLoadHead
    // writes a new head to.
    string pictruepath = GameConfig.HeadDataPath + imgname;
    if (MapHeadUrl.ContainsKey(url)) {
      MapHeadUrl[url]++;
      MapHeadArg[url].callback += callback;
      return null;
    } else {
      MapHeadUrl.Add(url, 1);
    }
    return GetHeadTexture(pictruepath, url, uid, callback);
  }

  /// <summary>
  /// Saves the texture as PNG at arg.localPath and reports 0 with the texture, or 1 with null on
  /// error. www must not be null.
  /// </summary>
  private static void DownHeadImgFinish(WWW www, object callbackArg)
  {
    DownHeadImgArg arg = (DownHeadImgArg)callbackArg;
    if (www.error == null && www.texture != null) {
      byte[] bytes = www.texture.EncodeToPNG();
      FileSDK.WriteFileData(arg.localPath, bytes);
      arg.callback(0, www.texture, arg.obj);
    } else {
      arg.callback(1, null, arg.obj);
    }
  }

  /// <summary>
  /// The callback gets the server's regInt, msg and picName, or 1000 with empty strings on a
  /// transport error.
  /// </summary>
  public static void UpLoadHead(int uid, string pwdmd5, Texture2D Texure, UploadHeadCallback callback)
  {
    WWWForm form = new WWWForm();
    form.AddField("uid", uid);
    form.AddField("pwdmd5", pwdmd5);
    MessageLogic.instance.StartCoroutine(IEUploadPic(GameConfig.URL_UplpadHead, form, Texure, callback));
  }

  private static IEnumerator IEUploadPic(string url, WWWForm form, Texture2D Texure, UploadHeadCallback callback)
  {
    byte[] data = Texure.EncodeToPNG();

    form.AddBinaryData("pic", data, "mypic", "image/png");

    WWW www = new WWW(url, form);
    yield return www;

    Debug.Log(www.text);
    if (www.error == null) {
      Json_UploadHead_Type ret;
      // A reply that cannot be parsed becomes a default object with regInt 1000, so the callback
      // still runs with a failure code.
      try { ret = JsonMapper.ToObject<Json_UploadHead_Type>(www.text.Trim()); } catch (Exception) { ret = new Json_UploadHead_Type(); ret.regInt = 1000; }
      // On regInt 0 the uploaded image is written to GameDataPath + HeadDataPath + picName,
      // exactly where GetHeadImg looks, so the next lookup of that name is served from disk.
      if (ret.regInt == 0) {
        // 头像上传成功
        Desk.Players[0].Newhead = ret.picName;

        // 缓存
        string pictruepath = GameConfig.GameDataPath + GameConfig.HeadDataPath + ret.picName;
        FileSDK.WriteFileData(pictruepath, Texure.EncodeToPNG());
      }

      if (null != callback) {
        callback(ret.regInt, ret.msg, ret.picName);
      }
    } else {
      if (null != callback) {
        callback(1000, string.Empty, string.Empty);
      }
    }
  }

  /// <summary>
  /// Uses the retrying WWW coroutine with one attempt, a 6 second limit and no delay. The
  /// ResultCallback travels as the untyped arg, and UpLoadFileCallBack casts it back.
  /// </summary>
  public static void UpLoadFile(string url, int uid, string pwdmd5, byte[] data, ResultCallback callback)
  {
    WWWForm form = new WWWForm();
    form.AddField("uid", uid);
    form.AddField("utime", 1);
    form.AddField("pwdmd5", pwdmd5);
    form.AddBinaryData("sound", data, "soundfile");
    MessageLogic.instance.StartCoroutine(WWW(url, form, 1, 6, 0, UpLoadFileCallBack, callback));
  }

  /// <summary>
  /// result 0 always comes with a non-null www, so www is read only then. A parse failure reports
  /// regInt 1000, and a transport failure reports 1.
  /// </summary>
  private static void UpLoadFileCallBack(int result, float btime, float etime, float delaytime, WWW www, object arg)
  {
    if (result == 0 && www.error == null) {
      Json_UploadFile_Type ret;
      try { ret = JsonMapper.ToObject<Json_UploadFile_Type>(www.text.Trim()); } catch (Exception) { ret = new Json_UploadFile_Type(); ret.regInt = 1000; }
      Debug.Log(ret.name);
      if (arg != null) {
        ResultCallback callback = (ResultCallback)arg;
        if (callback != null) {
          callback(ret.regInt, ret.name);
        }
      }
    } else {
      if (arg != null) {
        ResultCallback callback = (ResultCallback)arg;
        if (callback != null) {
          callback(1, string.Empty);
        }
      }
    }
  }

  /// <summary>
  /// Single attempt with no time limit; it reports 1000 on a transport error, whereas
  /// UpLoadFileCallBack reports 1.
  /// </summary>
  private static IEnumerator IEUpLoadFile(string url, WWWForm form, ResultCallback callback)
  {
    WWW www = new WWW(url, form);
    yield return www;

    Debug.Log(www.text);
    if (www.error == null) {
      Json_UploadFile_Type ret;
      try { ret = JsonMapper.ToObject<Json_UploadFile_Type>(www.text.Trim()); } catch (Exception) { ret = new Json_UploadFile_Type(); ret.regInt = 1000; }
      Debug.Log(ret.name);
      if (null != callback) {
        callback(ret.regInt, ret.name);
      }
    } else {
      Debug.Log(www.error);
      if (null != callback) {
        callback(1000, string.Empty);
      }
    }
  }

  /// <summary>获取商城物品列表</summary>
  public static void GetBagItem(int uid, string pwdmd5, int sp, object arg, ResultCallback callback)
  {
    string type = "2";
    string url = GameConfig.URL_BuyItem;
    WWWForm form = new WWWForm();

    int time = MessageLogic.Time_Server;
    // arr0 to arr6 form a shared envelope: type, uid, sp, pwdmd5, platform id, server time, and a
    // sign from MessageData.PwdMd5 over those values joined as strings in that order. For example,
    // type "2", uid 5 and sp 0 start the string with "250". SetTaskInfo and GetPrize build the
    // same envelope with their own type.
    string sign = MessageData.PwdMd5(type + uid + sp + pwdmd5 + (int)Application.platform + time);
    form.AddField("arr0", type);
    form.AddField("arr1", uid);
    form.AddField("arr2", sp);
    form.AddField("arr3", pwdmd5);
    form.AddField("arr4", (int)Application.platform);
    form.AddField("arr5", time);
    form.AddField("arr6", sign);

    form.AddField("arr7", uid);

    // WWWArg carries the caller's arg and its delegate through DownLoad, so that the shared
    // callback can cast the delegate back to its real type.
    WWWArg wwwArg = new WWWArg();
    wwwArg.arg = arg;
    wwwArg.callback = callback;
    DownLoad(url, form, wwwArg, GetBagItemCallback);
  }

  /// <summary>
  /// Reached with delay 0, so www is not null. Only RetInt 0 updates the bag. Any failure,
  /// including an exception from parsing or DecodeItem, sets result "1000" and an empty msg before
  /// the callback receives RetInt and msg.
  /// </summary>
  private static void GetBagItemCallback(WWW www, object arg)
  {
    Json_GetBag_Type ret = new Json_GetBag_Type();
    try {
      if (www.error == null && www.text != string.Empty) {
        Debug.Log(www.text);
        ret = JsonMapper.ToObject<Json_GetBag_Type>(www.text);
        Debug.Log(ret.ToString());
        if (ret.RetInt == 0) {
          Desk.Players[0].Bag.DecodeItem(ret);
        }
      } else {
        ret.result = "1000";
        ret.msg = string.Empty;
      }
    } catch (Exception) {
      ret.result = "1000";
      ret.msg = string.Empty;
    }

    WWWArg wwwArg = (WWWArg)arg;
    if (wwwArg.callback != null) {
      ResultCallback callback = (ResultCallback)wwwArg.callback;
      if (callback != null) {
        callback(ret.RetInt, ret.msg);
      }
    }
  }

  /// <summary>设置任务列表</summary>
  public static void SetTaskInfo(int uid, string pwdmd5, int sp, int taskid, int taskstate, object arg, TaskCallback callback)
  {
    string type = "2";
    string url = GameConfig.URL_TaskInfo;
    WWWForm form = new WWWForm();

    int time = MessageLogic.Time_Server;
    string sign = MessageData.PwdMd5(type + uid + sp + pwdmd5 + (int)Application.platform + time);
    form.AddField("arr0", type);
    form.AddField("arr1", uid);
    form.AddField("arr2", sp);
    form.AddField("arr3", pwdmd5);
    form.AddField("arr4", (int)Application.platform);
    form.AddField("arr5", time);
    form.AddField("arr6", sign);
    form.AddField("arr7", taskid);
    form.AddField("arr8", taskstate);

    WWWArg wwwArg = new WWWArg();
    wwwArg.arg = arg;
    wwwArg.callback = callback;

    DownLoad(url, form, wwwArg, SetTaskInfoCallback);
  }

  /// <summary>
  /// On retint 0 the echoed arr7 and arr8 are parsed as task id and state, the state is applied to
  /// Desk.Players[0].Task, and state 2 also calls GiveTaskPrize. A non-numeric value throws into
  /// the catch, which sets result "1000". The callback then receives both through JsonRet.ToInt
  /// with 0 as the fallback.
  /// </summary>
  private static void SetTaskInfoCallback(WWW www, object arg)
  {
    Json_SetTaskInfo_Type ret = new Json_SetTaskInfo_Type();
    try {
      if (www.error == null && www.text != string.Empty) {
        string txt = www.text.Trim();
        ret = JsonMapper.ToObject<Json_SetTaskInfo_Type>(txt);
        if (ret.retint == 0) {
          int taskid = int.Parse(ret.arr7);
          int taskstate = int.Parse(ret.arr8);
          Desk.Players[0].Task.SetTaskState(taskid, taskstate);
          if (int.Parse(ret.arr8) == 2) {
            Desk.Players[0].Task.GiveTaskPrize(Desk.Players[0], taskid);
          }
        }
      } else {
        Debug.LogError(www.error);
        ret.result = "1000";
        ret.msg = string.Empty;
      }
    } catch (Exception ee) {
      Debug.LogError(ee.Message);
      ret.result = "1000";
      ret.msg = string.Empty;
    }

    WWWArg wwwArg = (WWWArg)arg;
    if (wwwArg.callback != null) {
      TaskCallback callback = (TaskCallback)wwwArg.callback;
      if (callback != null) {
        callback(ret.retint, ret.msg, JsonRet.ToInt(ret.arr7, 0), JsonRet.ToInt(ret.arr8, 0));
      }
    }
  }

  /// <summary>获取优惠信息</summary>
  public static void GetPrize(int uid, string pwdmd5, int sp, int prizetype, int daynum, object arg, GetPrizeCallback callback)
  {
    string type = "3";
    string url = GameConfig.URL_PrizeInfo;
    WWWForm form = new WWWForm();

    int time = MessageLogic.Time_Server;
    string sign = MessageData.PwdMd5(type + uid + sp + pwdmd5 + (int)Application.platform + time);
    // Type "3" envelope, plus prizetype and daynum in arr7 and arr8. Then come a fixed 1 in arr9,
    // the player's VIP level and three coin balances in arr10 to arr13, and the game id and
    // channel in arr14 and arr15.
    form.AddField("arr0", type);
    form.AddField("arr1", uid);
    form.AddField("arr2", sp);
    form.AddField("arr3", pwdmd5);
    form.AddField("arr4", (int)Application.platform);
    form.AddField("arr5", time);
    form.AddField("arr6", sign);
    form.AddField("arr7", prizetype.ToString());
    form.AddField("arr8", daynum.ToString());

    // vip
    form.AddField("arr9", 1);
    form.AddField("arr10", Desk.Players[0].VipLevel.ToString());
    form.AddField("arr11", Desk.Players[0].m_Coin0.ToString());
    form.AddField("arr12", Desk.Players[0].m_Coin1.ToString());
    form.AddField("arr13", Desk.Players[0].m_Coin3.ToString());

    form.AddField("arr14", GameConfig.GameId);
    form.AddField("arr15", GameConfig.GameChannel);

    Debug.Log(string.Format("GameWWW.GetPrize: prizetype={0}, daynum={1}", prizetype, daynum));

    WWWArg wwwArg = new WWWArg();
    wwwArg.arg = arg;
    wwwArg.callback = callback;
    DownLoad(url, form, wwwArg, PrizeCallback);
  }

  /// <summary>
  /// On retint 0 the reply is handled by the prizetype it echoes in arr7. Type 1 decrements
  /// VipPrizeCount. Type 2 stores daynum in KingHuKG and decrements Kinghucount; neither counter
  /// goes below zero. Type 3 parses the same text again as a login-prize payload and uses it to
  /// drive the UI.
  /// </summary>
  private static void PrizeCallback(WWW www, object arg)
  {
    Json_GetPrize_Type ret = new Json_GetPrize_Type();
    try {
      if (www.error == null && www.text != string.Empty) {
        string txt = www.text.Trim();
        Debug.Log(string.Format("GameWWW.PrizeCallback: result={0}", txt));
        ret = JsonMapper.ToObject<Json_GetPrize_Type>(txt);
        if (ret.retint == 0) {
          int prizetype = int.Parse(ret.arr7);
          int daynum = int.Parse(ret.arr8);
          if (prizetype == 1) {				// vip
            if (Desk.Players[0].VipPrizeCount > 0)
              Desk.Players[0].VipPrizeCount--;
          }
          else if (prizetype == 2) {				// 王朝,
            Desk.Players[0].KingHuKG = daynum;
            if (Desk.Players[0].Kinghucount > 0)
              Desk.Players[0].Kinghucount--;
          }
          else if (prizetype == 3) {				// 登陆奖励
            Json_GetPrize_LoginPrize vip = null;
            try {
              vip = JsonMapper.ToObject<Json_GetPrize_LoginPrize>(txt);
            } catch (Exception) {
            }
            // When arr10 is present, UIFrmLibaoDl opens in mode 0 with Curr_libao cleared.
            // Otherwise, when arr11 is present, it opens in mode 1 with Curr_libao set to arr11.
            // In every other case the login announcement is shown. LibaoVal keeps the payload for
            // frm_OnOperRet.
            if (vip.result == "0") {
              UIManage.Self.LibaoVal = vip;
              if (vip.arr10 != null) {					// 显示vip界面
                UIManage.Self.Curr_libao = null;
                UIFrmLibaoDl frm = UIManage.Self.GetFrm<UIFrmLibaoDl>();
                frm.Show(vip, 0);
                frm.OnOperRet += frm_OnOperRet;
              }
              else if (vip.arr11 != null) {				// 显示礼包界面
                UIManage.Self.Curr_libao = vip.arr11;
                UIFrmLibaoDl frm = UIManage.Self.GetFrm<UIFrmLibaoDl>();
                frm.Show(vip, 1);
                frm.OnOperRet += frm_OnOperRet;
              }
              else {										// 显示登录公告
                UIManage.Self.ShowLoginAds();
              }
            }
            else {
              UIManage.Self.ShowLoginAds();
            }
          }
        }
      } else {
        Debug.LogError(www.error);
        ret.result = "1000";
        ret.msg = string.Empty;
      }
    } catch (Exception ee) {
      Debug.LogError("GameWWW.PrizeCallback: " + ee.StackTrace.ToString() + ee.Message);
      ret.result = "1000";
      ret.msg = string.Empty;
    }

    WWWArg wwwArg = (WWWArg)arg;
    if (wwwArg.callback != null) {
      GetPrizeCallback callback = (GetPrizeCallback)wwwArg.callback;
      if (callback != null) {
        // The caller's delegate is not invoked when arr8 is an empty string.
        if (ret.arr8 != string.Empty)
          callback(ret.retint, ret.msg, JsonRet.ToInt(ret.arr7, 0), JsonRet.ToInt(ret.arr8, 0));
      }
    }
  }

  /// <summary>
  /// Waits 0.5 seconds, then sets Curr_libao and shows the form in mode 1. Because Curr_libao is
  /// now set, the next frm_OnOperRet takes the val branches instead of chaining again.
  /// </summary>
  private static IEnumerator laterShowLibao()
  {
    yield return new WaitForSeconds(0.5f);
    UIManage.Self.Curr_libao = UIManage.Self.LibaoVal.arr11;
    UIFrmLibaoDl frm = UIManage.Self.GetFrm<UIFrmLibaoDl>();
    frm.Show(UIManage.Self.LibaoVal, 1);
    frm.OnOperRet += frm_OnOperRet;
  }

  /// <summary>
  /// Chains the dialogs. When the VIP form closes (Curr_libao null) and arr11 exists, the pack form
  /// is shown next. Otherwise val 0 shows the login announcement, and val 1 buys Curr_libao through
  /// Pay_BuyItem, clears it, then shows the announcement. Any other val does nothing. For example,
  /// a reply with both arr10 and arr11 shows the VIP form, then the pack, then the announcement.
  /// </summary>
  private static void frm_OnOperRet(int val)
  {
    if (UIManage.Self.Curr_libao == null && UIManage.Self.LibaoVal.arr11 != null) {
      UIManage.Self.StartCoroutine(laterShowLibao());
    }
    else if (val == 0) {
      UIManage.Self.ShowLoginAds();
    }
    else if (val == 1) {
      if (UIManage.Self.Curr_libao != null) {
        UIManage.Self.Pay_BuyItem(UIManage.Self.Curr_libao);
        UIManage.Self.Curr_libao = null;
      }
      UIManage.Self.ShowLoginAds();
    }
  }

  /// <summary>
  /// result 0 comes with the winning WWW and result 1 with null. btime and etime are the Time.time
  /// values at the start and end of the request.
  /// </summary>
  public delegate void WWWCallBack(int result, float btime, float etime, float delaytime, WWW www, object arg);

  /// <summary>
  /// Runs up to TryCount overlapping attempts at one URL. Each attempt gets TimeOut / TryCount
  /// seconds before another is started beside it, and a failed attempt starts a new one at once.
  /// For example, TryCount 3 with TimeOut 12 gives 4 seconds per attempt and 12 in total, and
  /// TimeOut 0 gives 15 in total.
  /// </summary>
  public static IEnumerator WWW(string Url, WWWForm Form, int TryCount, float TimeOut, float delayTime, WWWCallBack Callback, object arg)
  {
    if (delayTime > 0) {
      yield return new WaitForSeconds(delayTime);
    }
    int index = 0;
    // The arrays are sized from the clamped count because TryCount itself is corrected to 1 only
    // afterwards.
    WWW[] www = new WWW[Math.Max(TryCount, 1)];

    float alltime = TimeOut;
    float currtime = Time.time;
    float[] btime = new float[Math.Max(TryCount, 1)];
    int state = -1;
    int create = 0;
    int errorCount = 0;
    if (TryCount <= 0) {
      TryCount = 1;
    }
    if (alltime <= 0) {
      alltime = TryCount * 5;
    }
    float ptimeout = alltime / TryCount;
    if (ptimeout <= 0) {
      ptimeout = 5;
    }

    if (Form != null) {
      www[index] = new WWW(Url, Form);
    } else {
      www[index] = new WWW(Url);
    }
    btime[index] = Time.time;
    index++;
    while (state < 0) {
      yield return 1;
      create = 0;
      errorCount = 0;
      // Each frame scans every attempt so far. The first one that succeeded ends the loop; each
      // failed one is logged, nulled and asks for a new attempt; errorCount counts the nulled
      // slots.
      for (int i = 0; i < index; i++) {
        if (www[i] != null && www[i].isDone == true) {
          if (www[i].error == null) {
            state = i;
            break;
          } else {
            Debug.LogError("WWW err: time=" + Time.time + "url=" + www[i].url + " www[" + i + "].error=" + www[i].error);
            www[i] = null;
            create = 1;
          }
        }
        if (www[i] == null) {
          errorCount++;
        }
      }
      if (state < 0) {
        // Only the newest attempt is timed. When it passes ptimeout a new one starts, but the old
        // one keeps running and can still win.
        if (www[index - 1] != null) {
          if (Time.time - btime[index - 1] > ptimeout) {
            create = 1;
          }
        }
        // Keeps the number of attempts at TryCount and the next slot inside the arrays.
        if (index <= TryCount - 1 && create > 0) {
          if (Form != null) {
            www[index] = new WWW(Url, Form);
          } else {
            www[index] = new WWW(Url);
          }
          btime[index] = Time.time;
          index++;
        }
        // 1000000 marks failure because it is never below TryCount. It is set once every allowed
        // slot has failed, or once alltime, counted from after the initial delay, is spent.
        if (errorCount >= TryCount) {
          state = 1000000;
        }
        if (Time.time - currtime > alltime) {
          state = 1000000;
        }
      }
    }
    // On success every other attempt is disposed, including slow ones still in flight. The winning
    // WWW is handed to the callback undisposed.
    if (state < TryCount) {
      for (int i = 0; i < TryCount; i++) {
        if (i != state) {
          if (www[i] != null) {
            www[i].Dispose();
            www[i] = null;
          }
        }
      }
      if (Callback != null) {
        Callback(0, currtime, Time.time, delayTime, www[state], arg);
      }
    } else {
      for (int i = 0; i < TryCount; i++) {
        if (www[i] != null)
          www[i].Dispose();
        www[i] = null;
      }
      if (Callback != null) {
        Callback(1, currtime, Time.time, delayTime, null, arg);
      }
    }
  }

  /// <summary>
  /// Sends the same request to every URL at once and reports the first one that finishes without
  /// error. TryCount is not read, and delayTime is only passed on. Callback must not be null.
  /// </summary>
  public static IEnumerator WWW(string[] Url, WWWForm Form, int TryCount, float TimeOut, float delayTime, WWWCallBack Callback, object arg)
  {
    int count = 0;
    // -100 means still running, -1 means every request failed, -2 means TimeOut passed, and 0 or
    // more is the index of the winner.
    int succ = -100;
    float btime = Time.time;
    WWW[] www = new WWW[Url.Length];
    for (int i = 0; i < Url.Length; i++) {
      if (Form == null) {
        www[i] = new WWW(Url[i]);
      } else {
        www[i] = new WWW(Url[i], Form);
      }
    }
    while (true) {
      for (int i = 0; i < www.Length; i++) {
        if (www[i] != null && www[i].isDone == true) {
          if (www[i].error == null) {
            succ = i;
            break;
          }
          else {
            Debug.LogError("err i=" + i + " url=" + www[i].url + " :" + www[i].error);
            www[i] = null;
            count++;
          }
        }
      }
      // Each failed request is nulled after being counted once, so count reaching the URL count
      // means all of them failed.
      if (succ == -100 && count >= www.Length) {
        succ = -1;
      }
      if (succ < 0 && Time.time - btime > TimeOut) {
        succ = -2;
        Debug.Log("WWW: timeout in ");
      }
      if (succ != -100) {
        break;
      }
      yield return 1;
    }
    if (succ >= 0) {
      Callback(0, btime, Time.time, delayTime, www[succ], arg);
    } else {
      Callback(1, btime, Time.time, delayTime, null, arg);
    }
  }

  /// <summary>
  /// For example, cointype 2 loads "ComIco/coin_2"; the result is null when the asset is missing or
  /// is not a Texture2D.
  /// </summary>
  public static Texture2D GetCoinTexture(int cointype)
  {
    return Resources.Load("ComIco/coin_" + cointype) as Texture2D;
  }

}

/// <summary>
/// Per-download state: obj is passed back as the callback's arg, localPath is where the PNG is
/// saved, and callback may hold several delegates chained by GetHeadImg.
/// </summary>
class DownHeadImgArg
{
  public object obj;
  public string localPath = string.Empty;
  public GetImgCallBack callback;
}
