/*
 * Exposes the most recently awakened instance through the static Instance field.
 */
using UnityEngine;

public class ParticleParent : MonoBehaviour {

    public static ParticleParent Instance;
    void Awake()
    {
        Instance = this;
    }
}
