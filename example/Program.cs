using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game and plays it from typed commands, one a line (keyboard or a piped file), until
/// the input ends, "quit", or the game quits. PlayerPrefs live in the folder given as the first
/// argument, else TD_PREFS, else ~/.tower_defence. TD_FPS, if set, caps the frame rate.
/// </summary>
public static class Program {
	public static int Main(string[] args) {
		string prefs = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("TD_PREFS");
		if (string.IsNullOrEmpty(prefs))
			prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tower_defence");
		int fps;
		int.TryParse(Environment.GetEnvironmentVariable("TD_FPS"), out fps);
		Host.Start(prefs, fps);
		// The preloader and the splash (about four seconds) pass before the first command.
		EngineHost.Run(5f);
		Console.WriteLine("Progress is kept in " + prefs + ". " + Host.Help);
		Host.Command("show", Console.Out);
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null) {
			if (line.Trim() == "quit") break;
			Console.WriteLine("> " + line);
			Host.Command(line, Console.Out);
		}
		return 0;
	}
}
