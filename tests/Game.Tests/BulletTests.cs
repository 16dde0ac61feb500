/*
 * Exercises bullet behaviours in a level through the pool: hits on the player with sparks and
 * reuse, walls on the bullet-only layer, sine and rotating paths, spinning, scaling and colouring
 * that must restart on every spawn, turning toward the player on spawn, and bodies stopped on
 * despawn. Each case runs Engine time for fixed spans and compares positions and angles within
 * tolerances.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BulletTests : LevelTest {
	/// <summary>
	/// A bare named prefab, so a spark made at a hit can be found by name.
	/// </summary>
	static Transform Spark() { return Engine.CreatePrefab("Spark").transform; }

	[Fact]
	public void BulletHitsThePlayerSparksTowardItAndGoesBackToThePoolTheNextFrame() {
		// Angle 0 places the player at (20, 0), where the spark is expected below.
		var player = Level(0f);
		var prefab = Bullet<BulletStraight>(10f, life: 1f);
		prefab.GetComponent<BulletActor>().EndPrefab = Spark();
		// Moving at 10 along +x from 14, it touches the player short of its centre, which the 18
		// to 19.2 range on x allows.
		var bullet = Spawn(prefab, new Vector3(14f, 0f)).GetComponent<BulletActor>();
		int died = 0;
		bullet.OnDied.AddListener(() => died++);
		Until(() => player.Health < 3, 1f);
		Assert.Equal(new[] { 2, 1 }, new[] { player.Health, died });
		Assert.InRange(bullet.transform.position.x, 18f, 19.2f);
		var spark = GameObject.Find("Spark").transform;
		Near(new Vector3(20f, 0f), spark.position);
		// Angle 0 means the spark faces +x, from the bullet toward the player.
		Assert.Equal(0f, Angle(spark), 1f);
		Assert.True(bullet.gameObject.activeSelf);
		// The bullet stays active on the frame of the hit and leaves one step later.
		Engine.Step();
		Assert.False(bullet.gameObject.activeSelf);

		// Spawned again it is whole and back in its first state, and goes quietly after its time.
		Assert.Same(bullet, Spawn(prefab, Vector3.zero, 180f).GetComponent<BulletActor>());
		Assert.Equal(1, bullet.Health);
		Assert.Same(bullet.States[0], bullet.CurrentState);
		// With a life of 1 s it is still active at 0.9 s and gone by 1.1 s, with neither damage
		// nor OnDied, so running out of time is not a death.
		Engine.Run(0.9f);
		Assert.True(bullet.gameObject.activeSelf);
		Engine.Run(0.2f);
		Assert.False(bullet.gameObject.activeSelf);
		Assert.Equal(new[] { 2, 2 }, new[] { player.Health, died });
	}

	[Fact]
	public void BulletOnlyColliderDestroysABulletWithoutSparks() {
		var player = Level(90f);
		// A trigger box on the BulletOnlyCollider layer at x 5 lies in the path of a bullet fired
		// along +x, while the player at 90 degrees is out of it.
		var wall = new GameObject("Wall") { layer = LayerMask.NameToLayer("BulletOnlyCollider") };
		wall.transform.position = new Vector3(5f, 0f);
		wall.AddComponent<BoxCollider2D>().isTrigger = true;
		var prefab = Bullet<BulletStraight>();
		prefab.GetComponent<BulletActor>().EndPrefab = Spark();
		var bullet = Spawn(prefab, Vector3.zero);
		Engine.Run(0.6f);
		Assert.False(bullet.gameObject.activeSelf);
		// No spark: stopping at such a wall does not spawn the end prefab.
		Assert.Null(GameObject.Find("Spark"));
		Assert.Equal(3, player.Health);
	}

	[Fact]
	public void SineBulletWeavesAlongItsUpAsItTravels() {
		Level();
		var prefab = Bullet<BulletSine>(4f);
		var sine = prefab.GetComponentInChildren<BulletSine>();
		sine.Amplitude = 2f;
		sine.Period = Mathf.PI;
		// Facing 90 degrees its right is +y and its up is -x; at speed 4 it is 2 along after 0.5 s
		// and 4 along after 1 s, with the weave a full amplitude of 2 out at 0.5 s and back on the
		// line at 1 s.
		var bullet = Spawn(prefab, new Vector3(1f, 1f), 90f);
		Engine.Run(0.5f);
		Near(new Vector3(-1f, 3f), bullet.position, 0.15f);
		Engine.Run(0.5f);
		Near(new Vector3(1f, 5f), bullet.position, 0.15f);
	}

	[Theory]
	[InlineData(false, true, 90f, 0f, 90f)]
	[InlineData(true, true, 90f, 0f, 85f)] // follows the player's angle linearly and settles within 5°
	[InlineData(true, false, 90f, 0f, 70f)] // eases toward it
	[InlineData(true, false, -170f, 170f, -174.5f)] // the short way, across the half turn
	public void RotatingBulletTurnsItsRayOrFollowsThePlayerAroundTheEye(bool tracking, bool linear, float player, float from, float angle) {
		Level(player);
		Shooting(s => s.ShootingPhases.Add(new ShootingPhase { IsShooting = false }));
		var prefab = Bullet<BulletRotating>(4f);
		var rotating = prefab.GetComponentInChildren<BulletRotating>();
		rotating.RadialVelocity = 90f;
		rotating.IsTrackingPlayer = tracking;
		rotating.IsTrackingLinear = linear;
		rotating.TrackingAngleTimeScale = 1.5f;
		var bullet = Spawn(prefab, Vector3.zero, from);
		Engine.Run(1f);
		// The polar angle of the position about the eye is compared within 3 degrees; without
		// tracking, 90 degrees a second from 0 gives 90 after one second.
		Assert.Equal(angle, Mathf.Atan2(bullet.position.y, bullet.position.x) * Mathf.Rad2Deg, 3f);
		Assert.Equal(4f, bullet.position.magnitude, 0.15f);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void RotateModifierSpinsTheBulletByItsBodyOrItsTransform(bool withBody) {
		// Built without the bullet helper; with withBody the spin can go through the Rigidbody2D,
		// otherwise through the transform, and at 90 degrees a second both reach 90 after one
		// second.
		var prefab = Engine.CreatePrefab("Spinner");
		if (withBody) prefab.AddComponent<Rigidbody2D>();
		prefab.AddComponent<BulletActor>();
		prefab.AddComponent<BulletRotateModifier>().RotationSpeed = 90f;
		var spinner = Spawn(prefab.transform, Vector3.zero);
		Engine.Run(1f);
		Assert.Equal(90f, Angle(spinner), 2f);
	}

	[Theory]
	[InlineData(ScalingType.FixedValue, 2f, 2f)]
	[InlineData(ScalingType.FixedIncreaseRate, 1.5f, 2f)]
	[InlineData(ScalingType.CurveValue, 2f, 3f)]
	[InlineData(ScalingType.CurveIncreaseRate, 2f, 3f)]
	public void BulletScalingAppliesItsPhaseAfreshOnEverySpawn(ScalingType type, float atOneSecond, float atEnd) {
		var prefab = Engine.CreatePrefab("Scaled");
		// From scale 1: FixedValue holds 2; FixedIncreaseRate adds 0.5 a second, 1.5 at one second
		// and 2 at the two-second duration; CurveValue runs 1 to 3 over the duration, 2 half way.
		prefab.AddComponent<BulletScaling>().ScalingPhase = new ScalingPhase {
			Type = type, FixedValue = 2f, FixedIncreaseRate = 0.5f, Duration = 2f, CurveValueAmplitude = 1f,
			CurveValue = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 3f)), CurveIncreaseRate = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f))
		};
		// Two lives through the pool: the second fails if progress or scale from the first carried
		// over.
		for (int life = 0; life < 2; life++) {
			var scaled = Spawn(prefab.transform, Vector3.zero);
			Engine.Run(1f);
			Assert.Equal(atOneSecond, scaled.localScale.x, 0.05f);
			Engine.Run(1.1f);
			Assert.Equal(atEnd, scaled.localScale.y, 0.05f);
			AdvancePool.Instance.Despawn(scaled);
		}
	}

	[Theory]
	[InlineData(ColoringType.Fixed, 1f)]
	[InlineData(ColoringType.Gradient, 0.5f)]
	public void BulletColoringPaintsItsSpriteFixedOrAlongItsGradientOnEverySpawn(ColoringType type, float half) {
		var prefab = Engine.CreatePrefab("Colored");
		var c = prefab.AddComponent<BulletColoring>();
		c.Type = type;
		c.FixedColor = Color.white;
		c.Gradient = Gradients.BlackToWhite();
		c.SpriteRenderer = prefab.AddComponent<SpriteRenderer>();
		for (int life = 0; life < 2; life++) {
			var coloring = Spawn(prefab.transform, Vector3.zero).GetComponent<BulletColoring>();
			// Painted red before time runs, so the checks show the coloring overwrites it: at 0.5
			// s green is 1 with fixed white and 0.5 with the gradient, and by 1.5 s red is 1
			// either way.
			coloring.SpriteRenderer.color = Color.red;
			Engine.Run(0.5f);
			Assert.Equal(half, coloring.SpriteRenderer.color.g, 0.05f);
			Engine.Run(1f);
			Assert.Equal(1f, coloring.SpriteRenderer.color.r, 0.05f);
			AdvancePool.Instance.Despawn(coloring.transform);
		}
	}

	[Fact]
	public void BulletTurnsToThePlayerAsItAppears() {
		Level(90f);
		var prefab = Bullet<BulletStraight>();
		prefab.gameObject.AddComponent<BulletOnSpawnRotateToPlayer>();
		// The player at 90 degrees sits at (0, 20); from (10, 0) the direction is (-10, 20), so
		// the bullet turns to Atan2(20, -10), about 116.6 degrees.
		Assert.Equal(Mathf.Atan2(20f, -10f) * Mathf.Rad2Deg, Angle(Spawn(prefab, new Vector3(10f, 0f))), 0.1f);

		// Without a BulletActor on the object the component only logs a warning.
		var loose = Engine.CreatePrefab("Loose");
		loose.AddComponent<BulletOnSpawnRotateToPlayer>();
		Spawn(loose.transform, Vector3.zero);
		Logged(LogType.Warning, "Missing Component BulletActor");
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void SpawnControlsStopAReusedBodyUnlessItIsKinematic(bool kinematic) {
		var prefab = Engine.CreatePrefab("Body");
		var body2D = prefab.AddComponent<Rigidbody2D>();
		var body = prefab.AddComponent<Rigidbody>();
		// Both body kinds share the flag, so each case covers both spawn controls at once.
		body2D.isKinematic = body.isKinematic = kinematic;
		prefab.AddComponent<Rigidbody2DSpawnControl>();
		prefab.AddComponent<RigidbodySpawnControl>();
		var spawned = Spawn(prefab.transform, Vector3.zero);
		spawned.GetComponent<Rigidbody2D>().velocity = Vector2.one;
		spawned.GetComponent<Rigidbody2D>().angularVelocity = 10f;
		spawned.GetComponent<Rigidbody>().velocity = spawned.GetComponent<Rigidbody>().angularVelocity = Vector3.one;
		// Non-kinematic bodies come back from despawn stopped; kinematic ones keep the motion set
		// above.
		AdvancePool.Instance.Despawn(spawned);
		Assert.Equal(kinematic ? Vector2.one : Vector2.zero, spawned.GetComponent<Rigidbody2D>().velocity);
		Assert.Equal(kinematic ? 10f : 0f, spawned.GetComponent<Rigidbody2D>().angularVelocity);
		Assert.Equal(kinematic ? Vector3.one : Vector3.zero, spawned.GetComponent<Rigidbody>().angularVelocity);
	}
}
