/*
 * A spawned hazard that hurts the player only in a middle window of its life. OnSpawned randomises
 * its shape, places it near the player and starts a coroutine that switches IsDangerous on and
 * off. While the flag is on, OnTriggerStay2D hits an overlapping player collider, and Update
 * counts down the cooldown between hits.
 */
using UnityEngine;

public class TriangleTimedDangerZone : MonoBehaviour
{
    public int PlayerDamageOnStay = 30;
    public float PlayerDamageTimeout = 0.5f;
    private float _currentPlayerDamageTimeout = 0.0f;

    public float Duration = 2.0f;
    public float DangerousTimeFromSpawningPercentage = 0.5f;
    public float NotDangerousTimeFromSpawningPercentage = 0.95f;

    public Vector2 MinMaxXYScale = new Vector2(0.5f, 1.5f);
    public Vector2 MinMaxRadialAngleFromPlayer = Vector2.zero;

    [SerializeField]
    private bool IsDangerous;

    private void OnSpawned()
    {
        // The sign of Random.value - 0.5 may mirror each axis, with a magnitude between the two
        // scale bounds.
        transform.localScale = new Vector3(Mathf.Sign(Random.value - 0.5f) * Random.Range(MinMaxXYScale.x, MinMaxXYScale.y), Mathf.Sign(Random.value - 0.5f) * Random.Range(MinMaxXYScale.x, MinMaxXYScale.y), 1.0f);
        transform.localRotation = Quaternion.Euler(0.0f, 0.0f, Random.value * 360.0f);
        Vector3 playerP = PlayerActor.Instance.MyTransform.position;
        playerP.z = 0.0f;
        // Placed at the player's distance from the world origin, at the player's angle plus a
        // random offset in degrees; e.g. a player at (3,4) with zero offset gives (3,4), with z
        // kept.
        float angle = Mathf.Rad2Deg * Mathf.Atan2(playerP.y, playerP.x);
        float dist = playerP.magnitude;
        angle += Random.Range(MinMaxRadialAngleFromPlayer.x, MinMaxRadialAngleFromPlayer.y);
        angle *= Mathf.Deg2Rad;
        transform.position = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0.0f) * dist + new Vector3(0.0f, 0.0f, transform.position.z);

        IsDangerous = false;
        _currentPlayerDamageTimeout = 0.0f;
        StartCoroutine("DangerousTime");
    }

    private System.Collections.IEnumerator DangerousTime()
    {
        // With defaults it is harmless for 1 s and dangerous until 1.9 s.
        yield return new WaitForSeconds(Duration * DangerousTimeFromSpawningPercentage);
        IsDangerous = true;
        yield return new WaitForSeconds(Duration * (NotDangerousTimeFromSpawningPercentage - DangerousTimeFromSpawningPercentage));
        IsDangerous = false;
    }

    private void OnDespawned()
    {
        StopCoroutine("DangerousTime");
        IsDangerous = false;
    }

    private void OnTriggerStay2D(Collider2D otherCollider)
    {
        if (IsDangerous && _currentPlayerDamageTimeout <= 0.0f)
        {
            // Counts as the player only if the collider's name is a key in the player's collider
            // table.
            if (PlayerActor.Instance.MyColliders.Colliders.ContainsKey(otherCollider.name))
            {
                PlayerActor.Instance.Hit(PlayerDamageOnStay);
                _currentPlayerDamageTimeout = PlayerDamageTimeout;
            }
        }
    }

    private void Update()
    {
        if (_currentPlayerDamageTimeout > 0.0f)
        {
            _currentPlayerDamageTimeout -= Time.deltaTime;
        }
    }
}
