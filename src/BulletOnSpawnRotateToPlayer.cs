/*
 * On each OnSpawned message, turns the owning bullet so that its right axis points at the player.
 */
using UnityEngine;

public class BulletOnSpawnRotateToPlayer : MonoBehaviour {

    public BulletActor MyBulletActor;
    
    private void Awake() {
        if(MyBulletActor == null) {
            MyBulletActor = GetComponentInParent<BulletActor>();
        }
    }

    void OnSpawned() {
        if (MyBulletActor != null) {
            var direction = PlayerActor.Instance.MyTransform.position - MyBulletActor.MyTransform.position;
            // Example: a player directly below the bullet gives -90 degrees.
            float angle = Mathf.Rad2Deg * Mathf.Atan2(direction.y, direction.x);
            MyBulletActor.MyTransform.rotation = Quaternion.Euler(0f, 0f, angle);
        } else {
            Debug.LogWarning("Missing Component BulletActor", gameObject);
        }
    }
}
