// Stand-in for UnityEngine's coroutine types: Coroutine, WaitForSeconds, WaitForEndOfFrame, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame { }

	/// <summary>
	/// Unlike Unity's AsyncOperation, this one has no completed event and no priority, so callers
	/// can only poll isDone.
	/// </summary>
	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	// A running IEnumerator; a yielded IEnumerator runs nested on the same stack.
	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		internal readonly string methodName;
		internal bool done;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object wait;
		int resumeFrame;
		double resumeTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
		{
			this.owner = owner;
			this.root = root;
			this.methodName = methodName;
			stack.Push(root);
		}

		internal bool ready(bool endOfFrame)
		{
			if (done || Time.frameCount < resumeFrame) return false;
			if (wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (wait is WaitForSeconds) return Time.t >= resumeTime - 1e-6;
			if (wait is Coroutine c) return c.done;
			if (wait is AsyncOperation a) return a.isDone;
			return true;
		}

		internal void step()
		{
			try
			{
				while (!done)
				{
					if (stack.Count == 0) { done = true; break; }
					IEnumerator e = stack.Peek();
					if (!e.MoveNext()) { stack.Pop(); continue; }
					wait = e.Current;
					if (wait is IEnumerator n) { stack.Push(n); continue; }
					resumeFrame = Time.frameCount + (wait is WaitForEndOfFrame && !Engine.inEndOfFrame ? 0 : 1);
					if (wait is WaitForSeconds w) resumeTime = Time.t + w.seconds;
					return;
				}
			}
			catch (Exception ex)
			{
				done = true;
				Engine.logException(ex);
			}
			owner.routines.Remove(this);
			foreach (Coroutine c in Engine.coroutines.ToArray())
				if (c.wait == this && !c.done) c.step();
		}
	}
}
