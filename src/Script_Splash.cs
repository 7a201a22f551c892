/*
 * Plays the splash sequence and then opens the menu. All three tweens are started together in
 * Start and are spaced out only by their delays. Timeline: the first logo fades in from 0.4 to 0.9
 * s and fades out from 3.0 to 3.5 s, then the second logo fades in from 3.5 to 3.75 s. Its
 * completion callback starts the menu load.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System.Collections.Generic;

public class Script_Splash : MonoBehaviour {
	public GameObject panel_loading;

	// Use this for initialization
	void Start () {
		// First company logo fade in and out
		GameObject go_splash = GameObject.Find ("Sprite_Splash");
		
		tk2dBaseSprite splash_sprite = go_splash.GetComponent <tk2dBaseSprite>();
		// Alpha starts at zero so the sprite is hidden until its delayed fade-in begins.
		splash_sprite.color = new Color (1.0f, 1.0f, 1.0f, 0.0f);
		
		TweenParms parms = new TweenParms ();
		
		parms.Prop("color", new Color(1.0f, 1.0f, 1.0f, 1.0f));
		parms.Ease(EaseType.Linear);
		parms.Delay(0.4f);
		
		HOTween.To (splash_sprite, 0.5f, parms);
		
		parms = new TweenParms ();
		
		parms.Prop("color", new Color(1.0f, 1.0f, 1.0f, 0.0f));
		parms.Ease(EaseType.Linear);
		parms.Delay(3.0f);
		
		HOTween.To (splash_sprite, 0.5f, parms);

		// Second logo fade in and out
		GameObject go_splash2 = GameObject.Find ("Sprite_Main");
		
		tk2dBaseSprite main_sprite = go_splash2.GetComponent <tk2dBaseSprite>();
		main_sprite.color = new Color (1.0f, 1.0f, 1.0f, 0.0f);
		
		parms = new TweenParms ();
		parms.Prop("color", new Color(1.0f, 1.0f, 1.0f, 1.0f));
		parms.Ease(EaseType.Linear);
		parms.Delay(3.5f);
		// This callback alone triggers the scene change, at about 3.75 s.
		parms.OnComplete(Splash_Fades_Done);
		
		HOTween.To (main_sprite, 0.25f, parms);
	}
	
	// Update is called once per frame
	void Update () {
	}

	protected IEnumerator Load_Main_Menu() {
		Log.Message ("Start loading main menu scene");
		
		// Waits one frame before the load is requested.
		yield return null;
		
		Application.LoadLevel ("scene_menu");
		
		// Set state
		Game_Manager.Get_Instance ().game_state = Game_State.Menu;
	}

	public void Splash_Fades_Done() {
		StartCoroutine(Load_Main_Menu());
	}
}
