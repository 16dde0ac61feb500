/*
 * Builds a flat XY mesh shaped as a rectangle topped by a semicircular arch, and can also build a
 * matching PolygonCollider2D outline. GenerateMesh() creates the Mesh once and assigns it to the
 * filter. Later calls go to UpdateMesh, which compares each inspector value with its _last copy
 * and rebuilds vertices and triangles from scratch on any difference. The collider overload
 * derives its outline from the vertices the mesh overload has just filled, so it always calls that
 * overload first.
 */
using UnityEngine;

public class ProceduralMesh2DArchSquare : ProceduralMesh2DBase
{
	[Header ("Arch Square Properties")]
	public float Width = 5;
	public float Depth = 3;
	public int PointsInArch = 36;
	public float Radius;
	public float ColliderExtendDepth = 1;

	float _lastWidth;
	float _lastDepth;
	int _lastPointsInArch;
	float _lastColliderExtendDepth;
	float _lastRadius;

	void GenerateMesh (out int[] indices)
	{
		// Vertex layout: 0 is the middle of the top edge, 1 is bottom-left, 2 through
		// PointsInArch+1 are the arch from left to right, and the last is bottom-right. For
		// example, 36 points give 39 vertices and 6 + 3*35 = 111 indices.
		int verticesCount = 3 + PointsInArch;
		int indicesCount = 6 + 3 * (PointsInArch - 1);

		_vertices = new Vector3[verticesCount];
		indices = new int[indicesCount];

		// Radius only lowers the bottom edge, while the arch radius is always Width/2. With Width
		// 5, Depth 3 and Radius 0, the box spans x -2.5..2.5 and y 0..3, and the arch peaks at (0,
		// 5.5).
		Vector3 botLeftPos = -Vector3.up * Radius - Vector3.right * Width * 0.5f;
		Vector3 posBotRight = botLeftPos + Vector3.right * Width;
		Vector3 posTopLeft = botLeftPos + Depth * Vector3.up;
		Vector3 posTopRight = posTopLeft + Vector3.right * Width;

		Vector3 posMiddle = (posTopLeft + posTopRight) * 0.5f;

		int centerVertexIdx = 0;

		_vertices[centerVertexIdx] = posMiddle;
		_vertices[1] = botLeftPos;

		for (int i = 0; i < PointsInArch; ++i)
		{
			// The angle is computed in integer arithmetic before it becomes a float. With 36
			// points, i = 1 gives 180 - 5 = 175 degrees, and the first and last points fall on the
			// top corners. PointsInArch must be at least 2 because of the divisor.
			float angle = 180 - 180 * i / (PointsInArch - 1);
			angle *= Mathf.Deg2Rad;
			_vertices[i + 2] = posMiddle + new Vector3 (Mathf.Cos (angle), Mathf.Sin (angle), 0) * Width * 0.5f;
		}

		_vertices[_vertices.Length - 1] = posBotRight;

		// Two triangles fill the box, with the first and last arch points serving as the top
		// corners.
		indices[0] = 1;
		indices[1] = 2;
		indices[2] = _vertices.Length - 1;

		indices[3] = _vertices.Length - 1;
		indices[4] = 2;
		indices[5] = _vertices.Length - 2;

		int triangleIdx = 6;

		int endFirstArchIdx = 2;
		int startLastArchIdx = _vertices.Length - 2;

		// This fan makes PointsInArch - 1 triangles, each joining a neighbouring pair of arch
		// points to vertex 0.
		for (int i = endFirstArchIdx; i < startLastArchIdx; ++i)
		{
			indices[triangleIdx] = i;
			indices[triangleIdx + 1] = i + 1;
			indices[triangleIdx + 2] = centerVertexIdx;

			triangleIdx += 3;
		}
	}

	void GenerateMesh (out int[] indices, out Vector2[] polygonColliderPoints)
	{
		GenerateMesh (out indices);

		// The outline skips vertex 0 and walks bottom-left, then the arch, then bottom-right.
		polygonColliderPoints = new Vector2[_vertices.Length - 1];
		int pointIdx = 0;
		for (int i = 1; i < _vertices.Length; ++i)
		{
			// extend platform because of control limitations
			if (i == 1 || i == _vertices.Length - 1)
				polygonColliderPoints[pointIdx++] = _vertices[i] + ColliderExtendDepth * Vector3.down;
			else
				polygonColliderPoints[pointIdx++] = _vertices[i];
		}
		_polygonCollider2D.SetPath (0, polygonColliderPoints);
	}

	bool DidParametersChange ()
	{
		// PointsInArch is an int, so its check amounts to plain inequality.
		if (Mathf.Abs (_lastDepth - Depth) > float.Epsilon ||
		   Mathf.Abs (_lastWidth - Width) > float.Epsilon ||
		   Mathf.Abs (_lastPointsInArch - PointsInArch) > float.Epsilon ||
		   Mathf.Abs (_lastColliderExtendDepth - ColliderExtendDepth) > float.Epsilon ||
		   Mathf.Abs (_lastRadius - Radius) > float.Epsilon)
			return true;

		return false;
	}

	void ApplyParameterChanges ()
	{
		_lastWidth = Width;
		_lastDepth = Depth;
		_lastPointsInArch = PointsInArch;
		_lastColliderExtendDepth = ColliderExtendDepth;
		_lastRadius = Radius;
	}

	public override void UpdateMesh ()
	{
		if (Mesh == null)
		{
			GenerateMesh ();
			return;
		}

		if (DidParametersChange ())
		{
			// The values are recorded before rebuilding so that the next UpdateMesh sees no
			// change.
			ApplyParameterChanges ();
			int [] indices;
			if (IsGeneratingPolygonCollider)
			{
				Vector2 [] polygonColliderPoints;
				GenerateMesh (out indices, out polygonColliderPoints);
				_polygonCollider2D.SetPath (0, polygonColliderPoints);
			}
			else
				GenerateMesh (out indices);

			// Clear drops the old triangles first, so a vertex array of a different size is not
			// checked against stale indices.
			Mesh.Clear ();
			Mesh.vertices = _vertices;
			Mesh.triangles = indices;
			Mesh.RecalculateBounds ();

			if (IsGeneratingVertexColors)
				Mesh.colors = ColorUtilities.CreateColorArray (_vertices.Length, DefaultVertexColor);
		}
	}

	public override void GenerateMesh ()
	{
		if (Mesh == null)
		{
			ApplyParameterChanges ();

			int [] indices;

			if (IsGeneratingPolygonCollider)
			{
				Vector2 [] polygonColliderPoints;
				GenerateMesh (out indices, out polygonColliderPoints);
				_polygonCollider2D.SetPath (0, polygonColliderPoints);
			}
			else
				GenerateMesh (out indices);

			_filter.sharedMesh = Mesh = new Mesh ();

			Mesh.vertices = _vertices;
			Mesh.triangles = indices;
			Mesh.RecalculateBounds ();

			if (IsGeneratingVertexColors)
				Mesh.colors = ColorUtilities.CreateColorArray (_vertices.Length, DefaultVertexColor);
			return;
		}
		UpdateMesh ();
	}
}
