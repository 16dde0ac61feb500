/*
 * Builds a filled disc mesh as a triangle fan around a centre vertex, and can copy the rim into a
 * 2D polygon collider. Start finds or adds the collider first, because GenerateCircleMesh writes
 * the collider path. If Mesh is already assigned, nothing is generated, and that includes the
 * collider path.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class CircleSimpleMeshGenerator : MonoBehaviour
{
    private MeshFilter filter;
    private PolygonCollider2D polygonCollider2D;

    public Mesh Mesh;
    public float OuterRadius = 2f;
    public int VertexAroundCount = 96;
    public bool IsGeneratingPolygonCollider = true;

    private Vector3[] vertices;

    // Use this for initialization
    void Start()
    {
        filter = GetComponent<MeshFilter>();
        if(IsGeneratingPolygonCollider)
        {
            polygonCollider2D = GetComponent<PolygonCollider2D>();
            if(polygonCollider2D == null)
            {
                // A collider added here becomes a trigger; a collider already on the object keeps
                // its own setting.
                polygonCollider2D = gameObject.AddComponent<PolygonCollider2D>();
                polygonCollider2D.isTrigger = true;
            }
        }
        GenerateCircleMesh();
    }

    void GenerateCircleMesh()
    {
        if(Mesh == null)
        {
            filter.sharedMesh = Mesh = new Mesh();

            vertices = new Vector3[1 + VertexAroundCount];
            vertices[0] = Vector3.zero;
            for (int i = 0; i < VertexAroundCount; i++)
            {
                // Rim points use a full turn over VertexAroundCount, so the last point stops one
                // step short of point 0.
                float progress = (2 * Mathf.PI * i / VertexAroundCount);
                Vector3 normalized = new Vector3(Mathf.Cos(progress), Mathf.Sin(progress), 0f);
                vertices[i + 1] = normalized * OuterRadius;
            }

            int[] triangles = new int[VertexAroundCount * 3];

            int offset = 0;
            for (int i = 0; i < VertexAroundCount - 1; i++)
            {
                // The winding centre, next, current runs clockwise on screen for a camera looking
                // down +z, which Unity draws as front faces.
                triangles[offset] = 0;
                triangles[offset + 1] = i + 2;
                triangles[offset + 2] = i + 1;
                offset += 3;
            }
            // The final triangle closes the fan between the last rim point and the first.
            triangles[offset] = 0;
            triangles[offset + 1] = 1;
            triangles[offset + 2] = VertexAroundCount;
            
            if (IsGeneratingPolygonCollider)
            {
                // The path drops the centre vertex and the z coordinate.
                Vector2[] path = new Vector2[vertices.Length - 1];
                for (int i = 1; i < vertices.Length; i++)
                    path[i - 1] = vertices[i];
                polygonCollider2D.SetPath(0, path);
            }

            Mesh.vertices = vertices;
            Mesh.triangles = triangles;
            Mesh.RecalculateBounds();
            Mesh.RecalculateNormals();
        }
    }
}
