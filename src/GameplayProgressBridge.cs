/*
 * Stores progress for each difficulty and level in obscured prefs: the pass count, the playtime
 * summed over deaths, and the local time of the last pass. Each key is a prefix, then the
 * difficulty name, then the level index. While the game is not yet completed, Start subscribes to
 * level completion, difficulty completion and state changes. Completing Hard sets GameCompleted
 * and raises OnGameCompleted with a validity that combines the cheat flag and the per-level
 * checks. OnGameCompletedNoCheck fires on each Hard completion, completed or not, and the getters
 * rebuild LevelGameplayData for reporting.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;

/// <summary>
/// Stats for one level on one difficulty; LastPassTime holds PPValue_InvalidTime when no pass has
/// been stored.
/// </summary>
public struct LevelGameplayData
{
    public int PassCount;
    public float DeadPlaytime;
    public string LastPassTime;

    public LevelGameplayData(int passCount, float deadPlaytime, string lastPassTime)
    {
        this.PassCount = passCount;
        this.DeadPlaytime = deadPlaytime;
        this.LastPassTime = lastPassTime;
    }
}

public class GameplayProgressBridge : MonoBehaviour {

    public static GameplayProgressBridge Instance;
    public bool ClearProgressOnStart;

	public SafeEvent<bool> OnGameCompleted = new SafeEvent<bool>();
	public SafeEvent OnGameCompletedNoCheck = new SafeEvent();
    ObscuredString PPKey_LevelsPassedCountPrefix = "LevelsPassedCount";
    ObscuredString PPKey_LevelsPlaytimePrefix = "LevelsPlaytime";

    ObscuredString PPKey_LevelsCompletedLocalTimePrefix = "LevelsCompletedLocalTime";

    ObscuredString PPKey_GameCompleted = "GameCompleted";

    /// <summary>
    /// Default returned for a missing timestamp, and compared against it to detect a level that was
    /// never passed.
    /// </summary>
    ObscuredString PPValue_InvalidTime = "invalid time";

    string PPKey_LevelsPassed(int levelIndex)
    {
        return PPKey_LevelsPassedCountPrefix + levelIndex;
    }
    public bool DidCompleteGame
    {
        get
        {
            return ObscuredPrefs.GetBool(PPKey_GameCompleted, false);
        }
    }

    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        if (ClearProgressOnStart)
        {
            Debug.LogError("CLEAR GAMEPLAY PROGRESS IS ON");
            ClearProgress();
        }

        // GameCompleted is checked only here, so once it is set, later sessions record no more
        // stats.
        if (!DidCompleteGame)
        {
        
            GameLogic.Instance.OnLevelCompleted.AddListener(OnLevelCompleted);
            GameLogic.Instance.OnDifficultyCompleted.AddListener(OnDifficultyCompleted);
            GameLogic.Instance.OnStateChanged.AddListener(OnStateChanged);
        }

		// Registered whatever the completion state, so OnGameCompletedNoCheck fires on every Hard
		// completion.
		GameLogic.Instance.OnDifficultyCompleted.AddListener((t)=>{
            if(t==GameDifficulty.Hard)
            {
                OnGameCompletedNoCheck.Invoke();
            }

			});


    }

    void ClearProgress()
    {
        ObscuredPrefs.DeleteKey(PPKey_GameCompleted);
        // Casting d to GameDifficulty relies on the enum values running 0 to count−1.
        for (int d = 0; d < Enum.GetValues(typeof(GameDifficulty)).Length; d++)
        {
            string difficulty = ((GameDifficulty)d).ToString();

            for (int i = 0; i < GameLogic.Instance.LevelDataList.Count; i++)
            {

                ObscuredPrefs.DeleteKey(PPKey_LevelsPassedCountPrefix + difficulty + i);

                ObscuredPrefs.DeleteKey(PPKey_LevelsPlaytimePrefix + difficulty + i);

                ObscuredPrefs.DeleteKey(PPKey_LevelsCompletedLocalTimePrefix + difficulty + i);

            }
          
        }
    }

	void OnStateChanged(Advance.StateMachine.AbstractState oldState, Advance.StateMachine.AbstractState newState)
	{
		if(newState is PlayingGameState)
		{
            PlayerActor.Instance.OnDied.AddListener(OnPlayerDied);
		}
	}
    void OnPlayerDied()
    {
        GameDifficulty difficulty = GameLogic.Instance.CurrentDifficulty;
        int levelIndex = GameLogic.Instance.GetCurrentLevelIndex();


		// Example: on Medium at level 3, the key is LevelsPlaytimeMedium3, and this death's
		// CurrentLevelPlayingTime is added to the stored sum.
		string key = PPKey_LevelsPlaytimePrefix+ difficulty.ToString() + levelIndex;
		float gameplayTime = ObscuredPrefs.GetFloat(key, 0);
		gameplayTime += GameLogic.Instance.CurrentLevelPlayingTime;


		ObscuredPrefs.SetFloat( key, gameplayTime);

        Debug.LogError("Gameplay Progress Update: Gameplay Time= "+ difficulty + " "+levelIndex +" time="+gameplayTime);
		// The data is flushed right away, so it is kept even if the app quits before the next
		// save.
		ObscuredPrefs.Save();
    }

    void OnLevelCompleted()
    {

		GameDifficulty difficulty = GameLogic.Instance.CurrentDifficulty;
		int levelIndex = GameLogic.Instance.GetCurrentLevelIndex();

		// An index of -1 means there is no current level, so nothing is recorded.
		if(levelIndex == -1)
			return;
		
		string key = PPKey_LevelsPassedCountPrefix+difficulty.ToString()+levelIndex;
        int passCount = ObscuredPrefs.GetInt(key, 0);
       

        passCount++;
		ObscuredPrefs.SetInt(key, passCount);

        Debug.LogError("ON LEVEL COMPLETED " + levelIndex);
		// Uses device local time, not UTC.
		string dateTimeNow = System.DateTime.Now.ToString("dd.MM.yyyy - H:mm:ss");

        ObscuredPrefs.SetString(PPKey_LevelsCompletedLocalTimePrefix + difficulty.ToString() + levelIndex, dateTimeNow);

        Debug.LogError("Gameplay Progress Update: level passed="+ levelIndex+ " count="+passCount+" datetime= "+dateTimeNow);

        ObscuredPrefs.Save();
	
    }

    /// <summary>
    /// Covers every difficulty and every level index; keys that are missing read back as 0 passes,
    /// 0 s and PPValue_InvalidTime.
    /// </summary>
    public Dictionary<GameDifficulty, List<LevelGameplayData>> GetGameplayDataPerDifficulty()
    {
        Dictionary<GameDifficulty, List<LevelGameplayData>> data =
            new Dictionary<GameDifficulty,List<LevelGameplayData>>();
        
        for (int d = 0; d < Enum.GetValues(typeof(GameDifficulty)).Length; d++)
        {
            List<LevelGameplayData> difData = new List<LevelGameplayData>();
            GameDifficulty difficulty = (GameDifficulty)d;
            
            string diffKey = difficulty.ToString();

            for (int levelIndex = 0; levelIndex < GameLogic.Instance.LevelDataList.Count; levelIndex++)
            {
                int passCount = ObscuredPrefs.GetInt(PPKey_LevelsPassedCountPrefix + diffKey + levelIndex, 0);
                float time = ObscuredPrefs.GetFloat(PPKey_LevelsPlaytimePrefix + diffKey + levelIndex, 0);


                string lastPassed = ObscuredPrefs.GetString(PPKey_LevelsCompletedLocalTimePrefix + diffKey + levelIndex, PPValue_InvalidTime);

                
                difData.Add(new LevelGameplayData(passCount, time, lastPassed));
            }
            
            data.Add(difficulty, difData);
        }
        
        
        return data;
    }


    public LevelGameplayData GetGameplayDataForCurrentLevel()
    {
        GameDifficulty difficulty = GameLogic.Instance.CurrentDifficulty;
        string diffKey = difficulty.ToString();
        int levelIndex = GameLogic.Instance.GetCurrentLevelIndex();

        int passCount = ObscuredPrefs.GetInt(PPKey_LevelsPassedCountPrefix + diffKey + levelIndex, 0);
        float time = ObscuredPrefs.GetFloat(PPKey_LevelsPlaytimePrefix + diffKey + levelIndex, 0);

        string lastPassed = ObscuredPrefs.GetString(PPKey_LevelsCompletedLocalTimePrefix + diffKey + levelIndex, PPValue_InvalidTime);
        return new LevelGameplayData(passCount, time, lastPassed);
    }



    /// <summary>
    /// True only when no cheat flag was ever set and every level of Easy to Hard has at least one
    /// pass in its difficulty with a stored timestamp.
    /// </summary>
    public bool IsProgressValid
    {
        get
        {
            return !AntiCheatBridge.Instance.DidCheat && IsProgressByLevelsValid;
        }
    }

    public bool IsProgressByLevelsValid
    {
        get
        {
			
            // Checked when Hard is completed, so Hell, which comes after it, does not count.
            for(int d = 0; d <= (int)GameDifficulty.Hard; d++)
            {
                string difficulty = ((GameDifficulty)d).ToString();

                for (int i = 0; i < GameLogic.Instance.LevelDataList.Count; i++)
                {
                    // Each difficulty plays only its own levels of LevelDataList.
                    if (GameLogic.Instance.LevelDataList[i].Difficulty != (GameDifficulty)d)
                        continue;

                    // A level with no stored passes fails here.
                    int passCount = ObscuredPrefs.GetInt(PPKey_LevelsPassedCountPrefix + difficulty + i);
                    if (passCount <= 0)
                        return false;

                    string lastPass = ObscuredPrefs.GetString(PPKey_LevelsCompletedLocalTimePrefix + difficulty + i, PPValue_InvalidTime);
                    if (lastPass.Equals(PPValue_InvalidTime))
                        return false;

                }

            }
            return true;
        }
    }


    void OnDifficultyCompleted(GameDifficulty gameDifficulty)
    {
        // Read before GameCompleted is written, and it depends only on the cheat flag and the
        // stored pass data.
        bool valid = IsProgressValid;
        Debug.LogError("IS PROGRESS VALID: "+valid);

        Debug.LogError("Gameplay progress: completed difficulty: "+gameDifficulty);

		if(gameDifficulty == GameDifficulty.Hard)
        {
            ObscuredPrefs.SetBool(PPKey_GameCompleted, true);
			OnGameCompleted.Invoke(valid);
        }
    }
}
