/*
 * Scrolls queued text messages one at a time across a banner. AddMessage queues a message and
 * calls ShowMessage, which starts a scroll only when none is running. When the tween finishes, it
 * shows the next queued message or hides the banner.
 */
using UnityEngine;
using System.Collections.Generic;

public class uiGameLaba : MonoBehaviour
{
    private static uiGameLaba self = null;
    public static uiGameLaba Self
    {
        get { return uiGameLaba.self; }
    }

    [SerializeField]
    UILabel txtmsg;
    [SerializeField]
    UISprite backimg;
    //0 不满足条件 1 显示 2 等待
    int  state;

    List<string> allmsg = new List<string>();
    void Start()
    {
        if (self == null)
        {
            self = this;
        }
        txtmsg.text = string.Empty;
        backimg.enabled = false;
        state = 0;

        TweenPosition tp = txtmsg.GetComponent<TweenPosition>();
        tp.onFinished.Add(new EventDelegate(onfinish));
    }

    public void ShowMessage()
    {
        if (state == 0)
        {
            state = 1;
            backimg.enabled = true;
        }
        // A call made in state 0 falls through to here in the same call. In state 2 the message
        // just waits in allmsg.
        if (state == 1)
        {
            state = 2;
            string nowstr = allmsg[0];
            allmsg.RemoveAt(0);
            txtmsg.text = nowstr;
            txtmsg.transform.localPosition = new Vector3(240,0,0);
            // The text moves from x 240 to -240 minus its width, a distance of width + 480; a
            // 200-wide label scrolls for 680 * 0.02 = 13.6 s.
            int tlen = txtmsg.width + 480;
            float time = tlen * 0.02f;
            TweenPosition.Begin(txtmsg.gameObject, time, new Vector3(-240-txtmsg.width, 0, 0));
        }
    }

    void onfinish()
    {
        if (state == 2)
        {
            if (allmsg.Count > 0)
            {
                state = 1;
                ShowMessage();
            }
            else
            {
                backimg.enabled = false;
                txtmsg.text = string.Empty;
                state = 0;
            }
        }
    }

    public  void AddMessage(string msg)
    {
        allmsg.Add(msg);
        ShowMessage();
    }
}
