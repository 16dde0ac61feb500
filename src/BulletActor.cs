/*
 * A pooled projectile actor. When OnSpawned runs, it restarts its first state, refills health,
 * records its spawn transform and, if AutodestroyTime is positive, schedules a timed despawn.
 * Touching a collider on the bullet-only layer or one of the player's colliders kills it; player
 * contact also damages the player and can spawn an end effect at the hit collider. After a trigger
 * hit, the despawn waits one frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class BulletActor : Actor {
    public int Damage;
    [HideInInspector]
    public Rigidbody2D _myRigidbody2D;
    [HideInInspector]
    public Transform MyTransform;
    public Transform SourceTransform;
    [Header("Spawning effects")]
    public Transform EndPrefab;
    public float AutodestroyTime;
    public SpriteRenderer MyRenderer;
    [Header("Spawning Properties")]
    public Vector3 InitialRight = Vector3.right;
    public Vector3 InitialUp = Vector3.up;
    public Vector3 InitialPosition = Vector3.zero;
    public Vector3 SourcePosition = Vector3.zero;
    public bool IsDestroyedOnPlayerTrigger = true;

    public override void Awake() {
        // These are assigned before base.Awake, so the initial state already sees the renderer,
        // transform and rigidbody.
        if (MyRenderer == null) {
            MyRenderer = GetComponentInChildren<SpriteRenderer>();
        }

        MyTransform = transform;
        _myRigidbody2D = GetComponent<Rigidbody2D>();
        base.Awake();
    }

    void OnSpawned() {
        // Each spawn restarts at the first registered state, ending whatever state the bullet held
        // when it was last despawned.
        if (States.Count > 0) {
            ChangeState(States[0]);
        }
        Health = MaxHealth;
        if (AutodestroyTime > 0.000001f) {
            StartCoroutine("QuietlyDespawn");
        }
        InitialPosition = MyTransform.position;
        InitialRight = MyTransform.right;
        InitialUp = MyTransform.up;
    }

    IEnumerator QuietlyDespawn() {
        yield return new WaitForSeconds(AutodestroyTime);
        Die();
        AdvancePool.Instance.Despawn(MyTransform);
    }

    public override void Update() {
		// While timeScale is 0.01 or below, neither the state nor the invulnerability timer
		// advances.
		if(Time.timeScale > 0.01f){
        	base.Update();
		}
    }

    protected virtual void OnTriggerEnter2D(Collider2D otherCollider) {

        bool destroy = false;
        // The layer number becomes a one-bit mask compared with the named layer's mask; for
        // example, layer 8 gives 256.
        if (1 << otherCollider.gameObject.layer == LayerMask.GetMask("BulletOnlyCollider")) {
            destroy = true;
        } else if (PlayerActor.Instance.MyColliders.Colliders.ContainsKey(otherCollider.name)) {            
            PlayerActor.Instance.Hit(Damage);
            if (IsDestroyedOnPlayerTrigger) {
                destroy = true;
            }
        }

        if (!destroy) return;

        Die();
        if (EndPrefab != null && otherCollider.gameObject.layer != LayerMask.GetMask("BulletOnlyCollider") && PlayerActor.Instance.MyColliders.Contains(otherCollider)) {
            Quaternion rotation = Quaternion.identity;
            var direction = PlayerActor.Instance.MyTransform.position - MyTransform.position;
            // The effect faces from bullet to player and spawns at the hit collider.
            float endingAngle = Mathf.Rad2Deg * Mathf.Atan2(direction.y, direction.x);
            rotation = Quaternion.Euler(0f, 0f, endingAngle);
            AdvancePool.Instance.Spawn(EndPrefab, otherCollider.transform.position, rotation);
        }
        // Stops the timed despawn so the two coroutines do not both despawn the bullet.
        StopCoroutine("QuietlyDespawn");
        StartCoroutine("DespawnNextFrame");
    }

    IEnumerator DespawnNextFrame() {
        yield return null;
        AdvancePool.Instance.Despawn(MyTransform);
    }
}
