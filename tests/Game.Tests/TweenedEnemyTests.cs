/*
 * Tests that build small scenes of tweened enemies and share buttons, advance simulated time with
 * Engine.Run, and check positions, colours, colliders and flags at set moments. The static helpers
 * build the controlled pieces with their tweens set not to play on awake, so the controller under
 * test is what starts them. Each test ends by asserting that Errors() is empty.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TweenedEnemyTests : EngineTest {
	[Fact]
	public void SnakesShowTheirHeadsOnceAndLick() {
		var snakes = new[] { Snake(), Snake() };
		Wake<SnakeController>(c => {
			c.SnakeControls.AddRange(snakes);
			// Both delay bounds are 2s, so the second snake cannot show its head inside the short
			// windows checked below.
			c.ControlPhases.Add(new SnakeControlPhase { MinMaxDelayTime = new Vector2(2f, 2f) });
		});
		// At 0.6s one 0.5s head tween has reached y=1, and Single fails if both snakes or neither
		// did.
		Engine.Run(0.6f);
		var shown = snakes.Single(s => s.HeadTween.transform.localPosition.y > 0.99f);
		Assert.False(shown.IsLicking);
		// At 1.5s the tongue's two 0.5s ping-pong legs, out to 0.5 and back, are under way.
		Engine.Run(0.9f);
		Assert.True(shown.IsLicking);
		Assert.True(shown.TongueTween.transform.localPosition.y > 0f);
		// At 2.1s the lick has finished and the tongue is back at 0.
		Engine.Run(0.6f);
		Assert.False(shown.IsLicking);
		Assert.Equal(0f, shown.TongueTween.transform.localPosition.y, 0.01f);
		// Twenty more seconds leave room for every snake's turn, and each head ends up at y=1.
		Engine.Run(20f);
		Assert.All(snakes, s => Assert.Equal(1f, s.HeadTween.transform.localPosition.y, 0.01f));
		Assert.Empty(Errors());
	}

	static SingleSnakeControl Snake() {
		return Wake<SingleSnakeControl>(s => {
			s.HeadTween = PositionTween(new Vector3(0, 1, 0), 1);
			s.TongueTween = PositionTween(new Vector3(0, 0.5f, 0), 2);
		});
	}

	/// <summary>
	/// Each ping-pong leg lasts 0.5s, and iterations counts the legs.
	/// </summary>
	static GoTweenSimplePosition PositionTween(Vector3 to, int iterations) {
		return Wake<GoTweenSimplePosition>(p => {
			p.IsPlayingOnAwake = false;
			p.PositionData = new GoTweenExtendedDataPosition { To = to, Duration = 0.5f, _iterations = iterations, LoopType = GoLoopType.PingPong };
		});
	}

	[Fact]
	public void TechNodeCollectionsTakeTurnsAndAreDangerousOnlyAfterTheirFade() {
		var nodes = new[] { TechNode(), TechNode() };
		Wake<TechNodeChainController>(c => {
			foreach (var node in nodes) {
				var collection = new TechNodeChainCollection();
				collection.Chains.Add(node.GetComponentInParent<TechNodeChain>());
				c.ChainCollection.Add(collection);
			}
			c.Phases.Add(new TechNodePhase());
		});
		// At 0.5s neither node is dangerous yet, even the one whose chain has started fading.
		Engine.Run(0.5f);
		Assert.All(nodes, n => Assert.False(n.Collider.enabled));
		// The first chain's colour tween has moved its node away from gray, and the other node is
		// still gray.
		var first = nodes.Single(n => n.GetComponent<SpriteRenderer>().color != Color.gray);
		float maxAngle = 0f;
		// The loop runs 70 steps of 0.1s, so it ends at 7.5s in all.
		for (int i = 0; i < 70; i++) {
			Engine.Run(0.1f);
			// DeltaAngle folds euler angles into -180..180, so a z of 350° counts as 10°, not
			// 350°.
			maxAngle = Mathf.Max(maxAngle, Mathf.Abs(Mathf.DeltaAngle(0f, first.transform.localEulerAngles.z)));
			// At step 10, 1.6s in, the fade is done and the node is armed.
			if (i == 10) {
				Assert.True(first.Collider.enabled);
				Assert.Equal(0f, first.GetComponent<SpriteRenderer>().color.g, 0.05f); // red, copied while the fade ran
			}
			// At 3.6s both collections are between turns and neither is dangerous.
			if (i == 30) Assert.All(nodes, n => Assert.False(n.Collider.enabled));
		}
		// By 7.5s the turn has passed to the other collection.
		Assert.False(first.Collider.enabled);
		Assert.True(nodes.Single(n => n != first).Collider.enabled);
		Assert.InRange(maxAngle, 20f, 45f); // swings between the limits through 0, never round the long way
		Assert.Empty(Errors());
	}

	static SingleTechNodeControl TechNode() {
		var chain = Wake<TechNodeChain>(c => {
			c.TweenColorProperty = c.gameObject.AddComponent<GoTweenSimpleColorProperty>();
			c.TweenColorProperty.IsPlayingOnAwake = false;
			c.TweenColorProperty.ColorData = new GoTweenExtendedDataColor { From = Color.gray, To = Color.red };
		});
		var node = Wake<SingleTechNodeControl>(n => {
			n.transform.SetParent(chain.transform);
			n.gameObject.AddComponent<SpriteRenderer>().color = Color.gray;
			n.Collider = n.gameObject.AddComponent<CircleCollider2D>();
			n.Collider.enabled = false;
			n.RotationTween = n.gameObject.AddComponent<GoTweenSimpleRotation>();
			n.RotationTween.IsPlayingOnAwake = false;
			n.RotationTween.RotationData = new GoTweenExtendedDataRotation();
		});
		return node;
	}

	[Fact]
	public void IceSpikesStartOneIdleSpikeAPhase() {
		var ice = Wake<IceTriangleController>(c => {
			// With both delay bounds at 0.4s, the second spike starts 0.4s after the first.
			c.ControlPhases.Add(new IceControlPhase { MinMaxDelayTime = new Vector2(0.4f, 0.4f) });
			for (int i = 0; i < 2; i++) {
				var spike = new GameObject("Spike").AddComponent<IceTriangleSpikeControl>();
				spike.transform.SetParent(c.transform);
				spike.TweenScale = spike.gameObject.AddComponent<TweenScaleChained>();
				spike.TweenScale.To = new Vector3(2, 2, 2);
				spike.TweenScale.Duration = 0.5f;
				spike.TweenScale.InitialDelay = spike.TweenScale.InnerDelayHalf = spike.TweenScale.InnerDelaySecondHalf = 0f;
			}
		});
		Engine.Run(0.2f);
		var first = ice.SpikeControls.Single(s => s.IsScaling);
		// Growing linearly from 1 toward 2 over 0.5s, x after 0.2s is 1 + 0.2/0.5 = 1.4.
		Assert.Equal(1.4f, first.transform.localScale.x, 0.1f);
		Engine.Run(0.4f);
		// At 0.6s the second spike has started too.
		Assert.All(ice.SpikeControls, s => Assert.True(s.IsScaling));
		Engine.Run(0.5f);
		// At 1.1s the first spike has finished and is back at unit scale.
		Assert.False(first.IsScaling);
		Assert.Equal(Vector3.one, first.transform.localScale);
		Assert.Empty(Errors());
	}

	[Fact]
	public void PetalRingColoursItsRenderersFromTheGradientOnSpawn() {
		var prefab = Engine.CreatePrefab("PetalRing");
		prefab.AddComponent<SpriteRenderer>();
		var petal = new GameObject("Petal");
		petal.transform.SetParent(prefab.transform);
		petal.AddComponent<SpriteRenderer>();
		var color = prefab.AddComponent<TweenColor>();
		color.TweenGradient = Gradients.BlackToWhite();
		prefab.AddComponent<PetalRingControl>().TweenColor = color;

		// Spawning through the pool is what starts the colour tween.
		var ring = AdvancePool.Instance.Spawn(prefab.transform, Vector3.zero, Quaternion.identity);
		Engine.Run(0.5f);
		// Halfway along the black-to-white gradient, red is about 0.5 on the root renderer and on
		// the child petal alike.
		Assert.All(ring.GetComponentsInChildren<SpriteRenderer>(), r => Assert.Equal(0.5f, r.color.r, 0.05f));
		Engine.Run(0.6f);
		Assert.All(ring.GetComponentsInChildren<SpriteRenderer>(), r => Assert.Equal(Color.white, r.color));
		Assert.Empty(Errors());
	}

	[Fact]
	public void SharingButtonsShowAndHideTheTwoShareButtons() {
		var sharing = Wake<SharingButtonHelpers>(h => {
			h.SharingTween = ShareButton(h, "Share", out h.SharingButton);
			h.FacebookTween = ShareButton(h, "Facebook", out h.FacebookButton);
			h.TwitterTween = ShareButton(h, "Twitter", out h.TwitterButton);
		});
		// After 1.1s the share button has grown to full size and is clickable, while the other two
		// stay hidden.
		Engine.Run(1.1f);
		Assert.True(sharing.SharingButton.interactable);
		Assert.Equal(Vector3.one, sharing.SharingTween.transform.localScale);
		Assert.False(sharing.FacebookButton.interactable);

		// Clicking swaps the buttons: the share button shrinks, and Facebook and Twitter grow.
		sharing.SharingButton.onClick.Invoke();
		// 0.5s is too soon for the two share buttons to be clickable.
		Engine.Run(0.5f);
		Assert.False(sharing.FacebookButton.interactable);
		Engine.Run(0.6f);
		Assert.True(sharing.FacebookButton.interactable && sharing.TwitterButton.interactable);
		Assert.Equal(Vector3.one, sharing.TwitterTween.transform.localScale);
		Assert.Equal(Vector3.zero, sharing.SharingTween.transform.localScale);

		// Hiding takes the shown pair back to zero scale and makes them unclickable.
		sharing.HideShownTimed();
		Engine.Run(1.1f);
		Assert.False(sharing.FacebookButton.interactable || sharing.TwitterButton.interactable);
		Assert.Equal(Vector3.zero, sharing.FacebookTween.transform.localScale);
		Assert.Empty(Errors());
	}

	// A share button that the scene holds hidden, with its scale tween: forward hides it, reversed grows it.
	static GoTweenSimpleScale ShareButton(SharingButtonHelpers helpers, string name, out Button button) {
		var go = new GameObject(name);
		go.transform.SetParent(helpers.transform);
		go.transform.localScale = Vector3.zero;
		button = go.AddComponent<Button>();
		var tween = go.AddComponent<GoTweenSimpleScale>();
		tween.IsPlayingOnAwake = false;
		tween.ScaleData = new GoTweenExtendedDataScale { To = Vector3.zero };
		return tween;
	}
}
