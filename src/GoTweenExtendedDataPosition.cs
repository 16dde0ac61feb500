/*
 * Serializable position tween settings: start and end vectors, direction, relative mode and
 * local-space flag.
 */
using UnityEngine;
using System;

[Serializable]
public class GoTweenExtendedDataPosition : GoTweenExtendedData
{
	public bool IsRelative = false;

	[Header("Position Properties")]
	public Vector3 From = Vector3.zero;
	public Vector3 To = Vector3.up;
	public bool IsTo = true;
	public bool IsLocal = true;
}
