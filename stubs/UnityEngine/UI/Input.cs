// Stand-in for the Unity engine (UnityEngine.Input, Touch, TouchPhase, KeyCode): own code written from the game's callers.
// There is no device: Input reports the touches that the host or a run feeds (StandIn.Engine.PressTouch/ReleaseTouch),
// as a device would, no keys and centred axes. A touch on the UI is the host or a test calling the pointer handlers.
using System;
using System.Collections.Generic;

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
		private sealed class Finger
		{
			public int Id;
			public Vector2 Position, Reported;
			public bool Seen, Released;
		}

		private static readonly List<Finger> s_Fingers = new List<Finger>();
		private static readonly List<Touch> s_Touches = new List<Touch>();

		public static int touchCount { get { return s_Touches.Count; } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_Touches.Count) throw new ArgumentException("Index out of bounds.");
			return s_Touches[index];
		}

		public static float GetAxis(string axisName) { return 0f; }

		public static bool GetKeyDown(KeyCode key) { return false; }

		/// <summary>A finger down at this screen point, or the held finger moved there.</summary>
		internal static void Press(int fingerId, Vector2 position)
		{
			var f = s_Fingers.Find(x => x.Id == fingerId);
			if (f == null || f.Released) s_Fingers.Add(f = new Finger { Id = fingerId });
			f.Position = position;
		}

		internal static void Release(int fingerId)
		{
			var f = s_Fingers.Find(x => x.Id == fingerId && !x.Released);
			if (f != null) f.Released = true;
		}

		/// <summary>The touches of a new frame: Began on the first, Moved or Stationary while held, Ended once after the release, then gone.</summary>
		internal static void NextFrame()
		{
			s_Touches.Clear();
			foreach (var f in s_Fingers.ToArray())
			{
				var phase = !f.Seen ? TouchPhase.Began : f.Released ? TouchPhase.Ended : f.Position != f.Reported ? TouchPhase.Moved : TouchPhase.Stationary;
				s_Touches.Add(new Touch { fingerId = f.Id, position = f.Position, deltaPosition = f.Seen ? f.Position - f.Reported : Vector2.zero, phase = phase });
				f.Seen = true;
				f.Reported = f.Position;
				if (phase == TouchPhase.Ended) s_Fingers.Remove(f);
			}
		}

		internal static void Reset()
		{
			s_Fingers.Clear();
			s_Touches.Clear();
		}
	}
}
