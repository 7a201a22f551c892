/*
 * Drives the main menu scene's interface: Start looks up panels, text meshes and sprites by name,
 * and button callbacks then switch between the main menu, map, options, upgrades and sector-detail
 * panels. Saved progress (map items, upgrade levels, stars) lives in ARM_Vars and session state in
 * Game_Manager; handlers change those and then refresh the visuals through Update_Upgrades,
 * Update_Map_Locations and the small option-text updaters. Start must run before any handler,
 * because it fills nearly every field and, through Init_Map_Locations, fills the Game_Manager
 * location list that the map refresh and the resets read. After a level, Update_Map_Locations
 * passes control to Animate_Map_Location, which chains HOTween tweens to reveal earned stars and
 * newly unlocked locations; is_animating and opens_left block map clicks until Enable_Map_Buttons
 * runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Holoville.HOTween;
using Holoville.HOTween.Core;

public class GUI_Main_Menu : MonoBehaviour
{
	public GameObject panel_main_menu;
	public GameObject panel_map;
	public GameObject panel_options;
	public GameObject panel_upgrades;
	public GameObject panel_sector_details;
    public GameObject dialog_reset;
    public GameObject dialog_reset_upgrades;

    /// <summary>
    /// The order of this list sets the order the language buttons cycle through; Awake maps the
    /// translator's current language to a position in it.
    /// </summary>
    public List<string> language_list = new List<string>{ "eng", "fin" };
    /// <summary>
    /// Stays -1 when Awake finds no match; it is only logged, and the first language button press
    /// moves it back into range.
    /// </summary>
    public int current_language_index = -1;

    public GameObject container_screen_mode;

	public tk2dTextMesh text_fullscreen_x;
	public tk2dTextMesh text_screen_mode;
	public tk2dTextMesh text_music_x;
    public tk2dTextMesh text_sfx_x;
    public tk2dTextMesh text_tutorial_x;
    public tk2dTextMesh text_vsync_x;
    public tk2dTextMesh text_music_volume;
    public tk2dTextMesh text_sfx_volume;

	public GameObject panel_page_options_1;
	public GameObject panel_page_options_2;
	public GameObject panel_page_options_3;

	public GameObject text_level_name;
	public GameObject text_level_desc;
	public tk2dTextMesh text_stars;
	public tk2dSprite sprite_star_upgrades;

	public tk2dTextMesh text_upgrade_stars;
	public tk2dSprite sprite_upgrade_star;

	public tk2dTextMesh text_options_language;

	public tk2dTextMesh text_upgrade_title;
	public tk2dTextMesh text_upgrade_desc;

	public tk2dTextMesh text_upgrade_level;
	public tk2dTextMesh text_upgrade_current;
	public tk2dTextMesh text_upgrade_next;

	public GameObject button_upgrade_buy;
	public tk2dTextMesh text_upgrade_price;

	public GameObject button_main_menu;
	public GameObject button_upgrades;
	public GameObject button_planetopedia;

	public GameObject container_tutorial;
	public GameObject sprite_tutorial_arrow;
	public tk2dTextMesh text_tutorial;

    /// <summary>
    /// Selected upgrade tile, null until Upgrade_Click runs; Update_Upgrades hides the buy button
    /// and price star while it is null.
    /// </summary>
    public ARM_Upgrade current_upgrade;

    public tk2dSprite sprite_fader;

    /// <summary>
    /// Kept so Upgrade_Buy can finish a running star flash before starting another, and so
    /// Check_Tutorials creates the endless arrow tween only once.
    /// </summary>
    public Tweener tween_map_location_button;
    public Tweener tween_upgrade_stars;
    public Tweener tween_tutorial_arrow;

    public Texture2D texture_cursor;

    public List<GameObject> text_mesh_list = new List<GameObject>();

    /// <summary>
    /// Number of unlocked locations whose reveal tween has not started yet; while above zero, map
    /// Back, Upgrades and Planetopedia clicks are ignored, and reaching zero calls
    /// Enable_Map_Buttons.
    /// </summary>
    private int opens_left = 0;

    /// <summary>
    /// Set true in Start; gates the inventory update and the shop-data save in
    /// Options_Reset_Confirm.
    /// </summary>
    private bool is_mobile = false;

    /// <summary>
    /// True while Animate_Map_Location runs, which blocks Map_Location_Click; cleared by
    /// Enable_Map_Buttons, by Main_Start_Click, and when the animated level has no stars.
    /// </summary>
    private bool is_animating = false;

    protected static GUI_Main_Menu singleton_instance;

    public static GUI_Main_Menu instance
    {
        get
        {
            return Get_Instance();
        }
    }

    /// <summary>
    /// Caches the first instance found in the scene; if none exists it logs, returns null and
    /// searches again on the next call, because the cache is still empty.
    /// </summary>
    public static GUI_Main_Menu Get_Instance()
    {
        if (singleton_instance != null)
        {
            return singleton_instance;
        }

        singleton_instance = FindObjectOfType(typeof(GUI_Main_Menu)) as GUI_Main_Menu;
        if (singleton_instance == null)
        {
            Log.Error("Unable to find GUI_Main_Menu singleton instance");
        }

        return singleton_instance;
    }

    /// <summary>
    /// Runs before Start, so current_language_index is ready before Switch_Language uses the
    /// translator at the end of Start.
    /// </summary>
    private void Awake()
    {
        string language = Translator.Instance.Get_Current_Language();
        for (int i = 0; i < language_list.Count; i++)
        {
            if (language == language_list[i])
            {
                current_language_index = i;
                break;
            }
        }

        if (current_language_index < 0)
        {
            Log.Error("Error setting language index");
        }

    }

    /// <summary>
    /// Gathers every object tagged UI_Text and merges them into Game_Manager's text_mesh_list, so
    /// that shared list also holds this scene's text objects.
    /// </summary>
    public void Init()
    {
        Game_Manager gm = Game_Manager.Get_Instance();
        text_mesh_list = Game_Funcs.Advanced_List_Add(GameObject.FindGameObjectsWithTag("UI_Text"), string.Empty);

        gm.text_mesh_list = Game_Funcs.Merge_List(gm.text_mesh_list, text_mesh_list);
    }

	// Use this for initialization
	void Start()
	{
        Log.Message("GUI_Main_Menu::Start");

        // Set unconditionally, so the mobile-only branch in Options_Reset_Confirm always runs.
        is_mobile = true;

		Game_Manager gm = Game_Manager.Get_Instance();

		// Lookups by name return null if an object is missing or inactive, and the GetComponent
		// calls would then throw, so these names must match active scene objects.
		container_tutorial = GameObject.Find("Container_Tutorial");
		sprite_tutorial_arrow = GameObject.Find("Sprite_Tutorial_Arrow");
		text_tutorial = GameObject.Find("Text_Tutorial").GetComponent<tk2dTextMesh>();
		container_tutorial.SetActive(false);

		button_main_menu = GameObject.Find("Button_Main_Menu");
		button_upgrades = GameObject.Find("Button_Upgrades");
		button_planetopedia = GameObject.Find("Button_Planetopedia");

		sprite_fader = GameObject.Find("Fader").GetComponent<tk2dSprite>();
		container_screen_mode = GameObject.Find("Container_Screen_Mode");

		text_music_x = GameObject.Find("Text_Music_x").GetComponent<tk2dTextMesh>();
        text_sfx_x = GameObject.Find("Text_Sfx_x").GetComponent<tk2dTextMesh>();
        text_tutorial_x = GameObject.Find("Text_Tutorial_x").GetComponent<tk2dTextMesh>();
        text_vsync_x = GameObject.Find("Text_VSync_x").GetComponent<tk2dTextMesh>();
        text_music_volume = GameObject.Find("Text_Music_Volume").GetComponent<tk2dTextMesh>();
        text_sfx_volume = GameObject.Find("Text_Sfx_Volume").GetComponent<tk2dTextMesh>();

		text_fullscreen_x = GameObject.Find("Text_Fullscreen").GetComponent<tk2dTextMesh>();
		text_screen_mode = GameObject.Find("Text_Screen_Mode").GetComponent<tk2dTextMesh>();

        tk2dUIDragItem_EX drag_music    = GameObject.Find("Slider_Music").GetComponentInChildren<tk2dUIDragItem_EX>();
        tk2dUIDragItem_EX drag_sfx      = GameObject.Find("Slider_Sfx").GetComponentInChildren<tk2dUIDragItem_EX>();

        // Places each slider handle at the audio category's current volume so the controls match
        // what is heard.
        drag_music.Set_Start_Pos(AudioController.GetCategoryVolume("Music"));
        drag_sfx.Set_Start_Pos(AudioController.GetCategoryVolume("SFX"));

		// -1 means no screen mode is chosen yet. The GUI camera's pixel size is matched against
		// the list, and only when it holds more than two entries; a 1280x720 camera picks the
		// entry with x_size 1280 and y_size 720 and stores that entry's own index field, not its
		// list position.
		if (gm.current_screen_mode_index == -1)
		{
			int x = (int)Game_Manager.camera_GUI.camera.pixelWidth;
			int y = (int)Game_Manager.camera_GUI.camera.pixelHeight;
			if (gm.screen_mode_list.Count > 2)
			{
                Log.Message("Trying to re-check resolution in GUI_Main_Menu (" + x + "," + y + ")");
				foreach (Screen_Mode sm in gm.screen_mode_list)
				{
					if (x == sm.x_size &&
					    y == sm.y_size)
					{
						gm.current_screen_mode_index = sm.index;
						break;
					}
				}
			}	
		}
		Update_Screen_Mode();
		Update_Music_And_Sfx();
        Update_Misc();

		// GameObject.Find only returns active objects, so the option pages and dialogs are fetched
		// first and hidden afterwards; reversing the order would leave these fields null.
		panel_page_options_1		= GameObject.Find("Page Options 1");
		panel_page_options_2		= GameObject.Find("Page Options 2");
		panel_page_options_3		= GameObject.Find("Page Options 3");

        dialog_reset                = GameObject.Find("Dialog_Reset_Data");
        dialog_reset.SetActive(false);
        dialog_reset_upgrades       = GameObject.Find("Dialog_Reset_Upgrades");
        dialog_reset_upgrades.SetActive(false);

		panel_page_options_2.gameObject.SetActive(false);
		panel_page_options_3.gameObject.SetActive(false);
	
		panel_main_menu				= GameObject.Find("Panel_Main_Menu");
		panel_map					= GameObject.Find("Panel_Map");
		panel_options				= GameObject.Find("Panel_Options");
		panel_upgrades				= GameObject.Find("Panel_Upgrades");
		panel_sector_details		= GameObject.Find("Panel_Sector_Details");

		text_level_name				= GameObject.Find("Text_Level_Name");
		text_level_desc				= GameObject.Find("Text_Level_Desc");
		text_stars					= GameObject.Find("Text_Stars").GetComponent<tk2dTextMesh>();

		text_options_language		= GameObject.Find("Text_Language").GetComponent<tk2dTextMesh>();
		// The label uses the saved "language" preference, default "eng"; other languages show
		// their own name followed by the English one in parentheses, and Switch_Language at the
		// end of Start rewrites it.
		string language 					= PlayerPrefs.GetString("language", "eng");
		string translate_id 				= "menu_" + language;
		Translator translator 				= Translator.Instance;

		if (language == "eng")
		{
			text_options_language.text		= translator.Get_Text(translate_id);
		}
		else
		{
			text_options_language.text		= translator.Get_Text(translate_id) + " (" + translator.Get_Text(translate_id, "eng") + ")";
		}

		text_upgrade_title			= GameObject.Find("Text_Upgrade_Description_Title").GetComponent<tk2dTextMesh>();
		text_upgrade_desc			= GameObject.Find("Text_Upgrade_Description").GetComponent<tk2dTextMesh>();
		text_upgrade_title.text		= string.Empty;
		text_upgrade_desc.text		= string.Empty;
		text_upgrade_level			= GameObject.Find("Text_Upgrade_Level").GetComponent<tk2dTextMesh>();
		text_upgrade_current		= GameObject.Find("Text_Upgrade_Current").GetComponent<tk2dTextMesh>();
		text_upgrade_next			= GameObject.Find("Text_Upgrade_Next").GetComponent<tk2dTextMesh>();
		text_upgrade_level.text		= string.Empty;
		text_upgrade_current.text	= string.Empty;
		text_upgrade_next.text		= string.Empty;
		button_upgrade_buy			= GameObject.Find("Button_Buy_Upgrade");
		text_upgrade_price			= GameObject.Find("Text_Price").GetComponent<tk2dTextMesh>();

		text_upgrade_stars			= GameObject.Find("Text_Upgrade_Stars").GetComponent<tk2dTextMesh>();
		sprite_upgrade_star			= GameObject.Find("Sprite_Upgrade_Star").GetComponent<tk2dSprite>();

		sprite_star_upgrades 		= GameObject.Find("Sprite_Star_Upgrades").GetComponent<tk2dSprite>();

        // The VSync button is hidden, although Options_VSync_Toggle and its label remain wired.
        GameObject.Find("Button_VSync").SetActive(false);

		ARM_Vars vars = ARM_Vars.Get_Instance();

        // Saved options must be loaded before the map and upgrade refreshes below, which read
        // stars, map items and upgrade levels.
        vars.Load_Options();

		Init_Map_Locations();
		Update_Upgrades();

        // Coming back to show credits opens the options panel on page 3 and clears start_in_map
        // and level_to_animate, so no map animation is requested later.
        if (gm.enter_credits)
        {
			gm.enter_credits				= false;
			gm.start_in_map					= false;
			gm.level_to_animate				= -1;

			panel_main_menu.SetActive(false);
			panel_map.SetActive(false);
			panel_options.SetActive(true);
			panel_page_options_1.gameObject.SetActive(false);
			panel_page_options_2.gameObject.SetActive(false);
			panel_page_options_3.gameObject.SetActive(true);
			panel_upgrades.SetActive(false);
			panel_sector_details.SetActive(false);
		}
		else
		{
			// Otherwise start_in_map chooses between the map and the main menu; the null checks
			// let a missing panel be skipped.
			if (gm.start_in_map)
			{
				if (panel_main_menu) panel_main_menu.SetActive(false);
				if (panel_map)       panel_map.SetActive(true);
			}
			else
			{
				if (panel_main_menu) panel_main_menu.SetActive(true);
				if (panel_map)       panel_map.SetActive(false);
			}

			if (panel_options)       panel_options.SetActive(false);
			if (panel_upgrades)      panel_upgrades.SetActive(false);
			if (panel_sector_details)panel_sector_details.SetActive(false);
		}

		// Runs last so translations are applied after every text and panel state has been set.
		Switch_Language();
	}

    // Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// Recomputes which upgrades can be bought. The marines category needs level 2 and tech needs
	/// level 3 to have at least one normal star; inside those, and in the remaining category, some
	/// upgrades also need another upgrade at level 1 or higher. Each upgrade is then re-activated
	/// at its current level.
	/// </summary>
	public void Update_Upgrades()
	{
        ARM_Vars vars = ARM_Vars.Get_Instance();

        // A level counts as cleared when it has at least one normal star; for example, level 2
        // cleared with stamina_training at level 0 enables every marines upgrade except
        // rapid_deployment.
        bool map2_normal	= ARM_Vars.Get_Instance().Get_Map_Item_By_Level_Num(2).stars_normal > 0 ? true : false;
        bool map3_normal	= ARM_Vars.Get_Instance().Get_Map_Item_By_Level_Num(3).stars_normal > 0 ? true : false;

        // Each of these ids must resolve to an upgrade, because .level is read directly from the
        // lookup.
        bool up_deployment      = vars.Get_Upgrade_By_Id("orbital_deployment").level > 0             ? true : false;
        bool up_bombardment     = vars.Get_Upgrade_By_Id("orbital_bombardment").level > 0            ? true : false;
        bool up_stamina         = vars.Get_Upgrade_By_Id("stamina_training").level > 0               ? true : false;
        bool up_cqb_training    = vars.Get_Upgrade_By_Id("cqb_training").level > 0                   ? true : false;
        bool up_tech_affinity   = vars.Get_Upgrade_By_Id("technology_affinity").level > 0            ? true : false;
        bool up_engineering     = vars.Get_Upgrade_By_Id("engineering").level > 0                    ? true : false;
        bool up_warfare_affin   = vars.Get_Upgrade_By_Id("warfare_affinity").level > 0               ? true : false;

		// With nothing selected, the buy button and price star are hidden.
		if (!current_upgrade)
		{
			button_upgrade_buy.SetActive(false);
			sprite_upgrade_star.gameObject.SetActive(false);
		}

        foreach (ARM_Upgrade au in vars.upgrade_list)
        {
            // Marines prerequisites: rapid_deployment needs stamina_training and quality_armour
            // needs cqb_training.
            if (au.category == "marines")
            {
                if (!map2_normal)
                {
                    au.Disable();
                }
                else
                {
                    if (au.id == "rapid_deployment" && !up_stamina)
                    {
                        au.Disable();
                    }
                    else if (au.id == "quality_armour" && !up_cqb_training)
                    {
                        au.Disable();
                    }
                    else
                    {
                        au.Enable();
                    }
                }
            }
            else if (au.category == "tech")
            {
                if (!map3_normal)
                {
                    au.Disable();
                }
                else
                {
                    // Both pyrotechnics and anti_armour_technology need warfare_affinity.
                    if (au.id == "pyrotechnics" && !up_warfare_affin)
                    {
                        au.Disable();
                    }
                    else if (au.id == "anti_armour_technology" && !up_warfare_affin)
                    {
                        au.Disable();
                    }
                    else
                    {
                        // anti_shield_technology needs both technology_affinity and engineering.
                        if (au.id == "anti_shield_technology")
                        {
                            if (!up_tech_affinity || !up_engineering)
                            {
                                au.Disable();
                            }
                            else
                            {
                                au.Enable();
                            }
                        }
                        else
                        {
                            au.Enable();
                        }
                    }
                }
            }
            else
            {
                // Upgrades outside marines and tech are not gated by map progress; only
                // warhead_quality needs orbital_bombardment and reinforcements needs
                // orbital_deployment.
                if (au.id == "warhead_quality" && !up_bombardment)
                {
                    au.Disable();
                }
                else if (au.id == "reinforcements" && !up_deployment)
                {
                    au.Disable();
                }
                else
                {
                    au.Enable();
                }
            }

            // Re-applies each upgrade's current level after its enabled state has been set.
            au.Activate(au.level);
        }
	}

	/// <summary>
	/// Ignored once quitting has begun. Resets stars_offset, clears is_animating, shows the map
	/// with map music and then checks whether a tutorial hint applies.
	/// </summary>
	public void Main_Start_Click()
	{
		Game_Manager gm = Game_Manager.Get_Instance();
		if (gm.quitting) return;

		gm.stars_offset = 0;
		panel_main_menu.SetActive(false);
		panel_map.SetActive(true);
        is_animating = false;

		AudioController.Play("UI_click");
		if (gm)
		{
			AudioController.PlayMusic("map");
		}

		Check_Tutorials();
	}

	/// <summary>
	/// Shows a tutorial hint with a bobbing arrow: the first hint while level 1 has no normal star,
	/// and the "upgrade_here" hint while level 2 has none and no upgrade has been bought. It does
	/// nothing once either condition is passed.
	/// </summary>
	public void Check_Tutorials()
	{

		ARM_Vars vars = ARM_Vars.Get_Instance();

		if (vars.Get_Map_Item_By_Level_Num(1).stars_normal < 1)
		{
			container_tutorial.SetActive(true);
			TweenParms parms = new TweenParms();
			// Loops(-1, Yoyo) moves the arrow endlessly between its position and local (0,20,-1).
			parms.Prop("localPosition", new Vector3(0, 20, -1)).Loops(-1, LoopType.Yoyo);
			parms.Ease(EaseType.Linear);
			if (tween_tutorial_arrow == null) tween_tutorial_arrow = HOTween.To(sprite_tutorial_arrow.transform, 1f, parms);
		}
		else if (vars.Get_Map_Item_By_Level_Num(2).stars_normal < 1 &&  
		         !vars.upgrades_bought)
		{
			// This path must match the scene hierarchy; the tutorial container is moved under the
			// map's lower-left anchor and placed at (600,200,-1) there.
			GameObject map_panel = GameObject.Find("GUI/Panel_Map/Anchor (LowerLeft)");

			container_tutorial.SetActive(true);
			container_tutorial.transform.parent = map_panel.transform;
			container_tutorial.transform.localPosition = new Vector3(600, 200, -1);
			TweenParms parms = new TweenParms();
			parms.Prop("localPosition", new Vector3(0, 20, -1)).Loops(-1, LoopType.Yoyo);
			parms.Ease(EaseType.Linear);
			if (tween_tutorial_arrow == null) tween_tutorial_arrow = HOTween.To(sprite_tutorial_arrow.transform, 1f, parms);
			text_tutorial.text = Translator.Instance.Get_Text("upgrade_here");
		}
	}

    public void Main_Options_Click()
    {
		Game_Manager gm = Game_Manager.Get_Instance();
		if (gm.quitting) return;

        panel_main_menu.SetActive(false);
        panel_options.SetActive(true);
		panel_page_options_1.gameObject.SetActive(true);
		panel_page_options_2.gameObject.SetActive(false);
		panel_page_options_3.gameObject.SetActive(false);

		AudioController.Play("UI_click");
    }

    /// <summary>
    /// Runs only once: it sets quitting so the main-menu handlers that check it ignore clicks,
    /// fades the music and the fader sprite to opaque black over one second, and quits the
    /// application when the fade tween completes.
    /// </summary>
    public void Main_Quit_Click()
    {
        Game_Manager gm = Game_Manager.Get_Instance();

        if (!gm.quitting)
        {
			AudioController.Play("UI_click");
            AudioObject current_music = AudioController.GetCurrentMusic();
            if (current_music) current_music.FadeOut(1.0f);

            gm.quitting = true;

            TweenParms parms = new TweenParms();
            parms.Prop("color", new Color(0, 0, 0, 1));
            parms.Ease(EaseType.Linear);

            HOTween.To(sprite_fader, 1, parms).ApplyCallback(CallbackType.OnComplete, () =>
            {
                Application.Quit();
            });
        }
    }

	public void Main_Shop_Click()
	{
		Game_Manager gm = Game_Manager.Get_Instance();
		if (gm.quitting) return;

		AudioController.Play("UI_click");
		GUI_Shop.Get_Instance().Open();
	}

	public void Map_Shop_Click()
	{
		AudioController.Play("UI_click");
		GUI_Shop.Get_Instance().Open();
	}

	/// <summary>
	/// Wipes progress: each map item reached through a location gets stars_normal and unlocked_step
	/// set to 0, robot and tower locks and upgrades are reset, and stars are restored before
	/// everything is saved.
	/// </summary>
	public void Options_Reset_Confirm()
	{
		Game_Manager gm 			= Game_Manager.Get_Instance();
		ARM_Vars vars 				= ARM_Vars.Get_Instance();

		AudioController.Play("UI_click");

		// -1 stops the following Update_Map_Locations from starting an unlock animation.
		gm.level_to_animate 		= -1;

		// shop_items is read before the resets and assigned back after them, so the resets do not
		// change what vars.shop_items holds.
		Shop_Items_Status sis = vars.shop_items;

		for (int i = 0; i < gm.map_location_list.Count; i++)
		{
			Map_Location ml = gm.map_location_list[i];
			Map_Item mi = vars.Get_Map_Item_By_Level_Num(ml.level_num);
			if (mi != null)
			{
				mi.stars_normal = 0;
				mi.unlocked_step = 0;
			}
		}

		vars.upgrades_bought = false;
        vars.Reset_Robot_Lock_Status();
        vars.Reset_Tower_Lock_Status();
		Reset_Upgrades();
		Update_Upgrades();
		vars.shop_items = sis;
		Update_Map_Locations();
		if (is_mobile)
		{
			gm.Update_Inventory();
			vars.Save_Shop_Data();
		}
		// Sets stars back to unlocked_stars after the map reset, then lets Game_Manager
		// recalculate and display them.
		vars.stars = vars.unlocked_stars;
		gm.Recalculate_Stars();
        gm.Update_Stars();
		vars.Save_Options();

        dialog_reset.SetActive(false);
	}

    public void Options_Reset_Cancel()
    {
        AudioController.Play("UI_click");
        dialog_reset.SetActive(false);
    }

    /// <summary>
    /// Only opens the confirmation dialog; Options_Reset_Confirm does the reset.
    /// </summary>
    public void Options_Reset()
    {
		AudioController.Play("UI_click");
        dialog_reset.SetActive(true);
    }

	public void Options_Credits2_Click()
	{
		AudioController.Play("UI_click");
		panel_page_options_1.gameObject.SetActive(false);
		panel_page_options_2.gameObject.SetActive(true);
        panel_page_options_3.gameObject.SetActive(false);
	}

	/// <summary>
	/// Toggles between option pages 1 and 2 and logs the credits analytics event only when opening
	/// page 2; page 3 is not touched.
	/// </summary>
	public void Options_Credits_Click()
    {
        AudioController.Play("UI_click");
		if (panel_page_options_1.activeSelf)
		{
			panel_page_options_1.gameObject.SetActive(false);
			panel_page_options_2.gameObject.SetActive(true);
			Game_Analytics.Credits();
		}
		else
        {
            panel_page_options_1.gameObject.SetActive(true);
            panel_page_options_2.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Options are saved every time the panel is left this way.
    /// </summary>
    public void Options_Back_Click()
    {
		AudioController.Play("UI_click");
        panel_options.SetActive(false);
        panel_main_menu.SetActive(true);
        ARM_Vars.Get_Instance().Save_Options();
    }

	/// <summary>
	/// Each credits handler plays the click sound, logs a named analytics event and opens an
	/// external page with Application.OpenURL.
	/// </summary>
	public void Credits_DTU_Click()
	{
		AudioController.Play("UI_click");
		Game_Analytics.Custom_Event("Credits_DTU_Click");
		Application.OpenURL("https://www.assetstore.unity3d.com/en/#!/content/24841");
	}
	
	public void Credits_DIM_Click()
	{
		AudioController.Play("UI_click");
		Game_Analytics.Custom_Event("Credits_DIM_Click");
		Application.OpenURL("https://www.assetstore.unity3d.com/en/#!/content/27669");
	}
	
	public void Credits_2dtoolkit_Click()
	{
		AudioController.Play("UI_click");
		Game_Analytics.Custom_Event("Credits_2dtoolkit_Click");
		Application.OpenURL("https://www.assetstore.unity3d.com/en/#!/content/908");
	}

	public void Credits_Music_Click()
	{
		AudioController.Play("UI_click");
		Game_Analytics.Custom_Event("Credits_Music_Click");
		Application.OpenURL("http://www.composer.example");
	}

	public void Credits_Voice_Click()
	{
		AudioController.Play("UI_click");
		Game_Analytics.Custom_Event("Credits_Voice_Click");
		Application.OpenURL("http://www.voiceactor.example");
	}
	
	/// <summary>
	/// Ignored while unlock reveals are pending. Returns to the main menu and clears start_in_map
	/// and level_to_animate, so the next map entry does not replay an animation.
	/// </summary>
	public void Map_Back_Click()
	{
		if (opens_left > 0) return;

		AudioController.Play("UI_click");
		panel_map.SetActive(false);
		panel_main_menu.SetActive(true);
		Game_Manager gm 					= FindObjectOfType(typeof(Game_Manager)) as Game_Manager;
		if (gm)
		{
			AudioController.PlayMusic("main_menu");
		}

		gm.start_in_map					= false;
		gm.level_to_animate				= -1;
	}
	
	/// <summary>
	/// Ignored while reveals are pending. Opens the upgrades panel with a 0.2 s scale from
	/// (0.75,0,1) to full size and hides any leftover reset dialog.
	/// </summary>
	public void Map_Upgrades_Click()
	{
		if (opens_left > 0) return;

		AudioController.Play("UI_click");
		AudioController.Play("UI_open");
		Game_Analytics.Custom_Event("Map_Upgrades_Click");
		panel_upgrades.SetActive(true);
        dialog_reset_upgrades.SetActive(false);
		TweenParms parms = new TweenParms();
		panel_upgrades.transform.localScale = new Vector3(0.75f, 0f, 1.0f);
		parms.Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f));
		parms.Ease(EaseType.Linear);
		HOTween.To(panel_upgrades.transform, 0.2f, parms);
	}

	public void Map_Planetopedia_Click()
	{
		if (opens_left > 0) return;

		AudioController.Play("UI_click");
		AudioController.Play("UI_open");
		Game_Analytics.Custom_Event("Map_Planetopedia_Click");
		GUI_Planetopedia.Get_Instance().Open();
	}
	
	/// <summary>
	/// Ignored during map animation. Stores the clicked location and its level number in
	/// Game_Manager, where Sector_Details_Start_Normal_Click reads them, and fills the sector name
	/// and description.
	/// </summary>
	public void Map_Location_Click(tk2dUIItem clickedUIItem)
	{
		Game_Manager gm = Game_Manager.Get_Instance();
		if (is_animating) return;

		AudioController.Play("UI_click");
		AudioController.Play("UI_open");

		Map_Location ml = clickedUIItem.GetComponent<Map_Location>();
		gm.current_map_location = ml;
		gm.current_level_num = gm.current_map_location.level_num;

		Game_Analytics.Map_Location_Click(ml.level_helper_name);

		tk2dTextMesh text_mesh = text_level_name.GetComponent<tk2dTextMesh>();
		Map_Item mi = ARM_Vars.Get_Instance().Get_Map_Item_By_Level_Num(ml.level_num);
		text_mesh.text = Translator.Instance.Get_Text(mi.level_name);
		// A non-empty level_num_str is appended after a space, giving for example the translated
		// name followed by " 2".
		if (mi.level_num_str.Length > 0)
		{
			text_mesh.text = text_mesh.text + " " + mi.level_num_str;
		}

		text_mesh = text_level_desc.GetComponent<tk2dTextMesh>();
		text_mesh.text = Translator.Instance.Get_Text(mi.level_desc);
		ml.OnClick();
	}
	
	/// <summary>
	/// Saves options, then shrinks the panel back to (0.75,0,1) over 0.2 s and deactivates it only
	/// when that tween completes.
	/// </summary>
	public void Upgrades_Close_Click()
	{
		AudioController.Play("UI_click");
		AudioController.Play("UI_close");
		ARM_Vars.Get_Instance().Save_Options();
		panel_upgrades.SetActive(true);
		TweenParms parms = new TweenParms();
		parms.Prop("localScale", new Vector3(0.75f, 0f, 1.0f));
		parms.Ease(EaseType.Linear);
		HOTween.To(panel_upgrades.transform, 0.2f, parms).ApplyCallback(CallbackType.OnComplete, () =>
		{
			panel_upgrades.SetActive(false);
		});
	}

	/// <summary>
	/// Works on the upgrade passed in, which hides the field of the same name. Translation keys are
	/// built as "upgrade_&lt;id&gt;_level_&lt;n&gt;"; for example, id engineering at level 2 shows
	/// the keys for levels 2 and 3. Level 0 shows only the next level and level 5 only the current
	/// one, matching the cap in Upgrade_Buy.
	/// </summary>
	public void Update_Upgrade_Level_Texts(ARM_Upgrade current_upgrade)
	{
		string level_text = Translator.Instance.Get_Text("upgrade_current_level");
		string next_level_text = Translator.Instance.Get_Text("upgrade_next_level");
		
		text_upgrade_level.text = Translator.Instance.Get_Text("upgrade_level") + " " + current_upgrade.level;
		
		if (current_upgrade.level > 0)
		{
			text_upgrade_current.text = level_text + ": " + 
				Translator.Instance.Get_Text("upgrade_" + current_upgrade.id + "_level_" + (current_upgrade.level));
			if (current_upgrade.level < 5)
			{
				text_upgrade_next.text = next_level_text + ": " + 
					Translator.Instance.Get_Text("upgrade_" + current_upgrade.id + "_level_" + (current_upgrade.level + 1));
			}
			else
			{
				text_upgrade_next.text = string.Empty;
			}
		}
		else
		{
			text_upgrade_current.text = string.Empty;
			text_upgrade_next.text = next_level_text + ": " + 
				Translator.Instance.Get_Text("upgrade_" + current_upgrade.id + "_level_" + (current_upgrade.level + 1));
		}
		text_upgrade_title.text = Translator.Instance.Get_Text("upgrade_" + current_upgrade.id);
		text_upgrade_desc.text = Translator.Instance.Get_Text("upgrade_" + current_upgrade.id + "_desc");
	}

	/// <summary>
	/// Hides the tutorial, deselects the previous tile and selects the clicked one, then shows the
	/// buy button and price star only when the upgrade is enabled.
	/// </summary>
	public void Upgrade_Click(tk2dUIItem clickedUIItem)
	{
		AudioController.Play("UI_click");
		AudioController.Play("UI_open");

		container_tutorial.SetActive(false);

		if (current_upgrade)
		{
            current_upgrade.Set_Status(false);
		}

		current_upgrade = clickedUIItem.GetComponent<ARM_Upgrade>();
        current_upgrade.Set_Status(true);
		// The price shown is level+1, the same formula Upgrade_Buy charges; at level 5 it reads "-".
		text_upgrade_price.text = current_upgrade.level > 4 ? "-" : string.Empty + (current_upgrade.level + 1);
		Update_Upgrade_Level_Texts(current_upgrade);
		button_upgrade_buy.SetActive(current_upgrade.is_enabled);
        sprite_upgrade_star.gameObject.SetActive(current_upgrade.is_enabled);
	}

	public void Reset_Upgrades_Cancel()
	{
		AudioController.Play("UI_click");
		dialog_reset_upgrades.SetActive(false);
	}

	/// <summary>
	/// Only shows the dialog; the reset itself runs in Reset_Upgrades_Ok.
	/// </summary>
	public void Reset_Upgrades_Confirm()
	{
		AudioController.Play("UI_click");
        dialog_reset_upgrades.SetActive(true);
	}

	/// <summary>
	/// Sets every upgrade to level 0 and refunds all spent stars by restoring stars to
	/// unlocked_stars; the selected upgrade's texts are refreshed and its price shows 1.
	/// </summary>
	public void Reset_Upgrades()
	{
		ARM_Vars vars = ARM_Vars.Get_Instance();
		
		foreach (ARM_Upgrade au in vars.upgrade_list)
		{
			au.level = 0;
			// Activate(-1) is applied first, then Update_Upgrades re-activates each upgrade at its
			// new level 0 after recomputing enabled states.
			au.Activate(-1);
		}
		
		Update_Upgrades();
		
		vars.stars = vars.unlocked_stars;
		Game_Manager.Get_Instance().Recalculate_Stars();
		Game_Manager.Get_Instance().Update_Stars();

		if (current_upgrade)
		{
			Update_Upgrade_Level_Texts(current_upgrade);
			text_upgrade_price.text = string.Empty + (current_upgrade.level + 1);
		}
	}

    public void Reset_Upgrades_Ok()
    {
		AudioController.Play("UI_click");
        Reset_Upgrades();
        dialog_reset_upgrades.SetActive(false);
    }

	/// <summary>
	/// Buys one level if the selected upgrade is below level 5 and enough stars are left. Each
	/// level costs level+1, so levels 1 to 5 cost 1, 2, 3, 4 and 5 stars, 15 in total; for example,
	/// level 2 with 4 stars pays 3 and ends at level 3 with 1 star.
	/// </summary>
	public void Upgrade_Buy()
	{
		AudioController.Play("UI_click");
		ARM_Vars vars = ARM_Vars.Get_Instance();
		
		if (current_upgrade != null)
		{
			if (current_upgrade.level < 5)
			{
				int price = current_upgrade.level + 1;
				if (price <= vars.stars)
				{
					AudioController.Play("upgrade_buy");
					current_upgrade.level++;
					current_upgrade.Activate(current_upgrade.level);
					vars.stars -= price;
					text_upgrade_stars.text = string.Empty + vars.stars;
					text_stars.text = string.Empty + vars.stars;
					TweenParms p = new TweenParms();
					p.Prop("color",	 		new Color(255,255,255,0));
					p.Prop("scale",			new Vector3(2, 2, 1));
					p.Ease(EaseType.Linear);

					// HOTween.From plays from the given colour and double scale back to the
					// current values, on the star sprite of the level just reached (index
					// level-1).
					tween_upgrade_stars = HOTween.From(current_upgrade.sprite_level_star[current_upgrade.level - 1], 0.25f, p);

					Update_Upgrade_Level_Texts(current_upgrade);
					// Re-evaluated because the new level may meet another upgrade's prerequisite.
					Update_Upgrades();

					Game_Analytics.Upgrade_Bought(current_upgrade.id, current_upgrade.level);

					if (current_upgrade.level > 4)
					{
						text_upgrade_price.text = "-";
					}
					else
					{
						text_upgrade_price.text = string.Empty + (current_upgrade.level + 1);
					}

					// Marks a purchase so Check_Tutorials stops showing the upgrade hint.
					vars.upgrades_bought = true;
				}
				else
				{
					AudioController.Play("UI_fail");
					if (tween_upgrade_stars != null)
					{
						// Finishing any running flash first puts the star back at its rest values
						// before the red failure flash starts from them.
						tween_upgrade_stars.Complete();
					}

					TweenParms p		= new TweenParms();
					p.Prop("color",	 		new Color(255,0,0,255));
					p.Prop("scale",			new Vector3(1.25f, 1.25f, 1));
					p.Ease(EaseType.Linear);

					tween_upgrade_stars 	= HOTween.From(sprite_upgrade_star, 0.25f, p);
				}
			}
		}
	}

	public void Sector_Details_Close_Click()
	{
		AudioController.Play("UI_click");
		AudioController.Play("UI_close");
		TweenParms parms = new TweenParms();
		parms.Prop("localScale", new Vector3(0.75f, 0f, 1.0f));
		parms.Ease(EaseType.Linear);
		HOTween.To(panel_sector_details.transform, 0.2f, parms).ApplyCallback(CallbackType.OnComplete, () =>
		{
			panel_sector_details.SetActive(false);
		});
	}

	/// <summary>
	/// Uses the level number stored by Map_Location_Click, builds the scene name as "scene_" plus
	/// the map item's level_id, and tells the loader to start loading it.
	/// </summary>
	public void Sector_Details_Start_Normal_Click()
	{
		AudioController.Play("UI_click");
		AudioController.Play("menu_start");
		Game_Manager gm		= Game_Manager.Get_Instance();
		int level_num		= gm.current_level_num;
		Map_Item mi			= ARM_Vars.Get_Instance().Get_Map_Item_By_Level_Num(level_num);
		Log.Message("Start normal mode for level scene_" + mi.level_id);
		Game_Analytics.Start_Level(mi.level_name, level_num);
		gm.loader.scene_to_load	= "scene_" + mi.level_id;
		gm.loader.Set_State(Loader_State.Start_Loading);
	}

	/// <summary>
	/// Rebuilds Game_Manager's location list from the direct children of Map_Locations that carry a
	/// Map_Location, keeps the container across scene loads, sorts the list by ascending level_num
	/// and then refreshes it.
	/// </summary>
	public void Init_Map_Locations()
	{
		Log.Message("Init_Map_Locations()");

		Game_Manager gm = Game_Manager.Get_Instance();

		gm.map_location_list.Clear();
		GameObject go_map_locations = GameObject.Find("Map_Locations");
		if (!go_map_locations)
		{
			Log.Error("FATAL: Cannot find Map_Locations container!");
		}

		DontDestroyOnLoad(go_map_locations);

		foreach(Transform map_loc_node in go_map_locations.transform)
		{
			Map_Location ml = map_loc_node.GetComponent<Map_Location>();
			if (ml)
			{
				ml.Init();
				gm.map_location_list.Add(ml);
			}
		}
		
		if (gm.map_location_list.Count < 1)
		{
			Log.Error("FATAL: no map nodes found");
		}
		else
		{
			Log.Message("Found " + gm.map_location_list.Count + " map nodes");
		}

		gm.map_location_list.Sort(
			delegate (Map_Location a, Map_Location b)
			{
				return a.level_num - b.level_num;
			}
		);

		Update_Map_Locations();
	}
	
	/// <summary>
	/// Re-initialises every location, updates the star counters and decides which locations are
	/// visible. Level 1 is always shown, and the level being animated is shown with the plain
	/// sprite. Any other level is shown once its locked_before level has a normal star, except that
	/// during an animation a location at unlocked_step 1 is moved to step 2 and kept hidden for
	/// Animate_Map_Location to reveal. It then saves and, when level_to_animate is set, starts that
	/// animation.
	/// </summary>
	public void Update_Map_Locations()
	{
		Log.Message("Update_Map_Locations()");

		Game_Manager gm = Game_Manager.Get_Instance();
		ARM_Vars vars = ARM_Vars.Get_Instance();

		if (gm.map_location_list.Count < 1)
		{
			Log.Error("Update_Map_Locations() called before level nodes are initialized");
		}
		
		foreach (Map_Location ml in gm.map_location_list)
		{
			ml.Init ();
		}

		text_stars.text					= string.Empty + vars.stars;
		text_upgrade_stars.text			= string.Empty + vars.stars;

		for (int i = 0; i < gm.map_location_list.Count; i++)
		{
			Map_Location ml = gm.map_location_list[i];
			Map_Item mi = vars.Get_Map_Item_By_Level_Num(ml.level_num);

			bool current_level = false;
			
			if (mi != null)
			{
				if (ml.level_num == 1)
				{
					current_level = true;
				}
				else if (mi.level_num == gm.level_to_animate)
				{
					ml.button.SetSprite("map_location");
					current_level = true;
				}
				else
				{
					Map_Item before = vars.Get_Map_Item_By_Level_Num(mi.locked_before);
					if (gm.level_to_animate > 0)
					{
						if (before.stars_normal > 0)
						{
							// For example, with level_to_animate 2, a location unlocked by level 2
							// at step 1 is hidden now and shown on later refreshes, because its
							// step is no longer 1.
							if (mi.unlocked_step == 1)
							{
								mi.unlocked_step++;
							}
							else
							{
								current_level = true;
							}
						}
					}
					else
					{
						if (before.stars_normal > 0)
						{
							current_level = true;
						}
					}
				}
			}
			
			ml.Update_Stars();
			// Locations not reached are deactivated, which also excludes them from
			// activeInHierarchy checks in Animate_Map_Location.
			ml.gameObject.SetActive(current_level);
			if (current_level && ml.level_num != gm.level_to_animate)
			{
				ml.button.SetSprite(Get_Map_Rating_String(ml));

				// Reached but unplayed locations get an endless pulsing overlay to draw attention.
				if (mi.stars_normal < 1)
				{
					TweenParms parms = new TweenParms();
					parms.Prop("color", new Color(1, 1, 1, 1)).Loops(-1, LoopType.Yoyo);
					parms.Ease(EaseType.Linear);
					HOTween.To(ml.sprite_additive, 1f, parms);
				}
			}
		}
		
		gm.Update_Inventory();
		vars.Save_Options();
		
		// Animate location
		if (gm.level_to_animate != -1)
		{
			Log.Message("animate level num " + gm.level_to_animate);
			Map_Location ml = gm.Get_Map_Location_By_Level_Num(gm.level_to_animate);
			Animate_Map_Location(ml);
		}
	}
	
	/// <summary>
	/// Builds one timeline from a running delay. Earned stars pop in first, then the location
	/// button shrinks and regrows with its rating sprite, then each newly unlocked location draws
	/// its dashes one by one and grows in. For example, with 3 stars, stars start at 1.5, 1.925 and
	/// 2.35 s, the shrink at 2.775 s, the regrow at 3.6 s and the dashes at 4.225 s.
	/// </summary>
	public void Animate_Map_Location(Map_Location ml)
	{
		Game_Manager gm = Game_Manager.Get_Instance();
		ARM_Vars vars = ARM_Vars.Get_Instance();
		
		Map_Item mi		= vars.Get_Map_Item_By_Level_Num(ml.level_num);
		is_animating	= true;

		// Set when any tween is created; the three map buttons are then collapsed to scale 0 until
		// Enable_Map_Buttons grows them back.
		bool animating = false;

		float anim_speed			= 0.625f;
		float star_delay			= 0.425f;
		
		int i 						= 0;
		float delay					= 1.5f;
		
		foreach (tk2dSprite sprite in ml.star_list)
		{
			if (i >= mi.stars_normal)
			{
				break;
			}

			sprite.gameObject.SetActive(true);
			TweenParms parms = new TweenParms();
			parms.Prop("scale", new Vector3(0, 0, 1));
			parms.Ease(EaseType.EaseOutBounce);
			parms.Delay(delay);
			Tweener t = HOTween.From(sprite, anim_speed, parms);
			animating = true;

			// Captured per star so each OnStart closure restores the icon to its original scale.
			Vector3 oldscale = sprite_star_upgrades.scale;
			t.ApplyCallback(CallbackType.OnStart, () =>
			{
				AudioController.Play("star_get");
				// A negative stars_offset means the displayed counter is behind; each star's start
				// adds one back to it and pulses the star icon.
				if (gm.stars_offset < 0)
				{
					TweenParms p			= new TweenParms();
					sprite_star_upgrades.scale = new Vector3(10f, 10f, 1f);
					sprite_star_upgrades.color = new Color(1f, 1f, 1f, 0.5f);
					p.Prop("scale",			oldscale);
					p.Prop("color",			new Color(1, 1, 1, 1));
					p.Ease(EaseType.Linear);
					gm.stars_offset++;
					gm.Update_Stars();
					HOTween.To(sprite_star_upgrades, anim_speed * 0.5f, p);
				}
			}
			);

			i++;
			delay += star_delay;
		}
		
		if (mi.stars_normal > 0)
		{
			TweenParms parms			= new TweenParms();
			Vector3 oldscale		= ml.button.transform.localScale;
			parms.Prop("localScale",	new Vector3(0f, 0f, 1f));
			parms.Ease(EaseType.EaseInBounce);
			parms.Delay(delay);
			tween_map_location_button	= HOTween.To(ml.button.gameObject.transform, anim_speed, parms);
			delay				+= anim_speed + 0.2f;

			tween_map_location_button.ApplyCallback(CallbackType.OnStart, () =>
			{
				AudioController.Play("map_rank");
			}
			);
			
			tween_map_location_button.ApplyCallback(CallbackType.OnComplete, () =>
			{
				ml.button.SetSprite(Get_Map_Rating_String(ml));
			}
			);

			parms						= new TweenParms();
			parms.Prop("localScale",	oldscale);
			parms.Ease(EaseType.EaseOutElastic);
			parms.Delay(delay);
			HOTween.To(ml.button.gameObject.transform, anim_speed, parms);
			delay				+= anim_speed;

			List<int> next_levels	= vars.Get_Map_Unlock_List(ml);
			// With nothing to unlock, the buttons come back right away.
			if (next_levels.Count < 1)
			{
				Enable_Map_Buttons();
			}

			// Every unlocked location starts its dashes from the same point, so several unlocks
			// play in parallel.
			float stored_delay		= delay;
			foreach (int level_num in next_levels)
			{
				delay				= stored_delay;
				Map_Location map_loc = gm.Get_Map_Location_By_Level_Num(level_num);
				// A target that is already visible is not revealed again; only the buttons are
				// restored.
				if (map_loc.gameObject.activeInHierarchy)
				{
					Log.Message("Level " + level_num + " is active already");
					Enable_Map_Buttons();
				}
				else
				{

					// Counted before the tween is created so map buttons stay blocked until this
					// node's grow tween starts.
					opens_left++;
					map_loc.gameObject.SetActive(true);
					
					oldscale				= map_loc.button.transform.localScale;
					map_loc.button.transform.localScale	= new Vector3(0f, 0f, 1f);

					i						= 0;
					foreach (tk2dSprite sprite in map_loc.dash_list)
					{
						sprite.gameObject.SetActive(true);
						TweenParms parms2		= new TweenParms();

						sprite.color		= new Color(1f, 1f, 1f, 0f);
						sprite.scale		= new Vector3(0f, 0f, 1f);

						parms2.Prop("color", new Color(1, 1, 1, 1));
						parms2.Prop("scale", new Vector3(0.4f, 0.4f, 1));
						parms2.Ease(EaseType.EaseOutBounce);
						parms2.Delay(delay);

						delay += star_delay;
						animating			= true;
						Tweener t			= HOTween.To(sprite, anim_speed, parms2);
						
						t.ApplyCallback(CallbackType.OnStart, () =>
						{
							AudioController.Play("march");
						}
						);

						i++;
					}

					parms						= new TweenParms();
					parms.Prop("localScale",	oldscale);
					parms.Ease(EaseType.EaseInBounce);
					parms.Delay(delay);
					Tweener tweenMapNode		= HOTween.To(map_loc.button.gameObject.transform, anim_speed, parms);

					// The last pending node to start growing calls Enable_Map_Buttons; each node
					// also starts its endless pulsing overlay.
					tweenMapNode.ApplyCallback(CallbackType.OnStart, () =>
					{
						AudioController.Play("march");
						opens_left--;
						if (opens_left == 0)
						{
							Enable_Map_Buttons();
						}

						parms = new TweenParms();
						parms.Prop("color", new Color(1, 1, 1, 1)).Loops(-1, LoopType.Yoyo);
						parms.Ease(EaseType.Linear);
						HOTween.To(map_loc.sprite_additive, 1f, parms);
					}
					);

					delay				+= anim_speed + 0.2f;
				}
			}
		}
		else
		{
			is_animating				= false;
		}
		
		if (animating)
		{
			button_main_menu.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
			button_upgrades.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
			button_planetopedia.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
		}
	}

	/// <summary>
	/// Appends a rank suffix by normal stars: 3 or more gives gold, 2 silver and 1 bronze, and 0
	/// keeps the plain "map_location"; for example, 2 stars gives "map_location_silver".
	/// </summary>
	public string Get_Map_Rating_String(Map_Location ml)
	{
		string prefix					= "map_location";
		ARM_Vars vars					= ARM_Vars.Get_Instance();
		Map_Item mi						= vars.Get_Map_Item_By_Level_Num(ml.level_num);
		if (mi.stars_normal > 2)
		{
			prefix				+= "_gold";
		}
		else if (mi.stars_normal > 1)
		{
			prefix				+= "_silver";
		}
		else if (mi.stars_normal > 0)
		{
			prefix				+= "_bronze";
		}

		return prefix;
	}

	/// <summary>
	/// Steps the index forward, wrapping to 0 past the end, while Options_Language_Next steps it
	/// backward and wraps to the last entry; both then apply the language.
	/// </summary>
	public void Options_Language_Previous()
	{
		AudioController.Play("UI_click");
		
		current_language_index++;
		if (current_language_index >= language_list.Count) current_language_index = 0;
		
		Translator.Instance.Set_Current_Language(language_list[current_language_index]);
		Switch_Language();
	}
	
	public void Options_Language_Next()
	{
		AudioController.Play("UI_click");

		current_language_index--;
		if (current_language_index < 0) current_language_index = language_list.Count - 1;
		
		string new_language = language_list[current_language_index];
		
		Translator.Instance.Set_Current_Language(new_language);
		Switch_Language();
	}
	
	/// <summary>
	/// Re-applies the translator's current language, asks Game_Manager to retranslate its texts and
	/// rewrites the language label, putting the English name on a second line for other languages.
	/// </summary>
	public void Switch_Language()
	{
		Game_Manager gm 		= Game_Manager.Get_Instance();
		string new_language		= Translator.Instance.Get_Current_Language();
		Translator translator 				= Translator.Instance;

		Log.Message("Language switched to " + new_language);
		Game_Analytics.Language_Change(new_language);

		translator.Set_Current_Language(new_language);
		gm.Translate();
		
		if (new_language == "eng")
		{
			text_options_language.text			= string.Empty + translator.Get_Text("menu_" + new_language);
		}
		else
		{
			text_options_language.text			= string.Empty + translator.Get_Text("menu_" + new_language) + "\n(" + 
				translator.Get_Text("menu_" + new_language, "eng") + ")";
		}
	}
	
	/// <summary>
	/// Gives every map item one normal star so each location passes its locked_before test, then
	/// refreshes the map and inventory.
	/// </summary>
	public void Hax()
	{
		Log.Message("Unlocking all levels");
		ARM_Vars vars = ARM_Vars.Get_Instance();
		
		foreach (Map_Item mi in vars.map_list)
		{
			mi.stars_normal = 1;
		}
		
		Update_Map_Locations();
		Game_Manager.Get_Instance().Update_Inventory();
	}
	
	/// <summary>
	/// Both screen-mode buttons wrap around screen_mode_list; Update_Screen_Mode only hides its
	/// container, so the new choice is not displayed.
	/// </summary>
	public void Options_Screen_Mode_Previous()
	{
		AudioController.Play("UI_click");
		Game_Manager gm = Game_Manager.Get_Instance();
		gm.current_screen_mode_index--;
		if (gm.current_screen_mode_index < 0)
		{
			gm.current_screen_mode_index = gm.screen_mode_list.Count - 1;
		}
		
		Update_Screen_Mode();
	}
	
	public void Options_Screen_Mode_Next()
	{
		AudioController.Play("UI_click");
		Game_Manager gm = Game_Manager.Get_Instance();
		gm.current_screen_mode_index++;
		if (gm.current_screen_mode_index >= gm.screen_mode_list.Count)
		{
			gm.current_screen_mode_index = 0;
		}
		
		Update_Screen_Mode();
	}

	public void Options_Screen_Mode_Fullscreen_Toggle()
	{
		AudioController.Play("UI_click");
		Game_Manager gm 					= Game_Manager.Get_Instance();
        gm.current_full_screen_mode 		= !gm.current_full_screen_mode;

		Update_Screen_Mode();
	}

	/// <summary>
	/// Requires current_screen_mode_index to be a valid position in screen_mode_list, which is
	/// indexed directly here.
	/// </summary>
	public void Options_Screen_Mode_Apply()
	{
		AudioController.Play("UI_click");
		Game_Manager gm 					= Game_Manager.Get_Instance();
		Screen_Mode sm = gm.screen_mode_list[gm.current_screen_mode_index];
		Screen.SetResolution(sm.x_size, sm.y_size, gm.current_full_screen_mode);
	}

	/// <summary>
	/// Turning music on restarts it through Game_Manager and turning it off stops it at once; the
	/// sound-effects toggle only flips its flag.
	/// </summary>
	public void Options_Music_Toggle()
	{
		AudioController.Play("UI_click");
		Game_Manager gm 		= Game_Manager.Get_Instance();
		gm.option_play_music 	= !gm.option_play_music;
        if (gm.option_play_music)
        {
            gm.Play_Music();
        }
        else
        {
            AudioController.StopMusic();
        }
		Update_Music_And_Sfx();
	}

	public void Options_Sfx_Toggle()
	{
		AudioController.Play("UI_click");
		Game_Manager gm 				= Game_Manager.Get_Instance();
		gm.option_play_sfx				= !gm.option_play_sfx;
		Update_Music_And_Sfx();
	}

	/// <summary>
	/// Each label shows "X" when its option is on and stays empty when it is off.
	/// </summary>
	public void Update_Music_And_Sfx()
	{
		Game_Manager gm 			= Game_Manager.Get_Instance();
		text_sfx_x.text				= string.Empty + (gm.option_play_sfx ? "X" : string.Empty);
		text_music_x.text			= string.Empty + (gm.option_play_music ? "X" : string.Empty);
	}
	
	public void Options_Tutorial_Toggle()
	{
		AudioController.Play("UI_click");
		ARM_Vars vars				= ARM_Vars.Get_Instance();
		vars.tutorial_enabled		= !vars.tutorial_enabled;
		Update_Misc();
	}

	public void Options_VSync_Toggle()
	{
		AudioController.Play("UI_click");
		ARM_Vars vars				= ARM_Vars.Get_Instance();
		vars.vsync_enabled			= !vars.vsync_enabled;
		if (vars.vsync_enabled)
		{
			// A vSyncCount of 1 waits for every vertical blank; 0 turns syncing off.
			QualitySettings.vSyncCount = 1;
		}
		else
		{
			QualitySettings.vSyncCount = 0;
		}
		Update_Misc();
	}

	public void Update_Misc()
	{
		ARM_Vars vars				= ARM_Vars.Get_Instance();
		text_tutorial_x.text		= string.Empty + (vars.tutorial_enabled ? "X" : string.Empty);
		text_vsync_x.text			= string.Empty + (vars.vsync_enabled ? "X" : string.Empty);
	}

	public void Update_Screen_Mode()
	{
		container_screen_mode.SetActive(false);
	}

	/// <summary>
	/// Clears is_animating and grows the three map buttons to 0.75 scale over 0.7 s, staggered by
	/// setting delays of 0.15 s and 0.3 s on the shared parameters before the second and third
	/// tweens, then checks for tutorial hints.
	/// </summary>
	public void Enable_Map_Buttons()
	{
		is_animating = false;
		float anim_speed = 0.7f;

		TweenParms parms = new TweenParms();
		Vector3 new_scale = new Vector3(0.75f, 0.75f, 1.0f);
		parms.Prop("localScale", new_scale);
		parms.Ease(EaseType.EaseInBounce);
		HOTween.To(button_main_menu.transform, anim_speed, parms);
		parms.Delay(0.15f);

		HOTween.To(button_upgrades.transform, anim_speed, parms);
		
		parms.Delay(0.3f);
		HOTween.To(button_planetopedia.transform, anim_speed, parms);
		Check_Tutorials();
	}

    /// <summary>
    /// Applies the slider's closed_unit as the category volume and shows it as a truncated
    /// percentage; for example, 0.756 displays "75%".
    /// </summary>
    public void Drag_Volume(tk2dUIDragItem_EX dragger)
    {
        AudioController.SetCategoryVolume("Music", dragger.closed_unit);
        text_music_volume.text = string.Empty + (int)(dragger.closed_unit * 100.0f) + "%";
    }

    public void Drag_Sfx(tk2dUIDragItem_EX dragger)
    {
        AudioController.SetCategoryVolume("SFX", dragger.closed_unit);
        text_sfx_volume.text = string.Empty + (int)(dragger.closed_unit * 100.0f) + "%";
    }
}
