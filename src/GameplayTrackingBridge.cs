/*
 * Records the timed input actions and pickups of Hard levels and saves each level's list as packed
 * ints through PlayerPrefsX. Listeners are added when the playing state is entered on Hard from
 * any state other than pause. OnLevelStarted clears the list, each event is appended with the
 * current level time, and OnLevelCompleted packs the list and writes it under PPKeyInputLevel plus
 * the level index. GetAllLevelInputs returns the raw packed arrays for every level index.
 */
using UnityEngine;
using Advance.StateMachine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System;


[Serializable]
public struct GameplayTrackingEvent
{
    public float Time;
    public GameplayTrackingAction TrackingAction;

    /// <summary>
    /// Example: 1.2345 s with PowerupShield gives "1.235  PowerupShield".
    /// </summary>
    public override string ToString()
    {
        return Time.ToString("0.000") + "  " + TrackingAction.ToString();
    }
}
public class GameplayTrackingBridge : MonoBehaviour
{
    public static GameplayTrackingBridge Instance;
    List<GameplayTrackingEvent> EventList = new List<GameplayTrackingEvent>();
    public ObscuredString PPKeyInputLevel = "InputLevel_";

    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        GameLogic.Instance.OnStateChanged.AddListener(OnStateChanged);
    }
    void OnStateChanged(AbstractState lastState, AbstractState currentState)
    {
        // Resuming from pause is excluded, so resuming does not add the listeners again.
        if (!(lastState is PausedGameState) && currentState is PlayingGameState && GameLogic.Instance.CurrentDifficulty == GameDifficulty.Hard)
        {
            GameLogic.Instance.OnLevelStarted.AddListener(OnLevelStarted);
            GameLogic.Instance.OnLevelCompleted.AddListener(OnLevelCompleted);

            PlayerActor.Instance.OnShieldPickup.AddListener(OnShieldPickup);
            PlayerActor.Instance.OnBulletPickup.AddListener(OnBulletPickup);
            PlayerStandaloneControl.Instance.OnInputAction.AddListener(OnInputAction);
        }
        
    }

    void OnLevelStarted()
    {
        EventList.Clear();
    }

    void OnLevelCompleted()
    {
        int levelIndex = GameLogic.Instance.GetCurrentLevelIndex();
        int[] packed = new int[EventList.Count];

        for (int i = 0; i < EventList.Count; i++)
        {
            packed[i] = Pack(EventList[i]);
        }

        // Each completion overwrites the array stored for that level index.
        PlayerPrefsX.SetIntArray(PPKeyInputLevel + levelIndex, packed);
    }
    void OnInputAction(GameplayTrackingAction action)
    {
        AddToTrackingList(action);
    }
    void OnShieldPickup()
    {
        AddToTrackingList(GameplayTrackingAction.PowerupShield);
    }
    void OnBulletPickup()
    {
        AddToTrackingList(GameplayTrackingAction.PowerupBullet);

    }

    void AddToTrackingList(GameplayTrackingAction action)
    {
        GameplayTrackingEvent eventTracking = new GameplayTrackingEvent();
        eventTracking.Time = GetTimeFromTimer();
        eventTracking.TrackingAction = action;

        EventList.Add(eventTracking);
    }

    float GetTimeFromTimer()
    {
        return GameLogic.Instance.CurrentLevelPlayingTime;
    }


    #region PACK/UNPACK
    /// <summary>
    /// The time in milliseconds goes in the low 16 bits, which holds up to 65.535 s, and the action
    /// goes above them. Example: 1.2345 s with action 2 gives 1235 + 131072 = 132307.
    /// </summary>
    int Pack(GameplayTrackingEvent trackingEvent)
    {
        return Mathf.RoundToInt(trackingEvent.Time*1000) + (int)trackingEvent.TrackingAction * 65536;
    }
    GameplayTrackingEvent Unpack(int package)
    {
        // The reverse of Pack: 132307 & 0xffff = 1235 gives 1.235 s, and 132307 >> 16 = 2 gives
        // the action.
        return new GameplayTrackingEvent() { Time = (package & 0xffff) / 1000f, TrackingAction = (GameplayTrackingAction)(package >> 16) };
    }
	#endregion
	public Dictionary<int, int[]> GetAllLevelInputs()
	{
		int levelCount = GameLogic.Instance.LevelDataList.Count;

		Dictionary<int, int[]> levelInputs = new Dictionary<int, int[]>();
		
		for(int i = 0; i< levelCount; i++)
		{
			// The arrays are left packed; Unpack decodes each entry.
			int[] packedEvents = PlayerPrefsX.GetIntArray(PPKeyInputLevel + i);
			levelInputs.Add(i, packedEvents);
		}
		return levelInputs;

	}
}
