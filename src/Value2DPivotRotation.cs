/*
 * Moves the object around a fixed pivot point in an endless cycle of phases. Phase i uses
 * Phases[i], AngleChanges[i] and RadiusChanges[i], so both change lists need at least Phases.Count
 * entries. At the start of each phase the coroutine measures the object's angle and radius from
 * the pivot. Per frame, GetValue turns the elapsed seconds and those start values into a new angle
 * and radius. The pivot position is read once in Start, so later pivot movement is ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using Instantiating;

public class Value2DPivotRotation : MonoBehaviour
{
    public List<ChangePhase> Phases = new List<ChangePhase>();

    public List<FloatChangeData> AngleChanges = new List<FloatChangeData>();

    public List<FloatChangeData> RadiusChanges = new List<FloatChangeData>();

    public Transform PivotTransform;

    public bool ShouldRunOnStart = true;

    private Vector3 _initialPivotPosition;

    private Transform MyTransform;

    private int _currentPhaseIndex = 0;

    void Start()
    {
        MyTransform = transform;

        // PivotTransform must be assigned before Start.
        _initialPivotPosition = PivotTransform.position;

        if(ShouldRunOnStart)
        {
            StartPhases();
        }
    }

    public void StartPhases()
    {
        StartCoroutine("PhasesCoroutine");
    }

    public void EndCoroutine()
    {
        StopCoroutine("PhasesCoroutine");
    }

    System.Collections.IEnumerator PhasesCoroutine()
    { 
        while (true)
        { 
            ChangePhase phase = Phases[_currentPhaseIndex];
            
            FloatChangeData angleChange = AngleChanges[_currentPhaseIndex];
            
            FloatChangeData radiusChange = RadiusChanges[_currentPhaseIndex];
        
            // The index moves on before the phase runs, so stopping and restarting resumes at the
            // phase after the interrupted one.
            _currentPhaseIndex = (_currentPhaseIndex + 1) % Phases.Count;

            Vector3 pivotToMe = (MyTransform.position - _initialPivotPosition);

            // The angle is in degrees and the radius is measured in the xy plane. For example, an
            // object at pivot + (0,2,5) starts at angle 90 and radius 2.
            float initialAngle = Mathf.Rad2Deg * Mathf.Atan2(pivotToMe.y, pivotToMe.x);

            pivotToMe.z = 0f;

            float initialRadius = pivotToMe.magnitude;

            yield return new WaitForSeconds(phase.StartDelay);

            for (int i = 0; i < phase.RepeatCount; ++i)
            {
                if (phase.IsChanging)
                {
                    float currentTime = 0f;

                    while (currentTime < angleChange.Duration)
                    {
                        // Elapsed seconds, not normalised. The radius change is sampled with the
                        // same t.
                        float t = currentTime;

                        float angle = angleChange.GetValue(t, initialAngle);

                        float radius = radiusChange.GetValue(t, initialRadius);

                        // The rotated offset has zero z, so the object takes the pivot's z.
                        MyTransform.position = _initialPivotPosition + Quaternion.Euler(0f, 0f, angle) * Vector3.right * radius;

                        currentTime += Time.deltaTime;

                        yield return null;
                    }

                    // Applies the values at full Duration, so the phase ends on its target even
                    // if the last frame stopped short of it.
                    MyTransform.position = _initialPivotPosition + Quaternion.Euler(0f, 0f, angleChange.GetValue(angleChange.Duration, initialAngle)) * Vector3.right * radiusChange.GetValue(angleChange.Duration, initialRadius);
                }
                else
                {
                    // A non-changing phase only waits out the angle change's Duration;
                    // RadiusChanges' Duration is never used for timing.
                    yield return new WaitForSeconds(angleChange.Duration);
                }

                // InnerDelay only falls between repeats, not after the last one.
                if (i < phase.RepeatCount - 1)
                {
                    yield return new WaitForSeconds(phase.InnerDelay);
                }
            }

            yield return new WaitForSeconds(phase.EndDelay);
        }
    }
}
