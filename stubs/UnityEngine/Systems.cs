// Stand-in for the engine's static services (the engine is not available here): Application
// (scene loads, Quit and OpenURL recorded for the host), Screen, Time, Input (state the host
// sets), Debug (printed to the console), QualitySettings, Cursor, Resources and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
	/// <summary>
	/// Engine statics here only keep the values set on them, so unlike Unity, changing the
	/// resolution, vsync or cursor affects no window or display, and isEditor and isMobilePlatform
	/// are always false.
	/// </summary>
	public static class Application {
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return false; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";

		// Drops the old scene and builds the new one at once.
		public static void LoadLevel(string name) { World.LoadLevel(name); }
		// Loads at the end of the current frame; the operation is then done.
		public static AsyncOperation LoadLevelAsync(string name) {
			var op = new AsyncOperation();
			World.asyncLoads.Add(new KeyValuePair<AsyncOperation, string>(op, name));
			return op;
		}
		public static void OpenURL(string url) {
			EngineHost.OpenedUrls.Add(url);
		}
		public static void Quit() { EngineHost.QuitRequested = true; }

		internal static void Reset() { targetFrameRate = -1; loadedLevelName = ""; }
	}

	public struct Resolution {
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}

	public static class Screen {
		// The modes a common desktop display offers.
		static readonly int[,] modes = { { 1024, 768 }, { 1280, 720 }, { 1280, 800 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 } };

		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; set; } = true;
		public static bool showCursor { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		public static Resolution[] resolutions {
			get {
				var list = new Resolution[modes.GetLength(0)];
				for (int i = 0; i < list.Length; i++) list[i] = new Resolution { width = modes[i, 0], height = modes[i, 1], refreshRate = 60 };
				return list;
			}
		}
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		internal static void Reset() { SetResolution(1920, 1080, true); showCursor = true; sleepTimeout = SleepTimeout.SystemSetting; }
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class QualitySettings {
		public static int vSyncCount { get; set; } = 1;
	}

	public enum CursorMode { Auto, ForceSoftware }

	public static class Cursor {
		static Texture2D texture;
		static Vector2 hotspot;
		static CursorMode mode;

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) {
			Cursor.texture = texture;
			Cursor.hotspot = hotspot;
			mode = cursorMode;
		}
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }

		internal static void Reset() { deltaTime = time = unscaledDeltaTime = realtimeSinceStartup = 0f; timeScale = 1f; frameCount = 0; }
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	// Reads what the host set: keys pressed for one frame, the mouse, the touches.
	public static class Input {
		internal static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static bool button, buttonDown, buttonUp;
		static Vector3 lastMouse, mouseDelta;

		internal static void BeginFrame() {
			pressed.UnionWith(queued);
			queued.Clear();
			bool b = EngineHost.MouseButton;
			buttonDown = b && !button;
			buttonUp = !b && button;
			button = b;
			mouseDelta = EngineHost.MousePosition - lastMouse;
			lastMouse = EngineHost.MousePosition;
		}
		internal static void EndFrame() {
			pressed.Clear();
			buttonDown = buttonUp = false;
			mouseDelta = Vector3.zero;
			EngineHost.Touches.Clear();
		}
		internal static void Reset() {
			EndFrame();
			queued.Clear();
			button = false;
			lastMouse = Vector3.zero;
		}

		public static bool GetKey(KeyCode key) { return pressed.Contains(key); }
		/// <summary>
		/// GetKeyDown reads the same set as GetKey. In Unity, GetKey stays true while a key is held
		/// and GetKeyDown only in its first frame; here both are true just in the frame the host
		/// queued the key, because EndFrame clears the set.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		/// <summary>
		/// Only the left button (0) is read. Unity also answers for the right (1) and middle (2)
		/// buttons, which are always false here.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && EngineHost.MouseButton; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && buttonDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && buttonUp; }
		public static Vector3 mousePosition { get { return EngineHost.MousePosition; } }
		public static Touch[] touches { get { return EngineHost.Touches.ToArray(); } }
		public static int touchCount { get { return EngineHost.Touches.Count; } }
		public static Touch GetTouch(int index) { return EngineHost.Touches[index]; }

		// The mouse axes are this frame's movement at the default sensitivity (0.1).
		public static float GetAxis(string axisName) {
			if (axisName == "Mouse X") return mouseDelta.x * 0.1f;
			if (axisName == "Mouse Y") return mouseDelta.y * 0.1f;
			// Any axis other than the two mouse axes logs an error and gives 0 in this stub,
			// unlike Unity, which throws an ArgumentException.
			Debug.LogError("Input Axis " + axisName + " is not setup.");
			return 0f;
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		/// <summary>
		/// The context argument is ignored; in Unity it selects that object in the editor when the
		/// message is clicked.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { LogError(exception); }
		// Nothing is drawn.
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public static class Resources {
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		// A text file <path>.txt under the resources folder, else the prefab registered under
		// that path (or, for a component type, that component on it), else null.
		public static Object Load(string path, Type systemTypeInstance) {
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) {
				TextAsset text;
				if (World.texts.TryGetValue(path, out text)) return text;
				string file = Path.Combine(EngineHost.ResourcesFolder, path + ".txt");
				if (File.Exists(file)) {
					text = new TextAsset(Path.GetFileName(path), File.ReadAllText(file));
					World.texts[path] = text;
					return text;
				}
			}
			GameObject prefab;
			if (!World.prefabs.TryGetValue(path, out prefab) || prefab.destroyed) return null;
			if (systemTypeInstance.IsAssignableFrom(typeof(GameObject))) return prefab;
			if (typeof(Component).IsAssignableFrom(systemTypeInstance)) return prefab.GetComponent(systemTypeInstance);
			return null;
		}
	}

	// Kept in memory and written to <PrefsFolder>/PlayerPrefs.txt on Save and, when changed, at
	// the end of the frame, one key a line: type (i, f, s), key and value, tab separated and
	// escaped.
	public static class PlayerPrefs {
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		static bool changed;
		const string FileName = "PlayerPrefs.txt";

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return prefs.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return prefs.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return prefs.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { prefs[key] = value; changed = true; }
		public static void SetFloat(string key, float value) { prefs[key] = value; changed = true; }
		public static void SetString(string key, string value) { prefs[key] = value ?? ""; changed = true; }
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { prefs.Remove(key); changed = true; }
		public static void DeleteAll() { prefs.Clear(); changed = true; }

		// Writes what changed since the last write (end of frame, and before the folder changes).
		internal static void Flush() { if (changed) Save(); }

		public static void Save() {
			changed = false;
			string folder = EngineHost.PrefsFolder;
			if (folder == null) return;
			var sb = new StringBuilder();
			foreach (var kv in prefs) {
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string value = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			Directory.CreateDirectory(folder);
			string file = Path.Combine(folder, FileName);
			File.WriteAllText(file + ".tmp", sb.ToString());
			File.Move(file + ".tmp", file, true);
		}

		// Replaces what is in memory with the folder's file (nothing if there is none).
		internal static void Load(string folder) {
			prefs.Clear();
			changed = false;
			if (folder == null) return;
			string file = Path.Combine(folder, FileName);
			if (!File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file)) {
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[1]), value = Unescape(parts[2]);
				if (parts[0] == "i") prefs[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else if (parts[0] == "f") prefs[key] = float.Parse(value, CultureInfo.InvariantCulture);
				else prefs[key] = value;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s) {
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) {
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
