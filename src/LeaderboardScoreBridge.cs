/*
 * Tracks the player's progress through the current difficulty in milliseconds and keeps a
 * per-player best, which is submitted to a Google Play leaderboard when it beats the posted score.
 * Nothing is tracked until GooglePlayBridge reports a connection. At that point the best is
 * loaded, the level length is converted to milliseconds and the game events are subscribed.
 * Progress grows one full level length per completed level. The partial time of a level is added
 * only at death, to test for a new best. Progress is saved rounded down to whole levels.
 */
using System.Linq;
using Advance.StateMachine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class LeaderboardScoreBridge : MonoBehaviour {

    public ShowableElement LeaderboardsButton;

    public ObscuredString LeaderboardID_Global;

    private ObscuredString PPKey_BestTotalTime = "Lead_BestTotalTime";

    [SerializeField]
    private ObscuredInt _bestTotalTime;

    /// <summary>
    /// The setter only raises the value and ignores lower or equal ones. A raise fires
    /// OnBestTotalTimeChanged and is stored under a key ending in the player's UserID.
    /// </summary>
    public int BestTotalTime {
        get { return _bestTotalTime; }
        private set
        {
            if (value > _bestTotalTime)
            {
                _bestTotalTime = value;
                OnBestTotalTimeChanged.Invoke(_bestTotalTime);
                ObscuredPrefs.SetInt(PPKey_BestTotalTime + "_" + GooglePlayBridge.Instance.UserID, _bestTotalTime);
            }
        }
    }

    private ObscuredInt LevelPlaytimeMilliseconds = 0;

    public ObscuredInt CurrentDifficultyGameplayTime = 0;

    private ObscuredString PPKey_InterruptedDifficultyGameplayTime = "Lead_CurrentTime";

    /// <summary>
    /// When this is set, the connecting player's stored best is zeroed before it is loaded.
    /// </summary>
    public bool ResetBestTimeToZero;

	// Use this for initialization
	void Start () {
        GooglePlayBridge.Instance.OnConnected.AddListener(OnConnected);
	}

    private void OnConnected(bool connected)
    {
        if (connected)
        {
            if (ResetBestTimeToZero)
            {
                ObscuredPrefs.SetInt(PPKey_BestTotalTime + "_" + GooglePlayBridge.Instance.UserID, 0);
            }
            // The best is written to the field directly, which skips the raise-only setter and its
            // event.
            _bestTotalTime = ObscuredPrefs.GetInt(PPKey_BestTotalTime + "_" + GooglePlayBridge.Instance.UserID, 0);
            // Later calculations divide by this value, which is why the listeners are registered
            // only after it is set.
            LevelPlaytimeMilliseconds = Mathf.RoundToInt(GameLogic.Instance.LevelPlaytimeSeconds * 1000f);

            GameLogic.Instance.OnDifficultyStarted.AddListener(OnDifficultyStarted);
            GameLogic.Instance.OnStateChanged.AddListener(OnStateChanged);
            GameLogic.Instance.OnLevelCompleted.AddListener(OnLevelCompleted);
            GameLogic.Instance.OnSavingGame.AddListener(OnSavingGame);

            // GetPlayerScore returns 0 when the board or score isn't loaded, so in that case any
            // positive best is submitted again.
            if (GetPlayerScore(LeaderboardID_Global) < BestTotalTime)
            {
                SubmitScore(LeaderboardID_Global, BestTotalTime);
            }

            if (GameLogic.Instance.CurrentState is MenuGameState && (GameLogic.Instance.CurrentState as MenuGameState).SettingToDefault.IsShown)
            {
                LeaderboardsButton.Show();
            }
        }
    }

    void OnSavingGame()
    {
        // Integer division drops the partial level: with 30000 per level, 65000 is saved as 60000.
        ObscuredPrefs.SetInt(PPKey_InterruptedDifficultyGameplayTime + "_" + GooglePlayBridge.Instance.UserID, CurrentDifficultyGameplayTime / LevelPlaytimeMilliseconds * LevelPlaytimeMilliseconds);
    }

    void OnDifficultyStarted(GameDifficulty difficulty, bool isAnew)
    {
        if (isAnew)
        {
            // A fresh start begins after all levels of the easier difficulties. For example,
            // difficulty 2 after 10 levels each of difficulties 0 and 1, of 30000, starts at 600000.
            CurrentDifficultyGameplayTime = GameLogic.Instance.LevelDataList.Count(l => l.Difficulty < difficulty)* LevelPlaytimeMilliseconds;
        }
        else
        {
            CurrentDifficultyGameplayTime = ObscuredPrefs.GetInt(PPKey_InterruptedDifficultyGameplayTime + "_" + GooglePlayBridge.Instance.UserID);
        }
    }
	
    private void OnStateChanged(AbstractState oldState, AbstractState newState)
    {
        if (newState is PlayingGameState && !(oldState is PausedGameState))
        {
            PlayerActor.Instance.OnDied.AddListener(OnPlayerDied);
        }
    }

    private void OnPlayerDied()
    {
        // Elapsed time on the level bar, in milliseconds.
        int currentLevelPlaytimeMilliseconds =
            Mathf.RoundToInt(
                GameLogic.Instance.GetGameState<PlayingGameState>().LevelPlaytimeBarTimer.CurrentTime*1000f);

        // Traced with 30000 per level: 95000 rounds down to 90000, and a 12.5 s bar adds 12500,
        // giving 102500 for the best check. Progress then returns to 90000.
        CurrentDifficultyGameplayTime = CurrentDifficultyGameplayTime/LevelPlaytimeMilliseconds*LevelPlaytimeMilliseconds;
        CurrentDifficultyGameplayTime = CurrentDifficultyGameplayTime + currentLevelPlaytimeMilliseconds;
        
        UpdateCheckDifficultyGameplayTime();

        CurrentDifficultyGameplayTime = CurrentDifficultyGameplayTime - currentLevelPlaytimeMilliseconds;

        // For a non-negative return count this equals the smaller of RandomLevelIndex and
        // GetCurrentLevelReturn(): 5 and 2 give 2, and 1 and 3 give 1. Continuing the trace, 90000
        // with 2 drops to 30000.
        int levelCountReturned = GameLogic.Instance.RandomLevelIndex - Mathf.Max(GameLogic.Instance.RandomLevelIndex - GameLogic.Instance.GetCurrentLevelReturn(), 0);

        CurrentDifficultyGameplayTime = CurrentDifficultyGameplayTime - LevelPlaytimeMilliseconds*levelCountReturned;
    }

    private void OnLevelCompleted()
    {
        // A finished level adds one full level length, however long was spent on it.
        CurrentDifficultyGameplayTime = CurrentDifficultyGameplayTime + LevelPlaytimeMilliseconds;
        
        UpdateCheckDifficultyGameplayTime();
    }

    private void UpdateCheckDifficultyGameplayTime()
    {
        if (CurrentDifficultyGameplayTime > BestTotalTime)
        {
            BestTotalTime = CurrentDifficultyGameplayTime;
            // Submits only when the new best exceeds the score the leaderboard holds for this
            // player.
            if (GetPlayerScore(LeaderboardID_Global) < BestTotalTime)
            {
                SubmitScore(LeaderboardID_Global, BestTotalTime);
            }
        }
    }

    public void ShowLeaderboardsUI()
    {
        GooglePlayManager.instance.ShowLeaderBoardsUI();
    }

    public void ResetLeaderboards()
    {
        // This clears the stored and in-memory best for the current user and resets the board.
        ObscuredPrefs.SetInt(PPKey_BestTotalTime + "_" + GooglePlayBridge.Instance.UserID, 0);
        _bestTotalTime = 0;
        GooglePlayManager.instance.ResetLeaderBoard(LeaderboardID_Global);
    }

    public SafeEvent<int> OnBestTotalTimeChanged = new SafeEvent<int>();

    /// <summary>
    /// Reads the player's all-time global score from the leaderboard data the manager holds. A
    /// missing board or score gives 0.
    /// </summary>
    long GetPlayerScore(string leaderboardID)
    {
        GPLeaderBoard leaderboard = GooglePlayManager.instance.GetLeaderBoard(leaderboardID);
        if (leaderboard != null)
        {
            GPScore score = leaderboard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
            if (score != null)
            {
                return score.score;
            }
        }
        return 0;
    }

    void SubmitScore(string leaderboardID, long score)
    {
        GooglePlayManager.instance.SubmitScoreById(leaderboardID, score);
    }

}
