using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Advance.StateMachine;
using Advance.Unity;

/// <summary>
/// Game state for when the player is dead. This actually isn't the game over game state, but probably a player dead game state.
/// </summary>
public class PlayerDeadGameState : GameState
{
    public SafeEvent OnPlayerDiedWaiting = new SafeEvent();
    /// <summary>
    /// GameObject to show the message that the player died.
    /// </summary>
    public GameObject GameEndPanel;
    public Text GameOverText;
    public Text TimeText;
    public Text TimeLengthText;
    public GoTweenSimpleColor PlayerDeadPanelColorTween;
    public EyeBlink PlayerDeadScreenBlinkQuad;

    [Header("Level Return Properties")]
    public float SecondsBeforeReturning = 3f;
    public GameObject PlayerDeadAnimationInterruptButton;

    /// <summary>
    /// Touching or clicking stops the returning animation times and returns to the level. When this is true can't returning more than once.
    /// </summary>
    private bool _invokedLevelReturn = false;

    public GameObject ReturningLevelTextParent;
    public Text ReturningLevelText;

    public float LevelTextDisplayTime = .5f;

    /// <summary>
    /// Go back to the loaded level and get another go.
    /// </summary>
    public void Replay()
    {
        GameLogic.Instance.ReloadCurrentLevel();
    }

    /// <summary>
    /// Go back to the main menu.
    /// </summary>
    public void BackToMainMenu()
    {
        GameLogic.Instance.GetGameState<PlayingGameState>().StopAndHideBarTimer();
        GameLogic.Instance.LoadMainMenu();
    }

    public override void OnStateStart(AbstractState lastState)
    {
        base.OnStateStart(lastState);

        GameLogic.Instance.SaveInterruptedState(false);
        GameLogic.Instance.GetGameState<PlayingGameState>().StopAndHideBarTimer();

        PlayerDeadScreenBlinkQuad.CustomBlink(false);
        if (GameEndPanel != null)
        {
            GameEndPanel.SetActive(true);
            PlayerDeadPanelColorTween.StartTween(); 
        }
        else
        {
            Debug.LogError("Game end panel is null!");
        }
        GameOverText.gameObject.SetActive(true);
        TimeText.gameObject.SetActive(true);

        float playedTime = GameLogic.Instance.GetGameState<PlayingGameState>().LevelPlayingTime;
        // Truncates to two decimals so that ToString("0.00") never rounds up: 12.349 shows
        // "12.34".
        playedTime = (Mathf.FloorToInt(playedTime * 100)) / (100f);

        // A time at or past the limit is shown just under it. With a 30 s limit, 30.00 shows
        // "29.95s".
        if(playedTime >= GameLogic.Instance.LevelPlaytimeSeconds)
            playedTime = GameLogic.Instance.LevelPlaytimeSeconds - 0.05f;

        TimeLengthText.text = playedTime.ToString("0.00") + "s";
        TimeLengthText.gameObject.SetActive(true);

        _invokedLevelReturn = false;
        // Started by name so that StopAnimationAndReturnLevels can stop it with
        // StopCoroutine("WaitForAnimation").
        StartCoroutine("WaitForAnimation");

        PlayerDeadAnimationInterruptButton.SetActive(true);
    }


    /// <summary>
    /// When touched or clicked the return of the "Player Died" waiting stops and returns.
    /// </summary>
    public void StopAnimationAndReturnLevels()
    {
        if (_invokedLevelReturn)
            return;

        _invokedLevelReturn = true;

        PlayerDeadAnimationInterruptButton.SetActive(false);
        StopCoroutine("WaitForAnimation");

        Eye.Instance.StopPupilLaugh();

        // Any listener on OnPlayerDiedWaiting takes over the return. Without one, GameLogic
        // returns the player to the level.
        if (OnPlayerDiedWaiting.GetListenerCount() == 0)
        {
            GameLogic.Instance.PlayerDiedLevelReturn();
        }
        else
        {
            OnPlayerDiedWaiting.Invoke();
        }
    }

    /// <summary>
    /// Wait for the set seconds and return to the previous state.
    /// </summary>
    IEnumerator WaitForAnimation()
    {
        yield return new WaitForSeconds(SecondsBeforeReturning);

        // Set so that a tap arriving after the timer cannot start a second return.
        _invokedLevelReturn = true;

        PlayerDeadAnimationInterruptButton.SetActive(false);

        if(OnPlayerDiedWaiting.GetListenerCount() == 0)
        {
            GameLogic.Instance.PlayerDiedLevelReturn();
        }
        else
        {
            OnPlayerDiedWaiting.Invoke();
        }
    }

    public override void OnStateEnd(AbstractState nextState)
    {
        base.OnStateEnd(nextState);

        PlayerDeadScreenBlinkQuad.ResetBlinkAmount(true);

        if (GameEndPanel != null)
        {
            GameEndPanel.SetActive(false);
            PlayerDeadPanelColorTween.ResetTween();
        }
        else
        {
            Debug.LogError("Game end panel is null!");
        }

        GameOverText.gameObject.SetActive(false);
        TimeText.gameObject.SetActive(false);
        TimeLengthText.gameObject.SetActive(false);

        if(nextState != GameLogic.Instance.GetGameState<PlayingGameState>())
        {
            GameLogic.Instance.GetGameState<PlayingGameState>().LevelNamePanelObject.SetActive(false);
        }
    }
}
