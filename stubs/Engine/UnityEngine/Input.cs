// Stand-in for the engine's Input (touches, mouse, keys) and Touch. There is no mouse or keyboard: no key is held
// and the mouse stays at (0, 0).
// Test member: Input.SetTouches(...) sets the touches of the current frame; they are cleared at the end of the next
// EngineLoop.Step.
namespace UnityEngine
{
	public static class Input
	{
		static Touch[] touches = new Touch[0];

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static Vector3 mousePosition { get { return Vector3.zero; } }

		public static bool GetKey(KeyCode key) { return false; }

		/// <summary>For tests and the Player: the touches of the current frame.</summary>
		public static void SetTouches(params Touch[] current) { touches = current; }

		internal static void EndFrame() { touches = new Touch[0]; }
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }

		public Touch(Vector2 position, TouchPhase phase) : this()
		{
			this.position = position;
			this.phase = phase;
		}
	}

	public enum TouchPhase { Began = 0, Moved = 1, Ended = 3 }

	public enum KeyCode { Return = 13 }
}
