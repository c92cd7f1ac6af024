/*
 * Sends a new password with ChangeUserInfo code 7 only when GameConfig.ThirdAcccount is 0 and the
 * trimmed input has 6 to 20 characters. Otherwise OK does nothing and the form stays open.
 */
using static ConstString;
using System;
using UnityEngine;

public class UIFrmEditPWD : UIFrmBase
{
    [SerializeField]
    private UIInput txtPwd = null;

    public void sm_Close_click()
    {
        Hide();
    }

    public void sm_OK_click()
    {
        if (GameConfig.ThirdAcccount == 0)
        {
            string pwd = txtPwd.value.Trim();
            if ((pwd.Length <= 5) || (pwd.Length > 20)) return;
            UIManage.Self.ChangeUserInfo(7, pwd);
            Hide();
        }
    }

    public override void Show()
    {
        txtPwd.value = string.Empty;
        base.Show();
    }
}
