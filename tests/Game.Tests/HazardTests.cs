/*
 * Checks the hazards that hurt the player: trigger boxes made by Zone are moved onto or off the
 * player, or prefabs are spawned at it. The player's health after a run of the engine tells which
 * touches counted. Health starts at 3. With the player at angle 0, a zone at (20, 0) covers it,
 * and moving a zone to Away makes the player leave it. Timeouts, despawning, angle sectors,
 * overlapping safe and danger zones, a timed triangle and a particle collider are each checked
 * with traced timings.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HazardTests : LevelTest {
	// A trigger box with a component of type T on it, at a position and z angle.
	static T Zone<T>(Vector3 position, float angle = 0f, float size = 4f) where T : Component {
		// size is the full side length, so the default makes a 4 × 4 box round the position.
		var go = new GameObject(typeof(T).Name);
		go.transform.position = position;
		go.transform.rotation = Quaternion.Euler(0, 0, angle);
		var box = go.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.size = Vector2.one * size;
		return go.AddComponent<T>();
	}

	/// <summary>
	/// A zone moved here is far enough away that it no longer touches the player, which counts as
	/// the player leaving it.
	/// </summary>
	static readonly Vector3 Away = new Vector3(100f, 100f);

	[Fact]
	public void DamageTriggerHitsOncePerTimeoutAndMayDespawnOnTouch() {
		var player = Level(0f);
		var zone = Zone<PlayerTriggerDamage>(Away);
		zone.Damage = 1;
		zone.TriggerEnterTimeout = 1f;
		// The player is touched at 0 s (a hit), at 0.5 s (within the timeout) and at 1.2 s (a hit).
		foreach (var gap in new[] { 0.4f, 0.6f, 0f }) {
			zone.transform.position = new Vector3(20f, 0f);
			Engine.Run(0.1f);
			zone.transform.position = Away;
			Engine.Run(gap);
		}
		// The touches at 0 s and 1.2 s are more than the 1 s timeout apart and both hit; the one
		// at 0.5 s does not. Two hits take health from 3 to 1.
		Assert.Equal(1, player.Health);

		var prefab = Engine.CreatePrefab("Mine");
		prefab.AddComponent<CircleCollider2D>().isTrigger = true;
		// Despawning on trigger deactivates the spawned mine on its first touch.
		prefab.AddComponent<PlayerTriggerDamage>().IsDespawningOnTrigger = true;
		var mine = Spawn(prefab.transform, new Vector3(20f, 0f));
		Engine.Run(0.1f);
		Assert.False(mine.gameObject.activeSelf);
		// The player was down to 1 health, so this touch kills it.
		Assert.True(player.IsDead);
	}

	/// <summary>
	/// The zone sits on the player, and its sector is its z angle ±30°. A dangerous sector hurts a
	/// player inside it, a safe one a player outside it. So 10 is inside 0 ± 30 and hits, 50 is
	/// outside and hits only when the sector is safe, and -170 reads as 190, inside 150..210.
	/// </summary>
	[Theory]
	[InlineData(true, 0f, 10f, true)]
	[InlineData(true, 0f, 50f, false)]
	[InlineData(false, 0f, 50f, true)]
	[InlineData(true, 180f, -170f, true)] // the sector 150..210 wraps round ±180
	[InlineData(false, 180f, 175f, false)]
	public void AngleDamageHitsInsideADangerousSectorOrOutsideASafeOne(bool dangerous, float zoneAngle, float playerAngle, bool hit) {
		var player = Level(playerAngle);
		var zone = Zone<PlayerTriggerDamageAngle>(player.transform.position, zoneAngle);
		zone.AngleRangeIsDangerous = dangerous;
		zone.AngleRange = new Vector2(-30f, 30f);
		zone.Damage = 1;
		Engine.Run(0.1f);
		// One hit leaves 2 health; no hit leaves 3.
		Assert.Equal(hit ? 2 : 3, player.Health);
	}

	[Fact]
	public void DangerZoneSparesThePlayerWhileASafeZoneCoversIt() {
		var player = Level(0f);
		var here = new Vector3(20f, 0f);
		var safe = new[] { Zone<PlayerTriggerSafeZone>(here), Zone<PlayerTriggerSafeZone>(here) };
		// The safe zones are entered a step before the danger zone appears, so its enter damage
		// finds the player covered.
		Engine.Run(0.1f);
		var danger = Zone<PlayerTriggerDangerZone>(here);
		danger.PlayerDamageOnEnter = 1;
		Engine.Run(0.1f);
		// Each overlapping safe zone adds one to SafeZoneCount.
		Assert.Equal(2, player.SafeZoneCount);
		safe[0].transform.position = Away;
		Engine.Run(0.1f);
		// With one safe zone still covering the player, health stays at 3.
		Assert.Equal(3, player.Health);
		// The last safe zone leaves while the player is in danger.
		safe[1].transform.position = Away;
		Engine.Run(0.1f);
		// Losing the last safe zone while inside the danger zone costs one point, without a new
		// entry.
		Assert.Equal(2, player.Health);
		danger.transform.position = Away;
		Engine.Run(0.1f);
		danger.transform.position = here;
		Engine.Run(0.1f);
		// Leaving and re-entering the danger zone with no safe zone hurts again.
		Assert.Equal(1, player.Health);
	}

	[Fact]
	public void TimedTriangleLandsOnThePlayerAndHurtsOnlyLateInItsLife() {
		var player = Level(60f);
		var prefab = Engine.CreatePrefab("Triangle");
		var polygon = prefab.AddComponent<PolygonCollider2D>();
		polygon.isTrigger = true;
		polygon.points = new[] { new Vector2(-2f, -2f), new Vector2(2f, -2f), new Vector2(0f, 2f) };
		var zone = prefab.AddComponent<TriangleTimedDangerZone>();
		zone.MinMaxXYScale = Vector2.one;
		zone.PlayerDamageOnStay = 1;
		// Spawned at the origin, the triangle is placed on the player at 60°. MinMaxXYScale of 1
		// and 1 fixes its size; the check ignores the sign of the x scale.
		var triangle = Spawn(prefab.transform, Vector3.zero);
		Near(player.transform.position, triangle.position);
		Assert.Equal(1f, Mathf.Abs(triangle.localScale.x));
		Engine.Run(0.95f);
		// There is no harm by 0.95 s.
		Assert.Equal(3, player.Health);
		// Dangerous from 1 s to 1.9 s: a hit at once, then every half second.
		Engine.Run(1.5f);
		// Hits at 1 s and 1.5 s fall in the danger window, while 2 s is past 1.9 s, so health goes
		// from 3 to 1.
		Assert.Equal(1, player.Health);
	}

	[Fact]
	public void ParticlesHurtThePlayerTheyTouchOncePerTimeoutWhileItLivesInTheirQuarter() {
		// At 45° the player lies in the quarter the particle system covers.
		var player = Level(45f);
		var system = new GameObject("Spores").AddComponent<ParticleSystem>();
		system.SetParticles(new[] { new ParticleSystem.Particle { position = player.transform.position, size = 0.2f } }, 1);
		system.gameObject.AddComponent<ParticleSystemControlByPlayerSpawn>();
		system.gameObject.AddComponent<PS_SetRotationAxis>().RotationSpeed = 90f;
		var collider = system.gameObject.AddComponent<ParticleSystem2DPlayerCollider>();
		collider.DamagePerTouch = 1;
		collider.PlayerTouchPrefab = Engine.CreatePrefab("Touch").transform;
		// The first touch counts after the timeout from the start, in real time.
		Engine.Run(0.6f);
		Assert.Equal(2, player.Health);
		// A touch also spawns PlayerTouchPrefab at the player's position.
		Near(player.transform.position, GameObject.Find("Touch").transform.position);
		Engine.Run(0.3f);
		Assert.Equal(2, player.Health);
		Engine.Run(0.3f);
		// The second touch lands between 0.9 s and 1.2 s, not by 0.9 s.
		Assert.Equal(1, player.Health);
		var particles = new ParticleSystem.Particle[1];
		system.GetParticles(particles);
		Assert.Equal(Vector3.forward, particles[0].axisOfRotation);
		// The particle's axis is forward, and its rotation equals RotationSpeed 90 times the game
		// time, within 2°.
		Assert.Equal(90f * Time.time, particles[0].rotation, 2f);

		player.Die();
		// Emission stops when the player dies and starts again on respawn.
		Assert.False(system.enableEmission);
		player.Respawn();
		// The respawned player's timer is cleared, so any touch would count.
		player.InvulnerabilityTimer = 0f;
		Assert.True(system.enableEmission);
		// Turned half round, the quarter no longer holds the player.
		system.SetParticles(new[] { new ParticleSystem.Particle { position = -player.transform.position } }, 1);
		system.transform.rotation = Quaternion.Euler(0, 0, 180);
		Engine.Run(1f);
		// A full second with no hit leaves the restored 3 health.
		Assert.Equal(3, player.Health);
	}
}
