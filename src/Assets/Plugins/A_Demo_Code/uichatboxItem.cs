/*
 * Shows a chat text over a seat: hidden at start, and each ShowTxt call shows the text and
 * restarts a 3-second timer that hides it again.
 */
using UnityEngine;

/// <summary>
/// 座位上的聊天气泡, 显示3秒
/// </summary>
public class uichatboxItem : MonoBehaviour
{
    [SerializeField]
    UILabel txtChat;

    void Awake()
    {
        gameObject.SetActive(false);
    }

    public void ShowTxt(string txt)
    {
        txtChat.text = txt;
        gameObject.SetActive(true);
        CancelInvoke("Hide");
        Invoke("Hide", 3f);
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
