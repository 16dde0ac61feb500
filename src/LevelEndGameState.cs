/*
 * Runs the end of a completed level: it hides the player, stops the eye shooting and tells
 * GameLogic the level is done. When no levels remain, it plays the end-of-difficulty sequence in
 * two coroutines split by a scene load. EndDifficultyAnimation closes the screen, kills the eye
 * and calls LoadEndDifficulty, then OnLevelWasLoaded starts EndDifficultyWakeUp, which reopens the
 * eye and shows the completion text, the next-difficulty ring and the panel. The
 * OnDifficultyCompleted listener sets isNewDifficultyUnlocked, which picks the message.
 * BackToMainMenu and PlayNextDifficulty set a flag so the end UI is hidden after the next scene
 * load.
 */
using UnityEngine;
using System.Collections;
using Advance.StateMachine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Game state for when you complete a level.
/// Shows message congratulating the player for beating the level and a button to go back to main menu.
/// Can replay the level and go to the main menu from here.
/// </summary>
public class LevelEndGameState : GameState
{
    /// <summary>
    /// GameObject to show the end of difficulty panel.
    /// </summary>
    public GameObject GameEndPanel;
    /// <summary>
    /// Tween to change the scale of the stuff to show.
    /// </summary>
    public GoTweenSimpleScale TweenScaleGameEndPanel;
    /// <summary>
    /// Parent of the normal mode button in the rings
    /// </summary>
    public GameObject NormalModeButtonParent;
    /// <summary>
    /// Parent of the hard mode button in the rings
    /// </summary>
    public GameObject HardModeButtonParent;
    /// <summary>
    /// Parent of the hell mode button in the rings
    /// </summary>
    public GameObject HellModeButtonParent;
    /// <summary>
    /// Game difficulty end text
    /// </summary>
    public Text LevelEndText;
    /// <summary>
    /// Unlock next game difficulty text
    /// </summary>
    public Text UnlockText;
    /// <summary>
    /// Tween for color for level end text
    /// </summary>
    public Advance.Unity.GoTweenExtension.GoTweenSimpleColorGraphic TweenColorLevelEndText;
    /// <summary>
    /// Tween for color unlock text.
    /// </summary>
    public Advance.Unity.GoTweenExtension.GoTweenSimpleColorGraphic TweenColorUnlockText;

    /// <summary>
    /// Set just before a scene load by BackToMainMenu and PlayNextDifficulty. OnLevelWasLoaded
    /// reads it once, clears it and hides the end panel, rings and texts, so they do not stay
    /// visible in the newly loaded scene.
    /// </summary>
    private bool ShouldHideEndUIOnLevelLoad = false;

    [Header("Difficulty end")]
    public EyeBlink DifficultyEndScreenBlink;
    /// <summary>
    /// Seconds before the screen blink finishes at which the eye death sound plays.
    /// EndDifficultyAnimation subtracts it from the blink duration and then waits it out, so the
    /// two waits add up to exactly one blink duration.
    /// </summary>
    public float DifficultyEndEyeDieTimeEarly = 0.25f;
    public EyeBlink DifficultyEndEyeBlink;
    public AnimationClip DifficultyEndEyeAnimationClip;
    public float InitialWakeUpDelay = 1f;
    public float ScreenBlinkOpenDuration = 2f;
    public float TimeDelayFromEyeSpreadToShowEndPanel = 3f;
    /// <summary>
    /// True only when the just completed difficulty is higher than the stored maximum completed
    /// difficulty. ShowEndDifficultyText uses it to choose between the "UNLOCKED!" line and the
    /// custom encouragement texts.
    /// </summary>
    private bool isNewDifficultyUnlocked;

    [Header("Custom Texts")]
    public string EasyCompletedMediumUnlocked = "Want to step it up?";
    public string MediumCompletedHardUnlocked = "Can you handle even more?";
    public string HardCompleted = "WoW! Such skill!";
    public string HellCompleted = "HOW?";

    public SafeEvent OnDifficultyEndMenuShown = new SafeEvent();
    /// <summary>
    /// Entries use the "#newline" marker, which ShowEndDifficultyText replaces with
    /// Environment.NewLine before the text is shown.
    /// </summary>
    public List<string> CallToActionTexts = new List<string>()
    {
        "ALL 60 CHALLENGES#newlineAWAIT YOU!",
        "TRY OUT ALL 60#newlineCHALLENGES!",
        "CAN YOU HANDLE ALL#newline60 CHALLENGES?",
    };

    /// <summary>
    /// Go back to the loaded level and get another go.
    /// </summary>
    public void Replay()
    {
        Debug.LogError("Level end replay");
        GameLogic.Instance.ChangeState<PlayingGameState>();
    }

    /// <summary>
    /// Hides end difficulty UI when changing levels
    /// </summary>
    public void HideEndDifficultyUI()
    {
        this.GameEndPanel.SetActive(false);
        this.TweenScaleGameEndPanel.StartTweenReversed();
        UnlockText.color = new Color(0, 0, 0, 0);
        LevelEndText.color = new Color(0, 0, 0, 0);
        NormalModeButtonParent.SetActive(false);
        HardModeButtonParent.SetActive(false);
        HellModeButtonParent.SetActive(false);
    }

    /// <summary>
    /// Go back to the main menu.
    /// </summary>
    public void BackToMainMenu()
    {
        ShouldHideEndUIOnLevelLoad = true;
        GameLogic.Instance.LoadMainMenu();
    }

    /// <summary>
    /// The int comes straight from the caller and is cast directly to GameDifficulty. The hide flag
    /// is set first so the end UI is cleared once the new level's scene has loaded.
    /// </summary>
    public void PlayNextDifficulty(int difficulty)
    {
        ShouldHideEndUIOnLevelLoad = true;
        GameLogic.Instance.RandomLevelStart((GameDifficulty)difficulty);
    }

    /// <summary>
    /// First half of the end-of-difficulty sequence. It ends in LoadEndDifficulty, whose scene load
    /// reaches OnLevelWasLoaded, which starts EndDifficultyWakeUp when IsInEndDifficulty is set.
    /// </summary>
    IEnumerator EndDifficultyAnimation()
    {
        DifficultyEndScreenBlink.ResetBlinkAmount(true);
        DifficultyEndScreenBlink.gameObject.SetActive(true);
        DifficultyEndScreenBlink.CustomBlink(false);

        // If the blink Duration were 1 s, this wait would last 0.75 s. The death sound then plays,
        // and after a further 0.25 s the blink has fully closed.
        yield return new WaitForSeconds(DifficultyEndScreenBlink.Duration - DifficultyEndEyeDieTimeEarly);

        AudioManager.Instance.DifficultyEndEyeDeath();
        yield return new WaitForSeconds(DifficultyEndEyeDieTimeEarly);

        Eye.Instance.PlayDifficultyEndAnimation();
        // Waiting for the clip length makes the eye blink start only after the death animation has
        // finished playing.
        yield return new WaitForSeconds(DifficultyEndEyeAnimationClip.length);


        DifficultyEndEyeBlink.ResetBlinkAmount(true);
        DifficultyEndEyeBlink.gameObject.SetActive(true);
        DifficultyEndEyeBlink.CustomBlink(false);

        yield return new WaitForSeconds(DifficultyEndEyeBlink.Duration);

        // The completion sound is keyed to CurrentDifficulty, which is still the finished
        // difficulty at this point.
        AudioManager.Instance.PlayDifficultyCompleted(GameLogic.Instance.CurrentDifficulty);
        GameLogic.Instance.LoadEndDifficulty();
    }

    /// <summary>
    /// Unity calls this after each scene load. The pending hide runs before the wake-up check, so a
    /// new sequence never starts on top of the previous end UI.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (ShouldHideEndUIOnLevelLoad)
        {
            ShouldHideEndUIOnLevelLoad = false;
            HideEndDifficultyUI();
        }
        
        if (GameLogic.Instance.IsInEndDifficulty)
        {
            // Started by its string name, so renaming EndDifficultyWakeUp breaks this call without
            // any compile error. The same applies to EndDifficultyAnimation in OnStateStart.
            StartCoroutine("EndDifficultyWakeUp");
        }
    }

    /// <summary>
    /// Each wait matches the effect just started: the screen opens over ScreenBlinkOpenDuration,
    /// then the eye opens over its blink Duration. The text appears next, and the rings come
    /// TimeDelayFromEyeSpreadToShowEndPanel seconds later.
    /// </summary>
    IEnumerator EndDifficultyWakeUp()
    {
        yield return new WaitForSeconds(InitialWakeUpDelay);

        DifficultyEndScreenBlink.CustomBlink(true, null, 0, ScreenBlinkOpenDuration);
        yield return new WaitForSeconds(ScreenBlinkOpenDuration);

        AudioManager.Instance.DifficultyEndMusic();
        AudioManager.Instance.FadeInMusic();
        DifficultyEndEyeBlink.CustomBlink(true);
        yield return new WaitForSeconds(DifficultyEndEyeBlink.Duration);

        ShowEndDifficultyText();

        yield return new WaitForSeconds(TimeDelayFromEyeSpreadToShowEndPanel);

        ShowEndDifficultyRings();

        // Waiting for the panel's scale tween to finish makes OnDifficultyEndMenuShown fire only
        // once the menu is fully grown.
        yield return new WaitForSeconds(TweenScaleGameEndPanel.ScaleData.Duration);

        OnDifficultyEndMenuShown.Invoke();
    }

    private void HideEndDifficultyDisplay()
    {
        DifficultyEndScreenBlink.gameObject.SetActive(false);
        DifficultyEndEyeBlink.gameObject.SetActive(false);
    }

    void Start()
    {
        // The subscription is made in Start, so this state only receives difficulty completions
        // raised after it has started.
        GameLogic.Instance.OnDifficultyCompleted.AddListener(OnDifficultyCompleted);
    }

    void OnDifficultyCompleted(GameDifficulty difficulty)
    {
        // If MaximumCompletedDifficulty is 0 and difficulty casts to 1, the flag becomes true.
        // Replaying a difficulty that is already counted leaves it false.
        if ((int)difficulty > GameLogic.Instance.MaximumCompletedDifficulty)
        {
            isNewDifficultyUnlocked = true;
        }
        else
        {
            isNewDifficultyUnlocked = false;
        }
    }

    public override void OnStateStart(AbstractState lastState)
    {
        base.OnStateStart(lastState);
        // During the tutorial, everything after the base call is skipped, including the
        // LevelCompleted report.
        if (GameLogic.Instance.IsInTutorial)
            return;

        GameLogic.Instance.GetGameState<PlayingGameState>().StopAndHideBarTimer();

        PlayerActor.Instance.MyGraphics.SetActive(false);
        PlayerActor.Instance.MyColliders.ChangeAllCollidersEnable(false);
        Eye.Instance.ChangeState<EyeNotShootingActorState>();

        // On the last level, the flag is cleared before LevelCompleted. If that call raises
        // OnDifficultyCompleted, the listener sets the final value before the animation reads it.
        if (!GameLogic.Instance.AreThereMoreLevels())
        {
            isNewDifficultyUnlocked = false;
            GameLogic.Instance.LevelCompleted(true);
            StartCoroutine("EndDifficultyAnimation");
        }
        else
        {
            GameLogic.Instance.LevelCompleted(true);
        }

    }

    /// <summary>
    /// Shows the panel that has the buttons for the next level.
    /// </summary>
    private void ShowEndDifficultyRings()
    {
        GameDifficulty[] allDifficulties = (GameDifficulty[])Enum.GetValues(typeof(GameDifficulty));
        // The cast value is used as an index into the enum's values, so this relies on the values
        // matching their positions. With Easy, Medium, Hard and Hell as 0 to 3, finishing Medium
        // gives index 1, so Hard's ring shows. Finishing Hell gives index 3, which is not below 3,
        // so no ring shows.
        int currentDifficultyIndex = (int)GameLogic.Instance.CurrentDifficulty;
        if (currentDifficultyIndex < allDifficulties.Length - 1)
        {
            GameDifficulty nextDifficulty = allDifficulties[currentDifficultyIndex + 1];

            // The Medium difficulty is shown through NormalModeButtonParent.
            if (nextDifficulty == GameDifficulty.Medium)
            {
                NormalModeButtonParent.SetActive(true);
            }
            else if (nextDifficulty == GameDifficulty.Hard)
            {
                HardModeButtonParent.SetActive(true);
            }
            else if (nextDifficulty == GameDifficulty.Hell)
            {
                HellModeButtonParent.SetActive(true);
            }
        }

        this.GameEndPanel.SetActive(true);
        this.TweenScaleGameEndPanel.StartTweenForward();
    }

    /// <summary>
    /// Shows the text of the end of difficulty
    /// </summary>
    private void ShowEndDifficultyText()
    {
        // For example, a difficulty name of "Easy" produces "EASY MODE" and "COMPLETED!" on two
        // lines.
        LevelEndText.text = GameLogic.Instance.GetDifficultyName(GameLogic.Instance.CurrentDifficulty).ToUpperInvariant() + " MODE" + Environment.NewLine + "COMPLETED!";
        TweenColorLevelEndText.StartTween();

        GameDifficulty[] allDifficulties = (GameDifficulty[])Enum.GetValues(typeof(GameDifficulty));
        int currentDifficultyIndex = (int)GameLogic.Instance.CurrentDifficulty;
        if (currentDifficultyIndex < allDifficulties.Length - 1)
        {
            GameDifficulty nextDifficulty = allDifficulties[currentDifficultyIndex + 1];

            // When a new difficulty is unlocked, the text names it. Otherwise it shows the custom
            // text chosen by the next difficulty: Medium, Hard, or any other value (which uses
            // HardCompleted).
            if (isNewDifficultyUnlocked)
            {
                UnlockText.text = GameLogic.Instance.GetDifficultyName(nextDifficulty).ToUpperInvariant() + " MODE" + Environment.NewLine + "UNLOCKED!";
                TweenColorUnlockText.StartTween();
                UnlockText.enabled = true;
            }
            else
            {
                UnlockText.text = CallToActionTexts[2].Replace("#newline", Environment.NewLine);

                if (nextDifficulty == GameDifficulty.Medium)
                {
                    UnlockText.text = EasyCompletedMediumUnlocked.Replace("#newline", Environment.NewLine);
                }
                else if (nextDifficulty == GameDifficulty.Hard)
                {
                    UnlockText.text = MediumCompletedHardUnlocked.Replace("#newline", Environment.NewLine);
                }
                else
                {
                    UnlockText.text = HardCompleted.Replace("#newline", Environment.NewLine);
                }

                TweenColorUnlockText.StartTween();
            }
        }
        else
        {
            // Reached only for the last enum value. No next difficulty exists, so HellCompleted is
            // shown.
            UnlockText.text = HellCompleted.Replace("#newline", Environment.NewLine);
            TweenColorUnlockText.StartTween();
        }
    }

    public override void OnStateEnd(AbstractState nextState)
    {
        base.OnStateEnd(nextState);
        // The level name panel is left visible only when going straight back to playing.
        if(nextState != GameLogic.Instance.GetGameState<PlayingGameState>())
        {
            GameLogic.Instance.GetGameState<PlayingGameState>().LevelNamePanelObject.SetActive(false);
        }
    }
}
