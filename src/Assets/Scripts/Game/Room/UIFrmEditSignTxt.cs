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
        string surl = txtSignTxt.value.Trim();
        if (surl != string.Empty && !Desk.Players[0].Autograph.Trim().Equals(surl))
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
