/*
 * Hides a trail for its first frames: Awake disables the TrailRenderer and zeroes its time, and
 * after TimeRestoreFrames end-of-frame waits the coroutine re-enables it and restores the time.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(TrailRenderer))]
public class TrailDelayControl : MonoBehaviour
{
    public TrailRenderer Trail;

    public int TimeRestoreFrames = 5;

    void Awake()
    {
        if(Trail == null)
        {
            Trail = GetComponent<TrailRenderer>();
        }

        Trail.enabled = false;

        StartCoroutine("TrailDelayCoroutine");
    }

    IEnumerator TrailDelayCoroutine()
    {
        // Saved before zeroing so the configured trail length can be put back afterwards.
        float timeBefore = Trail.time;

        Trail.time = 0f;

        for (int i = 0; i < TimeRestoreFrames; ++i)
        {
            yield return new WaitForEndOfFrame();
        }

        Trail.enabled = true;

        Trail.time = timeBefore;
    }
}
