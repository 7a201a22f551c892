/*
 * Events are turned into single log lines: each public method joins the event name and its
 * arguments in order, separated by spaces, and passes the result to Record. No state is kept, so
 * events may be logged in any order, even before Init.
 */
using UnityEngine;

/// <summary>
/// The game's analytics front. Each event is recorded through Log, as "Analytics: " plus the event
/// name and its values.
/// </summary>
public static class Game_Analytics {
	static void Record(string ev) {
		Log.Message("Analytics: " + ev);
	}

	public static void Init() {
		Record("Init");
	}

	public static void Credits() {
		Record("Credits");
	}

	/// <summary>
	/// A null id concatenates as empty, leaving "Custom_Event " with a trailing space.
	/// </summary>
	public static void Custom_Event(string id) {
		Record("Custom_Event " + id);
	}

	public static void Map_Location_Click(string location) {
		Record("Map_Location_Click " + location);
	}

	public static void Upgrade_Bought(string id, int level) {
		Record("Upgrade_Bought " + id + " " + level);
	}

	/// <summary>
	/// Unlike the other level events, the number logged here is uid.
	/// </summary>
	public static void Start_Level(string level_name, int uid) {
		Record("Start_Level " + level_name + " " + uid);
	}

	public static void Restart_Level(string level_name, int level_num) {
		Record("Restart_Level " + level_name + " " + level_num);
	}

	public static void Quit_Level(string level_name, int level_num) {
		Record("Quit_Level " + level_name + " " + level_num);
	}

	public static void Build_Tower(string level_name, int level_num, string tower_name) {
		Record("Build_Tower " + level_name + " " + level_num + " " + tower_name);
	}

	public static void Victory(string level_name, int level_num, int life) {
		Record("Victory " + level_name + " " + level_num + " " + life);
	}

	public static void Defeat(string level_name, int level_num, int wave) {
		Record("Defeat " + level_name + " " + level_num + " " + wave);
	}

	public static void Language_Change(string language) {
		Record("Language_Change " + language);
	}

	/// <summary>
	/// Concatenation formats price with the current culture, so 1.99 may appear as "1,99".
	/// </summary>
	public static void Transaction(string id, decimal price, string currency) {
		Record("Transaction " + id + " " + price + " " + currency);
	}
}
