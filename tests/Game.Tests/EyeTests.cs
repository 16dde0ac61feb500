/*
 * Checks the eye as an actor in a level: its tentacles and pupil track the player, and the
 * player's death sends it to the not-shooting state and a laugh. A respawn puts the same shooting
 * state back, and a missing pupil is logged on waking.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EyeTests : LevelTest {
	[Fact]
	public void EyeFollowsThePlayerAndLaughsAtItsDeath() {
		Play(0);
		var eye = Eye.Instance;
		Engine.Run(0.5f);
		// The player sits below the eye: the tentacles point down and the pupil tilts down by its full 15°.
		Assert.Equal(-90f, Angle(eye.TentacleParent), 1);
		// eulerAngles.x reads 0 to 360, so DeltaAngle turns it into the signed -15.
		Assert.Equal(-15f, Mathf.DeltaAngle(0f, eye.Pupil.parent.eulerAngles.x), 1);
		Assert.IsType<EyeShootingRotatingRadialActorState>(eye.CurrentState);

		PlayerActor.Instance.InvulnerabilityTimer = 0f;
		// The timer is cleared so the hit lands. Three points of damage take all of the player's
		// health, and the eye switches state within the same call.
		PlayerActor.Instance.Hit(3);
		Assert.IsType<EyeNotShootingActorState>(eye.CurrentState);
		Engine.Run(1.1f);
		Assert.True(eye.PupilAnimatorSM.GetBool("ShouldPlayPupilAnimation"));
		Assert.Equal(AudioManager.Instance.EyeLaughEffect, AudioManager.Instance.AudioSourceEffects.OneShots.Last().clip);
		// After the laugh the pupil is level again and back at the eye's centre; the Vector2 cast
		// drops z from the position check.
		Assert.InRange(Quaternion.Angle(Quaternion.identity, eye.Pupil.parent.rotation), 0f, 1f);
		Near(Vector3.zero, (Vector2)eye.Pupil.position, 0.1f);
	}

	[Fact]
	public void EyeWithoutGameLogicShootsOnItsOwnAndAgainAfterARespawn() {
		var player = Level();
		var shooting = Shooting(s => s.ShootingPhases.Add(new ShootingPhase { Repetitions = 100, BulletPrefab = Bullet<BulletStraight>(), CompositeData = new BulletRadialOffsetCompositeData() }));
		var eye = Eye.Instance;
		Engine.Run(1.2f);
		Assert.Equal(2, ParticleParent.Instance.transform.childCount);

		player.Die();
		Engine.Run(2f);
		Assert.IsType<EyeNotShootingActorState>(eye.CurrentState);
		// There are two bullets after 1.2 s, and none are added during 2 s of death.
		Assert.Equal(2, ParticleParent.Instance.transform.childCount);
		Assert.InRange(Quaternion.Angle(Quaternion.identity, eye.Pupil.parent.rotation), 0f, 1f);

		player.Respawn();
		// The respawn restores the same shooting state at once, with the pupil animator reset to
		// its initial state and disabled.
		Assert.Same(shooting, eye.CurrentState);
		Assert.Equal("State_Initial", eye.PupilAnimatorSM.CurrentState);
		Assert.False(eye.PupilAnimatorSM.enabled);
		Near(Vector3.zero, (Vector2)eye.Pupil.position);
		Engine.Run(1.2f);
		Assert.Equal(4, ParticleParent.Instance.transform.childCount);
		Assert.Equal(-15f, Mathf.DeltaAngle(0f, eye.Pupil.parent.eulerAngles.x), 1);
	}

	[Fact]
	public void EyeAwayFromTheOriginTiltsItsPupilRoundItselfAndKeepsItsDepthAfterALaugh() {
		var player = Level(0f);
		var eye = GameScenes.Eye();
		eye.transform.position = new Vector3(5f, 0f);
		eye.gameObject.SetActive(true);
		Engine.Run(0.5f);
		// The distance of 0.75 is measured from the eye's own centre, not from the origin, which
		// shows the pupil pivots round the eye.
		Assert.Equal(0.75f, Vector3.Distance(eye.transform.position, eye.Pupil.position), 3);
		player.Die();
		Engine.Run(1.1f);
		player.Respawn();
		// After the laugh and respawn the pupil keeps the eye's x and y and its depth of -0.75.
		Near(new Vector3(5f, 0f, -0.75f), eye.Pupil.position);
	}

	[Fact]
	public void EyeWithoutAPupilLogsIt() {
		var eye = GameScenes.Eye();
		// The pupil is cleared before SetActive(true), so the check made on waking sees it
		// missing.
		eye.Pupil = null;
		eye.gameObject.SetActive(true);
		Logged(LogType.Error, "Pupil not assigned to eye!");
	}
}
