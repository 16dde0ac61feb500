/*
 * Moves the object along the direction its right axis faced at spawn while swinging it sideways on
 * a sine wave. OnSpawned captures the starting pose and picks amplitude, frequency and phase, each
 * fixed or random as the flags say; Awake runs it once. Update recomputes the position from that
 * pose and the elapsed Duration rather than stepping it, so rotating the object does not bend its
 * path.
 */
using UnityEngine;

/// <summary>
/// class to move with particle towards the forward vector and moving in a Sin fashion
/// </summary>
public class ForwardSineMovement : MonoBehaviour
{
    // particle velocity
    public float Velocity = 10f;
    // sin amplitude
    public float Amplitude = 1f;
    // period
    public float Period = 2f;
    // starting offset in Sin()
    public float Offset = 0;
    public bool IsRandomOffset = false;
    public Vector2 RandomOffset = new Vector2(-90f, 90f);
    
    public bool IsRandomAmp = false;
    public Vector2 RandomAmp = new Vector2(1f, 2f);
    
    public bool IsRandomPeriod = false;
    public Vector2 RandomPeriod = new Vector2(2f, 3f);

    public bool IsRotatingInMovementDirection = false;

    private Quaternion initialRotation = Quaternion.identity;
    private Vector3 initialPosition = Vector3.zero;

    private float applyOffset;
    private float applyAmp;
    /// <summary>
    /// applyPeriod multiplies time inside the sine, so a value of 2 gives a full wave every pi
    /// seconds.
    /// </summary>
    private float applyPeriod;
    
    private Vector3 lastPosition;

    private float Duration;

    void Awake()
    {
        OnSpawned();
    }

    void OnSpawned()
    {
        lastPosition = transform.position;

        initialRotation = transform.rotation;
        initialPosition = lastPosition;

        Duration = 0f;

        if (IsRandomAmp)
            applyAmp = Random.Range(RandomAmp.x, RandomAmp.y);
        else
            applyAmp = Amplitude;
        if (IsRandomPeriod)
            applyPeriod = Random.Range(RandomPeriod.x, RandomPeriod.y);
        else
            applyPeriod = Period;
        if (IsRandomOffset)
            applyOffset = Random.Range(RandomOffset.x, RandomOffset.y);
        else
            applyOffset = Offset;
    }

    public void Update()
    {
        if (Time.timeScale < 0.01f) return;

        // Duration advances only after positioning, so the first frame sits at the start plus the
        // phase offset.
        Vector3 position = initialPosition + initialRotation * Vector3.right * Velocity * Duration;

        position += initialRotation * Vector3.up *
              applyAmp * Mathf.Sin(Duration * applyPeriod + Mathf.Deg2Rad * applyOffset);

        transform.position = position;

        if (IsRotatingInMovementDirection)
        {
            Vector3 dir = transform.position - lastPosition;
            // lastPosition moves only once the object has moved noticeably, so tiny steps still
            // add up to a heading; the rotation is about z only.
            if (dir.magnitude > 0.000001f)
            {
                float ang = Mathf.Rad2Deg * Mathf.Atan2(dir.y, dir.x);
                transform.rotation = Quaternion.Euler(0f, 0f, ang);
                lastPosition = transform.position;
            }
        }

        Duration += Time.deltaTime;
    }
}
