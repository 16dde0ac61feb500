// Engine stand-in: Unity's Input. The host sets axes, keys, mouse and touches for the frame they are meant for (Engine.Set*);
// Down/Up are true in the one frame where the held state changed.
using System.Collections.Generic;

namespace UnityEngine {
	public static class Input {
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
		internal static readonly bool[] buttons = new bool[3], lastButtons = new bool[3];
		internal static Touch[] touchList = new Touch[0];
		internal static Vector3 mouse;

		/// <summary>
		/// An axis name that was never set gives 0 here, while Unity throws for an axis not defined
		/// in its input settings.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
		/// <summary>
		/// Gives the same value as GetAxis here, while in Unity only GetAxis is smoothed.
		/// </summary>
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }
		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return buttons[button] && !lastButtons[button]; }
		public static bool GetMouseButtonUp(int button) { return !buttons[button] && lastButtons[button]; }
		public static Vector3 mousePosition { get { return mouse; } }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch GetTouch(int index) { return touchList[index]; }

		internal static void EndFrame() {
			lastKeys.Clear();
			lastKeys.UnionWith(keys);
			buttons.CopyTo(lastButtons, 0);
		}
		internal static void Reset() {
			axes.Clear(); keys.Clear(); lastKeys.Clear();
			System.Array.Clear(buttons); System.Array.Clear(lastButtons);
			touchList = new Touch[0];
			mouse = Vector3.zero;
		}
	}

	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase { Began, Moved, Stationary }

	public enum KeyCode { P = 112 }
}
