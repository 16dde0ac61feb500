// Stand-in for Stan's Assets Android Native settings: the push ids, placeholder values a host may set.
public class AndroidNativeSettings {
	static AndroidNativeSettings _instance;
	public static AndroidNativeSettings Instance { get { return _instance ?? (_instance = new AndroidNativeSettings()); } }

	public string GameThriveAppID = "YOUR_ONESIGNAL_APP_ID";
	public string GCM_SenderId = "YOUR_GCM_SENDER_ID";

	internal static void Reset() {
		_instance = null;
	}
}
