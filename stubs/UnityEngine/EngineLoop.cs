// Stand-in for the Unity engine: EngineLoop, the frame loop that the host (play, tests) drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine {
	public static class EngineLoop {
		internal const float Step = 0.02f;
		internal static List<GameObject> scene = new List<GameObject> ();
		internal static List<MonoBehaviour> pendingStart = new List<MonoBehaviour> ();
		static List<MonoBehaviour> updaters = new List<MonoBehaviour> (), fixedUpdaters = new List<MonoBehaviour> ();
		internal static List<Coroutine> waiting = new List<Coroutine> (), endOfFrame = new List<Coroutine> ();
		static List<Coroutine> spare = new List<Coroutine> ();
		internal static List<Object> destroyQueue = new List<Object> ();
		internal static int frame, levelFrame;
		static bool loadPending, anyDestroyed;
		internal static bool running;
		internal static readonly Stopwatch clock = Stopwatch.StartNew ();

		internal static double Now => frame * (double)Step;

		public static string sceneAsked { get; private set; }

		public static IEnumerable<GameObject> Objects {
			get {
				for (int i = 0; i < scene.Count; i++)
					if (!scene[i].destroyed) yield return scene[i];
			}
		}

		public static void PressKey (KeyCode k) => Input.PressKey (k);
		public static void PressMouse (int button) => Input.PressMouse (button);
		public static void SetAxis (string name, float value) => Input.SetAxis (name, value);

		public static void Run (int frames) {
			for (int i = 0; i < frames; i++)
				Frame ();
		}

		public static void Clear () {
			foreach (GameObject g in scene) {
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			scene = new List<GameObject> ();
			pendingStart.Clear ();
			updaters.Clear ();
			fixedUpdaters.Clear ();
			waiting.Clear ();
			endOfFrame.Clear ();
			destroyQueue.Clear ();
			frame = levelFrame = 0;
			sceneAsked = null;
			loadPending = running = false;
			Input.Reset ();
		}

		internal static void AskScene (string name) {
			sceneAsked = name;
			loadPending = true;
		}

		static void Frame () {
			running = true;
			Input.BeginFrame ();
			RunStarts ();
			// This stub runs exactly one FixedUpdate pass and one physics step per frame with a
			// fixed 0.02 second step; Unity may run none or several fixed steps in a frame,
			// depending on elapsed time.
			CallAll (fixedUpdaters, b => Messages.Of (b.GetType ()).fixedUpdate);
			Physics.FixedStep ();
			// No LateUpdate pass follows Update in this stub, while Unity calls LateUpdate after
			// every Update pass.
			CallAll (updaters, b => Messages.Of (b.GetType ()).update);
			Resume (ref waiting, c => c.frame < frame && Now + 1e-6 >= c.due);
			Resume (ref endOfFrame, c => true);
			Destroys ();
			if (loadPending) {
				loadPending = false;
				foreach (GameObject g in scene.ToArray ())
					if (g.m_Transform.m_Parent == null && !g.keep) DestroyNow (g);
				Destroys ();
				levelFrame = frame + 1;
			}
			if (anyDestroyed) {
				anyDestroyed = false;
				scene.RemoveAll (g => g.destroyed);
				updaters.RemoveAll (b => b.destroyed);
				fixedUpdaters.RemoveAll (b => b.destroyed);
			}
			Input.EndFrame ();
			running = false;
			frame++;
		}

		static void RunStarts () {
			var keep = new List<MonoBehaviour> ();
			for (int i = 0; i < pendingStart.Count; i++) {
				MonoBehaviour b = pendingStart[i];
				if (b.destroyed) continue;
				if (!b.awoken || !b.enabled || !b.go.activeInHierarchy) {
					keep.Add (b);
					continue;
				}
				b.started = true;
				Messages m = Messages.Of (b.GetType ());
				if (m.update != null) updaters.Add (b);
				if (m.fixedUpdate != null) fixedUpdaters.Add (b);
				if (Call (b, m.start) is IEnumerator routine)
					b.StartCoroutine (routine);
			}
			pendingStart = keep;
		}

		static void CallAll (List<MonoBehaviour> list, Func<MonoBehaviour, MethodInfo> method) {
			int n = list.Count;
			for (int i = 0; i < n; i++) {
				MonoBehaviour b = list[i];
				if (!b.destroyed && b.enabled && b.go.activeInHierarchy)
					Call (b, method (b));
			}
		}

		static void Resume (ref List<Coroutine> list, Predicate<Coroutine> ready) {
			List<Coroutine> current = list;
			spare.Clear ();
			list = spare;
			spare = current;
			foreach (Coroutine c in current) {
				if (c.stopped) continue;
				if (ready (c)) c.Step ();
				else list.Add (c);
			}
		}

		internal static void Awake (MonoBehaviour b) {
			b.awoken = true;
			Call (b, Messages.Of (b.GetType ()).awake);
		}

		internal static void AwakeTree (GameObject g) {
			if (!g.activeInHierarchy) return;
			for (int i = 0; i < g.components.Count; i++)
				if (g.components[i] is MonoBehaviour b && !b.awoken && g.activeInHierarchy)
					Awake (b);
			foreach (Transform child in g.m_Transform.children.ToArray ())
				AwakeTree (child.go);
		}

		internal static void Register (GameObject g) {
			g.inScene = true;
			scene.Add (g);
			foreach (Component c in g.components)
				if (c is MonoBehaviour b) pendingStart.Add (b);
			foreach (Transform child in g.m_Transform.children)
				Register (child.go);
		}

		static void Destroys () {
			while (destroyQueue.Count > 0) {
				Object[] batch = destroyQueue.ToArray ();
				destroyQueue.Clear ();
				foreach (Object o in batch)
					DestroyNow (o);
			}
		}

		static void DestroyNow (Object o) {
			if (o.destroyed) return;
			anyDestroyed = true;
			if (o is GameObject g) {
				foreach (Component c in g.components.ToArray ())
					DestroyComponent (c);
				foreach (Transform child in g.m_Transform.children.ToArray ())
					DestroyNow (child.go);
				g.m_Transform.m_Parent?.children.Remove (g.m_Transform);
				g.destroyed = true;
			} else if (o is Component c && !(c is Transform)) {
				c.go.components.Remove (c);
				DestroyComponent (c);
			} else {
				o.destroyed = true;
			}
		}

		static void DestroyComponent (Component c) {
			if (c is MonoBehaviour b) {
				b.StopAllCoroutines ();
				if (b.awoken) Call (b, Messages.Of (b.GetType ()).onDestroy);
			}
			c.destroyed = true;
		}

		internal static object Call (object target, MethodInfo m, object[] args = null) {
			if (m == null) return null;
			try {
				return m.Invoke (target, BindingFlags.DoNotWrapExceptions, null, args, null);
			} catch (Exception e) {
				Report (e);
				return null;
			}
		}

		internal static void Report (Exception e) {
			string[] stack = (e.StackTrace ?? "").Split ('\n');
			// Only the exception type, message and first stack line are logged in this stub, while
			// Unity's console keeps the full stack trace.
			Debug.LogError (e.GetType ().Name + ": " + e.Message + " " + stack[0].Trim ());
		}
	}

	sealed class Messages {
		static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages> ();
		readonly Type type;
		readonly Dictionary<string, MethodInfo> found = new Dictionary<string, MethodInfo> ();
		internal readonly MethodInfo awake, start, update, fixedUpdate, onDestroy;

		Messages (Type type) {
			this.type = type;
			awake = Plain (Find ("Awake"));
			start = Plain (Find ("Start"));
			update = Plain (Find ("Update"));
			fixedUpdate = Plain (Find ("FixedUpdate"));
			onDestroy = Plain (Find ("OnDestroy"));
		}

		static MethodInfo Plain (MethodInfo m) => m != null && m.GetParameters ().Length == 0 ? m : null;

		internal static Messages Of (Type type) {
			if (!cache.TryGetValue (type, out Messages m))
				cache[type] = m = new Messages (type);
			return m;
		}

		internal MethodInfo Find (string name) {
			if (found.TryGetValue (name, out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t.Assembly != typeof (Messages).Assembly; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods (BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (mi.Name == name && !mi.IsGenericMethod && mi.GetParameters ().Length <= 1) {
						m = mi;
						break;
					}
			return found[name] = m;
		}
	}
}
