using System;
using UnityEngine;

// Scenes as a level builder holds them: a level without GameLogic (the eye shoots on its own), or the
// whole game from its first scene playing one level. The player circles the eye at radius 20.
public abstract class LevelTest : EngineTest {
	protected static PlayerActor Level(float playerAngle = -90f) {
		new GameObject("LevelSettings").AddComponent<LevelSettings>().FixedRadius = 20f;
		new GameObject("ParticleParent").AddComponent<ParticleParent>();
		var prefab = GameScenes.PlayerPrefab();
		prefab.GetComponent<PlayerActor>().SpawnAngle = playerAngle;
		var player = UnityEngine.Object.Instantiate(prefab).GetComponent<PlayerActor>();
		player.InvulnerabilityTimer = 0f;
		return player;
	}

	// The game at its main menu, then a run of the one level of that index, started.
	protected static GameLogic Play(int level, Action atMenu = null) {
		GameScenes.Register();
		Engine.LoadScene(GameScenes.First);
		var game = GameLogic.Instance;
		for (int i = 0; i < 1000 && Application.loadedLevelName != "MainMenuScene"; i++) Engine.Step();
		if (atMenu != null) atMenu();
		game.UseCustomLevelOrder = true;
		game.CustomLevelOrder.Add(level);
		game.RandomLevelStart((GameDifficulty)(level / 2));
		Engine.Step();
		return game;
	}

	// The eye as the levels hold it, with its shooting state set, then woken.
	protected static EyeShootingRotatingRadialActorState Shooting(Action<EyeShootingRotatingRadialActorState> set) {
		var eye = GameScenes.Eye();
		var shooting = eye.GetComponentInChildren<EyeShootingRotatingRadialActorState>(true);
		set(shooting);
		eye.gameObject.SetActive(true);
		return shooting;
	}

	// A pooled bullet prefab with a movement state of type T.
	protected static Transform Bullet<T>(float velocity = 10f, float life = 10f) where T : BulletBase {
		var prefab = Engine.CreatePrefab("Bullet");
		prefab.AddComponent<Rigidbody2D>().isKinematic = true;
		prefab.AddComponent<CircleCollider2D>().isTrigger = true;
		prefab.AddComponent<SpriteRenderer>();
		GameScenes.Child<T>(prefab, "Move").Velocity = velocity;
		var actor = prefab.AddComponent<BulletActor>();
		actor.MaxHealth = actor.Damage = 1;
		actor.AutodestroyTime = life;
		return prefab.transform;
	}

	protected static Transform Spawn(Transform prefab, Vector3 position, float angle = 0f) {
		return AdvancePool.Instance.Spawn(prefab, position, Quaternion.Euler(0f, 0f, angle));
	}

	protected static BulletActor[] Bullets() { return UnityEngine.Object.FindObjectsOfType<BulletActor>(); }

	protected static float Angle(Transform t) { return Mathf.DeltaAngle(0f, t.eulerAngles.z); }

	// Steps frames until the condition holds (at most the given seconds); returns the time it took.
	protected static float Until(Func<bool> condition, float seconds = 10f) {
		float start = Time.time;
		for (int i = 0; i < seconds * 60 && !condition(); i++) Engine.Step();
		return Time.time - start;
	}
}
