/*
 * Generates a ribbon mesh whose centre line waves along the object's up axis. Start assigns the
 * material and calls CreateMesh, which builds the vertices, UVs, gradient colours and triangle
 * indices once. Update then advances a running time and rewrites only the vertex positions each
 * frame, keeping the same topology. SampleVertices is the single source of positions for both.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class SineMesh : MonoBehaviour
{
    public Material Material;
    public int OneSideVertexCount;
    public Gradient ColorGradient;

    public float StartWidth = 2.0f,
                 EndWidth = 10.0f;
    /// <summary>
    /// x scales the negated sine, y multiplies the time and z is added to the phase.
    /// </summary>
    public Vector3 SinDown_Top_Amp_Phase_Offset = new Vector3(1.0f, 1.0f, 0.0f);
    public float SampleTimeScale = 1.0f,
                 UpdateTimeScale = 1.0f,
                 RightOffsetPerVertex = 1.0f;

    private Mesh Mesh;
    private MeshFilter filter;
    private List<Vector3> Vertices;
    private float UpdateTime = 0.0f;

    private void Start()
    {
        filter = GetComponent<MeshFilter>();
        var renderer = GetComponent<Renderer>();
        renderer.sharedMaterial = Material;

        CreateMesh();
    }

    /// <summary>
    /// Fills Vertices with OneSideVertexCount pairs, even index below the centre line and odd
    /// above; the count must be at least 2 so t runs 0..1, e.g. 5 gives t = 0, 0.25, 0.5, 0.75, 1.
    /// </summary>
    private void SampleVertices()
    {
		if (Vertices == null) {
			Vertices = new List<Vector3> (2 * OneSideVertexCount);
		}
        Vector3 dir = transform.up;
        Vector3 startPoint = transform.right;
        Vertices.Clear();
        for (int i = 0; i < OneSideVertexCount; i++)
        {
            float t = (float)i / (OneSideVertexCount - 1);
            float time = (UpdateTime + t * SampleTimeScale);
            float sin = -SinDown_Top_Amp_Phase_Offset.x * Mathf.Sin(SinDown_Top_Amp_Phase_Offset.y * time + SinDown_Top_Amp_Phase_Offset.z);
            // Multiplying the wave by t keeps the first pair on the axis and grows the
            // displacement toward the far end.
            Vector3 sample = startPoint * i * RightOffsetPerVertex + dir * sin * t;

            // Half width on each side, e.g. with defaults 2 and 10 the middle pair sits 3 units
            // each way.
            float width = Mathf.Lerp(StartWidth, EndWidth, t) * 0.5f;
            Vertices.Add(sample - dir * width);
            Vertices.Add(sample + dir * width);
        }
    }

    private void CreateMesh()
    {
        if (Mesh == null)
        {
            Mesh = new Mesh();
            filter.sharedMesh = Mesh;

            SampleVertices();
            Mesh.vertices = Vertices.ToArray();

            Vector2[] uvs = new Vector2[OneSideVertexCount * 2];
            Color[] colors = new Color[uvs.Length];
            for (int i = 0; i < OneSideVertexCount; i++)
            {
                float t = (float)i / (OneSideVertexCount - 1);
                uvs[i * 2] = new Vector2(t, 0.0f);
                uvs[i * 2 + 1] = new Vector2(t, 1.0f);
                colors[i * 2] = colors[i * 2 + 1] = ColorGradient.Evaluate(t);
            }

            // Two triangles per quad between consecutive pairs: for pair 0 they are (0,1,2) and
            // (3,2,1).
            int[] triangles = new int[6 * (OneSideVertexCount - 1)];
            int currentIndex = 0;
            for (int i = 0; i < OneSideVertexCount - 1; i++)
            {
                int index = i * 2;
                triangles[currentIndex] = index;
                triangles[currentIndex + 1] = index + 1;
                triangles[currentIndex + 2] = index + 2;
                triangles[currentIndex + 3] = index + 3;
                triangles[currentIndex + 4] = index + 2;
                triangles[currentIndex + 5] = index + 1;
                currentIndex += 6;
            }

            Mesh.uv = uvs;
            Mesh.triangles = triangles;
            Mesh.colors = colors;
            Mesh.RecalculateNormals();
            Mesh.RecalculateBounds();
        }
        else
        {
            SampleVertices();
        }
    }

    private void Update()
    {
        UpdateTime += UpdateTimeScale * Time.deltaTime;
        SampleVertices();
        Mesh.vertices = Vertices.ToArray();
    }
}
