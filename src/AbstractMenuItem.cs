/*
 * Base for menu elements that register themselves with MenuManager.Instance on Awake and supply
 * animated and instant show and hide.
 */
using UnityEngine;

public abstract class AbstractMenuItem : MonoBehaviour {
    public string MyName;
    public float ShowDuration = 1.0f;
    public float HideDuration = 1.0f;

	private void Awake () {
        MenuManager.Instance.AddItem(this);
    }

    public abstract void Hide();
    public abstract void Show();

    public abstract void HideInstant();
    public abstract void ShowInstant();
}
