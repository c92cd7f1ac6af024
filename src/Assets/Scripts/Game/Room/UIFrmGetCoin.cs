/*
 * Shows a reward message and a falling-coin animation. Both Show overloads put the message into
 * the template read from the label in Awake, stop any running rain, and start CoinRain. CoinRain
 * places up to 100 coin sprites in waves through createCoin. Sprites are cloned from baseImg on
 * first use and kept in coinArr for reuse. clear hides them and stops coroutines, and it runs
 * again when the form finishes hiding.
 */
using static ConstString;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIFrmGetCoin : UIFrmBase
{
    [SerializeField]
    private UILabel msg = null;

    [SerializeField]
    private UISprite baseImg = null;

    [SerializeField]
    private Transform transRoot = null;

    private List<UISprite> coinArr = new List<UISprite>();

    bool brainAni;

    private string msgInit = string.Empty;

    private void Awake()
    {
        msgInit = msg.text;
    }

    public void Show(long coinNum)
    {
        base.Show();


        // coinNum is formatted with group separators (N0) inside strGetCoin, then placed into the
        // label template.
        string str = string.Format(Constring.strGetCoin, string.Format("{0:N0}", coinNum));
        msg.text = string.Format(msgInit, str);

        clear();
        StartCoroutine(CoinRain());
        System.GC.Collect();
    }

    public void Show(string PrizeStr)
    {
        base.Show();
        msg.text = string.Format(msgInit, PrizeStr);
        clear();
        StartCoroutine(CoinRain());
        System.GC.Collect();
    }

    public void sm_close_click()
    {
        Hide();
    }

    protected override void hideDone()
    {
        clear();
        base.hideDone();
    }

    private void clear()
    {
        StopAllCoroutines();
        foreach (UISprite item in coinArr)
        {
            item.gameObject.SetActive(false);
        }
        brainAni = false;
    }

    private IEnumerator CoinRain()
    {
        // brainAni stops a second rain from starting; clear resets it so Show can restart the
        // rain.
        if (!brainAni)
        {
            float wrange = 110;
            float hval = -80;
            int depth = 10;
            int count = 15;
            brainAni = true;
            int Num = 0;
            SoundHelper.Self.PlaySound("getcoin");
            while (brainAni)
            {
                // Each wave places count coins and yields a frame every 5 coins. After a wave, the
                // landing height rises by 10, the spread narrows by 10, and the next wave has one
                // coin fewer. Waves run 15, 14, 13 and so on, which gives 75 coins after six
                // waves. The 100th coin is the first of the tenth wave, and the next attempt stops
                // the rain.
                for (int i = 0; i < count; ++i)
                {
                    if (Num < 100)
                    {
                        createCoin(Num++, depth, wrange, hval, 0.35f);
                        depth++;
                        if (Num % 5 == 0)
                        {
                            yield return 0;
                        }
                    }
                    else
                    {
                        brainAni = false;
                        yield break;
                    }
                }

                hval += 10;
                wrange -= 10;
                count--;

                yield return 1;
            }
        }
    }

    private void createCoin(int index, int depth, float wrange, float hrange, float tm)
    {
        float movex = 0;
        UISprite sp = null;
        // Indexes past the pool create a new clone. Since index stays below 100, the pool never
        // holds more than 100 sprites.
        if (index < coinArr.Count)
        {
            sp = coinArr[index];
        }
        else
        {
            sp = Instantiate(baseImg);
            coinArr.Add(sp);
        }
        sp.gameObject.SetActive(true);
        Transform transSp = sp.transform;
        sp.depth = depth;
        transSp.parent = transRoot;
        transSp.localScale = new Vector3(1, 1, 1);
        // The random integer angle is 0 to 59 degrees.
        transSp.localRotation = Quaternion.Euler(0, 0, (float)UnityEngine.Random.Range(0, 60));
        // Each coin tweens over tm seconds from y 220 at a random x within ±wrange down to hrange
        // plus an integer offset from -4 to 3. ResetToBeginning restarts reused tweens from their
        // start.
        TweenPosition tp = TweenPosition.Begin(sp.gameObject, tm, Vector3.zero);
        movex = UnityEngine.Random.Range(-wrange, wrange);
        tp.from = new Vector3(movex, 220, 0);
        tp.to = new Vector3(movex, hrange + UnityEngine.Random.Range(-4, 4), 0);
        tp.ResetToBeginning();
        tp.PlayForward();
    }
}
