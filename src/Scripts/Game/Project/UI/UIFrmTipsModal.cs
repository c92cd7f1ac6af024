/*
 * A modal message box with OK and close buttons, each with an optional callback. Show(txt) clears
 * both callbacks, so callbacks from an earlier dialog cannot fire. Init sizes the blocking
 * collider and its sprite to cover the screen. Both buttons hide the box before invoking their
 * callback.
 */
using UnityEngine;

/*
 * 弹窗
 */
public class UIFrmTipsModal : UIFrmBase
{
    UILabel txtMsg;
    BoxCollider box;
    TipsModalYes delYes;
    TipsModalNo delNo;
    private void Awake()
    {
        txtMsg = transform.Find("txtMsg").GetComponent<UILabel>();
        box = transform.Find("box").GetComponent<BoxCollider>();
    }
    public void Show(string txt)
    {
        delYes = null;
        delNo = null;
        this.txtMsg.text = txt;
        base.Show();
    }
    public void Show(string txt,TipsModalYes yes,TipsModalNo no)
    {
        delYes = yes;
        delNo = no;
        this.txtMsg.text = txt;
        base.Show();
    }
    protected override void Init()
    {
        base.Init();
        box.size = new Vector3(normalScreenWidth + 10, normalScreenHeight + 10, 0);
        UISprite sp = box.GetComponent<UISprite>();
        sp.width = (int)box.size.x;
        sp.height = (int)box.size.y;

    }
    public override void Hide()
    {
        base.Hide();
    }
    public void btnOk()
    {
        this.Hide();
        if (delYes != null)
        {
            delYes();
        }
    }
    public void btnClose()
    {
        this.Hide();
        if (delNo != null)
        {
            delNo();
        }
    }
}
