/*
 * Records cheat detections from the anti-cheat detectors and from a level-replay check into
 * obscured prefs, and raises OnCheated for each one. Start routes the four detector callbacks into
 * PPSetCheated, which sets a per-type flag and a shared flag, and DidCheat reads the shared flag.
 * Level IDs live in LevelSettingIDS: OnDifficultyStarted rebuilds the list, OnLevelStarted appends
 * to it and flags repeats, PlayerDied pops the levels being replayed, and OnSavingGame persists
 * it. GameLogic.Instance must already exist when Start runs, because Start subscribes to its
 * events.
 */
using UnityEngine;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using Advance.StateMachine;

public class AntiCheatBridge : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other components can reach it from their own Start; GameplayProgressBridge
    /// reads DidCheat through it.
    /// </summary>
    public static AntiCheatBridge Instance;

    /// <summary>
    /// Shared flag that is written on every detection of any type, and the only key DidCheat reads.
    /// </summary>
    ObscuredString PPKey_Cheated = "Cheated";
    public ObscuredString PPKey_Cheated_ObscuredTypes = "Cheated_ObscuredTypes";
    public ObscuredString PPKey_Cheated_ObscuredPrefs = "Cheated_ObscuredPrefs";
    public ObscuredString PPKey_Cheated_Injection = "Cheated_Injection";
    public ObscuredString PPKey_Cheated_WallHack = "Cheated_WallHack";
    public ObscuredString PPKey_Cheated_LevelIDs = "Cheated_LevelIDs";
    /// <summary>
    /// Together with the prefix below, this persists LevelSettingIDS: the count goes here and entry
    /// i goes under the prefix with i appended, for example LvlSetIDPrefix0.
    /// </summary>
    ObscuredString PPKey_LevelSettingIDCount = "LvlSetDCount";
    ObscuredString PPKey_LevelSettingIDPrefix = "LvlSetIDPrefix";

    public SafeEvent<CheatType> OnCheated = new SafeEvent<CheatType>();

    /// <summary>
    /// IDs of the levels started in the current run, in play order; an ID showing up twice without
    /// a rollback between is treated as cheating.
    /// </summary>
    public List<int> LevelSettingIDS = new List<int>();
    void Awake()
    {
        Instance = this;

    }
    void Start()
    {
        ObscuredCheatingDetector.StartDetection(OnCheatedObscuredTypes);
        ObscuredPrefs.onAlterationDetected += OnCheatedObscuredPrefs;
        InjectionDetector.StartDetection(OnCheatedInjection);
        WallHackDetector.StartDetection(OnCheatedWallHack);

        OnCheated.AddListener((t)=>{
            Debug.LogError("Cheated "+t.ToString());

            });

        GameLogic.Instance.OnLevelStarted.AddListener(OnLevelStarted);
        GameLogic.Instance.OnSavingGame.AddListener(OnSavingGame);
        GameLogic.Instance.OnDifficultyStarted.AddListener(OnDifficultyStarted);
        GameLogic.Instance.OnStateChanged.AddListener(OnStateChanged);
    }
    void OnStateChanged(AbstractState oldState, AbstractState newState)
    {
        // Only entering the dead state rolls IDs back, so the replayed level is not seen as a
        // duplicate.
        if(newState is PlayerDeadGameState)
        {
            PlayerDied();
        }
    }
    void PlayerDied()
    {
        // The +1s turn indices into counts of levels being rolled back. Example: return index 2
        // gives 3 and death at gameplay index 1 gives 2, so the smaller, 2, sets how many IDs are
        // popped from the end. This relies on IDs having been appended in play order, and stops
        // once the list is empty: a replay from the death screen plays only the level died on.
        int currentLevelReturn = GameLogic.Instance.GetCurrentLevelReturn() + 1;
        int levelIndexWhenDied = GameLogic.Instance.GetGameplayLevelIndex() + 1;
        currentLevelReturn = Mathf.Min(levelIndexWhenDied, currentLevelReturn);

        for (int i = 0; i < currentLevelReturn && LevelSettingIDS.Count > 0; i++)
        {
            LevelSettingIDS.RemoveAt(LevelSettingIDS.Count - 1);
        }

    }
    void OnCheatedObscuredTypes()
    {
        PPSetCheated(CheatType.ObscuredTypes);
    }

    void OnCheatedObscuredPrefs()
    {
        PPSetCheated(CheatType.ObscuredPrefs);
    }

    void OnCheatedInjection()
    {
        PPSetCheated(CheatType.Injection);
    }

    void OnCheatedWallHack()
    {
        PPSetCheated(CheatType.WallHack);
    }
    /// <summary>
    /// Any type without a case here falls back to the shared key.
    /// </summary>
    string GetKeyByCheatType(CheatType type)
    {
        switch (type)
        {
            case CheatType.ObscuredTypes: return PPKey_Cheated_ObscuredTypes;
            case CheatType.ObscuredPrefs: return PPKey_Cheated_ObscuredPrefs;
            case CheatType.Injection: return PPKey_Cheated_Injection;
            case CheatType.WallHack: return PPKey_Cheated_WallHack;
            case CheatType.LevelIDs: return PPKey_Cheated_LevelIDs;
        }

        return PPKey_Cheated;
    }
    /// <summary>
    /// Both flags are written before the event runs, so a listener that reads DidCheat already gets
    /// true.
    /// </summary>
    void PPSetCheated(CheatType type)
    {
        ObscuredPrefs.SetBool(GetKeyByCheatType(type), true);
        ObscuredPrefs.SetBool(PPKey_Cheated, true);
        OnCheated.Invoke(type);
    }
    public bool DidCheat
    {
        get
        {
           return ObscuredPrefs.GetBool(PPKey_Cheated, false); 
        }
    }
    void OnLevelStarted()
    {
        int levelID = LevelSettings.Instance.LevelID;
        // Negative IDs are not tracked.
        if (levelID < 0)
            return;

        if (LevelSettingIDS.Contains(levelID))
        {
            PPSetCheated(CheatType.LevelIDs);
            // The repeat is still appended, which keeps one entry per started level for PlayerDied
            // to pop.
            LevelSettingIDS.Add(levelID);
            Debug.LogError("Level Check: detected duplicated level! " + levelID);
        }
        else
        {
            LevelSettingIDS.Add(levelID);
            Debug.LogWarning("Level Check: level added to check list");
        }
    }

    void OnSavingGame()
    {
        int levelCount = LevelSettingIDS.Count;
        // The count is written first and the entries follow under prefix+index; keys past the new
        // count stay in prefs but are outside the range that is read back.
        ObscuredPrefs.SetInt(PPKey_LevelSettingIDCount, levelCount);
        for (int i = 0; i < LevelSettingIDS.Count; i++)
        {
            ObscuredPrefs.SetInt(PPKey_LevelSettingIDPrefix + i, LevelSettingIDS[i]);
        }
    }

    void OnDifficultyStarted(GameDifficulty difficulty,bool isAnew)
    {
        Debug.LogError("ANTI CHEAT BRIDGE LEVEL SETTING IDS");
        // The list is cleared on every difficulty start, so IDs from one difficulty do not carry
        // into the next.
        LevelSettingIDS.Clear();
        if(!isAnew)
        {
            int levelCount = ObscuredPrefs.GetInt(PPKey_LevelSettingIDCount, 0);
            // Reads the entries that OnSavingGame wrote, for indices below the stored count minus
            // one; for example, a stored count of 3 reads indices 0 and 1.
            for (int i = 0; i < levelCount-1; i++)
            {
               LevelSettingIDS.Add( ObscuredPrefs.GetInt(PPKey_LevelSettingIDPrefix + i,0));
                 
            }
        }

        Debug.LogError("ANTI CHEAT BRIDGE LEVEL SETTING IDS "+LevelSettingIDS.Count);

        // A new Medium or Hard game is seeded with 0..N-1, and Hard also adds 100..100+N-1, where
        // N is LevelDataList.Count. With 5 levels, Hard seeds 0–4 and 100–104, so starting any
        // level whose LevelID is in that set flags LevelIDs.
        if(isAnew)
        {
            if (difficulty == GameDifficulty.Medium || difficulty == GameDifficulty.Hard)
            {
                for (int i = 0; i < GameLogic.Instance.LevelDataList.Count; i++)
                {
                    LevelSettingIDS.Add(i);

                }
            }
            if(difficulty == GameDifficulty.Hard)
            {
                for (int q = 0; q < GameLogic.Instance.LevelDataList.Count; q++)
                {
                    LevelSettingIDS.Add(100+q);
                }
            }
        }
    }

}
