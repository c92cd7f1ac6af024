/*
 * A prize cell in the treasure-box form. Awake looks up its child widgets by path. Show resets the
 * cell, then fills it either as an earned box (box name, level sprite and looping effect) or as an
 * item prize (name, count, icon and an optional effect), and enables the claim button only for the
 * earned box. Clicks forward this cell's Idx to BaoXiangManager.
 */
using UnityEngine;
using System;

public class UIBaoXiangItem : MonoBehaviour
{
    /// <summary>
    /// Width limit passed to AddItemToUI when placing the prize icon.
    /// </summary>
    static readonly int MAX_WIDTH = 90;

    UILabel PrizeNameLabel;
    UILabel PrizeNumLabel;
    UITexture PrizeIconTexture;
    UISprite PrizeIconSprite;

    UIPlayAnimation btnPrizeItem;
    UISprite btnBg;
    UILabel btnLabel;
    UIPlaySound btnSound;

    UISprite wpsx;
    UISpriteAnimation wpsxAni;
    UISprite bxtx;
    UISpriteAnimation bxtxAni;

    /// <summary>
    /// -1 until Show assigns the slot index used by the click handlers.
    /// </summary>
    public int Idx = -1;

    /// <summary>
    /// Paths must match the prefab hierarchy; a missing child makes Find return null and the
    /// GetComponent call throw.
    /// </summary>
    void Awake()
    {
        PrizeNameLabel = transform.Find("PrizeNameLabel").GetComponent<UILabel>();
        PrizeNumLabel = transform.Find("PrizeNumLabel").GetComponent<UILabel>();
        PrizeIconTexture = transform.Find("PrizeIconTexture").GetComponent<UITexture>();
        PrizeIconSprite = transform.Find("PrizeIconSprite").GetComponent<UISprite>();

        btnPrizeItem = transform.Find("btnPrizeItem").GetComponent<UIPlayAnimation>();
        btnBg = btnPrizeItem.transform.Find("animation/back/Background").GetComponent<UISprite>();
        btnLabel = btnPrizeItem.transform.Find("animation/back/Label").GetComponent<UILabel>();
        btnSound = btnPrizeItem.transform.GetComponent<UIPlaySound>();

        wpsx = transform.Find("wpsx").GetComponent<UISprite>();
        wpsxAni = wpsx.transform.GetComponent<UISpriteAnimation>();

        bxtx = transform.Find("bxtx").GetComponent<UISprite>();
        bxtxAni = bxtx.transform.GetComponent<UISpriteAnimation>();
        bxtxAni.framesPerSecond = 8;
    }
    void Start()
    {

    }

    /// <summary>
    /// Hides every optional widget so each Show starts from a blank cell.
    /// </summary>
    public void Reset()
    {
        PrizeNameLabel.text = String.Empty;
        PrizeNumLabel.text = String.Empty;

        PrizeIconTexture.gameObject.SetActive(false);
        PrizeIconSprite.gameObject.SetActive(false);

        wpsx.gameObject.SetActive(false);
        wpsxAni.enabled = false;

        bxtx.gameObject.SetActive(false);
        bxtxAni.enabled = false;
    }

    public void Show(int idx, BaoXiangBoxPrize boxPrize, bool isDone)
    {
        Show(idx, boxPrize, isDone, false);
    }

    public void Show(int idx, BaoXiangBoxPrize boxPrize, bool isDone, bool showAni)
    {
        Idx = idx;
        
        Reset();
        // Current room's box info, read only by the earned-box branch.
        BaoXiangBoxInfo box = BaoXiangManager.Self.getBoxInfoCurRoom();

        if (isDone)
        {
            PrizeNameLabel.text = box.name;

            PrizeIconSprite.gameObject.SetActive(true);
            // roomid+1 capped at 5, so room 0 shows baoxiang_1 and room 7 shows baoxiang_5.
            int level = Mathf.Min(box.roomid + 1, 5);
            PrizeIconSprite.spriteName = "baoxiang_" + level;

            bxtx.gameObject.SetActive(true);
            bxtxAni.enabled = true;
            // Restarts the effect from its first frame after it has been re-enabled.
            bxtxAni.Reset();
        }
        else
        {
            PrizeNumLabel.text = "x" + boxPrize.val;

            PrizeNameLabel.text = ResHelper.Self.GetItemName(boxPrize.item);

            PrizeIconTexture.gameObject.SetActive(true);
            ResHelper.Self.AddItemToUI(boxPrize.item, PrizeIconTexture, MAX_WIDTH);

            if (showAni)
            {
                wpsx.gameObject.SetActive(true);
                wpsxAni.enabled = true;
                wpsxAni.Reset();
            }
        }

        // The claim button is active only when isDone is true.
        SetBtnState(isDone);
    }


    public void SetBtnState(bool enable)
    {
        if (enable)
        {
            btnPrizeItem.enabled = true;

            btnBg.color = new Color(1f, 1f, 1f, 1f);
            btnLabel.applyGradient = true;

            btnLabel.color = new Color(1f, 1f, 1f, 1f);
            btnSound.enabled = true;

        }
        else
        {
            // Disabling turns off the click animation and sound, and greys the background and
            // label to half brightness without a gradient.
            btnPrizeItem.enabled = false;

            btnBg.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            btnLabel.applyGradient = false;

            btnLabel.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            btnSound.enabled = false;
        }
    }

    public void OnClick()
    {
        BaoXiangManager.Self.getReward(Idx);
    }

    public void ShowDetail()
    {
        BaoXiangManager.Self.Frm.ShowDetail(Idx);
    }
}
