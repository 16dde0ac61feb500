/*
 * Initialises OneSignal push notifications at start, using the app ID and sender ID from
 * AndroidNativeSettings.
 */
using UnityEngine;

public class PushNotificationBridge : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
        OneSignal.Init(AndroidNativeSettings.Instance.GameThriveAppID,
            AndroidNativeSettings.Instance.GCM_SenderId);
	}
}
