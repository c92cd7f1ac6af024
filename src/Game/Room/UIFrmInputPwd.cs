/*
 * Shows a dialog with a title, a description and an input prefilled with a value, and reports the
 * outcome through the callback given to Show: OK passes the trimmed text with code 1, close passes
 * an empty string with code 0 and hides the dialog.
 */
using static ConstString;
using System;
using UnityEngine;

public class UIFrmInputPwd : UIFrmBase
{
    [SerializeField]
    private UILabel lbTitle = null;

    [SerializeField]
    private UILabel lbDes = null;

    [SerializeField]
    private UIInput txtVal = null;

    private CheckVal checkval;

    private CheckRet checkRet;

    private InputNumClose closeCallBack;


    public void Show(string title, string val, string des, CheckVal checkIn, CheckRet checkret, InputNumClose callback)
    {
        base.Show();
        lbTitle.text = title;
        txtVal.value= val.ToString();
        lbDes.text = des;
        checkval = checkIn;
        checkRet = checkret;
        closeCallBack = callback;
    }

    public void sm_ok_click()
    {
        // Unlike close, OK does not call Hide here.
        if (closeCallBack != null) closeCallBack(txtVal.value.Trim(), 1);
    }

    protected override void hideDone()
    {
        checkval = null;
        checkval = null;
        closeCallBack = null;
        // Clearing the input on hide means the next Show starts from the value it is passed.
        txtVal.value = string.Empty;
        base.hideDone();
    }

    public void sm_close_click()
    {
        if (closeCallBack != null) closeCallBack(string.Empty, 0);
        Hide();
    }
}
