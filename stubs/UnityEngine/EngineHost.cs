// Not the engine's API: the one handle through which the host (example/) and the tests drive the
// stand-in engine: scenes and prefabs to register, frames to run, input to give, and what the
// game asked of the platform (quit, URLs).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class EngineHost {
		static string prefsFolder;

		// PlayerPrefs file lives here; setting it writes what changed to the old folder, then
		// (re)loads prefs from the new one.
		public static string PrefsFolder {
			get { return prefsFolder; }
			set { PlayerPrefs.Flush(); prefsFolder = value; PlayerPrefs.Load(value); }
		}
		public static string ResourcesFolder { get; set; } = DefaultResources;
		static string DefaultResources { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		// Application.LoadLevel(name) runs build() after dropping the old scene.
		public static void RegisterScene(string name, Action build) { World.scenes[name] = build; }

		// A new asset root registered under that Resources path. Objects parented under it
		// become part of the asset: set their parent before adding components.
		public static GameObject CreatePrefab(string path, string name) {
			var root = new GameObject(name, true);
			World.prefabs[path] = root;
			return root;
		}

		// Runs one frame of that (unscaled) length.
		public static void Frame(float seconds) { World.Frame(seconds); }

		// Runs frames of 1/30 s (the last one shorter) until that much time has passed.
		public static void Run(float seconds) {
			const float step = 1f / 30f;
			for (float left = seconds; left > 1e-5f; left -= step) Frame(Math.Min(step, left));
		}

		// A clean world: every object destroyed (kept ones too), registrations, time, input,
		// in-memory PlayerPrefs (and PrefsFolder), recorded quit/urls and coroutines cleared.
		public static void Reset() {
			World.Reset();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.Reset();
			QualitySettings.vSyncCount = 1;
			PrefsFolder = null;
			ResourcesFolder = DefaultResources;
			MousePosition = Vector3.zero;
			MouseButton = false;
			Touches.Clear();
			QuitRequested = false;
			OpenedUrls.Clear();
		}

		// Key held (GetKey) and down (GetKeyDown) during the next frame only.
		public static void PressKey(KeyCode key) { Input.queued.Add(key); }

		public static Vector3 MousePosition { get; set; }
		public static bool MouseButton { get; set; }
		// Input.touches / touchCount for the next frame (cleared when it ends).
		public static List<Touch> Touches { get; } = new List<Touch>();
		public static bool QuitRequested { get; internal set; }
		public static List<string> OpenedUrls { get; } = new List<string>();
		// Every live scene object (active or not), not prefabs.
		public static IEnumerable<GameObject> AllObjects { get { return World.objects.ToArray(); } }
	}
}
