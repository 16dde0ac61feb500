/*
 * Mirrors a toggle to CheckInternetConnection's SimulateNoInternet flag, reading the flag at Start
 * and writing it back on each change.
 */
using UnityEngine.UI;
using UnityEngine;

[RequireComponent(typeof(Toggle))]
public class ToggleInternet : MonoBehaviour 
{

	Toggle ToggleSimulateNoInternet;

	void Awake()
	{
		ToggleSimulateNoInternet = GetComponent<Toggle>();
	}

	void Start()
	{
		// The listener is added after this assignment, so syncing the initial state does not write
		// back.
		ToggleSimulateNoInternet.isOn = CheckInternetConnection.Instance.SimulateNoInternet;

		ToggleSimulateNoInternet.onValueChanged.AddListener(ToggleSimulateNoInternetValueChanged);
	}


	void ToggleSimulateNoInternetValueChanged(bool simulateNoInternet)
	{
		CheckInternetConnection.Instance.SimulateNoInternet = simulateNoInternet;
	}
}
