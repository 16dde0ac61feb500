/*
 * Plays level 0 or builds prefabs by hand to check the pickups. Spawners drop them on the player's
 * circle away from the player unless spawning is overridden, and they go when the level ends. A
 * bullet-removal pickup sends out a growing wave that deactivates the bullets it reaches. A shield
 * pickup gives a charge or disappears if it is left. Spawners finds every PickupSpawner in the
 * scene, and Pickups collects their active children.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PickupTests : LevelTest {
	static PickupSpawner[] Spawners() { return Object.FindObjectsOfType<PickupSpawner>(); }

	static Transform[] Pickups() { return Spawners().SelectMany(s => s.transform.Cast<Transform>()).Where(t => t.gameObject.activeSelf).ToArray(); }

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void PickupsDropAroundTheEyeAtThePlayersRadiusAndGoWhenPlayEnds(bool overridden) {
		// The setup runs at the menu, before the run starts, so the override is already in place
		// when the level begins.
		Play(0, () => { foreach (var s in Spawners()) s.OverrideSpawning = overridden; });
		var player = PlayerActor.Instance;
		// Invulnerability keeps the player alive through the waits, so the level keeps running.
		player.IsInvulnerable = true;
		Engine.Run(4.1f);
		if (overridden) {
			Assert.Empty(Pickups());
			return;
		}
		// The first of each spawner, 2 to 4 s in, 30° to 180° from the player.
		Assert.Equal(2, Pickups().Length);
		Assert.All(Pickups(), p => {
			// Each pickup sits 20 from the origin, the radius the player circles at.
			Assert.Equal(20f, p.position.magnitude, 0.01f);
			Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(Mathf.Atan2(p.position.y, p.position.x) * Mathf.Rad2Deg, player.AngleToEye)), 30f, 180f);
		});
		Engine.Run(5.3f);
		Assert.NotEmpty(Pickups());
		// Until waits up to its default 10 s for the level-end state.
		Until(() => GameLogic.Instance.CurrentState is LevelEndGameState);
		Assert.Empty(Pickups());
	}

	[Fact]
	public void BulletRemovalPickupSendsAWaveThatClearsTheBulletsAroundThePlayer() {
		var player = Level(0f);
		int picked = 0;
		player.OnBulletPickup.AddListener(() => picked++);
		var wave = Engine.CreatePrefab("Wave");
		wave.layer = LayerMask.NameToLayer("BulletOnlyCollider");
		Physics2D.IgnoreLayerCollision(wave.layer, 0);
		wave.AddComponent<SpriteRenderer>();
		wave.AddComponent<CircleCollider2D>().isTrigger = true;
		var control = wave.AddComponent<BulletRemovalControl>();
		control.TweenScale = GameScenes.Tween<GoTweenSimpleScale>(wave);
		// The wave grows to scale 20 in 0.5 s, so the 0.6 s run lets it finish and return to the
		// pool.
		control.TweenScale.ScaleData = new GoTweenExtendedDataScale { To = Vector3.one * 20f, Duration = 0.5f };
		control.TweenColor = GameScenes.Tween<GoTweenSimpleColor>(wave);
		control.BulletHitPrefab = Engine.CreatePrefab("Hit").transform;
		var prefab = Engine.CreatePrefab("Pickup");
		prefab.AddComponent<CircleCollider2D>().isTrigger = true;
		var pickup = prefab.AddComponent<BulletRemovalPickup>();
		pickup.PrefabEffectOnPickup = wave;
		pickup.TweenScale = GameScenes.Tween<GoTweenSimpleScale>(prefab);
		pickup.TweenScale.ScaleData.Duration = 0.2f;
		var bullet = Bullet<BulletStraight>(0f);
		bullet.gameObject.layer = LayerMask.NameToLayer("Bullet");
		// With the player spawned at angle 0 on radius 20, the near bullets are 4 and 6 from it,
		// and the far one is 40 away on the other side.
		var near = new[] { Spawn(bullet, new Vector3(24f, 0f)), Spawn(bullet, new Vector3(20f, 6f)) };
		var far = Spawn(bullet, new Vector3(-20f, 0f));

		var taken = Spawn(prefab.transform, player.transform.position);
		var left = Spawn(prefab.transform, far.position);
		Engine.Run(0.6f);
		Assert.Equal(1, picked);
		Assert.All(near, b => Assert.False(b.gameObject.activeSelf));
		// Each cleared bullet leaves one Hit object, two in all.
		Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Hit"));
		Assert.False(taken.gameObject.activeSelf);
		// The wave has gone back to the pool, its scale reset for its next spawn.
		var back = AdvancePool.Instance.transform.Find("Wave");
		Assert.False(back.gameObject.activeSelf);
		Assert.Equal(Vector3.one, back.localScale);
		// A collider that is not the player's leaves the pickup where it is.
		Logged(LogType.Error, "Collided with Bullet");
		Assert.True(far.gameObject.activeSelf && left.gameObject.activeSelf);
		Assert.Equal(3, player.Health);
	}

	[Fact]
	public void ShieldPickupGivesAChargeOrExpiresWhenLeft() {
		Play(0);
		var player = PlayerActor.Instance;
		var playing = GameLogic.Instance.GetGameState<PlayingGameState>();
		// Single requires exactly one spawner whose pickup prefab carries a ShieldPickup.
		var prefab = Spawners().Select(s => s.PickupPrefab).Single(p => p.GetComponent<ShieldPickup>() != null).transform;
		Spawn(prefab, player.transform.position);
		Engine.Step();
		Assert.Equal(1, player.ShieldCharges);
		Assert.Equal("1", playing.ShieldCounterText.text);
		Assert.True(playing.ShieldParent.activeSelf);
		// The pickup's sound is the last one-shot played on the effects source.
		Assert.Equal(AudioManager.Instance.ShieldPickupEffect, AudioManager.Instance.AudioSourceEffects.OneShots.Last().clip);

		player.IsInvulnerable = true;
		var left = Spawn(prefab, new Vector3(0f, 20f));
		Engine.Run(5.5f);
		// The second pickup, never touched by the player, is deactivated within 5.5 s and adds no
		// charge.
		Assert.False(left.gameObject.activeSelf);
		Assert.Equal(1, player.ShieldCharges);
	}
}
