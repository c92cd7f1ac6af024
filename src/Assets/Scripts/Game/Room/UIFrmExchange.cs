/*
 * Exchanges one coin type for another. The form shows the player's m_Coin1 and an amount input.
 * btnOK checks the amount against that balance and sends message 2_77, and the reply comes back
 * through the handler subscribed in Init. A successful reply resets the input to 1 and refreshes
 * the shown balance, while a failure closes the form; both show the reply text.
 */
using System;
using UnityEngine;
using static ConstString;

public class UIFrmExchange : UIFrmBase
{
    private UIInput diamondInput;//兑换钻石输入框
    private UILabel curDiamondNum;//当前钻石
    private UILabel diamondDesc;//钻石数量文字描述
    private UILabel desc;//兑换说明

    protected override void Init()
    {
        base.Init();
        MessageLogic.event_DecodeMsg_2_77 += MessageLogic_event_DecodeMsg_2_77;
        // The child objects are looked up by name once here, so Show and the handlers reuse them.
        diamondInput = tranSelf.Find("diamondInput").GetComponent<UIInput>();
        diamondInput.transform.Find("diamondNum").GetComponent<UILabel>().text = String.Empty;
        curDiamondNum = tranSelf.Find("curDiamondNum").GetComponent<UILabel>();
        diamondDesc = tranSelf.Find("diamondDesc").GetComponent<UILabel>();
        desc = tranSelf.Find("desc").GetComponent<UILabel>();
    }

    public override void Show()
    {
        base.Show();
        Player player = Desk.Players[0];
        diamondInput.value = "1";
        curDiamondNum.text = player.m_Coin1.ToString();
        diamondDesc.text = String.Format("当前{0}:", ConstString.CoinName[1]);
        // The text formats the fixed numbers 1 and 1000 with coin names at index 1 and 0; no value
        // is read from the server here.
        desc.text = String.Format("{0}{1}兑换{2}{3}", 1, ConstString.CoinName[1], 1000, ConstString.CoinName[0]);
    }

    /// <summary>
    /// 点击关闭按钮
    /// </summary>
    public void btnClose()
    {
        Hide();
    }

    /// <summary>
    /// 点击OK按钮
    /// </summary>
    public void btnOK()
    {
        Player player = Desk.Players[0];
        int diamond = 0;
        // Text that cannot be parsed leaves diamond at 0 and the click is ignored, as are zero and
        // negative amounts.
        Int32.TryParse(diamondInput.value.Trim(), out diamond);
        if (diamond <= 0)
            return;
        // The check uses the balance held on the player object. A too-large amount shows a tip and
        // sends nothing.
        if (diamond > player.m_Coin1)
        {
            UIManage.Self.ShowAllSuccesTips(String.Format("您的{0}不足，无法兑换{1}。", ConstString.CoinName[1], ConstString.CoinName[0]), 5);
            return;
        }
        MessageLogic.SendMsg_2_77(1, diamond);
    }

    /// <summary>
    /// 点击数字MAX按钮
    /// </summary>
    public void btnMax()
    {
        Player player = Desk.Players[0];
        diamondInput.value = player.m_Coin1.ToString();
    }


    private void MessageLogic_event_DecodeMsg_2_77(int ret, int cointype, int coinval, int revcointype, long revcoinVal, int len, string desc)
    {
        // Replies are ignored while the form is hidden, so a reply after closing changes nothing
        // here.
        if (!Visible)
        {
            return;
        }
        if (ret == 1)
        {
            Player player = Desk.Players[0];
            diamondInput.value = "1";
            // The balance shown is read again from m_Coin1 on the player object.
            curDiamondNum.text = player.m_Coin1.ToString();
            UIManage.Self.ShowAllSuccesTips(desc, 5);
        }
        else {
            btnClose();
            UIManage.Self.ShowAllSuccesTips(desc, 5);
        }
    }
}
