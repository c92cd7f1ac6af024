/*
 * Main game frame: Init parents the BaoXiangManager singleton under this frame's transform, and
 * Show hides that manager's Icon.
 */
using UnityEngine;

public class uiGameMain : UIFrmBase {

    void Awake()
    {
    }

    protected override void Init()
    {
        base.Init();
        BaoXiangManager.Self.SetParent(tranSelf);
    }

    public override void Show()
    {
        base.Show();
        BaoXiangManager.Self.Icon.Hide();
    }

    public override void Hide()
    {
        base.Hide();
    }
}
