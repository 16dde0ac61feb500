using UnityEngine;

namespace Advance.AssetData {
	public static class CameraUtility {
		// The world width and height an orthographic camera shows.
		public static float OrthoCameraScreenToWorldSpaceWidth(Camera camera) {
			return 2f * camera.orthographicSize * camera.aspect;
		}

		public static float OrthoCameraScreenToWorldSpaceHeight(Camera camera) {
			return 2f * camera.orthographicSize;
		}
	}
}
