/*
 * A pickup that grows in through its tweens on OnSpawned and shrinks back into the pool when one
 * of the player's colliders enters it, or after DespawnTime seconds if that is positive. A pickup
 * by the player invokes the player's bullet pickup event and spawns an effect at the player
 * collider's position. _canTrigger is set on spawn and cleared on pickup or timeout, so it counts
 * at most once per spawn.
 */
using UnityEngine;
using System.Collections;

public class BulletRemovalPickup : MonoBehaviour
{
    public GameObject PrefabEffectOnPickup;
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
        if(TweenPSColor != null)
            TweenPSColor.StartTween();

        if(DespawnTime > 0)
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
        if (TweenPSColor != null)
            TweenPSColor.StartTweenReversed();
        // The pool despawn waits for the reverse scale tween to finish, so the pickup stays
        // visible while it shrinks.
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
            PlayerActor.Instance.OnBulletPickup.Invoke();

            if (PrefabEffectOnPickup != null)
                AdvancePool.Instance.Spawn(PrefabEffectOnPickup.transform, collider.transform.position, Quaternion.identity);
            else
                Debug.LogWarning("Prefab effect on pickup is null!");

            // Cleared before the reverse tween so contacts during the shrink are ignored.
            _canTrigger = false;
            
            // Stopping the timer keeps it from calling Despawn a second time.
            StopCoroutine("DespawnCoroutine");
        
            Despawn();
        }
        else
        {
            Debug.LogError("Collided with " + collider.gameObject.name);
        }
    
    }
}
