// Stand-in for the NGUI widgets (UIRect, UIWidget, UILabel, UISprite, UITexture, UIPanel, UIAtlas, UISpriteData,
// UISpriteAnimation): plain components holding the state the scripts set and read; nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// 可改透明度的 UI 元素（TweenAlpha 驱动的对象）
public class UIRect : MonoBehaviour
{
	public virtual float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public Color color = new Color(1f, 1f, 1f, 1f);
	public int depth;
	public int width = 100;
	public int height = 100;

	public override float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
	public string text = "";
	public Color effectColor = new Color(0f, 0f, 0f, 1f);
	public bool applyGradient;
	public Color gradientTop = new Color(1f, 1f, 1f, 1f);
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f, 1f);
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}

public class UIPanel : UIRect
{
	public int depth;
	public Vector2 clipOffset;
	float mAlpha = 1f;
	public override float alpha { get { return mAlpha; } set { mAlpha = value; } }
}

public class UISpriteData
{
	public string name = "";
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		return spriteList.FirstOrDefault(s => s.name == name);
	}
}

// 逐帧动画：UISprite 没有图集（不绘制），没有帧可切换；只有脚本设置的帧率与重新开始
public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;

	public void Reset() { }
}
