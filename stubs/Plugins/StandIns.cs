// Stand-in only: one reset for the outside-service stand-ins in stubs/Plugins (tests call it beside Engine.Reset()).
public static class StandIns {
	public static void Reset() {
		GooglePlayConnection.Reset();
		GooglePlayManager.Reset();
		UM_GameServiceManager.Reset();
		UltimateMobileSettings.Reset();
		UM_InAppPurchaseManager.Reset();
		AndroidNativeSettings.Reset();
		SPTwitter.Reset();
		SPShareUtility.Reset();
		WP8SocialManager.Reset();
		ChartboostSDK.Chartboost.Reset();
		GoogleAnalytics.Client.Reset();
		GameAnalyticsSDK.GA_Design.Reset();
		OneSignal.Reset();
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.onAlterationDetected = null;
		CodeStage.AntiCheat.Detectors.ObscuredCheatingDetector.Reset();
		CodeStage.AntiCheat.Detectors.InjectionDetector.Reset();
		CodeStage.AntiCheat.Detectors.WallHackDetector.Reset();
	}
}
