// Stand-in for the Unity engine: Behaviour (a component that can be enabled).
namespace UnityEngine {
	public class Behaviour : Component {
		bool m_Enabled = true;

		public bool enabled {
			get { return m_Enabled; }
			// No OnEnable/OnDisable here, unlike Unity.
			set { m_Enabled = value; }
		}

		public bool isActiveAndEnabled => m_Enabled && go.activeInHierarchy;
	}
}
