/*
 * Spins the owning bullet at RotationSpeed degrees per second. It uses the rigidbody in
 * FixedUpdate when one is available, and otherwise rotates the transform in Update. Both paths
 * pause while timeScale is near zero.
 */
using UnityEngine;

public class BulletRotateModifier : MonoBehaviour {

    public BulletActor MyBulletActor;
    public Rigidbody2D MyRigidbody2D;
    public float RotationSpeed = 10f;

    // Use this for initialization
    void Awake () {
        if(MyBulletActor == null) {
            MyBulletActor = GetComponentInParent<BulletActor>();
        }
	}
	void Start () {
        if (MyBulletActor != null && MyRigidbody2D == null) {
            MyRigidbody2D = MyBulletActor._myRigidbody2D;
        }
    }
	
	// Update is called once per frame
	void Update () {
                
        if(Time.timeScale > 0.01f && MyRigidbody2D == null) {
            MyBulletActor.MyTransform.rotation *= Quaternion.Euler(0, 0, RotationSpeed * Time.deltaTime);
        }        
    }
    private void FixedUpdate() {
        if (Time.timeScale > 0.01f && MyRigidbody2D != null) {
            // Inside FixedUpdate, Time.deltaTime is the fixed step, so a speed of 10 with a 0.02
            // step adds 0.2 degrees per step.
            MyRigidbody2D.MoveRotation(MyRigidbody2D.rotation + RotationSpeed * Time.deltaTime);
        }
    }
}
