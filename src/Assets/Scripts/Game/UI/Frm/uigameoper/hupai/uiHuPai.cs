/*
 * Drives the round-result panel. Show fills up to five name/value label pairs, a type line and the
 * desk dijin value from a GameHuRet and the current desk data. It then starts numberAni to roll
 * the score into txtDefen. numberAni pads both numbers to the same digit count and animates one
 * digit at a time from the rightmost. Each digit cycles before settling on its target, and the
 * animation ends on the plain end value. Awake hides the panel, so it stays invisible until Show
 * is called.
 */
using UnityEngine;  
using System.Collections;

/**
 * 胡牌的界面
 * */
public class uiHuPai : MonoBehaviour
{
    [SerializeField]
    UILabel txtDijin;
    [SerializeField]
    UILabel txtHuType;
    [SerializeField]
    UILabel txtDefen;
    /// <summary>
    /// Show fills these by fixed index: 0 and 3 take the first two huname/hufanshu entries, 1 the
    /// daigen multiplier, 2 the huway line, and 4 the JiaBeiVal multiplier. Each array therefore
    /// needs at least five labels.
    /// </summary>
    [SerializeField]
    UILabel[] txtHuname = new UILabel[5];
    [SerializeField]
    UILabel[] txtHufan = new UILabel[5];
    GameObject objself;
    void Awake()
    {
        // objself must be cached before Hide runs, because Hide deactivates through it.
        objself = gameObject;
        Hide();
    }

    /// <summary>
    /// 隐藏界面
    /// </summary>
    public void Hide()
    {
        objself.SetActive(false);
    }

    /// <summary>
    /// 显示胡牌界面
    /// </summary>
    /// <param name="ret"></param>
    public void Show(GameHuRet ret)
    {
        objself.SetActive(true);

        txtDijin.text = GameRun.Self.currDeskData.DeskDijin.ToString();

        // Every slot is disabled first, so labels filled by an earlier Show do not linger when
        // this result has fewer entries.
        foreach (UILabel ul in txtHuname)
        {
            ul.enabled = false;
        }
        foreach (UILabel ul in txtHufan)
        {
            ul.enabled = false;
        }
        // Only the first two entries are displayed and any further ones are ignored. Names and
        // values are paired by index, so hufanshu must have at least as many entries as huname.
        int huc = ret.huname.Count;
        if (huc > 0)
        {
            txtHuname[0].text = ret.huname[0];
            txtHufan[0].text = ret.hufanshu[0];
            txtHuname[0].enabled = true;
            txtHufan[0].enabled = true;
        }
        if (huc > 1)
        {
            txtHuname[3].text = ret.huname[1];
            txtHufan[3].text = ret.hufanshu[1];
            txtHuname[3].enabled = true;
            txtHufan[3].enabled = true;
        }
        if (ret.daigen > 0)
        {
            // power ends as 2 to the daigen. For example, daigen 3 starts at 2, and the loop runs
            // for i = 1 and 2, giving 8 and the label "x8".
            float power = 2;
            for (int i = 1; i < ret.daigen; i++)
                power *= 2;

            txtHufan[1].text = "x" + power;
            txtHufan[1].enabled = true;

            txtHuname[1].enabled = true;
        }

        // Holds three strings: the headline for txtHuType, then the name and the value for slot 2.
        // The huway values 2 and 3 also append losecount to the headline.
        string[] huname = new string[3];
        if (ret.huway == 2)
        {
            huname[0] = GameString.cnString.Sf_zimo + "(" + ret.losecount.ToString() + GameString.cnString.Hu_Jia + ")";
            huname[1] = GameString.cnString.Sf_zimo;
            huname[2] = "+1";
        }
        else if (ret.huway == 1)
        {
            huname[0] = GameString.cnString.sf_dianpao;
            huname[1] = string.Empty;
            huname[2] = string.Empty;
        }
        else if (ret.huway == 3)
        {
            huname[0] = GameString.cnString.Hu_GangKai + "(" + ret.losecount.ToString() + GameString.cnString.Hu_Jia + ")";
            huname[1] = GameString.cnString.Hu_GangKai;
            huname[2] = "x2";
        }
        else if (ret.huway == 4)
        {
            huname[0] = GameString.cnString.Hu_GangPao;
            huname[1] = GameString.cnString.Hu_GangPao;
            huname[2] = "x2";
        }
        else if (ret.huway == 5)
        {
            huname[0] = GameString.cnString.Hu_QiangGang;
            huname[1] = GameString.cnString.Hu_QiangGang;
            huname[2] = "x2";
        }

        txtHuType.text = huname[0];
        txtHuname[2].text = huname[1];
        txtHufan[2].text = huname[2];
        // Slot 2 is enabled whatever huway is, unlike slots 0, 1 and 3, which depend on the data.
        txtHuname[2].enabled = true;
        txtHufan[2].enabled = true;

        // Only the first JiaBeiVal entry is shown here.
        txtHufan[4].text = "x" + GameRun.Self.currDeskData.JiaBeiVal[0];
        txtHufan[4].enabled = true;
        txtHuname[4].enabled = true;

        // The sign is split off here so numberAni always gets a non-negative end value. A zero
        // score takes the else branch, where start and end are equal.
        if (ret.defen > 0)
        {
            StartCoroutine(numberAni(txtDefen, 0, ret.defen, "+", 2.2f));
        }
        else
        {
            StartCoroutine(numberAni(txtDefen, 0, -ret.defen, "-", 2.2f));
        }
    }

    /// <summary>
    /// Rolls lable from num1 to num2 digit by digit, prefixing flg to each intermediate value. Each
    /// character is parsed as a digit, so both numbers must be non-negative. time is the total
    /// duration, which is split evenly over the digits.
    /// </summary>
    IEnumerator numberAni(UILabel lable, long num1, long num2, string flg, float time)
    {
        long endNum = num2;
        string lable_bstr = flg;
        float maxNumTime = 0.4f;
        bool bPlayer = false;
        string str1 = num1.ToString();
        string str2 = num2.ToString();
        int len1 = str1.Length;
        int len2 = str2.Length;
        string tmpstr = string.Empty;
        int length;
        // Left-pads the shorter string with zeros. For num1 0 and num2 120, str1 becomes "000",
        // str2 stays "120" and length is 3.
        if (len1 > len2)
        {
            length = len1;
            for (int i = 0; i < length - len2; i++)
            {
                tmpstr += "0";
            }
            str2 = tmpstr + str2;
        }
        else
        {
            length = len2;
            for (int i = 0; i < length - len1; i++)
            {
                tmpstr += "0";
            }
            str1 = tmpstr + str1;
        }
        // This turns the total time into time per digit. For example, 2.2 s over 3 digits gives
        // about 0.733 s per digit.
        if (length > 0)
            time /= (float)length;
        else
            time = 0.3f;
        int[] bEachNum = new int[length];
        int[] eEachNum = new int[length];
        for (int i = 0; i < length; i++)
        {
            bEachNum[i] = int.Parse(str1[i].ToString());
        }
        for (int i = 0; i < length; i++)
        {
            eEachNum[i] = int.Parse(str2[i].ToString());
        }

        // Animation starts at the rightmost digit and moves left.
        int currlen = length - 1;
        if (num1 != num2)
        {
            bPlayer = true;
        }
        else
        {
            lable.text = endNum.ToString();     //起止相同(得分0): 不滚动, 直接显示
        }
        
        float passTime = 0;
        float smoothval = 0;
        float midTime = Time.time;
        // When num1 equals num2 this loop only waits out time, because bPlayer is false and the
        // label already holds the end value.
        while (passTime < time)
        {
            passTime = Time.time - midTime;
            if (bPlayer)
            {
                string disp = string.Empty;
                smoothval = passTime / time;
                if (passTime < time)
                {
                    // Lerps from the digit's start value to its target plus 20, so it sweeps
                    // through about two full 0–9 cycles within the period. The % 10 then gives the
                    // shown digit, and a 0 is shown as 1 while rolling. The real digit is restored
                    // after building disp, so only the display changes.
                    int max = (int)(Mathf.Lerp(bEachNum[currlen], eEachNum[currlen] + 20, smoothval));
                    max = max % 10;
                    if (max == 0)
                        max = 1;
                    
                    int midletemp = bEachNum[currlen];
                    bEachNum[currlen] = max;
                    for (int i = 0; i < bEachNum.Length; i++)
                    {
                        disp += bEachNum[i];
                    }
                    bEachNum[currlen] = midletemp;
                }
                else
                {
                    // The period for this digit is over, so it settles on its target and the next
                    // digit to the left becomes active with a fresh timer.
                    bEachNum[currlen] = eEachNum[currlen];
                    currlen--;
                    if (currlen <= -1)
                    {
                        // After the leftmost digit settles, the exact end value is shown. passTime
                        // is not reset on this path, so the while loop exits.
                        disp = endNum.ToString();
                        bPlayer = false;
                    }
                    else
                    {
                        passTime = 0;
                        midTime = Time.time;
                        for (int i = 0; i < bEachNum.Length; i++)
                        {
                            disp += bEachNum[i];
                        }
                    }
                    // The leftmost digit gets the fixed 0.4 s period instead of the per-digit
                    // share.
                    if (currlen == 0)
                        time = maxNumTime;
                }

                // Parsing to long drops the leading padding zeros, so "005" shows as 5.
                long displong = long.Parse(disp);
                lable.text = lable_bstr + displong.ToString();
            }
            // In a Unity coroutine, yielding a plain value waits one frame.
            yield return 2;
        }
        yield return 2;
    }
}
