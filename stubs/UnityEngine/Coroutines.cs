// Stand-in for the engine's coroutine types (the engine is not here): yield instructions and the Coroutine handle.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, EndOfFrame, FixedUpdate, Custom, Routine }

		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		internal readonly string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal Wait wait;
		internal int waitFrame;
		internal double waitUntil;
		internal CustomYieldInstruction custom;
		internal Coroutine awaited;

		internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
		{
			this.owner = owner;
			this.root = root;
			this.methodName = methodName;
			stack.Push(root);
		}

		internal void Stop()
		{
			done = true;
			EngineLoop.coroutines.Remove(this);
		}

		/// <summary>Runs the routine until its next yield and records what it waits for.</summary>
		internal void Step()
		{
			while (!done)
			{
				var top = stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Stop(); return; }
				if (done) return;
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0) { Stop(); return; }
					continue;
				}
				var y = top.Current;
				waitFrame = Time.frameCount;
				if (y is CustomYieldInstruction c) { wait = Wait.Custom; custom = c; }
				else if (y is IEnumerator nested) { stack.Push(nested); continue; }
				else if (y is WaitForSeconds s) { wait = Wait.Seconds; waitUntil = Time.timeD + s.seconds; }
				else if (y is WaitForEndOfFrame) wait = Wait.EndOfFrame;
				else if (y is WaitForFixedUpdate) wait = Wait.FixedUpdate;
				else if (y is Coroutine r) { wait = Wait.Routine; awaited = r; }
				else wait = Wait.Frame;
				return;
			}
		}
	}
}
