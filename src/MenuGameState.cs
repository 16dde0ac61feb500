/*
 * Drives the main menu: entering the state shows the canvas with the difficulty buttons hidden,
 * and Play reveals the difficulty eyes, enabling each one only if that difficulty is unlocked or
 * an interrupted game is saved. A difficulty button stores its choice in
 * StartingGameDifficultyAttempt and calls SetupContinueCheck. If an interrupted game exists, that
 * method freezes time and asks for confirmation, whose Yes button resumes time and calls
 * StartGameplay. Without a saved game, it calls StartGameplay directly, which loads a random level
 * or, for Easy, the tutorial until it has been passed.
 */
using UnityEngine;
using Advance.StateMachine;
using Advance.Unity;
using UnityEngine.UI;
using Advance.Unity.GoTweenExtension;

/// <summary>
/// Game state for the menu. The settings will probably also have a game state, that can be from this game state.
/// </summary>
public class MenuGameState : GameState
{
    /// <summary>
    /// Gameobject of the main menu canvas
    /// </summary>
    public GameObject MainMenuCanvas;
    public Button LeaderboardSignInShowButton;

    public GameObject PlayDifficultyButtons;
    public GameObject SettingsMenuButton;
    public GameObject SettingsRingImages;

    [Header("Continue check variables")]
    public GameObject ContinueCheckParent;
    public Button ContinueCheckButtonYes;
    public Button ContinueCheckButtonNo;
    public Text ContinueCheckText;
    public string ContinueCheckPrefix = "Are you sure you want to lose progress on ";
    public string ContinueCheckSuffix = " difficulty?";

    [Header("Play Difficulties")]
    public MainMenuDifficultyEye EyeEasy;
    public MainMenuDifficultyEye EyeNormal;
    public MainMenuDifficultyEye EyeHard;
    public MainMenuDifficultyEye EyeHell;
    public MainMenuDifficultyEye EyeContinue;

    /// <summary>
    /// Written by each Test*Button method and read later by StartGameplay, possibly after the
    /// confirmation dialog has been answered.
    /// </summary>
    private GameDifficulty StartingGameDifficultyAttempt;

    public ShowableElementAction DefaultToSettings;
    public ShowableElementAction SettingToDefault;
    public ShowableElementAction DefaultToShare;
    public ShowableElementAction DefaultToPlay;
    public ShowableElementAction PlayToDefault;
    public ShowableElementAction PlayToLoadingGamePlayLevel;
    public ShowableElementAction DefaultToTutorial;

    public GraphicRaycaster CanvasRaycaster;

    public void BackFromPlay()
    {
        PlayToDefault.Show();
        EyeEasy.Hide();
        EyeNormal.Hide();
        EyeHard.Hide();
        EyeHell.Hide();
        EyeContinue.Hide();

    }

    public void ShareButtonTypes()
    {
        DefaultToShare.Show();
    }

    public void Play()
    {
        DefaultToPlay.Show();
        PlayDifficultyButtons.SetActive(true);

        EyeEasy.Show();
        EyeEasy.SetEnabled(true);
        EyeNormal.Show();
        // These comparisons rely on the enum order. For example, a maximum of Hard enables Normal
        // and Hard but not Hell.
        EyeNormal.SetEnabled(GameLogic.Instance.MaximumUnlockedDifficulty >= GameDifficulty.Medium);
        EyeHard.Show();
        EyeHard.SetEnabled(GameLogic.Instance.MaximumUnlockedDifficulty >= GameDifficulty.Hard);
        EyeHell.Show();
        EyeHell.SetEnabled(GameLogic.Instance.MaximumUnlockedDifficulty >= GameDifficulty.Hell);
        EyeContinue.Show();
        // The continue eye is enabled only when GameLogic reports an interrupted state to resume.
        EyeContinue.SetEnabled(GameLogic.Instance.HasInterruptedState());
    }

    public void ExitButton()
    {
        Application.Quit();
    }

    public void SettingsButton()
    {
        // Clicks are ignored while a fade-out is running, so settings cannot open during a
        // transition.
        if(FadeManager.Instance != null && FadeManager.Instance.IsFadingOut)
        {
            return;
        }

        SettingsRingImages.SetActive(false);

        DefaultToSettings.Show();
        GameLogic.Instance.ChangeState<SettingsGameState>();
    }

    void SetupContinueCheck()
    {
        if (GameLogic.Instance.HasInterruptedState())
        {
            // A time scale of 0 freezes time-scaled updates while the dialog is open. Both Yes and
            // No set it back to 1.
            Time.timeScale = 0;

            // For example, a paused difficulty name of "Hard" gives "Are you sure you want to lose
            // progress on Hard difficulty?".
            ContinueCheckText.text = ContinueCheckPrefix + GameLogic.Instance.GetPausedDifficultyName() + ContinueCheckSuffix;

            ContinueCheckParent.gameObject.SetActive(true);
        }
        else
        {
            StartGameplay();
        }
    }

    public void TestHellButton()
    {
        StartingGameDifficultyAttempt = GameDifficulty.Hell;
        SetupContinueCheck();
    }

    public void TestHardButton()
    {
        StartingGameDifficultyAttempt = GameDifficulty.Hard;
        SetupContinueCheck();
    }

    public void TestMediumButton()
    {
        StartingGameDifficultyAttempt = GameDifficulty.Medium;
        SetupContinueCheck();
    }

    public void TestEasyButton()
    {
        StartingGameDifficultyAttempt = GameDifficulty.Easy;
        SetupContinueCheck();
    }

    public void ContinueButtonYes()
    {
        ContinueCheckParent.gameObject.SetActive(false);

        Time.timeScale = 1;

        StartGameplay();
    }

    /// <summary>
    /// Any value other than Hell, Hard or Medium falls through to the Easy branch.
    /// </summary>
    void StartGameplay()
    {
        if (StartingGameDifficultyAttempt == GameDifficulty.Hell)
        {
            Debug.LogWarning("Hell");
            PlayToLoadingGamePlayLevel.Show();
            GameLogic.Instance.RandomLevelStart(GameDifficulty.Hell);
        }
        else if (StartingGameDifficultyAttempt == GameDifficulty.Hard)
        {
            Debug.LogWarning("Hard");
            PlayToLoadingGamePlayLevel.Show();
            GameLogic.Instance.RandomLevelStart(GameDifficulty.Hard);
        }
        else if (StartingGameDifficultyAttempt == GameDifficulty.Medium)
        {
            Debug.LogWarning("Medium");
            PlayToLoadingGamePlayLevel.Show();
            GameLogic.Instance.RandomLevelStart(GameDifficulty.Medium);
        }
        else
        {
            Debug.LogWarning("Easy");
            PlayToLoadingGamePlayLevel.Show();
            // Easy loads a random level only once the tutorial has been passed from Easy.
            // Otherwise it loads the tutorial, passing true, whereas PlayTutorial passes false.
            if (GameLogic.Instance.IsTutorialPassedFromEasy())
            {
                GameLogic.Instance.RandomLevelStart(GameDifficulty.Easy);
            }
            else
            {
                GameLogic.Instance.LoadTutorialLevel(true);
            }

        }
    }

    public void ContinueButtonNo()
    {
        ContinueCheckParent.gameObject.SetActive(false);
        Time.timeScale = 1;
    }

    public void ContinueButton()
    {
        // This guard also protects against a disabled continue eye being triggered some other way.
        if (GameLogic.Instance.HasInterruptedState() == false)
        {
            Debug.LogError("There is no interruptedstate in player prefs!");
            return;
        }

        PlayToLoadingGamePlayLevel.Show();
        GameLogic.Instance.LoadInterruptedState();
    }

    public void PlayTutorial()
    {
        DefaultToTutorial.Show();
        GameLogic.Instance.LoadTutorialLevel(false);
    }

    public void Awake()
    {
        // The dialog's Yes and No buttons are wired here in code rather than in the inspector.
        ContinueCheckButtonYes.onClick.AddListener(ContinueButtonYes);
        ContinueCheckButtonNo.onClick.AddListener(ContinueButtonNo);
    }

    public override void OnStateStart(AbstractState lastState)
    {
        base.OnStateStart(lastState);

        MainMenuCanvas.SetActive(true);
        SettingsRingImages.SetActive(true);

        PlayDifficultyButtons.SetActive(false);
        SettingToDefault.Show();
    }

    public override void OnStateEnd(AbstractState nextState)
    {
        base.OnStateEnd(nextState);
        // The canvas stays active when moving to the settings state and is hidden for every other
        // next state.
        if(nextState is SettingsGameState == false)
        {
            MainMenuCanvas.SetActive(false);
        }
        else
        {

        }
    }

    public void LeaderboardSignInShow()
    {
    }

    public void OnAuthenticateChanged(bool authenticated)
    {
        Debug.Log("On authenticate changed " + authenticated);
        // Only the button's label changes, between "Leaderboards" and "Sign In", based on the
        // flag.
        LeaderboardSignInShowButton.GetComponentInChildren<Text>().text = authenticated ? "Leaderboards" : "Sign In";
    }
}
