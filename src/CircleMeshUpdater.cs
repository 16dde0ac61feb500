/*
 * Builds a flat ring mesh with an open wedge, then widens it every frame by growing the inner
 * radius and rewriting the vertex positions, keeping the ring DeltaRadius wide. Awake creates the
 * mesh through GenerateMesh, which also allocates the vertices array that SampleVertices later
 * overwrites in place. The object's lifetime ends in one of two ways. With IsUsingAwake it is
 * destroyed AutodespawnTime seconds after Awake. When OnSpawned runs, the radius resets and a
 * coroutine hands the transform to AdvancePool after the same delay.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class CircleMeshUpdater : MonoBehaviour 
{
    private MeshFilter filter;

    [Header("Mesh details")]
    public Mesh Mesh;
    /// <summary>
    /// Points placed around a full turn; VertexMissingHalf of them are left out at each end. With
    /// 96 and 6, each ring edge keeps 84 positions and leaves a gap centred on the positive x axis.
    /// </summary>
    public int VertexAroundCount = 96;
    public int VertexMissingHalf = 6;

    [Header("Radius details")]
    public float InnerRadius = 1f;
    public float DeltaRadius = .1f;
    public float RadiusGrowSpeed = .5f;
    /// <summary>
    /// The radius actually drawn; it starts at InnerRadius and grows in Update.
    /// </summary>
    private float _currentInnerRadius;

    public bool IsUsingAwake;

    private Vector3[] vertices;
    public float AutodespawnTime = 5f;
    /// <summary>
    /// Awakes and prepares the circle.
    /// </summary>
    void Awake()
    {
        filter = GetComponent<MeshFilter>();
        _currentInnerRadius = InnerRadius;
        GenerateMesh();

        if (IsUsingAwake)
        {
            _currentInnerRadius = InnerRadius;
            Destroy(gameObject, AutodespawnTime);
        }
    }

    void OnSpawned()
    {
        _currentInnerRadius = InnerRadius;
        StartCoroutine("AutodespawnCoroutine");
    }

    IEnumerator AutodespawnCoroutine()
    {
        yield return new WaitForSeconds(AutodespawnTime);
        AdvancePool.Instance.Despawn(transform);
    }
    
    void SampleVertices()
    {
        if (Mesh == null)
        {
            Debug.Log("Mesh is null, generating");
            GenerateMesh();
            return;
        }

        // Positions per ring edge. The inner ring fills indices 0 to edgeVertexCount-1 and the
        // outer ring fills the rest in reverse, so with the defaults inner i pairs with outer
        // 167-i.
        int edgeVertexCount = VertexAroundCount - VertexMissingHalf * 2;
        int lastVertexIndex = edgeVertexCount * 2 - 1;

        for (int i = 0; i < edgeVertexCount; i++)
        {
            // The angle steps by a full turn over VertexAroundCount-1, shifted by
            // VertexMissingHalf. With 96 and 6, angles run from 6/95 to 89/95 of a turn, leaving
            // about 45 degrees open.
            float progress = (2 * Mathf.PI * (i + VertexMissingHalf) / (VertexAroundCount - 1));
            Vector3 normalized = new Vector3(Mathf.Cos(progress), Mathf.Sin(progress), 0f);
            // Radii are clamped at zero, so a negative growth speed collapses the ring onto the
            // centre instead of mirroring it through the centre.
            vertices[i] = normalized * Mathf.Max(_currentInnerRadius, 0f);
            vertices[lastVertexIndex - i] = normalized * Mathf.Max(_currentInnerRadius + DeltaRadius, 0f);
        }
        Mesh.vertices = vertices;
    }
    
    void GenerateMesh()
    {
        if (Mesh == null)
        {            
            filter.sharedMesh = Mesh = new Mesh();

            int edgeVertexCount = VertexAroundCount - VertexMissingHalf * 2;
            int lastVertexIndex = edgeVertexCount * 2 - 1;

            vertices = new Vector3[edgeVertexCount * 2];
            Vector2[] uv = new Vector2[vertices.Length];
            Color[] colors = new Color[vertices.Length];

            for (int i = 0; i < edgeVertexCount; i++)
            {
                float progress = (2 * Mathf.PI * (i + VertexMissingHalf) / (VertexAroundCount - 1));
                Vector3 normalized = new Vector3(Mathf.Cos(progress), Mathf.Sin(progress), 0f);
                vertices[i] = normalized * Mathf.Max(_currentInnerRadius, 0f);
                vertices[lastVertexIndex - i] = normalized * Mathf.Max(_currentInnerRadius + DeltaRadius, 0f);
                colors[i] = colors[lastVertexIndex - i] = Color.white;
                // u follows the index along the arc, and v is 0 on the inner edge and 1 on the
                // outer, so a texture runs along the ring and spans its width.
                uv[i] = new Vector2((float)i / edgeVertexCount, 0f);
                uv[lastVertexIndex - i] = new Vector2((float)i / edgeVertexCount, 1f);
            }

            // Two triangles per segment between neighbouring positions; the 83 segments of the
            // defaults give 498 indices.
            int[] triangles = new int[6 * (edgeVertexCount - 1)];
            int offset = 0;
            for (int i = 0; i < edgeVertexCount - 1; i++)
            {
                // on first vertex list
                triangles[offset + 0] = i;
                // Each quad joins inner i and i+1 with their outer partners lastVertexIndex-i and
                // lastVertexIndex-i-1.
                triangles[offset + 1] = i + 1;
                triangles[offset + 2] = lastVertexIndex - i;

                triangles[offset + 3] = lastVertexIndex - i - 1;
                triangles[offset + 4] = lastVertexIndex - i;
                triangles[offset + 5] = i + 1;                

                offset += 6;
            }            

            Mesh.vertices = vertices;
            Mesh.uv = uv;
            Mesh.colors = colors;

            Mesh.triangles = triangles;
            Mesh.RecalculateBounds();
            Mesh.RecalculateNormals();
        }
    }

    void Update()
    {
        // A near-zero time scale counts as paused, so the ring stops growing.
        if (Time.timeScale < 0.01f) return;

        // With RadiusGrowSpeed 0.5 the inner radius gains 1 unit every 2 seconds.
        _currentInnerRadius += Time.deltaTime * RadiusGrowSpeed;
        SampleVertices();
    }

    void OnDestroy()
    {
        // The mesh is made by this component alone, so it goes with it.
        Destroy(Mesh);
    }
}
