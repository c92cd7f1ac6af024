/*
 * Table icon for the box: SetParent attaches it with zero offset and unit scale and hides it, Show
 * writes the Done/Need progress and shows it, and a click asks BaoXiangManager for the prize list.
 */
using UnityEngine;

/// <summary>
/// 牌桌上的宝箱图标: 显示当前房间宝箱的进度, 点击打开宝箱窗口
/// </summary>
public class BaoXiangIcon : MonoBehaviour
{
    [SerializeField] private UILabel lbJd;

    public void SetParent(Transform parent)
    {
        transform.parent = parent;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        gameObject.SetActive(false);
    }

    public void Show()
    {
        BaoXiangManager mgr = BaoXiangManager.Self;
        lbJd.text = mgr.Done + "/" + mgr.Need;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnClick()
    {
        BaoXiangManager.Self.getBoxPrize(true);
    }
}
