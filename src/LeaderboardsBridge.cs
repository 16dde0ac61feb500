/*
 * Builds a score for each difficulty from level results and reports it to the Social leaderboard
 * when the difficulty is completed. The running score restarts with each level started outside the
 * tutorial, and pickups add to it. Completing a level adds a pass score, reduced by how often that
 * level was started, plus a turning bonus, and stores the rounded result. A death adds a time
 * penalty and drops the latest stored level scores. Progress goes to PlayerPrefs on save and is
 * read back when a difficulty resumes, or cleared when it starts anew.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Advance.StateMachine;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderboardsBridge : MonoBehaviour
{
    private static LeaderboardsBridge _instance;
    /// <summary>
    /// Falls back to a scene search, then creates a new GameObject carrying this component if none
    /// is found.
    /// </summary>
    public static LeaderboardsBridge Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<LeaderboardsBridge>();
                if (_instance == null)
                {
                    _instance = new GameObject("LeaderboardsBridge")
                        .AddComponent<LeaderboardsBridge>();
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// Indexed by (int)difficulty, as are ScorePerLevelPassed, the pickup lists,
    /// ScorePerCirclePassed and ScorePerDeathTime, so each list needs an entry for every difficulty
    /// that is played.
    /// </summary>
    public List<string> Leaderboard_ID_Difficulty = new List<string>{ "1", "2", "3" };
    public const string Leaderboard_ID_Daily = "TODO4";

    /// <summary>
    /// Saved level scores use this key plus the entry index, such as interrupt_score0 and
    /// interrupt_score1, and their count is kept under PPKey_PreInterruptLevelCount.
    /// </summary>
    public const string PPKey_PreInterruptScore = "interrupt_score";
    public const string PPKey_PreInterruptLevelCount = "interrupt_level";
    public const string PPKey_LevelStartedCount_Count = "level_started_count_number";
    public const string PPKey_LevelStartedCount_ValuesPrefix = "level_started_count_values";
    public const string PPKey_ScorePerDeath = "death_score";

    [Header("Current Score")]
    public float CurrentScore;

    /// <summary>
    /// Total turning in the current level, kept as a positive amount for each direction.
    /// </summary>
    public float LevelAngleMovementRight;
    public float LevelAngleMovementLeft;
    public int PassingLevelCount;

    [Header("Scores Per Levels")]
    public List<int> ScoresPerLevelsPassed = new List<int>();


    /// <summary>
    /// Running sum of death penalties for the difficulty. With the default ScorePerDeathTime
    /// entries, each death lowers it.
    /// </summary>
    public float ScorePerDeath;

    /// <summary>
    /// Start count for each gameplay level index, which sets the pass-score reduction in
    /// GetScorePerLevelPassed.
    /// </summary>
    public List<int> LevelStartedCount = new List<int>();

    [Header("LevelGameplay")]
    public List<float> GameplayScoreReductionPerDeath = new List<float> { 1f, 0.8f, 0.6f, 0.4f, 0.2f, 0.1f };
    public List<float> ScorePerLevelPassed = new List<float> { 100, 200, 500 };

    public List<float> ScorePerSecondsInDeath = new List<float> { -2f, -1.5f, -1f };

    [Header("Pickups")]
    public List<float> ScorePerShieldPickup = new List<float> { 10, 20, 40 };
    public List<float> ScorePerShieldUse = new List<float> { 5, 10, 15 };

    public List<float> ScorePerBulletPickup = new List<float> { 15, 30, 45 };

    [Header("Movement")]
    public List<float> ScorePerCirclePassed = new List<float> { 10, 20, 30 };

    [Header("Death")]
    public List<float> ScorePerDeathTime = new List<float> { -2f, -1.5f, -1f };
    
    void Awake()
    {
        // A second component does not replace an instance that is already set.
        if (_instance == null)
        {
            _instance = this;
        }
    }

    void Start()
    {
        GameLogic.Instance.OnStateChanged.AddListener(OnStateChanged);
        GameLogic.Instance.OnLevelStarted.AddListener(OnLevelStarted);
        GameLogic.Instance.OnLevelCompleted.AddListener(OnLevelCompleted);

        GameLogic.Instance.OnSavingGame.AddListener(OnSavingGame);

        GameLogic.Instance.OnDifficultyStarted.AddListener(OnDifficultyStarted);
        GameLogic.Instance.OnDifficultyCompleted.AddListener(OnDifficultyCompleted);
    }

    private void OnStateChanged(AbstractState oldState, AbstractState newState)
    {
        // Resuming from PausedGameState does not subscribe again.
        if (newState is PlayingGameState && !(oldState is PausedGameState))
        {
            PlayerActor.Instance.OnAngleChange.AddListener(OnPlayerAngleChange);
            PlayerActor.Instance.OnBulletPickup.AddListener(OnBulletPickup);
            PlayerActor.Instance.OnShieldPickup.AddListener(OnShieldPickup);
            PlayerActor.Instance.OnDied.AddListener(OnPlayerDied);
        }
    }




    private void OnPlayerAngleChange(float change)
    {
        if (change < 0)
        {
            LevelAngleMovementLeft += -change;
        }
        else
        {
            LevelAngleMovementRight += change;
        }
    }
    private void OnBulletPickup()
    {
        CurrentScore += ScorePerBulletPickup[(int) GameLogic.Instance.CurrentDifficulty];
    }
    private void OnShieldPickup()
    {
        CurrentScore += ScorePerShieldPickup[(int)GameLogic.Instance.CurrentDifficulty];
    }
    private void OnShieldSpent()
    {
        CurrentScore += ScorePerShieldUse[(int) GameLogic.Instance.CurrentDifficulty];
    }
    private void OnPlayerDied()
    {
        float levelPlayingTime = GameLogic.Instance.GetGameState<PlayingGameState>().LevelPlayingTime;
        // Penalty for the unplayed rest of the level: with 30 level seconds, a LevelPlayingTime of
        // 12 and difficulty 0, (30 − 12) × −2 adds −36.
        ScorePerDeath += (GameLogic.Instance.LevelPlaytimeSeconds - levelPlayingTime) * ScorePerDeathTime[(int)GameLogic.Instance.CurrentDifficulty];
        RemovePassedScoreEntries();
    }

    private void ResetScore()
    {
        CurrentScore = 0f;
        LevelAngleMovementLeft = 0f;
        LevelAngleMovementRight = 0f;

        ScorePerDeath = 0;
        ScoresPerLevelsPassed.Clear();

        // Stored score entries are left in place, but zeroing their count makes LoadScore read
        // none of them.
        PlayerPrefs.SetInt(PPKey_PreInterruptLevelCount, 0);
        PlayerPrefs.SetFloat(PPKey_ScorePerDeath, 0);

        PlayerPrefs.SetInt(PPKey_LevelStartedCount_Count, 0);
        // Stored start counts are zeroed while the list still has its length, before the list is
        // cleared.
        for (int i = 0; i < LevelStartedCount.Count; i++)
        {
            PlayerPrefs.SetInt(PPKey_LevelStartedCount_ValuesPrefix + i, 0);
        }
        LevelStartedCount.Clear();
    }

    private void OnDifficultyStarted(GameDifficulty difficulty, bool isAnew)
    {
        Debug.LogError("________________________________OnDifficultyStarted " + difficulty + " " + isAnew);
        if (!isAnew)
        {
            LoadScore();
        }
        else
        {
            ResetScore();
        }
    }

    private void OnDifficultyCompleted(GameDifficulty difficulty)
    {
        // Example: a ScorePerDeath of −36.4 rounds to −36, and level scores 100 and 160 bring the
        // total to 224.
        int score = Mathf.RoundToInt(ScorePerDeath);

        for (int i = 0; i < ScoresPerLevelsPassed.Count; i++)
        {
            score += ScoresPerLevelsPassed[i];
        }

        Debug.LogError("TODO: report total score " + score);

        ReportScore(score, Leaderboard_ID_Difficulty[(int)difficulty]);
    }

    private void OnLevelStarted()
    {
        if (GameLogic.Instance.IsInTutorial)
        {
            return;
        }

        int gamePlayLevelIndex = GameLogic.Instance.GetGameplayLevelIndex();
        // Add appends, so the new count lands at gamePlayLevelIndex only when that index equals
        // Count, as happens when levels are reached in order.
        if (LevelStartedCount.Count <= gamePlayLevelIndex)
        {
            LevelStartedCount.Add(1);
        }
        else
        {
            LevelStartedCount[gamePlayLevelIndex]++;
        }

        CurrentScore = 0;
        LevelAngleMovementLeft = 0f;
        LevelAngleMovementRight = 0f;
    }

    private void OnLevelCompleted()
    {
        if (GameLogic.Instance.IsInTutorial)
        {
            return;
        }
        CurrentScore += GetScorePerLevelPassed();
        // Turning earns ScorePerCirclePassed for each 360 turned in either direction: 540 on
        // difficulty 0 adds 540 × 10 / 360 = 15.
        CurrentScore += (LevelAngleMovementRight + LevelAngleMovementLeft) * ScorePerCirclePassed[(int)GameLogic.Instance.CurrentDifficulty] / 360f;

        // CurrentScore already holds this level's pickups, so each entry is the level's full
        // score.
        ScoresPerLevelsPassed.Add(Mathf.RoundToInt(CurrentScore));
    }

    int GetScorePerLevelPassed()
    {
        int gamePlayLevelIndex = GameLogic.Instance.GetGameplayLevelIndex();
        // This needs an entry for the current level, created in OnLevelStarted. A first start
        // counts 1 and takes the first entry.
        int restartCount = LevelStartedCount[gamePlayLevelIndex] - 1;

        // The multiplier is picked by this level's start count. Counts past the list use the last
        // entry. For example, count 2 on difficulty 1 gives 0.8 × 200 = 160.
        float scoreReductions = restartCount < GameplayScoreReductionPerDeath.Count
            ? GameplayScoreReductionPerDeath[restartCount]
            : GameplayScoreReductionPerDeath[GameplayScoreReductionPerDeath.Count - 1];

        return Mathf.RoundToInt(scoreReductions* ScorePerLevelPassed[(int) GameLogic.Instance.CurrentDifficulty]);
    }

    private void OnSavingGame()
    {
        Debug.LogError("ON SAVING GAME - LEADERBOARDS BRIDGE");
        // The count is written first so that LoadScore knows how many indexed entries to read.
        PlayerPrefs.SetInt(PPKey_PreInterruptLevelCount, ScoresPerLevelsPassed.Count);
        for (int i = 0; i < ScoresPerLevelsPassed.Count; i++)
        {
            PlayerPrefs.SetInt(PPKey_PreInterruptScore + i, ScoresPerLevelsPassed[i]);
        }
        PlayerPrefs.SetFloat(PPKey_ScorePerDeath, ScorePerDeath);

        PlayerPrefs.SetInt(PPKey_LevelStartedCount_Count, LevelStartedCount.Count);
        for (int i = 0; i < LevelStartedCount.Count; i++)
        {
            PlayerPrefs.SetInt(PPKey_LevelStartedCount_ValuesPrefix + i, LevelStartedCount[i]);
        }
    }

    void LoadScore()
    {
        // Missing keys read as 0, so with nothing saved both lists come back empty.
        int levelCount = PlayerPrefs.GetInt(PPKey_PreInterruptLevelCount);
        ScoresPerLevelsPassed.Clear();
        for (int i = 0; i < levelCount; i++)
        {
            ScoresPerLevelsPassed.Add(PlayerPrefs.GetInt(PPKey_PreInterruptScore + i));
        }

        if (ScoresPerLevelsPassed.Count > 0)
        {
            // Resumes from the last passed level's score. With no entries, CurrentScore keeps its
            // current value.
            CurrentScore = ScoresPerLevelsPassed[ScoresPerLevelsPassed.Count - 1];
        }

        LevelStartedCount.Clear();
        int startedCount = PlayerPrefs.GetInt(PPKey_LevelStartedCount_Count);
        for (int i = 0; i < startedCount; i++)
        {
            LevelStartedCount.Add(PlayerPrefs.GetInt(PPKey_LevelStartedCount_ValuesPrefix + i));
        }

        ScorePerDeath = PlayerPrefs.GetFloat(PPKey_ScorePerDeath);
    }

    void RemovePassedScoreEntries()
    {
        // Drops the newest level scores, one for each level returned, and stops early if the list
        // empties. A count of 0 or less removes nothing.
        int entryCount = GameLogic.Instance.GetCurrentLevelReturn();
        Debug.LogError("Remove entry count " + entryCount);
        for (int i = 0; i < entryCount; i++)
        {
            if (ScoresPerLevelsPassed.Count > 0)
            {
                ScoresPerLevelsPassed.RemoveAt(ScoresPerLevelsPassed.Count - 1);
            }
            else
            {
                break;
            }
        }
    }


    public bool ReportScore(int score, string leaderboardID)
    {
        // True means the report was scheduled, not that it succeeded. An unauthenticated user gets
        // false and nothing is sent.
        if (Social.localUser.authenticated)
        {
            StartCoroutine(ReportScoreCoroutine(score, leaderboardID));
            return true;
        }
        else
        {
            Debug.Log("social:report_score failed.");
            return false;
        }
    }

    IEnumerator ReportScoreCoroutine(int score, string leaderboardID)
    {
        // The report waits one frame before it logs and sends.
        yield return null;

        Debug.LogError("Reporting Leaderboard Score " + score + " on leaderboard id " + leaderboardID);
        AnalyticsBridge.Instance.NewEvent("social:report_score", score);
        Social.ReportScore(score, leaderboardID, (bool success) =>
        {
            Debug.Log("social:report_score succeeded: " + success);
        });
    }

    public void ShowLeaderboardUI()
    {
        // Authentication runs on every request, and OnAuthenticateChanged is raised with the
        // result whether or not the UI opens.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                AnalyticsBridge.Instance.NewEvent("social:show_leaderboards");
                Social.ShowLeaderboardUI();
            }
            else
            {
                AnalyticsBridge.Instance.NewEvent("social:show_leaderboards_failed");
            }
            OnAuthenticateChanged.Invoke(success);
        });
    }

    public SafeEvent<bool> OnAuthenticateChanged = new SafeEvent<bool>();

    public void SignOut()
    {
    }
}
