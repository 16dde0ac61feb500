/*
 * Every frame sets the rotation to Rotation degrees about z, locally or in world space as IsLocal
 * says.
 */
using UnityEngine;

public class FreezeRotation : MonoBehaviour
{
    public float Rotation;
    public bool IsLocal = true;
    void Update()
    {
        Quaternion rot = Quaternion.Euler(0f, 0f, Rotation);
        if (IsLocal)
            transform.localRotation = rot;
        else
            transform.rotation = rot;
    }
}
