/*
 * Shows a tip with a spinning icon and growing dots, which can hide itself after a number of
 * seconds and can show a live countdown. Show sets the text and starts the animation. Update
 * advances the animation every dtime seconds, laterHide counts down once per second and then
 * hides, and Hide clears the countdown state.
 */
using System.Collections;
using UnityEngine;

public class UIFrmTips : UIFrmBase
{
    byte dotVal = 1;
    int rotateVal = 360;
    string txtVal = string.Empty;
    float dtime = 0.1f;
    bool bShow = false;
    float psTime = 0;
    [SerializeField]
    Transform transIco;
    [SerializeField]
    UILabel txtMsg;
    [SerializeField]
    BoxCollider box;
    [SerializeField]
    Transform rootPos;
    bool isdaojishi = false;
    string strDaojishi = string.Empty;
    public void Show(string txt,float time,bool isdown)
    {
        if (isdown)
        {
            rootPos.localPosition = new Vector3(0, -50, 0);
        }
        else
        {
            rootPos.localPosition = Vector3.zero;
        }
        txtVal = txt;
        txtMsg.text = txtVal;
        isdaojishi = false;
        dotVal = 1;
        rotateVal = 360;
        psTime = 0;
        this.Show();
        bShow = true;
        // Stops any earlier timer, so a new Show restarts the countdown instead of being hidden
        // early. The coroutine is started by name so that this call can find it.
        StopCoroutine("laterHide");
        // A time of 0 or less keeps the tip until Hide is called. The one-argument overload passes
        // -1.
        if (time > 0)
        {
            StartCoroutine("laterHide", time);
        }
    }
    public void Show(string txt, float time)
    {
        Show(txt, time, false);
    }
    public void Show(string txt)
    {
        Show(txt, -1, false);
    }
    public void Show(string txt, float time, bool isdown, bool isDaojishi)
    {
        Show(txt, time, isdown);
        // Set after the inner Show, because the inner Show clears isdaojishi.
        this.isdaojishi = isDaojishi;
        this.strDaojishi = txt;
    }
    IEnumerator laterHide(float time)
    {
        while (time > 0)
        {
            if (isdaojishi)
            {
                // For example, with time 3 the text gets the suffix 3, then 2, then 1. It is
                // wrapped in an NGUI colour tag, [ffff00]...[-].
                this.txtVal = this.strDaojishi + "  [ffff00]" + time.ToString() + "[-]";
            }
            yield return new WaitForSeconds(1.0f);
            time--;
        }
        Hide();
    }
    protected override void Init()
    {
        base.Init();
        // The collider covers the screen plus a margin of 10, so it catches clicks meant for the
        // UI behind it.
        box.size = new Vector3(normalScreenWidth + 10, normalScreenHeight + 10, 0);
    }
    void Update()
    {
        if (bShow)
        {
            psTime += Time.deltaTime;
            if (psTime > dtime)
            {
                psTime = 0;
                transIco.localRotation = Quaternion.Euler(0, 0, rotateVal);
                txtMsg.text = txtVal + new string('.', dotVal);
                dotVal++;
                // The icon turns 30 degrees per step: 360, 330, ... 30, then 0 resets to 360, so
                // one full turn takes twelve steps. The dots cycle from 1 to 6.
                rotateVal-=30;
                if (dotVal > 6)
                {
                    dotVal = 1;
                }
                if (rotateVal == 0)
                {
                    rotateVal = 360;
                }
            }
        }
    }
    public override void Hide()
    {
        base.Hide();
        this.isdaojishi = false;
        this.strDaojishi = string.Empty;
        bShow = false;
    }
}
