// Stand-in for the NGUI input side (EventDelegate, UIEventListener, UIButton, UIImageButton, UIInput, UIToggle,
// UIProgressBar/UISlider/UIScrollBar, UICamera, UIPlayAnimation, UIPlaySound). A click arrives as Unity's
// SendMessage("OnClick") on the GameObject (the Player's `tap`), as NGUI's UICamera delivers it.
using System.Collections.Generic;
using UnityEngine;

// 回调：一个无参委托
public class EventDelegate
{
	public delegate void Callback();

	readonly Callback mCallback;

	public EventDelegate(Callback call) { mCallback = call; }

	public void Execute() { if (mCallback != null) mCallback(); }

	// 同一回调视为同一个（NGUI 的 Add/Remove 据此去重）
	public override bool Equals(object obj)
	{
		EventDelegate d = obj as EventDelegate;
		return d != null && Equals(mCallback, d.mCallback);
	}
	public override int GetHashCode() { return mCallback == null ? 0 : mCallback.GetHashCode(); }

	// 依次执行；回调中增删列表不影响本次执行
	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray()) d.Execute();
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		if (!list.Contains(ev)) list.Add(ev);
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	public void OnClick() { if (onClick != null) onClick(gameObject); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

/// <summary>
/// Empty in this stub; NGUI's UIButton tints its target and runs its onClick delegates.
/// </summary>
public class UIButton : MonoBehaviour { }

/// <summary>
/// Only a field here; in NGUI, setting isEnabled swaps the button's sprites and switches its
/// collider.
/// </summary>
public class UIImageButton : MonoBehaviour
{
	public bool isEnabled = true;
}

// 输入框：value 是输入的文字，同时显示在 label 上
public class UIInput : MonoBehaviour
{
	string mValue = "";
	UILabel mLabel;

	public string value
	{
		get { return mValue; }
		set { mValue = value ?? ""; label.text = mValue; }
	}

	// 预制件里的文字标签：取子物体上的 UILabel，没有就建一个
	public UILabel label
	{
		get
		{
			if (mLabel == null) mLabel = GetComponentInChildren<UILabel>(true);
			if (mLabel == null)
			{
				mLabel = new GameObject("Label").AddComponent<UILabel>();
				mLabel.transform.SetParent(transform, false);
			}
			return mLabel;
		}
	}
}

// 勾选框；group 不为 0 时同组只有一个选中，点击选中它
public class UIToggle : MonoBehaviour
{
	public int group;
	bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			mValue = value;
			if (value && group != 0)
				foreach (UIToggle t in Engine.FindAll<UIToggle>())
					if (t != this && t.group == group) t.mValue = false;
		}
	}

	public void OnClick() { if (enabled) value = group != 0 || !value; }
}

public class UIProgressBar : MonoBehaviour
{
	float mValue = 1f;
	public float value { get { return mValue; } set { mValue = value < 0f ? 0f : value > 1f ? 1f : value; } }
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UIProgressBar { }

public class UICamera : MonoBehaviour
{
	public delegate void OnScreenResize();
	public static OnScreenResize onScreenResize;
}

// 按钮上的动画与音效：只有开关状态（被禁用的按钮不播放）
public class UIPlayAnimation : MonoBehaviour { }

/// <summary>
/// Plays nothing in this stub, unlike NGUI's UIPlaySound, which plays its clip on the trigger.
/// </summary>
public class UIPlaySound : MonoBehaviour { }
