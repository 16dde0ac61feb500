using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What a level holds beside the eye and its bullets: other enemies and hazards with their pooled
/// prefabs, set as a level designer sets them in the inspector (art and sound are blank
/// placeholders); and the pickup spawners, which the first scene holds, since they live across the
/// levels. Hazards are placed so that a player who keeps circling meets them now and then.
/// </summary>
public static class LevelContent {
	// The project's layers and the ones each of them meets (its physics settings). The player and plain objects are on Default.
	static readonly string[] LayerNames = { "Default", "Bullet", "Hazard", "Pickup", "BulletOnlyCollider", "Lick" };
	static readonly string[] Meets = { "Default Bullet Hazard Pickup", "Default BulletOnlyCollider", "Default", "Default", "Bullet", "Lick" };
	static GameObject root;
	static Transform spark;

	public static void Build(int levelIndex, Eye eye, GameObject bullet) {
		for (int i = 0; i < LayerNames.Length; i++)
			for (int j = 0; j < LayerNames.Length; j++)
				Physics2D.IgnoreLayerCollision(Layer(LayerNames[i]), Layer(LayerNames[j]), !Meets[i].Split(' ').Contains(LayerNames[j]));
		bullet.layer = Layer("Bullet");
		bullet.AddComponent<Rigidbody2DSpawnControl>();
		root = GameScenes.Inactive("Content", null);
		spark = Effect("Spark");
		bullet.GetComponent<BulletActor>().EndPrefab = spark;
		Background();
		switch (levelIndex) {
		case 0:
			for (int i = 0; i < 3; i++) Tentacle(eye.TentacleParent, 120f * i, 12f, false);
			var sine = Bullet<BulletSine>("SineBullet", 8f, b => b.Amplitude = 2f);
			sine.gameObject.AddComponent<BulletRotateModifier>().RotationSpeed = 360f;
			Turret(Vector3.zero, sine, 2, 5f);
			Triangles(26f);
			break;
		case 1:
			Walls(5f, 180f);
			Horns(6, 3f);
			Turret(Vector3.zero, Bullet<BulletRotating>("RotatingBullet", 6f, b => b.RadialVelocity = 30f), 4, 4f);
			break;
		case 2:
			DangerZone(90f);
			TimedTriangles(3f);
			Scale(bullet, ScalingType.FixedIncreaseRate);
			break;
		case 3:
			Snakes();
			Particles(45f);
			Coloring(bullet, ColoringType.Fixed);
			break;
		case 4:
			TechNodes(60f);
			IceSpikes(4);
			Sniper(new Vector3(-45f, 25f));
			break;
		case 5:
			PetalRings();
			Ricochet(new Vector3(-40f, 0f));
			Bezier();
			Scale(bullet, ScalingType.CurveValue);
			Coloring(bullet, ColoringType.Gradient);
			break;
		case 6:
			Tentacle(Make<Transform>("Arm", new Vector3(-30f, -30f), 45f), 0f, 30f, true);
			Horns(8, 3f);
			Walls(5f, 180f);
			Triangles(24f);
			break;
		default:
			DangerZone(0f);
			Particles(-135f);
			Snakes();
			TechNodes(-120f);
			Turret(Vector3.zero, Bullet<BulletSine>("SineBullet", 7f, b => b.IsRandomAmp = true), 3, 4f);
			break;
		}
		// The pupil's glint leans toward the player.
		var glint = Make<Transform>("Glint", Vector3.zero, 0f, eye.Pupil);
		var lean = Make<RadiallyMoveToPlayer>("Lean", Vector3.zero, 0f, eye.transform);
		lean.TargetTransform = glint;
		root.SetActive(true);
	}

	/// <summary>
	/// The first scene's pickup spawners (under the Game object, kept across levels): one for the
	/// bullet-removal pickup and one for the shield pickup.
	/// </summary>
	public static void Pickups(GameObject game) {
		var removal = Pickup<BulletRemovalPickup>("BulletRemovalPickup");
		removal.PrefabEffectOnPickup = RemovalWave().gameObject;
		removal.TweenScale = removal.GetComponent<GoTweenSimpleScale>();
		removal.TweenPSColor = removal.GetComponent<GoTweenSimpleParticleSystemColor>();
		removal.DespawnTime = 5f;
		var shield = Pickup<ShieldPickup>("ShieldPickup");
		shield.PrefabEffectOnPickup = Effect("ShieldSpark");
		shield.TweenScale = shield.GetComponent<GoTweenSimpleScale>();
		shield.TweenPSColor = shield.GetComponent<GoTweenSimpleParticleSystemColor>();
		shield.DespawnTime = 5f;
		foreach (var prefab in new Component[] { removal, shield }) {
			var spawner = GameScenes.Child<PickupSpawner>(game, prefab.name + "Spawner");
			spawner.PickupPrefab = prefab.gameObject;
			for (int d = 0; d < 4; d++)
				spawner.PickupDataPerDifficulty.Add(new PickupData { MinMaxInitialSpawnTime = new Vector2(2f, 4f), MinMaxContinuousSpawnTime = new Vector2(4f, 6f) });
		}
	}

	// A pickup that grows in and tints its particles (and shrinks out when it goes).
	static T Pickup<T>(string name) where T : MonoBehaviour {
		var prefab = Prefab(name, "Pickup", 1.5f, false);
		prefab.transform.localScale = Vector3.zero;
		prefab.AddComponent<ParticleSystem>();
		GameScenes.Tween<GoTweenSimpleScale>(prefab).ScaleData.Duration = 0.3f;
		GameScenes.Tween<GoTweenSimpleParticleSystemColor>(prefab).ColorData = new GoTweenExtendedDataColor { From = Color.clear, To = Color.white, Duration = 0.3f };
		return prefab.AddComponent<T>();
	}

	// The bullet-removal wave: grows from the player over the screen and fades; bullets it meets are destroyed.
	static Transform RemovalWave() {
		var prefab = Prefab("RemovalWave", "BulletOnlyCollider", 0.5f, false);
		var wave = prefab.AddComponent<BulletRemovalControl>();
		wave.TweenScale = GameScenes.Tween<GoTweenSimpleScale>(prefab);
		wave.TweenScale.ScaleData = new GoTweenExtendedDataScale { To = Vector3.one * 60f, Duration = 0.8f };
		wave.TweenColor = GameScenes.Tween<GoTweenSimpleColor>(prefab);
		wave.TweenColor.ColorData = new GoTweenExtendedDataColor { From = Color.white, To = Color.clear, Duration = 0.8f };
		wave.BulletHitPrefab = Effect("BulletHit");
		return prefab.transform;
	}

	//
	// Bullets

	// A pooled bullet with the given movement state; it sparks where it hits the player.
	static Transform Bullet<T>(string name, float velocity, Action<T> set = null) where T : BulletBase {
		var prefab = Prefab(name, "Bullet", 0.5f, true);
		prefab.AddComponent<Rigidbody2DSpawnControl>();
		var state = GameScenes.Child<T>(prefab, "Move");
		state.Velocity = velocity;
		if (set != null) set(state);
		var actor = prefab.AddComponent<BulletActor>();
		actor.MaxHealth = actor.Damage = 1;
		actor.AutodestroyTime = 5f;
		actor.EndPrefab = spark;
		return prefab.transform;
	}

	// Bullets that grow as they fly, steadily or along a curve.
	static void Scale(GameObject bullet, ScalingType type) {
		var scaling = bullet.AddComponent<BulletScaling>();
		scaling.ScalingPhase = new ScalingPhase { Type = type, FixedIncreaseRate = 0.5f, CurveValue = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1.6f)), CurveValueAmplitude = 1f, Duration = 2f };
	}

	// Bullets tinted yellow, or from red to blue over their first second.
	static void Coloring(GameObject bullet, ColoringType type) {
		var coloring = bullet.AddComponent<BulletColoring>();
		coloring.Type = type;
		coloring.FixedColor = Color.yellow;
		coloring.Gradient = new Gradient();
		coloring.Gradient.SetKeys(new[] { new GradientColorKey(Color.red, 0f), new GradientColorKey(Color.blue, 1f) }, new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
		coloring.SpriteRenderer = bullet.GetComponent<SpriteRenderer>();
	}

	// A spawner firing volleys of fans that turn with the player, phase after phase, until the player dies.
	static void Turret(Vector3 position, Transform bullet, int directions, float endDelay) {
		var turret = Make<PrefabSpawnerAdvanced>("Turret", position);
		turret.IsRepeatingPhases = turret.IsReactingOnPlayer = true;
		turret.InitialFireDelay = 2f;
		foreach (bool toPlayer in new[] { true, false })
			turret.ShootingPhases.Add(new ShootingPhase {
				Volleys = 3, ShootDelay = 0.25f, EndDelay = endDelay, IsShootingToPlayer = toPlayer, BulletPrefab = bullet, BulletSizeScale = 1.5f,
				CompositeData = new BulletRadialOffsetCompositeData { DirectionCount = directions, BulletsPerDirectionCount = 1, InitialVelocity = bullet.GetComponentInChildren<BulletBase>().Velocity }
			});
	}

	// A corner spawner: every 2.5 s a bullet that turns to the player as it appears.
	static void Sniper(Vector3 position) {
		var bullet = Bullet<BulletStraight>("AimedBullet", 14f);
		bullet.gameObject.AddComponent<BulletOnSpawnRotateToPlayer>();
		var sniper = Make<PrefabSpawner>("Sniper", position);
		sniper.Prefab = bullet;
		sniper.SpawnDelayTime = 2.5f;
		sniper.InitialDelay = 1.5f;
		sniper.IsReactingToPlayer = true;
	}

	// A burst of pooled bullets from one spot, fading from red to blue.
	static void Ricochet(Vector3 position) {
		var bullet = Bullet<BulletStraight>("RicochetBullet", 9f);
		Coloring(bullet.gameObject, ColoringType.Gradient);
		Make<BulletDestroySpawn>("Ricochet", position).ShootingPhase = new ShootingPhase {
			Repetitions = 3, Volleys = 2, ShootDelay = 0.3f, EndDelay = 2f, BulletPrefab = bullet,
			CompositeData = new BulletRadialOffsetCompositeData { DirectionCount = 4, BulletsPerDirectionCount = 3, AngleBetweenBullets = 10f, SpawnDelayBetweenBullets = 0.05f }
		};
	}

	//
	// Hazards

	// Ring walls grow out of the eye; each hits the player it crosses outside its gap of the given width.
	static void Walls(float every, float gap) {
		var prefab = Prefab("Wall", "Hazard", 1f, false);
		var angle = prefab.AddComponent<PlayerTriggerDamageAngle>();
		angle.AngleRange = new Vector2(-gap / 2f, gap / 2f);
		angle.Damage = 1;
		angle.AutodestroyTime = 4f;
		prefab.AddComponent<BulletScaling>().ScalingPhase = new ScalingPhase { Type = ScalingType.FixedIncreaseRate, FixedIncreaseRate = 8f, Duration = 4f };
		var spawner = Make<CircularWallSpawner>("Walls", Vector3.zero);
		spawner.WallPrefab = prefab.transform;
		spawner.SpawnDelayTime = every;
		spawner.InitialDelay = 1f;
		spawner.IsRotationCustom = true;
	}

	// A danger band slowly circling the eye across the player's circle, and a still safe zone at the given angle:
	// meeting the band hits unless the player is in the safe zone until the band is left.
	static void DangerZone(float angle) {
		var orbit = Make<Rotate2D>("DangerOrbit", Vector3.zero);
		orbit.RotationSpeed = 45f;
		var danger = Make<PlayerTriggerDangerZone>("Danger", new Vector3(-20f, 0f), 180f, orbit.transform);
		danger.PlayerDamageOnEnter = 1;
		Box(danger.gameObject, new Vector2(6f, 8f));
		Box(Make<PlayerTriggerSafeZone>("Safe", Quaternion.Euler(0f, 0f, angle) * Vector3.right * 20f, angle).gameObject, new Vector2(8f, 30f));
	}

	// Triangles that appear near the player and are dangerous late in their life.
	static void TimedTriangles(float every) {
		var prefab = Prefab("TimedTriangle", "Hazard", 0f, false);
		var polygon = prefab.AddComponent<PolygonCollider2D>();
		polygon.isTrigger = true;
		polygon.points = new[] { new Vector2(-2f, -1.5f), new Vector2(2f, -1.5f), new Vector2(0f, 2f) };
		var zone = prefab.AddComponent<TriangleTimedDangerZone>();
		zone.PlayerDamageOnStay = 1;
		zone.MinMaxRadialAngleFromPlayer = new Vector2(-10f, 10f);
		prefab.AddComponent<TimedDespawn>().TimeToDespawn = zone.Duration;
		var spawner = Make<PrefabSpawner>("TriangleSpawner", Vector3.zero);
		spawner.Prefab = prefab.transform;
		spawner.SpawnDelayTime = every;
		spawner.IsReactingToPlayer = true;
	}

	// A still cloud of particles in the sector at the given angle, hitting who flies through at most every 9 s.
	static void Particles(float angle) {
		var system = Make<ParticleSystem>("Spores", Vector3.zero, angle - 45f);
		system.gameObject.AddComponent<ParticleSystemControlByPlayerSpawn>();
		system.gameObject.AddComponent<PS_SetRotationAxis>().RotationSpeed = 90f;
		var particles = new ParticleSystem.Particle[8];
		for (int i = 0; i < particles.Length; i++)
			particles[i] = new ParticleSystem.Particle { position = Quaternion.Euler(0f, 0f, 20f + 7f * i) * Vector3.right * (17f + i % 3 * 3f), size = 0.6f };
		system.SetParticles(particles, particles.Length);
		var collider = system.gameObject.AddComponent<ParticleSystem2DPlayerCollider>();
		collider.DamagePerTouch = 1;
		collider.PlayerTouchTimeout = 9f;
		collider.PlayerTouchPrefab = spark;
	}

	//
	// Enemies

	// A waving tentacle with a paw at its tip; placed under the eye's tentacle parent it points at the player.
	static void Tentacle(Transform parent, float angle, float length, bool touches) {
		var tentacle = Make<Tentacle>("Tentacle", parent.position, 0f, parent);
		tentacle.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
		tentacle.MyLineRenderer = tentacle.gameObject.AddComponent<LineRenderer>();
		tentacle.TentacleLength = length;
		tentacle.PointCount = 24;
		tentacle.DeltaTimeBetweenPoints = 8f;
		tentacle.SineDataRight = new SineData { Amplitude = touches ? 4f : 1.5f, Period = 60f };
		tentacle.IsUsingColliders = touches;
		tentacle.DamagePerTouch = 1;
		tentacle.PlayerTouchTimeout = 6f;
		tentacle.PlayerTouchPrefab = Prefab("TouchMark", "Default", 0f, false).transform;
		tentacle.PlayerTouchPrefab.gameObject.AddComponent<DestroyAfterTime>().Time = 0.5f;
		var paw = Make<Paw>("Paw", Vector3.zero, 0f, tentacle.transform);
		paw.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
		paw.Damage = 1;
		tentacle.PawTransform = paw.transform;
		tentacle.PawRotateToPlayerFactor = 0.5f;
	}

	// Four triangles in the corners that close in on the eye to the given distance and back, by phases.
	static void Triangles(float distance) {
		var control = Make<CorneredOuterTriangleControl>("CornerTriangles", Vector3.zero);
		control.IsGettingPositionsFromChildren = true;
		control.TweenControlPhases.Add(new TweenControlPhase { InitialDelayTime = 3f });
		control.TweenControlPhases.Add(new TweenControlPhase { InitialDelayTime = 3f, StartForward = false });
		for (int i = 0; i < 4; i++) {
			var corner = new Vector3(i < 2 ? -50f : 50f, i % 2 == 0 ? -28f : 28f);
			var triangle = Make<PlayerTriggerDamage>("Triangle", corner, 0f, control.transform);
			triangle.Damage = 1;
			var circle = triangle.gameObject.AddComponent<CircleCollider2D>();
			circle.isTrigger = true;
			circle.radius = 2f;
			triangle.gameObject.AddComponent<SpriteRenderer>();
			var tween = GameScenes.Tween<GoTweenSimplePosition>(triangle.gameObject);
			tween.PositionData = new GoTweenExtendedDataPosition { From = corner, To = corner.normalized * distance, Duration = 1.5f };
		}
	}

	// Horns round the eye that redden, turn and grow out toward the player's circle together.
	static void Horns(int count, float growth) {
		var control = Make<HornController>("Horns", Vector3.zero);
		for (int i = 0; i < count; i++) {
			var horn = Make<SingleHornControl>("Horn", Vector3.zero, 360f / count * i, control.transform);
			horn.transform.position = horn.transform.right * 6f;
			horn.gameObject.AddComponent<SpriteRenderer>();
			var box = Box(horn.gameObject, new Vector2(4f, 1f));
			box.offset = new Vector2(2f, 0f);
			horn.gameObject.AddComponent<PlayerTriggerDamage>().Damage = 1;
			horn.TweenColor = GameScenes.Tween<GoTweenSimpleColor>(horn.gameObject);
			horn.TweenColor.ColorData = new GoTweenExtendedDataColor { From = Color.white, To = Color.red, Duration = 1.5f };
			horn.TweenRotation = GameScenes.Tween<GoTweenSimpleRotation>(horn.gameObject);
			horn.TweenRotation.RotationData = new GoTweenExtendedDataRotation { From = horn.transform.eulerAngles, To = horn.transform.eulerAngles + new Vector3(0f, 0f, 20f), Duration = 1.5f };
			horn.TweenScale = GameScenes.Tween<GoTweenSimpleScale>(horn.gameObject);
			horn.TweenScale.ScaleData = new GoTweenExtendedDataScale { To = new Vector3(growth, 1f, 1f), Duration = 1.5f };
			control.Horns.Add(horn);
		}
	}

	// Snakes by the eye: each shows its head once, then licks; a tongue that meets its drop bursts it into bullets.
	static void Snakes() {
		var control = Make<SnakeController>("Snakes", Vector3.zero);
		control.InitialDelay = 1f;
		control.ControlPhases.Add(new SnakeControlPhase { MinMaxDelayTime = new Vector2(1f, 2f) });
		for (int i = 0; i < 3; i++) {
			var snake = Make<SingleSnakeControl>("Snake", Quaternion.Euler(0f, 0f, 120f * i) * new Vector3(5f, 0f), 120f * i, control.transform);
			snake.HeadTween = GameScenes.Tween<GoTweenSimplePosition>(snake.gameObject);
			snake.HeadTween.PositionData = new GoTweenExtendedDataPosition { From = snake.transform.localPosition, To = snake.transform.localPosition * 1.6f, Duration = 0.5f };
			var tongue = Make<Transform>("Tongue", snake.transform.position, 120f * i, snake.transform).gameObject;
			tongue.layer = Layer("Lick");
			tongue.AddComponent<Rigidbody2D>().isKinematic = true;
			tongue.AddComponent<CircleCollider2D>();
			snake.TongueTween = GameScenes.Tween<GoTweenSimplePosition>(tongue);
			snake.TongueTween.PositionData = new GoTweenExtendedDataPosition { To = new Vector3(6f, 0f), Duration = 0.4f, _iterations = 2, LoopType = GoLoopType.PingPong };
			control.SnakeControls.Add(snake);
		}
		var bullet = Bullet<BulletStraight>("DropBullet", 0f);
		for (int i = 0; i < 3; i++) {
			var drop = Make<EyeLickDropSpawner>("LickDrop", Quaternion.Euler(0f, 0f, 120f * i) * new Vector3(14f, 0f));
			drop.gameObject.layer = Layer("Lick");
			drop.gameObject.AddComponent<Rigidbody2D>();
			drop.gameObject.AddComponent<CircleCollider2D>().radius = 1f;
			drop.PrefabToSpawn = bullet;
			drop.MinAngleOffsetFromLickPoint = 150f;
			drop.MaxAngleOffsetFromLickPoint = 210f;
			drop.MinPrefabs = 2;
			drop.MaxPrefabs = 4;
			drop.MinVelocity = 6f;
			drop.MaxVelocity = 9f;
		}
	}

	// Chains of nodes that swing and, one collection at a time, fade red and become dangerous.
	static void TechNodes(float angle) {
		var control = Make<TechNodeChainController>("TechNodes", Vector3.zero);
		control.Phases.Add(new TechNodePhase { MinMaxActivatedTime = new Vector2(1.5f, 2f), MinMaxDeactivatedTime = new Vector2(2f, 3f) });
		for (int c = 0; c < 2; c++) {
			var collection = new TechNodeChainCollection();
			var chain = Make<TechNodeChain>("Chain", Vector3.zero, angle + 180f * c, control.transform);
			chain.TweenColorProperty = GameScenes.Tween<GoTweenSimpleColorProperty>(chain.gameObject);
			chain.TweenColorProperty.ColorData = new GoTweenExtendedDataColor { From = Color.gray, To = Color.red };
			for (int i = 0; i < 3; i++) {
				var node = Make<SingleTechNodeControl>("Node", chain.transform.right * (13f + 3f * i), 0f, chain.transform);
				node.gameObject.AddComponent<SpriteRenderer>().color = Color.gray;
				node.Collider = node.gameObject.AddComponent<CircleCollider2D>();
				node.Collider.isTrigger = true;
				node.Collider.enabled = false;
				node.gameObject.AddComponent<PlayerTriggerDamage>().Damage = 1;
				node.RotationTween = GameScenes.Tween<GoTweenSimpleRotation>(node.gameObject);
			}
			collection.Chains.Add(chain);
			control.ChainCollection.Add(collection);
		}
	}

	// Ice spikes round the eye; one idle spike at a time shoots out toward the player's circle and back.
	static void IceSpikes(int count) {
		var control = Make<IceTriangleController>("Ice", Vector3.zero);
		control.ControlPhases.Add(new IceControlPhase { MinMaxDelayTime = new Vector2(1f, 1.5f) });
		for (int i = 0; i < count; i++) {
			var spike = Make<IceTriangleSpikeControl>("Spike", Vector3.zero, 360f / count * i + 45f, control.transform);
			spike.transform.position = spike.transform.right * 13f;
			Box(spike.gameObject, new Vector2(2f, 1f)).offset = new Vector2(1f, 0f);
			spike.gameObject.AddComponent<PlayerTriggerDamage>().Damage = 1;
			spike.TweenScale = spike.gameObject.AddComponent<TweenScaleChained>();
			spike.TweenScale.To = new Vector3(3.2f, 1f, 1f);
			spike.TweenScale.Duration = 0.6f;
			spike.TweenScale.InitialDelay = 0f;
			spike.TweenScale.InnerDelayHalf = 0.5f;
			spike.TweenScale.InnerDelaySecondHalf = 0f;
		}
	}

	// Petal rings bloom out of the eye every 3 s, their petals coloured along a gradient.
	static void PetalRings() {
		var prefab = Prefab("PetalRing", "Hazard", 0f, false);
		for (int i = 0; i < 6; i++) {
			var petal = new GameObject("Petal");
			petal.transform.SetParent(prefab.transform);
			petal.transform.localPosition = Quaternion.Euler(0f, 0f, 60f * i) * Vector3.right;
			petal.AddComponent<SpriteRenderer>();
		}
		var color = prefab.AddComponent<TweenColor>();
		color.TweenGradient = new Gradient();
		color.TweenGradient.SetKeys(new[] { new GradientColorKey(Color.magenta, 0f), new GradientColorKey(Color.cyan, 1f) }, new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(0f, 1f) });
		color.Duration = 3f;
		prefab.AddComponent<PetalRingControl>().TweenColor = color;
		prefab.AddComponent<BulletScaling>().ScalingPhase = new ScalingPhase { Type = ScalingType.FixedIncreaseRate, FixedIncreaseRate = 5f, Duration = 3f };
		prefab.AddComponent<TimedDespawn>().TimeToDespawn = 3f;
		var spawner = Make<PrefabSpawner>("PetalSpawner", Vector3.zero);
		spawner.Prefab = prefab.transform;
		spawner.SpawnDelayTime = 3f;
	}

	// A curved vine drawn through four points above the eye.
	static void Bezier() {
		var vine = Make<TentacleBezier>("Vine", Vector3.zero);
		vine.MyLineRenderer = vine.gameObject.AddComponent<LineRenderer>();
		vine.PointCount = 10;
		vine.CurveTransforms = Enumerable.Range(0, 4).Select(i => Make<Transform>("Point", new Vector3(-12f + 8f * i, 8f + 3f * (i % 2)), 0f, vine.transform)).ToArray();
	}

	// The background turns slowly one way, holds, then turns back, while the eye shoots.
	static void Background() {
		var background = Make<BackgroundManager>("Background", new Vector3(0f, 0f, 10f));
		background.TargetPanel = GameScenes.Child<Image>(background.gameObject, "Panel");
		background.BackgroundRotationPhases.Add(new BackgroundRotationPhase { Type = BackgroundRotationType.ConstantVelocity, ConstantVelocity = 6f, Duration = 5f, Color = Color.gray });
		background.BackgroundRotationPhases.Add(new BackgroundRotationPhase { Type = BackgroundRotationType.ConstantVelocity, ConstantVelocity = -6f, Duration = 5f, Color = Color.gray });
	}

	//
	// Building helpers

	static int Layer(string name) { return LayerMask.NameToLayer(name); }

	// A component on a new object of the level's content (on the hazard layer), at a world position and z angle.
	static T Make<T>(string name, Vector3 position, float angle = 0f, Transform parent = null) where T : Component {
		var go = new GameObject(name) { layer = Layer("Hazard") };
		go.transform.SetParent(parent != null ? parent : root.transform);
		go.transform.position = position;
		go.transform.rotation = Quaternion.Euler(0f, 0f, angle);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	// A prefab with a blank sprite and a trigger circle of the given radius (none when 0), on a layer.
	static GameObject Prefab(string name, string layer, float radius, bool moving) {
		var prefab = Engine.CreatePrefab(name);
		prefab.layer = Layer(layer);
		if (moving) prefab.AddComponent<Rigidbody2D>().isKinematic = true;
		if (radius > 0f) {
			var circle = prefab.AddComponent<CircleCollider2D>();
			circle.isTrigger = true;
			circle.radius = radius;
		}
		prefab.AddComponent<SpriteRenderer>();
		return prefab;
	}

	static BoxCollider2D Box(GameObject go, Vector2 size) {
		var box = go.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.size = size;
		return box;
	}

	// A pooled effect that vanishes after half a second.
	static Transform Effect(string name) {
		var prefab = Prefab(name, "Default", 0f, false);
		prefab.AddComponent<TimedDespawn>().TimeToDespawn = 0.5f;
		return prefab.transform;
	}
}
