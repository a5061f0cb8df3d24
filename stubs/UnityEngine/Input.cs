// Stand-in for the Unity engine: time, input state that the host sets, logging and coroutine waits.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode { B, T, RightShift, Joystick1Button0, Joystick1Button1, Joystick1Button3, Joystick1Button4 }

	public struct Touch {
		public Vector2 position;
	}

	public static class Input {
		public static Touch[] touches = new Touch[0];
		public static Vector3 acceleration;
		public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static int touchCount => touches.Length;
		public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
		public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
		/// <summary>
		/// An axis never set reads 0 here; Unity throws for an axis not defined in its input
		/// settings.
		/// </summary>
		public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);

		internal static void Reset() {
			touches = new Touch[0];
			acceleration = default;
			keysHeld.Clear();
			keysUp.Clear();
			axes.Clear();
		}
	}

	public static class Time {
		public static float time, deltaTime;
	}

	public static class Debug {
		public static void Log(object message) => System.Console.WriteLine(message);
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}
}
