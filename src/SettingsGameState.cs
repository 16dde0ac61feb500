using Advance.StateMachine;
using UnityEngine;

public class SettingsGameState : GameState {
    public GameObject SettingsMenu;
    public RadialSliderButton MusicVolumeButton;
    public RadialSliderButton EffectsVolumeButton;

    /// <summary>
    /// This is overwritten on every entry, so BackFromSettings returns to whichever state opened
    /// settings most recently.
    /// </summary>
    public AbstractState LastStateBeforeSettingsStart;

    /// <summary>
    /// This is a handler method that will return to the last state visited before this current state.
    /// </summary>
    public void BackFromSettings() {
        // Returns to the previous state
        GameLogic.Instance.ChangeState(LastStateBeforeSettingsStart);
    }

    /// <summary>
    /// Starts the settings state by saving a reference to the last state, turning on the settings menu, and taking no extra actions.
    /// </summary>
    public override void OnStateStart(AbstractState lastState) {
        base.OnStateStart(lastState);

        // Save a reference to the state you came from
        LastStateBeforeSettingsStart = lastState;

        // The menu is shown after the previous state is stored, so Back is always available once
        // the menu is visible.
        SettingsMenu.SetActive(true);
    }

    /// <summary>
    /// Ends the settings state by simply turning off the settings menu.
    /// </summary>
    public override void OnStateEnd(AbstractState nextState) {
        base.OnStateEnd(nextState);

        SettingsMenu.SetActive(false);
    }
}
