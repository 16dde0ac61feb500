/*
 * Spins this object's transform around its z axis at RotationSpeed degrees per second. Start
 * applies RotationOffset once and, when IsRunningInAwake is set, calls Run, which drives a single
 * coroutine started by name so that Stop can halt it.
 */
using UnityEngine;
using System.Collections;

public class ConstantRotate2D : MonoBehaviour {

    public float InitialDelay;
    public float RotationOffset;

    public float RotationSpeed = 1f;
    public bool IsRunningInAwake = true;


    // Use this for initialization
    void Start () {

        transform.rotation *= Quaternion.Euler (0f, 0f, RotationOffset);

        if (IsRunningInAwake)
        {
            Run ();
        }
    }


    public void Run()
    {
        // Stopping first means repeated Run calls restart the loop, including its delay, instead
        // of stacking extra rotation.
        StopCoroutine ("RunCoroutine");
        StartCoroutine ("RunCoroutine");
    }


    public void Stop ()
    {
        StopCoroutine ("RunCoroutine");
    }


    IEnumerator RunCoroutine()
    {
        if (InitialDelay > float.Epsilon) {
            yield return new WaitForSeconds (InitialDelay);
        }

        while (true) {
            // Frames are skipped while time is nearly paused. For example, a speed of 90 at 60 fps
            // adds 1.5 degrees per frame.
            if (Time.timeScale > 0.01f) {
                transform.rotation *= Quaternion.Euler (0f, 0f, RotationSpeed * Time.deltaTime);
            }

            yield return null;
        }
    }
		
}
