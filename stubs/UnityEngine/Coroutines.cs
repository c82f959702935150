// Stands in for Unity's coroutines: yield instructions, Coroutine, AsyncOperation, CustomYieldInstruction, and the runner.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	/// <summary>
	/// Only isDone and progress exist here; Unity's completed event, priority and
	/// allowSceneActivation are absent.
	/// </summary>
	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal Coroutines.Phase phase;
		internal int readyFrame;
		internal double resumeAt;
		internal bool done;
	}

	internal static class Coroutines
	{
		internal enum Phase { Normal, EndOfFrame }
		internal static readonly List<Coroutine> all = new List<Coroutine>();
		static Phase? running;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if ((object)owner.go == null || !owner.go.Live)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, routine = routine, method = method };
			co.stack.Push(routine);
			all.Add(co);
			Advance(co);
			return co;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine co in all)
				if (!co.done && ReferenceEquals(co.owner, owner) && which(co)) co.done = true;
		}

		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				if (co.stack.Count == 0) { co.done = true; return; }
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.done = true; return; }
				if (co.done) return;
				if (!moved) { co.stack.Pop(); continue; }
				object cur = top.Current;
				if (cur is IEnumerator ie) { co.stack.Push(ie); continue; }
				co.wait = cur;
				co.phase = Phase.Normal;
				co.readyFrame = Time.frameCount + 1;
				if (cur is WaitForSeconds w) co.resumeAt = Time.time + (double)w.seconds;
				else if (cur is WaitForEndOfFrame)
				{
					co.phase = Phase.EndOfFrame;
					if (running != Phase.EndOfFrame) co.readyFrame = Time.frameCount;
				}
				return;
			}
		}

		static bool Ready(Coroutine co)
		{
			switch (co.wait)
			{
				case WaitForSeconds _: return Time.time + 1e-4 >= co.resumeAt;
				case Coroutine c: return c.done;
				case AsyncOperation a: return a.isDone;
				default: return true;
			}
		}

		internal static void Resume(Phase phase)
		{
			running = phase;
			try
			{
				foreach (Coroutine co in all.ToArray())
				{
					if (co.done || co.phase != phase || Time.frameCount < co.readyFrame) continue;
					if (co.owner.destroyed || !co.owner.go.Live) { co.done = true; continue; }
					if (Ready(co)) Advance(co);
				}
				all.RemoveAll(c => c.done);
			}
			finally { running = null; }
		}
	}
}
