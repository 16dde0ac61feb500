/*
 * Indexes every Collider2D under this object, inactive children included, both by name and in a
 * set. Other code can then look a collider up by name, test membership, or switch all of them on
 * or off together. Duplicate names are made unique in Awake by appending a number, and the
 * collider object itself is renamed to match.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorColliders : MonoBehaviour {
    public Dictionary<string, Collider2D> Colliders = new Dictionary<string, Collider2D>();
    public HashSet<Collider2D> ColliderHashset = new HashSet<Collider2D>();

	// Use this for initialization
	void Awake () {
        var colliders = GetComponentsInChildren<Collider2D>(true);
        int nextUniqueId = 1;
        for(int i = 0; i < colliders.Length; i++) {
            if (!Colliders.ContainsKey(colliders[i].name) ) {
                Colliders.Add(colliders[i].name, colliders[i]);
            } else {
                var colliderName = colliders[i].name;
                // The counter is shared across the loop and only grows: a second "Hitbox" becomes
                // "Hitbox1", and a third skips the taken "Hitbox1" and becomes "Hitbox2".
                while (Colliders.ContainsKey( colliderName + nextUniqueId)) {
                    nextUniqueId++;
                }
                colliders[i].name = colliderName + nextUniqueId;
                Colliders.Add(colliders[i].name, colliders[i]);
                Debug.Log("Duplicate name for collider, renamed to: " + colliders[i].name);
            }
            ColliderHashset.Add(colliders[i]);
        }
	}

    public void ChangeAllCollidersEnable(bool isEnabled) {
        foreach(var coll in Colliders.Values) {
            coll.enabled = isEnabled;
        }
    }

    public bool Contains(Collider2D queryCollider) {
        return ColliderHashset.Contains(queryCollider);
    }
}
