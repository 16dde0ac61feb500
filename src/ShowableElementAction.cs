/*
 * A serializable pair of lists toggled as one unit: Show shows ShowList and hides HideList, and
 * Hide does the reverse. IsShown records which of the two ran last. With CanActivate false, both
 * calls do nothing and IsShown keeps its value.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class ShowableElementAction
{
	public bool CanActivate = true;
    public List<ShowableElement> ShowList = new List<ShowableElement>();
    public List<ShowableElement> HideList = new List<ShowableElement>();

	public bool IsShown {
		get { return _isShown; }
	}

	private bool _isShown;

	public void Show() {
		if (!CanActivate) {
			return;
		}

        // A null entry in either list throws, which leaves later entries and IsShown unchanged.
        for (int i = 0; i < ShowList.Count; i++) {
            ShowList[i].Show();
        }

        for (int i = 0; i < HideList.Count; i++) {
            HideList[i].Hide();
        }

		_isShown = true;
    }

    public void Hide() {
		if (!CanActivate) {
			return;
		}
        for (int i = 0; i < ShowList.Count; i++) {
            ShowList[i].Hide();
        }

        for (int i = 0; i < HideList.Count; i++) {
            HideList[i].Show();
        }

		// Set only after both lists have been processed.
		_isShown = false;
    }
}
