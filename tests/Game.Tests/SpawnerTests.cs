/*
 * Exercises the bullet and object spawners inside a test level. Each test wakes a spawner
 * configured in code, runs the engine for set times, and counts the bullets or named objects in
 * the scene. The checks cover phase timing, where and how large bullets appear, their parenting
 * under the particle parent, pool timeouts, and how spawners stop when the player dies and resume
 * on respawn.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SpawnerTests : LevelTest {
	/// <summary>
	/// Counts live objects by exact name through their Transforms, since every GameObject has one.
	/// </summary>
	static int Count(string name) { return Object.FindObjectsOfType<Transform>().Count(t => t.name == name); }

	[Fact]
	public void AdvancedSpawnerFiresItsPhasesFromItselfUntilThePlayerDies() {
		var player = Level();
		var bullet = Bullet<BulletStraight>(life: 0.3f);
		// Two phases of one and two bullets per direction, each with a 0.4 s initial spawn delay
		// and a 0.5 s end delay. The bullets live 0.3 s, so the pair from one phase is gone before
		// the next phase's single bullet appears.
		var spawner = Wake<PrefabSpawnerAdvanced>(s => {
			s.transform.position = new Vector3(-10f, 0f);
			s.InitialFireDelay = 0.5f;
			s.IsRepeatingPhases = s.IsReactingOnPlayer = true;
			s.StartFromShootingPhaseIndex = 3;
			foreach (int count in new[] { 1, 2 })
				s.ShootingPhases.Add(new ShootingPhase { EndDelay = 0.5f, BulletPrefab = bullet, BulletSizeScale = 1.5f, CompositeData = new BulletRadialOffsetCompositeData { BulletsPerDirectionCount = count, InitialSpawnDelay = 0.4f } });
		});
		// The spawn delay is counted in frames of 0.02 s: 20 frames.
		Assert.Equal(0.5f + 20f / 60f, Until(() => Bullets().Length > 0), 0.04f);
		// A start index past the end wraps: phase 1, of two bullets, comes first.
		Assert.Equal(2, Bullets().Length);
		Assert.All(Bullets(), b => Near(new Vector3(-10f, 0f), b.transform.position, 0.5f));
		// From the pair to the following phase's single bullet takes about 0.5 s. Repeating then
		// brings phase 1 back, which leaves the index at 1.
		Assert.Equal(0.5f, Until(() => Bullets().Length == 1), 0.05f);
		Until(() => Bullets().Length == 2);
		Assert.All(Bullets(), b => Assert.Equal(1.5f, b.transform.localScale.x));
		Assert.Same(ParticleParent.Instance.transform, Bullets()[0].transform.parent);
		Assert.Equal(1, spawner.CurrentShootingPhaseIndex);

		// Once the player is dead the spawner fires no more, and the bullets already out expire
		// within their 0.3 s life, so a second later none remain.
		player.Die();
		Engine.Run(1f);
		Assert.Empty(Bullets());
	}

	[Fact]
	public void AdvancedSpawnerFiringWithADeadPlayerLogsIt() {
		// The player is dead before the spawner wakes, so its fire within the 1.1 s logs an error
		// and spawns nothing.
		Level().Die();
		Wake<PrefabSpawnerAdvanced>(s => s.ShootingPhases.Add(new ShootingPhase { BulletPrefab = Bullet<BulletStraight>(), CompositeData = new BulletRadialOffsetCompositeData() }));
		Engine.Run(1.1f);
		Logged(LogType.Error, "Fire while no player!");
		Assert.Empty(Bullets());
	}

	[Fact]
	public void RicochetFiresItsPhaseOfPooledBulletsUnderParticleParent() {
		Level(90f);
		Wake<BulletDestroySpawn>(s => {
			s.transform.position = new Vector3(5f, 5f);
			s.transform.rotation = Quaternion.Euler(0, 0, 30);
			// One phase of 2 repetitions of 2 volleys, 0.2 s apart. Each volley is a fan of
			// bullets 90 degrees apart, turned by an extra 10 degrees and spaced 2 units sideways.
			s.ShootingPhase = new ShootingPhase { Repetitions = 2, Volleys = 2, ShootDelay = 0.2f, EndDelay = 0.1f, BulletPrefab = Bullet<BulletStraight>(life: 1f), CompositeData = new BulletRadialOffsetCompositeData { AngleBetweenBullets = 90f, ExtraAngleOffset = 10f, RightOffsetBetweenBullets = 2f } };
		});
		// After 0.05 s only the first volley, two bullets, exists.
		Engine.Run(0.05f);
		Assert.Equal(2, Bullets().Length);
		var first = Bullets().OrderBy(b => Angle(b.transform)).First();
		// The fans turn by their extra offset and with the ricochet, once; the bullets stand apart across their direction.
		Assert.Equal(-5f, Angle(first.transform), 2);
		Near(Quaternion.Euler(0, 0, -5) * Vector3.right, first.InitialRight);
		// The first bullet starts one unit, half the 2-unit spacing, from (5, 5), along the
		// perpendicular at -5 + 90 = 85 degrees.
		Near(new Vector3(5f, 5f) - Quaternion.Euler(0, 0, 85) * Vector3.right, first.InitialPosition);
		Assert.Same(ParticleParent.Instance.transform, first.transform.parent);
		Engine.Run(0.7f);
		// By 0.75 s all 2 repetitions x 2 volleys x 2 bullets = 8 are out, each living 1 s.
		Assert.Equal(8, Bullets().Length);
		// The pool times them out.
		Engine.Run(1.1f);
		Assert.Empty(Bullets());
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void SpawnersSpawnOnTheirBeatStopWhenThePlayerDiesAndStartAgainOnRespawn(bool walls) {
		// Runs once for the plain prefab spawner and once for the circular wall spawner. Both
		// first spawn after 0.25 s, and the second object arrives within the following second.
		var player = Level();
		var prefab = Engine.CreatePrefab("Thing").transform;
		var spawner = new GameObject("Spawner");
		spawner.transform.rotation = Quaternion.Euler(0, 0, 10);
		if (walls) {
			var w = spawner.AddComponent<CircularWallSpawner>();
			w.WallPrefab = prefab;
			w.InitialDelay = 0.25f;
			w.IsRotationCustom = true;
			w.InitialRotation = 30f;
			w.RandomRotationOffset = new Vector2(60f, 60f);
		} else {
			var p = spawner.AddComponent<PrefabSpawner>();
			p.Prefab = prefab;
			p.InitialDelay = 0.25f;
			p.IsReactingToPlayer = true;
		}
		Engine.Run(0.3f);
		Assert.Equal(1, Count("Thing"));
		Engine.Run(1f);
		Assert.Equal(2, Count("Thing"));
		var angles = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Thing").Select(t => Angle(t)).OrderBy(a => Mathf.Abs(a - 30f)).ToArray();
		// Angles are sorted by distance from 30, so angles[0] is the wall at the custom initial
		// rotation. The next wall turns by the random offset, fixed at 60 because its minimum
		// equals its maximum. Plain prefabs keep the spawner's own 10 degrees.
		if (walls) Assert.Equal(new[] { 30f, 60f }, new[] { angles[0], Mathf.Abs(Mathf.DeltaAngle(angles[0], angles[1])) });
		else Assert.All(angles, a => Assert.Equal(10f, a, 0.01f));

		// While the player is dead neither spawner adds anything in 2 s. Respawning brings the
		// beat back, and one more object appears within a second.
		player.Die();
		Engine.Run(2f);
		Assert.Equal(2, Count("Thing"));
		player.Respawn();
		Engine.Run(1f);
		Assert.Equal(3, Count("Thing"));
	}

	[Fact]
	public void LickedDropBurstsIntoBulletsAwayFromTheLick() {
		// A kinematic tongue at x = 7 moving 20 units/s in +x hits the drop at x = 10. The drop
		// bursts into exactly 3 bullets of speed 5, pushed in +x away from the tongue. They start
		// at (11, 0), one collider radius past the drop's centre, and the drop itself stays where
		// it was.
		Level(90f);
		var drop = Wake<EyeLickDropSpawner>(d => {
			d.transform.position = new Vector3(10f, 0f);
			d.gameObject.AddComponent<Rigidbody2D>();
			d.gameObject.AddComponent<CircleCollider2D>().radius = 1f;
			d.PrefabToSpawn = Bullet<BulletStraight>(0f);
			d.MinPrefabs = d.MaxPrefabs = 3;
			d.MinVelocity = d.MaxVelocity = 5f;
		});
		var tongue = new GameObject("Tongue").AddComponent<Rigidbody2D>();
		tongue.isKinematic = true;
		tongue.gameObject.AddComponent<CircleCollider2D>();
		tongue.position = new Vector2(7f, 0f);
		tongue.velocity = new Vector2(20f, 0f);
		Until(() => Bullets().Length > 0, 1f);
		Assert.Equal(3, Bullets().Length);
		Assert.All(Bullets(), b => {
			Near(new Vector3(11f, 0f), b.transform.position);
			Near(new Vector3(5f, 0f), b._myRigidbody2D.velocity);
		});
		Near(new Vector3(10f, 0f), drop.transform.position);
	}
}
