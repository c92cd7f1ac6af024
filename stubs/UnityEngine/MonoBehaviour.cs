// Stand-in for UnityEngine.MonoBehaviour, coroutines, yield instructions and script attributes (the Unity engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enabledNow;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// A coroutine started on an inactive object logs through Engine.Fail and returns null,
			// as Unity does.
			if (!go.activeInHierarchy)
			{
				Engine.Fail(new InvalidOperationException("Coroutine couldn't be started because the game object '" + name + "' is inactive!"));
				return null;
			}
			Coroutine c = new Coroutine { owner = this, name = null };
			c.stack.Push(routine);
			coroutines.Add(c);
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator e = Engine.Call(this, methodName, value) as IEnumerator;
			if (e == null) return null;
			Coroutine c = StartCoroutine(e);
			if (c != null) c.name = methodName;
			return c;
		}
		public void StopCoroutine(string methodName) { foreach (Coroutine c in coroutines.ToArray()) if (c.name == methodName) c.Stop(); }
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) c.Stop(); }

		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time, repeat = -1 }); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time, repeat = repeatRate });
		}
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == (object)this); }
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName); }
		public bool IsInvoking(string methodName) { return Engine.invokes.Any(i => i.owner == (object)this && i.method == methodName); }
	}

	/// <summary>
	/// Empty in this stub; Unity's AsyncOperation carries isDone and progress.
	/// </summary>
	public class AsyncOperation { }
	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal string name;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal float waitUntil;
		internal object waitFor;   // a WWW or a Coroutine
		internal bool done;
		internal int frame = -1;

		internal bool Ready()
		{
			if (frame == Time.frameCount) return false;
			if (Time.time < waitUntil) return false;
			WWW w = waitFor as WWW;
			if (w != null) return w.isDone;
			Coroutine c = waitFor as Coroutine;
			return c == null || c.done;
		}

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
			Engine.coroutines.Remove(this);
		}

		internal void Step()
		{
			frame = Time.frameCount;
			waitFor = null;
			waitUntil = 0;
			while (!done)
			{
				IEnumerator e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Engine.Fail(ex); Stop(); return; }
				if (done) return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) { Stop(); return; }
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				// Any other yielded value, an AsyncOperation included, resumes on the next frame
				// here; Unity holds a coroutine that yields an AsyncOperation until the operation
				// is done.
				if (y is WaitForSeconds) waitUntil = Time.time + ((WaitForSeconds)y).seconds;
				else if (y is WWW || y is Coroutine) waitFor = y;
				return;
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}
