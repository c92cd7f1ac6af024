/*
 * Shows a scrollable privacy policy over a full-screen backdrop and leads on to registration or
 * back to account login. Awake records the starting positions of the scroll panel and its text,
 * along with the clip offset. Each Show restores them, so the text opens at the top rather than
 * where it was last scrolled.
 */
using UnityEngine;

public class UIFrmLoginRegPrivacyPolicy : UIFrmBase {

    float ScorX;
    float ScorY;
    float ScorClipOffsetX;
    float ScorClipOffsetY;
    float ScorTextX;
    float ScorTextY;

    UISprite backCollider;
    UIPanel scor;
    UILabel scorText;

    #region 基本流程
    private void Awake()
    {
        backCollider = transform.Find("backCollider").GetComponent<UISprite>();
        scor = transform.Find("scor").GetComponent<UIPanel>();
        scorText = transform.Find("scor/text").GetComponent<UILabel>();
        ScorX = scor.transform.localPosition.x;
        ScorY = scor.transform.localPosition.y;
        ScorClipOffsetX = scor.clipOffset.x;
        ScorClipOffsetY = scor.clipOffset.y;
        ScorTextX = scorText.transform.localPosition.x;
        ScorTextY = scorText.transform.localPosition.y;
    }
    public override void Show()
    {
        base.Show();
        BackColliderResize(backCollider);
        scor.transform.localPosition = new Vector3(ScorX, ScorY, 0);
        scor.clipOffset = new Vector2(ScorClipOffsetX, ScorClipOffsetY);
        scorText.transform.localPosition = new Vector3(ScorTextX, ScorTextY, 0);
    }

    public override void Hide()
    {
        base.Hide();
    }
    #endregion
    /// <summary>
    /// Sizes the backdrop 5 units larger than the normal screen in each direction and matches its
    /// BoxCollider to that size.
    /// </summary>
    private void BackColliderResize(UISprite backCollider)
    {
        backCollider.width = normalScreenWidth + 5;
        backCollider.height = normalScreenHeight + 5;
        BoxCollider col = backCollider.GetComponent<BoxCollider>();
        col.size = new Vector3(backCollider.width, backCollider.height);
    }

    /// <summary>
    /// Accepting opens the registration form; btnBack returns to account login instead.
    /// </summary>
    public void btnOk()
    {
        Hide();
        UIManage.Self.GetFrm<UIFrmLoginReg>().Show();
    }

    public void btnBack()
    {
        Hide();
        UIManage.Self.GetFrm<UIFrmLoginAccount>().Show();
    }
}
