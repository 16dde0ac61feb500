/*
 * Spins the object about z by cycling through Changes after an optional InitialRotationDelay. Each
 * change is Reset, then sampled every frame with its elapsed seconds and the object's current z
 * angle, and finally applied at its full Duration. The coroutine then moves to the next change,
 * wrapping to the first.
 */
using System.Collections.Generic;
using UnityEngine;

public class Value2DRotation : MonoBehaviour
{
    private Transform MyTransform;

    public float InitialRotationDelay = 0f;

    public List<FloatChangeData> Changes = new List<FloatChangeData>();

    public bool ShouldRunOnStart = true;

    private int _currentPhaseIndex = 0;

    void Start()
    {
        MyTransform = transform;

        if (ShouldRunOnStart)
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
        if(InitialRotationDelay > 0.000001f)
        {
            yield return new WaitForSeconds(InitialRotationDelay);
        }

        // Each start of the coroutine begins at Changes[0].
        _currentPhaseIndex = 0;

        FloatChangeData currentPhase = Changes[_currentPhaseIndex];

        while (true)
        {
            float currentTime = 0f;

            currentPhase.Reset();

            while (currentTime < currentPhase.Duration)
            {
                // While timeScale is below 0.01, frames pass without advancing currentTime, so the
                // phase holds.
                if(Time.timeScale < 0.01f)
                {
                    yield return null;
                }
                else
                {
                    float t = currentTime;

                    // Unity reports eulerAngles.z in 0..360, so a rotation of -30 arrives here as
                    // 330.
                    float angle = currentPhase.GetValue(t, MyTransform.rotation.eulerAngles.z);

                    MyTransform.rotation = Quaternion.Euler(0f, 0f, angle);

                    currentTime += Time.deltaTime;

                    yield return null;
                }
            }

            // Sampling at full Duration makes each phase end on its target even if the last frame
            // stopped short of it.
            float lastAngle = currentPhase.GetValue(currentPhase.Duration, MyTransform.rotation.eulerAngles.z);

            MyTransform.rotation = Quaternion.Euler(0f, 0f, lastAngle);

            _currentPhaseIndex = (_currentPhaseIndex + 1) % Changes.Count;

            currentPhase = Changes[_currentPhaseIndex];
        }
    }
}
