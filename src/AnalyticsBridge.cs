/*
 * Reports game sessions, tutorial steps, levels, difficulty runs, cheating and game completion as
 * analytics events, and screen views on menu state changes. Start subscribes to GameLogic,
 * PlayingGameState, PausedGameState, AntiCheatBridge and GameplayProgressBridge events, and
 * OnLevelWasLoaded adds tutorial step events. Handlers build colon-separated event names from the
 * current difficulty, level index and level name. Three session fields collect levels started,
 * timer time and hits between difficulty start and its end or abandonment. Every event goes
 * through NewEvent, which can log to the console and send to both GameAnalytics and
 * GoogleAnalyticsBridge.
 */
using UnityEngine;
using System.Collections;
using Advance.StateMachine;

public class AnalyticsBridge : MonoBehaviour {

	private static AnalyticsBridge _instance;

	/// <summary>
	/// Returns the instance Awake registered, else one found in the scene, else a new GameObject
	/// with this component, so callers never get null.
	/// </summary>
	public static AnalyticsBridge Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType<AnalyticsBridge>();

				if (_instance == null)
					_instance = new GameObject("AnalyticsBridge").AddComponent<AnalyticsBridge>();
			}
			
			return _instance;
		}
	}

	[Header("Difficulty session tracking")]
	public int DifficultySessionPassedLevelsCount;
	/// <summary>
	/// Only forward movement of the level playtime timer is added here.
	/// </summary>
	public float DifficultySessionTime;
	public int DifficutySessionHitCount;

	// Separator
	public const string Separator = ":";
	public const string Separator2 = ".";
	
	// Categories
	public const string Category_Session = "Session";
	public const string Subcategory_Session_Started = "Started";
	public const string Subcategory_Session_Terminated = "Terminated";
	
	public const string Category_Tutorial = "Tutorial";
	public const string Subcategory_Tutorial_Start = "Start";
	public const string Subcategory_Tutorial_Right = "Completed";
	
	public const string Category_Level  = "Level";
	public const string Subcategory_Level_Start  = "Start";
	public const string Subcategory_Level_Died  = "Died";
	public const string Subcategory_Level_Finished = "Finished";
	
	public const string Category_Difficulty = "Difficulty";
	public const string Subcategory_Difficulty_Started = "Started";
	public const string Subcategory_Difficulty_Started_New = "New";
	public const string Subcategory_Difficulty_Started_Continue = "Continue";
	public const string Subcategory_Difficulty_Finished = "Finished";
	public const string Subcategory_Difficulty_Abandoned = "Abandoned";
	
	public const string Category_Sharing = "Sharing";
	
	public const string Subcategory_Location_MainMenu = "MainMenu";
	public const string Subcategory_Location_EndDifficulty = "EndDifficulty";
	
	public const string Subcategory_Facebook = "Facebook";
	public const string Subcategory_Twitter = "Twitter";
	
	public const string Category_Cheating = "Cheating";
	public const string Category_GameCompleted = "GameCompleted";
	public const string Subcategory_Cheating_Legal = "Legal";
	public const string Subcategory_Cheating_Cheating = "Cheating";

	public bool IsLoggingCalls = true;
	public bool IsSendingData = true;

	public const string Screen_Quit = "quit";
	public const string Screen_Menu = "menu";
	public const string Screen_Settings = "settings";
	public const string Screen_Paused = "paused";
	public const string Screen_Tutorial = "tutorial";
	public const string Screen_DifficultyEnd = "difficulty_end";

	private void Awake ()
	{
		// The first instance registered keeps its place; later instances are not registered but
		// are not destroyed either.
		if(_instance == null)
		{
			_instance = this;
		}
	}

	void Start ()
	{
		GameLogic.Instance.OnStateChanged.AddListener(OnStateChanged);

		GameLogic.Instance.OnDifficultyStarted.AddListener(OnDifficultyStarted);
		GameLogic.Instance.OnDifficultyCompleted.AddListener(OnDifficultyCompleted);
		GameLogic.Instance.GetGameState<PausedGameState>().OnBackToMainMenu.AddListener(OnDifficultyAbandoned);

		GameLogic.Instance.GetGameState<PlayingGameState>().OnLevelStarted.AddListener(OnLevelStarted);
		GameLogic.Instance.GetGameState<PlayingGameState>().LevelPlaytimeBarTimer.OnTimerChangedValue.AddListener(OnTimerChangedValue);
		AntiCheatBridge.Instance.OnCheated.AddListener(OnCheated);
		GameplayProgressBridge.Instance.OnGameCompleted.AddListener(OnGameCompleted);

		// Sent once per component start, so a new session event needs a new instance.
		NewEvent("Session:Started");
	}

	string GetDifficultyLevelIndexLevelName()
	{
		// For difficulty Easy, RandomLevelIndex 2 and level name "Cave" this gives "Easy:3:Cave";
		// the +1 makes the index 1-based.
		return GameLogic.Instance.CurrentDifficulty.ToString() + AnalyticsBridge.Separator + (GameLogic.Instance.RandomLevelIndex+1).ToString() + AnalyticsBridge.Separator + GameLogic.Instance.LevelNameWithoutIndexAndDifficulty();
	}

	string GetDifficultyLevelIndex()
	{
		// Same example gives "Easy.3", using the dot separator so the pieces stay within one part
		// of a colon-split name.
		return GameLogic.Instance.CurrentDifficulty.ToString() + AnalyticsBridge.Separator2 + (GameLogic.Instance.RandomLevelIndex+1).ToString();
	}

	string GetDifficultyLevelName()
	{
		return GameLogic.Instance.CurrentDifficulty.ToString() + AnalyticsBridge.Separator2 + GameLogic.Instance.LevelNameWithoutIndexAndDifficulty();
	}

	void OnLevelWasLoaded(int level)
	{
		if(GameLogic.Instance.IsInTutorial)
		{
			// Subscribes on each tutorial scene load, and only while GameLogic reports the
			// tutorial.
			Tutorial.Instance.OnTutorialStepStart.AddListener(OnTutorialStepStarted);
			LogScreen(AnalyticsBridge.Screen_Tutorial);
		}
	}

	void OnTutorialStepStarted(TutorialStep step, float time)
	{
		if(step == TutorialStep.Right)
		{
			NewEvent("Tutorial:Start");
		}
		else if(step == TutorialStep.Done)
		{
			// The step time is rounded to a whole number and added as the last name part, for
			// example "Tutorial:Completed:42".
			NewEvent("Tutorial:Completed:" + Mathf.RoundToInt(time));
		}
	}

	void OnLevelStarted()
	{
		DifficultySessionPassedLevelsCount++;
	
		LogScreen(GetDifficultyLevelIndex());
		NewEvent(GetDifficultyLevelName() + ":Start");
	}

	void OnPlayerDied()
	{
		// Ceiling of time×100 divided by 100 rounds up to two decimals, so 12.341 s becomes 1235 /
		// 100 = 12.35.
		NewEvent(GetDifficultyLevelName() + ":Died:", Mathf.CeilToInt(GameLogic.Instance.GetGameState<PlayingGameState>().LevelPlaytimeBarTimer.CurrentTime * 100) / 100f); // rounded to two decimals
	}

	void OnLevelFinished()
	{
		NewEvent(GetDifficultyLevelIndex() + ":Finished");
		NewEvent(GetDifficultyLevelName() + ":Finished");
	}

	void OnApplicationQuit()
	{
		LogScreen(AnalyticsBridge.Screen_Quit);
		NewEvent("Session:Terminated",Time.realtimeSinceStartup);
	}

	void OnStateChanged(AbstractState lastState, AbstractState newState)
	{		
		if(newState is LevelEndGameState)
		{
			OnLevelFinished();
		}
		else if(newState is PlayerDeadGameState)
		{
			OnPlayerDied();
		}
		else if(newState is PlayingGameState && !(lastState is PausedGameState))
		{
			PlayerActor.Instance.OnDamaged.AddListener(OnPlayerHit);
		}
		// A separate if chain, so a state change can both trigger a level event above and log a
		// screen here.
		if(newState is MenuGameState)
		{
			LogScreen(AnalyticsBridge.Screen_Menu);
		}
		else if(newState is SettingsGameState)
		{
			LogScreen(AnalyticsBridge.Screen_Settings);
		}
		else if(newState is PausedGameState)
		{
			LogScreen(AnalyticsBridge.Screen_Paused);
		}
	}

	void OnPlayerHit(int damage)
	{
		DifficutySessionHitCount++;
	}

	void OnTimerChangedValue(float oldValue, float newValue)
	{
		// Decreases such as a timer reset are ignored; 10.0 to 10.5 adds 0.5, 30 to 0 adds
		// nothing.
		if(newValue > oldValue) //it's ticking up
		{
			DifficultySessionTime += newValue - oldValue;
		}
	}

	void OnDifficultyStarted(GameDifficulty gameDifficulty, bool isFromMenu)
	{
		NewEvent(gameDifficulty.ToString() + ":Started:" + (isFromMenu ? Subcategory_Difficulty_Started_New : Subcategory_Difficulty_Started_Continue));

		// Cleared after the start event is sent, beginning a fresh session for the finish or
		// abandon event.
		DifficultySessionPassedLevelsCount = 0;
		DifficultySessionTime = 0;
		DifficutySessionHitCount = 0;
	}

	void OnDifficultyCompleted(GameDifficulty gameDifficulty)
	{
		LogScreen(AnalyticsBridge.Screen_DifficultyEnd + AnalyticsBridge.Separator + gameDifficulty.ToString());
		// For example "Hard:Finished:12:345:7" means 12 levels started, 345 s rounded up, and 7
		// hits.
		NewEvent(gameDifficulty.ToString() + ":Finished:" + DifficultySessionPassedLevelsCount + AnalyticsBridge.Separator + Mathf.CeilToInt(DifficultySessionTime) + AnalyticsBridge.Separator + DifficutySessionHitCount);
	}

	void OnDifficultyAbandoned()
	{
		// Uses the same name parts as GetDifficultyLevelIndexLevelName, followed by the session
		// totals.
		NewEvent(GameLogic.Instance.CurrentDifficulty.ToString() + AnalyticsBridge.Separator + (GameLogic.Instance.RandomLevelIndex+1).ToString() + AnalyticsBridge.Separator + GameLogic.Instance.LevelNameWithoutIndexAndDifficulty() + ":Abandoned:" + DifficultySessionPassedLevelsCount + AnalyticsBridge.Separator + Mathf.CeilToInt(DifficultySessionTime) + AnalyticsBridge.Separator + DifficutySessionHitCount);
	}

	void OnCheated(CheatType cheatType)
	{
		NewEvent(Category_Cheating + Separator + cheatType.ToString() + Separator + SystemInfo.deviceUniqueIdentifier);
	}

	void OnGameCompleted(bool isProgressValid)
	{
		NewEvent(Category_GameCompleted + Separator + (isProgressValid ? Subcategory_Cheating_Legal : Subcategory_Cheating_Cheating) + Separator + SystemInfo.deviceUniqueIdentifier);
	}

	public void LogScreen(string screenName)
	{
		GoogleAnalyticsBridge.Instance.LogScreen(screenName);
	}

	public void NewEvent(string eventName)
	{
		// Console logging and sending are controlled separately, so events can be logged without
		// being sent or the reverse.
		if(IsLoggingCalls)
		{
			Debug.LogWarning("Analytics - Event: \"" + eventName + "\"", gameObject);
		}

		if(IsSendingData)
		{
			StartCoroutine(NewEventCoroutine(eventName));
		}
	}

	public void NewEvent(string eventName, float? eventValue)
	{
		if(IsLoggingCalls)
		{
			Debug.LogWarning("Analytics - Event: \"" + eventName + "\"" + " Value: + \"" + eventValue + "\"", gameObject);
		}

		if(IsSendingData)
		{
			StartCoroutine(NewEventCoroutine(eventName, eventValue));
		}
	}

	/// <summary>
	/// StartCoroutine runs up to the first yield at once, so both SDK calls happen during NewEvent
	/// itself.
	/// </summary>
	private IEnumerator NewEventCoroutine(string eventName)
	{
		GameAnalyticsSDK.GA_Design.NewEvent(eventName);

		GoogleAnalyticsBridge.Instance.NewEvent(eventName);

		yield break;
	}

	private IEnumerator NewEventCoroutine(string eventName, float? eventValue)
	{
		// GameAnalytics receives 0 for a null value, while GoogleAnalyticsBridge receives the
		// nullable value unchanged.
		float valueOrZero = eventValue.HasValue ? eventValue.Value : 0;

		GameAnalyticsSDK.GA_Design.NewEvent(eventName, valueOrZero);

		GoogleAnalyticsBridge.Instance.NewEvent(eventName, eventValue);

		yield break;
	}
}
