/*
 * Bootstraps a scene. On Start it keeps the screen awake and hides the cursor outside the editor.
 * It then makes sure four shared objects exist by instantiating the Resources prefabs "ARM_Vars",
 * "Loader", "Achievements" and "Main" whenever no component of the matching type is found in the
 * scene. Finally it passes level_type to the Game_Manager unless it is None, and starts it with
 * game_start_state. Because every check searches with FindObjectOfType first, putting this script
 * in several scenes does not create a second copy of an object that is already present.
 */
using UnityEngine;

public class Script_Boot : MonoBehaviour {
	public Game_State game_start_state;
	public Level_Type level_type;

	// Use this for initialization
	void Start () {
		Log.Message ("Scene_Boot::Start()");

		// Set to never go to sleep
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// Hide mouse on desktop
		if (Application.isEditor == false) {
			Screen.showCursor = false;
			
			// A one-pixel transparent texture is set as the cursor image in addition to hiding the
			// cursor.
			Texture2D cursor_texture = new Texture2D (1, 1);
			cursor_texture.SetPixel (0, 0, Color.clear);

			Cursor.SetCursor(cursor_texture, Vector2.zero, CursorMode.Auto);
		}

		// Load Vars if not done yet
		ARM_Vars arm_var = FindObjectOfType (typeof(ARM_Vars)) as ARM_Vars;

		// Unity's implicit bool conversion makes this true when nothing was found.
		if(arm_var == false) {
			Log.Message ("Adding Vars");
			
			Object objRes = Resources.Load ("ARM_Vars", typeof(GameObject));
			
			if(objRes == null) {
				Log.Error ("Unable to find resource Vars");
			}else{
				GameObject obj = Instantiate (objRes) as GameObject;
				// Renaming removes the "(Clone)" suffix that Instantiate adds.
				obj.name = "ARM_Vars";	
			}		
			
			Log.Message ("Adding Vars Done");
		}

		// Load loader if not done yet
		ARM_Loader arm_loader = FindObjectOfType (typeof(ARM_Loader)) as ARM_Loader;

		if(arm_loader == false) {
			Object objRes = Resources.Load ("Loader", typeof(GameObject));
			
			if(objRes == null) {
				Log.Error ("Unable to find resource Loader");
			}else{
				GameObject obj = Instantiate (objRes) as GameObject;
				obj.name = "Loader";	
			}		
		}

		// Load achievements if needed
		Game_Achievements game_achievements = FindObjectOfType (typeof(Game_Achievements)) as Game_Achievements;
		
		if(game_achievements == false) {
			Object objRes = Resources.Load ("Achievements", typeof(GameObject));
			
			if(objRes == null) {
				Log.Error ("Unable to find resource Achievements");
			}else{
				GameObject obj = Instantiate (objRes) as GameObject;
				obj.name = "Achievements";	
			}	
		}

		// Load main game if not done yet
		Game_Manager game_main = FindObjectOfType (typeof(Game_Manager)) as Game_Manager;

		if (game_main == false) {
			Object objRes = Resources.Load ("Main", typeof(GameObject));
			
			if(objRes == null) {
				Log.Error ("Unable to find resource Main");
			}else{
				GameObject obj = Instantiate (objRes) as GameObject;
				obj.name = "Main";	

				// Looked up again so OnStart below runs on the new instance; if the prefab has no
				// Game_Manager, game_main stays null and the error branch runs.
				game_main = FindObjectOfType (typeof(Game_Manager)) as Game_Manager;
			}			
		}
		
		if (game_main) {
			Log.Message("Game start state: " + game_start_state);
			Log.Message("level type: " + level_type);

			// None means whatever level type Game_Manager already holds is kept.
			if(level_type != Level_Type.None)
				game_main.level_type = level_type;

			game_main.OnStart(game_start_state);
		}else{
			Log.Error("Main not found");
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
