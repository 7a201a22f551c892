/*
 * Runs the in-game HUD: Init looks up every scene object by name, hides the panels and dialogs,
 * and must run before any other method because nearly every field is filled there. Click handlers
 * pause and resume Game_Manager around the menu, the purchase dialog and the Planetopedia. Menu
 * open and close effects are HOTween tweens, and their completion callbacks finish the state
 * change. A tutorial state machine is keyed by the level's manual number and gm.tutorial_phase:
 * Tutorial_Trigger decides whether a game event advances it, and Click_Tutorial_Ok shows the next
 * step. Refresh_Details_Window builds the selected tower's label and value columns as two parallel
 * texts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// A scene component whose public fields are reached by other classes; for example Game_Manager
/// holds it as GUI_ingame and calls Tutorial_Trigger through it.
/// </summary>
public class GUI_Ingame : MonoBehaviour
{
	/// <summary>
	/// Init overwrites these panel fields with GameObject.Find results, so any value assigned in
	/// the inspector is replaced.
	/// </summary>
	public GameObject panel_defeat;
	public GameObject panel_victory;
	
	public GameObject panel_menu;
	public GameObject panel_tutorial;
	public GameObject collider_tutorial_panel;
	public GameObject collider_tutorial;
	public GameObject tbutton_music;
	public GameObject tbutton_sfx;
	public GameObject button_tutorial_ok;
	/// <summary>
	/// Receives the translated tutorial step text in Show_Tutorial.
	/// </summary>
	public tk2dTextMesh text_tutorial;

	/// <summary>
	/// Shows the "x" plus the orbital_bombardment upgrade level, or nothing when that level is 0.
	/// </summary>
	public tk2dTextMesh text_warhead_count;
	/// <summary>
	/// Rewritten by Update_Current_Deploy as "deploys_left x deploy_amount".
	/// </summary>
	public tk2dTextMesh text_deploy_cap;
	
	public GameObject button_victory_next;
	public GameObject button_victory_restart;
	
	/// <summary>
	/// Parent of the floating "+N" scrap text that Ingame_Next_Wave spawns.
	/// </summary>
	public GameObject sprite_scrap;
	
	/// <summary>
	/// Container that Click_Tutorial_Ok moves and rotates, and reparents between World and GUI
	/// anchors. Its child sprite runs the looping nudge tween started in Init.
	/// </summary>
	public GameObject container_tutorial_arrow;
	public GameObject sprite_tutorial_arrow;
	
	/// <summary>
	/// Wave progress bar. Its fill is the x of clipTopRight, where 0 is empty and 1 is full.
	/// </summary>
	public tk2dClippedSprite csprite_wave_bar;
	/// <summary>
	/// Activate_Wave_Bar does nothing while this is true, and Ingame_Next_Wave clears it when a
	/// wave starts.
	/// </summary>
	public bool next_wave_enabled;
	/// <summary>
	/// The fill tween from Activate_Wave_Bar. While it is still running, Update_Wave_Bar leaves the
	/// clip alone, and Hide_Wave_Bar kills it.
	/// </summary>
	public Tweener tween_wave_bar;
	
	public GameObject ability_button_container;
	public GameObject anchor_ability_button_container;
	public GameObject anchor_top;
	public Texture2D texture_cursor;
	
	public List<GameObject> robot_icon_list = new List<GameObject>();
	
	/// <summary>
	/// Victory stars, filled in Init so that index 0, 1 and 2 hold Star_1, Star_2 and Star_3.
	/// </summary>
	public List<tk2dSprite> star_list = new List<tk2dSprite>();
	
	/// <summary>
	/// Pending "new tower" notification icons. A clicked icon is removed from this list and
	/// destroyed once its exit tween ends.
	/// </summary>
	public List<GameObject> new_towers_icon_list = new List<GameObject>();
	/// <summary>
	/// Same as the tower list, for robot notification icons.
	/// </summary>
	public List<GameObject> new_robots_icon_list = new List<GameObject>();
	
	/// <summary>
	/// The two ability buttons are highlighted one at a time; selecting one in its click handler
	/// deactivates the other.
	/// </summary>
	public Ability_Button ability_barrage = new Ability_Button(); 
	public Ability_Button ability_deploy = new Ability_Button(); 
	
	public GameObject dialog_ingame;
	public tk2dTextMesh text_ingame_cost;
	public tk2dTextMesh text_ingame;
	public tk2dTextMesh text_ingame_cancel;
	public tk2dSprite sprite_ingame_spinner;
	public GameObject button_ingame_buy;
	public GameObject button_ingame_shop;
	public GameObject button_ingame_cancel;
	public GameObject container_promo_military;
	public GameObject container_promo_technology;
	public GameObject container_promo_hitech;
	/// <summary>
	/// Item id stored by Open_Purchase_Dialog. Dialog_Ingame_Click_Buy appends it to the fixed
	/// store prefix to form the product id.
	/// </summary>
	public string current_shop_item_id = String.Empty;
	
	/// <summary>
	/// Chooses between the description text and the stats columns in Refresh_Details_Window, and is
	/// flipped by Click_Details_Mode.
	/// </summary>
	public Details_Mode details_mode;
	public GameObject button_details_mode;
	public tk2dTextMesh text_details_mode;
	
	// Temporary list which stores all TextMeshes that are created in this scene
	public List<GameObject> text_mesh_list = new List<GameObject>();
	
	/// <summary>
	/// Binds all HUD references and sets the initial hidden state. The order inside matters:
	/// GameObject.Find only returns active objects, so every lookup of an object must come before
	/// that object, or its parent panel, is deactivated. Calling Init a second time in the same
	/// scene would fail to find the objects it hid.
	/// </summary>
	public void Init()
	{
		Log.Message("GUI_Ingame::Init()");
		
		Game_Manager gm = Game_Manager.Get_Instance();
		
		// Collects every object tagged UI_Text and appends it to the Game_Manager text list, so
		// that list covers the texts of this GUI as well.
		GameObject[] ui_texts = GameObject.FindGameObjectsWithTag("UI_Text");
		text_mesh_list = Game_Funcs.Advanced_List_Add(ui_texts, "GUI");
		gm.text_mesh_list = Game_Funcs.Merge_List(
				gm.text_mesh_list, text_mesh_list);
		
		// Game_Timer is reached through static members, so a pause left over from an earlier scene
		// would persist. Clearing it here matters because Ingame_Next_Wave returns early while the
		// timer is paused.
		Game_Timer.pause = false;
		
		dialog_ingame = GameObject.Find("Dialog_Ingame");
		text_ingame_cost = GameObject.Find("Text_Ingame_Cost").GetComponent<tk2dTextMesh>();
		text_ingame_cancel = GameObject.Find("Text_Ingame_Cancel").GetComponent<tk2dTextMesh>();
		text_ingame = GameObject.Find("Text_Ingame").GetComponent<tk2dTextMesh>();
		sprite_ingame_spinner = GameObject.Find("Sprite_Ingame_Spinner").GetComponent<tk2dSprite>();
		button_ingame_buy = GameObject.Find("Button_Dialog_Buy");
		button_ingame_shop = GameObject.Find("Button_Dialog_Shop");
		button_ingame_cancel = GameObject.Find("Button_Dialog_Cancel");
		button_details_mode = GameObject.Find("Button_Details_Mode");
		text_details_mode = GameObject.Find("Text_Details_Mode").GetComponent<tk2dTextMesh>();
		container_promo_military = GameObject.Find("Container_Promo_Military");
		container_promo_technology = GameObject.Find("Container_Promo_Technology");
		container_promo_hitech = GameObject.Find("Container_Promo_Hitech");
		// These deactivations must follow the Find calls just above, since hidden objects can no
		// longer be found.
		container_promo_military.gameObject.SetActive(false);
		container_promo_technology.gameObject.SetActive(false);
		container_promo_hitech.gameObject.SetActive(false);
		dialog_ingame.SetActive(false);
		
		// Centres the dialog in its parent no matter where it sits in the scene.
		dialog_ingame.gameObject.transform.localPosition = new Vector3(0, 0, 0);
		
		panel_defeat = GameObject.Find("Panel_Defeat");
		panel_victory = GameObject.Find("Panel_Victory");
		
		panel_menu = GameObject.Find("Panel_Menu");
		panel_tutorial = GameObject.Find("Panel_Tutorial");
		
		text_tutorial = GameObject.Find("Text_Tutorial").GetComponent<tk2dTextMesh>();
		
		button_tutorial_ok = GameObject.Find("Button_Tutorial_Ok");
		collider_tutorial_panel = GameObject.Find("Collider_Tutorial_Panel");
		collider_tutorial = GameObject.Find("Collider_Tutorial");
		
		// Reparented to World so that the localPosition values set in Click_Tutorial_Ok are in
		// World space.
		collider_tutorial.transform.parent = GameObject.Find("World").transform;

		container_tutorial_arrow = GameObject.Find("Container_Tutorial_Arrow");
		// The arrow container also starts under World. Later tutorial steps move it under GUI
		// anchors and back, and each position they set is read in the parent it has at that
		// moment.
		container_tutorial_arrow.transform.parent = GameObject.Find("World").transform;
		sprite_tutorial_arrow = GameObject.Find("Sprite_Tutorial_Arrow");

		TweenParms parms = new TweenParms();	
		// Loops(-1) repeats forever and Yoyo runs back and forth, so the arrow sprite swings
		// between its start position and local x = 20, one second per leg.
		parms.Prop("localPosition", new Vector3(20,   0,   0)).Loops(-1, LoopType.Yoyo);
		parms.Ease (EaseType.Linear);
		HOTween.To(sprite_tutorial_arrow.transform, 1, parms);
		
		// The path form searches only under Panel_Menu. It has to run before panel_menu is
		// deactivated a few lines below.
		tbutton_music = GameObject.Find("Panel_Menu/TButton_Music");
		tbutton_sfx = GameObject.Find("Panel_Menu/TButton_Sfx");
		
		panel_menu.SetActive(false);
		panel_tutorial.SetActive(false);
		collider_tutorial.SetActive(false);
		container_tutorial_arrow.SetActive(false);
		
		ability_button_container = GameObject.Find("Ability_Button_Container");
		anchor_ability_button_container = GameObject.Find("Anchor_Ability_Button_Container");
		anchor_top = GameObject.Find("Anchor_Top");
		
		button_victory_next = GameObject.Find("Button_Victory_Next");
		button_victory_restart = GameObject.Find("Button_Victory_Restart");
		
		// A full hierarchy path pins down the scrap sprite under the upper-right GUI anchor.
		sprite_scrap = GameObject.Find("tk2dCamera GUI/GUI/Anchor (UpperRight)/Sprite_Scrap");

		// Find stars
		foreach(Transform child in panel_victory.transform.GetChild(0).transform)
		{
			// The Count guards add stars strictly in order. If the hierarchy lists Star_2 before
			// Star_1, Star_2 is skipped. If Init runs again with three stars already stored,
			// nothing is added.
			if(child.gameObject.name == "Star_1" && star_list.Count == 0)
				star_list.Add(child.gameObject.GetComponent<tk2dSprite>());				
			if(child.gameObject.name == "Star_2" && star_list.Count == 1)
				star_list.Add(child.gameObject.GetComponent<tk2dSprite>());				
			if(child.gameObject.name == "Star_3" && star_list.Count == 2)
				star_list.Add(child.gameObject.GetComponent<tk2dSprite>());				
		}
		
		// Every star starts hidden; the victory flow is left to turn on however many were earned.
		foreach(tk2dSprite s in star_list)
			s.gameObject.SetActive(false);
		
		csprite_wave_bar = GameObject.Find("CSprite_Wave_Bar").GetComponent<tk2dClippedSprite>();
		// Sets x to 0, so the bar starts empty.
		csprite_wave_bar.clipTopRight = new Vector2(0, 1);
		
		text_deploy_cap = GameObject.Find("text_deploy_cap").GetComponent<tk2dTextMesh>();
		text_warhead_count = GameObject.Find("text_warheads").GetComponent<tk2dTextMesh>();
		
		ARM_Vars arm = ARM_Vars.Get_Instance();
		ARM_Upgrade upgrade = arm.Get_Upgrade_By_Id("orbital_bombardment");
		// Example: at upgrade level 3 the text reads "x3"; at level 0 it is empty.
		if(upgrade.level > 0)
		{
			text_warhead_count.text = "x" + upgrade.level;
		}
		else
		{
			text_warhead_count.text = string.Empty;
		}
		
		// Each ability button is initialised with its own name.
		ability_barrage.Init("Barrage");
		ability_deploy.Init("Deploy");
		
		// A panel is hidden only if it was found; otherwise an error is logged.
		if(!panel_defeat)
		{
			Log.Error("Unable to find Panel_Defeat");
		}
		else
		{
			panel_defeat.SetActive(false);
		}
		if(!panel_victory)
		{
			Log.Error("Unable to find Panel_Victory");
		}
		else
		{
			panel_victory.SetActive(false);
		}
		
		// Make sure the Planetopedia is closed
		GUI_Planetopedia.Get_Instance().planetopedia.SetActive(false);
	}
	
	/// <summary>
	/// Example: with 2 deploys left and a deploy amount of 5, the text reads "2 x 5".
	/// </summary>
	public void Update_Current_Deploy()
	{
		Game_Manager gm = Game_Manager.Get_Instance();
		text_deploy_cap.text = gm.deploys_left + " x " + gm.deploy_amount;
	}

	void Update()
	{	
	}
	
	/// <summary>
	/// Toggles the pause menu. Closing shrinks it to zero height over 0.2 s, then deactivates it
	/// and resumes the game. Opening syncs the toggles to the saved options, collapses the panel
	/// and grows it to full scale. Pause is called only when that tween completes, so the game
	/// keeps running during the 0.2 s animation.
	/// </summary>
	public void Menu_Click()
	{			
		Game_Manager gm = Game_Manager.Get_Instance();
		
		// Unity's object bool check: the method does nothing when no Game_Manager instance exists.
		if(gm)
		{
			if(panel_menu.activeSelf)
			{
				AudioController.Play("UI_close");
				TweenParms parms = new TweenParms();
				parms.Prop("localScale", new Vector3(0.75f,   0,   1)); 
				parms.Ease (EaseType.Linear);		
				Tweener tween_menu_close = HOTween.To(panel_menu.transform, 0.2f, parms);
				tween_menu_close.ApplyCallback(CallbackType.OnComplete, delegate
				{
					panel_menu.SetActive(false);
					
					gm.Resume();
				});
			}
			else
			{
				AudioController.Play("UI_open");

				// Toggle states are reset from the options each time the menu opens, so they
				// cannot drift from gm.option_play_music and gm.option_play_sfx.
				if(tbutton_music)
				{
					tk2dUIToggleButton toggle = tbutton_music.GetComponent<tk2dUIToggleButton>();
					
					if(gm.option_play_music)
						toggle.IsOn = true;
					else
						toggle.IsOn = false;
				}
				else
				{
					Log.Error("Unable to find TButton_Music");
				}
				
				if(tbutton_sfx)
				{
					tk2dUIToggleButton toggle = tbutton_sfx.GetComponent<tk2dUIToggleButton>();
					
					if(gm.option_play_sfx)
						toggle.IsOn = true;
					else
						toggle.IsOn = false;
				}
				else
				{
					Log.Error("Unable to find TButton_Sfx");
				}
				
				panel_menu.SetActive(true);
				
				TweenParms parms = new TweenParms();
				// The starting scale is set before the tween so the panel always opens from a
				// collapsed state, even if a close tween left it somewhere else.
				panel_menu.transform.localScale = new Vector3(0.75f,  0, 1);
				parms.Prop("localScale", new Vector3(1,   1,   1)); 
				parms.Ease (EaseType.Linear);		
				Tweener tween_menu_open = HOTween.To(panel_menu.transform, 0.2f, parms);
				tween_menu_open.ApplyCallback(CallbackType.OnComplete, delegate
				{
					gm.Pause();
				});
			}
		}
	}

	/// <summary>
	/// Flips the music option and pauses or unpauses music to match. When turning music back on
	/// with no current track, it asks Game_Manager to start one. The options are saved even when no
	/// Game_Manager is found.
	/// </summary>
	public void Music_Click()
	{
		// Looks up the manager with FindObjectOfType instead of Get_Instance. Either way it is
		// null-checked below.
		Game_Manager gm = FindObjectOfType(typeof(Game_Manager)) as Game_Manager; 

		if(gm)
		{
			gm.option_play_music = !gm.option_play_music;
			tk2dUIToggleButton toggle = tbutton_music.GetComponent<tk2dUIToggleButton>();
			
			if(!gm.option_play_music)
			{
				toggle.IsOn = false;
				
				AudioController.PauseMusic();
			}
			else
			{
				toggle.IsOn = true;
				AudioController.UnpauseMusic();
				
				AudioObject current_music = AudioController.GetCurrentMusic();
				if(!current_music)
				{
					// no music already playing, start playing cached music
					gm.Play_Music();
				}
			}
		}
		
		// save options
		ARM_Vars.Get_Instance().Save_Options();
	}
	
	/// <summary>
	/// Flips the sfx option and copies it straight into the toggle. As with music, the options are
	/// saved whether or not a manager was found.
	/// </summary>
	public void Sfx_Click()
	{
		Game_Manager gm = FindObjectOfType(typeof(Game_Manager)) as Game_Manager; 

		if(gm)
		{
			gm.option_play_sfx = ! gm.option_play_sfx;
			tk2dUIToggleButton toggle = tbutton_sfx.GetComponent<tk2dUIToggleButton>();
			toggle.IsOn = gm.option_play_sfx;
		}
		
		// save options
		ARM_Vars.Get_Instance().Save_Options();
	}

	/// <summary>
	/// Starts the next wave from the wave button. The tutorial trigger fires before the pause
	/// guard, so a paused game can still advance the tutorial while the wave itself waits.
	/// </summary>
	public void Ingame_Next_Wave()
	{
		Game_Manager gm = Game_Manager.Get_Instance();
		
		// pop tutorial
		if(gm.GUI_ingame)
		{
			gm.GUI_ingame.Tutorial_Trigger("next_Wave");
		}

		if(Game_Timer.pause)
			return;
		
		// Any early-call bonus is the level's current_value truncated to int and added to scrap.
		// Example: 12.7 adds 12 and shows "+12". A value of 0.5 passes this test but truncates to
		// 0, so scrap is unchanged and no floating text appears.
		if(gm.level.current_value > 0)
		{
			int value = (int)gm.level.current_value;
			gm.Set_Scrap(gm.scrap + value);
		
			if(value > 0)
			{
				string path = "UI/Text_Float";
				UnityEngine.Object res = Resources.Load(path);
				
				if(res)
				{
					// The floating text is placed under the scrap sprite at a fixed local offset,
					// fades toward that sprite's origin, and starts after a 0.6 s delay.
					GameObject obj = Instantiate(res, new Vector3(0,0,0), Quaternion.identity) as GameObject;
					obj.transform.parent = sprite_scrap.transform;
					obj.transform.localPosition = new Vector3(32, -70, 0);
					Text_Float text_float = obj.GetComponent<Text_Float>();
					
					text_float.fade_pos = new Vector3(0, 0, 0);
					text_float.text.text = "+" + value;
					
					text_float.Set_Delay(0.6f);
				}
				else
				{
					Log.Warning("Text_Float resource not found");
				}
			}
		}
		
		// Clearing the flag lets Activate_Wave_Bar show the bar again for the following wave.
		next_wave_enabled = false;
		
		// The bar is hidden before the level advances. Set_Wave then receives the wave number
		// after Next_Wave has updated it.
		Hide_Wave_Bar();
		gm.level.Next_Wave();
		gm.level.running = true;
		gm.Set_Wave(gm.level.current_wave);
		
		// Level music starts only when the first wave begins. Level types not listed in the switch
		// just log a message and play no music.
		if(gm.level.current_wave == 1)
		{
			switch(gm.level_type)
			{
			case Level_Type.Forest:
				AudioController.PlayMusic("forest");
				break;
			case Level_Type.Wasteland:
				AudioController.PlayMusic("wasteland");
				break;
			case Level_Type.Swamp:
				AudioController.PlayMusic("swamp");
				break;
			case Level_Type.Mountain:
				AudioController.PlayMusic("mountain");
				break;
			case Level_Type.City:
				AudioController.PlayMusic("city");
				break;
			default:
				Log.Message("No music defined for this level type");
				break;
			}
		}
		
		AudioController.Play("UI_click");
	}
	
	/// <summary>
	/// Reports the restart to analytics using the map item for the current level number, then
	/// reloads the scene "scene_" plus the current map item's level_id.
	/// </summary>
	public void Restart_Click()
	{
		Log.Message("GUI_Handler::Restart_Click()");
		ARM_Vars arm = ARM_Vars.Get_Instance();
		
		int current_level_num = Game_Manager.Get_Instance().current_level_num;
		Map_Item map_level = ARM_Vars.Get_Instance().Get_Map_Item_By_Level_Num(current_level_num);
		Game_Analytics.Restart_Level(map_level.level_name, current_level_num);
		
		Log.Message("Start normal mode for level scene_" + arm.current_map_item.level_id);
		Application.LoadLevel("scene_" + arm.current_map_item.level_id);
	}

	/// <summary>
	/// Returns to the menu through the loader instead of loading the scene directly. start_in_map
	/// is set first so the menu opens on the map screen.
	/// </summary>
	public void Ingame_Quit_Click()
	{
		 Log.Message("GUI_Handler::Quit_Click()");
		 
		 AudioController.Play("UI_click");
		
		Game_Manager gm = Game_Manager.Get_Instance();
		
		// Sets a flag that actives the map screen when loading the menu
		gm.start_in_map = true;
		
		int current_level_num = gm.current_level_num;
		Map_Item map_level = ARM_Vars.Get_Instance().Get_Map_Item_By_Level_Num(current_level_num);
		Game_Analytics.Quit_Level(map_level.level_name, current_level_num);
		
		 gm.loader.scene_to_load = "scene_menu";
		 gm.loader.Set_State(Loader_State.Start_Loading);
	}
	
	/// <summary>
	/// Closes the menu exactly like the close branch of Menu_Click, but without checking whether
	/// the menu is open.
	/// </summary>
	public void Ingame_Resume_Click()
	{
		Game_Manager gm = Game_Manager.Get_Instance();
		
		AudioController.Play("UI_click");
		AudioController.Play("UI_close");
		TweenParms parms = new TweenParms();
			parms.Prop("localScale", new Vector3(0.75f,   0,   1)); 
			parms.Ease (EaseType.Linear);		
			Tweener tween_menu_close = HOTween.To(panel_menu.transform, 0.2f, parms);
			tween_menu_close.ApplyCallback(CallbackType.OnComplete, delegate
			{
				panel_menu.SetActive(false);
				
				gm.Resume();
			});
	}
	
	public void Ingame_Planetopedia_Click()
	{
		GUI_Planetopedia.Get_Instance().Open();
		AudioController.Play("UI_click");
	}
		
	/// <summary>
	/// Held fast-forward. It is ignored while the timer is locked or in manual_mod. High_Speed_Stop
	/// uses the same guard.
	/// </summary>
	public void High_Speed_Start()
	{
		if(!Game_Timer.locked && !Game_Timer.manual_mod)
			Game_Timer.high_speed = true;
	}
	
	public void High_Speed_Stop()
	{
		if(!Game_Timer.locked && !Game_Timer.manual_mod)
			Game_Timer.high_speed = false;
	}
	
	/// <summary>
	/// Toggles barrage targeting. When not targeting, too little scrap only flashes the scrap
	/// counter; for example 40 scrap against a cost of 50. Otherwise it shows the tap hint,
	/// highlights barrage, and turns deploy targeting off. A second click while targeting cancels
	/// it.
	/// </summary>
	public void Ability_Barrage_Click()
	{
		Game_Manager gm = Game_Manager.Get_Instance();
		
		if(!gm.target_barrage)
		{
			// is it enough scrap to use this ability?
			if(gm.scrap < gm.barrage_cost)
			{
				gm.Flash_Scrap();
			}
			else
			{
				AudioController.Play("UI_click");
				gm.text_HUD.GetComponent<tk2dTextMesh>().text = Translator.Instance.Get_Text("ingame_tap_barrage");
				gm.text_HUD.SetActive(true);
				ability_barrage.Set_Active(true);
				ability_deploy.Set_Active(false);
				
				gm.target_barrage = true;
				gm.target_deploy = false;
			}
		}
		else
		{
			gm.target_barrage = false;
			gm.text_HUD.SetActive(false);
			ability_barrage.Set_Active(false);
		}
	}
	
	/// <summary>
	/// Mirror of Ability_Barrage_Click for deploy. It checks deploy_cost and clears barrage
	/// targeting, so at most one targeting mode is on at a time.
	/// </summary>
	public void Ability_Deploy_Click()
	{
		Game_Manager gm = Game_Manager.Get_Instance();
		
		if(!gm.target_deploy)
		{
			// is it enough scrap to use this ability?
			if(gm.scrap < gm.deploy_cost)
			{
				gm.Flash_Scrap();
			}
			else
			{
				AudioController.Play("UI_click");
				gm.text_HUD.GetComponent<tk2dTextMesh>().text = Translator.Instance.Get_Text("ingame_tap_reinforce");
				gm.text_HUD.SetActive(true);
				ability_deploy.Set_Active(true);
				ability_barrage.Set_Active(false);
				
				gm.target_deploy = true;
				gm.target_barrage = false;
			}
		}
		else
		{
			gm.target_deploy = false;
			gm.text_HUD.SetActive(false);
			ability_deploy.Set_Active(false);
		}
	}
	
	/// <summary>
	/// Shows the next-wave button and animates the bar. A HOTween.From tween fades the sprite in
	/// from alpha 0. Separately, the clip is reset to empty and tweened to full over 1 s. That
	/// tween is stored so Update_Wave_Bar does not overwrite the fill while it runs.
	/// </summary>
	public void Activate_Wave_Bar()
	{
		Game_Manager gm = Game_Manager.Get_Instance();
		Log.Message("activating wave bar");
		
		// Returns early while a wave has been marked enabled, so the intro animation cannot
		// restart on a repeated call.
		if(next_wave_enabled == true)
			return;
		
		gm.button_next_wave.SetActive(true);
		
		TweenParms parms = new TweenParms();
		parms.Prop("color", new Color(1,   1,   1,   0)); 
		parms.Ease (EaseType.EaseOutQuint);		
		Tweener tween_wave_bar_fade = HOTween.From(csprite_wave_bar, 1, parms);
		
		csprite_wave_bar.clipTopRight = new Vector2(0, 1);
		
		parms = new TweenParms();
		parms.Prop("clipTopRight", new Vector2(1,   1)); 
		parms.Ease (EaseType.Linear);		
		tween_wave_bar = HOTween.To(csprite_wave_bar, 1, parms);
	}
	
	public void Hide_Wave_Bar()
	{
		Game_Manager gm = Game_Manager.Get_Instance();
		Log.Message("hiding wave bar");
		
		// The fill tween is killed before the clip is reset, so a running tween cannot refill the
		// bar after it is hidden.
		if(tween_wave_bar != null)
			tween_wave_bar.Kill();
		
		csprite_wave_bar.clipTopRight = new Vector2(0, 1);
		
		gm.button_next_wave.SetActive(false);
	}
	
	/// <summary>
	/// Sets the bar fill to timer / total_timer; for example 3 of 10 seconds fills 0.3. total_timer
	/// should be positive. While the intro tween runs, no update happens. Once the tween is
	/// complete it is dropped, and later calls update normally.
	/// </summary>
	public void Update_Wave_Bar(float timer, float total_timer)
	{
		bool update = true;

		if(tween_wave_bar != null)
		{
			if(tween_wave_bar.isComplete == true)
				tween_wave_bar = null;
			else
				update = false;
		}
		
		if(update)
			csprite_wave_bar.clipTopRight = new Vector2(timer / total_timer, 1);
	}

	/// <summary>
	/// Opens the Planetopedia on a tower entry. The entry name is the clicked item's name minus its
	/// first 7 characters, and a shorter name throws. The game is paused first. The icon then
	/// shrinks to zero while sliding 150 units right over 0.5 s, and is removed from the list and
	/// destroyed when the tween ends.
	/// </summary>
	public void New_Tower_Icon_Clicked(tk2dUIItem clicked_item)
	{
		string entry = clicked_item.name.Substring(7);
		Game_Manager gm = Game_Manager.Get_Instance();
		GUI_Planetopedia pedia = GUI_Planetopedia.Get_Instance();
		
		gm.Pause();
		pedia.Open_Ex();
			pedia.Marine_Details(entry);
			
			// This is basically the fade out and down effect.
			Transform source_transform = clicked_item.gameObject.transform;
			TweenParms parms = new TweenParms();
			parms.Prop("localScale", new Vector3 (0, 0, 1)); 
			parms.Prop("localPosition", source_transform.localPosition + new Vector3 (150, 0, 0)); 
			parms.Ease(EaseType.Linear);	
			Tweener tween = HOTween.To (clicked_item.gameObject.transform, 0.5f, parms);
			tween.ApplyCallback(CallbackType.OnComplete, delegate
			{
				new_towers_icon_list.Remove(clicked_item.gameObject);
				Destroy(clicked_item.gameObject);
			});
			
			// Icons lower on screen than the clicked one slide up 150 units to close the gap. The
			// clicked icon is still in the list at this point, but its own y is not below itself,
			// so it is not moved.
			foreach(GameObject obj in new_towers_icon_list)
			{
				Transform t = obj.transform;
				if(t.position.y < source_transform.position.y)
				{
					parms = new TweenParms();
					parms.Prop("localPosition", t.localPosition + new Vector3 (0, 150, 0)); 
					parms.Ease(EaseType.Linear);	
					HOTween.To (t, 0.5f, parms);
				}
			}
	}
	
	/// <summary>
	/// Robot version of New_Tower_Icon_Clicked. The icon exits to the left, and is_marine_page is
	/// cleared before Robot_Details so the Planetopedia shows the robot side.
	/// </summary>
	public void New_Robot_Icon_Clicked(tk2dUIItem clicked_item)
	{
		
		string entry = clicked_item.name.Substring(7);
		Game_Manager gm = Game_Manager.Get_Instance();
		GUI_Planetopedia pedia = GUI_Planetopedia.Get_Instance();
		
		gm.Pause();
		pedia.Open_Ex();
			pedia.is_marine_page = false;
			pedia.Robot_Details(entry);
			// This is basically the fade out and down effect.
			Transform source_transform = clicked_item.gameObject.transform;
			TweenParms parms = new TweenParms();
			parms.Prop("localScale", new Vector3 (0, 0, 1)); 
			parms.Prop("localPosition", source_transform.localPosition + new Vector3 (-150, 0, 0)); 
			parms.Ease(EaseType.Linear);	
			Tweener tween = HOTween.To (clicked_item.gameObject.transform, 0.5f, parms);
			tween.ApplyCallback(CallbackType.OnComplete, delegate
			{
				new_robots_icon_list.Remove(clicked_item.gameObject);
				Destroy(clicked_item.gameObject);
			});
			
			foreach(GameObject obj in new_robots_icon_list)
			{
				Transform t = obj.transform;
				if(t.position.y < source_transform.position.y)
				{
					parms = new TweenParms();
					parms.Prop("localPosition", t.localPosition + new Vector3 (0, 150, 0)); 
					parms.Ease(EaseType.Linear);	
					HOTween.To (t, 0.5f, parms);
				}
			}
	}

	/// <summary>
	/// Slides the ability bar down to local y = -90. Show_Ability_Buttons slides it back to 0; both
	/// take 0.4 s with the same ease.
	/// </summary>
	public void Hide_Ability_Buttons()
	{
		TweenParms parms = new TweenParms();
		parms.Prop("localPosition", new Vector3 (0, -90, 0)); 
		parms.Ease(EaseType.EaseOutExpo);	
		HOTween.To (ability_button_container.transform, 0.4f, parms);
	}
	
	public void Show_Ability_Buttons()
	{
		TweenParms parms = new TweenParms();
		parms.Prop("localPosition", new Vector3 (0, 0, 0)); 
		parms.Ease(EaseType.EaseOutExpo);	
		HOTween.To (ability_button_container.transform, 0.4f, parms);
	}
	
	/// <summary>
	/// Starts a store purchase for the id stored by Open_Purchase_Dialog. Showing the spinner and
	/// hiding the buy button keeps the same dialog from sending a second purchase request.
	/// </summary>
	public void Dialog_Ingame_Click_Buy()
	{	
		string product_id = "com.prilalio.alienrobotmonsters." + current_shop_item_id;

		// This is kind of overkill actually but just in case...
		sprite_ingame_spinner.gameObject.SetActive(true);
		button_ingame_buy.SetActive(false);
		
		Game_Shop.Buy_Item(product_id);
	}
	
	/// <summary>
	/// Closes the dialog and resumes the game, pairing with the Pause in Open_Purchase_Dialog.
	/// </summary>
	public void Dialog_Ingame_Click_Cancel()
	{
		dialog_ingame.SetActive(false);
		AudioController.Play("UI_close");
		
		Game_Manager.Get_Instance().Resume();
	}
	
	/// <summary>
	/// Hides the dialog and opens the shop without resuming, so the game stays paused.
	/// </summary>
	public void Dialog_Ingame_Click_Shop()
	{
		dialog_ingame.SetActive(false);
		
		GUI_Shop.Get_Instance().Open();
	}
	
	/// <summary>
	/// Pauses the game and shows the purchase dialog for id. With has_changes false, only the id is
	/// updated and the texts, buttons and promo keep their previous state. The price text is
	/// replaced only when the store item and its localized price exist; otherwise the earlier value
	/// stays.
	/// </summary>
	public void Open_Purchase_Dialog(string id, bool has_changes = true)
	{
		Game_Manager.Get_Instance().Pause();
		
		dialog_ingame.SetActive(true);
		current_shop_item_id = id;
		if(has_changes)
		{
			text_ingame.text = Translator.Instance.Get_Text("this_package_requires") + "\n\n" + 
				Translator.Instance.Get_Text(id);
			
			text_ingame_cancel.text = Translator.Instance.Get_Text("menu_cancel");
			
			// get localized price string
			PurchasableItem shop_item = Game_Shop.Get_Item_By_Id("com.prilalio.alienrobotmonsters." + id);
			if(shop_item != null && shop_item.localizedPriceString != null)
			{
				text_ingame_cost.text = shop_item.localizedPriceString;
			}
			
			container_promo_military.SetActive(false);
			container_promo_technology.SetActive(false);
			container_promo_hitech.SetActive(false);
			sprite_ingame_spinner.gameObject.SetActive(false);
			button_ingame_buy.SetActive(true);
			button_ingame_cancel.SetActive(true);
			button_ingame_shop.SetActive(true);
			
			// promo containers
			if(id == "military_tower_pack")
			{
				container_promo_military.SetActive(true);
			}
			else if(id == "technology_tower_pack")
			{
				container_promo_technology.SetActive(true);
			}
			else if(id == "hitech_tower_pack")
			{
				container_promo_hitech.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Toggle-button fast-forward. Unlike High_Speed_Start, only the lock blocks it; manual_mod is
	/// not checked.
	/// </summary>
	public void FF_Click(tk2dUIToggleButton tbutton)
	{
		if(!Game_Timer.locked)
			Game_Timer.high_speed = tbutton.IsOn;
	}
	
	// Shows a tutorial panel
	public void Show_Tutorial(string text_id, Vector3 pos
			, bool ok_button = true)
	{
		panel_tutorial.SetActive(true);
		panel_tutorial.transform.localPosition = pos;
		text_tutorial.text = Translator.Instance.Get_Text(text_id);
		button_tutorial_ok.SetActive(ok_button);
		collider_tutorial_panel.SetActive(ok_button);
	}
	
	// use the Trigger functions to check if a tutorial text should be shown or hidden
	
	public void Tutorial_Trigger(string type, string id = "")
	{
		ARM_Vars arm = ARM_Vars.Get_Instance();
		
		if(!arm.tutorial_enabled)
			return;
		
		Game_Manager gm = Game_Manager.Get_Instance();
		bool next = false;
		
		if(gm.level.manual_level_num == 1)
		{
			if(gm.tutorial_phase == 1)
			{
				if(type == "tower")
				{
					if(id == "empty")
						next = true;
				}
			}
			else if(gm.tutorial_phase == 2)
			{
				if(type == "build")
				{
					if(id == "depot")
						next = true;
				}
			}
			else if(gm.tutorial_phase == 3)
			{
				if(type == "build_confirmed")
				{
					if(id == "depot")
						next = true;
				}
			}
			else
			{
				next = true;
			}
		}
		else if(gm.level.manual_level_num == 2
				|| gm.level.manual_level_num == 3)
		{
			next = true;
		}
		
		if(next)
		{
			Click_Tutorial_Ok();
		}
	}
	
	
	/// <summary>
	/// Shows the step for the current phase, then increments the phase. Level 1 has phases 0 to 9,
	/// level 2 has 0 to 7 and level 3 has 0 to 14; the last phase of each sets -1 and closes the
	/// tutorial. Collider and arrow are hidden first, so each step shows only what it turns back
	/// on.
	/// </summary>
	public void Click_Tutorial_Ok()
	{
		Game_Manager gm = Game_Manager.Get_Instance();
		
		// Every tutorial position shares this z value.
		float depth = -2;
		
		// Panel anchor positions chosen per step: right-top, right-bottom and left-bottom.
		Vector3 top_wp = new Vector3(515, 210, depth); // normal mode pos. in world coords
		Vector3 bottom_wp = new Vector3(515, -230, depth); // normal mode pos. in world coords
		Vector3 top_left_wp = new Vector3(-515, -230, depth);
		
		collider_tutorial.SetActive(false);
		container_tutorial_arrow.SetActive(false);
		
		if(gm.level.manual_level_num == 1)
		{
			if(gm.tutorial_phase == 0)
			{	
				gm.tutorial_phase++;
				
				Show_Tutorial("tutorial_af1_2_click_position", bottom_wp
						, false);
				
				collider_tutorial.SetActive(true);
				// The collider is moved onto the target the player must tap, and the arrow is
				// placed beside it. Both use World-space local coordinates.
				collider_tutorial.transform.localPosition = new Vector3(717, 844, depth);
				
				Show_Tutorial_Arrow(new Vector3(600, 750, 0), 45);
			}
			else if(gm.tutorial_phase == 1)
			{
				gm.tutorial_phase++;
				
				Show_Tutorial("tutorial_af1_3_click_depot", bottom_wp
						, false);
				
				collider_tutorial.SetActive(true);
				collider_tutorial.transform.localPosition = new Vector3(553, 853, depth);
				
				Show_Tutorial_Arrow(new Vector3(417, 725, 0), 45);
			}
			else if(gm.tutorial_phase == 2)
			{
				gm.tutorial_phase++;
				
				Show_Tutorial("tutorial_af1_4_click_depot_again", bottom_wp
						, false);
				
				collider_tutorial.SetActive(true);
				collider_tutorial.transform.localPosition = new Vector3(553, 853, depth);

				Show_Tutorial_Arrow(new Vector3(417, 725, 0), 45);
			}
			else if(gm.tutorial_phase == 3)
			{
				gm.tutorial_phase++;
				
				Show_Tutorial("tutorial_af1_5_depot_done", bottom_wp, true);
			}
			else if(gm.tutorial_phase == 4)
			{
				gm.tutorial_phase++;
				
				Show_Tutorial("tutorial_af1_6_scrap", bottom_wp, true);
				
				// This step points at a GUI element, so the arrow moves under the upper-left GUI
				// anchor before its position is set. The next phase returns it to World.
				container_tutorial_arrow.transform.parent = GameObject.Find("GUI/Anchor (UpperLeft)").transform;
				Show_Tutorial_Arrow(new Vector3(1800, -186, 0), 90);
			}
			else if(gm.tutorial_phase == 5)
			{
				gm.tutorial_phase++;
				
				Show_Tutorial("tutorial_af1_7_click_another_position", top_wp, false);
				
				collider_tutorial.SetActive(true);
				collider_tutorial.transform.localPosition = new Vector3(1335, 390, depth);

				container_tutorial_arrow.transform.parent = GameObject.Find("World").transform;
				Show_Tutorial_Arrow(new Vector3(1180, 390, 0), 0);
				
			}
			else if(gm.tutorial_phase == 6)
			{
				gm.tutorial_phase++;
				
				Show_Tutorial("tutorial_af1_8_click_another_depot", top_wp
						, false);
				
				collider_tutorial.SetActive(true);
				collider_tutorial.transform.localPosition = new Vector3(1178, 402, depth);

				container_tutorial_arrow.transform.parent = GameObject.Find("World").transform;
				Show_Tutorial_Arrow(new Vector3(1085, 263, 0), 45);
			}
			else if(gm.tutorial_phase == 7)
			{
				gm.tutorial_phase++;
				
				Show_Tutorial("tutorial_af1_9_click_another_depot_again", top_wp
						, false);
				
				collider_tutorial.SetActive(true);
				collider_tutorial.transform.localPosition = new Vector3(1178, 402, depth);

				container_tutorial_arrow.transform.parent = GameObject.Find("World").transform;
				Show_Tutorial_Arrow(new Vector3(1085, 263, 0), 45);
			}
			else if(gm.tutorial_phase == 8)
			{
				gm.tutorial_phase++;
				
				Show_Tutorial("tutorial_af1_10_start_waves", top_wp
						, false);
				
				collider_tutorial.SetActive(true);
				// The collider itself moves under the GUI anchor here, so its position is read
				// relative to that anchor and not to World.
				collider_tutorial.transform.parent = GameObject.Find("GUI/Anchor (UpperLeft)").transform;
				collider_tutorial.transform.localPosition = new Vector3(160, -39, depth);
				
				container_tutorial_arrow.transform.parent = GameObject.Find("GUI/Anchor (UpperLeft)").transform;
				Show_Tutorial_Arrow(new Vector3(140, -186, 0), 90);
			}
			else if(gm.tutorial_phase == 9)
			{
				gm.tutorial_phase = -1;
				Close_Tutorial();
			}
		}
		else if(gm.level.manual_level_num == 2)
		{
			if(gm.tutorial_phase == 0)
			{	
				gm.tutorial_phase++;
				
				Show_Tutorial("tutorial_af2_2_click_depot", bottom_wp, false);
				
				collider_tutorial.SetActive(true);
				collider_tutorial.transform.localPosition = new Vector3(420, 395, depth);
				
				Show_Tutorial_Arrow(new Vector3(315, 520, depth), -45);
			}
			else if(gm.tutorial_phase == 1)
			{
				gm.tutorial_phase++;
				
				Show_Tutorial("tutorial_af2_3_click_depot_again", bottom_wp
						, false);
				
				collider_tutorial.SetActive(true);
				collider_tutorial.transform.localPosition = new Vector3(420, 395, depth);

				Show_Tutorial_Arrow(new Vector3(315, 520, depth), -45);
			}
			else if(gm.tutorial_phase == 2)
			{
				gm.tutorial_phase++;
				Show_Tutorial("tutorial_af2_4_select_depot", bottom_wp
						, false);
				
				collider_tutorial.SetActive(true);
				collider_tutorial.transform.localPosition = new Vector3(575, 385, depth);

				Show_Tutorial_Arrow(new Vector3(470, 500, depth), -45);
			}
			else if(gm.tutorial_phase == 3)
			{
				gm.tutorial_phase++;
				Show_Tutorial("tutorial_af2_5_select_fortifications", bottom_wp
						, false);
				
				collider_tutorial.SetActive(true);
				collider_tutorial.transform.localPosition = new Vector3(495, 260, depth);

				Show_Tutorial_Arrow(new Vector3(390, 390, depth), -45);
			}
			else if(gm.tutorial_phase == 4)
			{
				gm.tutorial_phase++;
				Show_Tutorial("tutorial_af2_6_confirm_upgrade", bottom_wp
						, false);
				
				collider_tutorial.SetActive(true);
				collider_tutorial.transform.localPosition = new Vector3(495, 260, depth);

				Show_Tutorial_Arrow(new Vector3(390, 390, depth), -45);
			}
			else if(gm.tutorial_phase == 5)
			{
				gm.tutorial_phase++;
				// Vector3.zero places the panel at its parent's origin.
				Show_Tutorial("tutorial_af2_7_upgrade_done", Vector3.zero
						, true);
			}
			else if(gm.tutorial_phase == 6)
			{
				gm.tutorial_phase++;
				Show_Tutorial("tutorial_af2_8_ff", Vector3.zero
						, true);
				
				// The bare name finds the first active object with that name; the arrow is then
				// positioned relative to that lower-right anchor.
				container_tutorial_arrow.transform.parent = GameObject.Find("Anchor (LowerRight)").transform;
				Show_Tutorial_Arrow(new Vector3(-140, 200, 0), -90);
			}
			else if(gm.tutorial_phase == 7)
			{
				gm.tutorial_phase = -1;
				Close_Tutorial();
			}
		}
		else if(gm.level.manual_level_num == 3)
		{
			if(gm.tutorial_phase == 0)
			{	
				gm.tutorial_phase++;
				
				Show_Tutorial("tutorial_af3_2_click_depot", top_left_wp, false);
				
				collider_tutorial.SetActive(true);
				collider_tutorial.transform.localPosition = new Vector3(1460, 750, depth);
				
				Show_Tutorial_Arrow(new Vector3(1345, 610, depth), 45);
			}
			else if(gm.tutorial_phase == 1)
			{
				gm.tutorial_phase++;
				Show_Tutorial("tutorial_af3_3_click_depot_again", top_left_wp
						, false);
				
				collider_tutorial.SetActive(true);
				collider_tutorial.transform.localPosition = new Vector3(1460, 750, depth);

				Show_Tutorial_Arrow(new Vector3(1345, 610, depth), 45);
			}
			else if(gm.tutorial_phase == 2)
			{
				gm.tutorial_phase++;
				Show_Tutorial("tutorial_af3_4_select_depot", top_left_wp
						, false);
				
				collider_tutorial.SetActive(true);
				collider_tutorial.transform.localPosition = new Vector3(1610, 730, depth);

				Show_Tutorial_Arrow(new Vector3(1465, 720, 0), 0);
			}
			else if(gm.tutorial_phase == 3)
			{
				gm.tutorial_phase++;
				Show_Tutorial("tutorial_af3_5_select_fortifications", top_left_wp
						, false);
				
				collider_tutorial.SetActive(true);
				collider_tutorial.transform.localPosition = new Vector3(1535, 605, depth);

				Show_Tutorial_Arrow(new Vector3(1430, 480, depth), 45);
			}
			else if(gm.tutorial_phase == 4)
			{
				gm.tutorial_phase++;
				Show_Tutorial("tutorial_af3_6_confirm_upgrade", top_left_wp
						, false);
				
				collider_tutorial.SetActive(true);
				collider_tutorial.transform.localPosition = new Vector3(1535, 605, depth);

				Show_Tutorial_Arrow(new Vector3(1430, 480, depth), 45);
			}
			else if(gm.tutorial_phase == 5)
			{
				gm.tutorial_phase++;
				Show_Tutorial("tutorial_af3_7_select_depot", top_left_wp
						, false);
				
				collider_tutorial.SetActive(true);
				collider_tutorial.transform.localPosition = new Vector3(1610, 730, depth);
				
				Show_Tutorial_Arrow(new Vector3(1465, 720, 0), 0);
			}
			else if(gm.tutorial_phase == 6)
			{
				gm.tutorial_phase++;
				Show_Tutorial("tutorial_af3_8_select_barracks", top_left_wp
						, false);

				collider_tutorial.SetActive(true);
				collider_tutorial.transform.localPosition = new Vector3(1535, 605, depth);

				Show_Tutorial_Arrow(new Vector3(1430, 480, depth), 45);
			}
			else if(gm.tutorial_phase == 7)
			{
				gm.tutorial_phase++;
				
				Show_Tutorial("tutorial_af3_9_confirm_transform", top_left_wp
						, false);
				
				collider_tutorial.SetActive(true);
				collider_tutorial.transform.localPosition = new Vector3(1535, 605, depth);

				Show_Tutorial_Arrow(new Vector3(1430, 480, depth), 45);
			}
			else if(gm.tutorial_phase == 8)
			{
				gm.tutorial_phase++;
				Show_Tutorial("tutorial_af3_10_transform_done", top_left_wp
						, true);
			}
			else if(gm.tutorial_phase == 9)
			{
				gm.tutorial_phase++;
				Show_Tutorial("tutorial_af3_11_planetopedia", top_left_wp
						, true);
			}
			else if(gm.tutorial_phase == 10)
			{
				gm.tutorial_phase++;
				
				Show_Tutorial("tutorial_af3_12_select_barracks", top_left_wp
						, false);
				
				collider_tutorial.SetActive(true);
				collider_tutorial.transform.localPosition = new Vector3(1610, 730, depth);
				
				Show_Tutorial_Arrow(new Vector3(1465, 720, 0), 0);
			}
			else if(gm.tutorial_phase == 11)
			{
				gm.tutorial_phase++;
				Show_Tutorial("tutorial_af3_13_click_move", top_left_wp
						, false);
				
				collider_tutorial.SetActive(true);
				collider_tutorial.transform.localPosition = new Vector3(1610, 730, depth);
				
				Show_Tutorial_Arrow(new Vector3(1465, 720, 0), 0);
			}
			else if(gm.tutorial_phase == 12)
			{
				gm.tutorial_phase++;
				Show_Tutorial("tutorial_af3_14_click_here", top_left_wp
						, false);
				
				collider_tutorial.SetActive(true);
				collider_tutorial.transform.localPosition = new Vector3(1700, 585, depth);
				
				Show_Tutorial_Arrow(new Vector3(1600, 490, depth), 45);
			}
			else if(gm.tutorial_phase == 13)
			{
				gm.tutorial_phase++;
				Show_Tutorial("tutorial_af3_15_all_done", top_left_wp
						, true);
			}
			else if(gm.tutorial_phase == 14)
			{
				gm.tutorial_phase = -1;
				Close_Tutorial();
			}
		}
	}
	
	/// <summary>
	/// Positions the arrow in its current parent's space and rotates it about z by angle degrees;
	/// for example 90 or -45.
	/// </summary>
	public void Show_Tutorial_Arrow(Vector3 pos, float angle)
	{
		container_tutorial_arrow.SetActive(true);
		container_tutorial_arrow.transform.localPosition = pos;
		
		container_tutorial_arrow.transform.localEulerAngles = new Vector3(0, 0, angle);
	}
	
	/// <summary>
	/// Hides every tutorial element and sets the phase to -1, which no branch of Click_Tutorial_Ok
	/// handles.
	/// </summary>
	public void Close_Tutorial()
	{
		panel_tutorial.SetActive(false);
		collider_tutorial.SetActive(false);
		container_tutorial_arrow.SetActive(false);
		Game_Manager.Get_Instance().tutorial_phase = -1;
	}
	
	/// <summary>
	/// Saves tutorial_enabled as false, so Tutorial_Trigger returns at once from now on, and closes
	/// the current step.
	/// </summary>
	public void Click_Skip_Tutorial()
	{
		ARM_Vars arm = ARM_Vars.Get_Instance();
		arm.tutorial_enabled = false;
		arm.Save_Options();
		Close_Tutorial();
	}
	
	/// <summary>
	/// Fills the tower details panel in one of three ways. When both title and desc are non-empty
	/// it shows that text as a tooltip. With no current tower it does nothing. Otherwise it renders
	/// the current tower. If only one of title or desc is given, it falls through to the tower
	/// path.
	/// </summary>
	public void Refresh_Details_Window(string title = "", string desc = "")
	{
		Game_Manager gm = Game_Manager.Get_Instance();
		ARM_Tower tower = gm.current_tower;
		float desc_scale = 0.6f;
		float stats_scale = 0.5f;
		
		// This is used for upgrade tooltips
		if(title.Length > 0 && desc.Length > 0)
		{
			gm.text_details_stats.GetComponent<tk2dTextMesh>().text = string.Empty;
			gm.text_details_desc.GetComponent<tk2dTextMesh>().scale = new Vector3(desc_scale, desc_scale, 1);
			gm.text_details_desc.GetComponent<tk2dTextMesh>().useGradient = true;
			gm.text_details_title.GetComponent<tk2dTextMesh>().text = title;
			gm.text_details_desc.GetComponent<tk2dTextMesh>().text = desc;
			return;
		}
		
		if(!tower)
		{
			return;
		}
		
		gm.text_details_title.GetComponent<tk2dTextMesh>().text = Translator.Instance.Get_Text("tower_" + tower.type);
		
		// An empty building slot gets only its description, and the mode button is hidden because
		// it has no stats to switch to.
		if(tower.type == Building_Type.empty)
		{
			gm.text_details_desc.GetComponent<tk2dTextMesh>().text = Translator.Instance.Get_Text("tower_desc_" + 
				gm.current_tower.type);
			gm.text_details_desc.GetComponent<tk2dTextMesh>().scale = new Vector3(desc_scale, desc_scale, 1);
			gm.text_details_desc.GetComponent<tk2dTextMesh>().useGradient = true;
			gm.text_details_stats.GetComponent<tk2dTextMesh>().text = string.Empty;
			button_details_mode.SetActive(false);
		}
		else
		{
			button_details_mode.SetActive(true);
			string desc_text = string.Empty;
			string stats_text = string.Empty;
			
			// Description mode fills only the left text, and the button label offers the stats
			// view.
			if(details_mode == Details_Mode.description)
			{
				string text_id = "tower_desc_" + gm.current_tower.type;
				
				if(tower.type == Building_Type.empty && tower.no_barracks == true)
					text_id = "tower_desc_" + gm.current_tower.type + "_no_barracks";	
				
				desc_text += Translator.Instance.Get_Text(text_id);
				gm.text_details_desc.GetComponent<tk2dTextMesh>().useGradient = true;
				gm.text_details_desc.GetComponent<tk2dTextMesh>().scale = new Vector3(desc_scale, desc_scale, 1);
				
				stats_text = string.Empty;
				
				text_details_mode.text = Translator.Instance.Get_Text("details_mode_stats");
			}
			else
			{
				text_details_mode.text = Translator.Instance.Get_Text("details_mode_description");
				gm.text_details_desc.GetComponent<tk2dTextMesh>().scale = new Vector3(stats_scale, stats_scale, 1);
				
				bool has_splash = tower.Has_Splash_Damage();
				bool has_burst = tower.Has_Burst_Damage();
				bool has_zap = tower.Has_Zap_Damage();
				
				string damage_str = tower.Get_Damage_String();
				if(damage_str.Length > 0)
				{
					string dmg = Translator.Instance.Get_Text("details_mode_damage");
					
					// The damage label is picked by priority: burst, then zap, then splash, then
					// plain damage.
					if(has_burst == true)
						dmg = Translator.Instance.Get_Text("details_mode_burst_damage");
					else if(has_zap == true)
						dmg = Translator.Instance.Get_Text("details_mode_zap_damage");
					else if(has_splash == true)
						dmg = Translator.Instance.Get_Text("details_mode_splash_damage");
					
					desc_text += "^Cff2222ff" + dmg + "\n";
					stats_text += "^Cff2222ff" + damage_str + "\n";
				}
				
				if(has_splash)
				{
					string splash_r_str = tower.Get_Splash_Range_String();
					if(splash_r_str.Length > 0)
					{
						desc_text += "^Cff6666ff" + Translator.Instance.Get_Text("details_mode_splash_range") + "\n";
						stats_text += "^Cff2222ff" + splash_r_str + "\n";
					}
				}
				
				string reload_str = tower.Get_Reload_String();
				if(reload_str.Length > 0)
				{
					desc_text += "^Cffffffff" + Translator.Instance.Get_Text("details_mode_reload") + "\n";
					stats_text += "^Cffffffff" + reload_str + "\n";
				}
				
				string hp_str = tower.Get_HP_String();
				if(hp_str.Length > 0)
				{
					desc_text += "^C00ff00ff" + Translator.Instance.Get_Text("details_mode_hp") + "\n";
					stats_text += "^C00ff00ff" + hp_str + "\n";
				}
				
				string melee_damage_str = tower.Get_Melee_Damage_String();
				if(melee_damage_str.Length > 0)
				{
					desc_text += "^Cff2222ff" + Translator.Instance.Get_Text("details_mode_melee_damage") + "\n";
					stats_text += "^Cff2222ff" + melee_damage_str + "\n";
				}
				
				string melee_ROF_str = tower.Get_Melee_ROF_String();
				if(melee_ROF_str.Length > 0)
				{
					desc_text += "^Cffffffff" + Translator.Instance.Get_Text("details_mode_melee_ROF") + "\n";
					stats_text += "^Cffffffff" + melee_ROF_str + "\n";
				}
				
				string range_str = tower.Get_Range_String();
				if(range_str.Length > 0)
				{
					desc_text += "^Ccccc44ff" + Translator.Instance.Get_Text("details_mode_range") + "\n";
					stats_text += "^Ccccc44ff" + range_str + "\n";
				}
				
				string chain_str = tower.Get_Chain_String();
				if(chain_str.Length > 0)
				{
					desc_text += "^C22ddffff" + Translator.Instance.Get_Text("details_mode_chain") + "\n";
					stats_text += "^C22ddffff" + chain_str + "\n";
				}
				
				string ap_round_str = tower.Get_AP_Round_String();
				if(ap_round_str.Length > 0)
				{
					desc_text += "^Caaaaaaff" + Translator.Instance.Get_Text("details_mode_AP_round") + "\n";
					stats_text += "^Caaaaaaff" + ap_round_str + "\n";
				}
				
				string armour_damage_mod_str = tower.Get_Armour_Damage_Mod_String();
				if(armour_damage_mod_str.Length > 0)
				{
					desc_text += "^Cbbbbbbff" + Translator.Instance.Get_Text("details_mode_armour_damage") + "\n";
					stats_text += "^Cbbbbbbff" + armour_damage_mod_str + "\n";
				}
				
				string emp_round_str = tower.Get_EMP_Round_String();
				if(emp_round_str.Length > 0)
				{
					desc_text += "^C00ffffff" + Translator.Instance.Get_Text("details_mode_EMP_round") + "\n";
					stats_text += "^C00ffffff" + emp_round_str + "\n";
				}
				
				string move_speed_str = tower.Get_Move_Speed_String();
				if(move_speed_str.Length > 0)
				{
					desc_text += "^Cbd73fbff" + Translator.Instance.Get_Text("details_mode_move_speed") + "\n";
					stats_text += "^Cbd73fbff" + move_speed_str + "\n";
				}
				
				string reinforce_speed_str = tower.Get_Reinforce_Speed_String();
				if(reinforce_speed_str.Length > 0)
				{
					desc_text += "^Cbb893bff" + Translator.Instance.Get_Text("details_mode_reinforce_speed") + "\n";
					stats_text += "^Cbb893bff" + reinforce_speed_str + "\n";
				}
				
				// A tower that cannot target air gets a label line and a blank value line, which
				// keeps the two columns aligned.
				if(!tower.Can_Target_Air())
				{
					desc_text += "^Ccccc33ff" + Translator.Instance.Get_Text("details_mode_no_air") + "\n";
					stats_text += "\n";
				}
				
				string targeting_speed_str = tower.Get_Targeting_Speed_String();
				if(targeting_speed_str.Length > 0)
				{
					desc_text += "^C57969eff" + Translator.Instance.Get_Text("details_mode_targeting_speed") + "\n";
					stats_text += "^C57969eff" + targeting_speed_str + "\n";
				}
				
				// The gradient is turned off for the stats column text.
				gm.text_details_desc.GetComponent<tk2dTextMesh>().useGradient = false;
			}
			
			gm.text_details_desc.GetComponent<tk2dTextMesh>().text = desc_text;
			gm.text_details_stats.GetComponent<tk2dTextMesh>().text = stats_text;
		}
	}
	
	/// <summary>
	/// Flips between the two detail modes and redraws the panel. Any value other than stats
	/// switches to stats.
	/// </summary>
	public void Click_Details_Mode()
	{
		if(details_mode == Details_Mode.stats)
		{
			details_mode = Details_Mode.description;
		}
		else
		{
			details_mode = Details_Mode.stats;
		}
		
		Refresh_Details_Window();
	}
}
