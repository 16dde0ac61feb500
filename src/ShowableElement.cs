/*
 * Abstract base for UI pieces that a caller switches on and off through Show and Hide.
 */
using UnityEngine;

public abstract class ShowableElement : MonoBehaviour
{
    #region implemented abstract members of ShowableElement

    public abstract void Show();

    public abstract void Hide();
    #endregion
}
