/*
 * Shows a scrolling broadcast banner. Chat events from MessageLogic are packed into strings and
 * queued in allMsg. ShowMsg takes the head of the queue, lays out the labels and starts the
 * playAni coroutine. The bAni flag marks a message as being on screen: AddMsg calls ShowMsg only
 * when it is false, and onfinish clears it and pulls the next message when the scroll tween ends.
 * Player messages are also recorded in the static NoticeItem.NoticeList, newest first and capped
 * at 50.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;//集合容器
using DG.Tweening;
using static ConstString;


//跑马灯
public class UIFrmLaba : UIFrmBase 
{
    [SerializeField]
    private UILabel lbMsg;
    [SerializeField]
    private UILabel lbName;
    [SerializeField]
    private UIPanel msgPanel;
	[SerializeField]
	private Transform[] keypos;
	[SerializeField]
	private TweenTransform twAni;
	
	private string[] strArr;
	/// <summary>
	/// True from the start of playAni until onfinish or hideDone runs; while it is true, new
	/// messages wait in the queue.
	/// </summary>
	private bool bAni=false;
    /// <summary>
    /// Pending messages, shown front to back; AddMsg puts system messages at the front so they play
    /// next.
    /// </summary>
    private List<string> allMsg = new List<string>();
    private EventDelegate currOver;
    //公告数据
    private NoticeItem myNotice;
    void ShowMsg()
    {
        if (allMsg.Count > 0)
        {
            // Any of the three characters separates fields, and empty fields are dropped. A player
            // message "1001", "3", "Bob", "hi" joined by the separator splits into four parts,
            // with index 2 the nick and index 3 the text. An empty nick leaves only three parts,
            // so such a message takes the else branch.
            strArr = allMsg[0].Split("υσξ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            string tmpMsg = allMsg[0];
            if(strArr.Length>3)
            {
                //添加跑马灯信息到公告
                AddNotice(allMsg[0]);
            }
            // The message is dequeued before animating, so if objSelf is inactive it is dropped
            // without a tween and bAni stays false.
            allMsg.RemoveAt(0);

            if (strArr.Length > 3)
            {
                lbName.text = string.Format("[00ff00]{0}[-]", strArr[2]);
                lbMsg.text = strArr[3];
                // keypos[0] sits 35 below the resting point keypos[1], and keypos[2] is one label
                // width further left, so a 400-wide label ends at x = -540, just scrolled past.
                // Scroll time grows with width, at AniTime per unit.
                keypos[0].localPosition = new Vector3(-140, -35, 0);
                keypos[1].localPosition = new Vector3(-140, 0, 0);
                keypos[2].localPosition = new Vector3(-140 - lbMsg.width, 0, 0);
                float tm = lbMsg.width * AniTime;
                if (objSelf.activeSelf)
                {
                    StartCoroutine(playAni(tm));
                }
            }
            else
            {
                lbName.text = Constring.strChatTip1;
                lbMsg.text = tmpMsg;
                keypos[0].localPosition = new Vector3(-140, -35, 0);
                keypos[1].localPosition = new Vector3(-140, 0, 0);
                keypos[2].localPosition = new Vector3(-140 - lbMsg.width, 0, 0);
                float tm = lbMsg.width * AniTime;
                if (objSelf.activeSelf)
                {
                    StartCoroutine(playAni(tm));
                }
            }
		}
		else
		{
			// With an empty queue, the idle text is shown and the clip and label are reset to the
			// resting spot.
			lbName.text = string.Empty;
			lbMsg.text = GameString.cnString.strLabaIdle;
            msgPanel.clipOffset = Vector2.zero;
            lbMsg.transform.localPosition = new Vector3(-140, 0, 0);
		}
	}
    public override void Show()
    {
        base.Show();
        ShowMsg();
    }

    protected override void Init()
    {
        base.Init();
        MessageLogic.event_MoreChat+=new Event_MoreChat(MessageLogic_event_MoreChat);
    }

    /// <summary>
    /// Bit 2 of frmId selects this banner: frmId 6 passes, while 5 does not. Type 3 with type2 2 is
    /// a player message, queued at the back; anything else with the bit set is a system message,
    /// pushed to the front.
    /// </summary>
    void MessageLogic_event_MoreChat(int type, int type2, int siteIndex, int frmId, int uid, int headid, string msg)
    {
        if (type == 3 && type2 == 2 && (frmId & 2) > 0)
		{
			string nick=string.Empty;
			string oldmsg=string.Empty;
			GameSDK.GetNickAndChatByChatMsg (msg, ref nick, ref oldmsg);
			string tmpStr=string.Format("{1}{0}{2}{0}{3}{0}{4}","υσξ",uid,headid,nick,oldmsg);
            AddMsg(tmpStr,false);
			if(uiGameLaba.Self!=null)
			{
				uiGameLaba.Self.AddMessage(string.Format("[00ff00]{0}[-]{1}",nick,oldmsg));
			}
		}
		else if ((frmId & 2) > 0)
		{
            AddMsg(msg,true);
            if (uiGameLaba.Self != null)
            {
				uiGameLaba.Self.AddMessage(Constring.strChatTip1+msg);
			}

		}
    }

    /// <summary>
    /// Slides the label up over 0.5 s and holds until 3 s after the start. It then scrolls the
    /// label left for tm seconds and hooks onfinish to the tween's end.
    /// </summary>
    IEnumerator playAni(float tm)
    {
        bAni = true;
        twAni.ResetToBeginning();
        twAni.from = keypos[0];
        twAni.to = keypos[1];
        twAni.duration = 0.5f;
        twAni.PlayForward();
        yield return new WaitForSeconds(3f);
		twAni.ResetToBeginning();
		twAni.from = keypos[1];
		twAni.to = keypos[2];
        twAni.duration = tm;
		twAni.PlayForward();
        currOver = new EventDelegate(onfinish);
        twAni.AddOnFinished(currOver);
    }
	void onfinish()
	{
        bAni = false;
		// ShowMsg runs before the removal. A new coroutine adds its own delegate only after its 3
		// s wait, so currOver still names the old delegate here.
		ShowMsg();
        twAni.RemoveOnFinished(currOver);
	}
	public void TestBtnClick()
	{
		UIManage.Self.ShowSendLaba ();
	}
    public void AddMsg(string msg,bool isHead)
    {
        if (isHead)
        {
            allMsg.Insert(0, msg);
        }
        else
        {
            allMsg.Add(msg);
        }
       
        if (!bAni)
        {
            ShowMsg();
        }
    }
    protected override void hideDone()
    {
        // Stops the tween and drops its callbacks so onfinish cannot fire while hidden; clearing
        // bAni lets the next AddMsg or Show start over.
        twAni.enabled = false;
        twAni.onFinished.Clear();
        bAni = false;
        base.hideDone();
    }
	public void onSelect()
	{
	}
	//添加公告
	public void AddNotice(string addval)
    {
		if(addval!=string.Empty){
            // At 50 entries the last, oldest item is dropped; the constructor then inserts the new
            // one at the front, keeping the count at 50.
            if (NoticeItem.NoticeList.Count > 49)
            {
            NoticeItem.NoticeList.RemoveAt(NoticeItem.NoticeList.Count - 1);
            }
            myNotice = new NoticeItem(addval);
        }
    }
}
public class NoticeItem
{
	//添加一个时间来表示发送的时间
	//该公告的数组信息
	public string[] Itemlist = null;
	//发送时间
	public string strTime=string.Empty;
	/// <summary>
	/// Splits the same way as ShowMsg and stamps the local time as HH:mm. It then inserts itself at
	/// the front of the shared static list, so creating an item is enough to register it.
	/// </summary>
	public NoticeItem(string val)
    {
        Itemlist = val.Split("υσξ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		//保存发送时间
		strTime=System.DateTime.Now.ToString("HH:mm");
		//插入列表
		NoticeList.Insert (0, this);
    }
	/// <summary>
	/// 公告列表
	/// </summary>
	public static List<NoticeItem> NoticeList = new List<NoticeItem>();
}
