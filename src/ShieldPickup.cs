/*
 * A shield pickup: on OnSpawned it starts scale and particle color tweens and, with a positive
 * DespawnTime, a timer that shrinks it out. When one of the player's colliders enters it, it adds
 * a shield charge, cancels the timer, spawns an optional effect at its own position and reverses
 * its tweens before returning to the pool. _canTrigger makes this happen at most once per spawn.
 */
using UnityEngine;

using System.Collections;

public class ShieldPickup : MonoBehaviour
{
    public Transform PrefabEffectOnPickup;
    public GoTweenSimpleScale TweenScale;
    public GoTweenSimpleParticleSystemColor TweenPSColor;

    private bool _canTrigger;

    /// <summary>
    /// Set to -1 to ignore
    /// </summary>
    public float DespawnTime = -1;

    void OnSpawned()
    {
        _canTrigger = true;
        TweenScale.StartTween();
        TweenPSColor.StartTween();

        if (DespawnTime > 0)
            StartCoroutine("DespawnCoroutine");
    }

    IEnumerator DespawnCoroutine()
    {
        yield return new WaitForSeconds(DespawnTime);
        _canTrigger = false;
        Despawn();
    }

    void Despawn()
    {
        TweenPSColor.StartTweenReversed();
        TweenScale.StartTweenReversed((t) =>
        {
            AdvancePool.Instance.Despawn(transform);
        });
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (!_canTrigger)
            return;

        if (PlayerActor.Instance.MyColliders.Contains(collider))
        {
            PlayerActor.Instance.AddShieldCharge();
            // Cleared before the reverse tween so contacts during the shrink are ignored.
            _canTrigger = false;

            StopCoroutine("DespawnCoroutine");

            //spawn a prefab if given one
            if (PrefabEffectOnPickup != null)
                AdvancePool.Instance.Spawn(PrefabEffectOnPickup, transform.position, Quaternion.identity);

            Despawn();
        }
        else
        {
            Debug.LogError("Collided with " + collider.gameObject.name);
        }

    }
}
