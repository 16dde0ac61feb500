/*
 * Builds every scene of the game in code and registers each builder under its scene name with
 * Engine. BuildFirst assembles the Game object: a GameLogic with one LevelData per level, each
 * game state as a child, and the states' UI wired to their methods through Wire. Each level scene
 * gets a camera, a LevelSettings, a bullet prefab and an inactive Eye whose shooting grows with
 * difficulty, and then LevelContent adds the rest. Where a builder sets a reference before calling
 * Fill, Fill keeps it, because Fill only fills fields that still hold no object.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Advance.StateMachine;
using Advance.Unity.GoTweenExtension;
using UnityEngine.Events;

/// <summary>
/// The scenes the game loads, built as the editor's scenes would hold them (engine scenes are not
/// written): the first scene with GameLogic, its seven states and the UI they show, the main menu,
/// the tutorial, two levels per difficulty and the end-of-difficulty scene. Art and sound are
/// blank placeholders. Objects are built inactive and switched on at the end, so Awake sees the
/// inspector data, as when a scene loads.
/// </summary>
public static class GameScenes {
	public const string First = "Boot";
	/// <summary>
	/// Kept in pairs, in GameDifficulty order, because callers derive the difficulty as index / 2
	/// and the level within it as index % 2; for example, "Hard_1_Fan" at index 4 gives difficulty
	/// 2 and level 0.
	/// </summary>
	public static readonly string[] Levels = { "Easy_1_Fan", "Easy_2_Ring", "Medium_1_Fan", "Medium_2_Ring", "Hard_1_Fan", "Hard_2_Ring", "Hell_1_Fan", "Hell_2_Ring" };
	// Camera space of every scene: an orthographic camera showing 60 units of height.
	public const float CameraSize = 30f;

	/// <summary>
	/// The main menu and end-of-difficulty scenes only get a camera, because their UI lives under
	/// the first scene's Game object.
	/// </summary>
	public static void Register() {
		Engine.RegisterScene(First, BuildFirst);
		Engine.RegisterScene("MainMenuScene", () => Camera());
		Engine.RegisterScene("TutorialScene", BuildTutorial);
		for (int i = 0; i < Levels.Length; i++) {
			// A for loop shares one variable across its passes, so without this copy every lambda
			// would see the final value 8 and build past the end of Levels.
			int index = i;
			Engine.RegisterScene(Levels[i], () => BuildLevel(index));
		}
		Engine.RegisterScene("EndDifficultyScene", () => Camera());
	}

	//
	// The first scene

	static void BuildFirst() {
		Camera();
		// The Game object stays inactive while it is assembled and is switched on at the end, so
		// no child's Awake runs before its fields are set.
		var game = Inactive("Game", null);
		var logic = game.AddComponent<GameLogic>();
		for (int i = 0; i < Levels.Length; i++)
			logic.LevelDataList.Add(new LevelData { Name = Levels[i], Difficulty = (GameDifficulty)(i / 2) });
		logic.LevelPlaytimeSeconds = 10f;
		logic.PlayerPrefab = PlayerPrefab();

		Fill(State<SplashScreenGameState>(game, "SplashScreen"));
		BuildMenu(State<MenuGameState>(game, "Menu"));
		BuildPlaying(State<PlayingGameState>(game, "Playing"));
		// Fill creates the pause panel's buttons, and the next lines attach them to the state's
		// handlers.
		var paused = Fill(State<PausedGameState>(game, "Paused"));
		Wire(paused.ResumeButton, paused.Resume);
		Wire(paused.BackToMainMenuButton, paused.BackToMainMenu);
		BuildPlayerDead(State<PlayerDeadGameState>(game, "PlayerDead"));
		BuildLevelEnd(State<LevelEndGameState>(game, "LevelEnd"));
		var settings = BuildSettings(State<SettingsGameState>(game, "Settings"));
		// The pause panel's settings button calls GameLogic.ChangeState with the settings state.
		Wire(paused.PausedSettingsButton, () => logic.ChangeState(settings));

		// Fades run between black and clear.
		var fade = Child<FadeManager>(game, "Fade");
		fade.Image = fade.gameObject.AddComponent<Image>();
		fade.FadeInEndColor = fade.FadeOutStartColor = Color.clear;
		BuildAudio(Child<AudioManager>(game, "Audio"));
		// The pickup spawners go under Game, next to the states, and not into any level scene.
		LevelContent.Pickups(game);
		Services.Build(game);
		game.SetActive(true);
	}

	static T State<T>(GameObject game, string name) where T : AbstractState {
		return Child<T>(game, name);
	}

	static void BuildMenu(MenuGameState menu) {
		// Each name must match a public field of MenuGameState exactly; otherwise GetField returns
		// null and SetValue throws.
		foreach (var name in new[] { "EyeEasy", "EyeNormal", "EyeHard", "EyeHell", "EyeContinue" }) {
			var eye = Child<MainMenuDifficultyEye>(menu.gameObject, name);
			eye.TweenScale = Tween<GoTweenSimpleScale>(eye.gameObject);
			// TweenScale is set before Fill, so Fill keeps it and only adds the eye's
			// placeholders, its Button among them.
			Fill(eye);
			typeof(MenuGameState).GetField(name).SetValue(menu, eye);
		}
		Fill(menu);
		// The leaderboard button is one of the placeholders Fill just made; it gets a Text child
		// as its label.
		Child<Text>(menu.LeaderboardSignInShowButton.gameObject, "Label");
		Wire(menu.EyeEasy.Button.gameObject, menu.TestEasyButton);
		Wire(menu.EyeNormal.Button.gameObject, menu.TestMediumButton);
		Wire(menu.EyeHard.Button.gameObject, menu.TestHardButton);
		Wire(menu.EyeHell.Button.gameObject, menu.TestHellButton);
		Wire(menu.EyeContinue.Button.gameObject, menu.ContinueButton);
		// SettingsMenuButton is a GameObject placeholder, which Fill creates inactive, so the next
		// line has to show it.
		Wire(menu.SettingsMenuButton, menu.SettingsButton).transform.SetParent(menu.MainMenuCanvas.transform);
		menu.SettingsMenuButton.SetActive(true);
		Wire(new GameObject("BackButton"), menu.BackFromPlay).transform.SetParent(menu.PlayDifficultyButtons.transform);
		// Each button is a fresh object parented to the menu canvas and wired to its handler.
		foreach (var (name, handler) in new (string, UnityAction)[] { ("PlayButton", menu.Play), ("TutorialButton", menu.PlayTutorial), ("ShareButton", menu.ShareButtonTypes), ("ExitButton", menu.ExitButton) })
			Wire(new GameObject(name), handler).transform.SetParent(menu.MainMenuCanvas.transform);
		// The menu canvas finds the menu scene's camera when that scene loads.
		var getCamera = menu.MainMenuCanvas.AddComponent<GetCamera>();
		getCamera.CameraCanvas = menu.MainMenuCanvas.AddComponent<Canvas>();
		getCamera.CameraObjectUniqueName = "Main Camera";
	}

	static void BuildPlaying(PlayingGameState playing) {
		// Fill runs first so that LevelPlaytimeBarImage exists before it is handed to the bar
		// below.
		Fill(playing);
		playing.LevelPlaytimeBarControl = Child<UIBarControl>(playing.gameObject, "BarControl");
		playing.LevelPlaytimeBarControl.BarImage = playing.LevelPlaytimeBarImage;
		playing.LevelPlaytimeBarTimer = Child<UIBarTimer>(playing.gameObject, "BarTimer");
		playing.LevelPlaytimeBarTimer.Bar = playing.LevelPlaytimeBarControl;
		playing.HealthDamagedTween = Tween<GoTweenSimpleColorGraphic>(Child<Image>(playing.gameObject, "HealthDamaged").gameObject);
		// Makes three health icons, the same number as the player's MaxHealth.
		for (int i = 0; i < 3; i++) Child<Image>(playing.HealthParent, "Health" + i);
		Wire(playing.ShieldButton, playing.UseShield);
		// The pause button sits in the top right corner of the camera's view.
		var rect = playing.PauseButton.AddComponent<RectTransform>();
		// With CameraSize 30 this puts the button at (45, 24). The view is 60 units tall, so the
		// button sits 6 units below the top edge, and x = 45 stays on screen only when the screen
		// is at least 1.5 times as wide as it is tall.
		rect.position = new Vector3(CameraSize * 1.5f, CameraSize * 0.8f, 0f);
		rect.sizeDelta = new Vector2(6f, 6f);
	}

	static void BuildPlayerDead(PlayerDeadGameState dead) {
		// The tweens and blink are assigned before Fill so that Fill does not overwrite them with
		// placeholders.
		dead.PlayerDeadPanelColorTween = Tween<GoTweenSimpleColor>(Child<SpriteRenderer>(dead.gameObject, "PanelColor").gameObject);
		dead.PlayerDeadScreenBlinkQuad = Blink(dead.gameObject, "ScreenBlink");
		Fill(dead);
		Wire(dead.PlayerDeadAnimationInterruptButton, dead.StopAnimationAndReturnLevels);
		Wire(new GameObject("ReplayButton"), dead.Replay).transform.SetParent(dead.GameEndPanel.transform);
		Wire(new GameObject("MenuButton"), dead.BackToMainMenu).transform.SetParent(dead.GameEndPanel.transform);
	}

	static void BuildLevelEnd(LevelEndGameState end) {
		// Fill runs first because the tweens below are added to the panel and texts it creates.
		Fill(end);
		end.TweenScaleGameEndPanel = Tween<GoTweenSimpleScale>(end.GameEndPanel);
		end.TweenColorLevelEndText = Tween<GoTweenSimpleColorGraphic>(end.LevelEndText.gameObject);
		end.TweenColorUnlockText = Tween<GoTweenSimpleColorGraphic>(end.UnlockText.gameObject);
		end.DifficultyEndScreenBlink = Blink(end.gameObject, "ScreenBlink");
		end.DifficultyEndEyeBlink = Blink(end.gameObject, "EyeBlink");
		end.DifficultyEndEyeAnimationClip = new AnimationClip { length = 1f };
		// Each button starts the next difficulty, passed as the enum's int value.
		Wire(end.NormalModeButtonParent, () => end.PlayNextDifficulty((int)GameDifficulty.Medium));
		Wire(end.HardModeButtonParent, () => end.PlayNextDifficulty((int)GameDifficulty.Hard));
		Wire(end.HellModeButtonParent, () => end.PlayNextDifficulty((int)GameDifficulty.Hell));
		Wire(new GameObject("MenuButton"), end.BackToMainMenu).transform.SetParent(end.GameEndPanel.transform);
		Wire(new GameObject("ReplayButton"), end.Replay).transform.SetParent(end.transform);
	}

	// The dials sit on the settings menu, so they take touches only while it is shown.
	static SettingsGameState BuildSettings(SettingsGameState settings) {
		Fill(settings);
		// The dials sit at x = -30 and x = 30, half a view height left and right of the centre.
		settings.MusicVolumeButton = Dial(settings.SettingsMenu, "MusicDial", -CameraSize);
		settings.EffectsVolumeButton = Dial(settings.SettingsMenu, "EffectsDial", CameraSize);
		Wire(new GameObject("BackButton"), settings.BackFromSettings).transform.SetParent(settings.SettingsMenu.transform);
		return settings;
	}

	// A dial left or right of the screen centre; its knob turns between 0 and 270 degrees.
	static RadialSliderButton Dial(GameObject parent, string name, float x) {
		// The knob is made before Fill, so Fill keeps it and only creates the remaining fields,
		// ClickButton included.
		var dial = Child<RadialSliderButton>(parent, name);
		dial.Button = new GameObject("Knob");
		dial.Button.transform.SetParent(dial.transform);
		dial.MinAngle = 0f;
		dial.MaxAngle = 270f;
		Fill(dial);
		var rect = dial.ClickButton.GetComponent<RectTransform>();
		rect.position = new Vector3(x, 0f, 0f);
		rect.sizeDelta = new Vector2(8f, 8f);
		return dial;
	}

	static EyeBlink Blink(GameObject parent, string name) {
		var go = new GameObject(name);
		// The object is inactive before EyeBlink is added, so EyeBlink does not wake yet; the
		// circle's radius and StartBlinkVector are both 40.
		go.SetActive(false);
		go.transform.SetParent(parent.transform);
		go.AddComponent<CircleMeshGenerator>().OuterRadius = 40f;
		var blink = go.AddComponent<EyeBlink>();
		blink.MyCircleMeshGenerator = go.GetComponent<CircleMeshGenerator>();
		blink.TweenPropertyBlink = go.GetComponent<GoTweenSimpleFloatProperty>();
		blink.TweenPropertyBlink.IsPlayingOnAwake = false;
		blink.StartBlinkVector = 40f;
		return blink;
	}

	static void BuildAudio(AudioManager audio) {
		// The effects source sits on the manager itself and the music source on a child, both set
		// before Fill so it keeps them.
		audio.AudioSourceEffects = audio.gameObject.AddComponent<AudioSource>();
		audio.AudioSourceMusic = Child<AudioSource>(audio.gameObject, "Music");
		Fill(audio);
		// MusicClips gets one clip per level (8); each effect list gets 4.
		foreach (var list in new[] { audio.MusicClips, audio.PlayerDeathEffects, audio.LevelFailEffects, audio.LevelEndEffects, audio.LivesLeftClips, audio.DifficultyCompletedClips })
			for (int i = 0; i < (list == audio.MusicClips ? Levels.Length : 4); i++) list.Add(AudioClip.Create("Clip" + i, 60f));
	}

	public static GameObject PlayerPrefab() {
		var player = Engine.CreatePrefab("Player");
		var body = player.AddComponent<Rigidbody2D>();
		// The body is kinematic and the hitbox a trigger, so the player moves by script and only
		// reports overlaps.
		body.isKinematic = true;
		Child<CircleCollider2D>(player, "Hitbox").isTrigger = true;
		player.AddComponent<ActorColliders>();
		Child<PlayerStateIdle>(player, "Idle");
		var actor = player.AddComponent<PlayerActor>();
		actor.MaxHealth = 3;
		actor.InitialInvulnerableTime = 1f;
		actor.MyMainSprite = Child<SpriteRenderer>(player, "Graphics");
		actor.MyGraphics = actor.MyMainSprite.gameObject;
		var control = player.AddComponent<PlayerStandaloneControl>();
		control.AngularVelocity = 90f;
		control.ForwardRadialVelocity = control.BackRadialVelocity = 8f;
		player.AddComponent<PlayerAudioSubscriber>();
		return player;
	}

	//
	// Levels

	static void BuildTutorial() {
		Camera();
		// The tutorial's id is -1, outside the per-difficulty id ranges of the levels.
		new GameObject("LevelSettings").AddComponent<LevelSettings>().LevelID = -1;
		var eye = Eye();
		// The tutorial eye holds a phase that only waits.
		eye.GetComponentInChildren<EyeShootingRotatingRadialActorState>(true).ShootingPhases.Add(new ShootingPhase { IsShooting = false });
		eye.gameObject.SetActive(true);
		new GameObject("Tutorial").AddComponent<Tutorial>();
	}

	static void BuildLevel(int index) {
		Camera();
		// For example, index 5 gives 5 / 2 * 100 + 5 % 2 = 201, the second Hard level.
		var settings = new GameObject("LevelSettings").AddComponent<LevelSettings>();
		// Ids by difficulty, as the anti-cheat expects them: Easy 0.., Normal 100.., Hard 200.., Hell 300..
		settings.LevelID = index / 2 * 100 + index % 2;
		settings.FixedRadius = 20f;
		new GameObject("ParticleParent").AddComponent<ParticleParent>();

		// The index in the name gives each level a distinct bullet prefab.
		var bullet = Engine.CreatePrefab("Bullet" + index);
		bullet.AddComponent<Rigidbody2D>().isKinematic = true;
		bullet.AddComponent<CircleCollider2D>().isTrigger = true;
		bullet.AddComponent<SpriteRenderer>();
		Child<BulletStraight>(bullet, "Straight").Velocity = 12f;
		var actor = bullet.AddComponent<BulletActor>();
		actor.MaxHealth = 1;
		actor.Damage = 1;
		actor.AutodestroyTime = 4f;

		var eye = Eye();
		var shooting = eye.GetComponentInChildren<EyeShootingRotatingRadialActorState>(true);
		var difficulty = index / 2;
		shooting.InitialFireDelay = 0.5f;
		// The numbers scale with difficulty 0 to 3: volleys go from 2 to 5, EndDelay from 1 to 0.4
		// s, directions from 3 to 9, and speed from 12 to 18.
		shooting.ShootingPhases.Add(new ShootingPhase {
			Repetitions = 100, Volleys = 2 + difficulty, ShootDelay = 0.3f, EndDelay = 1f - 0.2f * difficulty, IsShootingToPlayer = true, BulletPrefab = bullet.transform,
			CompositeData = new BulletRadialOffsetCompositeData { DirectionCount = 3 + 2 * difficulty, BulletsPerDirectionCount = 1, AngleBetweenBullets = 10f, InitialVelocity = 12f + 2f * difficulty }
		});
		// Each eye rotation phase adds 20 degrees over 5 seconds.
		shooting.EyeRotatePhases.Add(new FloatChangeData { Type = FloatChangeData.FloatChangeTimeType.FixedChange, FixedChange = 20f, Duration = 5f, Affection = FloatChangeData.FloatChangeAffectionType.Additive });
		// LevelContent runs while the eye is still inactive, so its additions are in place when
		// the eye wakes.
		LevelContent.Build(index, eye, bullet);
		eye.gameObject.SetActive(true);
	}

	/// <summary>
	/// The boss eye, inactive: its pupil with an animator, the tentacle parent, and its two states
	/// (not shooting first, so it waits for PlayingGameState to start it).
	/// </summary>
	public static Eye Eye() {
		var go = Inactive("Eye", null);
		var pupil = new GameObject("Pupil");
		pupil.transform.SetParent(go.transform);
		Child<EyeNotShootingActorState>(go, "NotShooting");
		Child<EyeShootingRotatingRadialActorState>(go, "Shooting");
		var eye = go.AddComponent<Eye>();
		eye.MaxHealth = 1;
		eye.Pupil = pupil.transform;
		eye.PupilAnimatorSM = pupil.AddComponent<Animator>();
		eye.TentacleParent = new GameObject("Tentacles").transform;
		eye.TentacleParent.SetParent(go.transform);
		return eye;
	}

	//
	// Building helpers

	static Camera Camera() {
		// The name matches the CameraObjectUniqueName that the menu canvas's GetCamera looks for,
		// and the tag marks it as the main camera.
		var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		camera.orthographicSize = CameraSize;
		// Placed at z = -10 so that objects at z = 0 lie in front of it.
		camera.transform.position = new Vector3(0f, 0f, -10f);
		return camera;
	}

	public static GameObject Inactive(string name, Transform parent) {
		var go = new GameObject(name);
		go.SetActive(false);
		// With no parent the object stays at the scene root.
		if (parent != null) go.transform.SetParent(parent);
		return go;
	}

	public static T Child<T>(GameObject parent, string name) where T : Component {
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go.AddComponent<T>();
	}

	// A button as the scene wires it: a click calls the handler.
	public static Button Wire(GameObject go, UnityAction onClick) {
		// An existing Button is reused, so wiring the same object twice adds a second listener and
		// not a second component.
		var button = go.GetComponent<Button>() ?? go.AddComponent<Button>();
		button.onClick.AddListener(onClick);
		return button;
	}

	// A tween component that waits to be started, as the UI tweens are set in the editor.
	public static T Tween<T>(GameObject go) where T : GoTweenBaseBehaviour {
		var tween = go.AddComponent<T>();
		// The tween stays idle until code starts it.
		tween.IsPlayingOnAwake = false;
		return tween;
	}

	/// <summary>
	/// Fills the unassigned references that only show something with blank placeholder children,
	/// as a scene holds them: panels (inactive until shown), texts, images, buttons, clips.
	/// </summary>
	public static T Fill<T>(T component) where T : Component {
		// Only public instance fields are filled; private and static ones are left alone.
		foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
			// Fields holding a Unity object are skipped. Fields of other kinds, such as lists or
			// numbers, read as null here but match no type below, so they are left unchanged.
			if (field.GetValue(component) as UnityEngine.Object != null) continue;
			var type = field.FieldType;
			object value = null;
			// A GameObject field gets an inactive child named after the field, so a panel stays
			// hidden until it is shown.
			if (type == typeof(GameObject)) value = Inactive(field.Name, component.transform);
			else if (type == typeof(Text) || type == typeof(Image) || type == typeof(Button) || type == typeof(GraphicRaycaster) || type == typeof(Canvas) || type == typeof(SpriteRenderer))
				value = Child<Component>(component.gameObject, field.Name, type);
			else if (type == typeof(AudioClip)) value = AudioClip.Create(field.Name, 1f);
			else if (type == typeof(Sprite)) value = new Sprite { name = field.Name };
			// Nothing is written for types that have no placeholder.
			if (value != null) field.SetValue(component, value);
		}
		return component;
	}

	/// <summary>
	/// This overload takes the component type at run time, which Fill needs because it only learns
	/// the type from each field.
	/// </summary>
	static T Child<T>(GameObject parent, string name, Type type) where T : Component {
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return (T)go.AddComponent(type);
	}
}
