/*
 * Drives a detail card for one seated player. ShowPlayer fills the card from Desk.Players and
 * shows either the cached car object or the no-car marker. It then draws gift counts from local
 * data and sends MessageLogic.SendMsg_3_7, whose reply refreshes coin, charm and received gifts.
 * currPlayer and currUseritem are the shared state. Hide clears them, and the head-image callback
 * and the 3_7 handler check currPlayer before writing. The three gift buttons call SendGift, which
 * either sends the item from seat 0's bag or opens the shop buy form, and then close the card.
 */
using System.Collections.Generic;
using UnityEngine;

public class uiUserfrm : MonoBehaviour {

	/// <summary>
	/// Six slots, filled in Awake from children g0 to g5 of transShoudao. Each texture's enabled
	/// flag records whether its icon has already been loaded.
	/// </summary>
	private UITexture[] imgRecGift = new UITexture[6];
	private UILabel[] txtRecGift = new UILabel[6];
	[SerializeField]
	private UITexture headImg;
	[SerializeField]
	private UISprite vipLevel;
	[SerializeField]
	private UILabel txtID;
	[SerializeField]
	private UILabel txtNick;
	[SerializeField]
	private UILabel txtCoin;
	[SerializeField]
	private UILabel txtCharm;
	[SerializeField]
	private UISprite spCharm;
	[SerializeField]
	private UISprite imglv;
	[SerializeField]
	private UISprite[] starlv;
	[SerializeField]
	private UILabel txtQianmin;	
	[SerializeField]
	private UILabel txtShenlv;
	[SerializeField]
	private UILabel txtPanshu;
	private List<ShopItem> giftShopItem = new List<ShopItem>();
	[SerializeField]
	private Transform carTrans;
	[SerializeField]
	private Transform transShoudao;
	private Player currPlayer;
	/// <summary>
	/// Seat index of the shown player, narrowed to byte in ShowPlayer and reset to 0 by Hide.
	/// </summary>
	private byte currUseritem;
	/// <summary>
	/// Car objects keyed by MotoringID. Each is created once per id and only toggled active
	/// afterwards, so repeated ShowPlayer calls reuse it.
	/// </summary>
	private Dictionary<int, GameObject> carArr = new Dictionary<int, GameObject>();
	[SerializeField]
	private GameObject noCar;
	private GameObject objSelf;

	[SerializeField]
	private GameObject[] btns;

	private void Awake()
	{
		// Cached here because Hide, called at the end of Awake, needs objSelf.
		objSelf = gameObject;
		Transform temp;
		for(int i = 0; i < 6; i++)
		{
			temp = transShoudao.Find("g" + i);
			imgRecGift[i] = temp.GetComponent<UITexture>();
			txtRecGift[i] = temp.GetComponentInChildren<UILabel>();
			// Icons start disabled so that Self_event_mygetgiftoper loads each texture only the
			// first time a slot is used.
			imgRecGift[i].enabled = false;
		}
		// Subscribing in Awake and unsubscribing in OnDestroy keeps both handlers attached while
		// Hide has the object deactivated.
		OperWWW.Self.event_mychatoper += Self_event_mychatoper;
		MessageLogic.event_DecodeMsg_3_7 += MessageLogic_event_DecodeMsg_3_7;	
		Hide();
	}

	private void OnDestroy()
	{
		OperWWW.Self.event_mychatoper -= Self_event_mychatoper;
		MessageLogic.event_DecodeMsg_3_7 -= MessageLogic_event_DecodeMsg_3_7;
	}

	/// <summary>
	/// 请求看别人的信息返回
	/// </summary>
	/// <param name="ret"></param>
	/// <param name="player"></param>
	private void MessageLogic_event_DecodeMsg_3_7(int ret, Player player)
	{
		// The handler fires for every 3_7 reply, and with no card open there is nothing to update.
		if (currPlayer == null)
			return;
		// Coin and charm are refreshed before the uid check, so they update even when the reply
		// concerns a different player.
		txtCharm.text = currPlayer.m_Coin3.ToString();
		spCharm.spriteName = "num" + currPlayer.MeiliLevel;
		txtCoin.text = currPlayer.m_Coin0.ToString();
		if (player.m_Uid != currPlayer.m_Uid)
		{
			return;
		}
		//获取礼物收到的个数
		List<giftrec> list = new List<giftrec>();
		int count = 0;
		int j = 0;
		// For each configured item with SrcType 2, records its id and how many the player's Bag
		// reports as received. The count is 0 when the lookup returns null.
		for (int i = 0; i < GameConfig.SrcItemList.ItemList.Count; i++)
		{
			if (GameConfig.SrcItemList.ItemList[i].SrcType == 2)
			{
				giftrec gr = new giftrec();
				count = 0;
				if (currPlayer.Bag.GetRevItemCountByID(GameConfig.SrcItemList.ItemList[i].Srcid) != null)
				{
					count = currPlayer.Bag.GetRevItemCountByID(GameConfig.SrcItemList.ItemList[i].Srcid).Count;
				}
				j++;
				gr.id = GameConfig.SrcItemList.ItemList[i].Srcid.ToString();
				gr.num = count.ToString();
				list.Add(gr);
			}
		}
		txtQianmin.text = string.Format("{0}", currPlayer.Autograph);
		// Reuses the gift display routine with eventid 2 and ret 0, which that routine does not
		// read.
		Self_event_mygetgiftoper(2, 0, string.Empty, list);
	}

	/// <summary>
	/// 好友操作返回
	/// </summary>
	/// <param name="jsontext"></param>
	/// <param name="oper"></param>
	/// <param name="fuid"></param>
	/// <param name="sms"></param>
	private void Self_event_mychatoper(string jsontext, int oper, string fuid, string sms)
	{
		// Only operation 2 is handled, and only when the reply's arr0 echoes the same code. Any
		// exception, including a non-numeric arr0, ends the handler without output.
		if (oper == 2)
		{
			BaseJsonObj job = null;
			try
			{
				job = LitJson.JsonMapper.ToObject<BaseJsonObj>(jsontext);
				if (oper == int.Parse(job.arr0))
				{
					if (job.result == "0")
					{
						UIManage.Self.ShowAllSuccesTips(job.msg, 3);
						// If currPlayer's uid is already in MyFriendStore.myfriendlist, the card
						// simply closes.
						foreach (var item in MyFriendStore.myfriendlist)
						{
							if(item.uid == currPlayer.m_Uid.ToString())
							{
								Hide();
								return;
							}
						}
						MyFriendStore m = new MyFriendStore(0);
						m.nick = currPlayer.Nick;
						m.uid = currPlayer.m_Uid.ToString();
						m.isFriend = 1;

						Hide();
					}
					else
					{
						UIManage.Self.ShowAllSuccesTips(job.msg, 3);
					}
				}
			}
			catch (System.Exception)
			{
			}
		}
	}

	/// <summary>
	/// 接受礼物返回
	/// </summary>
	/// <param name="eventid"></param>
	/// <param name="ret"></param>
	/// <param name="desc"></param>
	/// <param name="val"></param>
	private void Self_event_mygetgiftoper(int eventid, int ret, string desc, List<giftrec> val)
	{
		SrcItemConfig sc = GameConfig.SrcItemList;
		for (int i = 0; i < val.Count; i++)
		{
			// Only the first two entries of val are drawn, although six slots exist.
			if (i > 1) break;
			// A slot whose texture is already enabled keeps its icon, and only its count text
			// changes.
			if (!imgRecGift[i].enabled)
			{
				imgRecGift[i].gameObject.SetActive(true);
				// Ids were produced by Srcid.ToString(), so int.Parse turns them back into the
				// same numbers.
				ItemSrc temp = sc.GetSrcItemById(int.Parse(val[i].id));
				imgRecGift[i].mainTexture = temp.GetItemIco();
				imgRecGift[i].enabled = true;
			}
			txtRecGift[i].text = val[i].num;
		}
	}

	public void Hide() 
	{
		objSelf.SetActive(false);
		// Clearing currPlayer makes pending head-image and 3_7 replies do nothing.
		currPlayer = null;
		currUseritem = 0;
	}


	/// <summary>
	/// 显示用户信息牌 
	/// </summary>
	/// <param name="playerindex"></param>
	public void ShowPlayer(int playerindex)
	{
		foreach (var item in btns)
		{
			item.SetActive(true);
		}
		// Seat 0, the bag SendGift spends from, gets no action buttons.
		if(playerindex == 0)
		{
			foreach (var item in btns)
			{
				item.SetActive(false);
			}
		}
		currUseritem = (byte)playerindex;
		float winness = 0;
		currPlayer = Desk.Players[playerindex];
		objSelf.SetActive(true);
		//公共信息
		txtID.text = string.Format("ID：{0}", currPlayer.Uid);
		txtNick.text = string.Format("{0}", currPlayer.Nick);
		txtCoin.text = currPlayer.m_Coin0.ToString();
		//头像图片
		headImg.mainTexture = ResHelper.Self.GetHeadImg(currPlayer.HeadImgName);
		//验证新头像系统与vip系统
		if(currPlayer.Newhead != string.Empty)
		{
			// The packaged head image shows at once. When Newhead is set, a download starts and
			// cb_loadHead swaps the image in later.
			GameWWW.GetHeadImg(currPlayer.Newhead, currPlayer.m_Uid, cb_loadHead);
		}
		if(currPlayer.VipInfo != null && currPlayer.VipInfo.VipLevel > 0)
		{
			vipLevel.gameObject.SetActive(true);
			vipLevel.spriteName = "num" + currPlayer.VipInfo.VipLevel.ToString();
		}
		else
		{
			vipLevel.gameObject.SetActive(false);
		}
		if (currPlayer.GameWinNum + currPlayer.GameLoseNum > 0)
		{
			// Example: 3 wins and 1 loss give 0.75, which "P1" formats as a one-decimal
			// percentage. With no games played, winness stays 0.
			winness = (float)currPlayer.GameWinNum / (float)(currPlayer.GameLoseNum + currPlayer.GameWinNum);
		}
		txtShenlv.text = winness.ToString("P1");
		txtPanshu.text = (currPlayer.GameLoseNum + currPlayer.GameWinNum).ToString();
		txtQianmin.text = string.Format("{0}", currPlayer.Autograph);
		//个性化公共信息

		int viplevel = GameSDK.GetVipLevelByCoin6(currPlayer.m_Coin6);
		// Sprite names are 1-based, so level 0 from GetVipLevelByCoin6 maps to "lv1".
		imglv.spriteName = "lv" + (viplevel + 1).ToString();
		// Lit stars range from 1 to 5. A GetVIPLevel result of 7 gives 7 % 5 + 1 = 3 stars, and
		// starlv must hold at least 5 entries.
		viplevel = GameSDK.GetVIPLevel(currPlayer.m_Coin6) % 5 + 1;
		for (int i = 0; i < viplevel; i++)
		{
			starlv[i].enabled = true;
		}
		for (int i = viplevel; i < 5; i++)
		{
			starlv[i].enabled = false;
		}

		txtCharm.text = currPlayer.m_Coin3.ToString();
		spCharm.spriteName = "num" + currPlayer.MeiliLevel;
		//座驾
		if (currPlayer.MotoringID > 0)
		{
			// AddCarToUI receives the new object only when it is created. Later views reuse the
			// cached entry.
			if (!carArr.ContainsKey(currPlayer.MotoringID))
			{
				GameObject temp = ResHelper.Self.GetCarObj(currPlayer.MotoringID);
				carArr.Add(currPlayer.MotoringID, temp);
				ResHelper.Self.AddCarToUI(currPlayer.MotoringID, temp, carTrans, 40, 40, 43, 43);
			}
			// Any car left active by a previously shown player is hidden before the current one
			// appears.
			foreach (var item in carArr.Values)
			{
				if (item != null && item.activeSelf)
				{
					item.SetActive(false);
				}
			}
			noCar.SetActive(false);
			// A null cached entry is tolerated, and then neither a car nor noCar is shown.
			if (carArr[currPlayer.MotoringID] != null)
			{
				carArr[currPlayer.MotoringID].SetActive(true);
			}
		}
		else
		{
			foreach (var item in carArr.Values)
			{
				if (item != null && item.activeSelf)
				{
					item.SetActive(false);
				}
			}
			noCar.SetActive(true);
		}
		//查看对方
		MessageLogic_event_DecodeMsg_3_7(1, currPlayer);
		// The direct handler call above draws from local data immediately. This request asks for
		// fresh data, and its reply runs the same handler again.
		MessageLogic.SendMsg_3_7(1, currPlayer.m_Uid, currPlayer.Siteid);
	}

	private void cb_loadHead(int ret, Texture2D Tex, object uid)
	{
		// The uid carried through the download is compared so an image for a card that was closed
		// or switched is dropped.
		if(ret == 0 && currPlayer != null && (int)uid == currPlayer.m_Uid)
		{
			headImg.mainTexture = Tex;
		}
	}

	public void sm_nospeak_click()
	{
		// sm_nospeak, sm_flower and sm_egg pass item ids 4, 5 and 6. The card closes whether the
		// gift was sent or the shop form opened.
		SendGift(4);		
		Hide();
	}
	public void sm_flower_click()
	{
		SendGift(5);
		Hide();
	}
	public void sm_egg_click()
	{
		SendGift(6);
		Hide();
	}
	public void sm_close_click()
	{
		Hide();
	}

	/// <summary>
	/// 发送礼物
	/// </summary>
	/// <param name="itemid"></param>
	private void SendGift(int itemid)
	{		
		// A target whose Enable flag is false gets a tip instead of a gift.
		if (!currPlayer.Enable)
		{
			UIManage.Self.ShowAllSuccesTips(ConstString.Constring.strNoPlayer, 3);
			return;
		}
		// Gifts are taken from seat 0's bag. A missing item and an item with count 0 both open the
		// buy form, using the shop entry found with cointype 1 and this item id.
		ItemSrc item = Desk.Players[0].Bag.FindItem(itemid);
		if (item != null)
		{

			if (item.Count > 0)
			{
				MessageLogic.SendMsg_2_74(itemid, 1, 0, currPlayer.m_Uid, currPlayer.Siteid, string.Empty);
			}
			else
			{
				ShopItem shopOpenItem = ShopConfig.GetShopItemByCointype(GameConfig.ShopList, 1, itemid);
				UIManage.Self.GetFrm<UIFrmShopBuyItem>().ShowBuyItem(shopOpenItem);
			}
		}
		else
		{
			ShopItem shopOpenItem = ShopConfig.GetShopItemByCointype(GameConfig.ShopList, 1, itemid);
			UIManage.Self.GetFrm<UIFrmShopBuyItem>().ShowBuyItem(shopOpenItem);

		}
	}
}
