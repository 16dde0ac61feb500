/*
 * Builds a flat ring mesh through ProceduralMeshUtilities, with an optional collider path, UVs and
 * vertex colors, or borrows the mesh of another ring. GenerateMesh creates the mesh once from
 * InnerRadius and OuterRadius. UpdateMesh then moves the existing vertices when either radius
 * changes, keeping the vertex count, triangles, UVs and colors from creation.
 */
using UnityEngine;

public class ProceduralMesh2DRing : ProceduralMesh2DBase
{
	[Header ("Ring Properties")]
	public float OuterRadius = 1;

	public float InnerRadius = 1;
	public bool IsUsingThickness = true;
	public float Thickness2 = 0.1f;
	public int VertexAroundCount = 3;

	public bool IsGeneratingUV = false;
	public float UVScaleY = 1;

	public bool IsUsingSourceRingForMesh = false;
	public ProceduralMesh2DRing SourceRingForMesh;

	float _lastOuterRadius;
	float _lastInnerRadius;
	int _lastVertexAroundCount;

	public override void UpdateMesh ()
	{
		if (Mesh == null)
		{
			GenerateMesh ();
			return;
		}
		// A ring that shares its source ring's mesh has no vertices of its own: the source updates it.
		if (IsUsingSourceRingForMesh)
			return;

		if (Mathf.Abs (_lastOuterRadius - OuterRadius) > float.Epsilon || Mathf.Abs (_lastInnerRadius - InnerRadius) > float.Epsilon)
		{
			_lastOuterRadius = OuterRadius;
			_lastInnerRadius = InnerRadius;

			// With IsUsingThickness, the inner radius follows OuterRadius - Thickness2 and is
			// written back to InnerRadius, so a manual InnerRadius edit is overwritten.
			// GenerateMesh does not apply this rule.
			if (IsUsingThickness)
				_lastInnerRadius = InnerRadius = _lastOuterRadius - Thickness2;
			// Vertex count is fixed after creation, so a VertexAroundCount edit is reset whenever
			// a radius changes.
			if (_lastVertexAroundCount != VertexAroundCount)
				VertexAroundCount = _lastVertexAroundCount;

			if (IsGeneratingPolygonCollider)
			{
				Debug.Log ("update ring");
				Vector2 [] polygonCollider2dPoints = _polygonCollider2D.GetPath (0);
				ProceduralMeshUtilities.UpdateRingXYConstVertices (InnerRadius, OuterRadius, ref _vertices, ref polygonCollider2dPoints);
				_polygonCollider2D.SetPath (0, polygonCollider2dPoints);
			}
			else
			{
				Debug.Log ("update ring 2");
				ProceduralMeshUtilities.UpdateRingXYConstVertices (InnerRadius, OuterRadius, ref _vertices);
			}

			Mesh.vertices = _vertices;
			Mesh.RecalculateBounds ();
		}
	}

	public override void GenerateMesh ()
	{
		if (Mesh == null)
		{
			if (IsUsingSourceRingForMesh)
			{
				// If no source is set, Mesh stays null and every later UpdateMesh comes back here
				// to try again.
				if (SourceRingForMesh != null)
					_filter.sharedMesh = Mesh = SourceRingForMesh.Mesh;
				
				return;
			}

			_lastOuterRadius = OuterRadius;
			_lastInnerRadius = InnerRadius;
			_lastVertexAroundCount = VertexAroundCount;

			int [] indices;

			if (IsGeneratingPolygonCollider)
			{
				Vector2 [] polygonCollider2dPoints;
				ProceduralMeshUtilities.CreateRingXY (InnerRadius, OuterRadius, VertexAroundCount, out _vertices, out indices, out polygonCollider2dPoints);
				_polygonCollider2D.SetPath (0, polygonCollider2dPoints);
			}
			else
				ProceduralMeshUtilities.CreateRingXY (InnerRadius, OuterRadius, VertexAroundCount, out _vertices, out indices);

			_filter.sharedMesh = Mesh = new Mesh ();

			Mesh.vertices = _vertices;
			Mesh.triangles = indices;

			if (IsGeneratingUV)
			{
				Vector2 [] uv = new Vector2 [_vertices.Length];
				// Vertex i gets u = 0 and its mirror at Length-1-i gets u = 1, with v running from
				// 0 to UVScaleY. For example, 8 vertices give v values of 0, 1/3, 2/3 and 1 times
				// UVScaleY for i = 0..3. UVs are never recomputed on update.
				int halfOfVerticesCount = _vertices.Length/2;
				for (int i = 0; i < halfOfVerticesCount; ++i)
				{
					float uvY = UVScaleY * i / (halfOfVerticesCount - 1);
					uv [i] = new Vector2 (0, uvY);
					uv [_vertices.Length - 1 - i] = new Vector2 (1, uvY);
				}

				Mesh.uv = uv;
			}
			
			Mesh.RecalculateBounds ();

			if (IsGeneratingVertexColors)
				Mesh.colors = ColorUtilities.CreateColorArray (_vertices.Length, DefaultVertexColor);
			return;
		}
		UpdateMesh ();
	}
}
