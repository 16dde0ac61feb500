/*
 * Checks that gameplay input is recorded per level and replayed: each entry packs an action and
 * its time into one int, stored in PlayerPrefs under the level index, and SimulationBridge replays
 * entries read from an XML TextAsset.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RecordingTests : ServiceTest {
	/// <summary>
	/// Whole milliseconds fill the low 16 bits and the action sits above them, as the test decodes
	/// with &gt;&gt; 16 and &amp; 0xffff; e.g. Left at 0.5 s packs to 500 + Left × 65536.
	/// </summary>
	static int Pack(GameplayTrackingAction action, float seconds) {
		return Mathf.RoundToInt(seconds * 1000f) + (int)action * 65536;
	}

	static void PickUpBullet() {
		AdvancePool.Instance.Spawn(Bridge<SimulationBridge>().BulletPickupPrefab.transform, PlayerActor.Instance.transform.position, Quaternion.identity);
	}

	[Fact]
	public void AHardLevelsInputsAndPickupsAreStoredPacked() {
		Boot();
		Menu();
		StartRun(GameDifficulty.Hard);
		int level = Game.GetCurrentLevelIndex();
		Engine.Run(0.5f);
		Steer(-1f, 1f);
		PlayerActor.Instance.AddShieldCharge();
		PickUpBullet();
		Engine.Run(0.5f);
		PassLevel();
		var recorded = PlayerPrefsX.GetIntArray("InputLevel_" + level);
		Assert.Equal(new[] { GameplayTrackingAction.Left, GameplayTrackingAction.Stop, GameplayTrackingAction.PowerupShield, GameplayTrackingAction.PowerupBullet },
			recorded.Select(p => (GameplayTrackingAction)(p >> 16)));
		// Steering left starts at 0.5 s and stops at 1.5 s, and both pickups are recorded at that
		// same moment.
		var seconds = new[] { 0.5f, 1.5f, 1.5f, 1.5f };
		for (int i = 0; i < seconds.Length; i++) Assert.Equal(seconds[i], (recorded[i] & 0xffff) / 1000f, 0.03f);
		Assert.Equal(recorded, GameplayTrackingBridge.Instance.GetAllLevelInputs()[level]);
	}

	[Fact]
	public void ARecordingIsReplayedInItsLevelOrder() {
		Boot();
		Menu();
		var simulation = SimulationBridge.Instance;
		simulation.LoadSimulationFile();
		Logged(LogType.Error, "Simulation file not defined!");
		// The file lists level 5 before level 4, and the replay plays them in that order.
		simulation.SimulationFile = new TextAsset("<Simulation><Level id=\"5\">" + Pack(GameplayTrackingAction.Left, 0.5f) + "," + Pack(GameplayTrackingAction.PowerupShield, 1f) + ","
			+ Pack(GameplayTrackingAction.Stop, 1.5f) + "," + Pack(GameplayTrackingAction.PowerupBullet, 2f) + "</Level><Level id=\"4\">" + Pack(GameplayTrackingAction.Left, 0.25f) + "," + Pack(GameplayTrackingAction.Right, 0.5f) + "</Level></Simulation>");
		simulation.LoadSimulationFile();
		simulation.StartSimulation();
		Engine.Step();
		Playing();
		Assert.Equal("Hard_2_Ring", Application.loadedLevelName);
		int bullets = 0;
		PlayerActor.Instance.OnBulletPickup.AddListener(() => bullets++);
		float start = PlayerActor.Instance.AngleToEye;
		Engine.Run(1.6f);
		// Left from 0.5 s to 1.5 s turns −90°, a rate of 90° per second; after Stop the angle
		// holds.
		Assert.Equal(-90f, Mathf.DeltaAngle(start, PlayerActor.Instance.AngleToEye), 3f);
		Assert.Equal(1, PlayerActor.Instance.ShieldCharges);
		Engine.Run(0.5f);
		Assert.Equal(-90f, Mathf.DeltaAngle(start, PlayerActor.Instance.AngleToEye), 3f);
		Assert.Equal(1, bullets);

		PassLevel();
		Playing();
		Assert.Equal("Hard_1_Fan", Application.loadedLevelName);
		start = PlayerActor.Instance.AngleToEye;
		// A new direction replaces the other: a quarter second left, then half a second right.
		Engine.Run(1f);
		// −0.25 × 90 + 0.5 × 90 = 22.5°.
		Assert.Equal(22.5f, Mathf.DeltaAngle(start, PlayerActor.Instance.AngleToEye), 3f);

		// The replay plays to its end and is stopped: the player's own run then plays its chosen levels.
		PassLevel();
		Until(() => Game.IsInEndDifficulty, 10f);
		simulation.StopSimulation();
		Menu();
		// After StopSimulation an ordinary start picks an Easy level instead of a replayed one.
		Game.RandomLevelStart(GameDifficulty.Easy);
		Engine.Step();
		Playing();
		Assert.StartsWith("Easy", Application.loadedLevelName);
		Assert.DoesNotContain(Engine.Logs, l => l.Type == LogType.Exception);
	}
}
