// Stand-in for UnityEngine (engine): the device: Input as a simulated state the host or a test sets (mouse and keys;
// a press counts as "Down" until the next frame has run; no touches, axes at 0), Screen (1920x1080 by default), SystemInfo,
// QualitySettings and TouchScreenKeyboard as plain values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		A = 97,
		D = 100,
		S = 115,
		W = 119,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		RightShift = 303,
		LeftShift = 304,
		LeftControl = 306,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
	}

	/// <summary>Input read by the game; the Set* methods (not Unity API) are how a host or test drives it.</summary>
	public static class Input
	{
		static readonly Dictionary<KeyCode, int> s_Down = new Dictionary<KeyCode, int>();
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }
		public static bool mousePresent { get; set; } = true;

		public static Touch[] touches { get { return new Touch[0]; } }
		public static int touchCount { get { return 0; } }

		public static bool anyKey { get { return s_Held.Count > 0; } }

		public static bool anyKeyDown
		{
			get
			{
				foreach (KeyValuePair<KeyCode, int> kv in s_Down)
					if (Time.frameCount <= kv.Value)
						return true;
				return false;
			}
		}

		static bool InFrame(Dictionary<KeyCode, int> frames, KeyCode key)
		{
			int lFrame;
			return frames.TryGetValue(key, out lFrame) && Time.frameCount <= lFrame;
		}

		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return InFrame(s_Down, key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

		public static float GetAxis(string axisName) { return 0f; }

		// ---- simulation (host / tests) ----

		/// <summary>Presses or releases a key; Down reads true until the next frame has run.</summary>
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed == s_Held.Contains(key))
				return;
			if (pressed)
			{
				s_Held.Add(key);
				s_Down[key] = Time.frameCount + 1;
			}
			else
				s_Held.Remove(key);
		}

		public static void SetMouseButton(int button, bool pressed) { SetKey(KeyCode.Mouse0 + button, pressed); }
		public static void SetMousePosition(Vector3 position) { mousePosition = position; }
	}

	public static class SleepTimeout
	{
		public const int SystemSetting = -2;
	}

	/// <summary>A 1920x1080 landscape screen; safeArea is the whole screen unless set.</summary>
	public static class Screen
	{
		static Rect? s_SafeArea;

		public static int width { get; } = 1920;
		public static int height { get; } = 1080;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		public static Rect safeArea
		{
			get { return s_SafeArea ?? new Rect(0f, 0f, width, height); }
			set { s_SafeArea = value; }
		}
	}

	public enum NPOTSupport { None = 0, Restricted = 1, Full = 2 }

	/// <summary>Plain values describing a headless device; processor and memory come from the machine.</summary>
	public static class SystemInfo
	{
		public static string deviceModel { get; set; } = "Headless";
		public static string operatingSystem { get; set; } = Environment.OSVersion.ToString();
		public static string processorType { get; set; } = System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
		public static int processorCount { get; set; } = Environment.ProcessorCount;
		public static int systemMemorySize { get; set; } = (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
		public static string graphicsDeviceName { get; set; } = "Null Device";
		public static string graphicsDeviceVendor { get; set; } = "Unity Technologies";
		public static string graphicsDeviceVersion { get; set; } = "NULL 1.0 [1.0]";
		public static UnityEngine.Rendering.GraphicsDeviceType graphicsDeviceType { get; set; } = UnityEngine.Rendering.GraphicsDeviceType.Null;
		public static int graphicsMemorySize { get; set; } = 1024;
		public static int graphicsShaderLevel { get; set; } = 50;
		public static NPOTSupport npotSupport { get; set; } = NPOTSupport.Full;
	}

	public static class QualitySettings
	{
		public static float lodBias { get; set; } = 1f;

		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
	}

	public class TouchScreenKeyboard
	{
		public static bool visible { get; set; }
	}
}

namespace UnityEngine.Rendering
{
	public enum GraphicsDeviceType { OpenGLES2 = 8, OpenGLES3 = 11, Metal = 16, OpenGLCore = 17, Vulkan = 21, Null = 4 }
}
