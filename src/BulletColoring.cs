/*
 * Tints a sprite for ColoringDuration seconds after each enable. It either holds a fixed color or
 * samples a gradient at the elapsed fraction of the duration.
 */
using UnityEngine;
using System.Collections;

public class BulletColoring : MonoBehaviour {

    public ColoringType Type;
    public Color FixedColor;
    public Gradient Gradient;
    public SpriteRenderer SpriteRenderer;
    public float ColoringDuration = 1f;
	// Starts again each time the bullet appears, from the pool or instantiated.
	void OnEnable () {
        StartCoroutine("ColorCoroutine");
	}

    IEnumerator ColorCoroutine() {
        float currentDuration = 0f;
        while(currentDuration < ColoringDuration) {
            switch(Type) {
                case ColoringType.Fixed:
                    SpriteRenderer.color = FixedColor;
                    break;
                case ColoringType.Gradient:
                    // Example: with a duration of 2, the gradient is sampled at 0.25 after 0.5 s.
                    // Once the time runs out, the last color set stays.
                    SpriteRenderer.color = Gradient.Evaluate(Mathf.Clamp(currentDuration / ColoringDuration, 0, 1));
                    break;
            }   
            currentDuration += Time.deltaTime;
            yield return null;
        }        
    }

}
