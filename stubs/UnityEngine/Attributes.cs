// Stand-in for the Unity engine: inspector and component attributes.
using System;

namespace UnityEngine {
	[AttributeUsage (AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute {
	}

	[AttributeUsage (AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute {
		/// <summary>
		/// The header text is dropped in this stub, while Unity stores it in a public header field.
		/// </summary>
		public HeaderAttribute (string header) { }
	}

	[AttributeUsage (AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public class TooltipAttribute : PropertyAttribute {
		public TooltipAttribute (string tooltip) { }
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class HideInInspector : Attribute {
	}

	[AttributeUsage (AttributeTargets.Field)]
	sealed class SerializeField : Attribute {
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public RequireComponent (Type requiredComponent) { }
	}
}
