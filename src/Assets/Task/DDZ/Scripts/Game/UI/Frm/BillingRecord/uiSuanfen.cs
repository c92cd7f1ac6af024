/*
 * Switches between the hu-pai frame and the scoring frame. Showing scoring data hides the hu-pai
 * frame and records that scores exist. The bool-only overload then re-shows with null only after
 * that first data show. Self is set to the first instance in Start.
 */
using UnityEngine;

/// <summary>
/// 算分界面
/// </summary>
public class uiSuanfen :MonoBehaviour {
    [SerializeField]
    uiHuPai huPaiFrm;
    [SerializeField]
    uiFenFrm suanFenFrm;

    bool haveSuanfenfrm;

    static uiSuanfen self = null;
    public static uiSuanfen Self { get { return self; } }

	void Start () {
        if (self == null) {
            self = this;
        }
	}

    /// <summary>
    /// Fills tmp with the children named user0, user1 and so on, up to tmp's length.
    /// </summary>
    void FindTransform(Transform[] tmp) {
        for (int i = 0; i < tmp.Length; i++) {
            string tmpindex = "user" + i.ToString();
            tmp[i] = this.gameObject.transform.Find(tmpindex).GetComponent<Transform>();
        }
    }
	
    public void ShowHupai(GameHuRet ret) {
        huPaiFrm.Show(ret);
    }

    public void ShowSuanfen(SuanfenRet ret, bool vis) {
        if (vis) {
            suanFenFrm.Show(ret);
            huPaiFrm.Hide();
            haveSuanfenfrm = true;
        } else {
            suanFenFrm.Hide();
        }
    }

    public void ShowSuanfen(bool vis) {
        if (haveSuanfenfrm) {
            if (vis) {
                suanFenFrm.Show(null);
            } else {
                suanFenFrm.Hide();
            }
        }
    }

}
