/*
 * Displays the background window: its textures are stretched to cover the reference screen, and
 * the form shows either the logo with the first texture or the second texture alone. Init sizes
 * the textures and, on the Windows player or in the editor, hooks screen resizes so the widths
 * follow the aspect ratio. Show(bool) resets the logo, picks which texture is visible and starts
 * the effect animation, while Hide pauses the rotations. Each tween is built on the first show
 * with auto-kill turned off, so later shows restart the existing tweens instead of creating new
 * ones.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 背景窗体
/// </summary>
public class UIFrmBG : UIFrmBase {

    [SerializeField] private UITexture[] bgTexture;
    [SerializeField] private Transform logo;
    
    private TweenPosition logoTween;

    private Transform eff1;
    private Transform eff2;

    private DG.Tweening.Sequence mySequence = null;
    private DG.Tweening.Tweener eff1_tween = null;
    private DG.Tweening.Tweener eff2_tween = null;

    protected override void Init()
    {
        base.Init();

        tranSelf.localPosition = Vector3.zero;
        tranSelf.localScale = new Vector3(1, 1, 1);

        // With the reference width 854 this gives (427+2)*2 = 858, an even width 4 px wider than
        // the screen, and the height becomes 482, so no edge shows through.
        int w= (normalScreenWidth/2+2)*2;
        foreach (UITexture item in bgTexture)
        {
            item.width = w;
            item.height = normalScreenHeight + 2;
        }

        
        if(Application.platform == RuntimePlatform.WindowsPlayer || Application.isEditor)
            UICamera.onScreenResize += OnScreenResize;
        eff1 = logo.Find("eff1");
        eff2 = logo.Find("eff2");
    }

    //调整背景纹理的尺寸
    private void OnScreenResize()
    {
        foreach (UITexture item in bgTexture)
        {
            // Keeps the height at 482 and scales the width to the screen's aspect, rounded to an
            // even number; for 1920x1080, 925440/1080 = 856, then (856+1)/2*2 = 856.
            item.width = ((Screen.width * (normalScreenHeight + 2) / Screen.height) + 1) / 2*2;
            item.height = normalScreenHeight + 2;
        }      
    }

    void OnDestroy()
    {
        // Removing a handler that was never added is harmless, so this runs on every platform.
        UICamera.onScreenResize -= OnScreenResize;
    }

    public void Show(bool showlg)
    {
        base.Show();
        LogoReset();
        logo.gameObject.SetActive(showlg);
        // Requires at least two textures: index 0 goes with the logo and index 1 is the plain
        // background.
        bgTexture[0].gameObject.SetActive(showlg);
        bgTexture[1].gameObject.SetActive(!showlg);
        Ani(showlg);
    }

    public override void Show()
    {
        Show(false);
    }

    public override void Hide()
    {
        base.Hide();
        Ani(false);
    }


    /// <summary>
    /// logo移动动画
    /// </summary>
    public void LogoSlide() {
        LogoReset();
        var pos=logo.transform.localPosition;
        // Slides the logo from its reset point (0, 55.64) to this spot over 0.2 s; any later
        // LogoReset stops the slide.
        pos.x = -220.8f;
        pos.y = 9.6f;
        logoTween = TweenPosition.Begin(logo.gameObject, 0.2f,pos);
    }



    /// <summary>
    /// 重设logo位置
    /// </summary>
    public void LogoReset()
    {
        // A running slide would otherwise keep moving the logo away from the reset position
        // written below.
        if (logoTween != null && logoTween.enabled)
            logoTween.enabled = false;
        Vector3 pos = logo.transform.localPosition;
        pos.x = 0f;
        pos.y = 55.64f;
        logo.transform.localPosition = pos;
    }

    private void Ani(bool isShow) {
        if (isShow) {
            // Both effects start from zero scale on every show, so the grow-in plays again even
            // when the sequence is only restarted.
            eff1.localScale = Vector3.zero;
            eff2.localScale = Vector3.zero;

            //logo
            if (mySequence != null)
                mySequence.Restart(true);
            else
            {
                // After waiting AniTime, both effects grow together to 0.2 over 0.2 s; then eff1
                // grows to 2 and eff2 to 1.5 together over a further 0.2 s.
                mySequence = DOTween.Sequence();
                mySequence.SetAutoKill(false);
                //等待AniTime后做第一次放大
                mySequence.AppendInterval(AniTime);
                mySequence.Append(eff1.DOScale(new Vector3(0.2f, 0.2f, 0.2f), 0.2f));
                mySequence.Join(eff2.DOScale(new Vector3(0.2f, 0.2f, 0.2f), 0.2f));
                mySequence.Append(eff1.DOScale(new Vector3(2f, 2f, 2f), 0.2f));
                mySequence.Join(eff2.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.2f));
            }

            if (eff1_tween != null)
            {
                eff1_tween.Restart(true);
                eff2_tween.Restart(true);
            }
            else
            {
                // Each effect takes 10 s per turn, in opposite directions, and loops forever, so
                // it only stops through Pause.
                eff1_tween = eff1.DORotate(new Vector3(0, 0, 360), 10, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental);
                eff1_tween.SetAutoKill(false);
                eff2_tween = eff2.DORotate(new Vector3(0, 0, -360), 10, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental);
                eff2_tween.SetAutoKill(false);
            }
        }else if(eff1_tween!=null){
            eff1_tween.Pause();
            eff2_tween.Pause();
        }
    }

}
