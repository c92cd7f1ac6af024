/*
 * Keeps one ad image and its click-through address. Show does nothing until SetAds has received a
 * non-null texture. Clicking the ad opens the built address if there is one, and either click
 * hides the form.
 */
using UnityEngine;

public class UIFrmAds : UIFrmBase {
    [SerializeField]
    UITexture imgAds;

	bool haveload = false;
    string curradsUrl = string.Empty;

    public override void Show()
    {
		if (haveload) {
			base.Show ();
		}
    }

    public void SetAds(Texture2D img, string url)
    {
        if (img != null)
        {
            haveload = true;
            imgAds.mainTexture = img;
            string str = "?";
            // IndexOf returns a position above 0 only when the address already has a query string,
            // so "&" extends it. A "?" at index 0 still gets a fresh "?".
            if (url.IndexOf("?") > 0)
            {
                str = "&";
            }
            int ctime = MessageLogic.Time_Server;
            // Hash over uid, game id, SP and server time, sent as arr4 alongside those same
            // values.
            string p_addata = MessageData.PwdMd5(Desk.Players[0].Uid.ToString() + GameConfig.GameId.ToString() + GameConfig.GameCurrSP.ToString() + ctime.ToString());
            curradsUrl = url + str + "arr0=" + Desk.Players[0].Uid + "&arr1=" + GameConfig.GameId + "&arr2=" + GameConfig.GameCurrSP + "&arr3=" + ctime + "&arr4=" + p_addata + "&arr5=0&arr6=" + (byte)Application.platform;
        }
    }

    public void sm_close_click()
    {
        Hide();
    }

    public void sm_ads_click()
    {
        if (!curradsUrl.Equals(string.Empty))
        {
			UIManage.Self.OpenUrl(curradsUrl);
        }
        Hide();
    }
}
