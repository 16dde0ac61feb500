/*
 * Drifts the object's local position smoothly around where it started. Start records that
 * position, seeds four random planar offsets and launches an endless coroutine. Each cycle follows
 * the curve between the second and third offsets for LerpTime seconds, optionally waits PauseTime,
 * then appends a new offset and drops the oldest, so the next segment begins where the last one
 * ended.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomLocalShift : MonoBehaviour {

    public float MaxRadius = 1.0f;
    public float MinRadius;
    public float LerpTime = 1.0f;
    public float PauseTime;

    private Vector3 initialPosition;
    private List<Vector3> randomCurvePoints = new List<Vector3>();

    private void Start() {
        initialPosition = transform.localPosition;
        for (int i = 0; i < 4; i++) {
            AddRandomCirclePoint();
        }
        StartCoroutine("RandomShift");
    }

    private void AddRandomCirclePoint() {
        // A point in the unit disc scaled by a random factor between the two radii, so an offset
        // is never longer than that factor; z stays 0.
        Vector2 temp = Random.insideUnitCircle;
        temp *= Random.Range(MinRadius, MaxRadius);
        randomCurvePoints.Add(new Vector3(temp.x, temp.y, 0.0f));
    }

    private System.Collections.IEnumerator RandomShift() {
        while (true) {
            float currentTime = 0.0f;
            Vector2 random = Random.insideUnitCircle;
            random *= Random.Range(MinRadius, MaxRadius);

            // Guards the division below by replacing a zero LerpTime with one second.
            if (LerpTime < 0.000001f) {
                LerpTime = 1.0f;
            }
            while (currentTime < LerpTime) {
                float t = currentTime / LerpTime;
                transform.localPosition = initialPosition + SampleBezier(t);
                currentTime += Time.deltaTime;
                yield return null;
            }
            if (PauseTime > 0.000001f) {
                yield return new WaitForSeconds(PauseTime);
            }
            AddRandomCirclePoint();
            randomCurvePoints.RemoveAt(0);
        }
    }

    /// <summary>
    /// Runs from point 1 at t = 0 to point 2 at t = 1; with four points both tangents use their
    /// neighbours, e.g. t = 0.5 weights the points 0.5 and 0.5 and the tangents 0.125 and -0.125.
    /// </summary>
    private Vector3 SampleBezier(float t) {
        // Cardinal spline

        Vector3 position0, position1, tangent0, tangent1;

        int i = 1;

        position0 = randomCurvePoints[i];
        position1 = randomCurvePoints[i + 1];
        if (i > 0) tangent0 = 0.5f * (randomCurvePoints[i + 1] - randomCurvePoints[i - 1]);
        else tangent0 = randomCurvePoints[i + 1] - randomCurvePoints[i];
        if (i < randomCurvePoints.Count - 2) tangent1 = 0.5f * (randomCurvePoints[i + 2] - randomCurvePoints[i]);
        else tangent1 = randomCurvePoints[i + 1] - randomCurvePoints[i];
        Vector3 position = (2 * t * t * t - 3 * t * t + 1) * position0 + (t * t * t - 2 * t * t + t) * tangent0 + (-2 * t * t * t + 3 * t * t) * position1 + (t * t * t - t * t) * tangent1;
        return position;
    }
}
