// Engine stand-in: Unity's coroutine types (Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Unity also has WaitForSecondsRealtime, WaitUntil and WaitWhile; this stub defines none of
	/// them, so waiting on a condition needs a CustomYieldInstruction subclass.
	/// </summary>
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	// A running coroutine: a stack of enumerators (nested ones run inside it) and what it waits for.
	public sealed class Coroutine : YieldInstruction {
		internal enum Wait { None, NextFrame, Seconds, EndOfFrame, FixedUpdate, Routine, Custom }
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal Wait wait;
		internal int waitFrame;
		double resumeAt;
		Coroutine waitRoutine;
		CustomYieldInstruction waitCustom;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal bool Ready(Wait phase) {
			if (done) return false;
			switch (wait) {
				case Wait.NextFrame: return phase == Wait.NextFrame && Time.frameCount > waitFrame;
				case Wait.Seconds: return phase == Wait.NextFrame && Time.frameCount > waitFrame && Time.timeD >= resumeAt;
				case Wait.Routine: return phase == Wait.NextFrame && waitRoutine.done;
				case Wait.Custom: return phase == Wait.NextFrame && !waitCustom.keepWaiting;
				default: return wait == phase;
			}
		}

		internal void Stop() {
			done = true;
			owner.coroutines.Remove(this);
		}

		internal void Advance() {
			wait = Wait.None;
			while (!done) {
				var top = stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					Stop();
					return;
				}
				if (done) return;
				if (!more) {
					stack.Pop();
					if (stack.Count == 0) { Stop(); return; }
					continue;
				}
				waitFrame = Time.frameCount;
				switch (top.Current) {
					case WaitForSeconds s: wait = Wait.Seconds; resumeAt = Time.timeD + s.m_Seconds; return;
					case WaitForEndOfFrame _: wait = Wait.EndOfFrame; return;
					case WaitForFixedUpdate _: wait = Wait.FixedUpdate; return;
					case Coroutine c: if (c.done) continue; wait = Wait.Routine; waitRoutine = c; return;
					case CustomYieldInstruction y: if (!y.keepWaiting) continue; wait = Wait.Custom; waitCustom = y; return;
					case IEnumerator nested: stack.Push(nested); continue;
					default: wait = Wait.NextFrame; return;
				}
			}
		}
	}
}
