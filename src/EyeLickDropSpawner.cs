/*
 * Holds a body pinned at its start position and, when something collides with it, sprays a random
 * number of pooled prefabs outward relative to the contact point. Each collision picks a count,
 * then for each prefab an angle offset from the contact direction, places it one unit from the
 * centre along that angle, faces it that way and gives it a random speed along its right axis.
 */
using UnityEngine;

public class EyeLickDropSpawner : MonoBehaviour
{

    /// <summary>
    /// The radius to move in.
    /// </summary>
    public float Radius;

    public Transform PrefabToSpawn;


    private Vector2 _initialPosition;//this is to save the start position


    public float MinAngleOffsetFromLickPoint = 180;

    public float MaxAngleOffsetFromLickPoint = 180;

    public int MinPrefabs = 1;

    public int MaxPrefabs = 1;

    public float MinVelocity = 15;

    public float MaxVelocity = 20;

    //the initial set up of the start position
    //and radius of the circle.
    void Start()
    {

        _initialPosition = transform.position;
        // Radius is read from the circle collider here, replacing any inspector value.
        Radius = gameObject.GetComponent<CircleCollider2D>().radius;

    }

    void FixedUpdate()//let's use the physics engine for movement physics are done in fixed update
    {

        // Resetting the rigidbody position every physics step keeps collisions from pushing the
        // body away.
        GetComponent<Rigidbody2D>().position = _initialPosition;

    }

    void OnTriggerEnter2D(Collider2D trigger)
    {
        Debug.LogError("Lick was entered by " + trigger.name);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        Vector2 pointTouchingPlayer = collision.contacts[0].point;
        Vector2 direction = transform.position;
        direction = pointTouchingPlayer - direction;


        // Contact straight above the centre gives direction (0, 1) and 90 degrees; with the
        // default offsets of 180 each prefab is aimed at 270, directly away from the contact.
        float finalAngle = Mathf.Rad2Deg * Mathf.Atan2(direction.y, direction.x);

        // Integer Random.Range excludes its upper bound, hence the +1 so MaxPrefabs itself can be
        // drawn.
        int prefabsSpawned = UnityEngine.Random.Range(MinPrefabs, MaxPrefabs + 1);
        for(int i = 0; i < prefabsSpawned; i++)
        {
            float offsetAngle = finalAngle + UnityEngine.Random.Range(MinAngleOffsetFromLickPoint, MaxAngleOffsetFromLickPoint);


            Quaternion quat = Quaternion.Euler(0, 0, offsetAngle);
            // The position lies one world unit from the centre along the chosen angle.
            Vector3 positionOfPoint = transform.position + new Vector3(Mathf.Cos((Mathf.Deg2Rad * offsetAngle)), Mathf.Sin(Mathf.Deg2Rad * offsetAngle));

            Transform t = AdvancePool.Instance.Spawn(PrefabToSpawn, positionOfPoint, quat);
            float velocity = UnityEngine.Random.Range(MinVelocity, MaxVelocity);
            // Speeds at or near zero leave the spawned rigidbody and bullet speeds untouched.
            if (velocity > 0.000001f)
            {
                t.GetComponent<BulletActor>()._myRigidbody2D.velocity = t.right * velocity;
                foreach (BulletBase bullet in t.GetComponentsInChildren<BulletBase>())
                {
                    bullet.Velocity = velocity;
                }
            }
        }
    }
}
