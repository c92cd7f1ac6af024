/*
 * Shows the login choices allowed by GameConfig and hides itself when MessageLogic reports a login
 * result of 1 or 2. Init hides every button, and Show calls ShowBtn(true) to reveal the ones the
 * config allows.
 */
using UnityEngine;

public class UIFrmLoginSel : UIFrmBase 
{
	[SerializeField]
	private BoxCollider btnWx;
	[SerializeField]
	private BoxCollider btnQq;
	[SerializeField]
	private BoxCollider btnAccount;
	#region 基本流程
	void Awake()
	{
		MessageLogic.event_Login += MessageLogic_event_Login;
	}
	void OnDestroy()
	{
		MessageLogic.event_Login -= MessageLogic_event_Login;
	}
    protected override void Init()
    {
        base.Init();
        ShowBtn(false);
    }
	public override void Show()
	{
		base.Show();
		ShowBtn(true);
	}
	#endregion
	#region 按钮事件
	public void btnWx_click()
	{
		Plugins.LoginWx();
	}
	public void btnQq_click()
	{
		Plugins.LoginQq();
	}
	public void btnAccount_click()
	{
		// In third-party account mode with a non-zero ThirdSpLogin, the plugin login runs.
		// Otherwise LoginSp is cleared and the in-game account form replaces this one.
		if (GameConfig.ThirdAcccount>0 && GameConfig.ThirdSpLogin != 0)
		{			
			Plugins.ThirdLogin();
		}
		else 
		{
			Plugins.LoginSp=0;
			UIManage.Self.GetFrm<UIFrmLoginSel>().Hide();
			UIManage.Self.GetFrm<UIFrmLoginAccount>().Show();
			UIManage.Self.GetFrm<UIFrmBG>().LogoSlide();
		}
	}
	
	/// <summary>
	/// Hides all three buttons first. Third-party mode with ThirdSpLogin equal to LOGIN_SP_TMGP
	/// shows btnWx and btnQq. System mode with LoginSelEnable above 0 shows btnAccount and btnWx.
	/// Every other case shows only btnAccount, moved to x = 0.
	/// </summary>
	public void ShowBtn(bool isShow){
		btnWx.gameObject.SetActive(false);
		btnQq.gameObject.SetActive(false);
		btnAccount.gameObject.SetActive (false);
		bool b = false;//默认肯定会有一个登录方式, 在config中没设置, 就显示账号登录
		if (isShow) {
			if(GameConfig.ThirdAcccount>0){ //第三方方账号登录
				if(GameConfig.ThirdSpLogin==Plugins.LOGIN_SP_TMGP){
					btnWx.gameObject.SetActive(true);
					btnQq.gameObject.SetActive(true);
				}else{
					b = true;
				}
			}else{ //系统账号登录
				if(GameConfig.LoginSelEnable>0){
					btnAccount.gameObject.SetActive(true);
					btnWx.gameObject.SetActive(true);
				}else{
					b = true;
				}
			}
			if(b){ //上面都不成立就只显示系统账号登录
				btnAccount.gameObject.SetActive(true);
				Vector3 pos = btnAccount.transform.localPosition;
				pos.x = 0;
				btnAccount.transform.localPosition = pos;
			}
		}
	}


	#endregion
	#region 消息
	/// <summary>
	/// Results 1 and 2 hide the form; any other code leaves it open.
	/// </summary>
	void MessageLogic_event_Login(int ret,Player p,string desc)
	{
		switch (ret) {
		case 1:
		case 2:
			this.Hide ();
			break;
		default:
			break;
		}
	}
	#endregion
}
