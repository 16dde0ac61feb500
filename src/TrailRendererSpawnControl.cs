/*
 * Resets a trail each time its object is spawned or despawned. The first spawn records the
 * configured trail time. Later spawns set the time to zero for one frame, and despawn sets it to
 * zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrailRendererSpawnControl : MonoBehaviour {

    public TrailRenderer TrailRenderer;
    /// <summary>
    /// A negative value means no time has been captured yet; the first OnSpawned stores the
    /// renderer's own time here.
    /// </summary>
    public float Time = -1.0f;

    void OnSpawned()
    {
        if(TrailRenderer == null)
        {
            TrailRenderer = GetComponent<TrailRenderer>();
        }

        if(TrailRenderer != null)
        {
            if(Time < 0.0f)
            {
                Time = TrailRenderer.time;
            }
            else
            {
                StartCoroutine(ResetTrail());
            }
        }
    }

    IEnumerator ResetTrail()
    {
        TrailRenderer.time = 0.0f;
        // Stays at zero length for one frame so leftover points clear before the stored time is
        // restored.
        yield return null;
        TrailRenderer.time = Time;
    }

    void OnDespawned()
    {
        if(TrailRenderer == null)
        {
            TrailRenderer = GetComponent<TrailRenderer>();
        }

        if(TrailRenderer != null)
        {
            TrailRenderer.time = 0.0f;
        }
    }
}
