// Stand-in for the NGUI tweens (UITweener, TweenPosition, TweenRotation, TweenScale, TweenAlpha, TweenTransform,
// TweenVolume): components that move their value from `from` to `to` over `duration` seconds of game time
// (Update, Time.deltaTime), after `delay`, then (style Once) disable themselves and run onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted;
	float mStartTime;
	float mFactor;
	float mDirection = 1f;

	float amountPerDelta { get { return duration > 0f ? mDirection / duration : 1000f * mDirection; } }

	// 由进度 0..1 设置被驱动的值
	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Sample(float factor, bool isFinished) { OnUpdate(factor, isFinished); }

	/// <summary>
	/// Each tick adds a linear step to the factor with no easing. Reaching either end always stops
	/// the tween. NGUI's UITweener instead shapes the factor with its animationCurve and can also
	/// run in Loop or PingPong style.
	/// </summary>
	void Update()
	{
		float delta = Time.deltaTime;
		if (!mStarted)
		{
			delta = 0f;
			mStarted = true;
			mStartTime = Time.time + delay;
		}
		if (Time.time < mStartTime) return;
		mFactor += duration == 0f ? mDirection : amountPerDelta * delta;

		if (duration == 0f || mFactor > 1f || mFactor < 0f)
		{
			mFactor = mFactor < 0f ? 0f : 1f;
			Sample(mFactor, true);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else Sample(mFactor, false);
	}

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
		Update();
	}
	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }
	public void RemoveOnFinished(EventDelegate del) { onFinished.Remove(del); }

	// 取得（或加上）物体上的补间并从头开始正向播放；onFinished 保留
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.duration = duration;
		comp.delay = 0f;
		comp.enabled = true;
		return comp;
	}

	// duration 为 0 时直接到终点
	protected static T Finish<T>(T comp, float duration) where T : UITweener
	{
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float f, bool isFinished) { transform.localPosition = from * (1f - f) + to * f; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		return Finish(comp, duration);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float f, bool isFinished) { transform.localScale = from * (1f - f) + to * f; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		return Finish(comp, duration);
	}
}

// 欧拉角线性插值
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float f, bool isFinished) { transform.localRotation = Quaternion.Euler(from * (1f - f) + to * f); }
}

// 驱动物体（或其子物体）上 UIWidget/UIPanel 的 alpha
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	UIRect mRect;

	UIRect rect
	{
		get
		{
			if (mRect == null) mRect = GetComponent<UIRect>();
			if (mRect == null) mRect = GetComponentInChildren<UIRect>();
			return mRect;
		}
	}

	protected override void OnUpdate(float f, bool isFinished) { rect.alpha = from * (1f - f) + to * f; }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.rect.alpha;
		comp.to = alpha;
		return Finish(comp, duration);
	}
}

// 从 from 变换移到 to 变换（世界位置与缩放）；from 为空时从开始时的位置出发
public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;
	bool mCached;
	Vector3 mPos, mScale;

	protected override void OnUpdate(float f, bool isFinished)
	{
		if (to == null) return;
		if (!mCached)
		{
			mCached = true;
			mPos = transform.position;
			mScale = transform.localScale;
		}
		Vector3 pos = from != null ? from.position : mPos;
		Vector3 scale = from != null ? from.localScale : mScale;
		// In this stub only world position and local scale follow from and to. NGUI's
		// TweenTransform also blends rotation between the two transforms.
		transform.position = pos * (1f - f) + to.position * f;
		transform.localScale = scale * (1f - f) + to.localScale * f;
	}

	public static TweenTransform Begin(GameObject go, float duration, Transform from, Transform to)
	{
		TweenTransform comp = Begin<TweenTransform>(go, duration);
		comp.from = from;
		comp.to = to;
		return Finish(comp, duration);
	}
}

// 驱动物体上 AudioSource 的音量
public class TweenVolume : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float f, bool isFinished) { GetComponent<AudioSource>().volume = from * (1f - f) + to * f; }

	public static TweenVolume Begin(GameObject go, float duration, float targetVolume)
	{
		TweenVolume comp = Begin<TweenVolume>(go, duration);
		comp.from = go.GetComponent<AudioSource>().volume;
		comp.to = targetVolume;
		return Finish(comp, duration);
	}
}
