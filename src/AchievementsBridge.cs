/*
 * Tracks gameplay events and turns them into achievement unlocks on the game service, keeping a
 * per-user "completed" flag and some progress counters in ObscuredPrefs. Nothing is subscribed
 * until GooglePlayBridge reports a successful connection. Then GameLogic events, pickups and input
 * feed counters and per-level flags, and level completion, death and difficulty completion check
 * them against fixed totals. Every unlock goes through UnlockOnce, which sets the local flag
 * before calling UM_GameServiceManager, so each ID is sent at most once per user. Already
 * completed achievements are sent again on each connect.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Advance.StateMachine;
using UnionAssets.FLE;
using UnityEngine.UI;
using System.Collections.Generic;

public class AchievementsBridge : MonoBehaviour
{
	/// <summary>
	/// Set in Awake with no duplicate check, so the last instance to wake is the one other code
	/// reaches.
	/// </summary>
	public static AchievementsBridge Instance;
	/// <summary>
	/// Shown only on the first app load, from OnConnected.
	/// </summary>
	public ShowableElement AchievementsButton;
	public Button EyeButton;

	public const float ComparisonLimit = 0.00001f; //this has to be big enough to not be rounded when compared with 0

	public bool DidUnlockDifficulty = false;

	/// <summary>
	/// Mirrors the last connection result; LateUpdate does no time tracking while false.
	/// </summary>
	public bool Connected = false;

	// Achievements //
	
	// Touch the Eye
	public const string AchievementID_TouchTheEye = "ews.touchtheye";
	
	// Butter Fingers
	public const string AchievementID_ButterFingers = "ews.butterfingers";
	
	// First blood
	public const string AchievementID_FirstBlood = "ews.firstblood";

	// Death toll
	public const string AchievementID_DeathToll = "ews.deathtoll";
	/// <summary>
	/// Counter totals are compared with &gt;=, so a counter loaded above its total still unlocks on
	/// the next check.
	/// </summary>
	public const int DeathToll_DieCountTotal = 100;

	[Header("Death Toll - Die x times")]
	public int DeathToll_DieCountCurrent = 0;
	
	// Right Handed
	public const string AchievementID_RightHanded = "ews.righthanded";
	
	// Left Handed
	public const string AchievementID_LeftHanded = "ews.lefthanded";

	// So Close
	public const string AchievementID_SoClose = "ews.soclose";

	// Premature
	public const string AchievementID_Premature = "ews.premature";

	// My precious
	public const string AchievementID_MyPrecious = "ews.myprecious";
	/// <summary>
	/// Bullet and shield pickups both count toward this total.
	/// </summary>
	public const int MyPrecious_PickupCountTotal = 100;
	
	[Header("My Precious - Collect X pickups")]
	public int MyPrecious_PickupCountCurrent = 0;

	// Shields up
	public const string AchievementID_ShieldsUp = "ews.shieldsup";
	/// <summary>
	/// Each shield pickup counts toward this total as well as toward My Precious.
	/// </summary>
	public const int ShieldsUp_ShieldsActivationCountTotal = 100;
	
	[Header("Shield Up - Activate X Shields")]
	public int ShieldsUp_ShieldsActivationCountCurrent = 0;

	// Silence Is Golden 
	public const string AchievementID_SilenceIsGolden = "ews.silenceisgolden";
	/// <summary>
	/// This count is kept only in memory, is not saved, and is reset by OnDifficultyStarted.
	/// </summary>
	public const int SilenceIsGolden_MuteLevelsPassedTotal = 5;

	[Header("Silence Is Golden - Mute Levels Passed")]
	public int SilenceIsGolden_MuteLevelsPassedCurrent = 0;

	// Moving Target
	public const string AchievementD_MovingTarget = "ews.movingtarget";
	/// <summary>
	/// Counts completed levels that end with exactly 1 health; it is kept only in memory and reset
	/// per difficulty.
	/// </summary>
	public const int MovingTarget_LevelsPassedTotal = 5;

	[Header("Moving Target - Levels passed with 1 life remaining")]
	public int MovingTarget_LevelsPassedCurrent = 0;

	// Hole in one
	public const string AchievementID_HoleInOne = "ews.holeinone";

	// Three times the charm
	public const string AchievementID_ThreeTimesTheCharm = "ews.threetimesthecharm";
	/// <summary>
	/// This streak and the three below count consecutive full-health completions; a completion
	/// below max health resets all four to zero.
	/// </summary>
	public const int ThreeTimesTheCharm_LevelsPassedTotal = 3;
	
	[Header("ThreeTimesTheCharm - Pass 3 levels without mistakes")]
	public int ThreeTimesTheCharm_LevelsPassedCurrent = 0;

	// 150 
	public const string AchievementID_150Seconds = "ews.150seconds";
	public const int _150Seconds_LevelsPassedTotal = 5;
	
	[Header("ThreeTimesTheCharm - Pass 5 levels without mistakes")]
	public int _150Seconds_LevelsPassedCurrent = 0;

	// 300
	public const string AchievementID_300 = "ews.300";
	public const int _300Seconds_LevelsPassedTotal = 10;
	
	[Header("300 - Pass 10 levels without mistakes")]
	public int _300_LevelsPassedCurrent = 0;

	// ERROR
	public const string AchievementID_error = "ews.error";
	public const int error_LevelsPassedTotal = 20;
	
	[Header("error - Pass 20 levels without mistakes")]
	public int error_LevelsPassedCurrent = 0;

	// Starting out
	public const string AchievementID_StartingOut = "ews.startingout";
	/// <summary>
	/// Accumulated in LateUpdate from Time.deltaTime and saved per user, so it carries across
	/// sessions.
	/// </summary>
	public const float StartingOut_GameplayTimeTotal = 300; //in seconds

	[Header("Starting Out - Play for 300 seconds")]
	public float StartingOut_GameplayTimeCurrent = 0f; //in seconds
	
	// Easy Rider
	public const string AchievementID_EasyRider = "ews.easyrider";

	// ProPlayer
	public const string AchievementID_ProPlayer = "ews.proplayer";
	
	// KungFuMaster
	public const string AchievementID_KungFuMaster = "ews.kungfumaster";
	
	// Additional parameters
	[Header("So Close - Die before level end")]
	public float SoClose_TimeBeforeLevelEnd = 1f;

	[Header("Premature - Die after level start")]
	public float Premature_TimeAfterLevelStart = 3f;

	[Header("Per Level Data")]
	public int LevelShieldPickups = 0;
	public int LevelBulletPickups = 0;
	public bool LevelMovedLeft = false;
	public bool LevelMovedRight = false;

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		// Subscribing in Start rather than Awake relies on GooglePlayBridge.Instance already being
		// assigned.
		GooglePlayBridge.Instance.OnConnected.AddListener(OnConnected);
	}

	private void OnConnected(bool connected)
	{
		Connected = connected;

		// All achievement tracking depends on this branch, so without a successful connection no
		// counters move and nothing unlocks.
		if (connected)
		{
			//Subscribe to events that relate to achievements
			GameLogic.Instance.OnDifficultyStarted.AddListener(OnDifficultyStarted);
			GameLogic.Instance.OnDifficultyCompleted.AddListener(OnDifficultyCompleted);

			GameLogic.Instance.OnPausedDetails.AddListener(OnPausedDetails);
			GameLogic.Instance.OnSavingGame.AddListener(OnSaving);
			GameLogic.Instance.OnQuittingGame.AddListener(OnSaving);

			GameLogic.Instance.OnStateChanged.AddListener(OnStateChanged);
			GameLogic.Instance.OnLevelCompleted.AddListener(OnLevelCompleted);

			EyeButton.onClick.AddListener(UnlockTouchTheEye);
			
			// Load saved parameters
			LoadParameters();
			
			// Send already unlocked achievements
			SendCompletedAchievements();

			//If the currentGameState is MenuGameState, and the Play and Settings buttons are active, then the player is still that same step in the tutorial
			//-meaning that it is the first time the player loaded up the game
			if (GameLogic.Instance.CurrentState is MenuGameState
			    && (GameLogic.Instance.CurrentState as MenuGameState).SettingToDefault.IsShown) //this means we're in the First app load
			{
				//This achievement button cannot be shown until the player goes to Settings at least once (so that the gamecenter sign-in wait time doesn't feel strange to the player)
				AchievementsButton.Show();
			}
		}
	}

	private void LateUpdate()
	{
		if (Connected)
		{
			// Time is counted only in PlayingGameState outside the tutorial, so menus and pauses
			// do not add to it.
			if (!GameLogic.Instance.IsInTutorial && GameLogic.Instance.CurrentState is PlayingGameState)
			{
				// Once Starting Out is flagged complete, the timer stops growing.
				if (!IsAchievementCompleted(AchievementID_StartingOut))
				{
					//Starting Out
					StartingOut_GameplayTimeCurrent += Time.deltaTime;

					if (StartingOut_GameplayTimeCurrent >= StartingOut_GameplayTimeTotal) //played for at least 5 min
					{
						UnlockStartingOut();
					}
				}
			}
		}
	}

	private void OnInputAction(GameplayTrackingAction action)
	{
		// Only sets flags; CheckTotalRotationInLevel reads them when the level is completed.
		if (action == GameplayTrackingAction.Left)
		{
			LevelMovedLeft = true;
		}
		else if (action == GameplayTrackingAction.Right)
		{
			LevelMovedRight = true;
		}
	}

	void OnLevelWasLoaded(int levelIndex)
	{
		// Per-level data is cleared only on loads that enter a playing level, so other scene loads
		// keep it.
		if(GameLogic.Instance.IsInPlayingLevel)
		{
			ClearPerLevelData();
		}
	}
	
	void LoadParameters()
	{
		// Each key is the achievement prefix plus "_" and the user ID, with 0 when absent; these
		// four counters are the only persisted progress, and SaveParameters and ResetAchievements
		// write the same keys.
		DeathToll_DieCountCurrent	 	= ObscuredPrefs.GetInt("ews.deathtoll_" + GooglePlayBridge.Instance.UserID,0);
		MyPrecious_PickupCountCurrent 	= ObscuredPrefs.GetInt("ews.myprecious_" + GooglePlayBridge.Instance.UserID,0);
		ShieldsUp_ShieldsActivationCountCurrent	= ObscuredPrefs.GetInt("ews.shieldsup_" + GooglePlayBridge.Instance.UserID,0);
		StartingOut_GameplayTimeCurrent = ObscuredPrefs.GetFloat("ews.startingout_" + GooglePlayBridge.Instance.UserID,0);
	}
	
	void SaveParameters()
	{
		ObscuredPrefs.SetInt("ews.deathtoll_" + GooglePlayBridge.Instance.UserID, DeathToll_DieCountCurrent);
		ObscuredPrefs.SetInt("ews.myprecious_" + GooglePlayBridge.Instance.UserID, MyPrecious_PickupCountCurrent);
		ObscuredPrefs.SetInt("ews.shieldsup_" + GooglePlayBridge.Instance.UserID, ShieldsUp_ShieldsActivationCountCurrent);
		ObscuredPrefs.SetFloat("ews.startingout_" + GooglePlayBridge.Instance.UserID, StartingOut_GameplayTimeCurrent);
	}

	// ------------------------------------- Achievement unlock triggers ------------------------------------

	void UnlockTouchTheEye()
	{
		// The eye can be reached through EyeButton and through OnPausedDetails; UnlockOnce makes
		// the second route a no-op.
		UnlockOnce(AchievementID_TouchTheEye);
	}

	void UnlockStartingOut()
	{
		UnlockOnce(AchievementID_StartingOut);
	}

	void UnlockButterFingers()
	{
		UnlockOnce(AchievementID_ButterFingers);
	}

	void UnlockFirstBlood()
	{
		UnlockOnce(AchievementID_FirstBlood);
	}

	void UnlockRightHanded()
	{
		UnlockOnce(AchievementID_RightHanded);
	}

	void UnlockLeftHanded()
	{
		UnlockOnce(AchievementID_LeftHanded);
	}

	void UnlockSilenceIsGolden()
	{
		UnlockOnce(AchievementID_SilenceIsGolden);
	}

	void UnlockMovingTarget()
	{
		UnlockOnce(AchievementD_MovingTarget);
	}

	void UnlockThreeTimesTheCharm()
	{
		UnlockOnce(AchievementID_ThreeTimesTheCharm);
	}
	
	void UnlockSeconds150()
	{
		UnlockOnce(AchievementID_150Seconds);
	}

	void Unlock300()
	{
		UnlockOnce(AchievementID_300);
	}

	void UnlockError()
	{
		UnlockOnce(AchievementID_error);
	}

	void UnlockHoleInOne()
	{
		UnlockOnce(AchievementID_HoleInOne);
	}

	void UnlockEasyRider()
	{
		UnlockOnce(AchievementID_EasyRider);
	}

	void UnlockProPlayer()
	{
		UnlockOnce(AchievementID_ProPlayer);
	}

	void UnlockKungFuMaster()
	{
		UnlockOnce(AchievementID_KungFuMaster);
	}

	void UnlockSoClose()
	{
		UnlockOnce(AchievementID_SoClose);
	}

	void UnlockPremature()
	{
		UnlockOnce(AchievementID_Premature);
	}

	void UnlockDeathToll()
	{
		UnlockOnce(AchievementID_DeathToll);
	}

	void UnlockMyPrecious()
	{
		UnlockOnce(AchievementID_MyPrecious);
	}

	void UnlockShieldsUp()
	{
		UnlockOnce(AchievementID_ShieldsUp);
	}

	void OnLevelCompleted()
	{
		//Ignore achievements in tutorial level
		if(GameLogic.Instance.IsInTutorial)
			return;

		Debug.LogError("On LEVEL COMPLETED");

		// The handedness and pickup checks run first and use per-level data collected since the
		// last playing-level load.
		CheckTotalRotationInLevel();

		CheckTotalPickupsInLevel();

		// A music volume below 0.1 counts as muted for Silence Is Golden.
		if (AudioManager.Instance.AudioSourceMusic.volume < 0.1f)
		{
			SilenceIsGolden_MuteLevelsPassedCurrent++;
			
			if(SilenceIsGolden_MuteLevelsPassedCurrent >= SilenceIsGolden_MuteLevelsPassedTotal)
			{
				UnlockSilenceIsGolden();
			}
		}
		
		if(PlayerActor.Instance.Health == 1)
		{
			MovingTarget_LevelsPassedCurrent++;
			
			if(MovingTarget_LevelsPassedCurrent >= MovingTarget_LevelsPassedTotal)
			{
				UnlockMovingTarget();
			}
		}

		// Resetting level specific achievements
		if (PlayerActor.Instance.Health == PlayerActor.Instance.MaxHealth)
		{
			UnlockHoleInOne();

			ThreeTimesTheCharm_LevelsPassedCurrent++;
			
			// The streaks use == so an unlock is tried only on the completion where the count
			// reaches its total; for example, the third full-health completion in a row reaches 3
			// and unlocks Three Times The Charm.
			if(ThreeTimesTheCharm_LevelsPassedCurrent == ThreeTimesTheCharm_LevelsPassedTotal)
			{
				UnlockThreeTimesTheCharm();
			}
			
			_150Seconds_LevelsPassedCurrent++;
			
			if(_150Seconds_LevelsPassedCurrent == _150Seconds_LevelsPassedTotal)
			{
				UnlockSeconds150();
			}
			
			_300_LevelsPassedCurrent++;
			
			if(_300_LevelsPassedCurrent == _300Seconds_LevelsPassedTotal)
			{
				Unlock300();
			}
			
			error_LevelsPassedCurrent++;
			
			if(error_LevelsPassedCurrent == error_LevelsPassedTotal)
			{
				UnlockError();
			}
		}
		else
		{
			ThreeTimesTheCharm_LevelsPassedCurrent = 0;
			_150Seconds_LevelsPassedCurrent = 0;
			_300_LevelsPassedCurrent = 0;
			error_LevelsPassedCurrent = 0;
		}

		// Only the four persisted counters are written; the streak counters stay in memory.
		SaveParameters();
	}

	void OnDifficultyStarted(GameDifficulty difficulty, bool isAnew)
	{
		// Starting or continuing any difficulty clears every in-memory streak, so streaks never
		// span difficulties.
		SilenceIsGolden_MuteLevelsPassedCurrent = 0;
		MovingTarget_LevelsPassedCurrent = 0;
		ThreeTimesTheCharm_LevelsPassedCurrent = 0;
		_150Seconds_LevelsPassedCurrent = 0;
		_300_LevelsPassedCurrent = 0;
		error_LevelsPassedCurrent = 0;
	}

	void OnDifficultyCompleted(GameDifficulty difficulty)
	{
		// Any other difficulty value unlocks nothing.
		if(difficulty == GameDifficulty.Easy)
		{
			UnlockEasyRider();
		}
		else if(difficulty == GameDifficulty.Medium)
		{
			UnlockProPlayer();
		}
		else if(difficulty == GameDifficulty.Hard)
		{
			UnlockKungFuMaster();
		}
	}

	void OnPausedDetails(bool isPausedFromPauseButton)
	{
		//Touch the eye
		if(!isPausedFromPauseButton)//means that it was the eyeball that we paused from
		{
			UnlockTouchTheEye();
		}
	}

	void OnSaving()
	{
		SaveParameters();
	}

	void OnStateChanged(AbstractState oldState, AbstractState newState)
	{
		// Pickup and input listeners are added on every entry into PlayingGameState; deaths go to
		// PlayerDied.
		if(newState is PlayerDeadGameState) //player died
		{
			PlayerDied();
		}
		else if(newState is PlayingGameState)
		{
			PlayerActor.Instance.OnBulletPickup.AddListener(OnBulletPickup);
			PlayerActor.Instance.OnShieldPickup.AddListener(OnShieldPickup);
			PlayerStandaloneControl.Instance.OnInputAction.AddListener(OnInputAction);
		}
	}

	void ClearPerLevelData()
	{
		LevelMovedLeft = false;
		LevelMovedRight = false;
		LevelShieldPickups = 0;
		LevelBulletPickups = 0;
	}

	void PlayerDied()
	{
		//First blood
		if(DeathToll_DieCountCurrent == 0)
		{
			UnlockFirstBlood();
		}

		//So Close
		float levelTimeElapsed = GameLogic.Instance.GetGameState<PlayingGameState>().LevelPlayingTime;
		
		float levelDuration = GameLogic.Instance.LevelPlaytimeSeconds;

		// The else-if means a single death can unlock So Close or Premature, never both.
		if(levelTimeElapsed > levelDuration - SoClose_TimeBeforeLevelEnd)
		{
			UnlockSoClose();
		}
		else if(levelTimeElapsed < Premature_TimeAfterLevelStart)
		{
			UnlockPremature();
		}

		// Error
		error_LevelsPassedCurrent = 0;
		
		// Death toll
		DeathToll_DieCountCurrent++;
		
		if(DeathToll_DieCountCurrent >= DeathToll_DieCountTotal)
		{
			UnlockDeathToll();
		}
	}

	void OnBulletPickup()
	{
		LevelBulletPickups++;

		// Both pickup handlers share the My Precious counter, and shields also feed Shields Up.
		MyPrecious_PickupCountCurrent++;

		CheckPickupCount();
	}

	void OnShieldPickup()
	{
		LevelShieldPickups++;

		MyPrecious_PickupCountCurrent++;

		ShieldsUp_ShieldsActivationCountCurrent++;

		CheckPickupCount();
	}

	/// <summary>
	/// Called after every pickup so both totals are checked as soon as they are reached, not only
	/// at level end.
	/// </summary>
	void CheckPickupCount()
	{
		if(MyPrecious_PickupCountCurrent >= MyPrecious_PickupCountTotal)
		{
			UnlockMyPrecious();
		}
		
		if(ShieldsUp_ShieldsActivationCountCurrent >= ShieldsUp_ShieldsActivationCountTotal)
		{
			UnlockShieldsUp();
		}
	}

	void CheckTotalRotationInLevel()
	{
		// Exactly one direction used in the level decides the achievement; both directions or
		// neither unlock nothing.
		if (LevelMovedLeft && !LevelMovedRight)
		{
			UnlockLeftHanded();
		}
		else if (!LevelMovedLeft && LevelMovedRight)
		{
			UnlockRightHanded();
		}
	}

	void CheckTotalPickupsInLevel()
	{
		// Butter Fingers needs a completed level with no bullet or shield pickups at all.
		if (LevelShieldPickups + LevelBulletPickups == 0)
		{
			UnlockButterFingers();
		}
	}

	/// <summary>
	/// Clears the achievements on the game service and their local completed flags, and sets the
	/// four stored counters to zero, both in memory and in storage, for the current user.
	/// </summary>
	public void ResetAchievements()
	{
		UM_GameServiceManager.instance.ResetAchievements();

		foreach(UM_Achievement a in UltimateMobileSettings.Instance.Achievements)
		{
			ObscuredPrefs.SetBool(a.AndroidId + "_completed_" + GooglePlayBridge.Instance.UserID, false);
		}

		DeathToll_DieCountCurrent = 0;
		ObscuredPrefs.SetInt("ews.deathtoll_" + GooglePlayBridge.Instance.UserID, DeathToll_DieCountCurrent);
		
		MyPrecious_PickupCountCurrent = 0;
		ObscuredPrefs.SetInt("ews.myprecious_" + GooglePlayBridge.Instance.UserID, MyPrecious_PickupCountCurrent);
		
		ShieldsUp_ShieldsActivationCountCurrent = 0;
		ObscuredPrefs.SetInt("ews.shieldsup_" + GooglePlayBridge.Instance.UserID, ShieldsUp_ShieldsActivationCountCurrent);
		
		StartingOut_GameplayTimeCurrent = 0;
		ObscuredPrefs.SetFloat("ews.startingout_" + GooglePlayBridge.Instance.UserID,StartingOut_GameplayTimeCurrent);
	}
	
	public void ShowAchievementsUI()
	{
		UM_GameServiceManager.instance.ShowAchievementsUI();
	}

	//Local Achievements Status

	public bool IsAchievementCompleted(string achievementID)
	{
		// The completed-flag key is the achievement ID plus "_completed_" plus the user ID, shared
		// by CompleteAchievement, ResetAchievements and SendCompletedAchievements.
		return ObscuredPrefs.GetBool(achievementID + "_completed_" + GooglePlayBridge.Instance.UserID);
	}
	
	private void CompleteAchievement(string achievementID)
	{
		// Save is called right away so the flag is written to storage and not just held in memory.
		ObscuredPrefs.SetBool(achievementID + "_completed_" + GooglePlayBridge.Instance.UserID, true);
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// Will unlock an achievement only if it hasn't been unlocked yet
	/// </summary>
	/// <param name="achievementID">Achievement ID.</param>
	private void UnlockOnce(string achievementID)
	{
		// The local flag, not the service, decides whether to send; a flag already set means the
		// service is never called again from here.
		if(!IsAchievementCompleted(achievementID))
		{
			CompleteAchievement(achievementID);

			UM_GameServiceManager.Instance.UnlockAchievement(achievementID);
		}
	}

	/// <summary>
	/// Looks up completed flags by each configured AndroidId, so it finds flags written by
	/// UnlockOnce only when an AndroidId equals one of the ID constants above.
	/// </summary>
	private void SendCompletedAchievements()
	{
		List<UM_Achievement> achievements = UltimateMobileSettings.Instance.Achievements;
		foreach(UM_Achievement a in achievements)
		{
			if(IsAchievementCompleted(a.AndroidId))
			{
				// send achievement to the GPS . 
				UM_GameServiceManager.Instance.UnlockAchievement(a.AndroidId);
			}
		}
	}
}
