/*
 * Runs one countdown at a time: ShowOper stores a type and an end time, and Update shows the whole
 * seconds left; once time runs out, it hides itself and calls the handler for that type. A type of
 * 0 means no countdown is pending, so Update does nothing further until the next ShowOper.
 */
using UnityEngine;

/// <summary>
/// 倒计时, 到时调用对应的超时处理. 类型: 1 操作(碰杠胡过) 2 自己出牌 3 一局结束后继续 4 选飘 5 加倍
/// </summary>
public class uiDaojishi : MonoBehaviour
{
    public static uiDaojishi Self;

    [SerializeField]
    UILabel txtTime;

    int type;
    float endTime;
    bool autoState;

    public int currOperType { get { return type; } }
    /// <summary>托管: 出牌超时后自动出牌, 显示取消托管按钮</summary>
    public bool IsAutoState
    {
        get { return autoState; }
        set
        {
            autoState = value;
            if (value) uiMainOper.Self.ShowGameOper(3);
        }
    }

    void Awake()
    {
        Self = this;
        gameObject.SetActive(false);
    }

    /// <param name="center">显示在屏幕中间(开局加倍)</param>
    public void ShowOper(int type, float seconds, bool center = false)
    {
        this.type = type;
        endTime = Time.time + seconds;
        if (center) transform.localPosition = Vector3.zero;
        gameObject.SetActive(true);
        // Called directly so the label already shows the right number on the first frame.
        Update();
    }

    public void ShowOperAddTime(float seconds)
    {
        endTime += seconds;
    }

    public void Hide()
    {
        type = 0;
        gameObject.SetActive(false);
    }

    void Update()
    {
        float left = endTime - Time.time;
        // Rounded up, so 9.2 s left shows 10, and the label reaches 0 only at expiry.
        txtTime.text = Mathf.CeilToInt(left > 0 ? left : 0).ToString();
        if (left > 0 || type == 0) return;
        // Copied first, because Hide resets type to 0.
        int t = type;
        Hide();
        switch (t)
        {
            case 1: uiGameOper.Self.DaojishiOver(); break;
            case 2: IsAutoState = true; GameRun.Self.AutoChupai(); break;
            case 3: uiMainOper.Self.sm_Ready_Click(); break;
            case 4: UIPiaoFen.Self.EndPiaoFen(); break;
            case 5: uiGameBegin.Self.HideJiabei(); break;
        }
    }
}
