/*
 * Sends a new user name with ChangeUserInfo code 1 when GameConfig.ThirdAcccount is 0 and the
 * trimmed input is non-empty. The form stays open if either check fails.
 */
using static ConstString;
using System;
using UnityEngine;

public class UIFrmEditUser : UIFrmBase
{
    [SerializeField]
    private UIInput txtUname = null;

    public override void Show()
    {
        txtUname.value = string.Empty;
        base.Show();
    }

    public void sm_Close_click()
    {
        Hide();
    }

    public void sm_ok_click()
    {
        if (GameConfig.ThirdAcccount == 0)
        {
            string uname = txtUname.value.Trim();
            if (uname.Length > 0)
            {
                UIManage.Self.ChangeUserInfo(1, uname);
                Hide();
            }
        }
    }
}
