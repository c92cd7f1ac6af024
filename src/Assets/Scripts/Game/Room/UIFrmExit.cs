/*
 * Exit dialog whose actions depend on GameConfig.ThirdAcccount. With 0, exit closes the app and
 * relogin goes through MessageLogic. Otherwise the buttons send Android event 4 or 2 through
 * UIManage and hide the form.
 */
using static ConstString;
using UnityEngine;
public class UIFrmExit : UIFrmBase
{

    private GameObject btnRelogin;

    void Awake()
    {
        btnRelogin = transform.Find("btnRelogin").gameObject;
    }

    protected override void Init()
    {
        base.Init();
        UILabel lbReLogin = btnRelogin.transform.Find("animation/back/Label").GetComponent<UILabel>();

        // The relogin button's label is chosen once in Init from ReloginDisable.
        if (GameConfig.ReloginDisable > 0)
        {
            lbReLogin.text = "取  消";
        }
        else
        {

            lbReLogin.text = "切换账号";
        }
    }
    public void sm_btnExit_click()
    {
        if (GameConfig.ThirdAcccount == 0)
        {
            GameSDK.ExitApp();
        }
        else
        {
            UIManage.Self.sm_Android_Events(4);
            Hide();
        }
    }

    public void sm_btnRelogin_click()
    {
        // Relogging is blocked during a game: a tip is shown and the form closes.
        if (MessageLogic.IsInGameing)
        {
            UIManage.Self.GetFrm<UIFrmGirlTips>().Show(2, Constring.strNoLeave, 1);
            Hide();
            return;
        }

        if (GameConfig.ThirdAcccount == 0)
        {
            MessageLogic.ReLogin();
        }
        else
        {
            UIManage.Self.sm_Android_Events(2);
            Hide();
        }
    }

    public void sm_btnClose_click()
    {
        Hide();
    }


}
