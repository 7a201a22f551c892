using UnityEngine;
using System.Collections;

public class Script_Preloader : MonoBehaviour {
	public Game_State game_start_state;
	public Level_Type level_type;
	private string path;
	private bool download_started = false;

	// Use this for initialization
	void Start () {
		Log.Message ("Scene_Preloader::Start()");
		
		// Set to never go to sleep
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		Log.Message ("Starting odb load");

		if (Application.isEditor || GooglePlayDownloader.RunningOnAndroid() == false) {
			Application.LoadLevel ("scene_splash");
			return;
		}

		Log.Message ("Getting path");
		path = GooglePlayDownloader.GetExpansionFilePath ();
		
		Log.Message ("GooglePlayDownloader path: " + path);
		
		Log.Message ("checking paths");

		// Without a storage path the scene stays here and no retry is made.
		if (path == null || path == string.Empty) {
			Log.Error ("No external storage found, unable to recover");
			return;
		}

		string main_path = GooglePlayDownloader.GetMainOBBPath (path);

		if (main_path == null) {
			GooglePlayDownloader.FetchOBB ();
		}
		
		StartCoroutine (Loader ());
	}
	
	protected IEnumerator Loader() {
		Log.Message ("Loader started");

		string main_path = null;

		// There is no timeout, so polling continues for as long as the path is null.
		do {
			yield return new WaitForSeconds(0.5f);

			main_path = GooglePlayDownloader.GetMainOBBPath(path);
			Log.Message("polling main path: " + main_path + " (system path is " + path + ")");
		}while(main_path == null);

		// Ensures the load runs at most once for this component.
		if (download_started == false) {
			download_started = true;

			string uri = "file://" + main_path;

			Log.Message ("Downloading " + uri);

			// Version 0 is passed as the cache version.
			WWW www = WWW.LoadFromCacheOrDownload (uri, 0);

			// Wait until downloaded
			yield return www;


			// On an error the app stays on this scene.
			if(www.error != null) {
				Log.Error("WWW error: " + www.error);
			}else{
				Application.LoadLevel("scene_splash");
			}
		}
	}

	// Update is called once per frame
	void Update () {
	}
}
