/*
 * Wraps the ProceduralMeshUtilities ring-cutout functions in a component that builds its mesh, and
 * optionally a collider path and vertex colors, once. GenerateMesh records every parameter at
 * creation. UpdateMesh then repositions the existing vertices and collider points when a radius
 * changes, passing the recorded VertexAroundCount and VertexMissingHalf so the new positions still
 * fit the triangles made at creation.
 */
using UnityEngine;

public class ProceduralMesh2DRingCutout : ProceduralMesh2DBase
{
	[Header ("Ring Cutout Properties")]
	public float OuterRadius = 1;
	public float InnerRadius = 1;
	public int VertexAroundCount = 6;
	public int VertexMissingHalf = 2;

	float _lastOuterRadius;
	float _lastInnerRadius;
	int _lastVertexAroundCount;
	int _lastVertexMissingHalfCount;

	public override void UpdateMesh ()
	{
		if (Mesh == null)
		{
			GenerateMesh ();
			return;
		}

		// Only the two radii are watched; VertexAroundCount and VertexMissingHalf edits are undone,
		// so the layout made at creation stays.
		if (Mathf.Abs (_lastOuterRadius - OuterRadius) > float.Epsilon || Mathf.Abs (_lastInnerRadius - InnerRadius) > float.Epsilon)
		{
			_lastOuterRadius = OuterRadius;
			_lastInnerRadius = InnerRadius;
			if (_lastVertexAroundCount != VertexAroundCount)
				VertexAroundCount = _lastVertexAroundCount;
			if (_lastVertexMissingHalfCount != VertexMissingHalf)
				VertexMissingHalf = _lastVertexMissingHalfCount;

			if (IsGeneratingPolygonCollider)
			{
				// The current collider points are read back so the utility can rewrite them in
				// place at the new radii.
				Vector2 [] polygonCollider2dPoints = _polygonCollider2D.GetPath (0);
				ProceduralMeshUtilities.UpdateRingCutoutXYConstVertices (InnerRadius, OuterRadius, VertexAroundCount, VertexMissingHalf, ref _vertices, ref polygonCollider2dPoints);
				_polygonCollider2D.SetPath (0, polygonCollider2dPoints);
			}
			else
				ProceduralMeshUtilities.UpdateRingCutoutXYConstVertices (InnerRadius, OuterRadius, VertexAroundCount, VertexMissingHalf, ref _vertices);

			Mesh.vertices = _vertices;
			Mesh.RecalculateBounds ();
		}
	}

	public override void GenerateMesh ()
	{
		if (Mesh == null)
		{
			// Recording all four values here lets UpdateMesh restore the counts and skip
			// rebuilding until a radius changes.
			_lastOuterRadius = OuterRadius;
			_lastInnerRadius = InnerRadius;
			_lastVertexAroundCount = VertexAroundCount;
			_lastVertexMissingHalfCount = VertexMissingHalf;

			int [] indices;

			if (IsGeneratingPolygonCollider)
			{
				Vector2 [] polygonCollider2dPoints;
				ProceduralMeshUtilities.CreateRingCutoutXY (InnerRadius, OuterRadius, VertexAroundCount, VertexMissingHalf, out _vertices, out indices, out polygonCollider2dPoints);
				_polygonCollider2D.SetPath (0, polygonCollider2dPoints);
			}
			else
				ProceduralMeshUtilities.CreateRingCutoutXY (InnerRadius, OuterRadius, VertexAroundCount, VertexMissingHalf, out _vertices, out indices);

			// Triangles and colors are set only at creation, and updates change vertex positions
			// alone.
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
