/*
 * Tests the tween components. Each test wakes components with tween data set in code, runs the
 * engine for set times, and reads transforms, colours or properties partway and at the end. The
 * halfway values at 0.5 s and end values after 1.1 s show a 1 s duration wherever none is set.
 * Besides single tweens, the tests cover restarts, forward and reversed starts, stops and resets,
 * chains with loops, and tweens on pooled objects that play on spawn and stop on despawn. Most
 * tests end by checking that no error was logged.
 */
using System.Collections.Generic;
using Advance.Unity.GoTweenExtension;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

static class Gradients {
	/// <summary>
	/// Opaque black at time 0 to opaque white at 1, so a tween along it is mid-grey halfway.
	/// </summary>
	public static Gradient BlackToWhite() {
		var g = new Gradient();
		g.SetKeys(new[] { new GradientColorKey(Color.black, 0f), new GradientColorKey(Color.white, 1f) },
			new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
		return g;
	}
}

public class TweenComponentTests : EngineTest {
	[Fact]
	public void SimpleTweensMoveRotateAndScale() {
		var move = Wake<GoTweenSimplePosition>(c => c.PositionData = new GoTweenExtendedDataPosition { To = new Vector3(2, 0, 0) });
		var turn = Wake<GoTweenSimpleRotation>(c => c.RotationData = new GoTweenExtendedDataRotation { To = new Vector3(0, 0, 90), EaseType = GoEaseType.QuadInOut });
		// With IsTo false the scale starts at zero and grows back to the object's own scale of
		// one.
		var grow = Wake<GoTweenSimpleScale>(c => c.ScaleData = new GoTweenExtendedDataScale { IsTo = false, From = Vector3.zero });
		Engine.Run(0.5f);
		Assert.Equal(1f, move.transform.localPosition.x, 0.05f);
		// QuadInOut is symmetric, so halfway in time the angle is also halfway, at 45 degrees.
		Assert.Equal(45f, turn.transform.localEulerAngles.z, 1f);
		Assert.Equal(0.5f, grow.transform.localScale.x, 0.05f);
		Engine.Run(0.6f);
		Assert.Equal(new Vector3(2, 0, 0), move.transform.localPosition);
		Assert.Equal(90f, turn.transform.localEulerAngles.z, 0.01f);
		Assert.Equal(Vector3.one, grow.transform.localScale);
		Assert.Empty(Errors());
	}

	[Fact]
	public void ColourAndPropertyTweensReachTheirTargets() {
		var sprite = Wake<GoTweenSimpleColor>(c => { c.MyRenderer = c.gameObject.AddComponent<SpriteRenderer>(); c.ColorData = new GoTweenExtendedDataColor { From = Color.black, To = Color.red }; });
		var graphic = Wake<GoTweenSimpleColorGraphic>(c => c.ColorData = new GoTweenExtendedDataColor { From = Color.clear, To = Color.white });
		var fading = Wake<GoTweenSimpleColorGraphic>(c => c.ColorData = new GoTweenExtendedDataColor { IsTo = false, From = Color.clear, To = Color.white });
		var property = Wake<GoTweenSimpleColorProperty>(c => c.ColorData = new GoTweenExtendedDataColor { From = Color.white, To = Color.black });
		var image = Wake<Image>(i => { });
		// Tweens Image.fillAmount by its property name, from its initial 1 down to 0.
		Wake<GoTweenSimpleFloatProperty>(c => c.FloatData = new GoTweenExtendedDataFloatProperty { Target = image, PropertyName = "fillAmount", To = 0f });
		var gradient = Wake<GoTweenSimpleColorGradient>(c => { c.MyRenderer = c.gameObject.AddComponent<SpriteRenderer>(); c.ColorGradientData = new GoTweenExtendedDataColorGradient { Gradient = Gradients.BlackToWhite() }; });
		var particles = Wake<GoTweenSimpleParticleSystemColor>(c => c.ColorData = new GoTweenExtendedDataColor { From = Color.white, To = Color.blue });
		Engine.Run(0.5f);
		Assert.Equal(0.5f, sprite.GetComponent<SpriteRenderer>().color.r, 0.05f);
		Assert.Equal(0.5f, image.fillAmount, 0.05f);
		Assert.Equal(0.5f, gradient.GetComponent<SpriteRenderer>().color.g, 0.05f);
		Engine.Run(0.6f);
		Assert.Equal(Color.red, sprite.GetComponent<SpriteRenderer>().color);
		Assert.Equal(Color.white, graphic.MyGraphic.color);
		Assert.Equal(Color.clear, fading.MyGraphic.color); // a from-tween runs from To back to From
		Assert.Equal(Color.black, property.RendererColor);
		Assert.Equal(0f, image.fillAmount);
		Assert.Equal(Color.white, gradient.GetComponent<SpriteRenderer>().color);
		Assert.Equal(Color.blue, particles.GetComponent<ParticleSystem>().startColor);
		Assert.Empty(Errors());
	}

	[Fact]
	public void ARestartedTweenReplacesTheOneStillRunning() {
		var gradient = Wake<GoTweenSimpleColorGradient>(c => { c.MyRenderer = c.gameObject.AddComponent<SpriteRenderer>(); c.ColorGradientData = new GoTweenExtendedDataColorGradient { Gradient = Gradients.BlackToWhite(), Duration = 2f }; });
		var particles = Wake<GoTweenSimpleParticleSystemColor>(c => c.ColorData = new GoTweenExtendedDataColor { From = Color.black, To = Color.white, Duration = 2f });
		var image = Wake<Image>(i => { });
		var fill = Wake<GoTweenSimpleFloatProperty>(c => c.FloatData = new GoTweenExtendedDataFloatProperty { Target = image, PropertyName = "fillAmount", To = 0f, Delay = 0.5f });
		var spin = Wake<SingleRepeatedTweenRotation>(c => c.RotationData = new GoTweenExtendedDataRotation { To = Vector3.zero, Duration = 0.4f });
		// After 1 s the 2 s gradient and particle tweens are halfway. Restarting them starts over,
		// so a second later they are again at 0.5.
		Engine.Run(1f);
		gradient.StartTween();
		particles.StartTween();
		fill.StartTween();
		spin.StartTween(); // from 75° on to 120°, then 30° each 0.4 s
		Engine.Run(1f);
		Assert.Equal(165f, spin.transform.localEulerAngles.z, 3f);
		Assert.Equal(0.5f, gradient.GetComponent<SpriteRenderer>().color.g, 0.05f);
		Assert.Equal(0.5f, particles.GetComponent<ParticleSystem>().startColor.g, 0.05f);
		Assert.Equal(0.25f, image.fillAmount, 0.05f); // still at 0.5 through the new delay, then on its way to 0
		Assert.Empty(Errors());
	}

	[Fact]
	public void TweensStartForwardOrReversedStopResetAndEndWithTheirObject() {
		// IsPlayingOnAwake false keeps the object still until StartTweenForward, whose callback
		// fires when the tween completes.
		var move = Wake<GoTweenSimplePosition>(c => { c.IsPlayingOnAwake = false; c.PositionData = new GoTweenExtendedDataPosition { To = Vector3.one }; });
		bool done = false;
		move.StartTweenForward(t => done = true);
		Engine.Run(1.1f);
		Assert.True(done);
		Assert.Equal(Vector3.one, move.transform.localPosition);
		// The reversed run goes from the end back toward the start. Stopping it after 0.5 s
		// freezes it halfway, and the further second changes nothing.
		move.StartTweenReversed();
		Engine.Run(0.5f);
		move.StopTween();
		Engine.Run(1f);
		Assert.Equal(0.5f, move.transform.localPosition.x, 0.05f);

		var shrink = Wake<GoTweenSimpleScale>(c => c.ScaleData = new GoTweenExtendedDataScale { To = Vector3.zero });
		Engine.Run(0.5f);
		shrink.StopTween();
		// ResetTween after the stop puts the scale back to its start value of one.
		shrink.ResetTween();
		Assert.Equal(Vector3.one, shrink.transform.localScale);
		shrink.StartTween();
		// Destroying the object while its tween runs must log no error over the next 1.1 s.
		UnityEngine.Object.Destroy(shrink.gameObject);
		Engine.Run(1.1f);
		Assert.Empty(Errors());
	}

	[Fact]
	public void ChainsPlayTheirCollectionsInOrderWithLoops() {
		// The first collection ping-pongs to x = 1 and back over two iterations, then the second
		// moves to y = 1. The rotation chain runs twice from 0 to 90 degrees.
		var move = Wake<GoTweenChainPosition>(c => {
			c.MainChainData = new GoTweenChainData();
			c.TweenPositionCollections = new List<GoTweenExtendedDataPositionCollection> {
				Positions(new GoTweenChainData { _iterations = 2, LoopType = GoLoopType.PingPong }, new Vector3(1, 0, 0)),
				Positions(new GoTweenChainData(), new Vector3(0, 1, 0)) };
		});
		var turn = Wake<GoTweenChainRotation>(c => {
			c.MainChainData = new GoTweenChainData { _iterations = 2 };
			var turns = new GoTweenExtendedDataRotationCollection { ChainData = new GoTweenChainData() };
			turns.Collection.Add(new GoTweenExtendedDataRotation { To = new Vector3(0, 0, 90) });
			c.TweenRotationCollections = new List<GoTweenExtendedDataRotationCollection> { turns };
		});
		var values = Wake<GoTimedValueChain>(c => c.TimedValue.AddRange(new[] {
			new GoTimedValueFloat { Value = 1f, Delay = 1f }, new GoTimedValueFloat { Value = 3f } }));
		// At 1.5 s the ping-pong is halfway back, and the rotation is halfway into its second run.
		Engine.Run(1.5f);
		Assert.Equal(0.5f, move.transform.localPosition.x, 0.05f); // on its way back
		Assert.Equal(45f, turn.transform.localEulerAngles.z, 2f); // restarted from 0
		Assert.Equal(1f, values.TestProperty);
		// By 3.1 s both chains have ended at their last targets, and the value chain has reached 3
		// and logged its completion.
		Engine.Run(1.6f);
		Assert.Equal(new Vector3(0, 1, 0), move.transform.localPosition);
		Assert.Equal(90f, turn.transform.localEulerAngles.z, 0.01f);
		Assert.Equal(3f, values.TestProperty);
		Assert.Contains(Engine.Logs, l => l.Message == "Chain complete on GoTimedValueChain");
	}

	static GoTweenExtendedDataPositionCollection Positions(GoTweenChainData chain, Vector3 to) {
		var positions = new GoTweenExtendedDataPositionCollection { ChainData = chain };
		positions.Collection.Add(new GoTweenExtendedDataPosition { To = to });
		return positions;
	}

	[Fact]
	public void PooledTweensPlayOnSpawnAndStopOnDespawn() {
		// A prefab with four spawnable tweens, all with zero delays: a black-to-white colour, a
		// scale from 0 to 2, a move to x = 1, and, on a child, a chained scale to 2.
		var prefab = Engine.CreatePrefab("Pulse");
		prefab.AddComponent<SpriteRenderer>();
		var color = prefab.AddComponent<TweenColor>();
		color.Spawnable = true;
		color.TweenGradient = Gradients.BlackToWhite();
		var scale = prefab.AddComponent<TweenScale>();
		scale.Spawnable = true;
		scale.From = 0f;
		scale.To = 2f;
		var move = prefab.AddComponent<TweenPosition>();
		move.Spawnable = true;
		move.To = new Vector3(1, 0, 0);
		move.InitialDelay = move.InnerDelayHalf = move.InnerDelaySecondHalf = 0f;
		var child = new GameObject("Child");
		child.transform.SetParent(prefab.transform);
		var pulse = child.AddComponent<TweenScaleChained>();
		pulse.Spawnable = true;
		pulse.To = new Vector3(2, 2, 2);
		pulse.InitialDelay = pulse.InnerDelayHalf = pulse.InnerDelaySecondHalf = 0f;

		var spawned = AdvancePool.Instance.Spawn(prefab.transform, Vector3.zero, Quaternion.identity);
		// After 0.5 s each value is at its middle: red 0.5, scale 1, x 0.5, child scale 1.5.
		Engine.Run(0.5f);
		Assert.Equal(0.5f, spawned.GetComponent<SpriteRenderer>().color.r, 0.05f);
		Assert.Equal(1f, spawned.localScale.x, 0.05f);
		Assert.Equal(0.5f, spawned.localPosition.x, 0.05f);
		Assert.Equal(1.5f, spawned.GetChild(0).localScale.x, 0.05f);
		Engine.Run(1f);
		Assert.Equal(0.5f, spawned.localPosition.x, 0.05f); // the ping-pong leg back
		// Despawning sets the scale back to one at once and stops the move and child tweens where
		// they were, as the second of running afterwards shows.
		AdvancePool.Instance.Despawn(spawned);
		Assert.Equal(Vector3.one, spawned.localScale);
		Engine.Run(1f);
		Assert.Equal(0.5f, spawned.localPosition.x, 0.05f);
		Assert.Equal(1.5f, spawned.GetChild(0).localScale.x, 0.05f);
		// The pool hands out the same instance again. The spawn places it at zero and the tweens
		// replay, reaching scale 2 and x = 1 after a second.
		Assert.Same(spawned, AdvancePool.Instance.Spawn(prefab.transform, Vector3.zero, Quaternion.identity));
		Assert.Equal(Vector3.zero, spawned.localPosition);
		Engine.Run(1f);
		Assert.Equal(2f, spawned.localScale.x, 0.05f);
		Assert.Equal(1f, spawned.localPosition.x, 0.05f);
		Assert.Empty(Errors());
	}

	[Fact]
	public void RepeatedTweensStepOnAndRestartOnEachSpawn() {
		// The spinner's tween starts only through GoTweenStartOnSpawn. The scale grows by 0.5
		// every 0.5 s from one, reaching 2 after 1 s.
		var prefab = Engine.CreatePrefab("Spinner");
		var spin = prefab.AddComponent<SingleRepeatedTweenRotation>();
		spin.IsPlayingOnAwake = false;
		spin.RotationData = new GoTweenExtendedDataRotation { To = Vector3.zero, Duration = 0.5f };
		prefab.AddComponent<GoTweenStartOnSpawn>();
		var grow = Wake<SingleRepeatedTweenScale>(c => {
			c.ScaleData = new GoTweenExtendedDataScale { Duration = 0.5f };
			c.ToIncrease = new Vector3(0.5f, 0.5f, 0.5f);
		});

		var spinner = AdvancePool.Instance.Spawn(prefab.transform, Vector3.zero, Quaternion.identity);
		Engine.Run(1f);
		// 60 degrees after 1 s means 30 degrees for each 0.5 s step.
		Assert.Equal(60f, spinner.localEulerAngles.z, 3f);
		Assert.Equal(2f, grow.transform.localScale.x, 0.1f);
		// Despawning freezes the rotation. Spawning again resets it to 0 at once, and it steps on
		// to 30 degrees after 0.5 s.
		AdvancePool.Instance.Despawn(spinner);
		float stopped = spinner.localEulerAngles.z;
		Engine.Run(1f);
		Assert.Equal(stopped, spinner.localEulerAngles.z);
		AdvancePool.Instance.Spawn(prefab.transform, Vector3.zero, Quaternion.identity);
		Assert.Equal(0f, spinner.localEulerAngles.z);
		Engine.Run(0.5f);
		Assert.Equal(30f, spinner.localEulerAngles.z, 3f);
		Assert.Empty(Errors());
	}
}
