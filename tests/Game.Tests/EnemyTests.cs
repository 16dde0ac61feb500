/*
 * Builds enemy parts on empty objects through Wake with hand-set tweens and data, then runs Engine
 * time and checks scale, colour, rotation, position and player health: horns going out and back,
 * corner triangles stepping through tween phases, a sine tentacle and its paw striking the player,
 * a Bezier vine's drawn points and a lean toward the player. Most cases also kill the player to
 * show the motion stops or recentres.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : LevelTest {
	[Fact]
	public void HornsGoOutTogetherComeBackAndStopWhenThePlayerDies() {
		var player = Level();
		// Two horns, each with 0.5 s tweens from white toward red, to 90 degrees and to three
		// wide.
		var horns = Enumerable.Range(0, 2).Select(i => Wake<SingleHornControl>(h => {
			h.gameObject.AddComponent<SpriteRenderer>();
			h.TweenColor = GameScenes.Tween<GoTweenSimpleColor>(h.gameObject);
			h.TweenRotation = GameScenes.Tween<GoTweenSimpleRotation>(h.gameObject);
			h.TweenColor.ColorData = new GoTweenExtendedDataColor { From = Color.white, To = Color.red, Duration = 0.5f };
			h.TweenRotation.RotationData = new GoTweenExtendedDataRotation { To = new Vector3(0, 0, 90), Duration = 0.5f };
			h.TweenScale = GameScenes.Tween<GoTweenSimpleScale>(h.gameObject);
			h.TweenScale.ScaleData = new GoTweenExtendedDataScale { To = new Vector3(3, 1, 1), Duration = 0.5f };
		})).ToList();
		// Timing: 0.2 s delay and 0.5 s out end at 0.7, so at 0.8 the horns are fully out; 0.3 s
		// wait and 0.5 s back end at 1.5, so at 1.6 they are home; after the 0.5 s pause a new
		// round has them part way out at 2.2.
		Wake<HornController>(c => {
			c.Horns.AddRange(horns);
			c.InitialDelay = 0.2f;
			c.TweenDuration = 0.5f;
			c.TimeBeforeReturn = 0.3f;
			c.TimeBeforeNewRound = 0.5f;
		});
		Engine.Run(0.8f);
		Assert.All(horns, h => Assert.Equal(3f, h.transform.localScale.x));
		Assert.All(horns, h => Assert.Equal(Color.red, h.GetComponent<SpriteRenderer>().color));
		Assert.All(horns, h => Assert.Equal(90f, h.transform.localEulerAngles.z, 0.01f));
		Engine.Run(0.8f);
		Assert.All(horns, h => Assert.Equal(1f, h.transform.localScale.x));
		Assert.All(horns, h => Assert.Equal(Color.white, h.GetComponent<SpriteRenderer>().color));
		Assert.All(horns, h => Assert.Equal(0f, Mathf.DeltaAngle(0f, h.transform.localEulerAngles.z), 0.01f));
		Engine.Run(0.6f);
		Assert.All(horns, h => Assert.InRange(h.transform.localScale.x, 1.5f, 3f));
		// After the death the horns end three wide and stay so two seconds later, so no round
		// follows.
		player.Die();
		Engine.Run(2f);
		Assert.All(horns, h => Assert.Equal(3f, h.transform.localScale.x));
		Engine.Run(2f);
		Assert.All(horns, h => Assert.Equal(3f, h.transform.localScale.x));
	}

	[Fact]
	public void CornerTrianglesMoveInAndOutByPhasesUntilThePlayerDies() {
		var player = Level();
		var control = Wake<CorneredOuterTriangleControl>(c => {
			c.IsGettingPositionsFromChildren = true;
			c.TweenControlPhases.Add(new TweenControlPhase { InitialDelayTime = 1f });
			c.TweenControlPhases.Add(new TweenControlPhase { InitialDelayTime = 1f, StartForward = false });
			var tween = GameScenes.Child<GoTweenSimplePosition>(c.gameObject, "Triangle");
			tween.IsPlayingOnAwake = false;
			tween.PositionData = new GoTweenExtendedDataPosition { From = new Vector3(10, 0), To = new Vector3(5, 0), Duration = 0.5f };
		});
		var triangle = control.transform.GetChild(0);
		// Sampled at 0.6, 1.6 and 2.6 s the triangle stands at 5, 10 and 5: each 0.5 s tween has
		// finished by the sample and the direction alternates from phase to phase.
		foreach (var x in new[] { 5f, 10f, 5f }) {
			Engine.Run(0.6f);
			Assert.Equal(x, triangle.position.x, 0.01f);
			Engine.Run(0.4f);
		}
		// Dying half way out stops the tween where it is, and no phase follows.
		Engine.Run(0.25f);
		player.Die();
		var stopped = triangle.position.x;
		Assert.InRange(stopped, 5.5f, 9.5f);
		Engine.Run(2f);
		Assert.Equal(stopped, triangle.position.x);
	}

	// Counts its starts, and throws out of a loop that never yields instead of hanging the case.
	class CountedTween : GoTweenSimplePosition {
		public int Starts;
		public override void StartTween(System.Action<AbstractGoTween> onCompleted = null) {
			// The base StartTween is not called, so nothing moves; only the starts are counted.
			if (++Starts > 1000) throw new System.InvalidOperationException("started in a loop that never yields");
		}
	}

	[Fact]
	public void CornerTrianglesWithoutDelaysOrIterationsRunAPhaseAFrame() {
		Level();
		CountedTween tween = null;
		Wake<CorneredOuterTriangleControl>(c => {
			c.TweenControlPhases.Add(new TweenControlPhase());
			tween = GameScenes.Child<CountedTween>(c.gameObject, "Triangle");
			tween.IsPlayingOnAwake = false;
			c.GoTweenPositions.Add(tween);
		});
		Engine.Run(0.5f);
		Assert.Empty(Errors());
		// 29 to 31 starts in half a second shows the empty phase repeats at a steady pace across
		// frames rather than spinning within one.
		Assert.InRange(tween.Starts, 29, 31);
	}

	[Fact]
	public void TentacleWavesAndHitsThePlayerItReachesOncePerTimeout() {
		// Length 21 over 21 points spaces them one unit apart along +x, so the tip at point 20
		// meets the player at (20, 0).
		var player = Level(0f);
		var tentacle = Wake<Tentacle>(t => {
			t.MyLineRenderer = t.gameObject.AddComponent<LineRenderer>();
			t.TentacleLength = 21f;
			t.PointCount = 21;
			t.SineDataRight = new SineData { Amplitude = 0.3f, Period = 90f, AngleOffset = 90f };
			t.IsUsingColliders = true;
			t.DamagePerTouch = 1;
		});
		Engine.Run(0.6f);
		Assert.Equal(21, tentacle.MyLineRenderer.positionCount);
		Assert.Equal(Vector3.zero, tentacle.MyLineRenderer.GetPosition(0));
		// The expected tip recomputes the wave there: amplitude 0.3 at phase 90 plus 90 per unit
		// of CurrentTime + 20, in degrees.
		Near(new Vector3(20f, 0.3f * Mathf.Sin((90f + 90f * (tentacle.CurrentTime + 20f)) * Mathf.Deg2Rad)), tentacle.MyLineRenderer.GetPosition(20));
		// Health falls from 3 to 2 by 0.6 s, holds at 0.9 and falls again by 1.2, so touches
		// repeat only after a timeout.
		Assert.Equal(2, player.Health);
		Engine.Run(0.3f);
		Assert.Equal(2, player.Health);
		Engine.Run(0.3f);
		Assert.Equal(1, player.Health);
	}

	[Fact]
	public void PawSitsAtTheTentacleTipTurnsToThePlayerAndHitsOnTouch() {
		var player = Level(30f);
		var tentacle = Wake<Tentacle>(t => {
			t.MyLineRenderer = t.gameObject.AddComponent<LineRenderer>();
			t.TentacleLength = 21f;
			t.PointCount = 21;
			t.PawRotateToPlayerFactor = 1f;
			t.PawAngleOffset = 0f;
			var paw = GameScenes.Child<Paw>(t.gameObject, "Paw");
			paw.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
			paw.Damage = 1;
			t.PawTransform = paw.transform;
		});
		var paw = tentacle.PawTransform;
		Engine.Run(0.5f);
		Near(new Vector3(20f, 0f), paw.position);
		Assert.Equal(3, player.Health);
		// It eases toward the player, at 99.5° from the tip, as far as its clamp of 60° lets it.
		Engine.Run(5f);
		Assert.Equal(60f, Angle(paw), 1f);

		// A bullet it meets is no touch.
		float before = tentacle.LastPlayerTouchTime;
		// A still bullet at 19.5 lies on the paw's trigger at 20 but leaves LastPlayerTouchTime
		// unchanged.
		var bullet = Spawn(Bullet<BulletStraight>(0f), new Vector3(19.5f, 0f));
		Engine.Run(0.1f);
		Assert.Equal(before, tentacle.LastPlayerTouchTime);
		AdvancePool.Instance.Despawn(bullet);
		// Moving the player onto the paw brings the hit and a later touch time.
		player.transform.position = new Vector3(20.5f, 0f);
		Engine.Run(0.1f);
		Assert.Equal(2, player.Health);
		Assert.True(tentacle.LastPlayerTouchTime > before);
	}

	[Theory]
	[InlineData(4, 30)]
	[InlineData(2, 0)]
	public void BezierTentacleDrawsThroughItsPointsOnlyFromThreeOn(int points, int drawn) {
		var vine = Wake<TentacleBezier>(v => {
			v.MyLineRenderer = v.gameObject.AddComponent<LineRenderer>();
			v.PointCount = 10;
			v.CurveTransforms = Enumerable.Range(0, points).Select(i => new GameObject("Point").transform).ToArray();
			for (int i = 0; i < points; i++) v.CurveTransforms[i].position = new Vector3(i * 4f, i % 2 * 3f);
		});
		Engine.Step();
		Assert.Equal(drawn, vine.MyLineRenderer.positionCount);
		if (drawn == 0) return;
		for (int i = 0; i < points - 1; i++) Near(vine.CurveTransforms[i].position, vine.MyLineRenderer.GetPosition(i * 10));
		Near(vine.CurveTransforms[3].position, vine.MyLineRenderer.GetPosition(29));
	}

	[Fact]
	public void RadialLeanFollowsThePlayerAndCentresOnItsDeath() {
		// The player at 90 degrees sits at (0, 20), so one step leans the target one unit toward
		// it while keeping z at -1.
		var player = Level(90f);
		var target = new GameObject("Target").transform;
		target.position = new Vector3(0f, 0f, -1f);
		Wake<RadiallyMoveToPlayer>(r => r.TargetTransform = target);
		Engine.Step();
		Near(new Vector3(0f, 1f, -1f), target.position);
		player.Die();
		// The death zeroes the whole localPosition, z included, which is why after the respawn the
		// lean sits at z 0.
		Assert.Equal(Vector3.zero, target.localPosition);
		player.Respawn();
		Engine.Step();
		Near(new Vector3(0f, 1f, 0f), target.position);
	}
}
