/*
 * Acts as the hub of a tower-defence game. A singleton that is found lazily and survives scene
 * loads, it sets itself up for each scene when OnStart is called with Menu or Ingame. From then on
 * Update drives camera scrolling, camera shake, ability cooldowns and barrage salvos. Scrap, life
 * and wave values pass through the Set_ methods, which also refresh HUD text, ability buttons and
 * the build markers on empty tower slots. Victory and Game_Over freeze the shared Game_Timer,
 * animate the result panels and, on victory, write stars and unlocks back to ARM_Vars, while shop
 * callbacks registered in Awake rebuild owned packs and star totals.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class Game_Manager : MonoBehaviour {
	
	/// <summary>
	/// Looked up by the name "TileMap_Road" each time OnStart runs for an in-game scene.
	/// </summary>
	public tk2dTileMap tilemap;
	
	/// <summary>
	/// Assigned only by the in-game branch of OnStart, so Shake_Camera, Get_Screen_Coords and the
	/// barrage and deploy targeting need a level scene to have started first.
	/// </summary>
	public static tk2dCamera camera_world;
	/// <summary>
	/// Looked up by name on every OnStart, in both menu and in-game scenes.
	/// </summary>
	public static tk2dCamera camera_GUI;
	
	[HideInInspector] public AudioClip requested_music;
	public AudioSource current_music;
	
	/// <summary>
	/// Cache filled by the first Get_Instance call that finds a Game_Manager; it stays null while
	/// none exists.
	/// </summary>
	protected static Game_Manager singleton_instance;
	
	public Game_State game_state; 
	public Level_Type level_type = Level_Type.Forest;
	
	public bool start_in_map = false;
	public bool option_play_music = true;
	public bool option_play_sfx = true;
	
	/// <summary>
	/// Set false in Start and true only as the last step of OnStart, so it is false until a scene
	/// has been fully wired.
	/// </summary>
	public bool init_done = false;
	
	public Map_Location current_map_location; 

	public ARM_Tower current_tower;
	/// <summary>
	/// Counted down each in-game frame by Update and reset to 0 by OnStart; it does not stop at
	/// zero and may go slightly negative.
	/// </summary>
	public float click_time_out;
	
	/// <summary>
	/// -1 means no level number is known yet; OnStart then takes the level's manual_level_num.
	/// Victory writes progress only when this is above 0.
	/// </summary>
	public int current_level_num = -1; 
	public float last_y = 0f;
	
	public int barrage_cost = 20;
	public int deploy_cost = 20;	
	
	/// <summary>
	/// Set from the reinforcements upgrade in OnStart and lowered by one per Deploy_Troopers call;
	/// the deploy ability only turns ready or active while it is above 0.
	/// </summary>
	public int deploys_left = -1;
	/// <summary>
	/// Number of troopers dropped per deploy, from the same reinforcements table in OnStart.
	/// </summary>
	public int deploy_amount = 1;
	
	/// <summary>
	/// Reload values are what the timers reset to after each use; the timers count down in Update
	/// only while the level clock runs and the ability is not already ready.
	/// </summary>
	public float ability_reload_barrage = 60f;
	public float ability_timer_barrage = 60f;
	
	public float ability_reload_deploy = 60f;
	public float ability_timer_deploy = 60f;
	
	public float scrap = 0;
	public int life = 0;
	
	public bool setting_waypoint = false;
	
	public bool target_barrage = false;
	public bool target_deploy = false;
	public int tutorial_phase = 0;
	
	public bool ability_ready_barrage = false;
	public bool ability_ready_deploy = false;
		
	/// <summary>
	/// Set by Fire_Barrage; while true, Update launches one missile each time barrage_salvo_timer
	/// runs out.
	/// </summary>
	bool fire_barrage = false;
	/// <summary>
	/// Missiles still to launch in the current salvo, starting at the orbital_bombardment upgrade
	/// level.
	/// </summary>
	public int barrage_salvo_left = 3;
	float barrage_salvo_timer = 0f;
	/// <summary>
	/// Seconds between missiles in a salvo; with level 3 the missiles leave at 0, 0.25 and 0.5
	/// seconds.
	/// </summary>
	float barrage_salvo_reload = 0.25f;
	/// <summary>
	/// World-space target of the salvo, stored by Fire_Barrage and read for each missile.
	/// </summary>
	Vector3 barrage_pos;
	
	/// <summary>
	/// Camera position before shake. Arrow or WASD scrolling moves it, and Update adds cam_shake to
	/// it when placing the world camera.
	/// </summary>
	public Vector3 world_camera_pos = Vector3.zero;
	
	/// <summary>
	/// Shake state: the angle advances at cam_shake_steps degrees per second, the intensity falls
	/// by cam_shake_decay per second, and cam_shake.y holds the resulting offset.
	/// </summary>
	public float cam_shake_angle = 0f;
	public float cam_shake_intensity = 0f;
	public float cam_shake_power = 0f;
	public float cam_shake_decay = 0f;
	public float cam_shake_steps = 0f;
	
	public Vector3 cam_shake = Vector3.zero;
	
	/// <summary>
	/// Set by Victory to the finished level's manual number; OnStart resets it to -1 when a level
	/// starts.
	/// </summary>
	public int level_to_animate = -1;
	
	public bool enter_credits = false;
	
	/// <summary>
	/// Reset to 0 whenever a level starts and set by Victory. A negative value makes the menu's
	/// star text show fewer stars than vars.stars holds.
	/// </summary>
	public int stars_offset = 0;
	public bool quitting = false;
	
	/// <summary>
	/// Cleared at the start of every OnStart; Translate sets the text of each entry that has a text
	/// ID.
	/// </summary>
	public List<GameObject> text_mesh_list = new List<GameObject>();
	/// <summary>
	/// Searched in order by Get_Map_Location_By_Level_Num.
	/// </summary>
	public List<Map_Location> map_location_list = new List<Map_Location>();
	
	public ARM_Loader loader;
	public Building_Type to_build_type; 
	
	public ARM_Level level;
	public ARM_Buildmenu build_menu;
	/// <summary>
	/// Shared by Flash_Scrap, Build_Upgrade and the result panels. Only the last tween stored here
	/// is completed before a new scrap flash starts.
	/// </summary>
	public Tweener tween_scrap;
	public Tweener tween_life;
	
	public GameObject text_wave;
	public GameObject text_scrap;
	public GameObject text_life;
	public GameObject button_next_wave;
	public GameObject sprite_build;
	public GameObject panel_details;
	public GameObject text_details_title;
	public GameObject text_details_desc;
	public GameObject text_details_stats;
	public GameObject anchor_details_left_up;
	public GameObject anchor_details_right_up;
	public GameObject text_HUD;
	public GameObject anchor_new_towers;
	public GameObject anchor_new_robots;

	public GUI_Ingame GUI_ingame;
	public GUI_Main_Menu GUI_main_menu;
	
	public static Game_Manager instance {
		get { return Get_Instance(); }
	}
	
	/// <summary>
	/// Returns the cached instance, or else scans the loaded scene once. A failed scan logs an
	/// error and returns null, so the next call scans again.
	/// </summary>
	public static Game_Manager Get_Instance()
	{
        if (singleton_instance != null)
        {
			return singleton_instance;
        }

		singleton_instance = FindObjectOfType(typeof(Game_Manager)) as Game_Manager;

		if (singleton_instance == null)
		{
			Log.Error("Unable to Instantiate Main singleton instance");		
		}
		return singleton_instance;
	}
	
	public string debug_str = "debug1";
	public string debug_str2 = "debug2";
	
	public bool current_full_screen_mode;
	/// <summary>
	/// Built once in Awake from Screen.resolutions; each entry's index is its position in that
	/// array.
	/// </summary>
	public List<Screen_Mode>screen_mode_list = new List<Screen_Mode>();
	/// <summary>
	/// Index into screen_mode_list of the current full-screen resolution, or -1 when windowed or
	/// when no entry matches.
	/// </summary>
	public int current_screen_mode_index = -1;
	
	void OnGUI()
	{
	}
	
	public ARM_Bullet dummy_flame;
	public Texture solid_color;
	
	/// <summary>
	/// Runs before Start. It sets up analytics, a bullet object kept across scenes, the shop with
	/// its five event handlers, and the list of screen modes.
	/// </summary>
	void Awake()
	{
		Log.Message("Game_Manager::Awake()");
		
		Game_Analytics.Init();
		
		
        // A bare GameObject carrying an ARM_Bullet with both buster flags set; it is kept across
        // scene loads with the manager.
        GameObject go = new GameObject();		
		dummy_flame = go.AddComponent<ARM_Bullet>();
		dummy_flame.ignore_armourbuster = true;
		dummy_flame.ignore_shieldbuster = true;
		dummy_flame.name = "dummy flame";
		
		DontDestroyOnLoad(dummy_flame);
		
		Game_Shop.Init();
		// Subscribed only here; the manager survives scene loads, so each handler stays registered
		// for the life of the application.
		Game_Shop.onTransactionsRestored += Event_Restore_Done;
		Game_Shop.onPurchaseCancelled += Event_Purchase_Cancelled;
		Game_Shop.onPurchaseComplete += Event_Purchase_Complete;
		Game_Shop.onPurchaseDeferred += Event_Purchase_Deferred;
		Game_Shop.onPurchaseFailed += Event_Purchase_Failed;
		
		Log.Message("Building screen mode list");
		
		Resolution[] res_list = Screen.resolutions;
		int i = 0;
		
		Log.Message("Screen " + Screen.currentResolution.width + "," + Screen.currentResolution.height);
		
		// Each resolution becomes a Screen_Mode whose index matches its array position.
		foreach(Resolution res in res_list)
		{
			Screen_Mode sm = new Screen_Mode();
			sm.x_size = res.width;
			sm.y_size = res.height;
			sm.refresh_rate = res.refreshRate;
			sm.index = i;
			
			screen_mode_list.Add(sm);
			
			// In full screen, the last entry whose width and height match the current resolution
			// wins. With 1920x1080 at 60 Hz and at 144 Hz, the later index is kept.
			if (Screen.fullScreen == true) // full screen
			{
				if (res.width == Screen.currentResolution.width)
				{
					if (res.height == Screen.currentResolution.height)
					{
						current_screen_mode_index = i;
						
						Log.Message("Current screen mode index is now " + i);
					}
				}
			}
			else
			{
				// In windowed mode each pass forces -1, so the loop always ends with -1.
				current_screen_mode_index = -1;
			}
							
			i++;	
		}
		
		current_full_screen_mode = Screen.fullScreen;
		
		// Reached in windowed mode as well as when no full-screen match exists.
		if (current_screen_mode_index == -1)
		{
			Log.Error("Unable to get screen mode index");
		}
		
		Log.Message("current screen mode index: " + current_screen_mode_index);
	}
	
	/// <summary>
	/// Marks the manager to survive scene loads and binds the loader. Update reads loader on every
	/// frame, so a scene without a "Loader" object breaks Update.
	/// </summary>
	void Start()
	{
		init_done = false;
		Log.Message("Game_Manager::Start()");

		DontDestroyOnLoad(this);
		
		loader = GameObject.Find("Loader").GetComponent<ARM_Loader>();
    }
		
	/// <summary>
	/// Starts or restarts a shake, which Update plays out during in-game frames. Intensity is
	/// scaled by the world camera's target height over 1536: at 768 the default 24 becomes 12 and,
	/// decaying 32 per second, fades in about 0.375 seconds. Needs camera_world to be set.
	/// </summary>
	public void Shake_Camera(float intensity = 24f, float decay = 32f, float steps = 2400f)
	{
		tk2dCamera camera = camera_world;
		
		float res_scale = (camera.TargetResolution.y / 1536f);
		
		cam_shake_intensity = intensity * res_scale;
		cam_shake_decay = decay;
		cam_shake_steps = steps;
	}
	
	void Update()
	{
		// Nothing runs, including the Escape handling, while the loader is busy; None is its
		// idle state, before and after a load.
		if (loader.state != Loader_State.None)
		{
			return;
		}
		
		// Game time delta from Game_Timer; it drives scrolling, shake, ability timers and the
		// salvo timer below.
		float delta = Game_Timer.Get_Delta();

		if (game_state == Game_State.Ingame)
		{
			// Escape closes the open Planetopedia first, and only otherwise opens the in-game
			// menu.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				if (GUI_Planetopedia.Get_Instance().Is_Active() == true)								
				{
					GUI_Planetopedia.Get_Instance().Close_Planetopedia();
				}
				else
				{
					GUI_ingame.Menu_Click();
				}
			}
		
			if (click_time_out > 0f)
			{
				click_time_out -= Game_Timer.Get_Delta();
			}
			
			tk2dCamera camera = camera_world;
			
			// Keyboard scrolling exists only off mobile, moving 400 units per second of game time.
			if (Application.isMobilePlatform == false)
			{
				float camera_speed = 400f;
				
				if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
				{
					world_camera_pos.y = world_camera_pos.y + (camera_speed * delta);
				}
				else if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
				{
					world_camera_pos.y = world_camera_pos.y - (camera_speed * delta);				
				}
				
				// Half the difference between the native height and the visible height bounds the
				// scroll. With a native height of 1536 and 1200 visible, the camera stays within
				// -168 to 168.
				float max_offset = (camera.NativeResolution.y - camera.ScreenExtents.height) / 2f;
				
				if (world_camera_pos.y < -max_offset)
				{
					world_camera_pos.y = -max_offset;
				}
				else if (world_camera_pos.y > max_offset)
				{
					world_camera_pos.y = max_offset;				
				}			
			}
			
			// Places the camera using the shake offset from the previous frame; the new offset is
			// computed below and applied on the next frame.
			camera.transform.position = world_camera_pos + cam_shake;
			
			if (cam_shake_intensity > 0)
			{
				// Intensity falls linearly, at cam_shake_decay units per second.
				cam_shake_intensity -= (delta * cam_shake_decay);
				
				// When the shake ends, the angle is reset and the camera is clamped back inside
				// the scroll range, since the last offset may have pushed it past the edge.
				if (cam_shake_intensity < float.Epsilon)
				{
					cam_shake_intensity = 0;
					cam_shake_angle = 0;
				
					Vector3 cam_pos = camera.transform.position;	
				
					float max_offset = (camera.NativeResolution.y - camera.ScreenExtents.height) / 2f;
					
					if (cam_pos.y < -max_offset)
					{
						cam_pos.y = -max_offset;
						camera.transform.position = cam_pos;
					}
					else if (cam_pos.y > max_offset)
					{
						cam_pos.y = max_offset;
						camera.transform.position = cam_pos;
					}						
				}
				else
				{
					// The angle advances in degrees and wraps at 360. The default 2400 degrees per
					// second gives about 6.7 oscillations per second.
					cam_shake_angle += delta * cam_shake_steps;
				
					if (cam_shake_angle >= 360) 
					{
						cam_shake_angle -= 360;
					}
				}
			
				// Converts the angle to radians for the sine, so at 90 degrees the offset equals
				// the full intensity. After the shake ends, intensity is 0 and the offset becomes
				// 0.
				float amount = Mathf.Sin(cam_shake_angle * Mathf.PI / 180f) * cam_shake_intensity;
			
				cam_shake.y = amount;
			}
			else
			{
				cam_shake.y = 0f;
			}
			
			// Called every in-game frame; what it draws depends on ARM_Level.
			level.Render_Waypoints_Debug();
			
			GUI_Ingame gui = GUI_ingame;
			
			// Ability cooldowns run only while the level clock is positive, and each ability only
			// once its upgrade has been bought.
			if (level.level_timer > 0f)
			{
				if (ARM_Vars.Get_Instance().Get_Upgrade_By_Id("orbital_bombardment").level > 0)
				{
					if (ability_ready_barrage == false)
					{
						ability_timer_barrage -= delta;
					}
				
					// Readiness is raised once per cooldown and the button is activated and
					// flashed, whatever the scrap balance; Set_Scrap can also activate a ready
					// ability.
					if ((ability_timer_barrage <= 0f) && (ability_ready_barrage == false))
					{
						gui.ability_barrage.Activate();
						gui.ability_barrage.Flash();
					
						ability_ready_barrage = true;
						Log.Message("barrage ready");
					}	
				}
				
				if (ARM_Vars.Get_Instance().Get_Upgrade_By_Id("orbital_deployment").level > 0)
				{			
					if (ability_ready_deploy == false)
					{
						ability_timer_deploy -= delta;
					}
				
					// Deploy also needs a deploy left. With none left the timer keeps falling
					// below zero, but the button never becomes ready.
					if ((ability_timer_deploy <= 0f) && (ability_ready_deploy == false) && (deploys_left > 0))
					{
						gui.ability_deploy.Activate();
						gui.ability_deploy.Flash();
					
						ability_ready_deploy = true;
						Log.Message("deploy ready");
					}				
				}
			}
		
			// Salvo loop: Fire_Barrage sets the timer to 0, so the first missile leaves on the
			// next in-game frame and the rest follow every barrage_salvo_reload seconds.
			if (fire_barrage == true)
			{
				barrage_salvo_timer -= delta;
			
				if (barrage_salvo_timer <= 0f)
				{
					string path = "Projectiles/projectile_missile";
				
					UnityEngine.Object prefab = Resources.Load(path);
					
					if (prefab)
					{
						// The missile is spawned at a far-off point; its placement comes from
						// logical_pos, set below.
						GameObject go = Instantiate(prefab, new Vector3(-9999f, -9999f, -9999f), Quaternion.identity) as GameObject;
						
						ARM_Bullet bullet = go.GetComponentInChildren<ARM_Bullet>();
						ARM_Vars vars = ARM_Vars.Get_Instance();
						
						ARM_Upgrade upgrade = vars.Get_Upgrade_By_Id("warhead_quality");
						
						// Damage is 50 plus 10 per warhead_quality level, and the sprite grows by
						// 1% per level. At level 3 a missile deals 80 and is drawn at 1.03 scale.
						bullet.own_damage = 50f + upgrade.level * 10f;
						
						tk2dSprite bullet_sprite = bullet.GetComponent<tk2dSprite>();
						
						bullet_sprite.scale = new Vector3(1f + 0.01f * upgrade.level, 1f + 0.01f * upgrade.level, 1f);
						
						float spread = 100f;
						
						// Aims 200 units left of the target plus a random offset of up to 100 on
						// each axis. X therefore lands between 300 and 100 left of the target, and
						// Y within 100 above or below it.
						bullet.logical_pos = barrage_pos + new Vector3(-200f, 0, 0) + new Vector3(-spread + (Random.value * (spread*2f)), -spread + (Random.value * (spread*2f)), 0);
						
						AudioController.Play("missile");
					}
					
					// Counted for every salvo step, including one where the missile prefab failed
					// to load.
					Game_Achievements.Get_Instance().Increase_Bombardments_Used();
					
					barrage_salvo_left--;
							
					// A salvo started with 0 left still launches one missile: the count drops to
					// -1 and firing stops.
					if (barrage_salvo_left < 1)
					{
						fire_barrage = false;
					}
					else
					{
						barrage_salvo_timer = barrage_salvo_reload;
					}
				}
			}
		}
		else if (game_state == Game_State.Menu)
		{
			// In menus Escape unwinds the top layer: on the map it closes the Planetopedia, then
			// sector details, upgrades and options in that order before leaving the map. Off the
			// map it closes options, then the shop on mobile, and otherwise quits.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				if (GUI_main_menu.panel_map.gameObject.activeSelf)
				{
					if (GUI_Planetopedia.Get_Instance().Is_Active() == true)
					{
						GUI_Planetopedia.Get_Instance().Close_Planetopedia();
					}
					else if (GUI_main_menu.panel_sector_details.gameObject.activeSelf)
					{
						GUI_main_menu.Sector_Details_Close_Click();
					}
					else if (GUI_main_menu.panel_upgrades.gameObject.activeSelf)
					{
						GUI_main_menu.Upgrades_Close_Click();
					}					
					else if (GUI_main_menu.panel_options.gameObject.activeSelf)
					{
						GUI_main_menu.Options_Back_Click();
					}
					else
					{
						GUI_main_menu.Map_Back_Click();
					}				
				}
				else if (GUI_main_menu.panel_options.activeInHierarchy)
				{
					GUI_main_menu.Options_Back_Click();
				}
				else if((Application.isMobilePlatform == true) && GUI_Shop.Get_Instance().Is_Active())
				{
					GUI_Shop.Get_Instance().Close();
				}
				else
				{
					GUI_main_menu.Main_Quit_Click();
				}
			}
		}
		
	}
	
	/// <summary>
	/// Only "button_quit" is handled; every other id is ignored.
	/// </summary>
	public void OnClick(string button_id)
	{
		if (button_id == "button_quit")
		{
			Application.Quit();		
		}
		
	}
	
	/// <summary>
	/// Must be called once each scene has loaded, with the state the scene represents. It resets
	/// per-level ability and timer state, looks up the scene's objects by name and sets up either a
	/// level or the main menu, then translates texts and sets init_done.
	/// </summary>
	public void OnStart(Game_State gs)
	{
		Log.Message("Game_Manager::OnStart()");
		
		text_mesh_list.Clear();
		
		tutorial_phase = 0;
		
		ability_reload_barrage = 60f;
		ability_timer_barrage = 60f;
		
		ability_reload_deploy = 60f;
		ability_timer_deploy = 60f;
		
		ability_ready_barrage = false;
		ability_ready_deploy = false;
		
		// Lifts the lock set by Disable_Fast_Forward at the end of the previous level and clears
		// any speed modes.
		Game_Timer.locked = false;		

		Game_Timer.bullet_time = false;		
		Game_Timer.high_speed = false;
		
		game_state = gs;
			
		ARM_Vars vars = ARM_Vars.Get_Instance();	
		
		// Options are loaded before any code below reads upgrade levels or map items from
		// ARM_Vars.
		vars.Load_Options();

		GUI_Planetopedia.Get_Instance().Init();
		
		camera_GUI = GameObject.Find("tk2dCamera GUI").GetComponent<tk2dCamera>();
		
		last_y = 0f;
		
		if (game_state == Game_State.Ingame)
		{
			stars_offset = 0;
			level_to_animate = -1;
			
			camera_world = GameObject.Find("tk2dCamera World").GetComponent<tk2dCamera>();
		
			// Resets the camera object, but world_camera_pos keeps its last value, which Update
			// applies on the next frame.
			camera_world.transform.position = Vector3.zero;
		
			GUI_ingame = GameObject.Find("GUI").GetComponent<GUI_Ingame>();
			GUI_ingame.Init();
			
			tilemap = GameObject.Find("TileMap_Road").GetComponent<tk2dTileMap>();
		
			text_wave = GameObject.Find("Text_Wave");
			text_scrap = GameObject.Find("Text_Scrap");
			text_life = GameObject.Find("Text_Life");
			text_HUD = GameObject.Find("Text_HUD");
			
			button_next_wave = GameObject.Find("Button_Next_Wave");
		
			sprite_build = GameObject.Find("Sprite_Build");
		
			panel_details = GameObject.Find("Panel_Details");
						
			// Each robot type with a matching "icon_" object is collected into the in-game GUI and
			// hidden.
			foreach(string robot_id in ARM_Vars.Get_Instance().robot_type_list)
			{
				GameObject go = GameObject.Find("icon_" + robot_id);
				
				if (go)
				{
					GUI_ingame.robot_icon_list.Add(go);
					go.gameObject.SetActive(false);
				}
			}
			
			text_details_title = GameObject.Find("Text_Details_Title");
			text_details_desc = GameObject.Find("Text_Details_Desc");
			text_details_stats = GameObject.Find("Text_Details_Stats");
			
			anchor_details_left_up = GameObject.Find("Anchor_Details_Left_Up");
			anchor_details_right_up = GameObject.Find("Anchor_Details_Right_Up");	
			
			
			anchor_new_towers = GameObject.Find("New_Towers");	
			anchor_new_robots = GameObject.Find("New_Robots");	
			
			build_menu = GameObject.Find("Build_Menu").GetComponent<ARM_Buildmenu>();
			
			if (build_menu)
			{
				build_menu.Init();
				build_menu.Close();
			}
			else
			{
				Log.Error("Unable to find Build_Menu");
			}
		
			if (panel_details)
			{
				panel_details.SetActive(false);
			}
			else
			{
				Log.Error("Unable to find Panel_Details");
			}
			
			click_time_out = 0f;
		
			text_HUD.SetActive(false);
			
			// A scene without an ARM_Level gets one built from the "Level" resource.
			ARM_Level scene_level = FindObjectOfType(typeof(ARM_Level)) as ARM_Level;
			
			if (!scene_level) // if not in the scene, load from resources (if called from the editor)
			{
				UnityEngine.Object prefab = Resources.Load("Level", typeof(ARM_Level));
	        
				if (prefab == null) 
				{
	            	Log.Error("Unable to find resource Level");
	        	}
				else
				{
					scene_level = Instantiate(prefab) as ARM_Level;
				}
			}
			
			if (scene_level)
			{
				// level is always taken from a scene search, which also finds an instance created
				// just above.
				level = FindObjectOfType(typeof(ARM_Level)) as ARM_Level;

				// A level with a manual number of 0 or more chooses its own map item, overriding
				// the one picked on the map.
				if (level.manual_level_num > -1)
				{
					vars.current_map_item = vars.Get_Map_Item_By_Level_Num(level.manual_level_num);
				}
			
				// When no level was picked from the map (still -1), the level's own number is
				// used.
				if (current_level_num == -1)
				{
					current_level_num = level.manual_level_num;
				}
				
				level.start_scrap = vars.current_map_item.scrap;
		
				level.Load_Waves();
				
				level.Show_Entry_Points();
			}
			
			// Ability buttons are disabled for upgrades that have not been bought; the deploy
			// counter text is cleared as well.
			ARM_Upgrade upgrade;
			
			upgrade = vars.Get_Upgrade_By_Id("orbital_bombardment");
			
			if (upgrade.level < 1)
			{
				GUI_ingame.ability_barrage.Disable();
			}
			
			upgrade = vars.Get_Upgrade_By_Id("orbital_deployment");
			
			if (upgrade.level < 1)
			{
				GUI_ingame.ability_deploy.Disable();
				GUI_ingame.text_deploy_cap.text = string.Empty;
			}
			
			upgrade = vars.Get_Upgrade_By_Id("reinforcements");
			
			// Maps reinforcements level to deploys and troopers per deploy: 1 gives 1x2, 2 gives
			// 2x1, 3 gives 2x2, 4 gives 3x2 and 5 gives 3x3. Level 0 and any level outside 1 to 5
			// fall to the default of 1x1.
			switch(upgrade.level)
			{
				default:
				{
					deploys_left = 1;
					deploy_amount = 1;				
					break;
				}
				case 1:
				{
					deploys_left = 1;
					deploy_amount = 2;
					break;
				}
				case 2:
				{
					deploys_left = 2;
					deploy_amount = 1;
					break;
				}
				case 3:
				{
					deploys_left = 2;
					deploy_amount = 2;
					break;
				}
				case 4:
				{
					deploys_left = 3;
					deploy_amount = 2;
					break;
				}
				case 5:
				{
					deploys_left = 3;
					deploy_amount = 3;
					break;
				}				
			}
			
			GUI_ingame.Update_Current_Deploy();
			
			upgrade = vars.Get_Upgrade_By_Id("salvage_operations");

			// Starting scrap gains 8 per salvage_operations level, so a 100 start at level 3 gives
			// 124. level and GUI_ingame must already be set, because Set_Scrap uses both.
			Set_Scrap(level.start_scrap + upgrade.level * 8);
			Set_Life(level.start_life);
			Set_Wave(1);
			
			Play_Music();
			
			// Falls back to the level's own number when the map did not supply one.
			int level_num = current_level_num;
			
			if (level_num < 0)
			{
				level_num = level.manual_level_num;
			}
			
			Map_Item item = vars.Get_Map_Item_By_Level_Num(level_num);
			
			// Towers that are not yet open are opened. Each upgrade listed for them is opened,
			// flagged new only if it was closed before, and the tower gets a "new" icon.
			foreach (string tower_id in item.new_towers_list)
			{
				Tower_Data td = vars.Get_Tower_Data_By_Id(tower_id);
				
				if (td.open == false)
				{
					td.open = true;
					
					foreach (String_Pair pair in item.new_upgrades_list )
					{
						if (pair.tower_id == tower_id)
						{
							int index = td.Get_Upgrade_Index_By_Upgrade_Id(pair.upgrade_id);
							
							if (index > -1)
							{
								if (td.open_upgrade_list[index] == false)
								{
									td.new_upgrade_list[index] = true;
								}
								else
								{
									td.new_upgrade_list[index] = false;
								}
						
								td.open_upgrade_list[index] = true;	
							}
							else
							{
								Log.Error("No upgrade found with ID: " + pair.upgrade_id);
							}
						}
					}
					
					New_Tower_Icon(tower_id);
				}
			}
			
			// For towers listed as upgraded, only upgrades that were closed are opened and
			// counted. An "update" icon appears only when at least one was new.
			foreach (string tower_id in item.upgrade_towers_list)
			{
				Tower_Data td = vars.Get_Tower_Data_By_Id(tower_id);
				
				int num_new = 0;
				
				foreach (String_Pair pair in item.new_upgrades_list )
				{
					if (pair.tower_id == tower_id)
					{
						int index = td.Get_Upgrade_Index_By_Upgrade_Id(pair.upgrade_id);
						
						if (index > -1)
						{
							if (td.open_upgrade_list[index] == false)
							{
								td.new_upgrade_list[index] = true;
								td.open_upgrade_list[index] = true;	
								num_new++;
							}
							else
							{
								td.new_upgrade_list[index] = false;	
							}
						}
						else
						{
							Log.Error("No upgrade found with ID: " + pair.upgrade_id);
						}
					}
				}
				
				if (num_new > 0)
				{
					New_Tower_Icon(tower_id, true);
				}
			}
			
			// tutorial_phase was set to 0 at the start of OnStart, so here the check reduces to
			// whether tutorials are enabled. Levels 1 to 3 each show their own first tutorial
			// step.
			if (vars.tutorial_enabled && tutorial_phase >= 0)
			{
				float layer_difference = -2f;

				Vector3 left_pos = new Vector3(515f, 210f, layer_difference);
				Vector3 right_pos = new Vector3(-515f, -275f, layer_difference);
				
				if (level.manual_level_num == 1)
				{
					GUI_ingame.Show_Tutorial("tutorial_af1_1_welcome", new Vector3(0f,0f, layer_difference), true);
				}
				else if (level.manual_level_num == 2)
				{
					GUI_ingame.Show_Tutorial("tutorial_af2_1_click_tower", left_pos, false);
					GUI_ingame.collider_tutorial.SetActive(true);
					GUI_ingame.collider_tutorial.transform.localPosition = new Vector3(575f, 385f, layer_difference);
					GUI_ingame.Show_Tutorial_Arrow(new Vector3(470f, 500f, 0f), -45f);
				}
				else if (level.manual_level_num == 3)
				{
					GUI_ingame.Show_Tutorial("tutorial_af3_1_click_tower", right_pos, false);
					GUI_ingame.collider_tutorial.SetActive(true);
					GUI_ingame.collider_tutorial.transform.localPosition = new Vector3(1610f, 730f, layer_difference);
					GUI_ingame.Show_Tutorial_Arrow(new Vector3(1465f, 720f, 0f), 0);
				}
			}
			
			camera_world.transform.position = new Vector3(0f, 0f, 0f);
			
			// Runs after the tower and upgrade open flags were changed above.
			vars.Save_Options();			
			
			
			Game_Achievements achievements = Game_Achievements.Get_Instance();
			achievements.Increase_Levels_Started();
		}
		else if (game_state == Game_State.Menu)
		{			
			GUI_Shop.Get_Instance().Init();
			
			GUI_main_menu = FindObjectOfType<GUI_Main_Menu>();
			GUI_main_menu.Init();
			
			GUI_Planetopedia.Get_Instance().planetopedia.SetActive(false);
			
			// After the credits the title animation is skipped, and start_in_map is cleared so
			// Play_Music chooses the main menu track.
			if (enter_credits == true)
			{
				start_in_map = false;				
				Play_Music();
			}
			else
			{
				// The title pops from zero scale with a bounce after 0.25 seconds. The four
				// buttons follow with delays of 1, 1.25, 1.5 and 1.75 seconds, each tween lasting
				// 0.75 seconds.
				if (start_in_map == false)
				{
					GameObject go = GameObject.Find("title");
					
					go.transform.localScale = new Vector3(0, 0, 1);
						
					TweenParms parms = new TweenParms();
				
					parms.Prop("localScale", new Vector3(1, 1, 1));
			
					parms.Ease(EaseType.EaseOutBounce);
					parms.Delay(0.25f);
				
					HOTween.To(go.transform, 0.5f + 0.25f, parms);
					
					List<GameObject> list = new List<GameObject>();
					
					list.Add(GameObject.Find("Button_Start"));	
					list.Add(GameObject.Find("Button_Options"));					
					list.Add(GameObject.Find("Button_Quit"));					
					list.Add(GameObject.Find("Button_Shop"));					
						
					for (int i = 0; i < list.Count; i++)
					{
						go = list[i];
						
						go.transform.localScale = new Vector3(0, 0, 1);
						
						parms = new TweenParms();
				
						parms.Prop("localScale", new Vector3(1, 1, 1));
			
						parms.Ease(EaseType.EaseOutBounce);
						parms.Delay(1f + (0.25f * i));
				
						HOTween.To(go.transform, 0.5f + 0.25f, parms);
					}
				}
			
				Play_Music();
			}
		}
		
		// Runs for both scene types, after all text objects have been looked up.
		Translate();
		
		init_done = true;
	}

	/// <summary>
	/// Adds a pulsing "new" or "update" button under anchor_new_towers. Each icon sits 150 units
	/// below the last: the first at 0, the third at -300. Clicks are sent to the in-game GUI, and
	/// the sprite name is the lower-cased tower id.
	/// </summary>
	public void New_Tower_Icon(string tower_id, bool update = false)
	{
		string path = "Button_New_Tower";
				
		UnityEngine.Object prefab = Resources.Load(path);
					
		if (prefab)
		{
			GameObject go = Instantiate(prefab, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
												
			// The parent is set before localPosition so that the offsets below are relative to the
			// anchor.
			go.transform.parent = anchor_new_towers.transform;
			
			go.transform.localPosition = Vector3.zero;
						
			go.name = "Button_" + tower_id;
						
			tk2dUIItem ui = go.GetComponent<tk2dUIItem>();
						
			ui.sendMessageTarget = GUI_ingame.gameObject;
						
						
			Vector3 pos = go.transform.localPosition;
						
			pos.y = -150f * GUI_ingame.new_towers_icon_list.Count;

			go.transform.localPosition = pos;
						
			GUI_ingame.new_towers_icon_list.Add(go);
					
			GameObject text_new = go.transform.Find("Button_Base/Text_New").gameObject;
					
			tk2dSprite sprite = go.transform.Find("Button_Base/Sprite_Tower").gameObject.GetComponent<tk2dSprite>();
				
			sprite.SetSprite(tower_id.ToLower());		
				
			TweenParms parms = new TweenParms();
			
			// Loops forever as a yoyo between full and 0.9 scale, one second each way.
			parms.Prop("localScale", new Vector3(0.9f, 0.9f, 1f)).Loops(-1, LoopType.Yoyo);
			parms.Ease(EaseType.Linear);			
			HOTween.To(text_new.transform, 1f, parms);
							
			tk2dTextMesh mesh = text_new.GetComponent<tk2dTextMesh>();
			
			if (update == true)
			{
				mesh.text = Translator.Instance.Get_Text("ingame_update");
			}
			else
			{
				mesh.text = Translator.Instance.Get_Text("ingame_new");	
			}
		}
		else
		{
			Log.Error("Unable to add new button for tower " + tower_id);
		}
	}
	
	/// <summary>
	/// Same layout as New_Tower_Icon, but it uses the robot anchor and list and always shows the
	/// "new" text.
	/// </summary>
	public void New_Robot_Icon(string robot_id)
	{
		string path = "Button_New_Robot";
				
		UnityEngine.Object prefab = Resources.Load(path);
					
		if (prefab)
		{
			GameObject go = Instantiate(prefab, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
												
			go.transform.parent = anchor_new_robots.transform;
			
			go.transform.localPosition = Vector3.zero;
						
			go.name = "Button_" + robot_id;
						
			tk2dUIItem ui = go.GetComponent<tk2dUIItem>();
						
			ui.sendMessageTarget = GUI_ingame.gameObject;
						
						
			Vector3 pos = go.transform.localPosition;
						
			pos.y = -150f * GUI_ingame.new_robots_icon_list.Count;

			go.transform.localPosition = pos;
						
			GUI_ingame.new_robots_icon_list.Add(go);
					
			GameObject text_new = go.transform.Find("Button_Base/Text_New").gameObject;
					
			tk2dSprite sprite = go.transform.Find("Button_Base/Sprite_Robot").gameObject.GetComponent<tk2dSprite>();
				
			sprite.SetSprite(robot_id.ToLower());		
				
			TweenParms parms = new TweenParms();
			
			parms.Prop("localScale", new Vector3(0.9f, 0.9f, 1f)).Loops(-1, LoopType.Yoyo);
			parms.Ease(EaseType.Linear);			
			HOTween.To(text_new.transform, 1f, parms);
							
			tk2dTextMesh mesh = text_new.GetComponent<tk2dTextMesh>();
		
			mesh.text = Translator.Instance.Get_Text("ingame_new");	
		}
		else
		{
			Log.Error("Unable to add new button for robot " + robot_id);
		}
	}
	
	/// <summary>
	/// In a level, any playing music is stopped and the intro track for level_type is played; an
	/// unknown type only logs an error. In the menu, start_in_map chooses between the map track and
	/// the main menu track.
	/// </summary>
	public void Play_Music()
	{
		Log.Message("Playing music");
		
		if (game_state == Game_State.Ingame)
		{		
			AudioController.StopMusic();
			
			if (level_type == Level_Type.Forest)
			{
				AudioController.PlayMusic("forest_pre");
			}
			else if (level_type == Level_Type.Wasteland)
			{
				AudioController.PlayMusic("wasteland_pre");
			}
			else if (level_type == Level_Type.Swamp)
			{
				AudioController.PlayMusic("swamp_pre");
			}
			else if (level_type == Level_Type.Mountain)
			{
				AudioController.PlayMusic("mountain_pre");
			}
			else if (level_type == Level_Type.City)
			{
				AudioController.PlayMusic("city_pre");
			}
			else
			{
				Log.Error("No music setup for this level type");
			}
		}
		else if (game_state == Game_State.Menu)
		{
			if (start_in_map == true)
			{
				AudioController.PlayMusic("map");
			}
			else
			{
				AudioController.PlayMusic("main_menu");
			}
		}
	}
	
	/// <summary>
	/// Projects a world point to pixel coordinates through the world camera; camera_world must
	/// already be set.
	/// </summary>
	public Vector3 Get_Screen_Coords(Vector3 pos)
	{
		Camera cam = camera_world.camera;

		Vector3 coords = cam.WorldToScreenPoint(pos);
		
		return coords;
	}
	
	/// <summary>
	/// Clears the selected tower, closes the build menu and hides the details panel; it relies on
	/// the in-game objects found by OnStart.
	/// </summary>
	public void Clear_GUI()
	{
		if (current_tower)
		{
			current_tower.Clear();
		}

		build_menu.Close();
		panel_details.SetActive(false);		
	}
	
	/// <summary>
	/// Single entry point for scrap changes. It clamps the value at 0, turns on ready abilities
	/// that have become affordable, updates the HUD and shows or hides the build markers on empty
	/// slots. It only activates ability buttons and never deactivates them.
	/// </summary>
	public void Set_Scrap(float amount)
	{
		scrap = amount;
		
		if (scrap < 0)
		{
			scrap = 0;
		}
		
		if ((ability_ready_barrage == true) && !GUI_ingame.ability_barrage.is_enabled && (scrap >= barrage_cost))
		{
			GUI_ingame.ability_barrage.Activate();
		}
		
		if ((ability_ready_deploy == true) && (!GUI_ingame.ability_deploy.is_enabled) && (scrap >= deploy_cost) && (deploys_left > 0))
		{
			GUI_ingame.ability_deploy.Activate();
		}
		
		if (text_scrap)
		{
			tk2dTextMesh tm = text_scrap.GetComponent<tk2dTextMesh>();

			// The HUD shows the whole part, so 12.7 scrap displays as "12".
			tm.text = string.Empty + (int)scrap;	
		}
		
		// The marker threshold is the depot cost, or the tech lab cost when the map locks the
		// depot. With a threshold of 70, scrap of 65 hides every empty slot's first child and 70
		// shows it.
		int depot_cost = Get_Tower_Cost(Building_Type.depot);
		
		if (ARM_Vars.Get_Instance().current_map_item.locked_depot == true)
		{
			depot_cost = Get_Tower_Cost(Building_Type.tech_lab);
		}
		
		if (scrap < depot_cost)
		{
			List<ARM_Tower> tower_list = level.Get_Tower_List_By_Type(Building_Type.empty);
			
			foreach(ARM_Tower tower in tower_list)
			{
				tower.transform.GetChild(0).gameObject.SetActive(false);
			}
		}
		else
		{
			List<ARM_Tower> tower_list = level.Get_Tower_List_By_Type(Building_Type.empty);
			
			foreach(ARM_Tower tower in tower_list)
			{
				tower.transform.GetChild(0).gameObject.SetActive(true);
			}
		}
	}
		
	/// <summary>
	/// Clamps life at 0 before showing it.
	/// </summary>
	public void Set_Life(int amount)
	{
		life = amount;
		
		if (life < 0)
		{
			life = 0;	
		}
		
		if (text_life)
		{
			tk2dTextMesh tm = text_life.GetComponent<tk2dTextMesh>();

			tm.text = string.Empty + life;	
		}
	}
	
	/// <summary>
	/// Shows the wave as "current/total", for example "1/12"; level must be set.
	/// </summary>
	public void Set_Wave(int wave)
	{
		if (text_wave)
		{
			tk2dTextMesh tm = text_wave.GetComponent<tk2dTextMesh>();
			
			tm.text = wave + "/" + level.wave_list.Count;
		}
	}
	
	/// <summary>
	/// Loads the tower prefab by enum name on every call and subtracts an affinity discount: 6 per
	/// technology_affinity level for tech-tree towers, 2 per warfare_affinity level for the rest. A
	/// 70-scrap tech tower at level 2 costs 58.
	/// </summary>
	public int Get_Tower_Cost(Building_Type bt)
	{
		GameObject prefab = Resources.Load("Towers/tower_" + bt.ToString()) as GameObject;
    
		ARM_Tower tower = prefab.GetComponent<ARM_Tower>();
		
		int cost = tower.scrap_used;
		
		Building_Tree tree = tower.Get_Building_Tree();
		
		int affinity_bonus = 0;
		
		if (tree == Building_Tree.tech)
		{
			affinity_bonus = 6 * ARM_Vars.Get_Instance().Get_Upgrade_By_Id("technology_affinity").level;
		}
		else
		{
			affinity_bonus = 2 * ARM_Vars.Get_Instance().Get_Upgrade_By_Id("warfare_affinity").level;			
		}
		
		cost -= affinity_bonus;
		
		return cost;
	}
	
	/// <summary>
	/// Returns the component on the loaded prefab asset, not on a scene instance.
	/// </summary>
	public ARM_Robot Get_Robot_Prototype(string robot_id)
	{
		GameObject prefab = Resources.Load("Robots/robot_" + robot_id) as GameObject;
    
		ARM_Robot robot = prefab.GetComponent<ARM_Robot>();
		
		return robot;
	}
	
	/// <summary>
	/// Finishes any running flash first so they do not stack. From then animates the scrap text
	/// from red at double scale back to its current look over 0.25 seconds.
	/// </summary>
	public void Flash_Scrap()
	{
		AudioController.Play("UI_fail");
			
		if(tween_scrap != null)
		{
			tween_scrap.Complete();
		}
				
		TweenParms parms = new TweenParms();
			
		parms.Prop("color", new Color(255f, 0f, 0f, 255f));
		parms.Prop("scale", new Vector3(2f, 2f, 2f));
					
		parms.Ease(EaseType.Linear);
					
		tween_scrap = HOTween.From(text_scrap.GetComponent<tk2dTextMesh>(), 0.25f, parms);
	}
	
	/// <summary>
	/// Builds on current_tower, which must be set. A forced_price of -1 means the computed cost is
	/// used. On a shortfall it flashes the scrap display and returns false without changing
	/// anything.
	/// </summary>
	public bool Build_Tower(Building_Type bt, int scrap_used_this_far = 0, int forced_price = -1)
	{
		int price = Get_Tower_Cost(bt);
		
		if (forced_price != -1)
		{
			price = forced_price;
		}
	
		if (scrap < price)
		{
			Flash_Scrap();
		
			return false;
		}

		Set_Scrap(scrap - price);
		
		// The slot's barracks flag and deployment point are saved before Set_Type and written back
		// after it, so the new building keeps them.
		bool no_barracks;
		Vector3 deployment_pos;
		
		no_barracks = current_tower.no_barracks;
		deployment_pos = current_tower.deployment_pos;
		
		// A build sound still playing on the slot is stopped and its handle dropped.
		if (current_tower.sfx != null)
		{
			AudioObject ao = current_tower.sfx.Get();
			
			if (ao && ao.IsPlaying())
			{
				ao.Stop();
			
				current_tower.sfx = null;
			}
		}
		
		Game_Achievements achievements = Game_Achievements.Get_Instance();
		achievements.Increase_Towers_Built();
		
		current_tower.Set_Type(bt);
		current_tower.no_barracks = no_barracks;
		current_tower.deployment_pos = deployment_pos;
		// scrap_used adds up across builds for resale. Paying 50 after 70 already spent records
		// 120.
		current_tower.scrap_used = price + scrap_used_this_far;

		if (current_tower.sfx_build_complete.Length > 0)
		{
			current_tower.Play_Sfx(current_tower.sfx_build_complete);
		}
		
		Map_Item item = ARM_Vars.Get_Instance().Get_Map_Item_By_Level_Num(current_level_num);
		
		Game_Analytics.Build_Tower(item.level_name, current_level_num, current_tower.name);
		
		Clear_GUI();
		
		return true;
	}
	
	/// <summary>
	/// Same payment check as Build_Tower, with the scrap flash inline. The upgrade itself is not
	/// applied here, only paid for.
	/// </summary>
	public bool Build_Upgrade(Upgrade_Type ut)
	{
		int price = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(ut);
	
		if (scrap < price)
		{
			AudioController.Play("UI_fail");
			
			if(tween_scrap != null)
			{
				tween_scrap.Complete();
			}
				
			TweenParms parms = new TweenParms();
			
			parms.Prop("color", new Color(255f, 0f, 0f, 255f));
			parms.Prop("scale", new Vector3(2f, 2f, 2f));
					
			parms.Ease(EaseType.Linear);
					
			tween_scrap = HOTween.From(text_scrap.GetComponent<tk2dTextMesh>(), 0.25f, parms);
			
			return false;
		}

		Set_Scrap(scrap - price);

		Clear_GUI();
		
		return true;
	}
	
	/// <summary>
	/// Refunds half of the recorded scrap while the level runs (integer division, so 75 returns
	/// 37), and all of it before the level starts.
	/// </summary>
	public void Sell_Tower(ARM_Tower tower)
	{
		bool no_barracks = tower.no_barracks;
		
		tower.Demolish();
		
		Log.Message("Scrap used: " + tower.scrap_used);
		
		int amount = tower.scrap_used / 2;
		
		if (!level.running)
		{
			amount = tower.scrap_used;
		}
		
		Set_Scrap(scrap + amount);

		// The sold slot becomes empty, then the barracks flag saved above is applied through
		// current_tower and its icon is refreshed.
		tower.Set_Type(Building_Type.empty);
		current_tower.no_barracks = no_barracks;
		current_tower.Set_No_Barracks_Icon();
		
		AudioController.Play("demolish");
		
		Clear_GUI();
	}
	
	/// <summary>
	/// Ends a level with a win. It stops the clock and speed modes, pauses animations, animates the
	/// victory panel, stars and buttons, and then, when a level number is known, records stars,
	/// unlock steps and achievements before saving.
	/// </summary>
	public void Victory()
	{
		ARM_Vars vars = ARM_Vars.Get_Instance();
		
		Game_Timer.game_over = true;
		Game_Timer.pause = true;
				
		GUI_ingame.panel_victory.SetActive(true);
		
		Disable_Fast_Forward();
		
		Map_Item item = vars.Get_Map_Item_By_Level_Num(current_level_num);
		
		Game_Analytics.Victory(item.level_name, current_level_num, life);
		
		Pause_Animations();
		
		TweenParms parms;
		
		tk2dSprite sprite = GUI_ingame.panel_victory.transform.GetChild(0).GetComponent<tk2dSprite>();
		
		if (sprite)
		{
			sprite.color = new Color(1, 1, 1, 0f);
			GUI_ingame.panel_victory.transform.localScale = Vector3.zero;
		
			parms = new TweenParms();
		
			parms.Prop("color", new Color(1, 1, 1, 1));
			parms.Ease(EaseType.EaseOutElastic);
			parms.Delay(0.50f);
				
			tween_scrap = HOTween.To(sprite, 0.5f, parms);
			
			parms = new TweenParms();
		
			parms.Prop("localScale", new Vector3(1, 1, 1));
			parms.Ease(EaseType.EaseOutElastic);
			parms.Delay(0.50f);
				
			tween_scrap = HOTween.To(GUI_ingame.panel_victory.transform, 0.50f, parms);
		}
		else
		{
			Log.Error("Can't find victory panel");
		}
		
		AudioController.PlayMusic("victory");
		
		float delay = 1f;

		int num_stars = 1;
		
		// Three stars need no lost life. Two need at least half, using integer division: with 15
		// start life, 7 remaining is enough.
		if (level.start_life == life)
		{
			num_stars = 3;
		}
		else if (life >= (level.start_life/2))
		{
			num_stars = 2;
		}
		
		// The previous best minus this result, or 0 when no star is new. Update_Stars adds it to
		// the displayed total so the menu can animate from the old count.
		stars_offset = num_stars > item.stars_normal ? item.stars_normal - num_stars : 0;
		
		// Needs star_list to hold at least three sprites. Stars appear at 1.5, 2 and 2.5 seconds,
		// each with its sound at the same delay.
		for(int i=0; i<num_stars; i++)
		{
			tk2dSprite star = GUI_ingame.star_list[i];
			
			star.gameObject.SetActive(true);
			star.color = new Color(1, 1, 1, 0f);
			star.scale = new Vector3(0, 0, 0);
			
			delay += 0.5f;
					
			parms = new TweenParms();
			
			parms.Prop("color", new Color(1, 1, 1, 1));
			parms.Prop("scale", new Vector3(1, 1, 1));
			parms.Ease(EaseType.EaseOutElastic);
			parms.Delay(delay);
				
			tween_scrap = HOTween.To(star, 1f, parms);
			
			AudioController.Play("star_get", star.transform, 0.5f, delay);
		}
		
		// The buttons grow in after the last star's delay, with restart 0.2 seconds after next.
		TweenParms parms2 = new TweenParms();
		
		parms2.Prop("localScale", new Vector3(0, 0, 1));
		parms2.Ease(EaseType.EaseInOutElastic);
		parms2.Delay(delay);
			
		HOTween.From(GUI_ingame.button_victory_next.transform, 0.5f, parms2);
		
		parms2 = new TweenParms();
		
		parms2.Prop("localScale", new Vector3(0, 0, 1));
		parms2.Ease(EaseType.EaseInOutElastic);
		parms2.Delay(delay + 0.2f);
			
		HOTween.From(GUI_ingame.button_victory_restart.transform, 0.5f, parms2);
		
		level_to_animate = level.manual_level_num;
		
		// Finishing level 500 sets the flag that the menu uses to show the credits.
		if (level_to_animate == 500)
		{
			enter_credits = true;	
		} 
		
		if (current_level_num > 0)
		{
			if (num_stars > item.stars_normal)
			{
				// Only improvements count: from 1 to 3 stars adds 2 to both the unlocked and the
				// spendable totals, while a repeat at equal or lower stars adds nothing.
				int stars_new = num_stars - item.stars_normal;
			
				item.stars_normal = num_stars;
			
				if (stars_new > 0)
				{
					vars.unlocked_stars += stars_new;
					vars.stars += stars_new;
				}
			}
		
			List<int> final_unlock_list = vars.Get_Map_Unlock_List(current_level_num);
		
			foreach(int level_num in final_unlock_list)
			{
				Map_Item item_unlocked = vars.Get_Map_Item_By_Level_Num(level_num);
				
				// Each victory moves every linked level one unlock step forward, up to 2.
				if (item_unlocked.unlocked_step < 2)
				{
					item_unlocked.unlocked_step ++;
					
					Log.Message("Setting unlock step " + item_unlocked.unlocked_step + " for level " + level_num);
				}
			}
		
			// A map counts as complete once it has at least one star; the star total sums the best
			// results of all maps.
			int map_num_complete = 0;
			int total_stars = 0;
			
			foreach(Map_Item mi in vars.map_list)
			{
				if (mi.stars_normal > 0)
				{
					map_num_complete ++;				
				}
				
				total_stars += mi.stars_normal;
			}
		
			Log.Message("Reporting " + map_num_complete + " levels completed");
			
			Game_Achievements achievements = Game_Achievements.Get_Instance();
		
			achievements.Set_Unique_Levels_Completed(map_num_complete);
			achievements.Set_Total_Stars(total_stars);
			
			if (current_level_num == 101)
			{
				Map_Item natives_item = vars.Get_Map_Item_By_Level_Num(101);
				
				if (natives_item.stars_normal > 0 || natives_item.unlocked_step > 0)
				{
					achievements.Increase_Natives_Saved();	
				}
			}			
			
			vars.Save_Options();
		}
		else
		{
			Log.Warning("No progress saved as level is lauched directly from editor");
		}
	}
	
	/// <summary>
	/// Linear search that returns the first location with the number, or logs an error and returns
	/// null.
	/// </summary>
	public Map_Location Get_Map_Location_By_Level_Num(int num)
	{
		Log.Message("locations: " + map_location_list.Count);
		
		foreach (Map_Location loc in map_location_list)
		{
			if (loc.level_num == num)
			{
				return loc;
			}
		}
		
		Log.Error("No map_location with level num " + num + " found");

		return null;
	}
	
	/// <summary>
	/// Ends a level with a loss: it stops the clock, reports the wave reached, pauses animations
	/// and pops in the defeat panel with its music. Unlike Victory, it saves nothing.
	/// </summary>
	public void Game_Over()
	{
		GUI_Ingame gui = GUI_ingame;
		
		Game_Timer.game_over = true;
		Game_Timer.pause = true;
		
		Map_Item item = ARM_Vars.Get_Instance().Get_Map_Item_By_Level_Num(current_level_num);
		
		Game_Analytics.Defeat(item.level_name, current_level_num, level.current_wave);
		
		Pause_Animations();
		 
		gui.panel_defeat.SetActive(true);
		
		tk2dSprite sprite = gui.panel_defeat.transform.GetChild(0).GetComponent<tk2dSprite>();
		
		if (sprite)
		{
			sprite.color = new Color(1, 1, 1, 0f);
			gui.panel_defeat.transform.localScale = Vector3.zero;
		
			TweenParms parms = new TweenParms();
		
			parms.Prop("color", new Color(1, 1, 1, 1));
			parms.Ease(EaseType.EaseOutElastic);
				
			tween_scrap = HOTween.To(sprite, 0.5f, parms);
			
			parms = new TweenParms();
		
			parms.Prop("localScale", new Vector3(1, 1, 1));
			parms.Ease(EaseType.EaseOutElastic);
				
			tween_scrap = HOTween.To(gui.panel_defeat.transform, 0.50f, parms);
		}
		else
		{
			Log.Error("Can't find sprite_defeat");
		}
		
		AudioController.PlayMusic("defeat");
	}
	
	/// <summary>
	/// Takes screen coordinates; on touch devices the first touch replaces them. It places the
	/// target marker, starts a salvo of orbital_bombardment level missiles, restarts the cooldown
	/// and charges barrage_cost, which Set_Scrap stops at 0.
	/// </summary>
	public void Fire_Barrage(Vector2 to_pos)
	{
		Camera cam = camera_world.camera;
		
		Vector3 pos = new Vector3(to_pos.x, to_pos.y, 0f);
		
		GUI_Ingame gui = GUI_ingame;
		
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			pos = new Vector3(touch.position.x, touch.position.y, 0f);
		}
		
		// The point's z is 0 before conversion, so the result depends on the camera's projection.
		Vector3 to_world_pos = cam.ScreenToWorldPoint(pos);
		
		Log.Message("Fire barrage to " + to_world_pos.x + ", " + to_world_pos.y);
		
		Barrage(to_world_pos);
		
		text_HUD.SetActive(false);
		gui.ability_barrage.Deactivate();
		
		target_barrage = false;
		fire_barrage = true;
		
		barrage_salvo_left = ARM_Vars.Get_Instance().Get_Upgrade_By_Id("orbital_bombardment").level;
		barrage_salvo_timer = 0f;
		barrage_pos = to_world_pos;
		
		ability_ready_barrage = false;	
		ability_timer_barrage = ability_reload_barrage;
		
		Set_Scrap(scrap - barrage_cost);		
	}

	/// <summary>
	/// Like Fire_Barrage, but it uses up one deploy, restarts the deploy cooldown, charges
	/// deploy_cost and spawns the troopers. At orbital_deployment level 5 or more, a single drop
	/// pod replaces deploy_amount troopers.
	/// </summary>
	public void Deploy_Troopers(Vector2 to_pos)
	{
		Camera cam = camera_world.camera;
		
		Vector3 pos = new Vector3(to_pos.x, to_pos.y, 0f);
		
		GUI_Ingame gui = GUI_ingame;
		
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			pos = new Vector3(touch.position.x, touch.position.y, 0f);
		}
		
		Vector3 to_world_pos = cam.ScreenToWorldPoint(pos);
		
		Log.Message("Deploy troops to " + to_world_pos.x + ", " + to_world_pos.y);
		
		Deploy(to_world_pos);
		
		text_HUD.SetActive(false);
		
		gui.ability_deploy.Set_Active(false);
		
		target_deploy = false;
		gui.ability_deploy.Deactivate();
		
		deploys_left --;
		
		gui.Update_Current_Deploy();
		
		Game_Achievements.Get_Instance().Increase_Reinforcements_Called();
		
		ability_timer_deploy = ability_reload_deploy;
					
		ARM_Upgrade up = ARM_Vars.Get_Instance().Get_Upgrade_By_Id("orbital_deployment");
		int num_troops = deploy_amount;
		
		if (up.level >= 5)
		{
			num_troops = 1;
		}
		
		ability_ready_deploy = false;
			
		Set_Scrap(scrap - deploy_cost);
		
		for (int i = 0; i < num_troops; i++)
		{
			string path = "Troopers/trooper_reinforcement";
			UnityEngine.Object prefab = Resources.Load(path);
					
			if (prefab)
			{
				GameObject obj = Instantiate(prefab, to_world_pos, Quaternion.identity) as GameObject; 
		
				ARM_Trooper_Reinforcement reinforcement = obj.GetComponentInChildren<ARM_Trooper_Reinforcement>();
                
				tk2dSprite reinforcement_sprite = reinforcement.GetComponent<tk2dSprite>();		
				tk2dSpriteAnimator reinforcement_animator = reinforcement.GetComponent<tk2dSpriteAnimator>();	
			
				// Troopers are spaced 10 units apart in X, with a random Y jitter of up to 3 units
				// either way, and each is sent to the tapped point.
				reinforcement.offset = new Vector3(i * 10f, -3 + (Random.value * 6f), 0f);
				reinforcement.logical_pos = to_world_pos + reinforcement.offset;
				reinforcement.force_deployment_pos = to_world_pos;
			
				reinforcement.Update_Pos();
				
				// Levels 1 and 2 parachute in from altitude 1400 and fade in; level 2 sets
				// drop_speed to 500.
				if (up.level == 1 || up.level == 2)
				{
					reinforcement.altitude = 1400f;
					
					reinforcement_sprite.SetSprite("marine_parachute");
				
					TweenParms parms = new TweenParms();
			
					parms.Prop("color", new Color(1f, 1f, 1f, 0f));
			
					parms.Ease(EaseType.Linear);
			
					HOTween.From(reinforcement_sprite, 1f, parms);
					
					reinforcement.reinforcement_type = Reinforcement_Type.parachute;
					
					if (up.level == 2)
					{
						reinforcement.drop_speed = 500f;
					}
				}
				else if (up.level == 3 || up.level == 4)
				{
					reinforcement.altitude = 1400f;
					
					reinforcement_animator.Play("jetpack");
						
					reinforcement.reinforcement_type = Reinforcement_Type.jetpack;
					
					if (up.level == 4)
					{
						reinforcement.drop_speed = 750f;
					}
					else
					{
						reinforcement.drop_speed = 600f;
					}
				
					TweenParms parms = new TweenParms();
			
					parms.Prop("altitude", 0);
			
					parms.Ease(EaseType.EaseOutCubic);
			
					HOTween.To(reinforcement, (reinforcement.altitude/reinforcement.drop_speed), parms);
					
					parms = new TweenParms();
			
					parms.Prop("color", new Color(1f, 1f, 1f, 0f));
			
					parms.Ease(EaseType.Linear);
			
					HOTween.From(reinforcement_sprite, 1f, parms);
				}
				else if (up.level >= 5)
				{
					reinforcement.altitude = 1400f;
					
					reinforcement_animator.Play("drop_pod");
						
					reinforcement.reinforcement_type = Reinforcement_Type.drop_pod;
					
					reinforcement.drop_speed = 1400f;
					
					TweenParms parms = new TweenParms();
			
					parms.Prop("color", new Color(1f, 1f, 1f, 0f));
			
					parms.Ease(EaseType.Linear);
			
					HOTween.From(reinforcement_sprite, 1f, parms);	
					
					AudioController.Play("drop_pod");
				}
				else
				{	
					reinforcement.altitude = 0f;
					reinforcement.no_idle_animation = false;
					reinforcement.static_dir = false;
					
					reinforcement_sprite.SetSprite("marine_e_walk/0");
					reinforcement_sprite.FlipX = true;
				}
				
			}
			else
			{
				Log.Error("no reinforcement object found");
			}
		}
	}
	
	/// <summary>
	/// Spawns the denied effect at a world point; the fail sound plays even when the prefab does
	/// not load.
	/// </summary>
	public void Denied(Vector3 pos)
	{
		string path = "Effects/Effect_Denied";
		UnityEngine.Object prefab = Resources.Load(path);
					
		if (prefab)
		{
			GameObject obj = Instantiate(prefab, pos, Quaternion.identity) as GameObject; 
		
			ARM_Effect effect = obj.GetComponent<ARM_Effect>();
		
			effect.logical_pos = pos;
		
			effect.Update_Pos();
		}
		
		AudioController.Play("UI_fail");
	}
	
	/// <summary>
	/// Places a deploy marker that pulses forever between full and 0.8 scale.
	/// </summary>
	public void Deploy(Vector3 pos)
	{
		string path = "Effects/Effect_Deploy";
		UnityEngine.Object prefab = Resources.Load(path);
					
		if (prefab)
		{
			GameObject obj = Instantiate(prefab, pos, Quaternion.identity) as GameObject; 
		
			ARM_Effect effect = obj.GetComponent<ARM_Effect>();
		
			effect.logical_pos = pos;
		
			effect.Update_Pos();
			
			TweenParms parms = new TweenParms();
						
			parms.Prop("localScale", new Vector3(0.8f, 0.8f, 1)).Loops(-1, LoopType.Yoyo);
			parms.Ease(EaseType.Linear);			
			HOTween.To(obj.transform, 1f, parms);
		}
	}

	/// <summary>
	/// Barrage counterpart of Deploy, with the same endless pulse.
	/// </summary>
	public void Barrage(Vector3 pos)
	{
		string path = "Effects/Effect_Barrage";
		UnityEngine.Object prefab = Resources.Load(path);
					
		if (prefab)
		{
			GameObject obj = Instantiate(prefab, pos, Quaternion.identity) as GameObject; 
		
			ARM_Effect effect = obj.GetComponent<ARM_Effect>();
		
			effect.logical_pos = pos;
		
			effect.Update_Pos();
			
			TweenParms parms = new TweenParms();
						
			parms.Prop("localScale", new Vector3(0.8f, 0.8f, 1)).Loops(-1, LoopType.Yoyo);
			parms.Ease(EaseType.Linear);			
			HOTween.To(obj.transform, 1f, parms);
		}
	}
	
	/// <summary>
	/// Clears every speed mode and locks the timer; the next OnStart unlocks it.
	/// </summary>
	public void Disable_Fast_Forward()
	{
		Game_Timer.bullet_time = false;
		Game_Timer.manual_mod = false;
		Game_Timer.high_speed = false;
		Game_Timer.locked = true;			
	}
	
	/// <summary>
	/// Pauses the animators of the level's robots and troopers, skipping any without one.
	/// </summary>
	public void Pause_Animations()
	{
		foreach (ARM_Robot robot in level.robot_list)
		{
			if (robot.animator)
			{
				robot.animator.Pause();
			}
		}
		
		foreach (ARM_Trooper trooper in level.trooper_list)
		{
			if (trooper.animator)
			{
				trooper.animator.Pause();
			}
		}
		
		Log.Message("Paused animations (troopers: " + level.trooper_list.Count + ")");
	}
	
	/// <summary>
	/// Robots still stunned stay paused, so resuming does not cut their stun short.
	/// </summary>
	public void Unpause_Animations()
	{
		foreach (ARM_Robot robot in level.robot_list)
		{
			if (robot.stun_timer <= 0f && robot.animator)
			{
				robot.animator.Resume();
			}
		}		
		
		foreach (ARM_Trooper trooper in level.trooper_list)
		{
			if (trooper.animator)
			{
				trooper.animator.Resume();
			}
		}
		
		Log.Message("Unpaused animations (troopers: " + level.trooper_list.Count + ")");
	}
		
	/// <summary>
	/// Shop callbacks refresh owned packs and save, then pass the result to the shop dialog when in
	/// the menu or when the in-game dialog is open.
	/// </summary>
	public void Event_Restore_Done(bool ok)
	{
		Update_Inventory();
		ARM_Vars.Get_Instance().Save_Options();
		
		if (game_state == Game_State.Menu)
		{
			GUI_Shop.Get_Instance().Event_Restore_Done(ok);
		}
		else if ((game_state == Game_State.Ingame) && (GUI_Shop.Get_Instance().dialog_shop != null) && GUI_Shop.Get_Instance().dialog_shop.activeSelf)
		{
			GUI_Shop.Get_Instance().Event_Restore_Done(ok);
		}

	}

	/// <summary>
	/// Outside the shop dialog, an in-game cancel hides the spinner and shows a translated message.
	/// </summary>
	public void Event_Purchase_Cancelled(PurchasableItem item)
	{
		if (game_state == Game_State.Menu)
		{
			GUI_Shop.Get_Instance().Event_Purchase_Cancelled(item);
		}
		else if (game_state == Game_State.Ingame)
		{
			if ((GUI_Shop.Get_Instance().dialog_shop != null) && GUI_Shop.Get_Instance().dialog_shop.activeSelf)
			{
				GUI_Shop.Get_Instance().Event_Purchase_Cancelled(item);
			}
			else
			{
				GUI_ingame.sprite_ingame_spinner.gameObject.SetActive(false);
			
				GUI_ingame.text_ingame.text = Translator.Instance.Get_Text("buying_cancelled");		
			}
		}
	}

	/// <summary>
	/// An in-game failure reopens the purchase dialog for the current item before showing the
	/// failure text.
	/// </summary>
	public void Event_Purchase_Failed(PurchasableItem item)
	{
		if (game_state == Game_State.Menu)
		{
			GUI_Shop.Get_Instance().Event_Purchase_Failed(item);
		}
		else if (game_state == Game_State.Ingame)
		{
			if ((GUI_Shop.Get_Instance().dialog_shop != null) && GUI_Shop.Get_Instance().dialog_shop.activeSelf)
			{
				GUI_Shop.Get_Instance().Event_Purchase_Failed(item);
			}
			else
			{
				GUI_ingame.Open_Purchase_Dialog(GUI_ingame.current_shop_item_id, false);
			
				GUI_ingame.sprite_ingame_spinner.gameObject.SetActive(false);
			
				GUI_ingame.text_ingame.text = Translator.Instance.Get_Text("buying_failed");		
			}
		}
	}

	/// <summary>
	/// Unlocks are rebuilt and saved before any GUI reacts. In a level, the build menu and tower
	/// selection are closed afterwards.
	/// </summary>
	public void Event_Purchase_Complete(PurchasableItem item)
	{
		Update_Inventory();	
		ARM_Vars.Get_Instance().Save_Options();
		
		if (game_state == Game_State.Menu)
		{
			GUI_Shop.Get_Instance().Event_Purchase_Complete(item);
		}
		else if (game_state == Game_State.Ingame)
		{
			if ((GUI_Shop.Get_Instance().dialog_shop != null) && GUI_Shop.Get_Instance().dialog_shop.activeSelf)
			{
				GUI_Shop.Get_Instance().Event_Purchase_Complete(item);
			}
			else
			{
				GUI_ingame.Open_Purchase_Dialog(GUI_ingame.current_shop_item_id, false);
			
				GUI_ingame.sprite_ingame_spinner.gameObject.SetActive(false);
			
				GUI_ingame.text_ingame_cancel.text = "OK";
			
				GUI_ingame.text_ingame.text = Translator.Instance.Get_Text("buying_ok");		
			}
			
			build_menu.Close();
			Clear_GUI();
		}
	}
	
	/// <summary>
	/// Deferred purchases only update the GUI; inventory is not rebuilt here.
	/// </summary>
	public void Event_Purchase_Deferred(PurchasableItem item)
	{
		if (game_state == Game_State.Menu)
		{
			GUI_Shop.Get_Instance().Event_Purchase_Deferred(item);
		}
		else if (game_state == Game_State.Ingame)
		{
			if ((GUI_Shop.Get_Instance().dialog_shop != null) && GUI_Shop.Get_Instance().dialog_shop.activeSelf)
			{
				GUI_Shop.Get_Instance().Event_Purchase_Deferred(item);
			}
			else
			{
				GUI_ingame.Open_Purchase_Dialog(GUI_ingame.current_shop_item_id, false);
			
				GUI_ingame.sprite_ingame_spinner.gameObject.SetActive(false);
			
				GUI_ingame.text_ingame_cancel.text = "OK";
			
				GUI_ingame.text_ingame.text = Translator.Instance.Get_Text("buying_deferred");		
			}
		}
	}

	/// <summary>
	/// Rebuilds pack flags and base stars from the shop's item counts. Combo and discount are
	/// checked after the single packs, so either one turns military and technology back on even
	/// when those packs are not owned.
	/// </summary>
	public void Update_Inventory()
	{
		ARM_Vars vars = ARM_Vars.Get_Instance();
		
		if (Game_Shop.Get_Item_Count("com.prilalio.alienrobotmonsters.military_tower_pack") > 0)
		{
			vars.shop_items.unlocked_military_pack = true;
		}
		else
		{
			vars.shop_items.unlocked_military_pack = false;
		}
		
		if (Game_Shop.Get_Item_Count("com.prilalio.alienrobotmonsters.technology_tower_pack") > 0)
		{
			vars.shop_items.unlocked_technology_pack = true;
		}
		else
		{
			vars.shop_items.unlocked_technology_pack = false;			
		}
		
		if (Game_Shop.Get_Item_Count("com.prilalio.alienrobotmonsters.hitech_tower_pack") > 0)
		{
			vars.shop_items.unlocked_hitech_pack = true;
		}
		else
		{
			vars.shop_items.unlocked_hitech_pack = false;			
		}
		
		if (Game_Shop.Get_Item_Count("com.prilalio.alienrobotmonsters.combo_tower_pack") > 0)
		{
			vars.shop_items.unlocked_military_pack = true;
			vars.shop_items.unlocked_technology_pack = true;			
			vars.shop_items.unlocked_combo_pack = true;
		}
		else
		{
			vars.shop_items.unlocked_combo_pack = false;			
		}

		if (Game_Shop.Get_Item_Count("com.prilalio.alienrobotmonsters.discount_tower_pack") > 0)
		{
			vars.shop_items.unlocked_military_pack = true;
			vars.shop_items.unlocked_technology_pack = true;			
			vars.shop_items.unlocked_discount_pack = true;
		}
		else
		{
			vars.shop_items.unlocked_discount_pack = false;			
		}
		
		// Base stars are rebuilt from zero: 15, 30 and 60 for the three star packs, so owning all
		// three gives 105.
		vars.base_stars = 0;
		
		if (Game_Shop.Get_Item_Count("com.prilalio.alienrobotmonsters.stars_pack_15") > 0)
		{
			vars.shop_items.unlocked_stars_pack_15 = true;
			vars.base_stars += 15;
		}
		else
		{
			vars.shop_items.unlocked_stars_pack_15 = false;			
		}
		
		if (Game_Shop.Get_Item_Count("com.prilalio.alienrobotmonsters.stars_pack_30") > 0)
		{
			vars.shop_items.unlocked_stars_pack_30 = true;
			vars.base_stars += 30;			
		}
		else
		{
			vars.shop_items.unlocked_stars_pack_30 = false;			
		}
		
		if (Game_Shop.Get_Item_Count("com.prilalio.alienrobotmonsters.stars_pack_60") > 0)
		{
			vars.shop_items.unlocked_stars_pack_60 = true;
			vars.base_stars += 60;			
		}
		else
		{
			vars.shop_items.unlocked_stars_pack_60 = false;			
		}
		
		Recalculate_Stars();	
		Update_Stars();
	}
	
	/// <summary>
	/// Pause and Resume flip the shared timer's pause flag and the level's animators together.
	/// </summary>
	public void Pause()
	{
		Game_Timer.pause = true;
		Pause_Animations();
	}
	
	public void Resume()
	{
		Game_Timer.pause = false;
		Unpause_Animations();
	}
	
	/// <summary>
	/// Recounts unlocked stars as base stars plus every map's best, and adds any growth to
	/// spendable stars. From 20 unlocked, with base 15 and 20 map stars, the total becomes 35 and
	/// 15 is added. A drop never takes stars away.
	/// </summary>
	public void Recalculate_Stars()
	{
		ARM_Vars vars = ARM_Vars.Get_Instance();
		
		int stars_start = vars.unlocked_stars;
		
		vars.unlocked_stars = vars.base_stars;
				
		foreach (Map_Item item in vars.map_list)
		{
			vars.unlocked_stars += item.stars_normal;
		}
		
		int diff = vars.unlocked_stars - stars_start;
		
		if (diff > 0)
		{
			vars.stars += diff;	
		}
		
		Log.Message("Stars: " + vars.stars + ", base stars: " + vars.base_stars + ", unlocked_stars: " + vars.unlocked_stars);
	}
	
	/// <summary>
	/// Updates only in the menu. The upgrade screen shows the spendable stars, and the main counter
	/// adds stars_offset.
	/// </summary>
	public void Update_Stars()
	{
		ARM_Vars vars = ARM_Vars.Get_Instance();
			
		if (game_state == Game_State.Menu)
		{
			if (GUI_Main_Menu.Get_Instance().text_upgrade_stars)
			{
				GUI_Main_Menu.Get_Instance().text_upgrade_stars.text = string.Empty + vars.stars;
			}
		
			if (GUI_Main_Menu.Get_Instance().text_stars)
			{
				GUI_Main_Menu.Get_Instance().text_stars.text = string.Empty + (vars.stars + stars_offset);
			}
		}
	}
	
	/// <summary>
	/// Sets each listed text mesh from its text ID. Destroyed entries are only logged, and meshes
	/// without an ID keep their text.
	/// </summary>
	public void Translate()
	{
		foreach (GameObject go in text_mesh_list)
		{
			if (go == null)
			{
				Log.Warning("Null game object in GameManager.text_mesh_list, but not critical");
			}
			else
			{
				tk2dTextMesh tm = go.GetComponent<tk2dTextMesh>();

 				if ((tm) && (tm.text_ID.Length > 0))
				{
					tm.text = Translator.Instance.Get_Text(tm.text_ID);
				}
			}
		}
			
	}
}
