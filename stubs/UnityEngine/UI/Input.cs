// Stand-in for the Unity engine (UnityEngine.Input, Touch, TouchPhase, KeyCode): own code written from the game's callers.
// There is no device: Input reports no touches, no keys and centred axes. A touch on the UI is the host or a test calling the pointer handlers.
using System;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum KeyCode { None = 0, C = 99 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		public static int touchCount { get { return 0; } }

		public static Touch GetTouch(int index)
		{
			throw new ArgumentException("Index out of bounds.");
		}

		public static float GetAxis(string axisName) { return 0f; }

		public static bool GetKeyDown(KeyCode key) { return false; }
	}
}
