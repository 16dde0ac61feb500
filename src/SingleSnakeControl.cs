using UnityEngine;

public class SingleSnakeControl : MonoBehaviour
{
    public GoTweenSimplePosition HeadTween;
    public GoTweenSimplePosition TongueTween;

    public bool IsLicking;

    /// <summary>
    /// Makes the snake's tongue come out and go back in again
    /// </summary>
    public void TongueLick()
    {
        // Repeat calls mid-lick are ignored. IsLicking clears only in the tongue tween's
        // completion callback.
        if (IsLicking)
            return;

        IsLicking = true;

        TongueTween.StartTween((t) => {
            IsLicking = false;
        });
    }

    /// <summary>
    /// Sets snake's head position to appear
    /// </summary>
    public void ShowHead()
    {
        HeadTween.StartTweenForward();
    }

    /// <summary>
    /// Sets snake's head position to hide
    /// </summary>
    public void HideHead()
    {
        HeadTween.StartTweenReversed();
    }
}
