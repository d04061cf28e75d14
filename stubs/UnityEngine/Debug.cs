// Stand-in for the Unity engine: Debug (one line each on standard output).
using System;

namespace UnityEngine {
	public class Debug {
		static string Text (object message) => message == null ? "Null" : message.ToString ();

		public static void Log (object message) => Console.Out.WriteLine (Text (message));
		public static void LogWarning (object message) => Console.Out.WriteLine ("Warning: " + Text (message));
		public static void LogError (object message) => Console.Out.WriteLine ("Error: " + Text (message));
		public static void Break () { }
		public static void DrawLine (Vector3 start, Vector3 end, Color color, float duration) { }
	}
}
