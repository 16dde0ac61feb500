using UnityEngine;
using System;

/// <summary>
/// Base for tween components. Subclasses build MyTween in StartTween, and this class autoplays it
/// in Awake and releases it when the object is destroyed.
/// </summary>
public abstract class GoTweenBaseBehaviour : MonoBehaviour
{
    //  Main Tween of this behaviour
    public AbstractGoTween MyTween = null;
    public bool IsPlayingOnAwake = true;

    //  Abstract methods
    public abstract void StartTween(System.Action<AbstractGoTween> onCompleted = null);

    // Methods
    // ---------------------------------------------------------------------------------

    protected virtual void Awake()
    {
        if (IsPlayingOnAwake) {
            StartTween(); //Autoplay
        }
    }


    public virtual void StopTween()
    {
        if (MyTween != null)
        {
            MyTween.destroy();
        }
    }

    //  Removing tween and destroying safely
    //  ---------------------------------------------------------------------------------
    public void OnDestroy()
    {
        if (MyTween != null)
        {
            // Removed from Go before being destroyed, so the manager stops updating a tween whose
            // object is gone.
            Go.removeTween(MyTween);
            MyTween.destroy();
        }
    }

    //  Captures all fields of the component from inspector and assigns them to the tween
    //  ---------------------------------------------------------------------------------
    public virtual void Capture()
    {
    }

    public virtual void ResetTween() { }

}
