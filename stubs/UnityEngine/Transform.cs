// Stand-in for the Unity engine: Transform and RectTransform (local pose, world pose through the parent chain).
using System.Collections.Generic;

namespace UnityEngine {
	public enum Space {
		World = 0,
		Self = 1
	}

	/// <summary>
	/// Keeps only the local pose and works out world values by walking up the parent chain on every
	/// read. The SetParent overload with worldPositionStays and lossyScale are internal here,
	/// though public in Unity.
	/// </summary>
	public class Transform : Component {
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform> ();

		internal Transform () { }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles {
			get { return lr.eulerAngles; }
			set { lr = Quaternion.Euler (value); }
		}

		public Vector3 position {
			get { return m_Parent == null ? lp : m_Parent.TransformPoint (lp); }
			set { lp = m_Parent == null ? value : m_Parent.InverseTransformPoint (value); }
		}
		public Quaternion rotation {
			get { return m_Parent == null ? lr : m_Parent.rotation * lr; }
			set { lr = m_Parent == null ? value : Quaternion.Inverse (m_Parent.rotation) * value; }
		}
		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler (value); }
		}
		internal Vector3 lossyScale => m_Parent == null ? ls : Vector3.Scale (m_Parent.lossyScale, ls);

		public Vector3 forward {
			get { return rotation.Rotate (Vector3.forward); }
			set { rotation = Quaternion.LookRotation (value); }
		}
		public Vector3 up => rotation.Rotate (Vector3.up);
		public Vector3 right => rotation.Rotate (Vector3.right);

		public Transform parent {
			get { return m_Parent; }
			set { SetParent (value, true); }
		}
		public void SetParent (Transform parent) => SetParent (parent, true);
		internal void SetParent (Transform parent, bool worldPositionStays) {
			if (parent == m_Parent) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = go.activeInHierarchy;
			m_Parent?.children.Remove (this);
			m_Parent = parent;
			parent?.children.Add (this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				ls = parent == null ? scale : Divide (scale, parent.lossyScale);
			}
			go.ActiveChanged (was);
		}

		public int childCount => children.Count;
		public Transform GetChild (int index) => children[index];

		public bool IsChildOf (Transform parent) {
			for (Transform t = this; t != null; t = t.m_Parent)
				if (t == parent) return true;
			return false;
		}

		public Vector3 TransformPoint (Vector3 position) {
			Vector3 p = lp + lr.Rotate (Vector3.Scale (ls, position));
			return m_Parent == null ? p : m_Parent.TransformPoint (p);
		}
		public Vector3 InverseTransformPoint (Vector3 position) {
			Vector3 p = m_Parent == null ? position : m_Parent.InverseTransformPoint (position);
			return Divide (Quaternion.Inverse (lr).Rotate (p - lp), ls);
		}
		public Vector3 TransformDirection (Vector3 direction) => rotation.Rotate (direction);

		static Vector3 Divide (Vector3 v, Vector3 s) =>
			new Vector3 (s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);

		public void LookAt (Vector3 worldPosition) {
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-10f)
				rotation = Quaternion.LookRotation (d, Vector3.up);
		}

		public void Rotate (Vector3 eulers) => Rotate (eulers, Space.Self);
		public void Rotate (float xAngle, float yAngle, float zAngle) => Rotate (new Vector3 (xAngle, yAngle, zAngle), Space.Self);
		public void Rotate (Vector3 eulers, Space relativeTo) {
			Quaternion q = Quaternion.Euler (eulers);
			if (relativeTo == Space.Self) lr = lr * q;
			else rotation = q * rotation;
		}

		public void RotateAround (Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis (angle, axis);
			position = point + q.Rotate (position - point);
			rotation = q * rotation;
		}

		public void Translate (Vector3 translation) => Translate (translation, Space.Self);
		public void Translate (float x, float y, float z) => Translate (new Vector3 (x, y, z), Space.Self);
		public void Translate (Vector3 translation, Space relativeTo) {
			position += relativeTo == Space.World ? translation : TransformDirection (translation);
		}
	}

	public sealed class RectTransform : Transform {
		internal RectTransform () { }
	}
}
