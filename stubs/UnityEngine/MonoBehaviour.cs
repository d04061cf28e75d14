// Stand-in for the Unity engine: MonoBehaviour (scripts: messages and coroutines).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		internal readonly List<Coroutine> routines = new List<Coroutine> ();

		public Coroutine StartCoroutine (IEnumerator routine) {
			if (!go.activeInHierarchy) {
				Debug.LogWarning ("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine (this, routine);
			routines.Add (c);
			c.Step ();
			return c;
		}

		public void StopAllCoroutines () {
			foreach (Coroutine c in routines)
				c.stopped = true;
			routines.Clear ();
		}
	}
}
