// Engine stand-in: Unity's Camera, orthographic: screen <-> world maths for the main camera (tagged "MainCamera").
using System.Linq;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float orthographicSize = 5f;
		float m_Aspect = -1f;

		public float aspect { get { return m_Aspect > 0f ? m_Aspect : (float)Screen.width / Screen.height; } set { m_Aspect = value; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		public static Camera main {
			get { return World.components.OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.tag == "MainCamera"); }
		}

		/// <summary>
		/// Always orthographic, unlike Unity's Camera, which can be perspective and then scales x
		/// and y by the depth p.z; here p.z is only carried through as depth.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			float x = (p.x / pixelWidth - 0.5f) * 2f * orthographicSize * aspect;
			float y = (p.y / pixelHeight - 0.5f) * 2f * orthographicSize;
			return transform.position + transform.rotation * new Vector3(x, y, p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) {
			var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3((l.x / (2f * orthographicSize * aspect) + 0.5f) * pixelWidth, (l.y / (2f * orthographicSize) + 0.5f) * pixelHeight, l.z);
		}
	}
}
