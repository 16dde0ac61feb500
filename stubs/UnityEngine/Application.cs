// Engine stand-in: Unity's Application: scene loading through the host's scene builders, quit, platform and reachability set by the host.
using System.Collections.Generic;

namespace UnityEngine {
	public static class Application {
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
		public static bool isEditor { get; internal set; }
		public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string loadedLevelName { get { return World.levelName; } }
		// Stand-in: the addresses opened, for a host or test to read.
		public static readonly List<string> openedURLs = new List<string>();

		public static void LoadLevel(string name) { World.pendingLevel = name; }
		public static void OpenURL(string url) { openedURLs.Add(url); Debug.Log("Application.OpenURL: " + url); }
		public static void Quit() { World.quitPending = true; }
	}

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, WP8Player = 20, MetroPlayerARM = 21 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
}
