/*
 * Builds a flat spiral ribbon in the XY plane: each sample point along the spiral gives an inner
 * and an outer vertex, and GetPathIndices stitches consecutive pairs into quads. CreateMesh runs
 * once from Start, setting vertices, triangles, optional UVs and vertex colors. When IsUpdating is
 * set, UpdateVertices repeats the sampling each frame, modulating angle, radius and thickness with
 * time-driven sine waves, and writes into the array sized by CreateMesh, so CircleCount and
 * PointsPerCircle must not change after Start.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class SpiralMesh : MonoBehaviour
{
    #region Public members

    public int PointsPerCircle = 48;
    public float CircleCount = 5.0f;
    public float EndRadius = 10.0f;
    public float StartThickness = 0.01f;
    public float EndThickness = 1.0f;
    public Color VertexColor = Color.white;

    public bool IsClockwise = false;
    public float StartRadius;

    public float RadiusNeutralPeriod;
    public bool IsUsingRadiusCurve;
    public AnimationCurve RadiusCurve;
    public float RadiusAmpOffset = 1.0f;
    public float RadiusAmp = 0.5f;
    public float RadiusPeriod = 1f;

    public bool IsUsingThicknessCurve;
    public AnimationCurve ThicknessCurve;
    public float ThicknessAmpOffset = 1.0f;
    public float ThicknessAmp = 0.5f;
    public float ThicknessPeriod = 1f;
    public float ThicknessNeutralPeriod = 1f;

    public float AngleAmpOffset = 1.0f;
    public float AngleAmp = 0.5f;
    public float AnglePeriod = 1f;
    public float AngleNeutralPeriod = 1f;

    public bool IsGeneratingUvs;
    public bool IsGeneratingVertexColors;

    public bool IsUpdating;

    #endregion

    #region Private members

    private float _timeElapsed = 0f;
    private MeshFilter _filter;
    private Mesh _mesh;
    private Vector3[] _vertices;    

    #endregion

    #region Static methods

    /// <summary>
    /// Gives each point's inner vertex v=0 and outer vertex v=1, with u running 0 to 1 along the
    /// path; for pointCount 3 the u values are 0, 0.5 and 1.
    /// </summary>
    public static Vector2[] GetPathUv(int pointCount)
    {
        var uv = new Vector2[pointCount * 2];
        for(var i = 0; i < pointCount; i++)
        {
            var t = (float)i / (pointCount - 1);
            uv[2 * i] = new Vector2(t, 0);
            uv[2 * i + 1] = new Vector2(t, 1);
        }
        return uv;
    }

    /// <summary>
    /// Emits two triangles per segment joining point i (vertices 2i, 2i+1) to point i+1 (2i+2,
    /// 2i+3), so (pointCount - 1) * 6 indices; isClockwise only flips the winding, e.g. 0,1,2 and
    /// 2,1,3 versus 0,2,1 and 1,2,3. pointCount 0 gives a negative array length.
    /// </summary>
    public static int[] GetPathIndices(int pointCount, bool isClockwise = true)
    {
        var triangles = new int[(pointCount - 1) * 3 * 2];
        int idx = 0;
        int index = 0;

        if(isClockwise)
        {
            for(var i = 0; i < pointCount - 1; i++)
            {
                triangles[idx++] = index + 0;
                triangles[idx++] = index + 1;
                triangles[idx++] = index + 2;

                triangles[idx++] = index + 2;
                triangles[idx++] = index + 1;
                triangles[idx++] = index + 3;

                index += 2;
            }
        }
        else
        {
            for(var i = 0; i < pointCount - 1; i++)
            {
                triangles[idx++] = index + 0;
                triangles[idx++] = index + 2;
                triangles[idx++] = index + 1;

                triangles[idx++] = index + 1;
                triangles[idx++] = index + 2;
                triangles[idx++] = index + 3;

                index += 2;
            }
        }        

        return triangles;
    }
    #endregion

    #region Unity methods

    void Start()
    {
        _filter = GetComponent<MeshFilter>();
        CreateMesh();
    }

    void Update()
    {
        if(IsUpdating)
        {
            UpdateVertices();
        }
    }

    #endregion

    #region Private methods

    private void UpdateVertices()
    {
        // Total sweep in degrees: 5 circles gives 1800, negated for clockwise so the spiral turns
        // the other way.
        var endAngle = CircleCount * 360;

        if(IsClockwise)
            endAngle = -endAngle;

        _timeElapsed += Time.deltaTime;

        // Must equal the count CreateMesh used, or the writes below exceed _vertices.
        var nPoints = Mathf.CeilToInt(CircleCount * PointsPerCircle);
        for(var i = 0; i < nPoints; i++)
        {
            var t = (float)i / (nPoints - 1);
            var angle = Mathf.Deg2Rad * Mathf.Lerp(0, endAngle, t);

            // Time-shifted sine scales the swept angle; with AngleAmpOffset 1 and AngleAmp 0.5 the
            // factor ranges 0.5 to 1.5, so the spiral winds and unwinds.
            angle *= AngleAmpOffset + AngleAmp * Mathf.Sin(t * AnglePeriod * Mathf.PI + AngleNeutralPeriod * _timeElapsed);

            var r = Mathf.Lerp(StartRadius, EndRadius, t);
            if(IsUsingRadiusCurve)
            {
                // The curve replaces the linear radius, scaled by EndRadius, so StartRadius has no
                // effect here.
                r = RadiusCurve.Evaluate(t) * EndRadius;
            }

            r *= RadiusAmpOffset + RadiusAmp * Mathf.Sin(t * RadiusPeriod * Mathf.PI + RadiusNeutralPeriod * _timeElapsed);

            var thickness = Mathf.Lerp(StartThickness, EndThickness, t);
            if(IsUsingThicknessCurve)
            {
                thickness = ThicknessCurve.Evaluate(t) * EndThickness;
            }

            thickness *= ThicknessAmpOffset + ThicknessAmp * Mathf.Sin(t * ThicknessPeriod * Mathf.PI + ThicknessNeutralPeriod * _timeElapsed);

            var v = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0);

            // Inner and outer edges sit thickness either side of radius r along the same
            // direction, making the ribbon 2 * thickness wide.
            _vertices[2 * i] = v * (r - thickness);
            _vertices[2 * i + 1] = v * (r + thickness);
        }

        // Only positions are replaced; triangles, UVs and colors stay valid because the vertex
        // count is unchanged, but bounds and normals are not recalculated.
        _mesh.vertices = _vertices;

    }

    private void CreateMesh()
    {
        // Keeps a second call from rebuilding the mesh.
        if(_mesh == null)
        {
            _filter.sharedMesh = _mesh = new Mesh();

            var pointCount = Mathf.CeilToInt(CircleCount * PointsPerCircle);

            _vertices = new Vector3[pointCount * 2];

            var triangles = GetPathIndices(pointCount, IsClockwise);

            var endAngle = CircleCount * 360;

            if(IsClockwise)
                endAngle = -endAngle;

            for(var i = 0; i < pointCount; i++)
            {
                // t runs from 0 at the centre end to 1 at the outer end; a single point divides by
                // zero.
                var t = (float)i / (pointCount - 1);
                var angle = Mathf.Deg2Rad * Mathf.Lerp(0, endAngle, t);

                var r = Mathf.Lerp(StartRadius, EndRadius, t);
                if(IsUsingRadiusCurve)
                {
                    r = RadiusCurve.Evaluate(t) * EndRadius;
                }

                var thickness = Mathf.Lerp(StartThickness, EndThickness, t);
                if(IsUsingThicknessCurve)
                {
                    thickness = ThicknessCurve.Evaluate(t) * EndThickness;
                }    

                var v = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0);

                _vertices[2 * i] = v * (r - thickness);
                _vertices[2 * i + 1] = v * (r + thickness);
            }

            _mesh.vertices = _vertices;
            _mesh.triangles = triangles;

            if(IsGeneratingUvs)
                _mesh.uv = GetPathUv(pointCount);

            if(IsGeneratingVertexColors)
                _mesh.colors = ColorUtilities.CreateColorArray(_vertices.Length, VertexColor);

            _mesh.RecalculateBounds();
            _mesh.RecalculateNormals();
        }
    }

    #endregion
}
