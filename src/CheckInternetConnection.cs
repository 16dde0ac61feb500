/*
 * Stops play with a connection overlay when InternetRequired is set and the device reports no
 * reachability, or when SimulateNoInternet is on. It checks every FixedUpdate during play outside
 * the tutorial, on entering the dead state, and on level completion. ShowInternetRequirement
 * pauses through GameLogic, shows the overlay and zeroes the time scale, and Update holds it at
 * zero while the overlay is up. The retry button hides the overlay once the device is reachable
 * again.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Advance.StateMachine;
using System;


public class CheckInternetConnection : MonoBehaviour
{

    public bool InternetRequired = true;

    public static CheckInternetConnection Instance;

    [Header("Settings")]
    public bool AffectEditorPlatforms = true;
    public List<RuntimePlatform> PlatformsAffected = new List<RuntimePlatform>() { RuntimePlatform.Android, RuntimePlatform.IPhonePlayer, RuntimePlatform.MetroPlayerARM };

    [Header("UI Elements")]
    public GameObject UIInternetConnection;
    public Button OnCheckInternetButton;

    public bool SimulateNoInternet;

    public bool HasInternet
    {
        get
        {
            return Application.internetReachability != NetworkReachability.NotReachable && !SimulateNoInternet;
        }
    }

    [HideInInspector] public bool InternetCheckDisabled;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        // A component disabled in Awake never gets Start, Update or FixedUpdate, so on unaffected
        // platforms no listeners are added and no check runs.
        if (Application.isEditor)
        {
            if (!AffectEditorPlatforms)
                this.enabled = false;
        }
        else
        {
            if (!PlatformsAffected.Contains(Application.platform))
                this.enabled = false;
        }
    }


    void Start()
    {


        GameLogic.Instance.OnLevelCompleted.AddListener(OnLevelCompleted);
        GameLogic.Instance.OnStateChanged.AddListener(OnStateChanged);
        OnCheckInternetButton.onClick.AddListener(OnCheckInternetUpdate);

    }
    void FixedUpdate()
    {
        if (InternetCheckDisabled)
            return;

        if (InternetRequired && !HasInternet && GameLogic.Instance.CurrentState is PlayingGameState && !GameLogic.Instance.IsInTutorial)
            ShowInternetRequirement();
    }

    void OnStateChanged(AbstractState oldState, AbstractState newState)
    {
        if (InternetCheckDisabled)
            return;

        if (newState is PlayerDeadGameState && InternetRequired && !HasInternet)
        {
            ShowInternetRequirement();
        }
    }

    void OnLevelCompleted()
    {
        if (InternetCheckDisabled)
            return;

        if (InternetRequired && !HasInternet)
        {
            ShowInternetRequirement();
        }
    }

    void ShowInternetRequirement()
    {
        // Because of this guard, repeated FixedUpdate calls open the overlay and toggle pause only
        // once.
        if (!UIInternetConnection.activeInHierarchy)
        {
            Debug.LogError("No internet");
            if ((GameLogic.Instance.CurrentState is PlayingGameState || GameLogic.Instance.CurrentState is LevelEndGameState))
            {
                // During the tutorial the pause is not toggled, but time is still stopped below.
                if (!GameLogic.Instance.IsInTutorial)
                    GameLogic.Instance.TogglePause();
                
            }

            UIInternetConnection.SetActive(true);

            Time.timeScale = 0;


        }
    }
    void OnCheckInternetUpdate()
    {
        if (InternetCheckDisabled)
            return;

        if (HasInternet)
        {
            UIInternetConnection.SetActive(false);

            // If the game is in the paused state, time is left stopped after the overlay closes.
            if (!(GameLogic.Instance.CurrentState is PausedGameState))
            {
                Time.timeScale = 1;
            }


        }
    }

    void Update()
    {
        // While the overlay is active, any other code that restarts time is overridden again on
        // the next frame.
        if (UIInternetConnection.activeSelf)
        {

            if (Time.timeScale > 0)
                Time.timeScale = 0;
        }
    }
}
