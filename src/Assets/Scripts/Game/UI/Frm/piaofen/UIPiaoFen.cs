/*
 * Shows a row of choice buttons and sends the chosen value with GameMsg.SendMsg_4_9(3, value).
 * ShowPiao labels the buttons, renames each to its index plus one and shows those up to piaomax.
 * OnBtnClick parses that name back. For example, piaomax 2 shows three buttons named "1" to "3",
 * and clicking the second sends 2.
 */
using UnityEngine;

public class UIPiaoFen : MonoBehaviour {

    public static UIPiaoFen Self = null;

    [SerializeField]
    BtnList[] Abtnlist;

    /// <summary>
    /// Child labels are filled lazily by ShowPiao; there are four slots.
    /// </summary>
    UILabel[] piaoBtn = new UILabel[4];

        
    void Start () {
        Self = this;
        Self.gameObject.SetActive(false);
        if(Abtnlist != null) 
            for (int i = 0; i < Abtnlist.Length; i++) 
                UIEventListener.Get(Abtnlist[i].GbtnList).onClick += OnBtnClick;
	}

    void OnBtnClick(GameObject go) {
        byte i = byte.Parse(go.name);
        
        // A name of "0" is sent as 1, the same value EndPiaoFen sends.
        if (i == 0)
            GameMsg.Self.SendMsg_4_9(3, 1);
        else 
            GameMsg.Self.SendMsg_4_9(3, i);
        
        uiDaojishi.Self.Hide();
        ShowPiao(false, 0);
    }

    public void EndPiaoFen() {
        GameMsg.Self.SendMsg_4_9(3, 1);
        this.gameObject.SetActive(false);
    }

    public void ShowPiao(bool bisShow,byte piaomax) {
        if (Abtnlist != null) {
            for (int i = 0; i < Abtnlist.Length; i++) {
                if (piaoBtn[i]==null)
                    piaoBtn[i] = Abtnlist[i].GbtnList.transform.GetChild(0).gameObject.GetComponent<UILabel>();
                if(piaoBtn[i] != null) {
                    if(i==0)
                        piaoBtn[i].text = GameString.cnString.Sf_BuPiao;
                    else
                        piaoBtn[i].text = GameString.cnString.Sf_Piao+" "+i.ToString();
                }

                Abtnlist[i].GbtnList.name = (i + 1).ToString();
                // piaomax 0 leaves only the first button visible.
                Abtnlist[i].GbtnList.SetActive(i <= piaomax);     //最多飘 piaomax
            }
            
        }
        this.gameObject.SetActive(bisShow);
    }
}
[System.Serializable]
class BtnList {
    public GameObject GbtnList;
    public int Piaobei;
}
