/*
 * Shared label colours built from byte RGBA values, plus a helper that recolours a button label.
 */
using UnityEngine;

public class UIHelper
{
    public static readonly Color FontColor_blue = new Color32(5, 42, 62, 255);
    public static readonly Color FontColor_green = new Color32(16, 57, 61, 255);
    public static readonly Color FontColor_orange = new Color32(135, 54, 3, 255);
    public static readonly Color FontColor_red = new Color32(83, 8, 18, 255);
    public static readonly Color FontColor_white = new Color32(50, 50, 50, 255);

    public static void SetBtnColor(UILabel btntxt, UISprite sp, int c)
    {
        // Every call sets the label's effect colour to the same blue constant, whatever the other
        // two arguments are.
        btntxt.effectColor = FontColor_blue;
    }
}
