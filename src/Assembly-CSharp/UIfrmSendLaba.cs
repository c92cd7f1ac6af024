/*
 * Shows a send box with the count of bag item 1. On send, it either sends message 2_74 for item 1
 * with the player's nick prefixed to the text, or opens the shop for item 1 when none are held.
 * When item 1 was present at Show, a 2_74 reply for item 1 closes the window.
 */
using UnityEngine;

public class UIfrmSendLaba : UIFrmBase
{
	[SerializeField]
	private UIInput inputLaba;

	[SerializeField]
	private UILabel lblabaNum;

	public override void Show()
	{
		base.Show();
		if (Desk.Players[0].Bag.FindItem(1) != null)
		{
			lblabaNum.text = string.Format(ConstString.Constring.strNiYou, Desk.Players[0].Bag.FindItem(1).Count.ToString());
			// Removing before adding keeps a single handler subscribed across repeated Show calls.
			MessageLogic.event_DecodeMsg_2_74 -= MessageLogic_event_DecodeMsg_2_74;
			MessageLogic.event_DecodeMsg_2_74 += MessageLogic_event_DecodeMsg_2_74;
		}
		else
		{
			lblabaNum.text = string.Format(ConstString.Constring.strNiYou, "0");
		}
		inputLaba.value = string.Empty;
		inputLaba.label.text = ConstString.Constring.strLbsActivity;
	}

	private void MessageLogic_event_DecodeMsg_2_74(int ret, int itemid, int num, int usetype, int usetarget, string desc)
	{
		if (itemid == 1)
		{
			Hide();
		}
	}

	public void btnSendLaba()
	{
		Player player = Desk.Players[0];
		if (inputLaba.value.Trim() != string.Empty)
		{
			ItemSrc itemSrc = Desk.Players[0].Bag.FindItem(1);
			if (itemSrc != null && itemSrc.Count > 0)
			{
				string newVal = inputLaba.value.Trim();
				newVal = newVal.Replace('\n', ' ');
				string text = "[5aaec9]" + Desk.Players[0].Nick + ":[-]" + newVal;
				MessageLogic.SendMsg_2_74(1, 1, 3, 0, 0, text);
			}
			else
			{
				ShopItem shopItemByID = ShopConfig.GetShopItemByID(1);
				UIManage.Self.GetFrm<UIFrmShopBuyItem>().ShowBuyItem(shopItemByID);
			}
		}
	}
}
