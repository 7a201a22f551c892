/*
 * Finds the scene's Game_Cursor component on first request and caches it in a static field, so
 * instance and Get_Instance return that object afterward.
 */
using UnityEngine;

public class Game_Cursor : MonoBehaviour {

	public static bool cursor_enabled;
	public static Texture2D cursor_texture = null;
	protected static Game_Cursor singleton_instance;

	public static Game_Cursor instance {
		get {
			return Get_Instance();
		}
	}

	public static Game_Cursor Get_Instance(){
		if( singleton_instance != null)
			return singleton_instance;
		
		// The search runs only while the cache is null, so after a failed search, which logs an
		// error and returns null, the next call searches again.
		singleton_instance = FindObjectOfType(typeof (Game_Cursor)) as Game_Cursor;
		if (singleton_instance == null)
			Log.Error( "Unable to find Game_Cursor singleton instance");
		
		return singleton_instance;
		
	}

	void Start () {

	}
	
	void OnDisable(){
		
	}

	public static void Set_Custom_Cursor( Texture2D tex ){
	}

	public void Render( float x_size, float y_size, tk2dCamera cam ){
	}
}
