/*
 * Shows a Chartboost interstitial on the death screen once the accumulated play time reaches
 * AdTimeTotal; below that, death returns straight to the level. Time accrues on level completion
 * and on death. When an ad is due, DisplayAd runs and InvokedReturn is scheduled 3 s later. If
 * Chartboost then reports the ad displayed on a pausable death screen, that return is cancelled
 * and the return button tween plays, so ExecuteReturn resumes the game. The interstitial is cached
 * once after the splash-to-menu change, and again at the next level start after an ad was shown.
 */
using UnityEngine;
using ChartboostSDK;
using UnityEngine.UI;

public class ChartBoostAdBridge : MonoBehaviour 
{
	public Button ReturnButton;
	public GoTweenSimpleScale ScaleTween;


	public bool AutoCache = true;

	/// <summary>
	/// Threshold in seconds, compared against AdTimeCurrent, which collects level playtime between
	/// ads.
	/// </summary>
	public float AdTimeTotal = 60;
    public float AdTimeCurrent;

    private bool _isAdShown;


	void Start()
	{
		GameLogic.Instance.GetGameState<PlayerDeadGameState>().OnPlayerDiedWaiting.AddListener(OnPlayerDiedWaitingToReturn);
		ReturnButton.onClick.AddListener(ExecuteReturn);

        GameLogic.Instance.OnLevelCompleted.AddListener(OnLevelCompleted);


        GameLogic.Instance.OnStateChanged.AddListener(OnStateChanged);


        GameLogic.Instance.OnLevelStarted.AddListener(OnLevelStarted);


        Chartboost.setAutoCacheAds(AutoCache);
		
		// Listen to chartboost events
		Chartboost.didDisplayInterstitial += didDisplayInterstitial;
		Chartboost.didCloseInterstitial += didCloseInterstitial;
		
		// Receive callbacks on whether you should force displaying an interstitial
		Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;


	}

    void OnLevelCompleted()
    {
        AdTimeCurrent += GameLogic.Instance.LevelPlaytimeSeconds;
    }

	void OnStateChanged(Advance.StateMachine.AbstractState oldState, Advance.StateMachine.AbstractState newState)
	{
        if (oldState is SplashScreenGameState && newState is MenuGameState)
        {
			Chartboost.cacheInterstitial(CBLocation.GameOver);
			// The listener removes itself, so this first caching happens only once.
			GameLogic.Instance.OnStateChanged.RemoveListener(OnStateChanged);
        }
	}

    void OnLevelStarted()
    {
        if(_isAdShown)
        {
            _isAdShown = false;

            Chartboost.cacheInterstitial(CBLocation.GameOver);
        }

	}
	void OnPlayerDiedWaitingToReturn()
	{
        Debug.LogError("Player Died - Waiting");

        bool adShown = false;

        AdTimeCurrent += GameLogic.Instance.CurrentLevelPlayingTime;

        // Example: with 40 s stored and 25 s from this death, the total is 65 ≥ 60, so it resets
        // to 0 and an ad is due; the 5 s over the threshold is dropped.
        if(AdTimeCurrent>=AdTimeTotal)
        {
            AdTimeCurrent = 0;
            adShown = true;
        }

        if(adShown)
        {
            DisplayAd();
            // Fallback return in case no ad appears; the string has to match the method name for
            // Invoke to find it.
            Invoke("InvokedReturn", 3f);
        }
        else
        {
            GameLogic.Instance.PlayerDiedLevelReturn();
        }
		
	}
	void ExecuteReturn()
	{
		ScaleTween.StartTweenReversed();
		GameLogic.Instance.PlayerDiedLevelReturn();
	}
	void InvokedReturn()
	{
		GameLogic.Instance.PlayerDiedLevelReturn();
	}

	public void DisplayAd()
	{
		// When ShowAds is false nothing is shown and _isAdShown stays false, but the scheduled
		// InvokedReturn still returns the player after 3 s.
		if(InAppPurchaseBridge.Instance.ShowAds)
            {
			    Chartboost.showInterstitial(CBLocation.GameOver);
                _isAdShown = true;
            }
	}



	void didCloseInterstitial(CBLocation location)
	{
		if (GameLogic.Instance.CurrentState is PlayingGameState)
		{
			Time.timeScale = 1f;
		}
	}

	void didDisplayInterstitial(CBLocation location)
	{
		if (GameLogic.Instance.CurrentState is PlayerDeadGameState)
		{
			if (GameLogic.Instance.IsPausable)
			{
                Debug.Log("Ad displayed!");
				CancelInvoke("InvokedReturn");
			
                ScaleTween.StartTweenForward();
			}

		}
		else if (GameLogic.Instance.CurrentState is PlayingGameState)
		{
			// An ad during play freezes game time, and didCloseInterstitial restores it.
			Time.timeScale = 0f;
		}
		
	}
	
	/// <summary>
	/// Chartboost asks before displaying, and this allows an ad only on a pausable death screen.
	/// </summary>
	bool shouldDisplayInterstitial(CBLocation location)
	{
		if (GameLogic.Instance.CurrentState is PlayerDeadGameState)
		{
			if(GameLogic.Instance.IsPausable)
				return true;
		}
		
		return false;
	}

}
