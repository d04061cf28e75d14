// Stand-in for the Unity engine: renderers and their materials (nothing is drawn).
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine {
	public class Renderer : Component {
		public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
		Material[] m_Materials = new Material[0];
		[System.NonSerialized] List<Material> instances = new List<Material> ();

		Material Instance (int i) {
			if (m_Materials[i] != null && !instances.Contains (m_Materials[i])) {
				// Unity names the copy with an " (Instance)" suffix; this copy keeps the source's
				// name.
				m_Materials[i] = new Material (m_Materials[i]);
				instances.Add (m_Materials[i]);
			}
			return m_Materials[i];
		}

		public Material sharedMaterial {
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			// This setter is public in Unity.
			internal set {
				m_Materials = m_Materials.Length > 0 ? (Material[])m_Materials.Clone () : new Material[1];
				m_Materials[0] = value;
			}
		}

		public Material material {
			get { return m_Materials.Length > 0 ? Instance (0) : null; }
			set { sharedMaterial = value; }
		}

		public Material[] materials {
			get {
				for (int i = 0; i < m_Materials.Length; i++)
					Instance (i);
				return (Material[])m_Materials.Clone ();
			}
			set { m_Materials = (Material[])value.Clone (); }
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class ParticleSystemRenderer : Renderer {
	}
}
