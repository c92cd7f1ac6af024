/*
 * Edits the player's signature. Show clears the input but puts the current Autograph in its label.
 * OK sends code 6 only when the trimmed text is non-empty and differs from the trimmed current
 * one, and it sends the untrimmed value.
 */
using static ConstString;
using System;
using UnityEngine;

public class UIFrmEditSignTxt : UIFrmBase
{
    [SerializeField]
    private UIInput txtSignTxt = null;

    public void sm_close_click()
    {
        Hide();
    }

    public void sm_OK_click()
    {
        string sign = txtSignTxt.value.Trim();
        if (sign != string.Empty && !Desk.Players[0].Autograph.Trim().Equals(sign))
        {
            UIManage.Self.ChangeUserInfo(6, txtSignTxt.value);
        }
        Hide();
    }

    public override void Show()
    {
        txtSignTxt.value = string.Empty;
        txtSignTxt.label.text = Desk.Players[0].Autograph;
        base.Show();
    }
}
