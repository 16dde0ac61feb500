/*
 * Extension that multiplies a vector by a float; for example, (1,2,3).Scale(2) gives (2,4,6).
 */
using UnityEngine;

public static class Vector3Extended
{
    public static Vector3 Scale(this Vector3 v, float f)
    {
        return v * f;
    }
}
