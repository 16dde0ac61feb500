/*
 * Serializable scale tween settings: start and end vectors, direction and relative mode,
 * defaulting to unit scale.
 */
using UnityEngine;
using System;

[Serializable]
public class GoTweenExtendedDataScale : GoTweenExtendedData
{
	public bool IsRelative = false;

	[Header("Scale Properties")]
	public Vector3 From = Vector3.one;
	public Vector3 To = Vector3.one;
	public bool IsTo = true;
}
