/*
 * Renders one player's row on the scoring screen: nickname, up to four detail lines, a total with
 * rolling digits, and two icons. Awake caches the txt00 and txt01 labels of each objItem child
 * into itemArr. Init resets the row and picks total colours by the sign of defen. ShowItem fills
 * one detail line, and ShowDefen starts the numberAni coroutine from 0 to the score's magnitude.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class uiSfItem : MonoBehaviour {

    [SerializeField]
    UILabel lbNick;
    [SerializeField]
    GameObject[] objItem;
    [SerializeField]
    UILabel txtDefen;
    [SerializeField]
    UISprite imgDafei;
    [SerializeField]
    UILabel lbJiabei;
    [SerializeField]
    UISprite baopai;      //包牌

    #region　算分及加倍
    /// <summary>
    /// Row index matches the objItem index, so objItem can hold at most four entries.
    /// </summary>
    UILabel[,] itemArr = new UILabel[4, 2];
    #endregion

    void Awake() {
        Transform item = null;
        for (int i = 0;i < objItem.Length;i++) {
            item = objItem[i].transform;
            itemArr[i,0] = item.Find("txt00").GetComponent<UILabel>();
            itemArr[i,1] = item.Find("txt01").GetComponent<UILabel>();
        }

    }

    public void Init(SuanfenRet ret, int index) {
        lbNick.text = ret.userNames[index];

        foreach (GameObject go in objItem) {
            go.SetActive(false);
        }

        txtDefen.text = string.Empty;
        imgDafei.enabled = false;
        baopai.enabled = false;
        lbJiabei.gameObject.SetActive(false);
        Color smallColor, bigColor,fense;
        // A negative score gets grey and blue tones; zero or positive gets gold and red.
        if (ret.defen[index] < 0) {
            smallColor = new Color32(229, 229, 229, 255);
            bigColor = new Color32(255, 255, 255, 255);
            fense = new Color32(117, 145, 168, 255);
        } else {
            smallColor = new Color32(255, 227, 135, 255);
            bigColor = new Color32(255, 255, 255, 255);
            fense = new Color32(255, 58, 0, 255);
        }
        txtDefen.color = bigColor;
        txtDefen.gradientTop = smallColor;
        txtDefen.gradientBottom = fense;
    }

    public void ShowItem(string txt, long fen, int line) {
        objItem[line].SetActive(true);
        Color color;
        if (fen < 0) {
            color = new Color32(225, 225, 225, 255);
        } else {
            color = new Color32(255, 216, 0, 255);
        }
        itemArr[line, 0].text = txt;
        if (line == 0) {
            itemArr[line, 1].text = "×"+fen.ToString();
        }else {
            if (fen > 0) {
                itemArr[line, 1].text = "+" + fen.ToString();
            } else {
                itemArr[line, 1].text = fen.ToString();
            }    
        }
        itemArr[line, 1].color = color;
    }

    public void ShowJiabei(int val, int line) {
    }

    public void ShowDafei() {
        imgDafei.enabled = true;
    }

    public void ShowBaopai() {
        baopai.enabled = true;
    }

    public void ShowDefen(long defen) {
        string sign = "+";
        if (defen < 0) {
            sign = "-";
        }
        // The sign is passed separately and the coroutine gets the magnitude: -350 gives "-" and a
        // roll from 0 to 350.
        StartCoroutine(numberAni(txtDefen, 0, (long)Mathf.Abs(defen), sign, 1f));
    }

    /// <summary>
    /// 数字滚动
    /// </summary>
    /// <param name="time">限制时间</param>
    /// <param name="num1">从什么数字开始</param>
    /// <param name="num2">到什么数字终止</param>
    /// <param name="flg">数字前的符号</param> 
    IEnumerator numberAni(UILabel lable, long num1, long num2, string flg, float time) {
        long endNum = num2;
        float maxNumTime = 0.4f;                //最多的数字显示时间
        bool bPlayer = false;
        string str1 = num1.ToString();
        string str2 = num2.ToString();
        int len1 = str1.Length;
        int len2 = str2.Length;
        string tmpstr = string.Empty;
        int len0;
        // Pads the shorter number with leading zeros so both have len0 digits: 0 and 350 become
        // "000" and "350".
        if (len1 > len2) {
            len0 = len1;
            for (int i = 0; i < len0 - len2; i++) {
                tmpstr += "0";
            }
            str2 = tmpstr + str2;
        } else {
            len0 = len2;
            for (int i = 0; i < len0 - len1; i++) {
                tmpstr += "0";
            }
            str1 = tmpstr + str1;
        }
        // The total time is split per digit: 1s over 3 digits gives about 0.33s each.
        if (len0 > 0) {
            time = time / len0;
        } else {
            time = 0.3f;
        }

        int[] bEachNum = new int[len0];              //数字开始数数组
        int[] eEachNum = new int[len0];        //数字终止数数组
        for (int i = 0; i < len0; i++) {
            bEachNum[i] = int.Parse(str1[i].ToString());
        }
        for (int i = 0; i < len0; i++) {         //初始化终止数数组
            eEachNum[i] = int.Parse(str2[i].ToString());
        }

        // Digits roll from the rightmost (ones) toward the left.
        int currlen = len0 - 1;                  //当前移动的数组下标
        if (num1 != num2) {
            bPlayer = true;
        } else {
            // With equal ends no sign is added and the loop only waits out the time.
            lable.text = endNum.ToString();     //起止相同(得分0): 不滚动, 直接显示
        }
        float passTime = 0;
        float smoothval = 0;
        float midTime = Time.time;
        while (passTime < time) {
            passTime = Time.time - midTime;
            if (bPlayer) {
                string endStr = string.Empty;
                smoothval = passTime / time;
                if (passTime < time) {
                    // Lerps to the end digit plus 20, so the digit spins about two extra turns. A
                    // result of 0 is shown as 1 during the spin. The rolled value is shown without
                    // being stored, and the begin digit is restored right after.
                    int rollDigit = (int)(Mathf.Lerp(bEachNum[currlen], eEachNum[currlen] + 20, smoothval));
                    rollDigit = rollDigit % 10;
                    if (rollDigit == 0) {
                        rollDigit = 1;
                    }
                    int beginDigit = bEachNum[currlen];
                    bEachNum[currlen] = rollDigit;
                    for (int i = 0; i < bEachNum.Length; i++)
                    {
                        endStr += bEachNum[i];
                    }
                    bEachNum[currlen] = beginDigit;
                } else {
                    // The phase is over: commit the target digit, step left and restart the timer.
                    bEachNum[currlen] = eEachNum[currlen];
                    currlen = currlen - 1;
                    // Past the leftmost digit, the exact end value replaces the digit string;
                    // passTime is not reset, so the loop ends.
                    if (currlen <= -1) {
                        endStr = endNum.ToString();
                        bPlayer = false;
                    } else {
                        passTime = 0;
                        midTime = Time.time;
                        for (int i = 0; i < bEachNum.Length; i++) {
                            endStr += bEachNum[i];
                        }
                    }
                    // Only the leftmost digit gets the fixed 0.4s; a one-digit number keeps the
                    // full time.
                    if (currlen == 0) {
                        time = maxNumTime;
                    }
                }
                // Parsing drops leading zeros, so "001" displays as "+1".
                long lab_text = System.Int64.Parse(endStr);
                lable.text = flg + lab_text.ToString();
            }
            // Any yielded value that is not a yield instruction resumes the coroutine on the next
            // frame.
            yield return 2;
        }
        yield return 2;
    }

}
