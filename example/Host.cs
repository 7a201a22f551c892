using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// The engine's part: registers the scenes and prefabs, loads the first scene, and turns typed
/// commands into the player's input.
/// </summary>
public static class Host {
	public const float Step = 1f / 30f;
	static int urls_told;
	static bool quit_told;
	static HashSet<string> achievements_told = new HashSet<string>();

	/// <summary>
	/// PlayerPrefs live in prefsFolder. Call after EngineHost.Reset for a clean world. A frame-rate
	/// cap above 0 keeps the game's Frame_Rate_Limiter in the world with that rate.
	/// </summary>
	public static void Start(string prefsFolder, int fps = 0) {
		Directory.CreateDirectory(prefsFolder);
		EngineHost.PrefsFolder = prefsFolder;
		urls_told = EngineHost.OpenedUrls.Count;
		quit_told = false;
		// What was reported before this start is not told again.
		achievements_told.Clear();
		New_Achievements();
		Prefabs.Register();
		Scenes.Register();
		if (fps > 0) {
			GameObject limiter = new GameObject("Frame_Rate_Limiter");
			limiter.AddComponent<Frame_Rate_Limiter>().desiredFPS = fps;
			UnityEngine.Object.DontDestroyOnLoad(limiter);
		}
		Application.LoadLevel(Scenes.First);
	}

	public const string Help = "commands: click NAME [at X,Y], key NAME, wait SECONDS, drag NAME VALUE (0..1), mousedrag NAME DX DY, show, buttons, quit";

	/// <summary>
	/// Runs one typed command; what it shows, or why it did nothing, goes to output.
	/// </summary>
	public static void Command(string line, TextWriter output) {
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
		float seconds;
		switch (words[0]) {
			case "click": {
				// "click NAME at X,Y": the pointer first moves to that screen point for a frame.
				int at = arg.LastIndexOf(" at ");
				if (at > 0) {
					string[] xy = arg.Substring(at + 4).Split(',');
					float x, y;
					if (xy.Length != 2 || !Number(xy[0], out x) || !Number(xy[1], out y)) {
						output.WriteLine("click at needs screen pixels X,Y");
						return;
					}
					arg = arg.Substring(0, at);
					EngineHost.MousePosition = new Vector3(x, y, 0f);
					EngineHost.Frame(Step);
				}
				GameObject go = Active(arg, output);
				if (go == null) return;
				tk2dUIItem item = go.GetComponent<tk2dUIItem>();
				if (item != null) item.SimulateClick();
				else go.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
				EngineHost.Frame(Step);
				break;
			}
			case "key": {
				KeyCode key;
				if (!Enum.TryParse(arg, true, out key) || !Enum.IsDefined(typeof(KeyCode), key)) {
					output.WriteLine("unknown key: " + arg);
					return;
				}
				EngineHost.PressKey(key);
				EngineHost.Frame(Step);
				break;
			}
			case "wait":
				if (!Number(arg, out seconds) || seconds < 0f) {
					output.WriteLine("wait needs a number of seconds");
					return;
				}
				EngineHost.Run(seconds);
				break;
			case "drag": {
				string[] nv = arg.Split(' ');
				float value;
				if (nv.Length != 2 || !Number(nv[1], out value)) {
					output.WriteLine("drag needs a slider name and a value from 0 to 1");
					return;
				}
				GameObject go = Active(nv[0], output);
				if (go == null) return;
				tk2dUIDragItem_EX drag = go.GetComponentInChildren<tk2dUIDragItem_EX>();
				if (drag == null) {
					output.WriteLine(nv[0] + " is not a slider");
					return;
				}
				drag.Set_Start_Pos(value);
				EngineHost.Frame(Step);
				break;
			}
			case "mousedrag": {
				// The mouse is pressed on the object and moved by DX, DY pixels over ten frames; as
				// the engine does while the button is held, OnMouseDrag comes before each frame's
				// scripts (so it sees the movement of the frame before).
				string[] nxy = arg.Split(' ');
				float dx = 0f, dy = 0f;
				if (nxy.Length != 3 || !Number(nxy[1], out dx) || !Number(nxy[2], out dy)) {
					output.WriteLine("mousedrag needs an object name and the mouse movement DX DY in pixels");
					return;
				}
				GameObject go = Active(nxy[0], output);
				if (go == null) return;
				EngineHost.MouseButton = true;
				EngineHost.Frame(Step);
				for (int i = 0; i <= 10; i++) {
					if (i < 10) EngineHost.MousePosition += new Vector3(dx, dy, 0f) / 10f;
					go.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
					EngineHost.Frame(Step);
				}
				EngineHost.MouseButton = false;
				EngineHost.Frame(Step);
				break;
			}
			case "show":
				// The screen in words: every active text mesh not scaled to nothing, in scene order.
				foreach (GameObject go in EngineHost.AllObjects)
					if (Seen(go)) {
						tk2dTextMesh tm = go.GetComponent<tk2dTextMesh>();
						if (tm != null && tm.enabled) output.WriteLine(go.name + ": " + tm.text.Replace("\n", " / "));
					}
				break;
			case "buttons":
				output.WriteLine(string.Join(" ", EngineHost.AllObjects.Where(Clickable).Select(g => g.name)));
				break;
			case "quit":
				break;
			default:
				output.WriteLine("unknown command: " + words[0] + " (" + Help + ")");
				return;
		}
		Tell(output);
	}

	// What the game asked of the platform since the last command.
	static void Tell(TextWriter output) {
		for (; urls_told < EngineHost.OpenedUrls.Count; urls_told++)
			output.WriteLine("opened URL: " + EngineHost.OpenedUrls[urls_told]);
		foreach (string id in New_Achievements())
			output.WriteLine("achievement unlocked: " + id);
		if (EngineHost.QuitRequested && !quit_told) {
			quit_told = true;
			output.WriteLine("The game quit.");
		}
	}

	// Achievements the sign-in service holds complete that were not told yet.
	static List<string> New_Achievements() {
		var ids = new List<string>();
		Social.LoadAchievements(list => {
			foreach (IAchievement a in list)
				if (a.completed && achievements_told.Add(a.id)) ids.Add(a.id);
		});
		return ids;
	}

	// Active, and not scaled to nothing anywhere up its parents.
	static bool Seen(GameObject go) {
		if (!go.activeInHierarchy) return false;
		for (Transform t = go.transform; t != null; t = t.parent)
			if (t.localScale.x == 0f || t.localScale.y == 0f) return false;
		return true;
	}

	static bool Number(string s, out float value) {
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	static GameObject Active(string name, TextWriter output) {
		GameObject go = name.Length > 0 ? GameObject.Find(name) : null;
		if (go == null) output.WriteLine("no active object named " + name);
		return go;
	}

	// An active object with an enabled UI item, or a script that takes a click.
	static bool Clickable(GameObject go) {
		if (!Seen(go)) return false;
		tk2dUIItem item = go.GetComponent<tk2dUIItem>();
		if (item != null) return item.enabled;
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			for (Type t = mb.GetType(); mb.enabled && t != typeof(MonoBehaviour); t = t.BaseType)
				if (t.GetMethod("OnMouseUpAsButton", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) != null)
					return true;
		return false;
	}
}
