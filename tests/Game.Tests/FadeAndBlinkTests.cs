/*
 * Checks screen fades and the eye's blink with the time scale at 0, so both must run on unscaled
 * time. Each lasts about a second, and a repeated start midway does not restart it. Its done
 * callback fires once.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FadeAndBlinkTests : EngineTest {
	[Fact]
	public void FadesRunOnUnscaledTimeOnceAtATime() {
		var fade = Wake<FadeManager>(f => {
			f.Image = f.gameObject.AddComponent<Image>();
			f.FadeOutEndColor = Color.clear;
			f.FadeInStartColor = Color.clear;
		});
		int outDone = 0, inDone = 0;
		fade.OnFadingOutDone.AddListener(() => outDone++);
		fade.OnFadingInDone.AddListener(() => inDone++);
		Time.timeScale = 0f;

		fade.FadeOut();
		Engine.Run(0.5f);
		// The second FadeOut midway is ignored: alpha is still at its halfway 0.5, and the done
		// count ends at 1.
		fade.FadeOut();
		Assert.Equal(0.5f, fade.ImageColor.a, 0.05f);
		Engine.Run(0.6f);
		Assert.Equal(1, outDone);
		Assert.False(fade.IsFadingOut);
		Assert.Equal(Color.clear, fade.ImageColor);

		fade.FadeIn();
		Engine.Run(0.5f);
		fade.FadeIn();
		Assert.Equal(0.5f, fade.ImageColor.a, 0.05f);
		Engine.Run(0.6f);
		Assert.Equal(1, inDone);
		// Fading in ends on opaque black.
		Assert.Equal(Color.black, fade.ImageColor);
		Assert.Empty(Errors());
	}

	[Fact]
	public void EyeBlinksThroughItsRingMesh() {
		var eye = Wake<EyeBlink>(e => {
			e.TweenPropertyBlink = e.GetComponent<GoTweenSimpleFloatProperty>();
			// The tween is kept from starting on awake, so only CustomBlink drives the blink.
			e.TweenPropertyBlink.IsPlayingOnAwake = false;
			e.MyCircleMeshGenerator = e.gameObject.AddComponent<CircleMeshGenerator>();
		});
		Engine.Step();
		// After one frame the ring's inner radius rests at EndBlinkVector.
		Assert.Equal(eye.EndBlinkVector, eye.MyCircleMeshGenerator.InnerRadius);
		Time.timeScale = 0f;
		bool closed = false;
		eye.CustomBlink(false, () => closed = true);
		Engine.Run(0.5f);
		Assert.Equal(0.5f, eye.BlinkAmount, 0.05f);
		// Halfway through, the blink amount is 0.5 and the inner radius is about half of
		// StartBlinkVector.
		Assert.Equal(eye.StartBlinkVector / 2f, eye.MyCircleMeshGenerator.InnerRadius, 1f);
		Engine.Run(0.6f);
		Assert.True(closed);
		Assert.Equal(eye.StartBlinkVector, eye.MyCircleMeshGenerator.InnerRadius);
		// The mesh is rebuilt as well: its first vertex lies StartBlinkVector away from the
		// centre.
		Assert.Equal(eye.StartBlinkVector, eye.GetComponent<MeshFilter>().sharedMesh.vertices[0].magnitude, 3);
		eye.ResetBlinkAmount(true);
		Assert.Equal(eye.EndBlinkVector, eye.MyCircleMeshGenerator.InnerRadius);
		Assert.Empty(Errors());
	}
}
