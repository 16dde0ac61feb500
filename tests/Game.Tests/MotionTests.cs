/*
 * Checks the per-frame motion components by stepping the engine with set deltas and comparing
 * transforms to hand-worked values. It covers constant and delayed spins, radial orbits and hops,
 * forward sine travel, frozen and random rotations, random placement inside the camera view, and
 * radial offsets. It also covers the FloatChangeData-driven rotation, pivot swing and scaling
 * sequences. Dir gives a point at a given angle in degrees and distance from the origin, for
 * expected orbit positions. Several cases set Time.timeScale to 0 to show that scaled motion stops
 * while paused.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Instantiating;
using UnityEngine;
using Xunit;
using Affect = FloatChangeData.FloatChangeAffectionType;
using Kind = FloatChangeData.FloatChangeTimeType;

public class MotionTests : EngineTest {
	static Vector3 Dir(float degrees, float length = 1f) {
		return Quaternion.Euler(0, 0, degrees) * Vector3.right * length;
	}

	[Fact]
	public void ConstantRotateTurnsAfterItsDelayUntilStopped() {
		var r = new GameObject("Spinner").AddComponent<ConstantRotate2D>();
		r.RotationSpeed = 90; r.RotationOffset = 10; r.InitialDelay = 0.5f;
		Engine.Step(0.25f);
		Engine.Step(0.25f);
		// Two quarter-second steps only use up the 0.5 s delay, so just the 10-degree offset
		// shows.
		Assert.Equal(10f, r.transform.eulerAngles.z, 3);
		Engine.Run(1f, 0.25f);
		// Four more quarter-second steps at 90 degrees per second add 90, giving 100.
		Assert.Equal(100f, r.transform.eulerAngles.z, 3);
		// Run again restarts the delay rather than doubling the speed.
		r.Run();
		Engine.Step(0.25f);
		Assert.Equal(100f, r.transform.eulerAngles.z, 3);
		Engine.Step(0.25f);
		// Across the two steps after Run, only one quarter-second of turning is added: 90 x 0.25 =
		// 22.5.
		Assert.Equal(122.5f, r.transform.eulerAngles.z, 3);
		r.Stop();
		Engine.Run(1f, 0.25f);
		// After Stop the angle holds at 122.5 through a further second.
		Assert.Equal(122.5f, r.transform.eulerAngles.z, 3);
	}

	[Theory]
	[InlineData(4f, false, 1f, 2f)]
	[InlineData(4f, true, 1f, -2f)]
	[InlineData(0f, false, 3f, 0f)] // a zero circle time becomes one second
	public void ConstantRadialRotateOrbitsItsCentre(float secondsForCircle, bool clockwise, float x, float y) {
		// The first one-second step puts the orbiter at the centre plus RadiusBase along x, (3,
		// 0). The next step adds 1/SecondsForCircle of a turn: a 4 s circle gives a quarter turn
		// to (1, 2), or (1, -2) going clockwise. A one-second circle comes all the way round to
		// (3, 0).
		var r = new GameObject("Orbiter").AddComponent<ConstantRadialRotate2D>();
		r.Center = new Vector3(1, 0, 0); r.RadiusBase = 2; r.RadiusAmplitude = 1; r.HopsPerCircle = 0;
		r.IsUsingSimpleControls = true; r.SecondsForCircle = secondsForCircle; r.IsGoingClockwise = clockwise;
		Engine.Step(1f);
		Near(new Vector3(3, 0), r.transform.position);
		Engine.Step(1f);
		Near(new Vector3(x, y), r.transform.position);
		// Paused frames are skipped.
		Time.timeScale = 0f;
		Engine.Step(1f);
		Near(new Vector3(x, y), r.transform.position);
	}

	[Fact]
	public void ConstantRadialRotateOrbitsAtAHighFrameRate() {
		var r = new GameObject("Orbiter").AddComponent<ConstantRadialRotate2D>();
		r.RadiusAmplitude = 0;
		// With only the amplitude changed from its defaults, fifty-one 5 ms steps must still carry
		// the orbit to (0, 10).
		for (int i = 0; i < 51; i++) Engine.Step(0.005f);
		Near(new Vector3(0, 10), r.transform.position);
	}

	[Theory]
	[InlineData(true, 1f, 90f)]
	[InlineData(true, 0f, 0f)]
	[InlineData(false, 0f, 90f)] // unscaled: it spins on while paused
	public void Rotate2DSpinsBySpeedTimesDelta(bool scaled, float timeScale, float degrees) {
		var r = new GameObject("Spinner").AddComponent<Rotate2D>();
		r.RotationSpeed = 90; r.IsUsingScaledDeltaTime = scaled;
		Time.timeScale = timeScale;
		Engine.Step(0.5f);
		Engine.Step(0.5f);
		// Two half-second steps at 90 degrees per second give 90. A time scale of 0 stops the
		// scaled spin but not the unscaled one.
		Assert.Equal(degrees, r.transform.eulerAngles.z, 3);
	}

	[Fact]
	public void RadialSineMovementHopsRoundItsCentre() {
		var m = new GameObject("Orbiter").AddComponent<RadialSineMovement>();
		m.Center = new Vector3(1, 1, 0); m.RadiusBase = 2; m.RadiusAmplitude = 1;
		m.IsUsingSimpleControls = true; m.SecondsForCircle = 4; m.HopsPerCircle = 2;
		Engine.Step(1f);
		// A quarter turn of the 4 s circle is at radius 2 + 1 = 3 above the centre (1, 1), giving
		// (1, 4). Half a turn is back at radius 2, giving (-1, 1).
		Near(new Vector3(1, 4), m.transform.position);
		Engine.Step(1f);
		Near(new Vector3(-1, 1), m.transform.position);
	}

	[Fact]
	public void ForwardSineMovementTravelsAlongItsSpawnRightAndSwingsAlongItsUp() {
		var go = Inactive("Bullet");
		go.transform.position = new Vector3(1, 1, 0);
		go.transform.rotation = Quaternion.Euler(0, 0, 90);
		var m = go.AddComponent<ForwardSineMovement>();
		m.Velocity = 2; m.Amplitude = 1; m.Period = Mathf.PI / 2; m.IsRotatingInMovementDirection = true;
		go.SetActive(true);
		Engine.Step(1f);
		// The first step leaves the bullet at its spawn point. After the next, it has gone 2 along
		// its spawn right, world (0, 1), to (1, 3), and is offset 1 along its spawn up, world (-1,
		// 0), ending at (0, 3).
		Near(new Vector3(1, 1), go.transform.position);
		Engine.Step(1f);
		Near(new Vector3(0, 3), go.transform.position);
		// Rotating in the movement direction turns it to face world direction (-1, 2).
		Assert.Equal(Mathf.Atan2(2, -1) * Mathf.Rad2Deg, go.transform.eulerAngles.z, 3);
		Time.timeScale = 0;
		Engine.Step(1f);
		Near(new Vector3(0, 3), go.transform.position);
	}

	[Theory]
	[InlineData(true, 55f)]
	[InlineData(false, 10f)]
	public void FreezeRotationHoldsItsAngleLocallyOrInTheWorld(bool local, float world) {
		var parent = new GameObject("Parent").transform;
		parent.rotation = Quaternion.Euler(0, 0, 45);
		var f = new GameObject("Child").AddComponent<FreezeRotation>();
		f.transform.parent = parent;
		f.Rotation = 10; f.IsLocal = local;
		Engine.Step();
		// Holding locally keeps 10 degrees relative to the 45-degree parent, so the world angle is
		// 55; holding in the world keeps exactly 10.
		Assert.Equal(world, f.transform.eulerAngles.z, 3);
	}

	[Fact]
	public void RandomLocalShiftWandersNearWhereItStarted() {
		var go = new GameObject("Bob");
		go.transform.localPosition = new Vector3(5, 5, 0);
		var s = go.AddComponent<RandomLocalShift>();
		s.LerpTime = 0f;
		// Its first frame ends (the case fails rather than hangs if it does not).
		Assert.True(Task.Run(() => Engine.Step()).Wait(10000));
		float far = 0;
		for (int i = 1; i < 180; i++) {
			Engine.Step();
			far = Mathf.Max(far, Vector3.Distance(new Vector3(5, 5, 0), go.transform.localPosition));
		}
		// A LerpTime of 0 is replaced with 1.
		Assert.Equal(1f, s.LerpTime);
		// Catmull-Rom between points within MaxRadius 1 strays at most a quarter beyond it.
		Assert.InRange(far, 0.05f, 1.25f);
	}

	[Fact]
	public void RandomRotationSnapsToItsClampWhenSpawnedOrWoken() {
		var prefab = Engine.CreatePrefab("Rock");
		var r = prefab.AddComponent<RandomRotation2D>();
		r.Spawnable = true; r.MinAngle = 38; r.MaxAngle = 44; r.DegreeClamp = 15;
		var t = AdvancePool.Instance.Spawn(prefab.transform, Vector3.zero, Quaternion.identity);
		// A spawned rock's random angle from 38 to 44 snaps to a multiple of 15, which is 45 for
		// every angle in that range.
		Assert.Equal(45f, t.eulerAngles.z, 3);

		var free = Wake<RandomRotation2D>(m => { m.PlayOnAwake = true; m.MinAngle = 38; m.MaxAngle = 44; });
		Assert.InRange(free.transform.eulerAngles.z, 38f, 44f);
		// With no DegreeClamp set on this one, the angle stays unsnapped inside 38 to 44.
		Assert.NotEqual(45f, free.transform.eulerAngles.z);
	}

	[Fact]
	public void RandomTransformPlacesObjectsInsideTheMainCameraView() {
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		bool flipped = false;
		for (int i = 0; i < 10; i++) {
			var go = Inactive();
			go.transform.position = new Vector3(0, 0, 3);
			var r = go.AddComponent<RandomTransform2D>();
			r.PlayOnAwake = true; r.RandomScaleMinMaxX = r.RandomScaleMinMaxY = new Vector2(1, 2);
			go.SetActive(true);
			var t = go.transform;
			// The x bound 80/9 ≈ 8.89 is 16/9 of the y bound 5; z keeps its 3.
			Assert.InRange(t.position.x, -80 / 9f, 80 / 9f);
			Assert.InRange(t.position.y, -5f, 5f);
			Assert.Equal(3f, t.position.z);
			Assert.InRange(Mathf.Abs(t.localScale.x), 1f, 2f);
			Assert.InRange(Mathf.Abs(t.localScale.y), 1f, 2f);
			Assert.Equal(1f, t.localScale.z);
			flipped |= t.localScale.x < 0;
		}
		// Over ten placements at least one gets a negative x scale, so mirroring is part of the
		// random scale.
		Assert.True(flipped);
	}

	[Theory]
	[InlineData(3f, 4f, 6f, 8f)]
	[InlineData(0f, 0f, 0f, 0f)] // on InitialPosition it has no direction and stays
	public void RadialPositionOffsetKeepsDirectionAndPicksDistance(float x, float y, float toX, float toY) {
		var go = Inactive();
		go.transform.position = new Vector3(x, y, 7);
		go.AddComponent<RadialPositionOffset>().MinMaxRadius = new Vector2(10, 10);
		go.SetActive(true);
		// (3, 4) is 5 from the origin; a radius of exactly 10 keeps that direction and gives (6,
		// 8), with z left at 7.
		Near(new Vector3(toX, toY, 7), go.transform.position);
	}

	[Fact]
	public void Value2DRotationEndsEachChangeOnItsEndAngleAndRunsThemInTurn() {
		var r = Wake<Value2DRotation>(m => m.Changes = new List<FloatChangeData> {
			new FloatChangeData { Type = Kind.FixedChange, FixedChange = 90, Duration = 1, Affection = Affect.Additive },
			new FloatChangeData { Type = Kind.FixedChange, FixedChange = -90, Duration = 1, Affection = Affect.Additive },
		});
		Engine.Run(1.25f, 0.25f);
		Assert.Equal(90f, r.transform.eulerAngles.z, 3);
		Engine.Run(1.25f, 0.25f);
		// 22.5 is a quarter of 90: one more quarter-second of the +90 change after the -90 change
		// has returned the angle to 0.
		Assert.Equal(22.5f, r.transform.eulerAngles.z, 3);
	}

	[Fact]
	public void Value2DPivotRotationSwingsRoundWherePivotWasAtStart() {
		var pivot = new GameObject("Pivot").transform;
		pivot.position = new Vector3(1, 0, 0);
		var go = Inactive("Arm");
		go.transform.position = new Vector3(3, 0, 0);
		var p = go.AddComponent<Value2DPivotRotation>();
		p.PivotTransform = pivot;
		p.Phases = new List<ChangePhase> { new ChangePhase { RepeatCount = 1 } };
		p.AngleChanges = new List<FloatChangeData> { new FloatChangeData { Type = Kind.CurveValue, CurveValue = AnimationCurve.Linear(0, 0, 1, 1), CurveValueAmplitude = 90, Duration = 2, Affection = Affect.Additive } };
		p.RadiusChanges = new List<FloatChangeData> { new FloatChangeData { FixedValue = 4 } };
		go.SetActive(true);
		Engine.Step(0.25f);
		pivot.position = new Vector3(100, 0, 0);
		Engine.Run(0.75f, 0.25f);
		// The swing stays centred on the pivot's starting point (1, 0) even though the pivot moved
		// to (100, 0). The arm sits at radius 4 and 22.5 degrees, which is a quarter of the
		// curve's 90 over its 2 s.
		Near(new Vector3(1, 0) + Dir(22.5f, 4), go.transform.position);
	}

	[Fact]
	public void ValueScalingRepeatsItsChangeWithAPauseBetween() {
		var s = Wake<ValueScaling>(m => {
			m.Phases = new List<ChangePhase> { new ChangePhase { RepeatCount = 2, InnerDelay = 0.5f } };
			m.Changes = new List<FloatChangeData> { new FloatChangeData { Type = Kind.CurveValue, CurveValue = AnimationCurve.Linear(0, 0, 1, 1), CurveValueAmplitude = 1, Duration = 2, Affection = Affect.Additive } };
		});
		Engine.Run(1.25f, 0.25f);
		// 1.375 is the base scale 1 plus 0.375 of the amplitude, that is 0.75 s of progress
		// through the 2 s linear curve.
		Assert.Equal(Vector3.one * 1.375f, s.transform.localScale);
		// The change ends on its full value, held through the pause.
		Engine.Run(1.5f, 0.25f);
		Assert.Equal(Vector3.one * 2f, s.transform.localScale);
		Engine.Step(0.25f);
		// After the pause, the second repeat starts again from the base scale of 1.
		Assert.Equal(Vector3.one, s.transform.localScale);
	}

	[Fact]
	public void FloatChangeRangeReachesItsEndAtItsDurationAndAZeroDurationBecomesOne() {
		var range = new FloatChangeData { Type = Kind.RangeChange, EndValue = 4, Duration = 0 };
		// Duration 0 becomes 1 on the first read, so GetValue(1, 0) already gives EndValue 4.
		// Doubling Duration to 2 halves the result to 2.
		Assert.Equal(4f, range.GetValue(1, 0), 3);
		Assert.Equal(1f, range.Duration);
		range.Duration = 2;
		Assert.Equal(2f, range.GetValue(1, 0), 3);
	}
}
