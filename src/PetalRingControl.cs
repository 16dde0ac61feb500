/*
 * Tints every child sprite renderer with a color sampled from a color tween, resetting to the
 * tween's start on spawn and copying the sampled color each frame while spawned.
 */
using UnityEngine;
using System.Collections.Generic;

public class PetalRingControl : MonoBehaviour 
{
	// Properties

	// Awake properties
	public List<SpriteRenderer> SpriteRenderers = new List<SpriteRenderer>();

	// Constant properties
	public TweenColor TweenColor;
	public bool IsSpawned = false;

	private void Awake()
	{
		SpriteRenderers.AddRange(gameObject.GetComponentsInChildren<SpriteRenderer>());
	}

	private void OnSpawned()
	{
		// Always start at the initial color
		TweenColor.SampleTime = 0f;
		foreach (SpriteRenderer sr in SpriteRenderers)
			sr.color = TweenColor.SampleColor;

		IsSpawned = true;
		TweenColor.Play();
	}

	private void OnDespawned()
	{
		IsSpawned = false;
	}

	private void Update()
	{
		// Skips the copy while timeScale is 0.01 or lower, such as when it is 0.
		if (Time.timeScale > 0.01f && IsSpawned)
		{
			Color newColor = TweenColor.SampleColor;
			foreach (SpriteRenderer sr in SpriteRenderers)
				sr.color = newColor;
		}
	}
}
