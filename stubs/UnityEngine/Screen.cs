// Engine stand-in: Unity's Screen; the host sets its size (Engine.SetScreen).
namespace UnityEngine {
	public static class Screen {
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
	}
}
