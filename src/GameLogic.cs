using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Advance.StateMachine;

/// <summary>
/// Runs the game: the container of the seven game states, the runs of levels per difficulty,
/// unlocks, the interrupted run, pause and the volume settings. Set up in the first scene and
/// kept across scene loads. Instance stays null when a level runs without it.
/// </summary>
public class GameLogic : AbstractStateContainer
{
	public static GameLogic Instance;

	[Header("Levels")]
	public List<LevelData> LevelDataList = new List<LevelData>();
	/// <summary>
	/// A difficulty's levels are shuffled for each run; otherwise they keep their list order.
	/// </summary>
	public bool AreLevelsRandom = true;
	/// <summary>
	/// When set, a run plays these LevelDataList indices in this order.
	/// </summary>
	public bool UseCustomLevelOrder;
	public List<int> CustomLevelOrder = new List<int>();
	public float LevelPlaytimeSeconds = 30f;
	/// <summary>
	/// How many levels a death sends the player back, per difficulty.
	/// </summary>
	public List<int> LevelReturnPerDifficulty = new List<int>() { 0, 1, 1, 2 };
	public float NextLevelDelay = 2f;
	public float ReturnDisplayTime = 1f;
	public List<string> DifficultyNames = new List<string>() { "Easy", "Normal", "Hard", "Hell" };

	[Header("Scenes")]
	public string MainMenuSceneName = "MainMenuScene";
	public string TutorialSceneName = "TutorialScene";
	public string EndDifficultySceneName = "EndDifficultyScene";

	[Header("Player")]
	public GameObject PlayerPrefab;
	public bool IsPausable = true;

	[Header("Volume")]
	public float MusicVolume = 1f;
	public float EffectsVolume = 1f;

	[HideInInspector]
	public GameDifficulty CurrentDifficulty;
	[HideInInspector]
	public GameDifficulty MaximumUnlockedDifficulty;
	/// <summary>
	/// -1 until a difficulty is completed.
	/// </summary>
	[HideInInspector]
	public int MaximumCompletedDifficulty = -1;
	/// <summary>
	/// The place of the current level in the run.
	/// </summary>
	[HideInInspector]
	public int RandomLevelIndex;
	[HideInInspector]
	public bool IsInTutorial;
	[HideInInspector]
	public bool IsInReturning;
	[HideInInspector]
	public bool IsInPlayingLevel;
	[HideInInspector]
	public bool IsInEndDifficulty;

	public SafeEvent OnLevelStarted = new SafeEvent();
	public SafeEvent OnLevelCompleted = new SafeEvent();
	public SafeEvent OnSavingGame = new SafeEvent();
	public SafeEvent OnQuittingGame = new SafeEvent();
	public SafeEvent<bool> OnPausedDetails = new SafeEvent<bool>();
	public SafeEvent<GameDifficulty, bool> OnDifficultyStarted = new SafeEvent<GameDifficulty, bool>();
	public SafeEvent<GameDifficulty> OnDifficultyCompleted = new SafeEvent<GameDifficulty>();

	private const string PPKey_MaximumUnlockedDifficulty = "MaximumUnlockedDifficulty";
	private const string PPKey_MaximumCompletedDifficulty = "MaximumCompletedDifficulty";
	private const string PPKey_TutorialPassed = "TutorialPassed";
	private const string PPKey_MusicVolume = "MusicVolume";
	private const string PPKey_EffectsVolume = "EffectsVolume";
	private const string PPKey_InterruptedDifficulty = "InterruptedDifficulty";
	private const string PPKey_InterruptedLevelIndex = "InterruptedLevelIndex";
	private const string PPKey_InterruptedLevelOrder = "InterruptedLevelOrder";

	/// <summary>
	/// LevelDataList indices of the run's levels, in play order.
	/// </summary>
	private List<int> _levelOrder = new List<int>();
	private bool _isLoadingLevel;
	private bool _isTutorialFromEasy;

	public float CurrentLevelPlayingTime
	{
		get { return GetGameState<PlayingGameState>().LevelPlayingTime; }
	}

	public override void Awake()
	{
		// Set before the states start, since many components read it in their Start.
		Instance = this;
		DontDestroyOnLoad(gameObject);

		MaximumUnlockedDifficulty = (GameDifficulty)PlayerPrefs.GetInt(PPKey_MaximumUnlockedDifficulty, 0);
		MaximumCompletedDifficulty = PlayerPrefs.GetInt(PPKey_MaximumCompletedDifficulty, -1);
		MusicVolume = PlayerPrefs.GetFloat(PPKey_MusicVolume, MusicVolume);
		EffectsVolume = PlayerPrefs.GetFloat(PPKey_EffectsVolume, EffectsVolume);

		base.Awake();

		PlayingGameState playing = GetGameState<PlayingGameState>();
		playing.OnLevelStarted.AddListener(OnLevelStarted.Invoke);
		playing.LevelPlaytimeBarTimer.TotalTime = LevelPlaytimeSeconds;
	}

	void Start()
	{
		SettingsGameState settings = GetGameState<SettingsGameState>();
		settings.MusicVolumeButton.SetValue(MusicVolume);
		settings.EffectsVolumeButton.SetValue(EffectsVolume);
		settings.MusicVolumeButton.OnValueChanged.AddListener(SetMusicVolume);
		settings.EffectsVolumeButton.OnValueChanged.AddListener(SetEffectsVolume);

		if (AudioManager.Instance != null)
			AudioManager.Instance.AudioSourceEffects.volume = EffectsVolume;

		// The menu's leaderboard button shows whether the leaderboard sign-in succeeded.
		LeaderboardsBridge leaderboards = FindObjectOfType<LeaderboardsBridge>();
		if (leaderboards != null)
			leaderboards.OnAuthenticateChanged.AddListener(GetGameState<MenuGameState>().OnAuthenticateChanged);
	}

	private void SetMusicVolume(float volume)
	{
		MusicVolume = volume;
		if (AudioManager.Instance != null)
			AudioManager.Instance.AudioSourceMusic.volume = volume;
		PlayerPrefs.SetFloat(PPKey_MusicVolume, volume);
		PlayerPrefs.Save();
	}

	private void SetEffectsVolume(float volume)
	{
		EffectsVolume = volume;
		if (AudioManager.Instance != null)
			AudioManager.Instance.AudioSourceEffects.volume = volume;
		PlayerPrefs.SetFloat(PPKey_EffectsVolume, volume);
		PlayerPrefs.Save();
	}

	//
	// Runs of levels

	public void RandomLevelStart(GameDifficulty difficulty)
	{
		List<int> order = UseCustomLevelOrder
			? new List<int>(CustomLevelOrder)
			: Enumerable.Range(0, LevelDataList.Count).Where(i => LevelDataList[i].Difficulty == difficulty).ToList();
		if (order.Count == 0)
		{
			Debug.LogError("No levels for difficulty " + difficulty);
			return;
		}

		if (AreLevelsRandom && !UseCustomLevelOrder)
		{
			for (int i = order.Count - 1; i > 0; i--)
			{
				int j = Random.Range(0, i + 1);
				int swap = order[i];
				order[i] = order[j];
				order[j] = swap;
			}
		}

		CurrentDifficulty = difficulty;
		_levelOrder = order;
		RandomLevelIndex = 0;
		// A new run replaces the saved one.
		DeleteInterruptedState();
		OnDifficultyStarted.Invoke(difficulty, true);
		LoadRunLevel();
	}

	public int GetGameplayLevelIndex()
	{
		return RandomLevelIndex;
	}

	/// <summary>
	/// The current level's index in LevelDataList, or -1 outside a run's level.
	/// </summary>
	public int GetCurrentLevelIndex()
	{
		if (!IsInPlayingLevel || IsInTutorial || RandomLevelIndex >= _levelOrder.Count)
			return -1;

		return _levelOrder[RandomLevelIndex];
	}

	public bool AreThereMoreLevels()
	{
		return RandomLevelIndex < _levelOrder.Count - 1;
	}

	public int GetCurrentLevelReturn()
	{
		return LevelReturnPerDifficulty[(int)CurrentDifficulty];
	}

	public string GetDifficultyName(GameDifficulty difficulty)
	{
		return DifficultyNames[(int)difficulty];
	}

	/// <summary>
	/// The scene name without its number and difficulty parts, e.g. "Easy_03_Spiral" gives
	/// "Spiral".
	/// </summary>
	public string LevelNameWithoutIndexAndDifficulty()
	{
		int levelIndex = GetCurrentLevelIndex();
		if (levelIndex < 0)
			return "";

		var difficultyNames = System.Enum.GetNames(typeof(GameDifficulty)).Concat(DifficultyNames);
		var parts = LevelDataList[levelIndex].Name.Split('_', ' ', '-')
			.Where(p => p.Length > 0 && !p.All(char.IsDigit) && !difficultyNames.Contains(p, System.StringComparer.OrdinalIgnoreCase));
		return string.Join("_", parts);
	}

	private void LoadRunLevel()
	{
		IsInTutorial = false;
		IsInEndDifficulty = false;
		IsInPlayingLevel = true;
		LoadLevelScene(LevelDataList[_levelOrder[RandomLevelIndex]].Name);
	}

	private void LoadLevelScene(string sceneName)
	{
		Time.timeScale = 1f;
		_isLoadingLevel = true;
		Application.LoadLevel(sceneName);
	}

	/// <summary>
	/// A loaded level is played; after a death the return is shown first, with the level it went
	/// back to, before the level plays again.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		if (!_isLoadingLevel)
			return;

		_isLoadingLevel = false;
		ChangeState<PlayingGameState>();
		if (IsInReturning)
			StartCoroutine("ReturnCoroutine");
	}

	private IEnumerator ReturnCoroutine()
	{
		yield return new WaitForSeconds(ReturnDisplayTime);

		IsInReturning = false;
		ChangeState<PlayingGameState>();
	}

	/// <summary>
	/// Goes on to the next level after NextLevelDelay when goToNextLevel is set. After the last
	/// level the difficulty is completed instead.
	/// </summary>
	public void LevelCompleted(bool goToNextLevel)
	{
		OnLevelCompleted.Invoke();
		LevelManager.UpdateLevelPassed(GetCurrentLevelIndex() + 1);

		if (!AreThereMoreLevels())
		{
			CompleteDifficulty(CurrentDifficulty);
		}
		else if (goToNextLevel)
		{
			StartCoroutine("NextLevelCoroutine");
		}
		else
		{
			RandomLevelIndex++;
		}
	}

	/// <summary>
	/// The run moves on only when the next level loads, so the level end (analytics among others)
	/// still sees the level just finished. A replay from the level end keeps the level.
	/// </summary>
	private IEnumerator NextLevelCoroutine()
	{
		yield return new WaitForSeconds(NextLevelDelay);

		if (!(CurrentState is LevelEndGameState))
			yield break;

		RandomLevelIndex++;
		LoadRunLevel();
	}

	/// <summary>
	/// Listeners of OnDifficultyCompleted still see the old MaximumCompletedDifficulty.
	/// </summary>
	private void CompleteDifficulty(GameDifficulty difficulty)
	{
		if (difficulty < GameDifficulty.Hell && MaximumUnlockedDifficulty <= difficulty)
		{
			MaximumUnlockedDifficulty = difficulty + 1;
		}

		OnDifficultyCompleted.Invoke(difficulty);
		MaximumCompletedDifficulty = Mathf.Max(MaximumCompletedDifficulty, (int)difficulty);

		PlayerPrefs.SetInt(PPKey_MaximumUnlockedDifficulty, (int)MaximumUnlockedDifficulty);
		PlayerPrefs.SetInt(PPKey_MaximumCompletedDifficulty, MaximumCompletedDifficulty);
		DeleteInterruptedState();
		PlayerPrefs.Save();
	}

	public void LoadEndDifficulty()
	{
		IsInEndDifficulty = true;
		IsInPlayingLevel = false;
		Application.LoadLevel(EndDifficultySceneName);
	}

	/// <summary>
	/// Sends the run back GetCurrentLevelReturn() levels, never before the first, and plays it
	/// again; in the tutorial, the tutorial starts again. Only from the death screen, which a
	/// replay or the menu may have left before the return's timer ends.
	/// </summary>
	public void PlayerDiedLevelReturn()
	{
		if (!(CurrentState is PlayerDeadGameState))
			return;

		if (IsInTutorial)
		{
			LoadLevelScene(TutorialSceneName);
			return;
		}

		RandomLevelIndex = Mathf.Max(RandomLevelIndex - GetCurrentLevelReturn(), 0);
		IsInReturning = true;
		LoadRunLevel();
	}

	public void ReloadCurrentLevel()
	{
		IsInReturning = false;
		if (IsInTutorial)
			LoadLevelScene(TutorialSceneName);
		else
			LoadRunLevel();
	}

	//
	// Tutorial

	public void LoadTutorialLevel(bool fromEasy)
	{
		_isTutorialFromEasy = fromEasy;
		CurrentDifficulty = GameDifficulty.Easy;
		IsInTutorial = true;
		IsInPlayingLevel = true;
		IsInEndDifficulty = false;
		LoadLevelScene(TutorialSceneName);
	}

	public bool IsTutorialPassedFromEasy()
	{
		return PlayerPrefs.GetInt(PPKey_TutorialPassed, 0) == 1;
	}

	/// <summary>
	/// Called by the tutorial when it is done: from Easy the Easy run starts, else the main menu.
	/// </summary>
	public void TutorialPassed()
	{
		PlayerPrefs.SetInt(PPKey_TutorialPassed, 1);
		PlayerPrefs.Save();

		if (_isTutorialFromEasy)
			RandomLevelStart(GameDifficulty.Easy);
		else
			LoadMainMenu();
	}

	//
	// Interrupted run

	/// <summary>
	/// Saves the run at the current level (a death saves it before the return), then tells the
	/// bridges to save theirs; a finished run is not saved, and a quit on the death screen keeps
	/// the death's save, made before the bridges trimmed their lists. Quitting also raises
	/// OnQuittingGame.
	/// </summary>
	public void SaveInterruptedState(bool isQuitting)
	{
		bool isAtLevelEnd = CurrentState is LevelEndGameState;
		bool isDeathSaved = isQuitting && CurrentState is PlayerDeadGameState;
		if (IsInPlayingLevel && !IsInTutorial && !isDeathSaved && !(isAtLevelEnd && !AreThereMoreLevels()))
		{
			PlayerPrefs.SetInt(PPKey_InterruptedDifficulty, (int)CurrentDifficulty);
			// Between two levels the run goes on with the next one.
			PlayerPrefs.SetInt(PPKey_InterruptedLevelIndex, isAtLevelEnd ? RandomLevelIndex + 1 : RandomLevelIndex);
			PlayerPrefs.SetString(PPKey_InterruptedLevelOrder, string.Join(",", _levelOrder));
			OnSavingGame.Invoke();
		}

		if (isQuitting)
			OnQuittingGame.Invoke();

		PlayerPrefs.Save();
	}

	public bool HasInterruptedState()
	{
		return PlayerPrefs.HasKey(PPKey_InterruptedLevelOrder);
	}

	public string GetPausedDifficultyName()
	{
		return GetDifficultyName((GameDifficulty)PlayerPrefs.GetInt(PPKey_InterruptedDifficulty));
	}

	public void LoadInterruptedState()
	{
		CurrentDifficulty = (GameDifficulty)PlayerPrefs.GetInt(PPKey_InterruptedDifficulty);
		_levelOrder = PlayerPrefs.GetString(PPKey_InterruptedLevelOrder).Split(',').Select(int.Parse).ToList();
		RandomLevelIndex = PlayerPrefs.GetInt(PPKey_InterruptedLevelIndex);
		OnDifficultyStarted.Invoke(CurrentDifficulty, false);
		LoadRunLevel();
	}

	private void DeleteInterruptedState()
	{
		PlayerPrefs.DeleteKey(PPKey_InterruptedDifficulty);
		PlayerPrefs.DeleteKey(PPKey_InterruptedLevelIndex);
		PlayerPrefs.DeleteKey(PPKey_InterruptedLevelOrder);
	}

	void OnApplicationQuit()
	{
		SaveInterruptedState(true);
	}

	//
	// Pause and menu

	public void Pause()
	{
		if (!(CurrentState is PlayingGameState) || !ChangeState<PausedGameState>())
			return;

		Time.timeScale = 0f;
		PausableBehaviour.SetPauseAll(true);
	}

	public void Unpause()
	{
		if (!(CurrentState is PausedGameState))
			return;

		Time.timeScale = 1f;
		PausableBehaviour.SetPauseAll(false);
		ChangeState<PlayingGameState>();
	}

	public void TogglePause()
	{
		if (CurrentState is PausedGameState)
			Unpause();
		else
			Pause();
	}

	public void LoadMainMenu()
	{
		StopCoroutine("NextLevelCoroutine");
		StopCoroutine("ReturnCoroutine");
		_isLoadingLevel = false;
		IsInTutorial = false;
		IsInReturning = false;
		IsInPlayingLevel = false;
		IsInEndDifficulty = false;
		Time.timeScale = 1f;
		PausableBehaviour.SetPauseAll(false);

		ChangeState<MenuGameState>();
		Application.LoadLevel(MainMenuSceneName);
	}
}
