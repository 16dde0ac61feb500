/*
 * Checks the eye's shooting state end to end. Each test builds a level, sets up the state's
 * shooting and rotation phases, advances the engine by fixed spans and checks the live bullets,
 * the transforms' angles or the log. Bullets are read through Angles(), so a check names a set of
 * directions and not their spawn order. Two tests need no running: a phase clone is checked on its
 * own, and the phase start-time and rotation forecasts are read before the first frame and later
 * compared with what the run does.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EyeShootingTests : LevelTest {
	/// <summary>
	/// Rounding to whole degrees absorbs float noise. eulerAngles reads 0 to 360, so a bullet
	/// heading down-left shows as 200 rather than -160.
	/// </summary>
	static float[] Angles() { return Bullets().Select(b => Mathf.Round(b.transform.eulerAngles.z)).OrderBy(a => a).ToArray(); }

	[Fact]
	public void EyeFiresFansAimedAtThePlayerFromThePoolByItsPhases() {
		// The player stands at 30°, and the first shots are measured from that angle.
		Level(30f);
		var shooting = Shooting(s => {
			s.InitialFireDelay = 0.5f;
			s.ShootingPhases.Add(new ShootingPhase {
				Repetitions = 2, Volleys = 2, StartDelay = 0.1f, ShootDelay = 0.2f, EndDelay = 0.3f, IsShootingToPlayer = true, BulletSizeScale = 2f,
				BulletPrefab = Bullet<BulletStraight>(life: 0.45f),
				CompositeData = new BulletRadialOffsetCompositeData { DirectionCount = 2, AngleBetweenBullets = 20f, SpawnDelayBetweenBullets = 0.1f, InitialVelocity = 10f, VelocityIncrease = 2f }
			});
		});
		// Nothing is out yet at 0.55 s: the first shot is due at InitialFireDelay 0.5 plus
		// StartDelay 0.1, that is 0.6 s.
		Engine.Run(0.55f);
		Assert.Empty(Bullets());
		// At 0.6 s the first bullet of each direction, 10° short of the player's angle and opposite; the second 0.1 s later.
		Engine.Run(0.1f);
		// DirectionCount 2 puts the two directions 180° apart: 30 - 10 = 20, and 20 + 180 = 200.
		Assert.Equal(new[] { 20f, 200f }, Angles());
		// Only first bullets exist at this point, so each still flies at InitialVelocity 10.
		Assert.All(Bullets(), b => Assert.Equal(10f, b.GetComponentInChildren<BulletBase>().Velocity));
		// Spawned bullets are hung under ParticleParent, not under the eye.
		Assert.All(Bullets(), b => Assert.Same(ParticleParent.Instance.transform, b.transform.parent));
		Engine.Run(0.1f);
		// SpawnDelayBetweenBullets 0.1 brings each direction's second bullet at 0.7 s,
		// AngleBetweenBullets 20° further on: 40 and 220.
		Assert.Equal(new[] { 20f, 40f, 200f, 220f }, Angles());
		// The second repetition reuses pooled bullets: they keep the phase's size.
		Engine.Run(0.8f);
		Assert.Equal(8, Bullets().Length);
		// BulletSizeScale 2 is applied on every spawn, pooled bullets included, so local scale x
		// is 2 for all eight.
		Assert.All(Bullets(), b => Assert.Equal(2f, b.transform.localScale.x));
		// After the last phase the eye stops.
		Engine.Run(1f);
		// By 2.55 s no bullet remains, yet the eye keeps this state as current rather than leaving
		// it.
		Assert.Empty(Bullets());
		Assert.Same(shooting, Eye.Instance.CurrentState);
	}

	[Fact]
	public void EyeAndBackgroundTurnWhileTheStateRunsAndItsJobsDieWithIt() {
		Level();
		var background = new GameObject("Background").AddComponent<BackgroundManager>();
		background.TargetPanel = new GameObject("Panel").AddComponent<Image>();
		// The background turns at a constant 30°/s for 10 s over a red panel.
		background.BackgroundRotationPhases.Add(new BackgroundRotationPhase { Type = BackgroundRotationType.ConstantVelocity, ConstantVelocity = 30f, Duration = 10f, Color = Color.red });
		var shooting = Shooting(s => {
			s.InitialFireDelay = 0.2f;
			s.ShootingPhases.Add(new ShootingPhase { BulletPrefab = Bullet<BulletStraight>(), CompositeData = new BulletRadialOffsetCompositeData { SpawnDelayBetweenBullets = 0.5f } });
			// FixedChange acts as a rate here: 90 per second gives 90 × 0.5 = 45° at 0.5 s, which
			// the first assertion checks.
			s.EyeRotatePhases.Add(new FloatChangeData { Type = FloatChangeData.FloatChangeTimeType.FixedChange, FixedChange = 90f, Duration = 10f, Affection = FloatChangeData.FloatChangeAffectionType.Additive });
		});
		Engine.Run(0.5f);
		// A 4° tolerance covers frame steps; the background's 30 × 0.5 = 15° is checked to within
		// 1°.
		Assert.Equal(45f, Angle(shooting.transform), 4f);
		Assert.Equal(15f, Angle(background.transform), 1f);
		Assert.Equal(Color.red, background.TargetPanel.color);
		// Only the first bullet is out at 0.5 s: it came after the 0.2 s InitialFireDelay, and the
		// next one is spaced 0.5 s after it.
		Assert.Single(Bullets());

		// Switching state mid-run must stop both the rotation and the spawning. A second later the
		// angles and the bullet count are unchanged.
		Eye.Instance.ChangeState<EyeNotShootingActorState>();
		Engine.Run(1f);
		Assert.Equal(45f, Angle(shooting.transform), 4f);
		Assert.Equal(15f, Angle(background.transform), 1f);
		Assert.Single(Bullets());
	}

	[Fact]
	public void PhaseStartTimesAndRotationAtATimeForeseeTheRun() {
		Level();
		var bullet = Bullet<BulletStraight>();
		var shooting = Shooting(s => {
			s.InitialFireDelay = 0.5f;
			s.ShootingPhases.Add(new ShootingPhase { Repetitions = 2, Volleys = 3, StartDelay = 0.1f, ShootDelay = 0.2f, EndDelay = 0.3f, BulletPrefab = bullet, CompositeData = new BulletRadialOffsetCompositeData() });
			s.ShootingPhases.Add(new ShootingPhase { StartDelay = 0.2f, EndDelay = 1f, BulletPrefab = bullet, CompositeData = new BulletRadialOffsetCompositeData { BulletsPerDirectionCount = 1 } });
			foreach (float rate in new[] { 30f, -60f })
				s.EyeRotatePhases.Add(new FloatChangeData { Type = FloatChangeData.FloatChangeTimeType.FixedChange, FixedChange = rate, Duration = 1f, Affection = FloatChangeData.FloatChangeAffectionType.Additive });
		});
		// Both forecasts are taken before any frame runs, so they come from the phase data alone;
		// the run then has to match them.
		float second = shooting.GetStartTimeOfPhaseIndex(1), rotation = shooting.GetRotationAtTime(1.5f);
		// Phase 0 starts at InitialFireDelay 0.5 plus its StartDelay 0.1.
		Assert.Equal(0.6f, shooting.GetStartTimeOfPhaseIndex(0), 3);
		float start = Time.time;
		Engine.Run(1.5f);
		// The forecast for 1.5 s, built from the 30 and -60 per-second phases of one second each,
		// is checked against the real angle within 5°.
		Assert.Equal(rotation, Angle(shooting.transform), 5f);
		// Thirteen bullets is the count the test ties to the second phase's first shot. The time
		// taken to reach it is checked against the forecast within 0.05 s.
		Until(() => Bullets().Length == 13);
		Assert.Equal(second, Time.time - start, 0.05f);
	}

	[Fact]
	public void ClonedPhaseKeepsItsAimAtThePlayerAndItsCoverage() {
		// Clone runs on a bare phase with no level. The check is that the aim flag and both
		// coverages survive the copy.
		var phase = new ShootingPhase { IsShootingToPlayer = true, AngleCoverage = 0.5f, VolleyCoverage = 0.75f, CompositeData = new BulletRadialOffsetCompositeData() }.Clone();
		Assert.True(phase.IsShootingToPlayer);
		Assert.Equal(new[] { 0.5f, 0.75f }, new[] { phase.AngleCoverage, phase.VolleyCoverage });
	}

	[Fact]
	public void EyeWithoutPhasesLogsIt() {
		Level();
		Shooting(s => { });
		// One frame is enough for the checks made on waking. Empty shooting phases are logged as
		// an error, empty rotate phases only as a warning.
		Engine.Step();
		Logged(LogType.Error, "Shooting phases are empty!");
		Logged(LogType.Warning, "Eye rotate phases are empty!");
	}

	[Fact]
	public void EyeFiringWithADeadPlayerLogsItAndSpawnsNothing() {
		var player = Level();
		Shooting(s => s.ShootingPhases.Add(new ShootingPhase { BulletPrefab = Bullet<BulletStraight>(), CompositeData = new BulletRadialOffsetCompositeData() }))
			.GetComponentInParent<Eye>().IsSubscribingToPlayer = false;
		player.Die();
		Engine.Run(1.1f);
		Logged(LogType.Error, "Fire while no player!");
		Assert.Empty(Bullets());
	}
}
