/*
 * Awake builds one random triangle mesh with three corners around the local origin at random
 * radii, each corner turned a random angle further than the previous one. It can also set a
 * PolygonCollider2D path to match. The renderer gets its own copy of Material, which is destroyed
 * with the object.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class RandomTriangleMeshGenerator : MonoBehaviour
{
	MeshFilter _filter;
	MeshRenderer _renderer;
	PolygonCollider2D _polygonCollider2D;

	[Header("Mesh details")]
	public Mesh Mesh;
	Vector3[] vertices;

	public Material Material;
	public bool IsGeneratingPolygonCollider = true;

	public Vector2 MinMaxRadius = new Vector2(1f, 2f);
	public Vector2 MinMaxDeltaAngle = new Vector2(90f, 150f);

	void Awake()
	{
		_filter = GetComponent<MeshFilter>();
		_renderer = GetComponent<MeshRenderer>();

		if (IsGeneratingPolygonCollider) {
			// Only looks for an existing collider; none is added here.
			_polygonCollider2D = GetComponent<PolygonCollider2D>();
		}

		_renderer.material = new Material(Material);
		GenerateMesh();
	}

	void OnDestroy()
	{
		// The material copy made in Awake goes with this object.
		Destroy(_renderer.sharedMaterial);
	}

	void GenerateMesh()
	{
		if (Mesh == null)
		{
			Mesh = new Mesh();
			_filter.sharedMesh = Mesh;

			vertices = new Vector3[3];

			vertices[0] = Vector3.right * Random.Range(MinMaxRadius.x, MinMaxRadius.y);

			float angle = Random.Range(MinMaxDeltaAngle.x, MinMaxDeltaAngle.y);
			vertices[1] = Quaternion.Euler(0, 0, angle) * Vector3.right * Random.Range(MinMaxRadius.x, MinMaxRadius.y);
			// Angles accumulate, so with deltas of 120 and 100 the corners sit at 0, 120 and 220
			// degrees.
			angle += Random.Range(MinMaxDeltaAngle.x, MinMaxDeltaAngle.y);
			vertices[2] = Quaternion.Euler(0, 0, angle) * Vector3.right * Random.Range(MinMaxRadius.x, MinMaxRadius.y);

			Mesh.vertices = vertices;
			// Reverses the counterclockwise corner order so the face is front-facing under Unity's
			// clockwise winding.
			Mesh.triangles = new int[] { 0, 2, 1 };
			Mesh.RecalculateBounds();

			Vector2[] pathVertices = new Vector2[3];
			for (int i = 0; i < vertices.Length; i++) {
				// Converting Vector3 to Vector2 drops z, which is 0 here.
				pathVertices[i] = vertices[i];
			}

			if (IsGeneratingPolygonCollider) {
				_polygonCollider2D.SetPath(0, pathVertices);
			}
		}
	}
}
