// Stand-in for DOTween (DG.Tweening): tweens and sequences that play from creation, advanced every frame by a
// hidden runner MonoBehaviour (created on first use) with Time.deltaTime. Default ease OutQuad, as DOTween's.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum RotateMode { Fast, FastBeyond360 }
	public enum LoopType { Restart, Incremental }

	public abstract class Tween
	{
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal bool autoKill = true;
		internal bool playing = true;
		internal bool complete;
		internal float elapsed;     // 当前这一轮内的时间
		internal int completedLoops;

		internal abstract float Duration { get; }
		internal abstract void Apply(float time);   // 按轮内时间设置目标值
		internal abstract void Rewind();            // 回到开始时的值
		internal virtual void OnLoop() { }

		// 前进 dt 秒；返回是否已全部完成
		internal bool Step(float dt)
		{
			if (!playing) return complete;
			elapsed += dt;
			while (true)
			{
				float d = Duration;
				if (elapsed < d) { Apply(elapsed); return false; }
				Apply(d);
				completedLoops++;
				if (loops >= 0 && completedLoops >= loops) { playing = false; complete = true; return true; }
				OnLoop();
				elapsed -= d;
				if (d <= 0f) elapsed = 0f;
			}
		}

		/// <summary>
		/// Returns void in this stub, whereas DOTween's Pause returns the tween for chaining.
		/// </summary>
		public void Pause() { playing = false; }

		/// <summary>
		/// Here Restart puts a finished, auto-killed tween back on the runner and plays it again;
		/// in DOTween a killed tween cannot be restarted.
		/// </summary>
		public void Restart(bool includeDelay = true)
		{
			Rewind();
			elapsed = 0f;
			completedLoops = 0;
			complete = false;
			playing = true;
			DOTween.Add(this);
		}
	}

	// 驱动一个 Vector3 值（缩放、旋转）
	public class Tweener : Tween
	{
		readonly Func<Vector3> getter;
		readonly Action<Vector3> setter;
		readonly Vector3 endValue;
		readonly float duration;
		bool started;
		Vector3 firstStart, start, change;

		internal Tweener(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
		{
			this.getter = getter; this.setter = setter; this.endValue = endValue; this.duration = duration;
		}

		internal override float Duration { get { return duration; } }

		internal override void Apply(float time)
		{
			if (!started)
			{
				started = true;
				firstStart = start = getter();
				change = endValue - start;
			}
			float f = duration > 0f ? time / duration : 1f;
			f = 1f - (1f - f) * (1f - f);
			setter(start + change * f);
		}

		internal override void OnLoop() { if (loopType == LoopType.Incremental) start += change; }

		internal override void Rewind()
		{
			if (!started) return;
			start = firstStart;
			setter(start);
		}
	}

	// 按时间排布的一组补间
	public class Sequence : Tween
	{
		readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
		float length, lastStart;

		internal override float Duration { get { return length; } }

		internal override void Apply(float time)
		{
			foreach (KeyValuePair<float, Tween> it in items)
				if (time >= it.Key) it.Value.Apply(Math.Min(time - it.Key, it.Value.Duration));
		}

		internal override void Rewind()
		{
			for (int i = items.Count - 1; i >= 0; i--) items[i].Value.Rewind();
		}

		Sequence Insert(float at, Tween t)
		{
			DOTween.Remove(t);
			items.Add(new KeyValuePair<float, Tween>(at, t));
			length = Math.Max(length, at + t.Duration);
			return this;
		}

		public Sequence Append(Tween t) { lastStart = length; return Insert(length, t); }
		public Sequence Join(Tween t) { return Insert(lastStart, t); }
		public Sequence AppendInterval(float interval) { lastStart = length; length += interval; return this; }
	}

	public static class TweenSettingsExtensions
	{
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.loops = loops;
			t.loopType = loopType;
			return t;
		}
		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
		{
			t.autoKill = autoKillOnCompletion;
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Add(new Tweener(() => target.localScale, v => target.localScale = v, endValue, duration));
		}
		/// <summary>
		/// The mode argument is ignored here, and the Euler angles are eased component by
		/// component; DOTween's RotateMode.Fast turns by the shortest path.
		/// </summary>
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return DOTween.Add(new Tweener(() => target.eulerAngles, v => target.eulerAngles = v, endValue, duration));
		}
	}

	public class DOTween
	{
		static Runner runner;

		public static Sequence Sequence() { return Add(new Sequence()); }

		internal static T Add<T>(T t) where T : Tween
		{
			if (runner == null)
			{
				GameObject go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<Runner>();
			}
			if (!runner.tweens.Contains(t)) runner.tweens.Add(t);
			return t;
		}

		internal static void Remove(Tween t) { if (runner != null) runner.tweens.Remove(t); }

		internal class Runner : MonoBehaviour
		{
			internal readonly List<Tween> tweens = new List<Tween>();

			void Update()
			{
				foreach (Tween t in tweens.ToArray())
					if (t.Step(Time.deltaTime) && t.autoKill) tweens.Remove(t);
			}
		}
	}
}
