// Stand-in for the Unity engine's input (Input, KeyCode, Touch): nothing is pressed or touched
// unless a run sets it for the next frame. Not Unity; only the members the game calls.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Return, Escape, BackQuote, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8,
		C, E, N, Q, R, W
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		/// <summary>
		/// The keys that went down this frame.
		/// </summary>
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition;
		public static string inputString = "";
		public static Touch[] touches = new Touch[0];

		public static int touchCount { get { return touches.Length; } }

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
	}
}
