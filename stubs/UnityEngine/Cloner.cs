// Stand-in for the Unity engine: Instantiate's copy of objects and their serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	static class Cloner {
		static readonly Dictionary<Type, FieldInfo[]> plans = new Dictionary<Type, FieldInfo[]> ();
		static readonly Assembly engine = typeof (Object).Assembly;

		internal static Object Instantiate (Object original, bool posed, Vector3 position, Quaternion rotation) {
			GameObject src = original as GameObject ?? (original as Component)?.go;
			var map = new Dictionary<Object, Object> ();
			if (src == null) {
				var copy = (Object)Activator.CreateInstance (original.GetType (), true);
				CopyFields (original, copy, map);
				copy.name = original.name + "(Clone)";
				if (copy is ScriptableObject) EngineLoop.Call (copy, Messages.Of (copy.GetType ()).awake);
				return copy;
			}
			var pairs = new List<(Component, Component)> ();
			GameObject root = Tree (src, null, map, pairs);
			foreach ((Component from, Component to) in pairs)
				CopyFields (from, to, map);
			root.m_Name = src.m_Name + "(Clone)";
			root.m_Transform.lp = posed ? position : src.m_Transform.position;
			root.m_Transform.lr = posed ? rotation : src.m_Transform.rotation;
			EngineLoop.Register (root);
			EngineLoop.AwakeTree (root);
			return map[original];
		}

		static GameObject Tree (GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs) {
			var g = new GameObject (src.m_Name, src.m_Transform is RectTransform, false) { selfActive = src.selfActive, layer = src.layer };
			Transform t = g.m_Transform, st = src.m_Transform;
			t.lp = st.lp;
			t.lr = st.lr;
			t.ls = st.ls;
			if (parent != null) {
				t.m_Parent = parent;
				parent.children.Add (t);
			}
			map[src] = g;
			map[st] = t;
			foreach (Component c in src.components) {
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance (c.GetType (), true);
				copy.go = g;
				g.components.Add (copy);
				map[c] = copy;
				pairs.Add ((c, copy));
			}
			foreach (Transform child in st.children)
				Tree (child.go, t, map, pairs);
			return g;
		}

		static void CopyFields (object from, object to, Dictionary<Object, Object> map) {
			foreach (FieldInfo f in Plan (from.GetType ()))
				f.SetValue (to, Copy (f.GetValue (from), map));
		}

		static FieldInfo[] Plan (Type type) {
			if (plans.TryGetValue (type, out FieldInfo[] plan)) return plan;
			var list = new List<FieldInfo> ();
			for (Type t = type; t != null; t = t.BaseType) {
				if (t == typeof (Object) || t == typeof (Component) || t == typeof (MonoBehaviour)) continue;
				foreach (FieldInfo f in t.GetFields (BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (f.IsDefined (typeof (NonSerializedAttribute)) || typeof (Delegate).IsAssignableFrom (f.FieldType)) continue;
					if (t.Assembly == engine || !f.IsInitOnly && (f.IsPublic || f.IsDefined (typeof (SerializeField))) && Serializable (f.FieldType))
						list.Add (f);
				}
			}
			return plans[type] = list.ToArray ();
		}

		static bool Serializable (Type t) {
			// Nested collections such as int[][] or List<List<int>> pass this check in this stub,
			// while Unity does not serialize them.
			if (t.IsArray) return t.GetArrayRank () == 1 && Serializable (t.GetElementType ());
			if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof (List<>)) return Serializable (t.GetGenericArguments ()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof (string) || t.Assembly == engine || typeof (Object).IsAssignableFrom (t) || Plain (t);
		}

		static bool Plain (Type t) =>
			t.IsDefined (typeof (SerializableAttribute), false) && t.Assembly != engine && t.Assembly != typeof (object).Assembly
			&& !t.IsAbstract && !t.IsInterface;

		static object Copy (object value, Dictionary<Object, Object> map) {
			switch (value) {
			case null:
				// A null field stays null in the copy, whereas Unity gives a null
				// serializable-class, array or list field a default instance or empty collection.
				return null;
			case Object o:
				return map.TryGetValue (o, out Object m) ? m : o;
			case Array a:
				var array = Array.CreateInstance (a.GetType ().GetElementType (), a.Length);
				for (int i = 0; i < a.Length; i++)
					array.SetValue (Copy (a.GetValue (i), map), i);
				return array;
			case IList l when l.GetType ().IsGenericType && l.GetType ().GetGenericTypeDefinition () == typeof (List<>):
				var list = (IList)Activator.CreateInstance (l.GetType ());
				foreach (object e in l)
					list.Add (Copy (e, map));
				return list;
			}
			Type t = value.GetType ();
			if (!Plain (t)) return value;
			object copy = Activator.CreateInstance (t, true);
			CopyFields (value, copy, map);
			return copy;
		}
	}
}
