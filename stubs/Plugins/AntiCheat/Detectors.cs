// Replacement for CodeStage Anti-Cheat Toolkit's detectors: each keeps the callback given to StartDetection (there is no memory or process to guard here).
using System;

namespace CodeStage.AntiCheat.Detectors {
	// Each detector class gets its own callback (one static field per closed generic type).
	public abstract class Detector<T> where T : Detector<T> {
		static Action _callback;

		public static void StartDetection(Action callback) {
			_callback = callback;
		}

		// Stand-in only, for tests: reports a detection the way the real detector would.
		public static void SimulateDetection() {
			if (_callback != null)
				_callback();
		}

		internal static void Reset() {
			_callback = null;
		}
	}

	public class ObscuredCheatingDetector : Detector<ObscuredCheatingDetector> {
	}

	public class InjectionDetector : Detector<InjectionDetector> {
	}

	public class WallHackDetector : Detector<WallHackDetector> {
	}
}
