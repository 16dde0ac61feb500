/*
 * Builds a single-triangle mesh through ProceduralMeshUtilities from radius and angle ranges, and
 * can also build a matching collider path. GenerateMesh creates the mesh once with fixed indices.
 * UpdateMesh reruns the utility into the existing vertex and collider arrays whenever either range
 * changes.
 */
using UnityEngine;

public class ProceduralMesh2DRandomTriangle : ProceduralMesh2DBase
{
	public Vector2 MinMaxRadius = new Vector2 (1, 2);
	public Vector2 MinMaxDeltaAngle = new Vector2 (90, 150);

	Vector2 _lastMinMaxRadius;
	Vector2 _lastMinMaxDeltaAngle;

	public override void UpdateMesh ()
	{
		if (Mesh == null)
		{
			GenerateMesh ();
			return;
		}

		// The magnitude of the vector difference catches a change in either the min or the max
		// component of each range.
		if ((_lastMinMaxRadius - MinMaxRadius).magnitude > float.Epsilon || (_lastMinMaxDeltaAngle - MinMaxDeltaAngle).magnitude > float.Epsilon)
		{
			_lastMinMaxRadius = MinMaxRadius;
			_lastMinMaxDeltaAngle = MinMaxDeltaAngle;

			if (IsGeneratingPolygonCollider)
			{
				// The existing path is passed by ref so its points are rewritten rather than
				// recreated.
				Vector2 [] polygonCollider2dPoints = _polygonCollider2D.GetPath (0);
				ProceduralMeshUtilities.UpdateRandomTriangleXY (MinMaxRadius, MinMaxDeltaAngle, ref _vertices, ref polygonCollider2dPoints);
				_polygonCollider2D.SetPath (0, polygonCollider2dPoints);
			}
			else
				ProceduralMeshUtilities.UpdateRandomTriangleXY (MinMaxRadius, MinMaxDeltaAngle, ref _vertices);

			Mesh.vertices = _vertices;
			Mesh.RecalculateBounds ();
		}
	}

	public override void GenerateMesh ()
	{
		if (Mesh == null)
		{
			// Recording the ranges first stops the next UpdateMesh from rebuilding straight away.
			_lastMinMaxRadius = MinMaxRadius;
			_lastMinMaxDeltaAngle = MinMaxDeltaAngle;

			if (IsGeneratingPolygonCollider)
			{
				Vector2 [] polygonCollider2dPoints;
				ProceduralMeshUtilities.CreateRandomTriangleXY (MinMaxRadius, MinMaxDeltaAngle, out _vertices, out polygonCollider2dPoints);
				_polygonCollider2D.SetPath (0, polygonCollider2dPoints);
			}
			else
				ProceduralMeshUtilities.CreateRandomTriangleXY (MinMaxRadius, MinMaxDeltaAngle, out _vertices);

			_filter.sharedMesh = Mesh = new Mesh ();

			Mesh.vertices = _vertices;

			// Triangles are set only here, so updates change positions but keep this index order.
			int [] indices = { 0, 2, 1 };
			Mesh.triangles = indices;
			Mesh.RecalculateBounds ();

			if (IsGeneratingVertexColors)
				Mesh.colors = ColorUtilities.CreateColorArray (_vertices.Length, DefaultVertexColor);
			return;
		}
		UpdateMesh ();
	}
}
