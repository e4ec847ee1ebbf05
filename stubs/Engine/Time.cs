// Stand-in for the engine's clock, input, screen and application statics, fed by the host loop.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class Time {
		internal static double timeD;
		public static float time { get { return (float)timeD; } }
		public static float deltaTime { get; internal set; } = 1f / 60f;
		internal static void Reset() { timeD = 0; deltaTime = 1f / 60f; }
	}

	public static class Input {
		internal static Vector3 pointer;
		internal static bool held, down, up;
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get { return pointer; } }
		/// <summary>
		/// Only button 0 is tracked here, while Unity also reports the other mouse buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		internal static void EndFrame() { down = up = false; keysDown.Clear(); }
		internal static void Reset() { EndFrame(); held = false; pointer = Vector3.zero; }
	}

	public enum KeyCode { Escape = 27 }

	public static class Screen {
		public static int width { get; internal set; } = 1080;
		public static int height { get; internal set; } = 1920;
	}

	public static class Application {
		static string made;
		// PERSISTENT_DATA_PATH, else a folder under the user's local data folder; read at each access.
		public static string persistentDataPath {
			get {
				var p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "hpswz");
				if (p != made) { Directory.CreateDirectory(p); made = p; }
				return p;
			}
		}
		/// <summary>
		/// Always Android here, unlike Unity, which reports the platform it runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Fixed here, whereas Unity gives the version set for the project.
		/// </summary>
		public static string version { get { return "1.0"; } }
		public static void Quit() { Debug.Log("Application.Quit"); Host.QuitRequested = true; }
	}

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

	public enum SystemLanguage { English = 10, ChineseSimplified = 40 }

	[Flags]
	public enum HideFlags { HideInHierarchy = 1, HideInInspector = 2, HideAndDontSave = 61 }
}
