/*
 * Shows or hides a menu item by toggling Target's active state; animated and instant variants do
 * the same.
 */
using UnityEngine;

public class ObjectMenuItem : AbstractMenuItem
{
	public GameObject Target;

	// Core logic methods
	public override void Hide()
	{
		Target.SetActive(false);
	}

	public override void Show()
	{
		Target.SetActive(true);
	}

	public override void HideInstant()
	{
		Target.SetActive(false);
	}

	public override void ShowInstant()
	{
		Target.SetActive(true);
	}
}
