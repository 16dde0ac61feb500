// Engine stand-in: Unity's Time, advanced by the host's frames (Engine.Step).
namespace UnityEngine {
	public static class Time {
		internal static double timeD, unscaledTimeD, levelLoadTimeD;
		internal static float delta, unscaledDelta, scale = 1f;
		internal static int frames;

		public static float deltaTime { get { return delta; } }
		public static float unscaledDeltaTime { get { return unscaledDelta; } }
		public static float time { get { return (float)timeD; } }
		public static float realtimeSinceStartup { get { return (float)unscaledTimeD; } }
		public static float timeSinceLevelLoad { get { return (float)(timeD - levelLoadTimeD); } }
		public static int frameCount { get { return frames; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale {
			get { return scale; }
			set {
				// Unity also rejects values above 100, as its message says; this stub accepts
				// them.
				if (value < 0f) { Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100."); return; }
				scale = value;
			}
		}

		internal static void Reset() {
			timeD = unscaledTimeD = levelLoadTimeD = 0;
			delta = unscaledDelta = 0f;
			scale = 1f;
			frames = 0;
			fixedDeltaTime = 0.02f;
		}
	}
}
