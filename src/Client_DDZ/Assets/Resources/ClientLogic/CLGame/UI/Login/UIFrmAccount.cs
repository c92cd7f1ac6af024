/*
 * Drives the saved-account login form: it fills the name and password inputs from the account
 * list, opens and closes a dropdown of up to four saved accounts, and starts a server login. It
 * also hides itself when the login event reports result 1 or 2. isShowArr starts as true, so the
 * first Show call goes through ShowArr's closing path and leaves the dropdown shut with the flag
 * false. After that, a true flag means the list is open.
 */
using UnityEngine;

public class UIFrmLoginAccount : UIFrmBase 
{
	[SerializeField]
	private UIInput txtName;
	[SerializeField]
	private UIInput txtPwd;
	[SerializeField]
	private GameObject[] itemArr;
	[SerializeField]
	private UISprite uiArrBack;
	[SerializeField]
	private UITexture[] uiHeadImg;
	[SerializeField]
	private UILabel[] uiNickArr;
	[SerializeField]
	private UILabel[] uiUnameArr;

	bool isShowArr=true;
    string lastUID = string.Empty;

#region 基本流程
	/// <summary>
	/// The login handler is added in Awake and removed in OnDestroy, so it stays attached while the
	/// form is hidden.
	/// </summary>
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
        tranSelf.localPosition=new Vector3(168.5f,(-14.5f),0);
		tranSelf.localScale=new Vector3(0.8f,0.8f,0.8f);
    }

#endregion

#region 按钮事件
	/// <summary>
	/// Opening only happens when there is at least one saved account. With none, the flag stays
	/// false and nothing changes. Opening lists at most four entries and sizes the backdrop to 10 +
	/// 60 per entry; for example, 3 accounts give a height of 190.
	/// </summary>
	public void ShowArr()
	{
		if(!isShowArr)
		{
			
			int userNum=MessageLogic.AccountList.AccountList.Count;
			if(userNum>4)
			{
				userNum=4;
			}
			if(userNum>0)
			{
				for (int i=0;i<userNum;i++)
				{
					itemArr[i].SetActive(true);
					uiHeadImg[i].mainTexture=ResHelper.Self.GetHeadImg(MessageLogic.AccountList.AccountList[i].head);
					uiNickArr[i].text=MessageLogic.AccountList.AccountList[i].nick;
					uiUnameArr[i].text=MessageLogic.AccountList.AccountList[i].userid;
				}
				uiArrBack.gameObject.SetActive(true);
				uiArrBack.height=10+60*userNum;
				isShowArr=!isShowArr;
                // The input colliders are switched off while the list is open and back on when it
                // closes, so clicks on the list do not land on the inputs underneath.
                txtName.GetComponent<Collider>().enabled = false;
                txtPwd.GetComponent<Collider>().enabled = false;
                
			}
			return;
		}
		for (int i=0;i<4;i++)
		{
			itemArr[i].SetActive(false);
		}
		uiArrBack.gameObject.SetActive(false);
		isShowArr=!isShowArr;
        txtName.GetComponent<Collider>().enabled = true;
        txtPwd.GetComponent<Collider>().enabled = true;
	}
	public void sm_reg_click()
	{
        Hide();
        if (GameConfig.LoginSelEnable > 0)
        {
            UIManage.Self.GetFrm<UIFrmLoginReg>().Show();
        }
        else 
        {
            UIManage.Self.GetFrm<UIFrmLoginRegPrivacyPolicy>().Show();
        }

	}
	public void sm_back_click()
	{
		Hide();
		UIManage.Self.GetFrm<UIFrmLoginSel>().Show();
        UIManage.Self.GetFrm<UIFrmBG>().LogoReset();
	}
	public void sm_OK_click()
	{
        // A login is sent only when the typed name differs from the first saved account captured
        // in Show(), or when there is no connection. Before sending, the socket is closed and the
        // login state is set back to 0.
        if (!lastUID.Equals(txtName.value) || !MessageManage.IsConnected) 
        {
            MessageLogic.CloseSocket();
            MessageLogic.m_LoginState = 0;
            MessageLogic.Login_server(txtName.value, txtPwd.value);
        }
        
	}
	public void sm_More_click()
	{
		ShowArr();
	}
	public void sm_Item0_click()
	{
		Show(0);
	}
	public void sm_Item1_click()
	{
		Show(1);
	}
	public void sm_Item2_click()
	{
		Show(2);
	}
	public void sm_Item3_click()
	{
		Show(3);	
	}
	/// <summary>
	/// An idx of -1 leaves the inputs as they are. Any other value must be a valid index into the
	/// account list. Calling ShowArr here closes an open dropdown.
	/// </summary>
	public void Show(int idx)
	{
		if(idx>-1)
		{
			txtName.value=MessageLogic.AccountList.AccountList[idx].userid;
			txtPwd.value=MessageLogic.AccountList.AccountList[idx].pwd;
		}
		if (isShowArr)
		{
			ShowArr();
		}
       
        base.Show();
	}
    /// <summary>
    /// The first saved account becomes lastUID and fills the inputs. With no accounts, the inputs
    /// are left as they are.
    /// </summary>
    public override void Show()
    {
        if (MessageLogic.AccountList.AccountList.Count > 0)
        {
            lastUID = MessageLogic.AccountList.AccountList[0].userid;
        }
        else
        {
            lastUID = string.Empty;
        }
        if (MessageLogic.AccountList.AccountList.Count > 0)
        {
			Show(0);
        }
        else
        {
			Show(-1);
        }
    }
#endregion

    #region 消息

    void MessageLogic_event_Login(int ret, Player p, string desc) {
        switch (ret) {
            case 1:
            case 2:
                Hide();
                break;
            default:
                break;
        }
    }
    #endregion

            }
