/*
 * OnDrawGizmos draws a sphere at the top-left corner of Button's RectTransform converted to screen
 * pixels, and GetScreenRect returns the screen-space bounding rectangle of this object's
 * RectTransform. Both pass a null camera to WorldToScreenPoint, which returns the world position
 * unchanged, as for an overlay canvas.
 */
using UnityEngine;

public class TestUIScreenSpacePosition : MonoBehaviour {

	public UnityEngine.UI.Button Button;

	public void Awake()
	{
		
	}
	public void OnDrawGizmos()
	{
		var rt = Button.GetComponent<RectTransform>();

		var corners = new Vector3[4];
		rt.GetWorldCorners(corners);
		var p = corners[1]; // top-left, in world space
		var sp = UnityEngine.RectTransformUtility.WorldToScreenPoint(null, p);

		// The screen-pixel position is drawn as a world position, with radius 3.
		Gizmos.DrawSphere(sp, 3);
	}

	/// <summary>
	/// Requires this object to have a RectTransform and corners to hold at least four entries; each
	/// entry is overwritten with its screen-space point.
	/// </summary>
	public Rect GetScreenRect(Vector3[] corners)
	{
		var rectTransform = transform as RectTransform;

		rectTransform.GetWorldCorners(corners);
		float minX = float.PositiveInfinity;
		float maxX = float.NegativeInfinity;
		float minY = float.PositiveInfinity;
		float maxY = float.NegativeInfinity;
		for (int i = 0; i < 4; ++i)
		{
			var v = UnityEngine.RectTransformUtility.WorldToScreenPoint(null, corners[i]);
			if (v.x < minX) minX = v.x;
			if (v.x > maxX) maxX = v.x;
			if (v.y < minY) minY = v.y;
			if (v.y > maxY) maxY = v.y;

			corners[i] = v;
		}
		return new Rect(minX, minY, maxX - minX, maxY - minY);
	}
}
