using Advance.StateMachine;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game state for when you pause the game during the playing game state.
/// Pauses the playing.
/// Shows a message that you have paused, a button to go back to the main menu and a button to resume playing.
/// </summary>
public class PausedGameState : GameState
{
    public SafeEvent OnBackToMainMenu = new SafeEvent();
    public GameObject GamePausedPanel;
    public GameObject PausedSettingsButton;
    public GameObject ResumeButton;
    public GameObject BackToMainMenuButton;
    public Image GameplayCanvasPausedImage;

    /// <summary>
    /// Resume playing.
    /// </summary>
    public void Resume()
    {
        GameLogic.Instance.Unpause();
    }

    /// <summary>
    /// Go back to the main menu.
    /// </summary>
    public void BackToMainMenu()
    {
        // Listeners run before the timer stops and the main menu loads.
        OnBackToMainMenu.Invoke();
        GameLogic.Instance.GetGameState<PlayingGameState>().StopAndHideBarTimer();
        GameLogic.Instance.LoadMainMenu();
    }

    public override void OnStateStart(AbstractState lastState)
    {
        base.OnStateStart(lastState);
        
        GamePausedPanel.SetActive(true);
        BackToMainMenuButton.SetActive(true);
        ResumeButton.SetActive(true);
        PausedSettingsButton.SetActive(true);
        GameplayCanvasPausedImage.enabled = true;
        
    }

    public override void OnStateEnd(AbstractState nextState)
    {
        base.OnStateEnd(nextState);

        // The level name panel stays only when play resumes.
        if(nextState is PlayingGameState == false)
        {
            GameLogic.Instance.GetGameState<PlayingGameState>().LevelNamePanelObject.SetActive(false);
        }

        // Settings opens over the paused panel, so only its buttons are hidden. OnStateStart turns
        // them on again when this state is entered.
        if(nextState is SettingsGameState == false)
        {
            GamePausedPanel.SetActive(false);
            GameplayCanvasPausedImage.enabled = false;
        }
        else
        {
            BackToMainMenuButton.SetActive(false);
            ResumeButton.SetActive(false);
            PausedSettingsButton.SetActive(false);
        }
        
    }
}
