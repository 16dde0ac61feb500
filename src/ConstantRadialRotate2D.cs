using UnityEngine;
using System.Collections;

/// <summary>
/// Orbits Center. The radius bounces between RadiusBase and RadiusBase + RadiusAmplitude.
/// </summary>
public class ConstantRadialRotate2D : MonoBehaviour
{
    [Header("Positioning")]
    public Vector3 Center;

    public bool IsSettingLocalPosition;

    public float InitialDelay;

    /// <summary>
    /// This is the radius when amplitude oscillations are 0
    /// </summary>
    public float RadiusBase = 10f;

    /// <summary>
    /// This is the maximum value the oscillations of radius can be
    /// </summary>
    public float RadiusAmplitude = 1f;

    /// <summary>
    /// This is the velocity of the oscillation of the amplitude
    /// </summary>
    public float RadiusPeriod = 1f;

    /// <summary>
    /// This is the velocity of the change of the angle
    /// </summary>
    public float AnglePeriod = 1f;

    /// <summary>
    /// This is used so as to understand how seconds take the full cycle,
    /// only used when IsUsingSimpleControls is true
    /// </summary>
    public float SecondsForCircle = 5f;

    public float HopsPerCircle = 5f;

    /// <summary>
    /// When controling with seconds, it sets it counter-clockwise or clockwise
    /// </summary>
    [Header("Explicit Controls")]
    public bool IsGoingClockwise;

    public float RadiusAngleOffset;

    public float AngleOffset;

    [Header("Simple Controls")]
    public bool IsUsingSimpleControls;

    private float _totalTime;

    public bool IsRunningInAwake = true;

    void Start()
    {
        if(IsRunningInAwake)
        {
            Run();
        }
    }

    public void Run()
    {
        // Stopping first means repeated Run calls restart a single coroutine instead of stacking
        // them. _totalTime is kept, so the motion resumes its phase.
        StopCoroutine("RunCoroutine");

        StartCoroutine("RunCoroutine");
    }

    public void Stop()
    {
        StopCoroutine("RunCoroutine");
    }

    IEnumerator RunCoroutine()
    {
        if(InitialDelay > 0.000001f)
        {
            yield return new WaitForSeconds(InitialDelay);
        }

        while (true)
        {
            // Paused frames, with no scaled time, are skipped without advancing _totalTime.
            if (Time.deltaTime < 0.000001f)
            {
                yield return null;
                continue;
            }

            if(IsUsingSimpleControls)
            {
                // Zero would divide by zero, so it is replaced by 1. A negative value keeps its
                // sign.
                if(Mathf.Abs(SecondsForCircle) < 0.0001f)
                {
                    SecondsForCircle = 1f;
                }

                AnglePeriod = 1f / SecondsForCircle;

                // E.g. SecondsForCircle 5 and HopsPerCircle 5 give AnglePeriod 0.2 and
                // RadiusPeriod 1.
                RadiusPeriod = HopsPerCircle * AnglePeriod;
            }

            // |sin| repeats every 180°, so there is one bounce per 1/RadiusPeriod seconds.
            // RadiusAngleOffset is in degrees.
            float radiusAngle = Mathf.Deg2Rad * (180 * _totalTime * RadiusPeriod + RadiusAngleOffset);

            float radius = RadiusBase + RadiusAmplitude * Mathf.Abs(Mathf.Sin(radiusAngle));

            // AnglePeriod is in revolutions per second, and clockwise negates it. AngleOffset is
            // in degrees.
            float angle = Mathf.Deg2Rad * (360 * _totalTime * AnglePeriod * (IsGoingClockwise ? -1 : 1) + AngleOffset);

            Vector3 right = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f) * radius;

            if (IsSettingLocalPosition)
            {
                transform.localPosition = Center + right;
            }
            else
            {
                transform.position = Center + right;
            }

            _totalTime += Time.deltaTime;

            yield return null;
        }
    }
}
