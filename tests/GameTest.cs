using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine world is one, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean world and clean PlayerPrefs, and drives the game through the
/// host's own start and commands.
/// </summary>
public abstract class GameTest : IDisposable {
	protected readonly string prefs_folder;
	protected readonly StringWriter output = new StringWriter();

	protected GameTest() {
		EngineHost.Reset();
		Unibiller.ResetForTest();
		Social.ResetForTest();
		Game_Timer.pause = false;
		Game_Timer.high_speed = false;
		Game_Timer.manual_mod = false;
		Game_Timer.game_over = false;
		prefs_folder = Path.Combine(Path.GetTempPath(), "td_test_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(prefs_folder);
	}

	/// <summary>Starts the game as the host does and runs the given commands.</summary>
	protected string Play(params string[] commands) {
		Host.Start(prefs_folder);
		return Run(commands);
	}

	protected string Run(params string[] commands) {
		var start = output.GetStringBuilder().Length;
		foreach (var c in commands)
			Host.Command(c, output);
		return output.ToString().Substring(start);
	}

	/// <summary>The text of the active text mesh of that name.</summary>
	protected static string Text(string name) { return GameObject.Find(name).GetComponent<tk2dTextMesh>().text; }

	/// <summary>Whether an active object of that name is there.</summary>
	protected static bool On(string name) { return GameObject.Find(name) != null; }

	public void Dispose() {
		EngineHost.Reset();
		try { Directory.Delete(prefs_folder, true); } catch (IOException) { }
	}
}
