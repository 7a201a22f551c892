using UnityEngine;

/// <summary>
/// The game's store over PlayerPrefs. A bool is kept as an int (1 or 0) and any non-zero int reads
/// as true, so keys written with SetInt can be read with GetBool.
/// </summary>
public static class NinjaPrefs {
	public static int GetInt(string key, int default_value = 0) {
		return PlayerPrefs.GetInt(key, default_value);
	}

	public static void SetInt(string key, int value) {
		PlayerPrefs.SetInt(key, value);
	}

	public static bool GetBool(string key, bool default_value) {
		if (!PlayerPrefs.HasKey(key)) {
			return default_value;
		}
		return PlayerPrefs.GetInt(key, 0) != 0;
	}

	public static void SetBool(string key, bool value) {
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public static float GetFloat(string key, float default_value) {
		return PlayerPrefs.GetFloat(key, default_value);
	}

	public static void SetFloat(string key, float value) {
		PlayerPrefs.SetFloat(key, value);
	}
}
