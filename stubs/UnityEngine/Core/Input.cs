// Stand-in for Unity's engine (UnityEngine.Input): keys, mouse, touches and sensors fed by EngineHost's queue; nothing is read from a device.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Clear = 12,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		Delete = 127,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Insert = 277,
		Home = 278,
		End = 279,
		PageUp = 280,
		PageDown = 281,
		F1 = 282,
		F2 = 283,
		F3 = 284,
		F4 = 285,
		F5 = 286,
		F6 = 287,
		F7 = 288,
		F8 = 289,
		F9 = 290,
		F10 = 291,
		F11 = 292,
		F12 = 293,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		Menu = 319,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }
		public Vector3 gravity { get; set; } = new Vector3(0f, -1f, 0f);
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>();
		static HashSet<KeyCode> up = new HashSet<KeyCode>();
		static List<KeyCode> queuedDown = new List<KeyCode>();
		static List<KeyCode> queuedUp = new List<KeyCode>();
		static Touch[] currentTouches = new Touch[0];
		static Touch[] queuedTouches;
		static Gyroscope gyroField = new Gyroscope();
		internal static Vector3 mousePositionField;
		internal static Vector3 accelerationField = new Vector3(0f, 0f, -1f);
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		internal static void ResetState()
		{
			held.Clear();
			down = new HashSet<KeyCode>();
			up = new HashSet<KeyCode>();
			queuedDown = new List<KeyCode>();
			queuedUp = new List<KeyCode>();
			currentTouches = new Touch[0];
			queuedTouches = null;
			gyroField = new Gyroscope();
			mousePositionField = Vector3.zero;
			accelerationField = new Vector3(0f, 0f, -1f);
			axes.Clear();
		}

		internal static void QueueKey(KeyCode key)
		{
			queuedDown.Add(key);
		}

		internal static void QueueTouches(Touch[] touches)
		{
			queuedTouches = touches;
		}

		// Takes the queued input into this frame: a key queued down is down now and goes up in the next frame.
		internal static void BeginFrame()
		{
			down = new HashSet<KeyCode>(queuedDown);
			up = new HashSet<KeyCode>(queuedUp);
			queuedDown = new List<KeyCode>();
			queuedUp = new List<KeyCode>();
			foreach (KeyCode k in up)
			{
				held.Remove(k);
			}
			foreach (KeyCode k in down)
			{
				held.Add(k);
				queuedUp.Add(k);
			}
			// Touches last one frame: when nothing is queued before the next BeginFrame,
			// touchCount drops to 0, while Unity keeps reporting a finger that stays on the screen
			// until its Ended phase.
			currentTouches = queuedTouches ?? new Touch[0];
			queuedTouches = null;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return up.Contains(key);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return down.Contains(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return up.Contains(KeyCode.Mouse0 + button);
		}

		public static Vector3 mousePosition
		{
			get { return mousePositionField; }
		}

		public static int touchCount
		{
			get { return currentTouches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return currentTouches[index];
		}

		public static Vector3 acceleration
		{
			get { return accelerationField; }
		}

		public static Gyroscope gyro
		{
			get { return gyroField; }
		}

		/// <summary>
		/// An axis name that was never set gives 0 here, while Unity throws an ArgumentException
		/// saying that the input axis is not set up.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float v;
			return axes.TryGetValue(axisName, out v) ? v : 0f;
		}
	}
}
