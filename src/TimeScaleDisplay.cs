/*
 * Shows the current time scale to two decimals plus a suffix each frame, as in 0.50 TS.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeScaleDisplay : MonoBehaviour {
	public Text UIText;	
	public string Suffix = " TS";
	
	void Update() 
	{
		UIText.text = string.Format("{0:F2}", Time.timeScale)+Suffix;
	}
}
