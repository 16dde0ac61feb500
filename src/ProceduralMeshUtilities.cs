/*
 * Builds flat meshes in the XY plane at z = 0 as vertex and triangle-index arrays: a filled circle
 * fan, a full ring, a ring with a gap and a random triangle. Each shape can also give 2D outline
 * points for a polygon collider. Each shape has a Create method that allocates fresh arrays, and
 * Update methods that rewrite positions in the given arrays where they can. The ConstVertices
 * variants never reallocate and trust the layout already in the array. Collider overloads call the
 * mesh overload first and then copy from the finished vertices, dropping z through the
 * Vector3-to-Vector2 conversion.
 */
using UnityEngine;

public static class ProceduralMeshUtilities
{
	public static void CreateCircleXY(float radius, int vertexAroundCount, out Vector3[] vertices, out int[] indices, out Vector2[] polygonColliderPoints)
	{
		CreateCircleXY(radius, vertexAroundCount, out vertices, out indices);
		// Skips vertices[0], the centre, so the outline holds just the n rim points in
		// counter-clockwise order from angle 0.
		polygonColliderPoints = new Vector2[vertices.Length - 1];
		for (int i = 1; i < vertices.Length; i++)
		{
			polygonColliderPoints[i - 1] = vertices[i];
		}
	}
	
	public static void CreateCircleXY(float radius, int vertexAroundCount, out Vector3[] vertices, out int[] indices)
	{
		// Vertex 0 is the centre and vertices 1..n sit at angles 2πi/n, so n = 4 gives the centre
		// plus (r,0), (0,r), (-r,0) and (0,-r).
		vertices = new Vector3[1 + vertexAroundCount]; 
		vertices[0] = Vector3.zero;
		for (int i = 0; i < vertexAroundCount; i++) 
		{
			float rad = 2 * Mathf.PI * i / vertexAroundCount;
			Vector3 v = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0f);
			vertices[i + 1] = v * radius;
		}
		
		// One triangle per rim edge, n * 3 indices in all. n must be at least 1: with n = 0 the
		// array is empty and the closing triangle below writes past its end.
		indices = new int[vertexAroundCount * 3];
		int indi = 0;
		// Each triangle lists the centre, the next rim vertex, then the current one, which runs
		// clockwise in the XY plane. For n = 4 this yields (0,2,1), (0,3,2) and (0,4,3).
		for (int i = 0; i < vertexAroundCount - 1; i++) 
		{
			indices[indi] = 0;
			indices[indi + 1] = i + 2;
			indices[indi + 2] = i + 1;
			indi += 3;
		}
		// The closing triangle joins rim vertex n back to vertex 1 with the same winding, here
		// (0,1,4).
		indices[indi] = 0;
		indices[indi + 1] = 1;
		indices[indi + 2] = vertexAroundCount;
	}
	
	public static void UpdateCircleXY(float radius, int vertexAroundCount, ref Vector3[] vertices, ref int[] indices)
	{
		// A matching length means the existing topology is reused. Only rim positions change,
		// while indices and the centre at vertices[0] stay as they were. Otherwise all arrays are
		// rebuilt through the ref parameters.
		if (vertexAroundCount + 1 == vertices.Length)
		{
			for (int i = 0; i < vertexAroundCount; i++) 
			{
				float rad = 2 * Mathf.PI * i / vertexAroundCount;
				Vector3 v = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0f);
				vertices[i + 1] = v * radius;
			}
		}
		else
		{
			CreateCircleXY(radius, vertexAroundCount, out vertices, out indices);
		}
	}
	
	public static void UpdateCircleXY(float radius, int vertexAroundCount, ref Vector3[] vertices, ref int[] indices, ref Vector2[] polygonColliderPoints)
	{
		// Same reuse test as above. On the reuse path, polygonColliderPoints must already hold at
		// least n points, since it is written without resizing.
		if (vertexAroundCount + 1 == vertices.Length)
		{
			for (int i = 0; i < vertexAroundCount; i++) 
			{
				float rad = 2 * Mathf.PI * i / vertexAroundCount;
				Vector3 v = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0f);
				vertices[i + 1] = v * radius;
			}
			for (int i = 1; i < vertices.Length; i++)
			{
				polygonColliderPoints[i - 1] = vertices[i];
			}
		}
		else
		{
			CreateCircleXY(radius, vertexAroundCount, out vertices, out indices, out polygonColliderPoints);
		}
	}
	
	/// <summary>
	/// Takes n from the array length as vertices.Length - 1, so the array must have the layout
	/// CreateCircleXY builds. A length of 1 leaves it unchanged.
	/// </summary>
	public static void UpdateCircleXYConstVertices(float radius, ref Vector3[] vertices)
	{
		for (int i = 0; i < vertices.Length - 1; i++) 
		{
			float rad = 2 * Mathf.PI * i / (vertices.Length - 1);
			Vector3 v = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0f);
			vertices[i + 1] = v * radius;
		}
	}
	
	public static void UpdateCircleXYConstVertices(float radius, ref Vector3[] vertices, ref Vector2[] polygonColliderPoints)
	{
		UpdateCircleXYConstVertices(radius, ref vertices);
		// The collider array must hold at least vertices.Length - 1 points.
		for (int i = 1; i < vertices.Length; i++)
		{
			polygonColliderPoints[i - 1] = vertices[i];
		}
	}

	public static void CreateRingXY(float innerRadius, float outerRadius, int vertexAroundCount, out Vector3[] vertices, out int[] indices)
	{
		// Two rims, inner and outer, with the seam at angle 0 and 2π stored twice. That gives n +
		// 1 vertices per rim and 2n + 2 in total, so n = 4 gives 10 vertices and a lastVertexIndex
		// of 9.
		int vertexRadialCount = 2; 
		int rimVertexCount = vertexAroundCount + 1;
		int lastVertexIndex = 2 * rimVertexCount - 1;
		vertices = new Vector3[vertexAroundCount * vertexRadialCount + vertexRadialCount];
		// The inner rim fills 0..n in increasing angle, while the outer rim is stored backwards
		// with step i at lastVertexIndex - i. For n = 4, step 1 goes to inner 1 and outer 8.
		for (int i = 0; i < rimVertexCount; i++) 
		{
			float rad = 2 * Mathf.PI * i / vertexAroundCount;
			Vector3 v = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0f);
			vertices[i] = v * innerRadius;
			vertices[lastVertexIndex - i] = v * outerRadius;
		}
		// Makes each seam pair hold identical positions, so cos/sin of 2π and of 0 cannot differ
		// slightly. The inner end copies inner 0, and outer index lastVertexIndex copies outer
		// index n + 1.
		vertices[rimVertexCount - 1] = vertices[0];
		vertices[lastVertexIndex] = vertices[lastVertexIndex - rimVertexCount + 1];
		
		// Six indices per quad and one quad per step. Because the seam vertices are duplicated, no
		// wrap-around quad is needed.
		indices = new int[6 * vertexAroundCount];
		int indi = 0;
		for (int i = 0; i < vertexAroundCount; i++) 
		{
			// Each quad between the rims is split into two triangles that share the edge (i+1,
			// lastVertexIndex-i).
			indices[indi] = i;
			indices[indi + 1] = i + 1;
			indices[indi + 2] = lastVertexIndex - i;
			
			indices[indi + 3] = lastVertexIndex - i;
			indices[indi + 4] = i + 1;
			indices[indi + 5] = lastVertexIndex - i - 1;
			indi += 6;
		}	
	}
	
	
	public static void CreateRingXY(float innerRadius, float outerRadius, int vertexAroundCount, out Vector3[] vertices, out int[] indices, out Vector2[] polygonColliderPoints)
	{
		CreateRingXY(innerRadius, outerRadius, vertexAroundCount, out vertices, out indices);	
		// The points follow the inner rim forward, then the outer rim backward, then two inner
		// points are appended: vertices[n] and vertices[n - 1]. For n = 4 that makes 12 points
		// ending with vertices[4] and vertices[3].
		polygonColliderPoints = new Vector2[vertices.Length + 2];
		for (int i = 0; i < vertices.Length; i++) 
		{
			polygonColliderPoints[i] = vertices[i];
		}
		polygonColliderPoints[vertices.Length] = vertices[vertexAroundCount];
		polygonColliderPoints[vertices.Length + 1] = vertices[vertexAroundCount - 1];
	}
	
	public static void UpdateRingXYConstVertices(float innerRadius, float outerRadius, ref Vector3[] vertices)
	{
		// Recovers n + 1 from the length. The angle step uses rimVertexCount - 1, which equals the n
		// used at creation.
		int rimVertexCount = vertices.Length / 2;
		int lastVertexIndex = 2 * rimVertexCount - 1;
		for (int i = 0; i < rimVertexCount; i++) 
		{
			float rad = 2 * Mathf.PI * i / (rimVertexCount - 1);
			Vector3 v = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0f);
			vertices[i] = v * innerRadius;
			vertices[lastVertexIndex - i] = v * outerRadius;
		}
		vertices[rimVertexCount - 1] = vertices[0];
		vertices[lastVertexIndex] = vertices[lastVertexIndex - rimVertexCount + 1];
	}
	
	public static void UpdateRingXYConstVertices(float innerRadius, float outerRadius, ref Vector3[] vertices, ref Vector2[] polygonColliderPoints)
	{	
		UpdateRingXYConstVertices(innerRadius, outerRadius, ref vertices);
		// The collider array needs vertices.Length + 2 entries, as the creating overload sizes it.
		// Length / 2 - 1 and Length / 2 - 2 equal n and n - 1, so these are the same tail points.
		for (int i = 0; i < vertices.Length; i++) 
		{
			polygonColliderPoints[i] = vertices[i];
		}
		polygonColliderPoints[vertices.Length] = vertices[vertices.Length / 2 - 1];
		polygonColliderPoints[vertices.Length + 1] = vertices[vertices.Length / 2 - 2];
	}
	
	/// <summary>
	/// vertexMissingHalf steps are left out on each side of angle 0, giving rimVertexCount = n - 2·half
	/// vertices per rim. For n = 12 and half = 2 there are 8 per rim and 16 vertices, spanning 60°
	/// to 270°. half must keep rimVertexCount above 0.
	/// </summary>
	public static void CreateRingCutoutXY(float innerRadius, float outerRadius, int vertexAroundCount, int vertexMissingHalf, out Vector3[] vertices, out int[] indices)
	{
		int rimVertexCount = vertexAroundCount - vertexMissingHalf * 2;
		int lastVertexIndex = 2 * rimVertexCount - 1;
		// No seam duplicate here. With a gap the rims are open arcs, and with vertexMissingHalf =
		// 0 the closing quad below reuses index 0 instead.
		vertices = new Vector3[rimVertexCount * 2];
		for (int i = 0; i < rimVertexCount; i++) 
		{
			float rad = 2 * Mathf.PI * (i + vertexMissingHalf) / vertexAroundCount;
			Vector3 v = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0f);
			vertices[i] = v * innerRadius;
			vertices[lastVertexIndex - i] = v * outerRadius;
		}
		// Space is made for rimVertexCount quads, although the loop fills rimVertexCount - 1. When
		// vertexMissingHalf > 0 the last six entries stay 0, which gives zero-area triangles.
		indices = new int[6 * rimVertexCount];
		int indi = 0;
		for (int i = 0; i < rimVertexCount - 1; i++) 
		{
			indices[indi] = i;
			indices[indi + 1] = i + 1;
			indices[indi + 2] = lastVertexIndex - i;
			
			indices[indi + 3] = lastVertexIndex - i;
			indices[indi + 4] = i + 1;
			indices[indi + 5] = lastVertexIndex - i - 1;
			indi += 6;
		}	
		// With no gap, a closing quad joins the last step (inner n - 1, outer n) to the first
		// (inner 0, outer 2n - 1). For n = 4 that is (3,0,4) and (4,0,7).
		if (vertexMissingHalf == 0)
		{
			indices[indi] = vertexAroundCount - 1;
			indices[indi + 1] = 0;
			indices[indi + 2] = vertexAroundCount;
			
			indices[indi + 3] = vertexAroundCount;
			indices[indi + 4] = 0;
			indices[indi + 5] = lastVertexIndex;
		}
		
	}
	
	public static void CreateRingCutoutXY(float innerRadius, float outerRadius, int vertexAroundCount, int vertexMissingHalf, out Vector3[] vertices, out int[] indices, out Vector2[] polygonColliderPoints)
	{
		CreateRingCutoutXY(innerRadius, outerRadius, vertexAroundCount, vertexMissingHalf, out vertices, out indices);
		if (vertexMissingHalf == 0)
		{
			int rimVertexCount = vertexAroundCount - vertexMissingHalf * 2;
			polygonColliderPoints = new Vector2[vertices.Length + 2];
			for (int i = 0; i < vertices.Length; i++) 
			{
				polygonColliderPoints[i] = vertices[i];
			}
			// After the copied rims, appends vertices[n], the outer point of the last step, then
			// vertices[n - 1], the inner point of that step.
			polygonColliderPoints[vertices.Length] = vertices[rimVertexCount];
			polygonColliderPoints[vertices.Length + 1] = vertices[rimVertexCount - 1];
		}
		else
		{
			// The inner arc forward, then the outer arc backward, already walks once round the
			// C-shaped outline.
			polygonColliderPoints = new Vector2[vertices.Length];
			for (int i = 0; i < vertices.Length; i++) 
			{
				polygonColliderPoints[i] = vertices[i];
			}
		}
	}
	
	/// <summary>
	/// Writes positions only, so the array must already hold rimVertexCount * 2 vertices built with
	/// the same count and gap.
	/// </summary>
	public static void UpdateRingCutoutXYConstVertices(float innerRadius, float outerRadius, int vertexAroundCount, int vertexMissingHalf, ref Vector3[] vertices)
	{
		int rimVertexCount = vertexAroundCount - vertexMissingHalf * 2;
		int lastVertexIndex = 2 * rimVertexCount - 1;
		for (int i = 0; i < rimVertexCount; i++) 
		{
			float rad = 2 * Mathf.PI * (i + vertexMissingHalf) / vertexAroundCount;
			Vector3 v = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0f);
			vertices[i] = v * innerRadius;
			vertices[lastVertexIndex - i] = v * outerRadius;
		}
	}
	
	public static void UpdateRingCutoutXYConstVertices(float innerRadius, float outerRadius, int vertexAroundCount, int vertexMissingHalf, ref Vector3[] vertices, ref Vector2[] polygonColliderPoints)
	{
		UpdateRingCutoutXYConstVertices(innerRadius, outerRadius, vertexAroundCount, vertexMissingHalf, ref vertices);
		// The collider array must already be sized as the creating overload sizes it:
		// vertices.Length + 2 with no gap, vertices.Length otherwise.
		if (vertexMissingHalf == 0)
		{
			int rimVertexCount = vertexAroundCount - vertexMissingHalf * 2;
			for (int i = 0; i < vertices.Length; i++) 
			{
				polygonColliderPoints[i] = vertices[i];
			}
			polygonColliderPoints[vertices.Length] = vertices[rimVertexCount];
			polygonColliderPoints[vertices.Length + 1] = vertices[rimVertexCount - 1];
		}
		else
		{
			for (int i = 0; i < vertices.Length; i++) 
			{
				polygonColliderPoints[i] = vertices[i];
			}
		}
	}
	
	
	public static void CreateRandomTriangleXY(Vector2 minMaxRadius, Vector2 minMaxDeltaAngle, out Vector3[] vertices)
	{
		// Only positions are made; no index array is produced for the triangle.
		vertices = new Vector3[3];
		// Vertex 0 lies on +X at a random radius. Random.Range with float bounds can return either
		// bound.
		vertices[0] = Vector3.right * Random.Range(minMaxRadius.x, minMaxRadius.y);
		// Angles are in degrees, as Quaternion.Euler takes, and they accumulate. Steps of 100 and
		// 110 put the vertices at 0°, 100° and 210°.
		float angle = Random.Range(minMaxDeltaAngle.x, minMaxDeltaAngle.y);
		
		vertices[1] = Quaternion.Euler(0f, 0f, angle) * Vector3.right * Random.Range(minMaxRadius.x, minMaxRadius.y); 
		angle += Random.Range(minMaxDeltaAngle.x, minMaxDeltaAngle.y);
		vertices[2] = Quaternion.Euler(0f, 0f, angle) * Vector3.right * Random.Range(minMaxRadius.x, minMaxRadius.y); 
	}
	
	public static void CreateRandomTriangleXY(Vector2 minMaxRadius, Vector2 minMaxDeltaAngle, out Vector3[] vertices, out Vector2[] polygonColliderPoints)
	{
		CreateRandomTriangleXY(minMaxRadius, minMaxDeltaAngle, out vertices);
		// The collider order is 0, 2, 1, the reverse of the vertex order.
		polygonColliderPoints = new Vector2[]{vertices[0], vertices[2], vertices[1]};
	}
	
	public static void UpdateRandomTriangleXY(Vector2 minMaxRadius, Vector2 minMaxDeltaAngle, ref Vector3[] vertices)
	{
		// Needs an array of at least 3 entries and makes the same sequence of random draws as
		// creation.
		vertices[0] = Vector3.right * Random.Range(minMaxRadius.x, minMaxRadius.y);
		float angle = Random.Range(minMaxDeltaAngle.x, minMaxDeltaAngle.y);
		
		vertices[1] = Quaternion.Euler(0f, 0f, angle) * Vector3.right * Random.Range(minMaxRadius.x, minMaxRadius.y); 
		angle += Random.Range(minMaxDeltaAngle.x, minMaxDeltaAngle.y);
		vertices[2] = Quaternion.Euler(0f, 0f, angle) * Vector3.right * Random.Range(minMaxRadius.x, minMaxRadius.y); 
	}
		
	public static void UpdateRandomTriangleXY(Vector2 minMaxRadius, Vector2 minMaxDeltaAngle, ref Vector3[] vertices, ref Vector2[] polygonColliderPoints)
	{
		UpdateRandomTriangleXY(minMaxRadius, minMaxDeltaAngle, ref vertices);
		// Unlike the other collider updates, this allocates a new array on each call instead of
		// writing into the one passed in.
		polygonColliderPoints = new Vector2[]{vertices[0], vertices[2], vertices[1]};
	}
	
	
	
}
