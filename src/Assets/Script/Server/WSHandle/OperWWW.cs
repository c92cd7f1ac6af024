/*
 * Runs the client's HTTP exchanges for friends, chat messages, gifts and the game list as Unity
 * coroutines, and keeps per-user JSON files of messages and sent gifts under
 * GameConfig.GameDataPath. Most entry methods start a coroutine that builds a WWWForm, posts it,
 * and passes the response text to a parser chosen by the same operation code. The form carries the
 * operation code, the local player's credentials, the platform, the server time and an MD5 key
 * over those values. Parsers refill shared static stores such as the MyFriendStore lists, GiftList
 * and GameshowList. They report through the events, mostly with a status of 1 for success or 2 for
 * failure plus a message. Desk.Players[0] must hold the logged-in player before any request is
 * made.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class OperWWW : MonoBehaviour
{
    /// <summary>
    /// Singleton access set in Awake; it is null until some instance has run Awake.
    /// </summary>
    public static OperWWW Self
    {
        get { return self; }
    }

    private static OperWWW self = null;
    /// <summary>
    /// Replaced with the pruned list each time iSendGiftLocal rewrites an existing gift_send file;
    /// it starts empty and is only filled by that rewrite.
    /// </summary>
    public List<SendListItem> SendList_OnTime = new List<SendListItem>();     //送大礼定时器存储读读本地的 送过的大礼记录
    /// <summary>
    /// Raised by ResolveJson as (oper, status, message, unread count), where oper is 1 for the
    /// friend list or 4 for messages and status is 1 or 2.
    /// </summary>
    public event MyFriendOper event_myfriendoper;
    /// <summary>
    /// Raised by ResolveJsongift as (oper, status, message, count or gift id), and by
    /// iSendGiftLocal as (100, 1, empty, 0) once the local gift file has been written.
    /// </summary>
    public event MyGiftOper event_mygiftoper;
    /// <summary>
    /// Receives the raw response text for chat operations 2, 3, 5, 6 and 10, together with the
    /// friend id and message that were sent.
    /// </summary>
    public event MyChatOper event_mychatoper;
    public event MyGetGiftOper event_mygetgiftoper;
    /// <summary>
    /// Raised by downGameXmlResult as (0, 1, empty) once GameshowList is rebuilt, or (0, 2,
    /// connection-error text) on any failure.
    /// </summary>
    public event MyGameOper event_mygameoper;
    private void Awake()
    {
        // Only the first instance to wake becomes the singleton; later instances keep running but
        // are not reachable through Self.
        if (self == null)
        {
            self = this;
        }
    }

    #region  好友
    public void friendOper(int oper, string fuid, string sms, bool islogin)
    {
        // The last argument only suppresses the connection-error tip when the request fails; it
        // does not change what is sent.
        StartCoroutine(Requstjson(oper, fuid, sms, islogin));
    }
    #endregion

    #region 礼物

    public void giftOper(int oper, string arr7, int giftid)
    {
        // Only operation 4 sends arr7 and giftid; for other codes both are ignored except that
        // giftid is passed back through event_mygiftoper.
        StartCoroutine(giftoper(oper, arr7, giftid));
    }

    public void get_send_giftOper(int oper, ItemSrc t, string uid, string nick)
    {
        // Operation 2 sends uid in place of the local player's id; operation 5 sends gift t to
        // uid, and nick appears in the gift text.
        StartCoroutine(get_send_giftoper(oper, t, uid, nick));
    }

    public void Send_HiddenGift(int oper, ShopItem t, string fuid, string nick)
    {
        // The request goes to URL_Hiddenshop whatever oper is, but the reply is only parsed when
        // oper is 5.
        StartCoroutine(send_HiddenGift(oper, t, fuid, nick));
    }
    #endregion

    #region 礼物店


    #endregion

    #region  游戏列表
    public void GameIconXML()
    {
        // The wait tip stays up until downGameXmlResult hides it, which happens on every outcome.
        UIManage.Self.GetFrm<UIFrmTips>().Show(ConstString.Constring.strWait, -1, true);
        // A GET query rather than a form: arr0 is the game id, arr1 the current sp value and arr2
        // the request type as a byte.
        string gameconfig = GameConfig.URL_GameXml + "?arr0=" + GameConfig.GameId + "&arr1=" + GameConfig.GameCurrSP + "&arr2=" + (byte)RequestType.downGameXML;
        // Runs on UIManage's coroutine host, so the download continues even if this component is
        // disabled; the numeric arguments go to GameWWW.WWW unchanged.
        UIManage.Self.StartCoroutine(GameWWW.WWW(gameconfig, null, 5, 5, 0, downGameXmlResult, null));
    }
    private void downGameXmlResult(int result, float btime, float etime, float delaytime, WWW www, object arg)
    {
        UIManage.Self.GetFrm<UIFrmTips>().Hide();
        // A non-zero result from GameWWW, an error, or an empty body all end in the same failure
        // event.
        if (result == 0)
        {
            if (www.text != string.Empty && www.error == null)
            {
                GamelistRoot Game_List = null;
                try
                {
                    Game_List = LitJson.JsonMapper.ToObject<GamelistRoot>(www.text);
                    guanggaoIco = Game_List.logourl;
                    guanggaostr = Game_List.logostr;
                    // logostr must contain at least one '|': with fewer than two parts the index
                    // below throws inside the try, and the whole download is reported as a
                    // failure. For "Play now|Free coins" the result is "Play now" and "Free coins"
                    // on two lines, and any parts after the second are dropped.
                    string[] str = guanggaostr.Split('|');

                    guanggaostr = str[0] + "\n" + str[1];
                }
                catch (Exception)
                {
                    if (event_mygameoper != null)
                        event_mygameoper(0, 2, ConstString.Constring.strMissConnaction);
                    return;
                }
                // The list is cleared only after parsing succeeds, so a failed download leaves the
                // previous list in place.
                GameshowList.Clear();
                for (int i = 0; i < Game_List.Gamelist.Count; i++)
                {
                    gameitem b = new gameitem();
                    // Each game id arrives as a string and must parse as an int, or the exception
                    // escapes this callback.
                    b.id = int.Parse(Game_List.Gamelist[i].id);
                    b.num = 0;
                    b.item = Game_List.Gamelist[i];
                    GameshowList.Add(b);
                }
                // Sorts by num in descending order; every num was just set to 0.
                GameshowList.Sort((a, b) => { return b.num - a.num; });
                if (event_mygameoper != null)
                    event_mygameoper(0, 1, string.Empty);
            }
            else
            {
                if (event_mygameoper != null)
                    event_mygameoper(0, 2, ConstString.Constring.strMissConnaction);
            }
        }
        else
        {
            if (event_mygameoper != null)
                event_mygameoper(0, 2, ConstString.Constring.strMissConnaction);
        }
    }
    #endregion




    #region 好友jwt
    /// <summary>
    /// 好友请求
    /// </summary>
    /// <param name="oper"> 操作符</param>
    /// <param name="fuid">好友ID</param>
    /// <param name="sms">消息</param>
    /// <param name="isLogin"></param>
    /// <returns></returns>
    IEnumerator Requstjson(int oper, string fuid, string sms, bool isLogin)
    {
        int currtime = MessageLogic.Time_Server;
        // The key input is the operation code and the credentials joined as text, for example oper
        // 1, uid 123 and sp 4 give a string starting "11234" followed by the password hash,
        // platform number and server time. The same fields go into arr0 to arr5, so the server can
        // recompute the hash from the form.
        string skey = oper + Desk.Players[0].Uid.ToString() + Desk.Players[0].sp.ToString() + Desk.Players[0].pwdMd5 + ((int)Application.platform).ToString()
        + currtime.ToString();
        skey = MessageData.PwdMd5(skey);
        WWWForm form = new WWWForm();
        form.AddField("arr0", oper);
        form.AddField("arr1", Desk.Players[0].Uid);
        form.AddField("arr2", Desk.Players[0].sp);
        form.AddField("arr3", Desk.Players[0].pwdMd5);
        form.AddField("arr4", (int)Application.platform);
        form.AddField("arr5", currtime);
        form.AddField("arr6", skey);
        // Operations 2, 3, 5, 6 and 10 name a friend in arr7; operations 5 and 10 also carry sms
        // in arr8.
        if (oper == 2 || oper == 3 || oper == 5 || oper == 6 || oper == 10)
        {
            form.AddField("arr7", fuid);
            if (oper == 5 || oper == 10)
            {
                form.AddField("arr8", sms);

            }
        }
        WWW www = new WWW(GameConfig.URL_Friend, form);
        yield return www;
        // A reply with no error but an empty body produces no event and no tip.
        if (www.error == null)
        {
            if (!www.text.Equals(string.Empty))
            {
                // Operations 1 and 4 are parsed here; the chat operations hand the raw text
                // straight to the event subscriber.
                if (oper == 1 || oper == 4)
                {
                    ResolveJson(www.text, oper);

                }
                else if (oper == 2 || oper == 3 || oper == 5 || oper == 6)
                {
                    event_mychatoper(www.text, oper, fuid, sms);
                }
                else if (oper == 10)
                {
                    // Operation 10 clears the friend's preview text first, then removes the stored
                    // message whose stime equals sms unless sms is "0". The event is raised only
                    // in that case.
                    MyFriendStore mystore = MyFriendStore.FindFriend(fuid);
                    if (mystore != null)
                    {
                        mystore.msg = string.Empty;
                    }
                    if (sms != "0")
                    {

                        foreach (MyFriendStore a in MyFriendStore.myMsgList)
                        {
                            if (a.uid == fuid && a.stime == sms)
                            {
                                // Breaking right after Remove avoids continuing a foreach over a
                                // list that has just changed.
                                MyFriendStore.myMsgList.Remove(a);
                                break;
                            }
                        }
                        event_mychatoper(www.text, oper, fuid, sms);
                    }
                }
            }
        }
        else
        {
            // During login a failed request ends silently, with no tip.
            if (isLogin)
            {
                yield break;
            }
            UIFrmGirlTips tips = UIManage.Self.GetFrm<UIFrmGirlTips>();
            tips.Show(2, ConstString.Constring.strMissConnaction, 1);
            // Each failed request adds the handler again to the same tip frame.
            tips.OnOperRet += girl_OnOperRet;
            yield break;
        }
    }

    void girl_OnOperRet(int val)
    {
    }

    /// <summary>
    /// 解析返回值
    /// </summary>
    /// <param name="json"></param>
    /// <param name="oper"></param>
    /// <returns></returns>
    private void ResolveJson(string json, int oper)
    {
        // Both branches accept a reply only when arr0 echoes the operation code and arr1 equals
        // the local uid; a mismatch ends without raising any event.
        if (oper == 1)
        {
            // Cleared before parsing, so a reply that fails to parse leaves the friend list empty.
            MyFriendStore.myfriendlist.Clear();
            jdUinfo jd;
            try
            {
                jd = LitJson.JsonMapper.ToObject<jdUinfo>(json);
            }
            catch (Exception)
            {
                if (event_myfriendoper != null)
                    event_myfriendoper(1, 1, ConstString.Constring.strNoFriend, 0);
                return;
            }
            if (jd.arr0 == oper.ToString())
            {
                if (jd.arr1 == Desk.Players[0].Uid.ToString())
                {
                    if (jd.result == "0")
                    {
                        if (jd.arr8 != null)
                        {
                            // count comes from the reply as a string and drives the loop, so
                            // jsonarr must hold at least that many entries.
                            int count = int.Parse(jd.arr8.count);
                            for (int i = 0; i < count; i++)
                            {
                                // Entries without a nick or credit are skipped; every numeric
                                // field of the others must parse or the exception leaves this
                                // method.
                                if (jd.arr8.jsonarr[i].nick != null && jd.arr8.jsonarr[i].credit != null)
                                {
                                    myfriendstore = new MyFriendStore(0);

                                    myfriendstore.nick = jd.arr8.jsonarr[i].nick;
                                    myfriendstore.uid = jd.arr8.jsonarr[i].uid;
                                    myfriendstore.head = jd.arr8.jsonarr[i].head;
                                    myfriendstore.game = jd.arr8.jsonarr[i].game;
                                    myfriendstore.MemLv = long.Parse(jd.arr8.jsonarr[i].credit);
                                    myfriendstore.time = jd.arr8.jsonarr[i].logind;
                                    myfriendstore.uinfo = jd.arr8.jsonarr[i].uinfo;
                                    myfriendstore.level = jd.arr8.jsonarr[i].viplv;
                                    myfriendstore.charm = long.Parse(jd.arr8.jsonarr[i].jfen);
                                    myfriendstore.coin = long.Parse(jd.arr8.jsonarr[i].coin1);
                                    myfriendstore.sex = int.Parse(jd.arr8.jsonarr[i].sex);
                                    myfriendstore.sign = jd.arr8.jsonarr[i].uinfo;
                                    // A positive headindx gives a head id of uid, underscore,
                                    // index, so uid "1001" with headindx "3" becomes "1001_3".
                                    if (int.Parse(jd.arr8.jsonarr[i].headindx) > 0)
                                    {
                                        myfriendstore.newhead = myfriendstore.uid + "_" + jd.arr8.jsonarr[i].headindx;
                                    }
                                    myfriendstore.isFriend = 1;

                                }
                            }
                        }
                        if (event_myfriendoper != null)
                            event_myfriendoper(1, 1, string.Empty,0);
                    }
                    else
                    {
                        if (event_myfriendoper != null)
                            event_myfriendoper(1, 2, jd.msg,0);
                        return;

                    }
                }
            }
        }
        else if (oper == 4)
        {
            jdMsginfo jd;
            try
            {
                jd = LitJson.JsonMapper.ToObject<jdMsginfo>(json);
            }
            catch (Exception)
            {
                if (event_myfriendoper != null)
                    event_myfriendoper(4, 2, ConstString.Constring.strMissConnaction,0);
                return;
            }

            if (jd.arr0 == oper.ToString())
            {
                if (jd.arr1 == Desk.Players[0].Uid.ToString())
                {
                    if (jd.result == "0")
                    {
                        MyFriendStore.myMsgList.Clear();
                        int unreadCount = 0;

                        if (jd.arr8 != null)
                        {
                            // The messages are written to the local files by a separate coroutine,
                            // which runs alongside the in-memory update below.
                            StartCoroutine(localjsons(jd));
                            bool isadd = false;
                            int strcount = int.Parse(jd.arr8.count);
                            for (int i = 0; i < strcount; i++)
                            {
                                // Split treats each of the three delimiter characters on its own
                                // and drops empty pieces, so an empty field lowers the count. Such
                                // a message fails the check below and is skipped. The ten fields
                                // follow the order built in get_send_giftoper: nick, head, vip,
                                // time, text, uid, two coin values, type and new head.
                                string[] fields = jd.arr8.jsonarr[i].sms.Split("υσξ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                if (fields.Length == 10)
                                {
                                    // isadd stays true only if no friend in the list matches the
                                    // sender. Known friends get the latest unread message as their
                                    // preview text.
                                    for (int j = 0; j < MyFriendStore.myfriendlist.Count; j++)
                                    {
                                        if (MyFriendStore.myfriendlist[j].uid == jd.arr8.jsonarr[i].fuid)
                                        {
                                            if (jd.arr8.jsonarr[i].read == "0")
                                            {
                                                MyFriendStore.myfriendlist[j].time = showTimestr(jd.arr8.jsonarr[i].stime, 0);
                                                MyFriendStore.myfriendlist[j].stime = jd.arr8.jsonarr[i].stime;
                                                MyFriendStore.myfriendlist[j].msg = fields[4];
                                                MyFriendStore.myfriendlist[j].isFriend = 1;
                                            }
                                            isadd = false;
                                            break;
                                        }
                                        else
                                            isadd = true;
                                    }
                                    // An empty friend list skips the inner loop entirely, so the
                                    // Count check treats every sender as unknown.
                                    if (isadd || MyFriendStore.myfriendlist.Count == 0)
                                    {
                                        // Unknown senders get an entry unless the type field is
                                        // "3", which is the value put into gift messages. Entries
                                        // already read are also skipped.
                                        if (fields[8] != "3" && jd.arr8.jsonarr[i].read != "1")
                                        {
                                            myfriendstore = new MyFriendStore(1);
                                            myfriendstore.uid = jd.arr8.jsonarr[i].fuid;
                                            myfriendstore.nick = fields[0];
                                            myfriendstore.level = jd.arr8.jsonarr[i].viplv;
                                            myfriendstore.isFriend = 0;
                                            myfriendstore.game = string.Empty;
                                            myfriendstore.time = showTimestr(jd.arr8.jsonarr[i].stime, 0);
                                            myfriendstore.stime = jd.arr8.jsonarr[i].stime;
                                            myfriendstore.ismsgread = int.Parse(jd.arr8.jsonarr[i].read);
                                            myfriendstore.msg =fields[4];
                                            myfriendstore.head = fields[1];
                                            myfriendstore.level = fields[2];
                                            myfriendstore.coin = long.Parse(fields[6]);
                                            myfriendstore.charm = long.Parse(fields[7]);
                                            myfriendstore.MsgType = int.Parse(fields[8]);
                                            myfriendstore.newhead = fields[9];

                                        }
                                        // Only unread messages from senders not found in the
                                        // friend list are added to the count passed to the event.
                                        if (jd.arr8.jsonarr[i].read == "0")
                                        {
                                            unreadCount = unreadCount + 1;

                                        }
                                    }
                                }                                    
                                // Orders by stime parsed as integers, newest first.
                                MyFriendStore.myMsgList.Sort((a, b) => { return int.Parse(b.stime) - int.Parse(a.stime); });
                            }
                        }
                        if (event_myfriendoper != null)
                            event_myfriendoper(4, 1, jd.msg, unreadCount);

                    }
                    else
                    {
                        if (event_myfriendoper != null)
                            event_myfriendoper(4, 2, jd.msg,0);
                        return;

                    }
                }
            }
        }
    }

    IEnumerator localjsons(jdMsginfo jd)
    {
        // Files live in a folder named after the local uid, one per sender, named by the sender's
        // fuid.
        string folderName = GameConfig.GameDataPath + Desk.Players[0].Uid;

        if (jd.arr8.jsonarr == null)
            yield break;
        for (int i = 0; i < jd.arr8.jsonarr.Length; i++)
        {
            string txtName = jd.arr8.jsonarr[i].fuid;
            if (!Directory.Exists(folderName))
            {
                Directory.CreateDirectory(folderName);
            }
            string txtPath = folderName + "//" + txtName;
            FileInfo txtFileInfo = new FileInfo(txtPath);
            // Yielding a plain object makes Unity resume the coroutine on the next frame, so each
            // entry is written on its own frame.
            yield return txtFileInfo;
            StreamWriter txtStreamWriter;
            if (!txtFileInfo.Exists)
            {
                txtStreamWriter = txtFileInfo.CreateText();
                txtStreamWriter.WriteLine(MergerJson(jd.arr8.jsonarr[i], null));
                txtStreamWriter.Close();
                txtStreamWriter.Dispose();
                continue;
            }
            else
            {
                // An existing file is read whole, decoded as UTF-8, merged with the new message,
                // deleted and written again.
                FileStream txtFileStream = File.OpenRead(txtPath);
                byte[] txtBytes = new byte[txtFileStream.Length];
                txtFileStream.Read(txtBytes, 0, (int)txtFileStream.Length);
                string data = Encoding.UTF8.GetString(txtBytes);
                Smsdetail jsondata = LitJson.JsonMapper.ToObject<Smsdetail>(data);
                txtFileStream.Close();
                txtFileStream.Dispose();
                File.Delete(txtPath);
                txtStreamWriter = txtFileInfo.CreateText();
                txtStreamWriter.WriteLine(MergerJson(jd.arr8.jsonarr[i], jsondata));
                txtStreamWriter.Close();
                txtStreamWriter.Dispose();
                continue;
            }
        }

    }

    /// <summary>
    /// With no stored record it builds a new one holding just this message. Otherwise the message
    /// is appended unless a stored message already has the same stime; for example, a second
    /// delivery with stime "1700" returns the record unchanged. It returns null when the stored
    /// fuid differs from the item's.
    /// </summary>
    public string MergerJson(Msginfo jsonarritem, Smsdetail txtread)
    {
        if (txtread == null)
        {
            Smsdetail detail = new Smsdetail();
            detail.fuid = jsonarritem.fuid;
            smstotime toption = new smstotime();
            toption.msg = jsonarritem.sms;
            toption.stime = jsonarritem.stime;
            detail.msgs.Add(toption);
            return LitJson.JsonMapper.ToJson(detail);
        }

        else
        {
            if (jsonarritem.fuid == txtread.fuid)
            {
                for (int i = 0; i < txtread.msgs.Count; i++)
                {
                    if (jsonarritem.stime == txtread.msgs[i].stime)
                    {
                        return LitJson.JsonMapper.ToJson(txtread);
                    }
                }
                smstotime toption = new smstotime();
                toption.msg = jsonarritem.sms;
                toption.stime = jsonarritem.stime;
                txtread.msgs.Add(toption);
                return LitJson.JsonMapper.ToJson(txtread);
            }
        }
        return null;
    }
    #endregion
    #region 菜单项礼物jwt

    IEnumerator giftoper(int oper, string arr7, int giftid)
    {
        int currtime = MessageLogic.Time_Server;
        string skey = oper + Desk.Players[0].Uid.ToString() + Desk.Players[0].sp.ToString() + Desk.Players[0].pwdMd5 + ((int)Application.platform).ToString()
        + currtime.ToString();
        skey = MessageData.PwdMd5(skey);
        WWWForm form = new WWWForm();
        form.AddField("arr0", oper);
        form.AddField("arr1", Desk.Players[0].Uid);
        form.AddField("arr2", Desk.Players[0].sp);
        form.AddField("arr3", Desk.Players[0].pwdMd5);
        form.AddField("arr4", (int)Application.platform);
        form.AddField("arr5", currtime);
        form.AddField("arr6", skey);
        // Only operation 4 sends a recipient in arr7 and a gift id in arr8.
        if (oper == 4)
        {
            form.AddField("arr7", arr7);
            form.AddField("arr8", giftid);


        }
        WWW www = new WWW(GameConfig.URL_Lbs, form);
        yield return www;
        if (www.error == null)
        {
            if (!www.text.Equals(string.Empty))
            {
                // The response is parsed for any operation code, but ResolveJsongift only acts on
                // 3 and 4.
                ResolveJsongift(www.text, oper, giftid);
            }
        }
        else
        {
            UIFrmGirlTips tips = UIManage.Self.GetFrm<UIFrmGirlTips>();
            tips.Show(2, ConstString.Constring.strMissConnaction, 1);
            tips.OnOperRet += girl_OnOperRet;
        }
    }

    private void ResolveJsongift(string json, int oper, int giftid)
    {
        if (oper == 3)
        {
            // Cleared before parsing, so a reply that fails to parse leaves the gift list empty.
            GiftList.giftlist.Clear();
            gift jd;
            try
            {
                jd = LitJson.JsonMapper.ToObject<gift>(json);
            }
            catch (Exception)
            {
                if (event_mygiftoper != null)
                    event_mygiftoper(3, 2, ConstString.Constring.strMissConnaction,0);
                return;
            }
            if (jd.arr0 == oper.ToString())
            {
                if (jd.arr1 == Desk.Players[0].Uid.ToString())
                {
                    if (jd.result == "0")
                    {
                        if (jd.arr8 != null)
                        {
                            int length = jd.arr8.Length;
                            for (int i = 0; i < length; i++)
                            {
                                string[] str = jd.arr8[i].str.Split("υσξ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                // Only entries that split into exactly ten fields are used. One
                                // GiftList is built per unit of num, so entries with num 2 and 3
                                // give five items.
                                if (str.Length == 10)
                                {
                                    for (int j = 0; j < int.Parse(jd.arr8[i].num); j++)
                                    {
                                        GiftList item = new GiftList(1);
                                        item.autoid = jd.arr8[i].autoid;
                                        item.sendt = jd.arr8[i].sendt;
                                        item.toolid = jd.arr8[i].toolid;
                                        item.nick = str[0];
                                        item.Toux = str[1];
                                        item.menlv = str[2];
                                        item.t = str[3];
                                        item.msg = str[4];
                                        item.uid = str[5];
                                        item.coin = str[6];
                                        item.charm = str[7];
                                        item.newhead = str[9];
                                        item.isread = 0;
                                    }
                                }


                            }

                            if (event_mygiftoper != null)
                                event_mygiftoper(3, 1, jd.msg,jd.arr8.Length);
                        }
                        else
                        {
                            if (event_mygiftoper != null)
                                event_mygiftoper(3, 2, jd.msg, 0);
                            return;
                        }
                        
                    }
                    else
                    {
                        if (event_mygiftoper != null)
                            event_mygiftoper(3, 2, jd.msg,0);
                        return;
                    }
            }
        }
 }
        else if (oper == 4)
        {
            RecGiftJsonObj jsonObj = null;
            try
            {
                jsonObj = LitJson.JsonMapper.ToObject<RecGiftJsonObj>(json);

            }
            catch (Exception)
            {
                if (event_mygiftoper != null)
                    event_mygiftoper(4, 2, ConstString.Constring.strMissConnaction, giftid);
                return;
            }

            // For operation 4 the gift id is returned with the event in every case, so the caller
            // can match the reply to its request.
            if (jsonObj.result.ToString() == "0")
            {
                if (event_mygiftoper != null)
                    event_mygiftoper(4, 1, jsonObj.arr8, giftid);
            }
            else
            {
                if (event_mygiftoper != null)
                    event_mygiftoper(4, 2, jsonObj.msg, giftid);
            }
        }
    }
    #endregion

    #region 礼物商店礼物
    IEnumerator get_send_giftoper(int oper, ItemSrc t, string uid, string nick)
    {
        int currtime = MessageLogic.Time_Server;
        // The wait tip is hidden as soon as the response arrives, whatever the outcome.
        UIManage.Self.GetFrm<UIFrmTips>().Show(ConstString.Constring.strWait, -1, true);
        string skey = oper + Desk.Players[0].Uid.ToString() + Desk.Players[0].sp.ToString() + Desk.Players[0].pwdMd5 + ((int)Application.platform).ToString()
        + currtime.ToString();
        skey = MessageData.PwdMd5(skey);
        WWWForm form = new WWWForm();
        form.AddField("arr0", oper);
        // Operation 2 puts the given uid into arr1, while the key is still built from the local
        // player's uid.
        if (oper == 2)
        {
            form.AddField("arr1", uid);
        }
        else
        {
            form.AddField("arr1", Desk.Players[0].Uid);
        }
        form.AddField("arr2", Desk.Players[0].sp);
        form.AddField("arr3", Desk.Players[0].pwdMd5);
        form.AddField("arr4", (int)Application.platform);
        form.AddField("arr5", currtime);
        form.AddField("arr6", skey);
        // Operation 5 sends one unit of item t to uid. The gift text uses the same ten-field
        // layout that ResolveJson splits, with the literal 3 as the type field.
        if (oper == 5)
        {
            Player me = Desk.Players[0];
            int vip = 0;
            if (me.VipInfo != null)
            {
                vip = me.VipInfo.VipLevel;
            }
            string str = string.Format(ConstString.Constring.strSendGiftMsg, me.Nick, nick, t.SrcName);
            string newhead = "null";
            // "null" is sent as the new-head field when the player has none, so the field is never
            // empty and the split still gives ten pieces.
            if (me.Newhead != string.Empty)
            {
                newhead = me.Newhead;
            }

            string giftsms = me.Nick + "υσξ" + me.TouX + "υσξ" + vip + "υσξ" + ConvertDateTimeInt(DateTime.Now) + "υσξ" + str + "υσξ" + me.Uid + "υσξ" + me.m_Coin0 + "υσξ" + me.m_Coin3 + "υσξ" + 3 + "υσξ" + newhead;

            form.AddField("arr7", uid);
            form.AddField("arr8", giftsms);
            form.AddField("arr9", t.Srcid);
            form.AddField("arr10", 1);
            form.AddField("arr11", 1);

        }
        WWW www = new WWW(GameConfig.URL_Lbs, form);
        yield return www;
        UIManage.Self.GetFrm<UIFrmTips>().Hide();
        if (www.error == null)
        {
            if (!www.text.Equals(string.Empty))
            {
                // Only operations 2 and 5 have a reply parser.
                if (oper == 2 || oper == 5)
                {
                    ResolovegiftJson(www.text, oper, t, uid, nick);
                }
            }
        }
        else
        {
            UIFrmGirlTips tips = UIManage.Self.GetFrm<UIFrmGirlTips>();
            tips.Show(2, ConstString.Constring.strMissConnaction, 1);
            tips.OnOperRet += girl_OnOperRet;
        }
    }

    void ResolovegiftJson(string json, int oper, ItemSrc t, string uid, string nick)
    {
        if (oper == 5)
        {
            SendGiftJsonObj jsonObj = null;
            try
            {
                jsonObj = LitJson.JsonMapper.ToObject<SendGiftJsonObj>(json);
            }
            catch (Exception)
            {
                UIManage.Self.ShowAllSuccesTips(ConstString.Constring.strMissConnaction, 5);
                return;
            }

            if (jsonObj.result == "0")
            {
// Sending the item whose Srcid is 5 also reports task 10 to the server.
if(t.Srcid==5)
                UIManage.Self.DoTask2Server(10, 1);
                string msgsms = jsonObj.arr8.sms.ToString();
                // Field 4 of the returned gift text is the message stored with the local send
                // record.
                string[] str = msgsms.Split("υσξ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                // The local send record is skipped when there is no recipient id or no returned
                // text.
                if (uid != string.Empty && msgsms != string.Empty)
                {
                    SendListItem itemobj = new SendListItem();
                    itemobj.sendt = jsonObj.arr8.stime;
                    itemobj.toolid = jsonObj.arr8.tid;
                    itemobj.msg = str[4];
                    itemobj.ToUid = uid;
                    itemobj.ToNick = nick;
                    SendGiftLocal(itemobj, 0);
                }
                // Removes one unit of the sent item from the local bag once the server has
                // accepted the send.
                Desk.Players[0].Bag.AddItem(t.Srcid, -1);
                UIManage.Self.ShowAllSuccesTips(jsonObj.msg,3);
            }
            else
            {
                UIManage.Self.ShowAllSuccesTips(jsonObj.msg, 5);
            }
        }
        else if (oper == 2)
        {
            RecGiftListJsonObj jsonObj = null;
            try
            {
                jsonObj = LitJson.JsonMapper.ToObject<RecGiftListJsonObj>(json);

            }
            catch (Exception)
            {
                if (event_mygetgiftoper != null)
                    event_mygetgiftoper(oper, 2, ConstString.Constring.strMissConnaction, null);
                return;
            }
            List<giftrec> giftst = new List<giftrec>();
            if (jsonObj.result == "0")
            {

                // Only reply entries whose type is "2" are passed on, as pairs of tool id and
                // count.
                for (int i = 0; i < jsonObj.arr8.Length; i++)
                {
                    if (jsonObj.arr8[i].type == "2")
                    {
                        giftrec a = new giftrec();
                        a.id = jsonObj.arr8[i].toolid;
                        a.num = jsonObj.arr8[i].num;
                        giftst.Add(a);
                    }
                }
                if (event_mygetgiftoper != null)
                    event_mygetgiftoper(oper, 1, jsonObj.msg, giftst);
            }
            else//获取礼物json失败
            {
                // On a failed reply the subscriber still gets a list, holding six entries with
                // count "0" for ids 5 to 8, 11 and 12.
                for (int i = 5; i < 9; i++)
                {
                    giftrec a = new giftrec();
                    a.id = i.ToString();
                    a.num = "0";
                    giftst.Add(a);
                }
                for (int i = 11; i < 13; i++)
                {
                    giftrec a = new giftrec();
                    a.id = i.ToString();
                    a.num = "0";
                    giftst.Add(a);
                }

                if (event_mygetgiftoper != null)
                    event_mygetgiftoper(oper, 2, jsonObj.msg, giftst);
            }
        }
    }
    #endregion

    #region 隐藏礼物商店

    IEnumerator send_HiddenGift(int oper, ShopItem t, string fuid, string nick)
    {
        int currtime = MessageLogic.Time_Server;
        string skey = oper + Desk.Players[0].Uid.ToString() + Desk.Players[0].sp.ToString() + Desk.Players[0].pwdMd5 + ((int)Application.platform).ToString()
        + currtime.ToString();
        skey = MessageData.PwdMd5(skey);
        WWWForm form = new WWWForm();
        form.AddField("arr0", oper);
        form.AddField("arr1", Desk.Players[0].Uid);
        form.AddField("arr2", Desk.Players[0].sp);
        form.AddField("arr3", Desk.Players[0].pwdMd5);
        form.AddField("arr4", (int)Application.platform);
        form.AddField("arr5", currtime);
        form.AddField("arr6", skey);
        // arr7 is fixed at 1, while arr8 is the shop item id and arr9 the recipient.
        form.AddField("arr7", 1);
        form.AddField("arr8", t.Itemid);
        form.AddField("arr9", fuid);
        Player me = Desk.Players[0];
        int vip = 0;
        if (me.VipInfo != null)
        {
            vip = me.VipInfo.VipLevel;
        }
        string str = string.Format(ConstString.Constring.strSendGiftMsg, me.Nick, nick, t.ItemName);
        string newhead = "null";
        if (me.Newhead != string.Empty)
        {
            newhead = me.Newhead;
        }
        string giftsms = me.Nick + "υσξ" + me.TouX + "υσξ" + vip + "υσξ" + ConvertDateTimeInt(DateTime.Now) + "υσξ" + str + "υσξ" + me.Uid + "υσξ" + me.m_Coin0 + "υσξ" + me.m_Coin3 + "υσξ" + 3 + "υσξ" + newhead;

        form.AddField("arr10", giftsms);
        WWW www = new WWW(GameConfig.URL_Hiddenshop, form);
        yield return www;

        if (www.error == null)
        {
            // Any operation code is sent, but only operation 5 has its reply parsed.
            if (!www.text.Equals(string.Empty) && oper == 5)
            {
                send_HiddenGiftjSON(www.text, oper, t, fuid, nick);
            }
        }
        else
        {
            UIFrmGirlTips tips = UIManage.Self.GetFrm<UIFrmGirlTips>();
            tips.Show(2, ConstString.Constring.strMissConnaction, 1);
            tips.OnOperRet += girl_OnOperRet;
        }
    }
    /// <summary>
    /// 赠送礼物json解析
    /// </summary>
    /// <param name="json"></param>
    /// <param name="oper"></param>
    void send_HiddenGiftjSON(string json, int oper, ShopItem t, string uid, string nick)
    {

        if (oper == 5)
        {
            HiddenGiftJsonObj jsonObj;
            try
            {
                jsonObj = LitJson.JsonMapper.ToObject<HiddenGiftJsonObj>(json);
            }
            catch (Exception)
            {
                UIManage.Self.ShowAllSuccesTips(ConstString.Constring.strMissConnaction, 5);
                return;
            }

            if (jsonObj.result == "0")
            {
                UIManage.Self.ShowAllSuccesTips(jsonObj.msg, 2);
                string giftsms = jsonObj.arr10;
                string[] str = giftsms.Split("υσξ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (uid != string.Empty && giftsms != string.Empty)
                {
                    SendListItem itemobj = new SendListItem();
                    // This record is stamped with the client's clock, whereas the one in
                    // ResolovegiftJson uses the time returned by the server.
                    itemobj.sendt = ConvertDateTimeInt(DateTime.Now).ToString();
                    itemobj.toolid = jsonObj.arr8;
                    itemobj.msg = str[4];
                    itemobj.ToUid = uid;
                    itemobj.ToNick = nick;
                    SendGiftLocal(itemobj, 0);
                }
                // A successful send shows the reply message twice, first with tip type 2 and then
                // with type 3.
                UIManage.Self.ShowAllSuccesTips(jsonObj.msg,3);
            }
            else
            {
                UIManage.Self.ShowAllSuccesTips(jsonObj.msg.ToString(), 5);
            }
        }
    }
    #endregion
    #region 礼物发送本地存储

    /// <summary>
    /// isadd selects the change to the stored list: 0 appends val, 1 removes it and 2 clears the
    /// list.
    /// </summary>
    public void SendGiftLocal(SendListItem val, int isadd)
    {
        StartCoroutine(iSendGiftLocal(val, isadd));
    }
    /// <summary>
    /// 发送礼物到本地
    /// </summary>
    /// <param name="val"></param>
    /// <returns></returns>
    IEnumerator iSendGiftLocal(SendListItem val, int isadd)
    {
        string folderName = GameConfig.GameDataPath + Desk.Players[0].Uid;
        if (!Directory.Exists(folderName))
        {
            Directory.CreateDirectory(folderName);
        }
        // One file per player holds every gift this player has sent.
        string txtName = "gift_send" + Desk.Players[0].Uid;

        string txtPath = folderName + "//" + txtName;
        FileInfo txtFileInfo = new FileInfo(txtPath);
        yield return txtFileInfo;
        StreamWriter txtStreamWriter;
        // A new file is written with val as its only entry, whatever isadd is.
        if (!txtFileInfo.Exists)
        {
            txtStreamWriter = txtFileInfo.CreateText();
            SendList item = new SendList();
            item.sendlist = new List<SendListItem>();
            if (val != null)
                item.sendlist.Add(val);
            txtStreamWriter.WriteLine(LitJson.JsonMapper.ToJson(item));
            txtStreamWriter.Close();
            txtStreamWriter.Dispose();
        }
        else
        {
            FileStream txtFileStream = File.OpenRead(txtPath);
            byte[] txtBytes = new byte[txtFileStream.Length];
            txtFileStream.Read(txtBytes, 0, (int)txtFileStream.Length);
            string data = Encoding.UTF8.GetString(txtBytes);
            SendList jsondata = LitJson.JsonMapper.ToObject<SendList>(data);
            txtFileStream.Close();
            txtFileStream.Dispose();
            File.Delete(txtPath);

            // Walking backwards keeps the indexes valid while entries are removed. Records older
            // than 7 days are dropped, except tool ids "11" and "12", which are kept until 60
            // days.
            for (int i = jsondata.sendlist.Count - 1; i >= 0; i--)
            {
                if (GetDel(jsondata.sendlist[i].sendt, 7))
                {
                    if (jsondata.sendlist[i].toolid != "11" && jsondata.sendlist[i].toolid != "12")
                        jsondata.sendlist.Remove(jsondata.sendlist[i]);
                    else
                        if (GetDel(jsondata.sendlist[i].sendt, 60))
                            jsondata.sendlist.Remove(jsondata.sendlist[i]);
                }
            }
            switch (isadd)
            {
                case 0:
                    jsondata.sendlist.Add(val);
                    break;
                case 1:
                    jsondata.sendlist.Remove(val);
                    break;
                case 2:
                    jsondata.sendlist.Clear();
                    break;
            }
            SendList_OnTime = jsondata.sendlist;
            txtStreamWriter = txtFileInfo.CreateText();
            txtStreamWriter.WriteLine(LitJson.JsonMapper.ToJson(jsondata));
            txtStreamWriter.Close();
            txtStreamWriter.Dispose();

        }

        // Subscribers hear of the update with operation code 100 after either branch has written
        // the file.
        if (event_mygiftoper != null)
            event_mygiftoper(100, 1, string.Empty, 0);
    }
    public void PushGiftStore()
    {
        giftstore gs = null;
        // Rebuilt only when the store is empty, using the configured items whose ShowType is 1, 2
        // or 3.
        if (giftstore.mygiftstore.Count == 0 || giftstore.mygiftstore == null)
        {
            SrcItemConfig sic = GameConfig.SrcItemList;
            giftstore.mygiftstore.Clear();
            for (int i = 0; i < sic.ItemList.Count; i++)
            {
                if (sic.ItemList[i].ShowType == 2 || sic.ItemList[i].ShowType == 3 || sic.ItemList[i].ShowType == 1)
                {
                    gs = new giftstore();
                    gs.itemsrc = sic.ItemList[i];
                }
            }
        }
    }
    #endregion

    #region 短信--本地
    public void addlocalsms(string time, string sms, string uid)
    {
        StartCoroutine(iaddlocalsms(time, sms, uid));
    }
    IEnumerator iaddlocalsms(string time, string sms, string uid)
    {
        // A message that does not split into exactly ten fields leaves toption without an stime. A
        // new file then gets a record with no messages, and an existing file gets nothing added.
        string[] str = sms.Split("υσξ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        Smsdetail detail = new Smsdetail();
        smstotime toption = new smstotime();
        if (str.Length == 10)
        {

            detail.fuid = str[5];
            toption.msg = sms;
            toption.stime = time;
            // Messages saved here are marked "To", as opposed to those merged in by localjsons,
            // which carry no direction.
            toption.ToOrRecive = "To";
            detail.msgs.Add(toption);
        }
        string folderName = GameConfig.GameDataPath + Desk.Players[0].Uid;
        if (!Directory.Exists(folderName))
        {
            Directory.CreateDirectory(folderName);
        }
        // The file is named by the uid argument, while the record's fuid comes from field 5 of the
        // message text.
        string txtName = uid;
        string txtPath = folderName + "//" + txtName;
        FileInfo txtFileInfo = new FileInfo(txtPath);
        yield return txtFileInfo;
        StreamWriter txtStreamWriter;
        if (!txtFileInfo.Exists)
        {
            txtStreamWriter = txtFileInfo.CreateText();
            if (detail!=null)
                txtStreamWriter.WriteLine(LitJson.JsonMapper.ToJson(detail));
            txtStreamWriter.Close();
            txtStreamWriter.Dispose();
        }
        else
        {
            FileStream txtFileStream = File.OpenRead(txtPath);
            byte[] txtBytes = new byte[txtFileStream.Length];
            txtFileStream.Read(txtBytes, 0, (int)txtFileStream.Length);
            string data = Encoding.UTF8.GetString(txtBytes);
            Smsdetail jsondata = LitJson.JsonMapper.ToObject<Smsdetail>(data);
            txtFileStream.Close();
            txtFileStream.Dispose();
            File.Delete(txtPath);
            if (toption.stime!=null)
            jsondata.msgs.Add(toption);
            //每次显示7天内的聊天记录
            if (jsondata.msgs != null)
            {
                for (int i = jsondata.msgs.Count - 1; i >= 0; i--)
                {
                    // Messages older than 7 days by stime are dropped before the file is written
                    // again, newest first.
                    if (GetDel(jsondata.msgs[i].stime, 7))
                    {
                        jsondata.msgs.RemoveAt(i);
                    }
                }
                jsondata.msgs.Sort((a, b) => { return int.Parse(b.stime) - int.Parse(a.stime); });
                txtStreamWriter = txtFileInfo.CreateText();
                txtStreamWriter.WriteLine(LitJson.JsonMapper.ToJson(jsondata));
                txtStreamWriter.Close();
                txtStreamWriter.Dispose();
            }

        }

    }
    #endregion




    /// <summary>
    /// 获取连接webservice 现在时间戳
    /// </summary>
    /// <returns></returns>
    public int ConvertDateTimeInt(DateTime time)
    {

        // Returns whole seconds since the Unix epoch taken in local time. The result is an int, so
        // it only covers dates up to about 2038.
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return (int)(time - startTime).TotalSeconds;

    }
    /// <summary>
    /// 判断是否超过指定天数
    /// </summary>
    /// <param name="now"></param>
    /// <returns></returns>
    bool GetDel(string now, int Day)
    {

        // True when the stamp is more than Day days old, measured against ConvertDateTimeInt. With
        // Day 7 the limit is 604800 seconds, so a stamp 8 days old gives true. The stamp must
        // parse as an int.
        int nowti = ConvertDateTimeInt(DateTime.Now);
        int inttime = int.Parse(now);
        if (nowti - inttime > 24 * 60 * 60 * Day)
        {
            return true;
        }
        return false;
    }
    public string showTimestr(string timeunix, int day)
    {
        // With day 0, a stamp under 24 hours old shows as a short clock time, one under 48 hours
        // as strZuoTian, and one under 72 hours as strQianTian. Anything older, or any non-zero
        // day, gives year-month-day without zero padding. A stamp 30 hours old, for example,
        // passes the first GetDel test and fails the second, so it shows strZuoTian.
        if (!GetDel(timeunix, 1) && day == 0)
        {
            return GetNoralTime(timeunix).ToShortTimeString();
        }
        else if (!GetDel(timeunix, 2) && day == 0)
        {
            return ConstString.Constring.strZuoTian;
        }
        else if (!GetDel(timeunix, 3) && day == 0)
        {
            return ConstString.Constring.strQianTian;
        }
        else
        {
            DateTime showtime = GetNoralTime(timeunix);
            return showtime.Year + "-" + showtime.Month + "-" + showtime.Day;
        }

    }
    /// <summary>
    /// 时间戳转换为正常时间
    /// </summary>
    /// <param name="now"></param>
    /// <returns></returns>
    DateTime GetNoralTime(string now)
    {
        //转换为标准时间戳
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        // Appending seven zeros turns seconds into 100-nanosecond ticks, so "60" becomes 600000000
        // ticks, which is one minute after the local epoch.
        long lTime = long.Parse(now + "0000000");
        TimeSpan toNow = new TimeSpan(lTime);
        DateTime targetDt = startTime.Add(toNow);
        return targetDt;

    }

    /// <summary>
    /// Builds the same query string onto every configured pay URL and returns them in the same
    /// order.
    /// </summary>
    public static string[] GetChongzhi_Url()
    {
        string urlstr = string.Empty;
        string[] Pay_Url;

        Player tmpPlayer = Desk.Players[0];
        m = new map();
        m.imei = SystemInfo.deviceUniqueIdentifier;
        m.sp = tmpPlayer.sp.ToString();
        m.type = "p" + GameConfig.GameChannel;
        m.vcode = GameVerInterface.VerInfo.m_Vercode;
        m.vgameid = "0";
        // The key is an MD5 over the same values sent in the query, joined in this order; the type
        // is "p" plus the channel, so channel 7 gives "p7".
        string ckey = tmpPlayer.Uid.ToString() + tmpPlayer.Gameid.ToString() + m.vgameid.ToString() + m.sp.ToString() + ((int)Application.platform).ToString() + m.type + m.imei;
        ckey = MessageData.PwdMd5(ckey);
        urlstr = ("?" + "uid=" + tmpPlayer.Uid + "&"
            + "gameid=" + tmpPlayer.Gameid + "&"
            + "vgameid=" + m.vgameid + "&"
            + "sp=" + m.sp + "&"
            + "mach=" + ((int)Application.platform).ToString() + "&"
            + "type=" + m.type + "&"
            + "imei=" + m.imei + "&"
            + "ckey=" + ckey + "&"
            + "vcode=" + m.vcode + "&"
            + "channel=" + GameConfig.GameChannel);
        Pay_Url = new string[GameConfig.URL_PayConfig.Length];
        for (int i = 0; i < GameConfig.URL_PayConfig.Length; i++)
        {
            Pay_Url[i] = GameConfig.URL_PayConfig[i] + urlstr;
        }

        return Pay_Url;
    }
    /// <summary>
    /// Scratch record overwritten on every GetChongzhi_Url call.
    /// </summary>
    private static map m = null;
    /// <summary>
    /// android 充值有多个ip的时候
    /// </summary>
    /// <param name="xml"></param>
    public static void PushXML(string xml)
    {
        // Does nothing off Android. On Android it gives up if the Java class under
        // HallConfig.packageName is not found, and any exception from setPayXml is swallowed.
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(HallConfig.packageName))
            {
                if (jc.GetRawClass().ToInt32() == 0)
                    return;
                try
                {
                    jc.CallStatic("setPayXml", xml);
                }
                catch (Exception) { }


            }
        }
    }

    /// <summary>
    /// 更多游戏
    /// </summary>
    public static List<gameitem> GameshowList = new List<gameitem>();

    /// <summary>
    /// 广告图片 url
    /// </summary>
    public static string guanggaoIco = string.Empty;

    /// <summary>
    /// Holds the logo text with its first two '|' parts on separate lines, as set by
    /// downGameXmlResult.
    /// </summary>
    public static string guanggaostr = string.Empty;
    /// <summary>
    /// Scratch reference reused by ResolveJson for each store it builds.
    /// </summary>
    private MyFriendStore myfriendstore;
}
