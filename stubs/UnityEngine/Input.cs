// Stand-in for UnityEngine.Input and Screen: the host or a test sets the keys, touches and axes
// that the next frame sees (PressKey, SetTouch, SetAxis); keys and touches last that one frame.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode { None, Escape, Space, Return, Z, X, A, S, D, W, UpArrow, DownArrow, LeftArrow, RightArrow }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input {
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly List<Touch> touches = new List<Touch>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		// Host-facing.
		public static void PressKey(KeyCode key) { down.Add(key); }
		public static void SetTouch(TouchPhase phase, Vector2 position) { touches.Add(new Touch { phase = phase, position = position }); }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		internal static void Reset() { down.Clear(); touches.Clear(); axes.Clear(); }
		// Called by the engine at the end of each frame: what was set lasted through that frame.
		internal static void EndFrame() { down.Clear(); touches.Clear(); }

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
	}

	public static class Screen {
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
	}
}
