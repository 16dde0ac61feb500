/*
 * Runs a color and scale tween on OnSpawned, returns itself to the pool once the scale tween ends,
 * and spawns a hit effect at each trigger collider it enters.
 */
using UnityEngine;

public class BulletRemovalControl : MonoBehaviour
{
    public GoTweenSimpleScale TweenScale;
    public GoTweenSimpleColor TweenColor;

    public Transform BulletHitPrefab;

    void OnSpawned()
    {
        TweenColor.StartTween();
        // On completion it despawns, then restores the From scale and color so a reused instance
        // starts from them.
        TweenScale.StartTween((t) =>
        {
            Despawn();
            //revert to normal, since it'll shrink by default
            transform.localScale = TweenScale.ScaleData.From;
            TweenColor.RendererColor = TweenColor.ColorData.From;
        });
    }

    void Despawn()
    {
        AdvancePool.Instance.Despawn(transform);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (BulletHitPrefab != null)
            AdvancePool.Instance.Spawn(BulletHitPrefab, other.transform.position, Quaternion.identity);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        Debug.LogError("Removal collided with " + collision.collider.name);
    }
}
