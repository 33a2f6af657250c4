// Stand-in for UnityEngine.Input (the engine is not here): keyboard and mouse state that the host sets with
// Input.SetKey; "down"/"up" mean changed since the previous frame. No touch screen, a still gyroscope.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> wanted = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly Gyroscope gyroscope = new Gyroscope();

		/// <summary>Host call: hold or release a key (KeyCode.Mouse0..2 are the mouse buttons) from the next frame on.</summary>
		public static void SetKey(KeyCode key, bool down) { if (down) wanted.Add(key); else wanted.Remove(key); }

		/// <summary>Host call: the value GetAxis gives for an axis such as "Mouse X" from the next frame on.</summary>
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		internal static void BeginFrame()
		{
			previous.Clear(); previous.UnionWith(held);
			held.Clear(); held.UnionWith(wanted);
		}

		internal static void Reset() { wanted.Clear(); held.Clear(); previous.Clear(); axes.Clear(); }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !previous.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && previous.Contains(key); }
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0f; }
		public static bool touchSupported { get { return false; } }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new System.ArgumentException("Index out of bounds: no touches."); }
		public static Gyroscope gyro { get { return gyroscope; } }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2
	}
}
