/*
 * Animates a UI background by looping forever through rotation phases in a coroutine. Each phase
 * applies its sprite (when set) and color to TargetPanel, then rotates this object's own transform
 * about Z for Duration seconds by one of four rules before moving to the next phase.
 * ResetBackground restores TargetPanel's rectTransform rotation, color and sprite. The coroutine
 * is started by string name so StopBackgroundAnimation can stop it by that same name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundManager : MonoBehaviour
{
    #region FIELDS

    public Sprite InitialBackground;

    /// <summary>
    /// Z angle applied by ResetBackground, in degrees as Quaternion.Euler expects.
    /// </summary>
    public float InitialRotation; // in degrees

    public Image TargetPanel;

    public Color InitialColor = Color.white;

    /// <summary>
    /// Played in order and repeated; it needs at least one entry when the animation starts, since
    /// the first lookup reads element 0.
    /// </summary>
    public List<BackgroundRotationPhase> BackgroundRotationPhases = new List<BackgroundRotationPhase>();
    private BackgroundRotationPhase _currentBackgroundRotationPhase;
    private int _currentBackgroundRotationPhaseIndex;

    #endregion

    #region METHODS

    private void Start()
    {
        
    }

    public void ResetBackground()
    {
        TargetPanel.rectTransform.rotation = Quaternion.Euler(0, 0, InitialRotation);
        TargetPanel.color = InitialColor;
        TargetPanel.sprite = InitialBackground;
    }

    public void StartBackgroundAnimation()
    {
        // A disabled component starts no animation.
        if (this.enabled)
        {
            StartCoroutine("BackgroundAnimationCoroutine");
        }
    }

    public void StopBackgroundAnimation()
    {
        StopCoroutine("BackgroundAnimationCoroutine");
    }

    private IEnumerator BackgroundAnimationCoroutine()
    {
        // Each start begins again from the first phase.
        _currentBackgroundRotationPhaseIndex = 0;
        _currentBackgroundRotationPhase = BackgroundRotationPhases[_currentBackgroundRotationPhaseIndex];
        while (true)
        {
            // Without a panel, sprite and color are skipped but the rotation below still runs.
            if (TargetPanel != null)
            {
                // set phase Sprite if exists
                if (_currentBackgroundRotationPhase.Image != null)
                {
                    TargetPanel.sprite = _currentBackgroundRotationPhase.Image;
                }

                // set phase Color
                TargetPanel.color = _currentBackgroundRotationPhase.Color;
            }

            switch (_currentBackgroundRotationPhase.Type)
            {
                case BackgroundRotationType.FixedAngle:
                {
                    // Sets an absolute angle and holds it for Duration seconds.
                    transform.rotation = Quaternion.Euler(0.0f, 0.0f, _currentBackgroundRotationPhase.FixedAngle);
                    yield return new WaitForSeconds(_currentBackgroundRotationPhase.Duration);
                }
                break;
                case BackgroundRotationType.ConstantVelocity:
                {
                    float time = 0.0f;
                    while (time < _currentBackgroundRotationPhase.Duration)
                    {
                        transform.rotation *= Quaternion.Euler(0.0f, 0.0f, _currentBackgroundRotationPhase.ConstantVelocity * Time.deltaTime);

                        time += Time.deltaTime;
                        yield return null;
                    }
                    // The loop overshoots Duration by part of a frame, and this rotates back by
                    // the excess. With 90 degrees per second, Duration 1 and time ending at 1.02,
                    // the loop turned 91.8 degrees and this adds -1.8, netting 90.
                    transform.rotation *= Quaternion.Euler(0.0f, 0.0f, _currentBackgroundRotationPhase.ConstantVelocity * (-time + _currentBackgroundRotationPhase.Duration));
                }
                break;
                case BackgroundRotationType.AngleCurve:
                {
                    float time = 0.0f;
                    while (time < _currentBackgroundRotationPhase.Duration)
                    {
                        // Absolute angle from the curve sampled at normalized time 0..1, scaled by
                        // the amplitude.
                        transform.rotation = Quaternion.Euler(0, 0, _currentBackgroundRotationPhase.AngleCurveAmplitude * _currentBackgroundRotationPhase.AngleCurve.Evaluate(time / _currentBackgroundRotationPhase.Duration));

                        time += Time.deltaTime;
                        yield return null;
                    }
                    // Snaps to the curve's end value so the phase ends exactly on it; amplitude 45
                    // with curve(1) = 1 gives 45 degrees.
                    transform.rotation = Quaternion.Euler(0, 0, _currentBackgroundRotationPhase.AngleCurveAmplitude * _currentBackgroundRotationPhase.AngleCurve.Evaluate(1.0f));
                }
                break;
                case BackgroundRotationType.VelocityCurve:
                {
                    float time = 0.0f;
		            while (time < _currentBackgroundRotationPhase.Duration)
		            {
                        // Adds per-frame rotation; unlike ConstantVelocity, no end correction
                        // follows, so the total depends on frame timing.
                        transform.rotation *= Quaternion.Euler(0.0f, 0.0f, _currentBackgroundRotationPhase.VelocityCurveAmplitude * Time.deltaTime * _currentBackgroundRotationPhase.VelocityCurve.Evaluate(time / _currentBackgroundRotationPhase.Duration));
                        
                        time += Time.deltaTime;
                        yield return null;
                    }
                }
                break;
            }
            // Wraps to the first phase; with three phases, index 2 becomes 0.
            _currentBackgroundRotationPhaseIndex = (_currentBackgroundRotationPhaseIndex + 1) % BackgroundRotationPhases.Count;
            _currentBackgroundRotationPhase = BackgroundRotationPhases[_currentBackgroundRotationPhaseIndex];
        }
    }

    #endregion
}
