/*
 * Shared state and reply shapes for the hall scene: friend and message records, gift records, user
 * and message reply wrappers, and the mini-game list. The constructors of MyFriendStore, GiftList
 * and giftstore append each new instance to a static list, so creating an object also registers it
 * in state that every caller shares. gameid loads its icon lazily through GameWWW and caches it.
 * When a download completes with code 0, gameid stores the texture and raises the static
 * GameIcoDown event so listeners can redraw.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Xml.Serialization; 

public class dataStore
{
    public static int kuaiPay = 1;
    public static int manPay = 2;
    public static Color32 Color_Nan = new Color32(0, 207, 254, 255);
    public static Color32 Color_Nv = new Color32(254, 150, 203, 255);
    /// <summary>
    /// Being const, its value is compiled into each place that uses it.
    /// </summary>
    public const string splitfu = "υσξ";
}

public class rankUrl
{
    /// <summary>
    /// Labels appear in initializer order, so any code that indexes this array depends on that
    /// order.
    /// </summary>
    public static string[] lbVal = new string[] { ConstString.Constring.strCoinRank, ConstString.Constring.strVipRank, ConstString.Constring.strMenRank,ConstString.Constring.strCharmRank };
}

public class MyFriendStore
{
    /// <summary>
    /// Static and shared by all instances; the constructor appends to it when idx is 0, and to
    /// myMsgList when idx is 1.
    /// </summary>
    public static List<MyFriendStore> myfriendlist = new List<MyFriendStore>();
    public static List<MyFriendStore> myMsgList = new List<MyFriendStore>();
	public long charm;
    public int isFriend;
	public long coin;
	public int giftidx = 0;
    public int ismsgread = 0;
    public string nick = string.Empty;
	public string uid = string.Empty;
    public string head = string.Empty;
    public string newhead = string.Empty;
    public string game = "0";
    public string level = "0";
    public string msg = string.Empty;
    public string stime = "0";
    public string time = "0";
    public string uinfo = string.Empty;
	public long MemLv = 1;
	public string sign = string.Empty;
	public int sex = 2;
	public string giftautoid=string.Empty;
	public int MsgType = 1;
    /// <summary>
    /// idx 0 registers in myfriendlist, 1 in myMsgList, and any other value leaves the object
    /// unregistered. No uid check is made, so the same uid can be added twice.
    /// </summary>
    public MyFriendStore(int idx)
    {
        if (idx == 0)
        {
            myfriendlist.Add(this);
        }
        else if(idx==1)
        {
            myMsgList.Add(this);
        }
    }

    /// <summary>
    /// Linear scan of myfriendlist only, by exact string match. A duplicated uid returns the entry
    /// added first, and a uid that isn't found returns null.
    /// </summary>
    public static MyFriendStore FindFriend(string uid)
    {
        foreach (MyFriendStore friend in myfriendlist)
        {
            if (friend.uid == uid)
            {
                return friend;
            }
        }
        return null;
    }
}
public class GiftList
{
    public static List<GiftList> giftlist = new List<GiftList>();
    public static List<GiftList> sendlist = new List<GiftList>();
    public string autoid;
    public string sendt;
    public string toolid;
    public string nick;
    public string Toux;
    public string newhead;
	public string menlv;  
    public string t;
    public string msg;
    public string uid;
    public string coin;
	public string charm;
    public int isread;
    public string ToUid;
    public string ToNick;

    /// <summary>
    /// issend 1 goes to giftlist, and every other value (0, 2, negative) goes to sendlist.
    /// </summary>
    public GiftList(int issend)
    {
        if (issend == 1)
        {
            giftlist.Add(this);
        }
        else
        {
            sendlist.Add(this);
        }
    }
}

public class SendList
{
    public List<SendListItem> sendlist;
}

public class SendListItem
{
    public string sendt;
    public string toolid;
    public string msg;
    public string ToUid;
    public string ToNick;
}
public class giftstore
{
    public static List<giftstore> mygiftstore = new List<giftstore>();
    public ItemSrc itemsrc;
    /// <summary>
    /// Each new giftstore is appended to mygiftstore with itemsrc still unset, so it must be filled
    /// after construction.
    /// </summary>
    public giftstore()
    {
        mygiftstore.Add(this);
    }
}

public class giftinfo
{
    public string autoid;
    public string senduserid;
    public string toolid;
    public string num;
    public string sendt;
    public string str;
}

public class gift
{
    public string arr0;
    public string arr1;
    public string result;
    public string msg;
    public string arr7;
    public giftinfo[] arr8;
}

public class Uinfo
{

    public string uid;
    public string uname;
    public string nick;
    public string sp;
    public string game;
    public string logind;
    public string sex;
    public string head;
    public string credit;
    public string coin1;
    public string coin2;
    public string money;
    public string dsk;
    public string jfen;
    public string dhk;
    public string telphone;
    public string referrer;
    public string impstate;
    public string caoshen;//结构第17位
    public string gm;
    public string fhao;
    public string headindx;
    public string uinfo;//结构第21位
    public string utiger;
    public string viplv;//结构第23位
}
public class jsonarrUinfoType
{
    public string count;
    public Uinfo[] jsonarr;
}

public class jdUinfo
{
    public string arr0;
    public string arr1;
    public string result;
    public string msg;
    public string arr7;
    public jsonarrUinfoType arr8;
}

public class Msginfo
{   
    public string tid;    
    public string tcount;
    public string viplv;//新加 
    public string fuid;
    public string sms;
    public string stime;
    public string stype;
    public string otime;
    public string gm;
    public string fhao;  
    public string read;  
}

public class jsonarrMsginfoType
{
    public string count;
    public Msginfo[] jsonarr;
}

public class jdMsginfo
{
    public string arr0;
    public string arr1;
    public string result;
    public string msg;
    public string arr7;
    public jsonarrMsginfoType arr8;
}

public class smstotime
{
    public string msg;
    public string ToOrRecive;
    public string stime;
}




public class jdUidinfor
{
    public string arr0;
    public string arr1;
    public string result;
    public string msg;
    public string arr7;
    public Uinfo[] arr8;
}

public class jdUserUnit
{
    public string arr0;
    public string arr1;
    public string result;
    public string msg;
    public string arr7;
    public Uinfo arr8;
}

//=============小游戏下载列表==============

public class GamelistRoot
{
    /// <summary>
    /// Starts as an empty list, so FindGameByID returns null rather than throwing when no games are
    /// loaded.
    /// </summary>
    public List<gameid> Gamelist=new List<gameid>();
    public string logourl;
    public string logostr;
    /// <summary>
    /// Compares the stored string id with id.ToString(), so an entry stored as "07" does not match
    /// 7. Returns the first match, or null.
    /// </summary>
    public gameid FindGameByID(int id)
    {
        for (int i = 0; i < Gamelist.Count; i++)
        {
            if (Gamelist[i].id == id.ToString())
            {
                return Gamelist[i];
            }
        }
        return null;
    }
}
public class gameid
{
	/// <summary>
	/// Static, so subscribers hear about every gameid's icon, and the finished gameid is passed as
	/// the argument.
	/// </summary>
	public static event DownGameIcoCallBack GameIcoDown;
    public string id;
    public string name;
    public string ico;
    public int num;
    public string state;
    /// <summary>
    /// Excluded from XML serialization, so the cached texture is not written with the game list.
    /// </summary>
    [XmlIgnore]
    private Texture2D Texture;
    /// <summary>
    /// Returns the cache if it is set. Otherwise it builds a local path and a URL from ico and asks
    /// GameWWW, caching a non-null immediate result. A null return leaves the cache empty for
    /// GetimgCallback to fill later, so callers should handle null and listen to GameIcoDown.
    /// </summary>
    public Texture2D GetGameIco()
    {
        if (Texture == null)
        {
            string url = GameConfig.URL_GameIco + ico;
            string path = GameConfig.ImgDataPath + ico;
            Texture2D te = GameWWW.GetTexture(path, url, null, GetimgCallback);
            if (te != null)
                Texture = te;
        }
        return Texture;
    }
	/// <summary>
	/// Sets the cache directly without raising GameIcoDown.
	/// </summary>
	public void SetGameIco(Texture2D Tex)
	{
		Texture = Tex;
	}
	/// <summary>
	/// Only ret 0 counts as success; any other code leaves the cache unchanged and notifies no one.
	/// </summary>
	private void GetimgCallback(int ret, Texture2D Tex, object arg)
	{
        if (ret == 0)
        {
            Texture = Tex;
			// Checked so the event is not invoked when nothing has subscribed.
			if(GameIcoDown!=null)
			{
				GameIcoDown(this);
			}
        }
	}
}

public class gameitem
{
    public int id;
    public int num;
    public gameid item;
}
