// Stand-in for Unity's coroutine types UnityEngine.YieldInstruction, Coroutine, WaitForSeconds,
// WaitForEndOfFrame and AsyncOperation, and the scheduler that resumes coroutines each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;

		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }

		public float progress { get; internal set; }

		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { NextFrame, Seconds, EndOfFrame, Routine, Operation }

		internal readonly MonoBehaviour _owner;
		internal readonly IEnumerator _routine;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal readonly List<Coroutine> _waiters = new List<Coroutine>();
		internal bool _done;
		internal Wait _wait;
		internal int _frame;
		internal double _until;
		internal AsyncOperation _operation;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			_owner = owner;
			_routine = routine;
			_stack.Push(routine);
		}
	}

	// The coroutine scheduler (internal to the stand-in).
	internal static class Coroutines
	{
		static readonly List<Coroutine> _all = new List<Coroutine>();

		internal static void Clear()
		{
			foreach (Coroutine co in _all)
				co._done = true;
			_all.Clear();
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				throw new NullReferenceException("routine is null");
			if (!owner._go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!", owner);
				return null;
			}
			Coroutine co = new Coroutine(owner, routine);
			owner._coroutines.Add(co);
			_all.Add(co);
			Resume(co);
			return co;
		}

		internal static void Stop(Coroutine co)
		{
			co._done = true;
			co._owner._coroutines.Remove(co);
		}

		static void Finish(Coroutine co)
		{
			Stop(co);
			foreach (Coroutine w in co._waiters.ToArray())
				if (!w._done && w._wait == Coroutine.Wait.Routine)
					Resume(w);
			co._waiters.Clear();
		}

		// Runs the coroutine up to its next yield and records what it waits for.
		static void Resume(Coroutine co)
		{
			while (!co._done)
			{
				IEnumerator top = co._stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e, co._owner);
					Finish(co);
					return;
				}
				if (co._done)
					return;
				if (!more)
				{
					co._stack.Pop();
					if (co._stack.Count == 0)
					{
						Finish(co);
						return;
					}
					continue;
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null)
				{
					co._stack.Push(nested);
					continue;
				}
				Coroutine inner = y as Coroutine;
				if (!(inner is null))
				{
					if (inner._done)
						continue;
					co._wait = Coroutine.Wait.Routine;
					inner._waiters.Add(co);
					return;
				}
				co._frame = Time.frameCount + 1;
				WaitForSeconds seconds = y as WaitForSeconds;
				AsyncOperation op = y as AsyncOperation;
				if (!(seconds is null))
				{
					co._wait = Coroutine.Wait.Seconds;
					co._until = Time._time + seconds._seconds;
				}
				else if (y is WaitForEndOfFrame)
				{
					co._wait = Coroutine.Wait.EndOfFrame;
					if (Engine.Stepping && !Engine.InEndOfFrame)
						co._frame = Time.frameCount;
				}
				else if (!(op is null))
				{
					co._wait = Coroutine.Wait.Operation;
					co._operation = op;
				}
				else
				{
					co._wait = Coroutine.Wait.NextFrame;
				}
				return;
			}
		}

		// After Update: coroutines waiting for a frame, a time or an operation.
		internal static void RunFrame()
		{
			int n = _all.Count;
			for (int i = 0; i < n; i++)
			{
				Coroutine co = _all[i];
				if (co._done || Time.frameCount < co._frame)
					continue;
				bool ready;
				switch (co._wait)
				{
					case Coroutine.Wait.NextFrame: ready = true; break;
					case Coroutine.Wait.Seconds: ready = Time._time >= co._until - 1e-5; break;
					case Coroutine.Wait.Operation: ready = co._operation.isDone; break;
					default: ready = false; break;
				}
				if (ready)
					Resume(co);
			}
			_all.RemoveAll(c => c._done);
		}

		internal static void RunEndOfFrame()
		{
			int n = _all.Count;
			for (int i = 0; i < n; i++)
			{
				Coroutine co = _all[i];
				if (!co._done && co._wait == Coroutine.Wait.EndOfFrame && Time.frameCount >= co._frame)
					Resume(co);
			}
			_all.RemoveAll(c => c._done);
		}
	}
}
