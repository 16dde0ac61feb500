/*
 * Wraps ProceduralMeshUtilities circle creation in a component that builds a flat circle mesh once
 * and afterwards only moves its vertices when Radius changes. GenerateMesh creates the Mesh,
 * triangles, an optional collider path and optional colors. UpdateMesh rescales the existing
 * vertices and collider points in place, so triangles, colors and vertex count stay as first made.
 */
using UnityEngine;

public class ProceduralMesh2DCircle : ProceduralMesh2DBase
{
	[Header ("Circle Properties")]
	public float Radius = 1;
	public int VertexAroundCount = 3;
	public Color OuterColor = Color.white;
	public Color InnerColor = Color.white;

	float _lastRadius;
	int _lastVertexAroundCount;

	public override void UpdateMesh ()
	{
		if (Mesh == null)
		{
			GenerateMesh ();
			return;
		}

		if (Mathf.Abs (_lastRadius - Radius) > float.Epsilon)
		{
			_lastRadius = Radius;
			// VertexAroundCount is fixed after creation. An edit to it is reset here, but only
			// when Radius has also changed.
			if (_lastVertexAroundCount != VertexAroundCount)
				VertexAroundCount = _lastVertexAroundCount;

			if (IsGeneratingPolygonCollider)
			{
				// The current collider path is read back so the utility can rewrite it at the new
				// radius.
				Vector2 [] polygonCollider2dPoints = _polygonCollider2D.GetPath (0);
				ProceduralMeshUtilities.UpdateCircleXYConstVertices (Radius, ref _vertices, ref polygonCollider2dPoints);
				_polygonCollider2D.SetPath (0, polygonCollider2dPoints);
			}
			else
				ProceduralMeshUtilities.UpdateCircleXYConstVertices (Radius, ref _vertices);

			Mesh.vertices = _vertices;
			Mesh.RecalculateBounds ();
		}
	}

	public override void GenerateMesh ()
	{
		if (Mesh == null)
		{
			_lastRadius = Radius;
			_lastVertexAroundCount = VertexAroundCount;

			int [] indices;

			if (IsGeneratingPolygonCollider)
			{
				Vector2 [] polygonCollider2dPoints;
				ProceduralMeshUtilities.CreateCircleXY (Radius, VertexAroundCount, out _vertices, out indices, out polygonCollider2dPoints);
				_polygonCollider2D.SetPath (0, polygonCollider2dPoints);
			}
			else
				ProceduralMeshUtilities.CreateCircleXY (Radius, VertexAroundCount, out _vertices, out indices);

			_filter.sharedMesh = Mesh = new Mesh ();

			Mesh.vertices = _vertices;
			Mesh.triangles = indices;

			if (IsGeneratingVertexColors)
			{
				Color [] vertexColors = ColorUtilities.CreateColorArray (_vertices.Length, OuterColor);
				// Vertex 0 alone gets InnerColor and every other vertex gets OuterColor.
				vertexColors [0] = InnerColor;
				Mesh.colors = vertexColors;
			}
			
			Mesh.RecalculateBounds ();
			return;
		}
		UpdateMesh ();
	}
}
