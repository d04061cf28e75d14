// Stand-in for the Unity engine: coroutines and what they yield.
using System;
using System.Collections;

namespace UnityEngine {
	public class YieldInstruction {
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float m_Seconds;
		public WaitForSeconds (float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {
	}

	public sealed class Coroutine : YieldInstruction {
		readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal bool stopped;
		internal int frame;
		internal double due;

		internal Coroutine (MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
		}

		internal void Step () {
			bool more;
			try {
				more = routine.MoveNext ();
			} catch (Exception e) {
				EngineLoop.Report (e);
				more = false;
			}
			if (stopped) return;
			if (!more) {
				stopped = true;
				owner.routines.Remove (this);
				return;
			}
			frame = EngineLoop.running ? EngineLoop.frame : EngineLoop.frame - 1;
			object yielded = routine.Current;
			if (yielded is WaitForEndOfFrame) {
				EngineLoop.endOfFrame.Add (this);
			} else {
				// Any other value, a yielded Coroutine included, waits zero seconds in this stub,
				// while Unity waits for a yielded coroutine to finish.
				due = EngineLoop.Now + (yielded is WaitForSeconds w ? w.m_Seconds : 0.0);
				EngineLoop.waiting.Add (this);
			}
		}
	}
}
