/*
 * Tween data that adds float From and To values, a target Component, a property name, and flags
 * for relative values and direction.
 */
using UnityEngine;
using System;

[Serializable]
public class GoTweenExtendedDataFloatProperty : GoTweenExtendedData
{
    [Header("Float Properties")]
    public float From;

    public bool IsRelative;
    public Component Target;
    public float To = 1f;
    public bool IsTo = true;
    public string PropertyName = string.Empty;
}
