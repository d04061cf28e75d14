// Stand-in for the Unity engine: Resources (reads Resources/<path>.json or .txt beside the running program).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public sealed class Resources {
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object> ();
		static string Root => Path.Combine (AppContext.BaseDirectory, "Resources");

		public static T Load<T> (string path) where T : Object => Fit (Load (path), typeof (T)) as T;

		public static T[] LoadAll<T> (string path) where T : Object {
			string dir = Path.Combine (Root, path);
			if (!Directory.Exists (dir)) return new T[0];
			return Directory.GetFiles (dir)
				.Where (f => f.EndsWith (".json") || f.EndsWith (".txt"))
				.Select (Path.GetFileNameWithoutExtension).Distinct ().OrderBy (n => n, StringComparer.Ordinal)
				.Select (n => Load<T> (path.Length == 0 ? n : path.TrimEnd ('/') + "/" + n))
				.Where (o => o != null).ToArray ();
		}

		internal static Object Load (string path) {
			if (cache.TryGetValue (path, out Object o)) return o;
			string file = Path.Combine (Root, path);
			if (File.Exists (file + ".json"))
				return JsonLoader.Load (path, file + ".json", cache);
			if (File.Exists (file + ".txt"))
				o = new TextAsset (File.ReadAllText (file + ".txt")) { name = Path.GetFileName (path) };
			// Misses and text files are cached too, a miss as null. Later calls for that path
			// return the cached value without looking at the disk again.
			return cache[path] = o;
		}

		internal static Object Fit (Object o, Type type) {
			if (type.IsInstanceOfType (o)) return o;
			return o is GameObject g && typeof (Component).IsAssignableFrom (type) ? g.GetComponent (type) : null;
		}
	}
}
