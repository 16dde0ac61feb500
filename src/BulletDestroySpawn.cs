/*
 * Fires bullet patterns from this object according to a ShootingPhase. Start launches a coroutine
 * that runs each repetition as an optional start delay, a set of volleys spaced by ShootDelay, and
 * an optional end delay. Each volley asks the phase's composite data for spawn points relative to
 * this transform. It schedules one delayed spawn per point as a job, which is removed from the
 * list once it completes. Spawned bullets go under the particle parent and learn their source and
 * initial direction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BulletDestroySpawn : MonoBehaviour {

    public ShootingPhase ShootingPhase;
    List<Job> _jobs = new List<Job>();
    
    void Start() {
        StartCoroutine("FireRicochet");
    }
    IEnumerator FireRicochet() {
        for (int r = 0; r < ShootingPhase.Repetitions; r++) {
            // Near-zero delays skip the yield entirely, so no frame is spent waiting.
            if (ShootingPhase.StartDelay > 0.000001f) {
                yield return new WaitForSeconds(ShootingPhase.StartDelay);
            }
            for (int v = 0; v < ShootingPhase.Volleys; v++) {
                Fire();
                // Example: 3 volleys with ShootDelay 0.2 fire at 0, 0.2 and 0.4 s, then wait
                // another 0.2 s before the end delay.
                yield return new WaitForSeconds(ShootingPhase.ShootDelay);
            }
            if (ShootingPhase.EndDelay > 0.000001f) {
                yield return new WaitForSeconds(ShootingPhase.EndDelay);
            }
        }
    }

    void Fire() {
        var spawnData = ShootingPhase.CompositeData.GetData(transform);

        for (int i = 0; i < spawnData.Length; i++) {

            // Each direction becomes a Z angle in degrees; the directions already hold this
            // object's rotation.
            float endingAngle = Mathf.Rad2Deg * Mathf.Atan2(spawnData[i].Direction.y, spawnData[i].Direction.x);
            Quaternion rotation = Quaternion.Euler(0f, 0f, endingAngle);

            var job = Job.Make(SpawnDelayed(ShootingPhase.BulletPrefab, spawnData[i].Position, rotation, spawnData[i].SpawnDelay));
            job.OnJobCompleted += (bool b) => { RemoveJob(job); };
            _jobs.Add(job);
        }
    }
    IEnumerator SpawnDelayed(Transform BulletPrefab, Vector3 position, Quaternion rotation, float timeDelay) {
        yield return new WaitForSeconds(timeDelay);
        var bullet = AdvancePool.Instance.Spawn(BulletPrefab, position, rotation);
        bullet.SetParent(ParticleParent.Instance.transform);
        var bulletActor = bullet.GetComponent<BulletActor>();
        bulletActor.SourcePosition = transform.position;
        bulletActor.SourceTransform = transform;
        bulletActor.InitialPosition = position;
        // Derived from the computed rotation; for example, a direction of (0,1) gives 90 degrees
        // and a right vector of (0,1).
        bulletActor.InitialRight = rotation * Vector3.right;
        bulletActor.InitialUp = bullet.up;        
    }
    void RemoveJob(Job j) {
        _jobs.Remove(j);
    }
}
