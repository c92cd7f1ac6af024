/*
 * Modal tip showing a message, a girl image and zero, one or two buttons. Show ignores empty
 * messages, lays out the buttons by the btn argument and shows the form. Either button hides the
 * form and reports 0 for OK or 1 for No to OnOperRet once, after which all subscribers are
 * cleared.
 */
using System;
using UnityEngine;

public class UIFrmGirlTips : UIFrmBase
{
    [SerializeField]
    private GameObject girlobj = null;

    [SerializeField]
    private UISprite[] bgArr = null;

    [SerializeField]
    private GameObject btnOK = null;

    [SerializeField]
    private GameObject btnNo = null;

    [SerializeField]
    private UILabel lbMsg = null;

    public event UIFrmOperRet OnOperRet;

    protected override void Init()
    {
        foreach (var item in bgArr)
        {
            // Each background is sized to normalScreenWidth plus 10.
            item.width = normalScreenWidth + 10;
        }
        girlobj.transform.localPosition = new Vector3(-213.25f, -122.3f, 0f);
        base.Init();
    }

    public void Show(int happy, string msg, int btn)
    {
        // Null or blank messages return before anything changes, so no tip appears.
        if (msg == null || msg.Trim().Equals(String.Empty)) { return; }
        if (btn == 0)
        {
            btnOK.SetActive(false);
            btnNo.SetActive(false);
        }
        else if (btn == 1)
        {
            btnOK.SetActive(true);
            btnOK.transform.localPosition = new Vector3(200, -200, 0);
            btnNo.SetActive(false);
        }
        else
        {
            // Any btn value other than 0 or 1 shows both buttons, with OK moved left to make room.
            btnOK.SetActive(true);
            btnOK.transform.localPosition = new Vector3(90, -200, 0);
            btnNo.SetActive(true);
        }
        girlobj.SetActive(true);
        lbMsg.text = msg;
        base.Show();
    }

    public void sm_ok_click()
    {
        Hide();
        if (OnOperRet != null)
        {
            // Clearing the event after the call means each subscription fires for only one answer.
            OnOperRet(0);
            OnOperRet = null;
        }
    }

    public void sm_no_click()
    {
        Hide();
        if (OnOperRet != null)
        {
            OnOperRet(1);
            OnOperRet = null;
        }
    }
}
