// Engine stand-in: Unity's Screen, 1280 by 720 (Engine.Reset sets it back).
namespace UnityEngine {
	public static class Screen {
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
	}
}
