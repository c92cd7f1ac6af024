/*
 * A confirmation panel with a description and either one confirm button (type 1) or confirm plus
 * cancel (type 2). Any other type leaves the buttons as they were. The exit click hides the panel,
 * raises OnOperRet with 0 and then removes all subscribers, so each subscription fires at most
 * once. The close click removes the subscribers without raising the event.
 */
using UnityEngine;

public class UIFrmTop : UIFrmBase
{
    public event UIFrmOperRet OnOperRet;
    [SerializeField]
    UILabel lbDesc;
    [SerializeField]
    UIPlayAnimation btnQuery;
    [SerializeField]
    UIPlayAnimation btnQuery2;
    [SerializeField]
    UIPlayAnimation btnCancel;
   

    public void Show(int type, string desc)
    {
        base.Show();
        lbDesc.text = desc;
        if (type == 1)
        {
            btnQuery2.gameObject.SetActive(false);
            btnCancel.gameObject.SetActive(false);
            btnQuery.gameObject.SetActive(true);
        }
        else if (type == 2)
        {
            btnQuery2.gameObject.SetActive(true);
            btnCancel.gameObject.SetActive(true);
            btnQuery.gameObject.SetActive(false);
        }
       
    }
    public void sm_btnExit_click()
    {
        this.Hide();
        if (OnOperRet != null)
        {
            OnOperRet(0);
            OnOperRet = null;
        }
    }
    public void sm_btnClose_click()
    {
        this.Hide();
        OnOperRet = null;
    }
}
