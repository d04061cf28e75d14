// Stand-in for the Unity engine: Input (state set by the host through EngineLoop).
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode {
		Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow
	}

	public class Input {
		static HashSet<KeyCode> keys = new HashSet<KeyCode> (), nextKeys = new HashSet<KeyCode> ();
		static HashSet<int> mouse = new HashSet<int> (), nextMouse = new HashSet<int> ();
		static HashSet<string> down = new HashSet<string> (), nextDown = new HashSet<string> ();
		static HashSet<string> up = new HashSet<string> (), nextUp = new HashSet<string> ();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float> ();

		/// <summary>
		/// An axis name that was never set gives 0 here, while Unity throws an ArgumentException
		/// for an axis the Input Manager does not define.
		/// </summary>
		public static float GetAxis (string axisName) => axes.TryGetValue (axisName, out float v) ? v : 0f;
		/// <summary>
		/// Same value as GetAxis, which Unity smooths and GetAxisRaw does not.
		/// </summary>
		public static float GetAxisRaw (string axisName) => GetAxis (axisName);
		public static bool GetButton (string buttonName) => GetAxis (buttonName) != 0f;
		public static bool GetButtonDown (string buttonName) => down.Contains (buttonName);
		public static bool GetButtonUp (string buttonName) => up.Contains (buttonName);
		public static bool GetKeyDown (KeyCode key) => keys.Contains (key);
		public static bool GetMouseButtonDown (int button) => mouse.Contains (button);

		internal static void PressKey (KeyCode key) => nextKeys.Add (key);
		internal static void PressMouse (int button) => nextMouse.Add (button);
		internal static void SetAxis (string name, float value) {
			if (value != 0f) nextDown.Add (name);
			else if (GetAxis (name) != 0f) nextUp.Add (name);
			axes[name] = value;
		}

		internal static void BeginFrame () {
			(keys, nextKeys) = (nextKeys, keys);
			(mouse, nextMouse) = (nextMouse, mouse);
			(down, nextDown) = (nextDown, down);
			(up, nextUp) = (nextUp, up);
		}

		internal static void EndFrame () {
			keys.Clear ();
			mouse.Clear ();
			down.Clear ();
			up.Clear ();
		}

		internal static void Reset () {
			EndFrame ();
			nextKeys.Clear ();
			nextMouse.Clear ();
			nextDown.Clear ();
			nextUp.Clear ();
			axes.Clear ();
		}
	}
}
