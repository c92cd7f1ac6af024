/*
 * Spawns a floating score label under a parent, one row lower for each earlier child; e.g. the
 * second child lands at y -30.
 */
using UnityEngine;

/// <summary>
/// 玩家头像旁飘出的 +/- 分数 (预制体 UIPrefabs/uiFenItem)
/// </summary>
public class uiFenItem : MonoBehaviour
{
    [SerializeField]
    UILabel lbFen;

    public static void Show(Transform parent, string huxing, long fen)
    {
        uiFenItem item = ResHelper.Self.LoadUIFrm<uiFenItem>("uiFenItem");
        Transform t = item.transform;
        t.parent = parent;
        t.localScale = Vector3.one;
        t.localPosition = new Vector3(0, -30 * (parent.childCount - 1), 0);
        // "+" is added only for positive scores; negatives keep their own minus, and 0 shows bare.
        item.lbFen.text = huxing + (fen > 0 ? "+" : "") + fen;
    }
}
