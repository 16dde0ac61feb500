/*
 * Scales the object uniformly in an endless cycle of phases. Phase i pairs Phases[i] with
 * Changes[i], so Changes needs at least Phases.Count entries. Each phase waits StartDelay and then
 * runs RepeatCount times. In each run it either samples the change over Duration or just waits
 * that long, with InnerDelay between runs and EndDelay after the last one. GetValue gets the
 * elapsed seconds and the scale measured when the phase began.
 */
using System.Collections.Generic;
using UnityEngine;
using Instantiating;

public class ValueScaling : MonoBehaviour
{
    public List<ChangePhase> Phases = new List<ChangePhase>();

    public List<FloatChangeData> Changes = new List<FloatChangeData>();

    public bool ShouldRunOnStart = true;

    private Transform MyTransform;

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
        while (true)
        {
            ChangePhase phase = Phases[_currentPhaseIndex];

            FloatChangeData scaleChange = Changes[_currentPhaseIndex];

            // The index moves on before the phase runs, so stopping and restarting resumes at the
            // next phase.
            _currentPhaseIndex = (_currentPhaseIndex + 1) % Phases.Count;

            // Only x is read and all three axes are written, so a scale of (2,1,1) becomes uniform
            // starting from 2.
            float initialScale = MyTransform.localScale.x;

            yield return new WaitForSeconds(phase.StartDelay);

            for (int i = 0; i < phase.RepeatCount; ++i)
            {
                if (phase.IsChanging)
                {
                    float currentTime = 0f;

                    while (currentTime < scaleChange.Duration)
                    {
                        MyTransform.localScale = Vector3.one * scaleChange.GetValue(currentTime, initialScale);

                        currentTime += Time.deltaTime;

                        yield return null;
                    }

                    // Applies the value at full Duration, so the phase ends on its target even if
                    // the last frame stopped short of it.
                    MyTransform.localScale = Vector3.one * scaleChange.GetValue(scaleChange.Duration, initialScale);
                }
                else
                {
                    yield return new WaitForSeconds(scaleChange.Duration);
                }

                // No InnerDelay after the final repeat.
                if (i < phase.RepeatCount - 1)
                {
                    yield return new WaitForSeconds(phase.InnerDelay);
                }
            }

            yield return new WaitForSeconds(phase.EndDelay);
        }
    }
}
