// Stand-in for what the engine's player does around the scripts: the frame loop, input, screen and scene unload, driven by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Host {
		public const float FixedStep = 0.02f;
		internal static readonly List<string> log = new List<string>();

		// One frame: time, pending Starts, fixed steps with physics, Update, coroutines, end of frame, deferred Destroys, input edges cleared.
		public static void Frame(float dt = 1f / 60f) { EngineCore.Frame(dt); }

		// Destroys every object and puts the engine statics back to their start, then raises Unloading.
		public static void Unload() {
			EngineCore.UnloadAll();
			Time.Reset();
			Input.Reset();
			Screen.width = 1080;
			Screen.height = 1920;
			Social.Active = new UnityEngine.SocialPlatforms.Local();
			RenderSettings.Reset();
			PlayerPrefs.Forget();
			AndroidJavaObject.ResetActivity();
			log.Clear();
			QuitRequested = false;
			var h = Unloading;
			if (h != null) h();
		}
		public static event Action Unloading;

		public static bool QuitRequested { get; internal set; }

		public static IReadOnlyList<string> Log { get { return log; } }

		public static void PointerDown(float x, float y) { Input.pointer = new Vector3(x, y, 0f); Input.down = true; Input.held = true; }
		public static void PointerMove(float x, float y) { Input.pointer = new Vector3(x, y, 0f); }
		public static void PointerUp() { Input.up = true; Input.held = false; }
		public static void KeyDown(KeyCode key) { Input.keysDown.Add(key); }
		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

		// Live objects, active or not, in creation order.
		public static IEnumerable<GameObject> AllGameObjects { get { return EngineCore.gameObjects.FindAll(g => !g.destroyed); } }
	}
}
