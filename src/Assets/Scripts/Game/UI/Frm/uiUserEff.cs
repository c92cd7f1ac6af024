/*
 * Animates an item thrown from one player to another: a sprite grows at the sender and flies to
 * the receiver, then an effect plays at the receiver's position while an optional score label
 * floats up and fades. Play maps item 5, 6 or 4 to a pair of objArr indexes and starts the
 * laterani coroutine, which waits for the flight to end before switching to the effect. Hide
 * deactivates every object in objArr and the piaofen label, and it runs before each stage.
 */
using System.Collections;
using UnityEngine;

public class uiUserEff:MonoBehaviour {
    [SerializeField]
    GameObject[] objArr;

    public Transform transRec;  //接受道具的玩家位置
    public Transform transSend; //发送道具的玩家位置

    public UILabel piaofen;


    public void Play(Transform tRec, int itemid, UILabel meilFen) {
        int iObj = -1, iEff = 2;
        bool isFrame = true;
        Hide();
        // Item 5 uses a static effect shown for one second, while items 6 and 4 use a frame
        // animation. Any other id only hides what is showing.
        if (itemid == 5) {
            iObj = 0;
            iEff = 2;
            isFrame=false;
        } else if (itemid == 6) {
            iObj = 1;
            iEff = 3;
        } else if (itemid == 4) {
            iObj = 4;
            iEff = 5;
        }

        if (iObj > -1) {
            objArr[iObj].SetActive(true);
            objArr[iObj].transform.localPosition = Vector3.zero;
            objArr[iObj].transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            objArr[iEff].transform.position = tRec.position;
            TweenScale.Begin(objArr[iObj], 0.3f, new Vector3(1f, 1f, 1f));
            // The move starts after the 0.3 s scale-up and lasts 0.4 s, which is why laterani
            // waits 0.7 s.
            TweenTransform ts = TweenTransform.Begin(objArr[iObj], 0.4f, transSend, tRec);
            ts.delay = 0.3f;

            SoundHelper.Self.PlaySound("eMove");

            if (meilFen != null) {
                meilFen.gameObject.SetActive(false);
                meilFen.transform.localPosition = Vector3.zero;
                meilFen.alpha = 1f;
            }
            StartCoroutine(laterani(iObj, iEff, isFrame, meilFen));
        }
    }

    IEnumerator laterani(int obj, int eff, bool isframe, UILabel meilFen) {
        yield return new WaitForSeconds(0.7f);
        Hide();
        objArr[eff].SetActive(true);

        // The label is reset in Play and turned on only here, after Hide, so it appears along with
        // the effect.
        if (meilFen != null) {
            meilFen.gameObject.SetActive(true);
            TweenAlpha.Begin(meilFen.gameObject, 1f, 0f);
            TweenPosition.Begin(meilFen.gameObject,1f,new Vector3(0f,40f,0f));
        }

        if (!isframe) {
            SoundHelper.Self.PlaySound("eFlower");
            yield return new WaitForSeconds(1);
            Hide();
        } else {
            SoundHelper.Self.PlaySound("eEgg");
            UITexture anitexture = objArr[eff].GetComponentInChildren<UITexture>();
            // Steps a 4 by 2 sprite sheet with frames a quarter wide and half high. x runs 0,
            // 0.25, 0.5, 0.75 with y at 0.5, then runs again with y at 1. Each frame lasts 0.15 s,
            // 1.2 s in all.
            int flame = 0;
            float x = 0f;
            float y = 0.5f;
            while (flame < 8) {
                anitexture.uvRect = new Rect(x, y, 0.25f, 0.5f);
                flame++;
                if (flame == 4) {
                    y = 1f;
                    x = 0;
                } else {
                    x = x + 0.25f;
                }
                yield return new WaitForSeconds(0.15f);
            }

            yield return new WaitForSeconds(0.3f);
            Hide();
        }
    }

    public void Hide() {
        foreach (GameObject gb in objArr) {
            gb.SetActive(false);
        }
        piaofen.gameObject.SetActive(false);
    }
}
