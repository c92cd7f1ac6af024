/*
 * VIP reward panel with one toggle per tier in config order, progress toward the next tier, the
 * reward list and a claim button. Show checks the toggle for the player's tier, then UIToggleCheck
 * passes the checked tier and its index to ShowVipInfo, which sets the progress widgets, the claim
 * button and the reward slots. The handler for message 3_7 is added in Awake and removed in
 * OnDestroy, and it redraws the panel only while it is visible.
 */
using UnityEngine;

public class UIFrmVipPrize : UIFrmBase
{
    [SerializeField]
    private UIToggle[] mUIToggle;

    [SerializeField]
    private UILabel lbNextVipDesc;

    [SerializeField]
    private UILabel lbNextVipVal;

    [SerializeField]
    private GameObject[] btnPrizeArr;

    [SerializeField]
    private UISlider sliVipProgress;

    [SerializeField]
    private Transform prizeContent;

    /// <summary>
    /// The label's original text, captured once as a format template ({0} is the amount left, {1}
    /// is the tier name). It is static, so later formatted writes to the label never replace it.
    /// </summary>
    private static string nextVipDesc = null;

    void Awake()
    {
        MessageLogic.event_DecodeMsg_3_7 += new Event_DecodeMsg_3_7(MessageLogic_event_DecodeMsg_3_7);
    }

    void OnDestroy()
    {
        MessageLogic.event_DecodeMsg_3_7 -= new Event_DecodeMsg_3_7(MessageLogic_event_DecodeMsg_3_7);
    }

    protected override void Init()
    {
        base.Init();

        if (nextVipDesc == null)
        {
            nextVipDesc = lbNextVipDesc.text;
        }
    }

	public override void Show()
	{
        base.Show();

        Player me = Desk.Players[0];
        VipConfig config = GameConfig.VipConfig;
        Vip myVip = config.GetVip(me.VipLevel);
        // If the player's level has no tier, the first tier is used.
        if (myVip == null) myVip = config.VipInfo[0];
        int typeSel = config.GetVipIndex(myVip);

        for (int i = 0; i < mUIToggle.Length; i++)
        {
            if (i != typeSel)
            {
                mUIToggle[i].value = false;
            }
            else
            {
                mUIToggle[i].value = true;
            }
        }

        UIToggleCheck();
	}

    private void ShowVipInfo(Vip vip, int index)
    {
        Player me = Desk.Players[0];
 
        string[] descArr = vip.Desc.Split('|');
        SetText(descArr);

        // The tier for the clicked toggle. If that tier is at or below the player's own tier, the
        // player's tier is used instead.
        Vip tmpMyVip = GameConfig.VipConfig.VipInfo[index];
        if (me.VipInfo != null && tmpMyVip.VipLevel <= me.VipInfo.VipLevel)
        {
            tmpMyVip = me.VipInfo;
        }

        Vip tmpNextVip = GameConfig.VipConfig.VipGetNextVip(tmpMyVip);

        Vip tmpShowVip = null;
        // If the player has reached tmpMyVip, progress is shown toward the tier after it;
        // otherwise toward tmpMyVip itself. For example, a tier-2 player who clicks tier 1 sees
        // progress toward tier 3, and one who clicks tier 4 sees progress toward tier 4.
        if (me.VipInfo != null && me.VipInfo.VipLevel >= tmpMyVip.VipLevel)
        {
            tmpShowVip = tmpNextVip;
        }
        else
        {
            tmpShowVip = tmpMyVip;
        }

        // Null means there is no next tier, so the progress widgets are hidden.
        if (tmpShowVip != null)
        {
            // Values are shown divided by 100. For example, VipLevel 2500 and MinVal 10000 show
            // "25/100", a slider at 0.25, and 75 left.
            lbNextVipVal.text = "" + me.VipLevel / 100 + "/" + tmpShowVip.MinVal / 100;
            sliVipProgress.value = (float)me.VipLevel / (float)tmpShowVip.MinVal;
            lbNextVipDesc.text = string.Format(nextVipDesc, (tmpShowVip.MinVal - me.VipLevel) / 100, tmpShowVip.VipName);
            lbNextVipDesc.enabled = true;
            lbNextVipVal.enabled = true;
            sliVipProgress.gameObject.SetActive(true);
        }
        else
        {
            lbNextVipDesc.enabled = false;
            lbNextVipVal.enabled = false;
            sliVipProgress.gameObject.SetActive(false);
        }

        SetPrizeBtnState(me);
        SetPrizeContent(tmpMyVip);
    }

    /// <summary>
    /// Only the button at the player's tier index is shown. It is greyed and inactive with no VIP
    /// or a level of 0 or less, active while VipPrizeCount is positive, and otherwise marked as
    /// already claimed.
    /// </summary>
    private void SetPrizeBtnState(Player p)
    {
        Vip myVip = (p.VipInfo == null) ? GameConfig.VipConfig.VipInfo[0] : p.VipInfo;
        int index = GameConfig.VipConfig.GetVipIndex(myVip);

        for (int i = 0; i < btnPrizeArr.Length; i++)
        {
            if (index == i)
            {
                UIPlayAnimation pa = btnPrizeArr[i].transform.GetComponent<UIPlayAnimation>();
                btnPrizeArr[i].SetActive(true);
                UISprite uiButtonBack = btnPrizeArr[i].transform.Find("animation/back/root/Background").GetComponent<UISprite>();
                UILabel btnLabel = btnPrizeArr[i].transform.Find("animation/back/Label").GetComponent<UILabel>();

                if (p.VipInfo == null || p.VipLevel <= 0L)
                {
                    uiButtonBack.spriteName = "anniu_4";
                    btnLabel.text = "领取";
                    pa.enabled = false;
                }
                else
                {
                    if (p.VipPrizeCount > 0)
                    {
                        uiButtonBack.spriteName = "anniu_1";
                        btnLabel.text = "领取";
                        pa.enabled = true;
                    }
                    else
                    {
                        uiButtonBack.spriteName = "anniu_4";
                        btnLabel.text = "已领取";
                        pa.enabled = false;                       
                    }
                }
            }
            else
            {
                btnPrizeArr[i].SetActive(false);
            }
        }
    }

    private void SetPrizeContent(Vip selVip)
    {
        // A null tier falls back to the last tier in the config.
        if (selVip == null)
        {
            Vip[] arr = GameConfig.VipConfig.VipInfo;
            selVip = arr[arr.Length - 1];
        }

        //vip级别
        Transform tmpTf = prizeContent.Find("txt0");
        tmpTf.GetComponent<UILabel>().text = string.Format("VIP{0}", selVip.VipLevel);

        //奖励描述
        tmpTf = prizeContent.Find("txt3");
        tmpTf.GetComponent<UILabel>().text = string.Format("{0} {1}", selVip.PrizeCost, ConstString.CoinName[1]);

        //奖励领取
        tmpTf = prizeContent.Find("prizeList");
        if (tmpTf.childCount > 0)
        {
            for (int i=0;i< tmpTf.childCount;i++)
            {
                Transform t = tmpTf.GetChild(i).Find("container");
                UITexture px = t.Find("item").GetComponent<UITexture>();
                UILabel pNum = t.Find("num").GetComponent<UILabel>();
                UISprite pLv = t.Find("bg").GetComponent<UISprite>();
                // Slots beyond the tier's prize count are hidden.
                if (i < selVip.Prize.Count)
                {
                    Texture2D iconTmp = null;
                    // Types below 10000 are item ids. Other types are coin types offset by 10000,
                    // so 10001 means coin type 1.
                    bool isItem = selVip.Prize[i].PrizeType < 10000;
                    ItemSrc item = null;
                    if (isItem)
                    {
                        item = GameConfig.SrcItemList.GetSrcItemById(selVip.Prize[i].PrizeType);
                        iconTmp = item.GetItemIco();
                    }
                    else
                    {
                        iconTmp = GameWWW.GetCoinTexture(selVip.Prize[i].PrizeType - 10000);
                    }

                    px.mainTexture = iconTmp;
                    pNum.text = "" + selVip.Prize[i].PrizeVal;
                    if (isItem)
                    {
                        pLv.spriteName ="jibiekuang_" + item.Grade;
                    }
                    else
                    {
                        pLv.enabled = false;
                    }

                    px.enabled = true;
                    pNum.enabled = true;
                    // The grade frame is shown only for items.
                    pLv.enabled = isItem;
                }
                else
                {
                    px.enabled = false;
                    pNum.enabled = false;
                    pLv.enabled = false;
                }
            }
        }
        
    }

    private void SetText(string[] text) { 
    
 
    }


    /// <summary>
    /// Toggle index i is used directly as an index into VipInfo, so the toggles must be in config
    /// order.
    /// </summary>
    public void UIToggleCheck()
    {
        for (int i = 0; i < mUIToggle.Length; i++)
        {
            if (mUIToggle[i].value)
            {
                ShowVipInfo(GameConfig.VipConfig.VipInfo[i], i);
                break;
            }
        }
    }

	public void btnClose()
	{
		this.Hide();

	}


    /// <summary>
    /// Sends the claim request and hides all claim buttons. They come back the next time Show runs.
    /// </summary>
    public void btnPrizeOnClick()
    {
        UIManage.Self.AskPrize(1, null);
        for (int i = 0; i < btnPrizeArr.Length; i++)
        {
            btnPrizeArr[i].SetActive(false);
        }
    }

    public void btnRechargeOnClick()
    {
        UIManage.Self.ShowChongzhi();
    }

    public void ShowResult()
    {
        UIManage.Self.ShowAllSuccesTips("领取成功", 3);
    }

    private void MessageLogic_event_DecodeMsg_3_7(int ret, Player player)
    {
        if (!Visible) return;

        Show();
    }
}
