/*
 * Handles the registration form. It checks that the name and password are filled in and that both
 * password fields match, then hands the pair to MessageLogic.instance.Reg. The EndAutoReg event
 * either hides the form or shows the returned text and clears both password fields.
 */
using UnityEngine;

public class UIFrmLoginReg : UIFrmBase 
{
    [SerializeField]
    private UIInput txtUser;
    [SerializeField]
    private UIInput txtPwd;
    [SerializeField]
    private UIInput txtPwd2;
	#region 基本流程
	void Awake()
	{
		MessageLogic.event_EndAutoReg += MessageLogic_event_EndAutoReg;
	}
	void OnDestroy()
	{
		MessageLogic.event_EndAutoReg -= MessageLogic_event_EndAutoReg;
	}
    protected override void Init()
    {
        base.Init();
        tranSelf.localPosition=new Vector3(168.5f,(-14.5f),0);
		tranSelf.localScale=new Vector3(0.8f,0.8f,0.8f);
    }
	#endregion

    public void sm_back_click()
    {
        Hide();
        UIManage.Self.GetFrm<UIFrmLoginAccount>().Show();
    }

    public void sm_reg_click()
    {
        // Registration goes ahead only when there is no connection. In that case the socket is
        // closed and the login state is set to 0 before the inputs are checked.
        if (MessageManage.IsConnected)
        {
            return;
        }
        MessageLogic.CloseSocket();
        MessageLogic.m_LoginState = 0;
        if (txtPwd.value == string.Empty || txtUser.value ==string.Empty)
        {
            UIManage.Self.GetFrm<UIFrmTips>().Show("用户名或密码不能为空",1.5f);
            return;
        }
        if (txtPwd.value != txtPwd2.value)
        {
           UIManage.Self.GetFrm<UIFrmTips>().Show("无效的密码",1.5f);
            return;
        }
        //记录账号信息
        MessageLogic.instance.Reg(txtUser.value,txtPwd.value);

    }

    void MessageLogic_event_EndAutoReg(int type, object arg)
    {
        // Type 0 hides the form. Any other type treats arg as a string to show as a tip.
        if (type == 0)
        {
            Hide();
        }
        else
        {
            UIManage.Self.GetFrm<UIFrmTips>().Show((string)arg,1.5f);
            txtPwd.value = txtPwd2.value = string.Empty;
        }
    }
}
