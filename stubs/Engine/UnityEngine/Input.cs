// Stand-in for the engine's Input (touches, mouse, keys) and Touch.
// Test/Player members: Input.SetTouches(...) sets the touches of the current frame, Input.SetKey/SetMouseButton the
// keys and buttons held in it; all are cleared at the end of the next EngineLoop.Step. mousePosition is settable.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Input
	{
		static Touch[] touches = new Touch[0];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly HashSet<int> buttons = new HashSet<int>();

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static Vector3 mousePosition { get; set; }
		public static bool touchSupported { get { return true; } }
		public static bool multiTouchEnabled { get; set; } = true;

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static bool GetMouseButton(int button) { return buttons.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return buttons.Contains(button); }

		/// <summary>For tests and the Player: the touches of the current frame.</summary>
		public static void SetTouches(params Touch[] current) { touches = current ?? new Touch[0]; }

		/// <summary>For tests and the Player: a key held in the current frame.</summary>
		public static void SetKey(KeyCode key) { keys.Add(key); }

		/// <summary>For tests and the Player: a mouse button held in the current frame.</summary>
		public static void SetMouseButton(int button) { buttons.Add(button); }

		internal static void EndFrame()
		{
			touches = new Touch[0];
			keys.Clear();
			buttons.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			mousePosition = Vector3.zero;
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }

		public Touch(Vector2 position, TouchPhase phase, int fingerId = 0) : this()
		{
			this.position = position;
			this.phase = phase;
			this.fingerId = fingerId;
			tapCount = 1;
		}
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, KeypadEnter = 271,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}
}
