// Engine stand-in: Unity's RectTransform and RectTransformUtility. The rectangle comes from sizeDelta and pivot alone (no parent layout).
namespace UnityEngine {
	public sealed class RectTransform : Transform {
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

		// Bottom-left, top-left, top-right, bottom-right, in world space.
		public void GetWorldCorners(Vector3[] fourCornersArray) {
			Rect r = rect;
			fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
			fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
			fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
			fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
		}
	}

	public static class RectTransformUtility {
		// Without a camera (an overlay canvas) world x and y are screen pixels.
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) =>
			cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);

		// The point lies inside the rectangle's corners taken to the screen (a convex quad): on the same side of all four edges.
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) {
			var c = new Vector3[4];
			rect.GetWorldCorners(c);
			bool neg = false, pos = false;
			for (int i = 0; i < 4; i++) {
				Vector2 a = WorldToScreenPoint(cam, c[i]), b = WorldToScreenPoint(cam, c[(i + 1) % 4]);
				float cross = (b.x - a.x) * (screenPoint.y - a.y) - (b.y - a.y) * (screenPoint.x - a.x);
				if (cross < 0f) neg = true; else if (cross > 0f) pos = true;
			}
			return neg != pos; // both: outside; neither: a rectangle of no size
		}
	}
}
