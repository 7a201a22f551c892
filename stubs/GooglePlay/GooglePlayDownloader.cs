// Stand-in for the APK expansion-file (OBB) downloader plug-in, GooglePlayDownloader (not
// available here). This host is not Android: there is no expansion storage, so no path is found
// and nothing is fetched.
using UnityEngine;

public static class GooglePlayDownloader {
	public static bool RunningOnAndroid() {
		return false;
	}

	// Off Android there is no external storage: null, as on a device without it.
	public static string GetExpansionFilePath() {
		return null;
	}

	// The main expansion file under that path, or null when there is none (never here).
	public static string GetMainOBBPath(string expansionFilePath) {
		return null;
	}

	public static void FetchOBB() {
		Debug.LogWarning("GooglePlayDownloader: not on Android, no expansion file to fetch");
	}
}
