// Stand-in for the Unity engine's input (Input, KeyCode, Touch): nothing is pressed or touched
// unless a run sets it for the next frame; the keys, buttons and text of a frame are forgotten
// when it ends. Not Unity; only the members the game calls.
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

		/// <summary>
		/// The keys that were let go this frame.
		/// </summary>
		public static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		/// <summary>
		/// The mouse buttons held, gone down and let go this frame (0 left, 1 right).
		/// </summary>
		public static readonly HashSet<int> mouseButtonsHeld = new HashSet<int>();
		public static readonly HashSet<int> mouseButtonsDown = new HashSet<int>();
		public static readonly HashSet<int> mouseButtonsUp = new HashSet<int>();

		public static Vector3 mousePosition;
		public static string inputString = "";
		public static Touch[] touches = new Touch[0];

		public static int touchCount { get { return touches.Length; } }

		/// <summary>
		/// Forgets the keys and text of the frame that ended.
		/// </summary>
		internal static void EndFrame()
		{
			keysDown.Clear();
			keysUp.Clear();
			mouseButtonsDown.Clear();
			mouseButtonsUp.Clear();
			inputString = "";
		}

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		public static bool GetMouseButton(int button) { return mouseButtonsHeld.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return mouseButtonsDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return mouseButtonsUp.Contains(button); }
		public static float GetAxis(string axisName) { return 0f; }
	}
}
