// Stand-in for the Unity engine: builds prefabs and assets from the JSON resource files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
	static class JsonLoader {
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type> ();
		static readonly HashSet<Assembly> indexed = new HashSet<Assembly> ();
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static Object Load (string path, string file, Dictionary<string, Object> cache) {
			var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			using JsonDocument doc = JsonDocument.Parse (File.ReadAllText (file), options);
			JsonElement e = doc.RootElement;
			string fileName = Path.GetFileName (path);
			if (e.TryGetProperty ("type", out JsonElement type)) {
				Type t = FindType (type.GetString (), path);
				Object asset = typeof (ScriptableObject).IsAssignableFrom (t) ? ScriptableObject.CreateInstance (t) : (Object)Activator.CreateInstance (t, true);
				asset.name = fileName;
				cache[path] = asset;
				Fill (asset, e, null, path);
				return asset;
			}
			var fills = new List<(Component, JsonElement)> ();
			GameObject root = Build (e, null, fileName, fills, path);
			cache[path] = root;
			foreach ((Component c, JsonElement ce) in fills)
				Fill (c, ce, root, path);
			return root;
		}

		static GameObject Build (JsonElement e, Transform parent, string name, List<(Component, JsonElement)> fills, string path) {
			JsonElement[] comps = e.TryGetProperty ("components", out JsonElement ca) ? ca.EnumerateArray ().ToArray () : new JsonElement[0];
			Type[] compTypes = comps.Select (c => FindType (c.GetProperty ("type").GetString (), path)).ToArray ();
			bool rect = compTypes.Any (t => t == typeof (RectTransform) || t.Namespace == "UnityEngine.UI");
			var g = new GameObject (e.TryGetProperty ("name", out JsonElement n) ? n.GetString () : name, rect, false);
			Transform tr = g.m_Transform;
			if (parent != null) {
				tr.m_Parent = parent;
				parent.children.Add (tr);
			}
			if (e.TryGetProperty ("position", out JsonElement p)) tr.lp = (Vector3)Value (p, typeof (Vector3), null, path);
			if (e.TryGetProperty ("rotation", out JsonElement r)) tr.lr = Quaternion.Euler ((Vector3)Value (r, typeof (Vector3), null, path));
			if (e.TryGetProperty ("scale", out JsonElement s)) tr.ls = (Vector3)Value (s, typeof (Vector3), null, path);
			if (e.TryGetProperty ("active", out JsonElement a)) g.selfActive = a.GetBoolean ();
			for (int i = 0; i < comps.Length; i++)
				fills.Add ((typeof (Transform).IsAssignableFrom (compTypes[i]) ? tr : g.AddComponent (compTypes[i]), comps[i]));
			if (e.TryGetProperty ("children", out JsonElement children))
				foreach (JsonElement child in children.EnumerateArray ())
					Build (child, tr, "GameObject", fills, path);
			return g;
		}

		static void Fill (object target, JsonElement e, GameObject root, string path) {
			Type type = target.GetType ();
			foreach (JsonProperty p in e.EnumerateObject ()) {
				if (p.Name == "type") continue;
				// Public fields are set even when readonly or marked NonSerialized, which Unity's
				// serialization leaves alone.
				FieldInfo f = type.GetField (p.Name, BindingFlags.Instance | BindingFlags.Public);
				// Writable public properties are set too, while Unity restores only fields.
				PropertyInfo pr = f != null ? null : type.GetProperties (BindingFlags.Instance | BindingFlags.Public).FirstOrDefault (x => x.Name == p.Name && x.CanWrite);
				for (Type t = type; f == null && pr == null && t != null; t = t.BaseType)
					f = t.GetField (p.Name, Members | BindingFlags.DeclaredOnly);
				// An unknown name throws in this stub, whereas Unity silently skips serialized
				// data that matches no field.
				if (f == null && pr == null)
					throw new InvalidDataException ($"Resources/{path}: {type.Name} has no field {p.Name}");
				if (f != null) f.SetValue (target, Value (p.Value, f.FieldType, root, path));
				else pr.SetValue (target, Value (p.Value, pr.PropertyType, root, path));
			}
		}

		static object Value (JsonElement v, Type t, GameObject root, string path) {
			if (v.ValueKind == JsonValueKind.Null) return null;
			if (t == typeof (string)) return v.ValueKind == JsonValueKind.String ? v.GetString () : v.GetRawText ();
			if (t == typeof (bool)) return v.GetBoolean ();
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse (t, v.GetString ()) : Enum.ToObject (t, v.GetInt64 ());
			if (t.IsPrimitive) return Convert.ChangeType (v.GetDouble (), t, CultureInfo.InvariantCulture);
			if (typeof (Object).IsAssignableFrom (t)) return Reference (v.GetString (), t, root, path);
			if (t == typeof (AnimationCurve))
				return new AnimationCurve (v.EnumerateArray ().Select (k => new Keyframe (k[0].GetSingle (), k[1].GetSingle ())).ToArray ());
			if (t.IsArray) {
				var array = Array.CreateInstance (t.GetElementType (), v.GetArrayLength ());
				int i = 0;
				foreach (JsonElement x in v.EnumerateArray ())
					array.SetValue (Value (x, t.GetElementType (), root, path), i++);
				return array;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof (List<>)) {
				var list = (IList)Activator.CreateInstance (t);
				foreach (JsonElement x in v.EnumerateArray ())
					list.Add (Value (x, t.GetGenericArguments ()[0], root, path));
				return list;
			}
			if (v.ValueKind == JsonValueKind.Array) {
				float[] n = v.EnumerateArray ().Select (x => x.GetSingle ()).ToArray ();
				if (t == typeof (Quaternion) && n.Length == 3) return Quaternion.Euler (n[0], n[1], n[2]);
				ConstructorInfo ctor = t.GetConstructors ().First (c => c.GetParameters ().Length == n.Length && c.GetParameters ().All (q => q.ParameterType.IsPrimitive));
				return ctor.Invoke (ctor.GetParameters ().Select ((q, i) => Convert.ChangeType (n[i], q.ParameterType, CultureInfo.InvariantCulture)).ToArray ());
			}
			object o = Activator.CreateInstance (t, true);
			Fill (o, v, root, path);
			return o;
		}

		static Object Reference (string s, Type t, GameObject root, string path) {
			Object found;
			if (s.StartsWith ("@")) {
				found = Resources.Fit (Resources.Load (s.Substring (1)), t);
			} else {
				int hash = s.IndexOf ('#');
				GameObject g = root;
				foreach (string step in (hash < 0 ? s : s.Substring (0, hash)).Split ('/', StringSplitOptions.RemoveEmptyEntries))
					g = g?.m_Transform.children.Select (c => c.go).FirstOrDefault (c => c.m_Name == step);
				if (g == null || hash < 0) found = g == null ? null : Resources.Fit (g, t);
				else found = g.components.FirstOrDefault (c => c.GetType ().Name == s.Substring (hash + 1)) ?? g.GetComponent (FindType (s.Substring (hash + 1), path));
			}
			if (found == null || !t.IsInstanceOfType (found))
				throw new InvalidDataException ($"Resources/{path}: \"{s}\" is no {t.Name}");
			return found;
		}

		static Type FindType (string name, string path) {
			if (types.TryGetValue (name, out Type t)) return t;
			var seen = new HashSet<string> ();
			var queue = new Queue<Assembly> (AppDomain.CurrentDomain.GetAssemblies ());
			while (queue.Count > 0) {
				Assembly a = queue.Dequeue ();
				if (!seen.Add (a.FullName)) continue;
				AssemblyName[] refs = a.GetReferencedAssemblies ();
				if ((a == typeof (Object).Assembly || refs.Any (r => r.Name == "UnityEngine")) && indexed.Add (a))
					foreach (Type x in a.GetTypes ())
						if (!x.IsNested && (x.Namespace == null || x.Namespace == "UnityEngine" || x.Namespace == "UnityEngine.UI") && !types.ContainsKey (x.Name))
							types[x.Name] = x;
				if (types.TryGetValue (name, out t)) return t;
				foreach (AssemblyName r in refs)
					if (!seen.Contains (r.FullName) && !r.Name.StartsWith ("System") && !r.Name.StartsWith ("Microsoft") && r.Name != "netstandard")
						try { queue.Enqueue (Assembly.Load (r)); } catch (IOException) { }
			}
			throw new InvalidDataException ($"Resources/{path}: no type {name}");
		}
	}
}
