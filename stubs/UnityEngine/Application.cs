// Engine stand-in: Unity's Application: scene loading through the host's scene builders, quit, platform and reachability set by the host.
using System.Collections.Generic;

namespace UnityEngine {
	public static class Application {
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
		public static bool isEditor { get; internal set; }
		public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string loadedLevelName { get { return World.levelName; } }
		public static int loadedLevel { get { return World.levelIndex; } }
		// Stand-in: the addresses opened, for a host or test to read.
		public static readonly List<string> openedURLs = new List<string>();

		public static void LoadLevel(string name) { World.pendingLevel = name; }
		public static void LoadLevel(int index) {
			if (index >= 0 && index < World.sceneNames.Count) LoadLevel(World.sceneNames[index]);
			else Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
		}
		public static void OpenURL(string url) { openedURLs.Add(url); Debug.Log("Application.OpenURL: " + url); }
		public static void Quit() { World.quitPending = true; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WP8Player = 20, MetroPlayerARM = 21, LinuxEditor = 16 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
}
