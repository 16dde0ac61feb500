using UnityEngine;

/// <summary>
/// Builds a flat ring mesh between InnerRadius and OuterRadius in Start. UpdateInnerRadius moves
/// the inner rim only, as EyeBlink's eyelid does.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class CircleMeshGenerator : MonoBehaviour {
	public float OuterRadius = 2f;
	public float InnerRadius = 1f;
	public int VertexAroundCount = 96;

	private Mesh _mesh;
	private Vector3[] _vertices;

	void Start() {
		GenerateRingMesh();
	}

	public void UpdateInnerRadius(float innerRadius) {
		InnerRadius = innerRadius;
		// A call before Start (EyeBlink's own Start may come first) builds the mesh with it.
		if (_vertices == null) {
			GenerateRingMesh();
			return;
		}
		ProceduralMeshUtilities.UpdateRingXYConstVertices(InnerRadius, OuterRadius, ref _vertices);
		_mesh.vertices = _vertices;
		_mesh.RecalculateBounds();
	}

	void GenerateRingMesh() {
		if (_vertices != null)
			return;
		int[] triangles;
		ProceduralMeshUtilities.CreateRingXY(InnerRadius, OuterRadius, VertexAroundCount, out _vertices, out triangles);
		GetComponent<MeshFilter>().sharedMesh = _mesh = new Mesh();
		_mesh.vertices = _vertices;
		_mesh.triangles = triangles;
		_mesh.RecalculateBounds();
	}
}
