/*
 * Tween data that adds a Gradient and an IsSharedMaterial flag to the common settings.
 */
using UnityEngine;
using System;

[Serializable]
public class GoTweenExtendedDataColorGradient : GoTweenExtendedData
{
    [Header("Color Gradient Properties")]
    public Gradient Gradient;
    public bool IsSharedMaterial = true;
}
