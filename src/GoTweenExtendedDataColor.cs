/*
 * Serializable colour tween settings: start and end colours, direction, relative mode and
 * shared-material choice.
 */
using UnityEngine;
using System;

[Serializable]
public class GoTweenExtendedDataColor : GoTweenExtendedData
{
	public bool IsRelative = false;

	[Header("Color Properties")]
	public Color From = Color.white;
	public Color To = Color.white;
	public bool IsTo = true;
	public bool IsSharedMaterial = true;
}
