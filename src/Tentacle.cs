/*
 * Animates a LineRenderer tentacle that extends along the object's right axis, waves along its up
 * axis, damages the player on contact and turns an optional paw at its tip. FixedUpdate
 * accumulates time and calls UpdateTentacle, which places every point, tests the player against a
 * chain of circles along the line and records the last two points. Update then uses those two
 * points to place and rotate the paw.
 */
using UnityEngine;

[System.Serializable]
public class SineData {
    public float Amplitude;
    public float Period;
    public float AngleOffset;

    /// <summary>
    /// The angle is in degrees, so Period is degrees per unit time; e.g. AngleOffset 0 and Period
    /// 90 at time 1 give the full Amplitude.
    /// </summary>
    public float GetValue(float time) {
        return Amplitude * Mathf.Sin((AngleOffset + Period * time) * Mathf.Deg2Rad);
    }
}
public class Tentacle : MonoBehaviour {
    public LineRenderer MyLineRenderer;

    public float TentacleLengthByScreenScale = 1.0f;
    public float TentacleLength = 100.0f;
    public float LengthToAmplitudeRatio = 0.25f;

    [Header("Tentacle Quality")]
    public SineData SineDataRight;

    public bool IsScalingAmplitudeByLength;
    public bool IsScalingTentacleLengthByScreen;
    public float TentacleLengthByScreenOffset;

    public int PointCount = 50;
    public float DeltaTimeBetweenPoints = 1.0f;
    public float TimeScale = 1.0f;
    public float CurrentTime;
    public float StartWidth = 0.3f;
    public float EndWidth = 0.05f;
    /// <summary>
    /// Vertex count last given to the renderer, so it is resized only when PointCount changes.
    /// </summary>
    private int _lastPointCount;


    [Header("Collider Quality")]
    public bool IsUsingColliders;
    public bool IsSettingWidths;


    [Header("Damage")]
    public int DamagePerTouch;
    public float PlayerTouchTimeout = 0.5f;

    [HideInInspector]
    public float LastPlayerTouchTime;

    public Transform PlayerTouchPrefab;

    [Header("Paw")]
    public Transform PawTransform;
    public float PawAngleOffset = 90.0f;
    public Vector2 PawAngleMinMax = new Vector2(-60.0f, 60.0f);
    public float PawRotateToPlayerFactor;
    private Vector3 pointBeforeLast = Vector3.zero;
    private Vector3 lastPoint = Vector3.zero;


    /// <summary>
    /// Lays the points in a straight line along the right axis with no wave.
    /// </summary>
    public void ReinitializeTentacle() {
        _lastPointCount = PointCount;

        MyLineRenderer.SetVertexCount(PointCount);

        Vector3 basePosition = transform.position;
        Vector3 rightOffset = transform.right * TentacleLength / PointCount;
        for (int i = 0; i < PointCount; i++) {
            Vector3 finalPos = basePosition + (rightOffset * i);
            MyLineRenderer.SetPosition(i, finalPos);
        }
    }

    public void UpdateTentacle(float totalTime) {
        if (_lastPointCount != PointCount) {
            MyLineRenderer.SetVertexCount(PointCount);
            _lastPointCount = PointCount;
        }

        // Fits the length to a box the size of the orthographic view centred on the tentacle,
        // measured along the right axis; if the ray misses, the previous length stays.
        if (IsScalingTentacleLengthByScreen) {
            float height = 2.0f * Camera.main.orthographicSize;
            float width = height * Camera.main.aspect;
            Bounds screenBounds = new Bounds(transform.position, new Vector3(width, height, transform.position.z));
            float distance;
            if (screenBounds.IntersectRay(new Ray(transform.position, transform.right), out distance)) {
                TentacleLength = distance * TentacleLengthByScreenScale + TentacleLengthByScreenOffset;
            }
        }

        if (IsScalingAmplitudeByLength) {
            // e.g. ratio 0.25 and length 100 give amplitude 25.
            SineDataRight.Amplitude = LengthToAmplitudeRatio * TentacleLength;
        }

        Vector3 basePosition = transform.position;
        // The tip lands one step short of TentacleLength, e.g. length 100 with 50 points gives
        // step 2 and tip at 98.
        Vector3 rightOffset = transform.right * TentacleLength / PointCount;
        Vector3 upDirection = transform.up;

        Vector3 playerPosition = PlayerActor.Instance.MyTransform.position;
        float playerRadiusColliderEstimate = PlayerActor.Instance.RadiusColliderEstimate;

        // Tests only with colliders enabled, the player alive and the touch timeout elapsed on the
        // real-time clock.
        bool canCheckForPlayer = IsUsingColliders &&  !PlayerActor.Instance.IsDead &&
            (Time.realtimeSinceStartup - LastPlayerTouchTime >= PlayerTouchTimeout);

        Vector3 previousCheckCircleCenter = transform.position;
        float checkRadius = StartWidth * 0.5f;

        bool collided = false;

        for (int i = 0; i < PointCount; i++) {
            // The per-index phase shift makes the wave travel along the tentacle as totalTime
            // grows.
            float time = TimeScale * totalTime + DeltaTimeBetweenPoints * i;
            Vector3 upOffset = upDirection * SineDataRight.GetValue(time);
            // Scaling by i/(PointCount-1) keeps the base on the axis and gives the tip the full
            // amplitude.
            upOffset *= ((float)i / (PointCount - 1));

            Vector3 finalPos = basePosition + (rightOffset * i) + upOffset;
            MyLineRenderer.SetPosition(i, finalPos);

            float curWidth = Mathf.Lerp(StartWidth, EndWidth, (float)i / (PointCount - 1));

            Vector3 newCheckCircleCenter = finalPos;
            float newCheckRadius = curWidth * 0.5f;

            if (canCheckForPlayer) {
                if (!collided) {
                    // current circle collide with player
                    if ((playerPosition - previousCheckCircleCenter).magnitude <= (checkRadius + playerRadiusColliderEstimate)) {
                        collided = true;
                    }
                    else {
                        // A new circle is tested only once it lies farther from the last tested
                        // one than both radii plus half the player radius, or at the tip, thinning
                        // the checks over densely spaced points.
                        if ((i == PointCount - 1) || ((newCheckCircleCenter - previousCheckCircleCenter).magnitude > newCheckRadius + checkRadius + 0.5f * playerRadiusColliderEstimate)) {

                            if ((playerPosition - newCheckCircleCenter).magnitude <= (newCheckRadius + playerRadiusColliderEstimate)) {
                                collided = true;
                                // Breaking leaves the remaining points and the paw points at their
                                // previous values.
                                break;
                            }
                            previousCheckCircleCenter = newCheckCircleCenter;
                            checkRadius = newCheckRadius;
                        }
                    }
                }

            }

            if (PawTransform != null) {
                if (i == PointCount - 2) {
                    pointBeforeLast = newCheckCircleCenter;
                }
                else if (i == PointCount - 1) {
                    lastPoint = newCheckCircleCenter;
                }
            }
        }
        if (collided) {
            Debug.Log("Tentacle hit");
            PlayerActor.Instance.Hit(DamagePerTouch);
            LastPlayerTouchTime = Time.realtimeSinceStartup;

            if (PlayerTouchPrefab != null) {
                
                Instantiate(PlayerTouchPrefab, playerPosition, PlayerActor.Instance.MyMainSprite.transform.rotation * Quaternion.Euler(0.0f, 0.0f, 180.0f));
            }
        }
    }

    private void Start() {

        ReinitializeTentacle();
    }

    private void FixedUpdate() {
        CurrentTime += Time.deltaTime;
        if (Mathf.Abs(Time.timeScale) > 0.000001f) {
            UpdateTentacle(CurrentTime);
        }
    }

    private void Update() {
        if (PawTransform != null) {
            // The tip's last segment sets the paw's base angle, while the angle toward the player
            // is measured from the point before the tip.
            Vector3 lastDirection = lastPoint - pointBeforeLast;

            float lastAngleInDegree = Mathf.Rad2Deg * Mathf.Atan2(lastDirection.y, lastDirection.x);

            PawTransform.position = lastPoint;

            // player position
            Vector3 playerDirection = PlayerActor.Instance.MyTransform.position - pointBeforeLast;
            float playerAngleInDegree = Mathf.Rad2Deg * Mathf.Atan2(playerDirection.y, playerDirection.x);

            // Shifts one angle by 360 so the difference stays within 180 either way; e.g. tip 170
            // and player -170 become -190 and -170, a difference of 20.
            if (lastAngleInDegree - playerAngleInDegree > 180.0f) {
                lastAngleInDegree -= 360.0f;
            }
            else if (playerAngleInDegree - lastAngleInDegree > 180.0f) {
                playerAngleInDegree -= 360.0f;
            }
            float diffAngleInDegree = playerAngleInDegree - lastAngleInDegree;
            diffAngleInDegree = Mathf.Clamp(diffAngleInDegree, PawAngleMinMax.x, PawAngleMinMax.y);

            // Mathf.Lerp clamps the factor to 0..1, so the paw turns between none and all of the
            // clamped difference.
            lastAngleInDegree += Mathf.Lerp(0.0f, diffAngleInDegree, PawRotateToPlayerFactor);

            lastAngleInDegree += PawAngleOffset;

            Quaternion originalRot = PawTransform.rotation;

            // Slerping by Time.deltaTime covers only that fraction each frame, easing the paw
            // toward its target.
            PawTransform.rotation = Quaternion.Slerp(originalRot, Quaternion.Euler(0.0f, 0.0f, lastAngleInDegree), Time.deltaTime);
        }
    }
}
