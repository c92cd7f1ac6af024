/*
 * A single start-of-round panel, reached through the static Self. Awake sizes the backdrop and its
 * collider, then deactivates the panel. ShowReady opens it with only seat 0 set up. Show sets up
 * seats 1 and 2 and runs playani, which fades in the backdrop, opens jiabeiFrm, ranks the three
 * players by m_Coin0 and starts the countdown. Hide runs hideani, which fades out, then restores
 * user info and deactivates the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class uiGameBegin : MonoBehaviour
{
    [SerializeField]
    uiUserItem[] userArr;

    [SerializeField]
    uiJiabeiFrm jiabeiFrm;

    [SerializeField]
    UISprite backColor;
    [SerializeField]
    GameObject[] bgArr;

    /// <summary>
    /// 银两排名
    /// </summary>
    [SerializeField]
    UILabel[] pMoneyIndex;

    /// <summary>
    /// Only the first Awake sets this, so later instances never replace it.
    /// </summary>
    static uiGameBegin self = null;
    public static uiGameBegin Self
    {
        get { return uiGameBegin.self; }
    }

    /// <summary>
    /// Keeps the seat index with its coin, so after sorting the code still knows which seat's label
    /// to fill.
    /// </summary>
    public class tmpMoney
    {
        public int index;
        public long coin;

        public tmpMoney(int i, long c)
        {
            index = i;
            coin = c;
        }
    }

    /// <summary>
    /// 金币显示
    /// </summary>
    public void ShowReady()
    {
        // Does nothing if the panel is already active.
        if (!gameObject.activeSelf)
        {
            UIManage.Self.GetFrm<UIFrmTips>().Hide();
            gameObject.SetActive(true);
            byte i = 0;
            for (byte j = 1; j < 3; j++)
            {
                uiUserinfo.Self.HideUser(j,false);
                bgArr[j].SetActive(true);
                userArr[j].Hide(false);
            }
            // Seat 0 is set up and shown here, while seats 1 and 2 are only hidden.
            userArr[i].SetUser(i);
            userArr[i].ShowUser(i);
            // Rank labels stay hidden until playani reveals them.
            foreach (UILabel lab in pMoneyIndex)
            {
                lab.gameObject.SetActive(false);
            }
            return;
        }
    }

    void Awake()
    {
        if (self == null)
        {
            self = this;
        }
        // Ten units past the normal screen size on each axis, and the collider below matches this
        // size.
        backColor.width = UIFrmBase.normalScreenWidth+10;
        backColor.height = UIFrmBase.normalScreenHeight+10;
        BoxCollider bc = backColor.GetComponent<BoxCollider>();
        bc.size = new Vector3(backColor.width, backColor.height, 0);
        // Awake runs once, so the sizing happens once and the panel starts hidden.
        gameObject.SetActive(false);
    }

    ////////////////////////UI直接调用////////////////////////////////////
    /// <summary>
    /// 按下开始游戏,出牌开始
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        for (int i = 1; i < 3; i++)
        {
            userArr[i].SetUser(i);
        }
        StartCoroutine(playani());
    }

    IEnumerator playani()
    {
        backColor.alpha = 0;
        // Fades from 0 to 0.6 over 0.5 s, starting after a 0.5 s delay.
        TweenAlpha tw = TweenAlpha.Begin(backColor.gameObject, 0.5f, 0.6f);
        tw.delay = 0.5f;
        tw.from = 0f;
        tw.to = 0.6f;
        uiBtnFunction.Self.ShowDijin();
        for (int i = 1; i < 3; i++)
        {
            bgArr[i].SetActive(false);
            userArr[i].ShowUser(i);
        }
        yield return new WaitForSeconds(0.5f);
        jiabeiFrm.Show();
        List<tmpMoney> coins = new List<tmpMoney>();
        yield return new WaitForSeconds(0.5f);
        for (byte i = 0; i < 3; i++)
        {
            coins.Add(new tmpMoney(i,Desk.Players[i].m_Coin0));
        }
        // Sorts by coin, highest first; for coins {100, 300, 200}, seat 1 gets rank 1 with
        // strCaifuIndex, and seats 2 and 0 get ranks 2 and 3 with strCaifuIndex1.
        coins.Sort((tmpMoney a, tmpMoney b) => { return b.coin.CompareTo(a.coin); });
        for (byte i = 0; i < 3; i++)
        {
            pMoneyIndex[coins[i].index].gameObject.SetActive(true);
            if (i == 0)
            {
                pMoneyIndex[coins[i].index].text = string.Format(ConstString.Constring.strCaifuIndex, i + 1);
            }
            else
            {
                pMoneyIndex[coins[i].index].text = string.Format(ConstString.Constring.strCaifuIndex1, i + 1);
            }
            // Labels appear one by one, 0.2 s apart.
            yield return new WaitForSeconds(0.2f);
        }

        uiDaojishi.Self.ShowOper(5, 3.0f,true);
    }

    public void Hide()
    {
        // The panel must be active, since Unity cannot start a coroutine on an inactive object.
        StartCoroutine(hideani());
    }
    IEnumerator hideani()
    {
        float time = 0.5f;
        TweenAlpha tw = TweenAlpha.Begin(backColor.gameObject, time, 0f);
        tw.delay = 0f;
        uiBtnFunction.Self.ShowDijinAni();
        for (int i = 0; i < 3; i++)
        {
            userArr[i].Hide(true);
        }
        // The wait matches the fade time, so the panel deactivates only after it has faded.
        yield return new WaitForSeconds(time);
        for (byte i = 0; i < 3; i++)
        {
            uiUserinfo.Self.ShowUserInfo(i);
        }
        gameObject.SetActive(false);
    }

    public void HideJiabei()
    {
        jiabeiFrm.Hide();
        uiDaojishi.Self.Hide();
    }
}
