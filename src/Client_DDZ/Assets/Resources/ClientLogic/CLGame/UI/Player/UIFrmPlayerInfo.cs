/*
 * Fills a player profile form from a Player: sex, ID, nick, coin balances, level icons and stars,
 * win rate, gift counts, signature, head image, and the owned car with its expiry. Show(Player)
 * writes every widget before calling base.Show. The head image starts as a bundled picture and is
 * replaced when an async download returns. Car objects are created once per MotoringID and kept in
 * carArr, so later calls only toggle their visibility.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIFrmPlayerinfo : UIFrmBase
{
	[SerializeField]
	private UILabel lbUID;
	[SerializeField]
	private UILabel lbNick;
	[SerializeField]
	private UILabel[] lbCoinNum;
	[SerializeField]
	private UISprite lbVipLV;
	[SerializeField]
	private UILabel lbMeili;
	[SerializeField]
	private UISprite icoMeili;
	[SerializeField]
	private UISprite icoBaseLV;
	[SerializeField]
	private UISprite[] icoLvStar;

    bool IsAddEvent = false;
    [SerializeField]
	private UIInput lbSigntxt;
	[SerializeField]
	private UILabel[] lbWinLose;
	[SerializeField]
	private UITexture imgHead_web;
	[SerializeField]
	private UITexture[] icoGiftArr;
	[SerializeField]
	private UILabel[] lbGiftNum;
	[SerializeField]
	private UILabel lbSex;
    [SerializeField]
    private GameObject btnArrRoot;

    [SerializeField]
    private UIImageButton[] btnThridEnable;
	[SerializeField]
	private GameObject btnChangeUser;
    /// <summary>
    /// Car objects keyed by MotoringID, created on first use and reused afterwards; only the shown
    /// player's car is active.
    /// </summary>
    Dictionary<int, GameObject> carArr = new Dictionary<int, GameObject>();
    [SerializeField]
    private UILabel carTime;
    [SerializeField]
    private Transform carTrans;

    public void Show(Player player)
    {
        //判断性别
        if (player.Usex == 1)
        {
            lbSex.text = ConstString.Constring.strNan;
        }
        else 
        {
            lbSex.text = ConstString.Constring.strNv;
        }
		lbUID.text=string.Format("I  D ：{0}", player.Uid);
        lbNick.text = player.Nick;
        lbMeili.text = player.m_Coin3.ToString();
        //VIP等级
		icoMeili.spriteName="num"+player.MeiliLevel.ToString();
        int vLevel=GameSDK.GetVipLevelByCoin6(player.m_Coin6);
        // Level 0 maps to sprite "lv1".
        icoBaseLV.spriteName = "lv" + (vLevel+1).ToString();
        // Stars cycle from 1 to 5: level 7 gives 7 % 5 + 1 = 3, so stars 0 to 2 show and stars 3
        // and 4 hide.
        vLevel =(GameSDK.GetVIPLevel(player.m_Coin6)%5)+1;             
        for(int i=0;i<vLevel;i++)
        {
            icoLvStar[i].enabled=true;
        }
        for (int i = vLevel; i < 5; i++)
		{
			icoLvStar[i].enabled=false;
		}
		// The bundled head is shown at once; when Newhead is set, cb_loadHead swaps in the
		// downloaded image on success.
		imgHead_web.mainTexture=ResHelper.Self.GetHeadImg(player.HeadImgName);
		if(player.Newhead!=string.Empty)
		{
			GameWWW.GetHeadImg(player.Newhead,player.m_Uid,cb_loadHead);
		}
        if (player.VipInfo != null)
        {
            lbVipLV.spriteName = "num" + player.VipInfo.VipLevel.ToString();
            lbVipLV.gameObject.SetActive(true);
        }
        else 
        {
            lbVipLV.gameObject.SetActive(false);
        }
        // Each Show starts with the edit menu closed.
        if (btnArrRoot.activeSelf)
        {
            btnArrRoot.SetActive(false);
        }
		// N0 adds group separators and no decimals, so 1234567 becomes "1,234,567" under an
		// English culture.
		lbCoinNum[0].text=string.Format("{0:N0}", player.m_Coin0);
        lbCoinNum[1].text = string.Format("{0:N0}", player.m_Coin1);
		lbCoinNum[2].text=string.Format("{0:N0}", player.m_Coin5);
        lbSigntxt.value = player.Autograph;

        // 胜率                                                  
        float bllv=0;
        // With no games the rate stays 0 and no division by zero occurs. Three wins and one loss
        // give 0.75, which "p" shows as a percentage such as "75.00 %".
        if(player.GameWinNum+player.GameLoseNum > 0)
        {
            bllv = (float)player.GameWinNum / (player.GameWinNum + player.GameLoseNum);
        }
        lbWinLose[0].text=string.Format("{0:p}", bllv);
        int iCnt =0;
        int tmpCount = 0;
        // Walks the item list and fills the gift slots in order with items of SrcType 2 until the
        // slots run out. The count is 0 when the bag has no entry for that item.
        if(!IsAddEvent)
        for (int i = 0; i < GameConfig.SrcItemList.ItemList.Count; i++)
        {
            if (iCnt < icoGiftArr.Length && GameConfig.SrcItemList.ItemList[i].SrcType == 2)
            {
                tmpCount = 0;
                icoGiftArr[iCnt].mainTexture = GameConfig.SrcItemList.ItemList[i].GetItemIco();
                if (player.Bag.GetRevItemCountByID(GameConfig.SrcItemList.ItemList[i].Srcid) != null)
                {
                    tmpCount = player.Bag.GetRevItemCountByID(GameConfig.SrcItemList.ItemList[i].Srcid).Count;
                }
                lbGiftNum[iCnt].text = "x " + tmpCount;
                icoGiftArr[iCnt].enabled = true;
                lbGiftNum[iCnt].enabled = true;

                iCnt++;
            }
        }



        if (player.MotoringID > 0)
        {
            // The first time a car ID is seen, its object is created and placed under carTrans;
            // later calls reuse it.
            if (!carArr.ContainsKey( player.MotoringID))
            {
                GameObject obj = ResHelper.Self.GetCarObj(player.MotoringID);
                carArr.Add(player.MotoringID, obj);
                ResHelper.Self.AddCarToUI(player.MotoringID, obj, carTrans, 80, 80,85,85);
            }
            // Hides every cached car, then shows only the current one.
            foreach (GameObject item in carArr.Values)
            {
                if (item != null && item.activeSelf)
                {
                    item.SetActive(false);
                }
            }
            if(carArr[player.MotoringID]!=null)
            {
                  carArr[player.MotoringID].SetActive(true);         
            }

            PlayerBag pb=player.Bag;
            ItemSrc carSrc=pb.FindItem(player.MotoringID);
            if (carSrc != null)
            {
                // The bag item's Count is turned into a date through GetNoralTime and shown as
                // yyyy-MM-dd; without the item, strCarDes is shown instead.
                System.DateTime dt= GameSDK.GetNoralTime(carSrc.Count.ToString());
                carTime.enabled = true;
                carTime.text = string.Format(ConstString.Constring.strCarTime, dt.ToString("yyyy-MM-dd"));
            }
            else
            {
                carTime.enabled = true;
                carTime.text = string.Format(ConstString.Constring.strCarDes);
            }

        }
        else
		{
			// With no car, all cached cars and the expiry label are hidden.
			foreach(GameObject item in carArr.Values)
            {
                if(item!=null&& item.activeSelf)
                {
                    item.SetActive(false);
                }
            }
            carTime.enabled = false;
        }
        // Base Show runs last, after every widget is filled.
        base.Show();
    }

	public void sm_btn0_click()
	{
		ShowBtnArr();
		UIManage.Self.ShowEditHead();
	}
	public void sm_btn1_click()
	{
		ShowBtnArr();
		UIManage.Self.ShowEditNick();
	}
	public void sm_btn2_click()
	{
		ShowBtnArr();
		UIManage.Self.ShowEditPWD();
	}
	public void sm_btn3_click()
	{
		ShowBtnArr();
		UIManage.Self.ShowEditSignTxt();
	}
	public void sm_btn4_click()
	{
		ShowBtnArr();
		UIManage.Self.ShowEditUser();
	}
    /// <summary>
    /// Toggles the edit menu. Each sm_btn handler calls it, so a click from the open menu closes
    /// the menu before the editor opens.
    /// </summary>
    public void ShowBtnArr()
    {
        btnArrRoot.SetActive(!btnArrRoot.activeSelf);
    }
    /// <summary>
    /// Only ret 0 replaces the texture; other results keep the bundled head.
    /// </summary>
    private void cb_loadHead(int ret, Texture2D Tex, object uid)
	{
		if(ret==0)
		{
			imgHead_web.mainTexture=Tex;
		}
	}

    public void sm_CloseClick()
    {
        Hide();
        UIManage.Self.ShowRoom();
    }
	public void sm_Login_click()
	{
		UIManage.Self.ShowLogin();
	}
	public void sm_Bag_click()
	{
		UIManage.Self.ShowMyBag();
	}
    public void sm_car_click() 
    {
        //单纯的打开商城没有什么意义,多了一步,直接跳转到商城页面
        UIManage.Self.GetFrm<UIFrmShop>().Show();
    }



	protected override void Init()
    {
        base.Init();
		bool b=true;
		if(GameConfig.ThirdAcccount!=0)
			b=false;
		b = false;
		// b is false by the time this loop runs, so each button in btnThridEnable is disabled and
		// hidden, and btnChangeUser is hidden as well.
		foreach (var p in btnThridEnable)
		{
		    p.isEnabled=b;
			p.gameObject.SetActive(b);
		}
		btnChangeUser.SetActive(b);
    }
}
