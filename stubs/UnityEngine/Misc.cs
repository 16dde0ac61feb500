// Engine stand-in: Unity's Canvas, Gizmos, SystemInfo and the inspector attributes (Header, HideInInspector, SerializeField, RequireComponent).
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
	public sealed class Canvas : Behaviour {
		public Camera worldCamera { get; set; }
	}

	public static class Gizmos {
		// Nothing is drawn.
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public static class SystemInfo {
		static string s_Id;
		// Stable for this machine: a hash of its name.
		public static string deviceUniqueIdentifier =>
			s_Id ??= Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute {
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
