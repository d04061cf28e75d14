// Stand-in for the Unity engine: GameObject (components, active state, engine messages).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component> ();
		internal Transform m_Transform;
		internal bool selfActive = true, inScene, keep;

		/// <summary>
		/// Any int is stored in this stub; Unity accepts only layers 0 to 31 and reports an error
		/// otherwise.
		/// </summary>
		public int layer { get; set; }

		public GameObject (string name) : this (name, false, true) { }

		internal GameObject (string name, bool rect, bool scene) {
			m_Name = name;
			m_Transform = rect ? new RectTransform () : new Transform ();
			m_Transform.go = this;
			components.Add (m_Transform);
			if (scene) {
				inScene = true;
				EngineLoop.scene.Add (this);
			}
		}

		public Transform transform => m_Transform;
		public bool activeSelf => selfActive;
		public bool activeInHierarchy {
			get {
				if (!inScene) return false;
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (!t.go.selfActive) return false;
				return true;
			}
		}

		public void SetActive (bool value) {
			if (selfActive == value) return;
			bool was = activeInHierarchy;
			selfActive = value;
			ActiveChanged (was);
		}

		/// <summary>
		/// Toggling activity in this stub only stops coroutines or awakes components; OnEnable and
		/// OnDisable are not sent, while Unity sends both.
		/// </summary>
		internal void ActiveChanged (bool was) {
			bool now = activeInHierarchy;
			if (was && !now) StopCoroutines (this);
			else if (!was && now) EngineLoop.AwakeTree (this);
		}

		static void StopCoroutines (GameObject g) {
			foreach (Component c in g.components)
				if (c is MonoBehaviour b) b.StopAllCoroutines ();
			foreach (Transform child in g.m_Transform.children)
				StopCoroutines (child.go);
		}

		public T AddComponent<T> () where T : Component => (T)AddComponent (typeof (T));

		/// <summary>
		/// RequireComponent attributes on the type are not read in this stub, so no required
		/// component is added, while Unity adds missing required components.
		/// </summary>
		internal Component AddComponent (Type componentType) {
			if (componentType == typeof (RectTransform) || componentType.Namespace == "UnityEngine.UI")
				EnsureRectTransform ();
			if (componentType == typeof (RectTransform)) return m_Transform;
			var c = (Component)Activator.CreateInstance (componentType, true);
			c.go = this;
			components.Add (c);
			if (inScene && c is MonoBehaviour b) {
				EngineLoop.pendingStart.Add (b);
				if (activeInHierarchy) EngineLoop.Awake (b);
			}
			return c;
		}

		void EnsureRectTransform () {
			Transform old = m_Transform;
			if (old is RectTransform) return;
			var r = new RectTransform { go = this, lp = old.lp, lr = old.lr, ls = old.ls, m_Parent = old.m_Parent };
			r.children.AddRange (old.children);
			foreach (Transform child in r.children) child.m_Parent = r;
			if (r.m_Parent != null) r.m_Parent.children[r.m_Parent.children.IndexOf (old)] = r;
			components[components.IndexOf (old)] = r;
			m_Transform = r;
			old.destroyed = true;
		}

		public T GetComponent<T> () {
			foreach (Component c in components)
				if (c is T t) return t;
			return default;
		}

		internal Component GetComponent (Type type) {
			foreach (Component c in components)
				if (type.IsInstanceOfType (c)) return c;
			return null;
		}

		internal T GetComponentInChildren<T> (bool includeInactive) {
			T[] all = GetComponentsInChildren<T> (includeInactive);
			return all.Length > 0 ? all[0] : default;
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive) {
			var list = new List<T> ();
			Collect (this, includeInactive, list);
			return list.ToArray ();
		}

		static void Collect<T> (GameObject g, bool includeInactive, List<T> list) {
			if (!includeInactive && !g.selfActive) return;
			foreach (Component c in g.components)
				if (c is T t) list.Add (t);
			foreach (Transform child in g.m_Transform.children)
				Collect (child.go, includeInactive, list);
		}

		internal void SendEngineMessage (string method, object arg) {
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray ())
				if (c is MonoBehaviour b && !b.destroyed) {
					MethodInfo m = Messages.Of (b.GetType ()).Find (method);
					EngineLoop.Call (b, m, m != null && m.GetParameters ().Length == 1 ? new[] { arg } : null);
				}
		}
	}
}
