// Stand-in for the game engine (UnityEngine): not the engine; the frame's mouse and touch state,
// which EngineHost sets from the start's (or a test's) input before each frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		internal static Vector3 mouse;
		internal static bool held, pressedThisFrame, releasedThisFrame;
		internal static Touch[] frameTouches = new Touch[0];

		/// Screen pixels, origin bottom-left.
		public static Vector3 mousePosition { get { return mouse; } }

		/// Only the left button (0) is fed.
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && pressedThisFrame; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && releasedThisFrame; }

		public static int touchCount { get { return frameTouches.Length; } }
		public static Touch GetTouch(int index) { return frameTouches[index]; }
	}
}
