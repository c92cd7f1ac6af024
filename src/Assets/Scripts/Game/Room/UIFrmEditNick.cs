/*
 * Edits the player's nickname and can fill it with random names from a web service. Random names
 * arrive in a batch and are queued in nicks; each random click takes the head of the queue. Only
 * when the queue is empty does a click request a new batch through the GetRandomNick coroutine. OK
 * sends the trimmed, non-empty name with ChangeUserInfo code 2.
 */
using static ConstString;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIFrmEditNick : UIFrmBase
{
    [SerializeField]
    private UIInput txtNick = null;

    [SerializeField]
    private GameObject btnRdmNick = null;

    private bool isRandom;

    private List<string> nicks = new List<string>();

    public void sm_Rdm_click()
    {
        if (nicks.Count > 0)
        {
            txtNick.value = nicks[0];
            txtNick.label.text = nicks[0];
            // Removing the shown name means each click shows a new one until the batch runs out.
            nicks.Remove(nicks[0]);
        }
        else
        {
            StartCoroutine(GetRandomNick());
        }
    }

    public override void Show()
    {
        txtNick.value = string.Empty;
        base.Show();
    }

    public void sm_OK_click()
    {
        string snick = txtNick.value.Trim();
        if (!snick.Equals(string.Empty))
        {
            UIManage.Self.ChangeUserInfo(2, snick);
            Hide();
        }
    }

    public void sm_close_click()
    {
        Hide();
    }

    private IEnumerator GetRandomNick()
    {
        isRandom = true;
        int currtime = MessageLogic.Time_Server;
        // The signature input joins the same values sent as arr0 to arr5, in that order.
        // MessageData.PwdMd5 hashes it before it is sent as arr6, while arr7 is not part of it.
        string skey = "1" +
            Desk.Players[0].Uid.ToString() +
            Desk.Players[0].sp +
            Desk.Players[0].pwdMd5 +
            ((int)Application.platform).ToString() +
            currtime;
        skey = MessageData.PwdMd5(skey);
        UIManage.Self.GetFrm<UIFrmTips>().Show(Constring.strWait);
        WWWForm form = new WWWForm();
        form.AddField("arr0", 1);
        form.AddField("arr1", Desk.Players[0].Uid);
        form.AddField("arr2", Desk.Players[0].sp);
        form.AddField("arr3", Desk.Players[0].pwdMd5);
        form.AddField("arr4", (int)Application.platform);
        form.AddField("arr5", currtime);
        form.AddField("arr6", skey);
        form.AddField("arr7", Desk.Players[0].Usex);

        WWW www = new WWW(GameConfig.URL_Randomnick, form);
        yield return www;
        // The wait tip is hidden whether or not the request failed; errors are only logged.
        UIManage.Self.GetFrm<UIFrmTips>().Hide();
        if (www.error == null)
        {
            if (!www.text.Equals(string.Empty))
            {
                //{"ret":["筷子姐好","玉头不中用"],"totalnum":1000}
                getnicks(www.text);
            }
        }
        else
        {
            Debug.Log(www.error);
        }
    }

    //{"ret":["筷子姐好","玉头不中用"],"totalnum":1000}
    private void getnicks(string json)
    {
        nickitems item = null;
        try
        {
            // JSON that fails to parse is ignored and leaves the queue as it was.
            item = JsonMapper.ToObject<nickitems>(json);
        }
        catch (Exception)
        {

            return;
        }
        // All names are appended, then the first is shown at once and removed. An empty ret array
        // changes nothing on screen.
        for (int i = 0; i < item.ret.Length; ++i)
        {
            nicks.Add(item.ret[i]);
        }
        if (nicks.Count == 0)
        {
            return;
        }
        txtNick.value = nicks[0];
        txtNick.label.text = nicks[0];
        nicks.Remove(nicks[0]);
    }

    private class nickitems
    {
        public string[] ret;
    }
}
