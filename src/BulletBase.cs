/*
 * Base for bullet states, giving them a speed and typed access to their bullet.
 */
using UnityEngine;

public abstract class BulletBase : ActorState {
    public float Velocity;

    public BulletActor MyBulletActor {
        get {
            return (BulletActor)MyContainer;
        }
    }
}
