/*
 * Draws a LineRenderer through the positions of CurveTransforms as a Hermite curve with
 * Catmull-Rom tangents, recomputed every frame so the line follows the transforms. Each of the n-1
 * segments gets PointCount samples, and fewer than three transforms leave the line untouched.
 * Start lays a straight placeholder line, and Update redraws unless time scale is near zero.
 */
using UnityEngine;

public class TentacleBezier : MonoBehaviour {
    public LineRenderer MyLineRenderer;

    [Header("Tentacle Quality")]
    public int PointCount = 50;
    public float StartWidth = 0.3f;
    public float EndWidth = 0.05f;

    public Transform[] CurveTransforms;

    private int _lastPointCount;
    private float CurrentTime;

    private void Start() {
        ReinitializeTentacle();
    }

    private void Update() {
        CurrentTime += Time.deltaTime;
        if (Mathf.Abs(Time.timeScale) > 0.000001f) {
            UpdateTentacle(CurrentTime);
        }
    }

    public void ReinitializeTentacle() {
        if (CurveTransforms == null || CurveTransforms.Length < 3) {
            return;
        }

        // e.g. 4 transforms with 50 points per segment give 150 vertices.
        _lastPointCount = PointCount * (CurveTransforms.Length - 1);

        MyLineRenderer.SetVertexCount(_lastPointCount);

        Vector3 basePosition = transform.position;
        // The placeholder line has a spacing of one unit per PointCount points.
        Vector3 rightOffset = transform.right / PointCount;
        for (int i = 0; i < _lastPointCount; i++) {
            Vector3 finalPos = basePosition + (rightOffset * i);
            MyLineRenderer.SetPosition(i, finalPos);
        }
    }

    public void UpdateTentacle(float totalTime) {
        if (CurveTransforms == null || CurveTransforms.Length < 3) {
            return;
        }

        int length = PointCount * (CurveTransforms.Length - 1);
        if (_lastPointCount != length) {
            MyLineRenderer.SetVertexCount(length);
            _lastPointCount = length;
        }

        Vector3 position0, position1, tangent0, tangent1;
        for (int i = 0; i < CurveTransforms.Length - 1; i++) {
            // A null transform that this segment or its tangents need stops the update, leaving
            // later segments where they were.
            if (CurveTransforms[i] == null || CurveTransforms[i + 1] == null ||
                (i > 0 && CurveTransforms[i - 1] == null) ||
                (i < CurveTransforms.Length - 2 && CurveTransforms[i + 2] == null)) {
                return;
            }
            position0 = CurveTransforms[i].transform.position;
            position1 = CurveTransforms[i + 1].transform.position;
            // Inner points use half the span of their neighbours, and end points use the one-sided
            // difference across the segment.
            if (i > 0) tangent0 = 0.5f * (CurveTransforms[i + 1].transform.position - CurveTransforms[i - 1].transform.position);
            else tangent0 = CurveTransforms[i + 1].transform.position - CurveTransforms[i].transform.position;
            if (i < CurveTransforms.Length - 2) tangent1 = 0.5f * (CurveTransforms[i + 2].transform.position - CurveTransforms[i].transform.position);
            else tangent1 = CurveTransforms[i + 1].transform.position - CurveTransforms[i].transform.position;
            Vector3 position;
            float t;
            float dt = (1.0f / PointCount);
            // Inner segments stop one step short of t = 1 because the next segment starts there;
            // the last reaches t = 1, e.g. 50 points give t up to 0.98 inside and exactly 1 at the
            // end.
            if (i == CurveTransforms.Length - 2) {
                dt = (1.0f / (PointCount - 1.0f));
            }
            for (int j = 0; j < PointCount; j++) {

                t = j * dt;

                position = (2 * t * t * t - 3 * t * t + 1) * position0 + (t * t * t - 2 * t * t + t) * tangent0 + (-2 * t * t * t + 3 * t * t) * position1 + (t * t * t - t * t) * tangent1;

                MyLineRenderer.SetPosition(j + i * PointCount, position);
            }
        }
    }
}
