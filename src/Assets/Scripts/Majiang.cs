/*
 * One tile object: assigning PaiVal sets the value, the object name and the mesh together. NGUI
 * click and hover messages become eventPai calls with a way code; GameRun subscribes only for
 * tiles in the local hand.
 */
using System;
using UnityEngine;

/// <summary>
/// 一张麻将牌(牌的预制体上). 牌值见 MjDefine.cs, 牌面是 mjMeshes 里同名的网格
/// </summary>
public class Majiang : MonoBehaviour
{
    byte val;
    public byte Owner { get; set; }             // 选择界面里: CurrOper 的索引
    public bool EventsEnable { get; set; }
    /// <summary>0 点击, 1 指向, 2 移开</summary>
    public event Action<Majiang, int> eventPai;

    public byte PaiVal
    {
        get { return val; }
        set
        {
            val = value;
            // A single assignment also renames the object and swaps the mesh, so the visible face
            // always follows the value.
            name = value.ToString();
            GetComponent<MeshFilter>().mesh = ResHelper.Self.GetMjMesh(value);
        }
    }
    /// <summary>
    /// Suit = val / 10: 7 gives 0 (筒), 13 gives 1 (条), 31 gives 3 (中发白).
    /// </summary>
    public int Huase { get { return val / 10; } }
    public bool Visible { set { gameObject.SetActive(value); } }
    public Vector3 LocalPos { set { transform.localPosition = value; } }

    public void SetParent(Transform parent)
    {
        transform.parent = parent;
        // Setting the parent keeps the world scale, so the local scale is reset to one.
        transform.localScale = Vector3.one;
    }

    public void SetColor(MjColor col) { GetComponent<Renderer>().material = ResHelper.Self.GetMjMaterial(col); }
    public void ReColor() { SetColor(MjColor.normal); }

    // NGUI/UICamera 发来的消息
    void OnClick() { Fire(0); }
    void OnHover(bool isOver) { Fire(isOver ? 1 : 2); }
    void Fire(int way)
    {
        // Nothing fires until EventsEnable is set and a handler is attached.
        if (EventsEnable && eventPai != null) eventPai(this, way);
    }
}
