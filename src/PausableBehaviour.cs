using UnityEngine;

/// <summary>
/// Custom pausable behaviour. Implement toggling using OnPausedChanged event.
/// </summary>
public class PausableBehaviour : MonoBehaviour
{
    private bool _isPaused = false;

    public bool IsPaused
    {
        get
        {
            return _isPaused;
        }
        // Private, so state changes only through Pause, Unpause and TogglePause.
        private set
        {
            // The event fires only on a real change; a repeated Pause does nothing.
            if (_isPaused != value)
            {
                _isPaused = value;
                if (OnPausedChanged.GetListenerCount() > 0)
                    OnPausedChanged.Invoke(_isPaused);
            }
        }
    }

    /// <summary>
    /// Pause this instance.
    /// </summary>
    public void Pause()
    {
        IsPaused = true;
    }

    /// <summary>
    /// Unpause this instance.
    /// </summary>
    public void Unpause()
    {
        IsPaused = false;
    }

    /// <summary>
    /// Toggles the state of the pause.
    /// </summary>
    public void TogglePause()
    {
        IsPaused = !IsPaused;
    }

    public static void SetPauseAll(bool shouldPause)
    {
        // FindObjectsOfType skips inactive objects, so those keep their state. Subclasses are
        // included.
        var result = UnityEngine.Object.FindObjectsOfType(typeof(PausableBehaviour)) as PausableBehaviour[];
        if(result != null)
        {
            foreach(var item in result)
            {
                if(shouldPause)
                    item.Pause();
                else
                    item.Unpause();
            }
        }
    }

    /// <summary>
    /// Listeners receive the new paused state.
    /// </summary>
    public SafeEvent<bool> OnPausedChanged = new SafeEvent<bool>();
}
