/*
 * Builds a flat spiral ribbon mesh once in Start, optionally with a trigger PolygonCollider2D that
 * holds one four-point path per drawn quad. The spiral is sampled at CircleCount * PointsPerCircle
 * steps. GetSpiralPointData maps a step's progress t from 0 to 1 to an angle, a radius and a
 * half-thickness, giving an inner point and an outer point. Each step that HasSegment keeps
 * becomes a quad from step i to step i + 1, so the present and void runs cut the ribbon into
 * dashes. Changing the settings after Start does not rebuild the mesh, because CreateMesh only
 * builds while no mesh exists.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class ProceduralCollidingSpiral : MonoBehaviour
{
    public bool IsClockwise;
    public float StartRadius;
    public bool IsUsingRadiusCurve;
    public AnimationCurve RadiusCurve;
    public bool IsUsingThicknessCurve;
    public AnimationCurve ThicknessCurve;

    public bool IsGeneratingUvs;
    public bool IsGeneratingVertexColors;

    public bool IsUpdating;

    private MeshFilter _filter;
    private Mesh _mesh;

    private Vector3[] _vertices;

    public bool IsCreatingPolygonCollider = false;
    private PolygonCollider2D polygonCollider;

    [Header("Segment Presence")]
    public int InitialPresenceOffset = 0;

    [Header("Spiral Base")]
    public int PointsPerCircle = 48;
    /// <summary>
    /// May be fractional: 2.5 circles at 48 points per circle gives 120 steps.
    /// </summary>
    public float CircleCount = 5f;

    public float EndRadius = 10;

    public float StartThickness = 0.01f;
    public float EndThickness = 1f;

    public Color VertexColor = Color.white;

    public int SegmentsPresent = 1;
    public int SegmentsVoid = 1;

    void Start()
    {
        //Create a polygon collider.
        if (IsCreatingPolygonCollider) {
            if (polygonCollider == null) {
                polygonCollider = transform.GetOrAddComponent<PolygonCollider2D>();
            }
            // Set as a trigger, so the spiral's paths report overlaps without blocking.
            polygonCollider.isTrigger = true;
        }

        _filter = GetComponent<MeshFilter>();

        CreateMesh();
    }

    void UpdateVertices()
    {
    }

    public void UpdateVertexColors()
    {
        if (_mesh != null) {
            // Rebuilds the color array for the mesh's current vertex count, so it can be called
            // after VertexColor changes. It does nothing before CreateMesh has run.
            _mesh.colors = ColorUtilities.CreateColorArray(_mesh.vertices.Length, VertexColor);
        }
    }
    
    /// <summary>
    /// Steps come in runs: SegmentsPresent drawn, then SegmentsVoid skipped, shifted by
    /// InitialPresenceOffset, whose steps are not drawn. For example, present 2 and void 1 draw
    /// steps 0, 1, 3, 4. The two counts must add up to more than zero.
    /// </summary>
    bool HasSegment(int i)
    {
        i -= InitialPresenceOffset;
        if (i < 0)
            return false;
        i %= SegmentsPresent + SegmentsVoid;

        return i < SegmentsPresent;
    }

    void CreateMesh()
    {
        if (_mesh == null) {
            _mesh = new Mesh();
            _filter.sharedMesh = _mesh;
            
            // Rounded up, so 2.1 circles at 48 points per circle gives 101 steps.
            int pointCountRaw = Mathf.CeilToInt(CircleCount * PointsPerCircle);

            // Counts drawn steps in whole present runs, which can exceed what HasSegment keeps.
            // With 11 steps, present 3 and void 2, this gives 9 while HasSegment keeps 7, and the
            // surplus vertices stay at the origin with triangle indices of 0.
            int pointCount = 0;
            int leftoverPointCount = pointCountRaw;
            leftoverPointCount -= InitialPresenceOffset;
            while (leftoverPointCount > 0) {
                leftoverPointCount -= SegmentsPresent;
                pointCount += SegmentsPresent;
                leftoverPointCount -= SegmentsVoid;
            }
            
            // Four vertices and six triangle indices per counted step.
            _vertices = new Vector3[pointCount * 4];
            int[] triangles = new int[pointCount * 6];

            float totalAngle = CircleCount * 360;
            if (IsClockwise)
            {
                totalAngle = -totalAngle;
            }

            int vertIndex = 0;
            int triIndex = 0;

            int colliderPolygonIndex = 0;

            if (IsCreatingPolygonCollider) {
                // One collider path per counted step.
                polygonCollider.pathCount = pointCount;
            }

            // An exception inside the loop is only logged, and the mesh below still receives
            // whatever the arrays hold.
            try {
                for (int i = 0; i < pointCountRaw; i++)
                {
                    if (HasSegment(i)) {
                        Vector3 p1;
                        Vector3 p2;
                        
                        {
                            // Progress over pointCountRaw - 1, so with 120 steps step 0 is at t =
                            // 0 and step 119 at t = 1. The far edge of the last quad lands
                            // slightly past the end, at 120/119.
                            float progression = (float)i / (pointCountRaw - 1);
                            GetSpiralPointData(progression, out p1, out p2);
                        }
                        _vertices[vertIndex] = p1;
                        _vertices[vertIndex + 1] = p2;
                        
                        Vector3 p3;
                        Vector3 p4;
                        {
                            float progression = (float)(i + 1) / (pointCountRaw - 1);
                            GetSpiralPointData(progression, out p3, out p4);
                        }
                        // Vertices are stored in the order inner near, outer near, outer far,
                        // inner far, which runs around the quad's edge.
                        _vertices[vertIndex + 3] = p3;
                        _vertices[vertIndex + 2] = p4;

                        // The winding flips with the turning direction so the triangles face the
                        // same way for both directions.
                        if (IsClockwise)
                        {
                            triangles[triIndex] = vertIndex;
                            triangles[triIndex + 1] = vertIndex + 1;
                            triangles[triIndex + 2] = vertIndex + 3;

                            triangles[triIndex + 3] = vertIndex + 3;
                            triangles[triIndex + 4] = vertIndex + 1;
                            triangles[triIndex + 5] = vertIndex + 2;
                        }
                        else
                        {
                            triangles[triIndex] = vertIndex;
                            triangles[triIndex + 1] = vertIndex + 3;
                            triangles[triIndex + 2] = vertIndex + 1;

                            triangles[triIndex + 3] = vertIndex + 1;
                            triangles[triIndex + 4] = vertIndex + 3;
                            triangles[triIndex + 5] = vertIndex + 2;
                        }

                        vertIndex += 4;

                        triIndex += 6;
                        
                        if (IsCreatingPolygonCollider) {
                            // The path follows the same perimeter order as the quad's vertices.
                            polygonCollider.SetPath(colliderPolygonIndex++, new Vector2[]{p1,p2,p4,p3});
                        }
                    
                    }
                }
            }
            catch (Exception e) {
                Debug.Log(e.Message);
            }

            _mesh.vertices = _vertices;
            _mesh.triangles = triangles;
            
            if (IsGeneratingVertexColors)
            {
                _mesh.colors = ColorUtilities.CreateColorArray(_vertices.Length, VertexColor);
            }
            
            _mesh.RecalculateBounds();
            _mesh.RecalculateNormals();
        }
    }

    /// <summary>
    /// As t goes from 0 to 1, the angle covers CircleCount turns and is negative when clockwise.
    /// With a curve enabled, the radius is the curve value times EndRadius and StartRadius is
    /// ignored; thickness works the same way with EndThickness. The two points lie radius minus and
    /// plus thickness from the local origin, so the ribbon is twice the thickness wide. For
    /// example, with 5 circles, radius 0 to 10 and thickness 0.01 to 1, t = 0.5 gives 900 degrees
    /// and points at 4.495 and 5.505.
    /// </summary>
    public void GetSpiralPointData(float t, out Vector3 point1, out Vector3 point2)
    {
        float totalAngle = CircleCount * 360;
        if (IsClockwise)
        {
            totalAngle = -totalAngle;
        }
        float angle = Mathf.Deg2Rad * Mathf.Lerp(0f, totalAngle, t);

        float radius = Mathf.Lerp(StartRadius, EndRadius, t);
        if (IsUsingRadiusCurve)
        {
            radius = RadiusCurve.Evaluate(t) * EndRadius;
        }

        float thickness = Mathf.Lerp(StartThickness, EndThickness, t);
        if (IsUsingThicknessCurve)
        {
            thickness = ThicknessCurve.Evaluate(t) * EndThickness;
        }

        Vector3 direction = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0);
        point1 = direction * (radius - thickness);
        point2 = direction * (radius + thickness);
    }
}
