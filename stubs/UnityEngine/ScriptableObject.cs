// Stand-in for the Unity engine: ScriptableObject (data assets).
using System;

namespace UnityEngine {
	public class ScriptableObject : Object {
		public static T CreateInstance<T> () where T : ScriptableObject => (T)CreateInstance (typeof (T));

		internal static ScriptableObject CreateInstance (Type type) {
			var o = (ScriptableObject)Activator.CreateInstance (type, true);
			EngineLoop.Call (o, Messages.Of (type).awake);
			return o;
		}
	}
}
