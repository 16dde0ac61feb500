/*
 * Pairs an FPS ceiling with the text color shown at or below it.
 */
#region

using UnityEngine;
using System;

#endregion

[Serializable]
public class FPSDisplayThreshold
{
    public float Threshold;
    public Color Color;
}
