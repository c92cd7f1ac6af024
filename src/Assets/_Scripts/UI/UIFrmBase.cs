/*
 * Base class for NGUI windows: it gives each form panel depths by layer, keeps a static list of
 * every initialised form, and shares one backCollider blocker that sits just beneath the topmost
 * visible form that asks for it. SetParent attaches a form and calls Init, which runs once to
 * cache the object, assign depths, register the form and deactivate it. Show hides other forms on
 * the same layer (unless the layer is BackGround), moves the blocker under this form, activates it
 * and fires the show event. Hide hands the blocker to the next highest visible form that needs
 * one, or switches it off, then fires the hide event and deactivates. Both events fire once and
 * are then cleared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI窗体的基类
/// </summary>
public class UIFrmBase : MonoBehaviour {

    /// <summary>
    /// Reference resolution, used here to size the blocker and by subclasses to size full-screen
    /// art.
    /// </summary>
    public static int normalScreenWidth = 854;
    public static int normalScreenHeight = 480;

    public bool Visible { get { return objSelf.activeSelf; } }
    public event UIFrmDone eventFrmShow, eventFrmHide;

    public bool haveBackCollider = true;                //是否需要BackCollider
    [SerializeField]
    private UILayer uilayer = UILayer.Game;
    protected const float AniTime = 0.1f;              //动画播放的时间
    private static List<UIFrmBase> AllFrmArr = new List<UIFrmBase>();
    private static UIPanel backImg = null;
    private static GameObject backObj = null;
    protected UIPanel panel;

    /// <summary>
    /// 记录每个层级当前分配到的Panel深度
    /// </summary>
    private static int[] depthArr = new int[] { 0, 200, 400, 600, 800, 1000 };

    /// <summary>
    /// 设置UIPanel 的Depth 用于加控制顶层
    /// </summary>
    private void setPanelDepth()
    {
        // Any layer not listed here falls back to slot 0, the BackGround range.
        int align = 0;

        if (this.uilayer == UILayer.BackGround)
        {
            align = 0;
        }
        else if (this.uilayer == UILayer.Menu)
        {
            align = 1;
        }
        else if (this.uilayer == UILayer.Game)
        {
            align = 2;
        }
        else if (this.uilayer == UILayer.Oper)
        {
            align = 3;
        }
        else if (this.uilayer == UILayer.MsgBox)
        {
            align = 4;
        }
        else if (this.uilayer == UILayer.OptTop)
        {
            align = 5;
        }

        List<UIPanel> list = new List<UIPanel>();
        this.panel = this.objSelf.GetComponent<UIPanel>();
        // Example: the first Game form with one nested panel gets 400 for its root and 401 for the
        // child, then 402 is reserved, leaving the counter at 403.
        this.panel.depth = depthArr[align]++;
        this.getPanelComp(this.tranSelf, list);
        foreach (var item in list)
        {
            item.depth = depthArr[align]++;
        }
        //为背景阻拦层预留一个深度
        depthArr[align]++;
    }

    /// <summary>
    /// 递归遍历所有子物体得到panle
    /// </summary>
    /// <param name="t">子物体</param>
    /// <param name="arr">存放的的list</param>
    private void getPanelComp(Transform t, List<UIPanel> arr)
    {
        int childCount = t.childCount;
        Transform childT = null;
        UIPanel temp = t.GetComponent<UIPanel>();
        //不是子UIfrom 而且还有panel 那么就加入到列表里
        UIFrmBase frmTemp = t.GetComponent<UIFrmBase>();
        // The root of any UIFrmBase, including this one, is skipped because it sets its own depth;
        // the recursion still descends into its children, so their panels are collected too.
        if (temp != null && frmTemp == null)
        {
            arr.Add(temp);
        }

        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                childT = t.GetChild(i);
                this.getPanelComp(childT, arr);
            }
        }

    }

    public UIFrmBase() {}

    protected virtual void Init()
    {
        // Calling SetParent again re-parents the form but does not assign depths or register it a
        // second time.
        if (!haveInit)
        {
            haveInit = true;
            objSelf = gameObject;
            tranSelf = transform;
            this.setPanelDepth();
            if (!UIFrmBase.AllFrmArr.Contains(this))
            {
                UIFrmBase.AllFrmArr.Add(this);
            }
            // Forms start hidden, so the first Show passes the Visible check.
            objSelf.SetActive(false);
        }
    }

    public virtual void Show()
    {
        // anistate 1 blocks re-entry while a show is in progress; a form that is already visible
        // ignores the call.
        if (!Visible && anistate != 1) {
            anistate = 1;
            if (haveBackCollider)
            {
                // The blocker is created lazily, only once for all forms, next to the first form
                // that needs it.
                if (backImg == null)
                {
                    this.AddBackCollider();
                    Resources.UnloadUnusedAssets();
                }

                UIFrmBase.backObj = this.objSelf;
                UIFrmBase.backImg.gameObject.SetActive(true);
                // Places the blocker in the slot reserved below this form's root panel, so it
                // catches input for everything beneath the form.
                UIFrmBase.backImg.depth = this.panel.depth-1;
            }
            //根据UILayer控制UI窗体需要隐藏的状态(先将之前的Layer隐藏)
            if (uilayer != UILayer.BackGround)
            {
                UIFrmBase[] frmArr = UIFrmBase.AllFrmArr.ToArray();    //Hide会给AllFrmArr排序, 遍历它的副本
                int length = frmArr.Length - 1;
                for (int i = length; i > -1; --i)
                {
                    UIFrmBase element = frmArr[i];
                    // Peers on the same layer are hidden, so only one form per layer (except
                    // BackGround) is shown at a time.
                    if (element != null && element.uilayer == this.uilayer && element != this)
                    {
                        element.Hide();
                    }
                }
            }
            //不管是什么层级的窗口都直接显示
            objSelf.SetActive(true);
            showDone();
        }
    }
    /// <summary>
    /// 增加背景阻拦层
    /// </summary>
    private void AddBackCollider()
    {
        // The prefab must have a UIPanel on its root and a first child carrying a UISprite and a
        // BoxCollider; these are sized to 859x485 to cover the reference screen.
        GameObject bc = UnityEngine.Object.Instantiate(Resources.Load("UIPrefabs/backCollider")) as GameObject;
        Transform tran = bc.transform;
        tran.parent = tranSelf.parent;
        tran.localScale = new Vector3(1, 1, 1);
        tran.localPosition = Vector3.zero;

        UIFrmBase.backImg = bc.GetComponent<UIPanel>();
        UISprite sprite = tran.GetChild(0).GetComponent<UISprite>();
        sprite.width = UIFrmBase.normalScreenWidth+5;
        sprite.height = UIFrmBase.normalScreenHeight + 5;
        BoxCollider box = sprite.GetComponent<BoxCollider>();
        box.size = new Vector3(sprite.width, sprite.height, 0);
    }

    /// <summary>
    /// 隐藏ui
    /// </summary>
    public virtual void Hide()
    {
        bool isFind = false;
        if (Visible && anistate != 2) {
            anistate = 2;
            // Only the form that currently owns the blocker moves it; hiding any other form leaves
            // the blocker where it is.
            if (haveBackCollider && UIFrmBase.backObj == this.objSelf) 
            {
                //按深度从高到低排序
                UIFrmBase.AllFrmArr.Sort((a, b) =>
                {
                    // Sorts by descending depth, so the first match in the loop is the topmost
                    // remaining form.
                    return b.panel.depth - a.panel.depth;
                });
                for (int i = 0; i < UIFrmBase.AllFrmArr.Count; i++)
                {
                    if (UIFrmBase.AllFrmArr[i] != null && UIFrmBase.AllFrmArr[i].Visible && UIFrmBase.AllFrmArr[i] != this&&UIFrmBase.AllFrmArr[i].haveBackCollider)
                    {
                        UIFrmBase.backObj = UIFrmBase.AllFrmArr[i].objSelf;
                        
                        UIFrmBase.backImg.depth = UIFrmBase.AllFrmArr[i].panel.depth - 1;
                        UIFrmBase.backImg.gameObject.SetActive(true);
                        isFind = true;
                        break;
                    }
                }
                // When no other visible form wants a blocker, it is switched off.
                if (!isFind)
                {
                    UIFrmBase.backImg.gameObject.SetActive(false);
                }
            }
            hideDone();
        }
    }

    public virtual void DestroySelf() {}


    protected virtual void hideDone()
    {
        // Handlers run before deactivation, so Visible is still true while they run; clearing the
        // event makes each subscription fire only once.
        anistate = 0;
        if (eventFrmHide != null)
            eventFrmHide();
        eventFrmHide = null;
        objSelf.SetActive(false);
        
    }

    protected virtual void showDone()
    {
        anistate = 0;
        if(eventFrmShow!=null)
            eventFrmShow();
        // Cleared after firing, so callers must subscribe again before each Show.
        eventFrmShow = null;
    }

    public void SetParent(Transform root)
    {
        // Before Init runs, tranSelf may still be unset.
        if (tranSelf == null) {
            tranSelf = transform;
        }
        tranSelf.parent = root;
        tranSelf.localPosition = Vector3.zero;
        tranSelf.localScale = new Vector3(1, 1, 1);
        Init();
    }

    /// <summary>
    /// In the shown code, showDone and hideDone reset this to 0 within the same call.
    /// </summary>
    private byte anistate;          //存储当前动画状态，0表待机，1显示动画状态，2退出动画状态
    private bool haveInit;
    protected GameObject objSelf;
    protected Transform tranSelf;
    private int frontBoxDepth;


    private static Comparison<UIFrmBase> fc;
}
