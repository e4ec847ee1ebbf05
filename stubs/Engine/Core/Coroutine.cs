// Stand-in for the engine's coroutines and yield instructions: resumed by the frame loop on game time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// An IEnumerator that keeps a coroutine waiting while keepWaiting is true.
	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction {
		enum Wait { Frame, Seconds, EndOfFrame, Routine, Custom }
		readonly MonoBehaviour owner;
		readonly List<IEnumerator> stack = new List<IEnumerator>(2);
		internal bool done;
		Wait wait;
		int waitFrame;
		double until;
		Coroutine awaited;
		CustomYieldInstruction custom;
		List<Coroutine> waiters;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Add(routine); }

		internal bool Ready(bool endOfFrame) {
			switch (wait) {
				case Wait.Frame: return !endOfFrame && EngineCore.frame > waitFrame;
				case Wait.Seconds: return !endOfFrame && EngineCore.frame > waitFrame && Time.timeD >= until;
				case Wait.EndOfFrame: return endOfFrame && EngineCore.frame > waitFrame;
				case Wait.Custom: return !endOfFrame && EngineCore.frame > waitFrame && !custom.keepWaiting;
				default: return !endOfFrame && awaited.done;
			}
		}

		internal void Stop() {
			if (done) return;
			done = true;
			if ((object)owner != null && owner.routines != null) owner.routines.Remove(this);
		}

		// A routine waiting for this one goes on at once, in the same frame.
		void Finish() {
			Stop();
			if (waiters == null) return;
			foreach (var w in waiters) if (!w.done && w.wait == Wait.Routine && w.awaited == this) w.Step();
			waiters = null;
		}

		// Runs the routine up to its next yield and records what it waits for.
		internal void Step() {
			while (!done) {
				var top = stack[stack.Count - 1];
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Stop(); return; }
				if (done) return;
				if (!more) {
					stack.RemoveAt(stack.Count - 1);
					if (stack.Count == 0) { Finish(); return; }
					continue;
				}
				var y = top.Current;
				waitFrame = EngineCore.frame;
				if (y is WaitForSeconds) { wait = Wait.Seconds; until = Time.timeD + ((WaitForSeconds)y).seconds; return; }
				if (y is WaitForEndOfFrame) { wait = Wait.EndOfFrame; if (!EngineCore.inEndOfFrame) waitFrame--; return; }
				var c = y as Coroutine;
				if (c != null) {
					if (c.done) continue;
					wait = Wait.Routine; awaited = c;
					(c.waiters ?? (c.waiters = new List<Coroutine>())).Add(this);
					return;
				}
				// A custom instruction (e.g. WWW) is checked from the next frame on, as the engine does.
				custom = y as CustomYieldInstruction;
				if (custom != null) { wait = Wait.Custom; return; }
				var e2 = y as IEnumerator;
				if (e2 != null) { stack.Add(e2); continue; }
				wait = Wait.Frame;
				return;
			}
		}
	}
}
