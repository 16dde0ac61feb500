using UnityEngine;
using UnityEngine.UI;
using Advance.StateMachine;
using Advance.Unity.GoTweenExtension;

public class PlayingGameState : GameState
{
	// Properties
	[Header("Pause Buttons")]
	public GameObject PauseButton;

	[Header("Level Time Bar")]
	public GameObject LevelPlaytimeBarParentPanel;
	public UIBarControl LevelPlaytimeBarControl;
	public UIBarTimer LevelPlaytimeBarTimer;
	public Image LevelPlaytimeBarImage;

	[Header("Level Time Circle")]
	public GameObject LevelTimeCounterParent;
	public Image LevelTimeCounterImage;
	public Text LevelTimeCounterText;

	[Header("Level Name UI")]
	public GameObject LevelNamePanelObject;
	public Text LevelNameText;

	[Header("Shield")]
	public GameObject ShieldParent;
	public GameObject ShieldButton;
	public Text ShieldCounterText;

	[Header("Health Display")]
	public GameObject HealthParent;
	public GoTweenSimpleColorGraphic HealthDamagedTween;

	// Actions
	public SafeEvent OnLevelStarted = new SafeEvent();


	/// <summary>
	/// Elapsed time is cut to whole hundredths of a second and then scaled to milliseconds, so the
	/// last digit is always 0. For example, 12.3456 s gives FloorToInt(1234.56) = 1234, which
	/// becomes 12340.
	/// </summary>
	public int LevelPlayingTimeToMilisecondsRoundedTo2Decimals
	{
		get
		{
			return 10 * Mathf.FloorToInt(LevelPlayingTime * 100f);
		}
	}

	public float LevelPlayingTime
	{
		get
		{
			return LevelPlaytimeBarTimer.CurrentTime;
		}
	}


	/// <summary>
	/// This is a simple SafeEvent handler that will call the PlayerActor's Action methods to spend a charge.
	///
	/// Mainly used to call from the UI element that is the shield button without using a static access.
	/// </summary>
	public void UseShield()
	{
		PlayerActor.Instance.SpendShieldCharge();
	}

	/// <summary>
	/// Handle the health object destruction in this state because there is no
	/// reference on Prefabs.
	/// </summary>
	public void PlayerDamaged(int damage)
	{
		// Disable the first objects so that only the current health remains visible
		// Current Health: It should never be less/equal to zero because if it was,
		//   the Player Died event would have already happened. ex. Max = 3 Current = 1 -> 3 objects,
		//   from 0 -> (Max-1) disable the first Max - Current (0 -> ( 3-1 = 2 ) - (1) = 0 objects disabled
		int currentHealth = PlayerActor.Instance.Health;
		// This only ever disables icons; they are re-enabled only when the display is rebuilt in
		// OnStateStart. A damage event that leaves health unchanged disables nothing new.
		for(int i = 0; i < HealthParent.transform.childCount; i++)
		{
			if (currentHealth < (HealthParent.transform.childCount - i))
				HealthParent.transform.GetChild(i).gameObject.SetActive(false);
		}
		// The damage tween plays on every damage event, even when no icon changed.
		HealthDamagedTween.StartTween();
	}

	//
	// Game Events
	private void OnPlayerSpawned()
	{
		Debug.Log("On player spawned");
	}

	private void OnPlayerDied()
	{
		GameLogic.Instance.ChangeState<PlayerDeadGameState>();
	}


    /// <summary>
    /// Tries to create a player. Must have a valid PlayerPrefab assigned in GameLogic.
    /// </summary>
    public void CreatePlayer()
    {
		if ( GameLogic.Instance.PlayerPrefab == null )
		{
			Debug.LogError("Player prefab is not assigned!");
			return;
		}

    	PlayerActor.CreatePlayer();
    }

    /// <summary>
    /// The bar timer is stopped and hidden first, so it cannot also expire and request
    /// LevelEndGameState a second time.
    /// </summary>
    public void NextLevelOverride()
    {
    	StopAndHideBarTimer();
    	OnTimerExpired();
    }

    /// <summary>
    /// This function changes the game state to end level. Used by the BarTimer's action when expired.
    /// </summary>
    public void OnTimerExpired()
    {
    	GameLogic.Instance.ChangeState<LevelEndGameState>();
    }

    public void StopAndHideBarTimer()
    {
    	LevelPlaytimeBarParentPanel.SetActive(false);
    	LevelPlaytimeBarTimer.StopTimer();
    	LevelTimeCounterParent.SetActive(false);
    }

    private void UpdateTimeNumber(float oldTime, float newTime)
    {
    	// Shows the remaining whole seconds, rounded up. With TotalTime 30 and newTime 12.2, the
    	// remaining 17.8 is shown as 18, so 0 appears only once time has fully run out.
    	LevelTimeCounterText.text = Mathf.CeilToInt(LevelPlaytimeBarTimer.TotalTime - newTime).ToString();
    }

    public override void OnStateStart(AbstractState lastState)
	{
		base.OnStateStart(lastState);

		// Only shows the title pane when it's not on the tutorial
		if (!GameLogic.Instance.IsInTutorial)
		{
			if (GameLogic.Instance.AreLevelsRandom)
			{
				// Update the level title counter object to show the random level's level name
				LevelNameText.text = (GameLogic.Instance.RandomLevelIndex + 1).ToString();
			}
			else
			{
				LevelNameText.text = (GameLogic.Instance.GetCurrentLevelIndex() + 1).ToString();
			}
			LevelNamePanelObject.SetActive(true);
		}

		// It shouldn't be re starting when it's coming from the pause menu
    	if (lastState is PlayingGameState || lastState is MenuGameState
    		|| lastState is PlayerDeadGameState || lastState is LevelEndGameState)
    	{
    		// As long as you're not playing a level after returning, you're in the level selection menu,
    		//   so leave trying to play the level
    		if (!GameLogic.Instance.IsInReturning && !GameLogic.Instance.IsInTutorial)
    		{
		    	// Play the level
		    	// Start the timer bar

                LevelPlaytimeBarControl.BarNormalizedValue = 0f;
                // The bar starts empty and uses the pause colour for as long as this level runs.
                LevelPlaytimeBarImage.color = LevelSettings.Instance.PauseSpriteColor;
                LevelPlaytimeBarParentPanel.SetActive(true);
		    	LevelTimeCounterParent.SetActive(true);
		    	LevelTimeCounterImage.color = LevelSettings.Instance.PauseSpriteColor;
		    	LevelTimeCounterText.color = LevelSettings.Instance.TimeCountdownColor;
		    	// The starting text floors TotalTime, while updates round the remaining time up.
		    	// Both give the same number only when TotalTime is a whole number.
		    	LevelTimeCounterText.text = Mathf.FloorToInt(LevelPlaytimeBarTimer.TotalTime).ToString();
                LevelPlaytimeBarTimer.OnTimerChangedValue.AddListener(UpdateTimeNumber);
		    	// This guard stops repeated entries into the state from registering OnTimerExpired
		    	// more than once, which would otherwise change to LevelEndGameState several times
		    	// on expiry.
		    	if ( !LevelPlaytimeBarTimer.OnTimerExpired.HasListener(OnTimerExpired) )
		    		LevelPlaytimeBarTimer.OnTimerExpired.AddListener(OnTimerExpired);

                LevelPlaytimeBarTimer.StartTimer();

                // Trigger the OnLevelStarted SafeEvent
                OnLevelStarted.Invoke();
            }
    	}

    	// Activate the pause button only if the game is pausable and it's not in tutorial
    	if (GameLogic.Instance.IsPausable && !GameLogic.Instance.IsInTutorial)
    	{
			PauseButton.SetActive(true);

			HealthParent.SetActive(true);
		}

		// Only start the player in this state if it's not coming from the paused state
		if (lastState != GameLogic.Instance.GetGameState<PausedGameState>())
		{
			// Make the eye start shooting
			Eye.Instance.ChangeState<EyeShootingRotatingRadialActorState>();

			// CreatePlayer can return without creating anything when no prefab is assigned, which
			// is why Instance is checked again below.
			if ( PlayerActor.Instance == null )
			{
				// In case we're loading additively
				CreatePlayer();
			}
			else
			{
				Debug.Log("Respawning player in PlayingGameState.OnStateStart");
				PlayerActor.Instance.Respawn();
			}

			if ( PlayerActor.Instance != null )
			{
				PlayerActor.Instance.OnDied.AddListener(OnPlayerDied);
				PlayerActor.Instance.OnSpawned.AddListener(OnPlayerSpawned);
				PlayerActor.Instance.OnDamaged.AddListener(PlayerDamaged);

				// Regenerate player health display. Use the one in the parent object
				// MaxHealth - 1 = 3 - 1 = 2 -> 3 objects, 0 -> 2
				int maxHealth = PlayerActor.Instance.MaxHealth;
				// This uses MaxHealth rather than the current health. With 3 icons and MaxHealth
				// 3, all are enabled. With MaxHealth 2, icon 0 is disabled and icons 1 and 2 are
				// enabled.
				for(int i = 0; i < HealthParent.transform.childCount; i++)
				{
					if (maxHealth < (HealthParent.transform.childCount - i))
						HealthParent.transform.GetChild(i).gameObject.SetActive(false);
					else
						HealthParent.transform.GetChild(i).gameObject.SetActive(true);
				}
			}
			else
			{
				// Show error if instance is null, prefab doesn't exist, or player isn't in the scene
				Debug.LogError("Player instance is null!", this.gameObject);
			}
		}
	}

	public override void OnStateEnd(AbstractState nextState)
	{
		base.OnStateEnd(nextState);

		// Hide pause button as well
		PauseButton.SetActive(false);

		// Hide health display
		HealthParent.SetActive(false);

		// Keep the name of the level in the pause state
		if (!(nextState is PausedGameState))
		{
			LevelNamePanelObject.SetActive(false);
		}
	}

	// Test if it was clicked/touched within the bounds of a button
	public bool IsPositionOverButton(Vector2 screenSpacePosition, GameObject button)
	{
		return RectTransformUtility.RectangleContainsScreenPoint(button.GetComponent<RectTransform>(), screenSpacePosition, Camera.main);
	}

	public bool IsPositionOverPauseButton(Vector2 screenSpacePosition)
	{
		// Returns false while the pause button is inactive, whatever the position.
		return PauseButton.activeSelf && RectTransformUtility.RectangleContainsScreenPoint(PauseButton.GetComponent<RectTransform>(), screenSpacePosition, Camera.main);
	}

	public bool IsPauseFromButton(Vector2 screenSpacePosition)
	{
		// Unlike IsPositionOverPauseButton, this ignores whether the pause button is active.
		return RectTransformUtility.RectangleContainsScreenPoint(PauseButton.GetComponent<RectTransform>(), screenSpacePosition, Camera.main);
	}
}
