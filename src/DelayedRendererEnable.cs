/*
 * Enables a target Renderer after an optional delay, starting from Awake when IsEnablingInAwake is
 * set. DelayedEnable stops and restarts the coroutine by name, so a second call resets the wait
 * rather than stacking enables.
 */
using UnityEngine;
using System.Collections;

public class DelayedRendererEnable : MonoBehaviour
{
    #region Public members

    public Renderer ComponentToEnable;
    public float InitialDelay = 0f;
    public bool IsEnablingInAwake = true;

    #endregion

    #region Public methods

    public void DelayedEnable()
    {
        if(ComponentToEnable != null)
        {
            StopCoroutine("DelayedEnableCoroutine");
            StartCoroutine("DelayedEnableCoroutine");
        }
        else
        {
            Debug.LogWarning("Component to enable is null!");            
        }

    }   
    
    #endregion

    #region Unity methods

    void Awake()
    {
        if(IsEnablingInAwake)
            DelayedEnable();
    }
    
    #endregion

    #region Private methods
    
    private IEnumerator DelayedEnableCoroutine()
    {
        // Delays at or below 0.000001 skip the wait, so the renderer is enabled as soon as the
        // coroutine starts.
        if(InitialDelay > 0.000001f)
            yield return new WaitForSeconds(InitialDelay);

        // Checked again because the target may be destroyed while waiting.
        if(ComponentToEnable != null)
            ComponentToEnable.enabled = true;
    }
    
    #endregion
}
