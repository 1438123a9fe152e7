// Stands in for the Unity engine's input: the host sets each frame's keys, axes, touches and click.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Space,
		Escape,
	}

	public enum TouchPhase
	{
		Began,
		Stationary,
		Ended,
	}

	public struct Touch
	{
		public TouchPhase phase;
		// origin bottom-left, as the engine's
		public Vector2 position;
	}

	public static class Input
	{
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Touch[] touches = new Touch[0];
		// in GUI coordinates, origin top-left
		public static Vector2? click;

		public static int touchCount
		{
			get { return touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static float GetAxisRaw(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0;
		}

		internal static void EndFrame()
		{
			keysDown.Clear();
			click = null;
		}
	}
}
