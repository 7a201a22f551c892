/*
 * Registers each game scene with the engine host as a callback that builds blank placeholder
 * objects from Build lines, and reads the level list from the "map_data" text resource, with entry
 * point ids from each level's wave data. Register must run before a level scene loads, since each
 * level scene's callback holds the Level read there. The menu and level scenes start from the
 * shared Common lines (GUI camera and encyclopedia), then add their fixed tables and lines made
 * from the levels, the ARM_Vars id lists and the Building_Type and Upgrade_Type enums. Buttons
 * without an explicit target send to the object named "GUI", and a level scene sizes its road tile
 * map once everything is built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's scenes, built as blank placeholders (see Build for the line format): only the
/// objects its code finds by name or tag, reads through an inspector field, or that the player
/// clicks. Levels come from the map data: scene_&lt;level_id&gt; for each [MAP_ITEM].
/// </summary>
public static class Scenes {
	/// <summary>
	/// Host.Start loads this scene by name right after registering, so it must stay registered
	/// here.
	/// </summary>
	public const string First = "scene_preloader";

	/// <summary>One level of the map data, with the entry point ids of its waves.</summary>
	public class Level {
		/// <summary>
		/// From level_number; it names the map location (Map_Location_&lt;num&gt;) and becomes
		/// ARM_Level.manual_level_num and the location's level_num.
		/// </summary>
		public int num;
		/// <summary>
		/// id comes from level_id and names both the scene ("scene_" + id) and the wave resource;
		/// type comes from level_type, where "city" adds the boss stage and the capitalised value
		/// is handed to Script_Boot.
		/// </summary>
		public string id, type;
		/// <summary>
		/// Distinct entry point ids, kept in the order the wave data first names them; the index
		/// decides each start's height on the map.
		/// </summary>
		public List<string> entry_points = new List<string>();
	}

	/// <summary>
	/// Replaced whole by Register; the menu scene reads it each time it is built, to make one map
	/// location per level.
	/// </summary>
	public static List<Level> levels = new List<Level>();

	public static void Register() {
		// Read first: both the level scene loop below and Menu_Lines walk this list.
		levels = Read_Levels();
		// A null root builds at the scene roots, and the null target is harmless because these
		// lines have no '@' buttons.
		EngineHost.RegisterScene(First, () => Build.Objects(null, null, new[] { "Preloader|Script_Preloader" }));
		EngineHost.RegisterScene("scene_splash", () => Build.Objects(null, null, Splash));
		EngineHost.RegisterScene("scene_menu", () => Build.Objects(null, "GUI", Menu_Lines()));
		foreach (Level level in levels) {
			// Each lambda captures its own copy, so scene_<id> always builds its own level,
			// however late it is loaded.
			Level l = level;
			// Road runs on the dictionary Build returns, after all links are done, so the tile map
			// component and its width and height fields already exist.
			EngineHost.RegisterScene("scene_" + l.id, () => Road(Build.Objects(null, "GUI", Level_Lines(l))));
		}
	}

	// Map data: "[MAP_ITEM]" starts a level, then key=value lines; /* */ lines are comments.
	static List<Level> Read_Levels() {
		// Keys set fields on the latest level, so every level_ key must come after a [MAP_ITEM]
		// line, and level_number must be an integer or int.Parse throws.
		var list = new List<Level>();
		// Example: "[MAP_ITEM]", "level_number=3", "level_id=a", "level_type=city" gives Level {
		// num = 3, id = "a", type = "city" }; any other key is ignored.
		foreach (string[] kv in Key_Values("map_data")) {
			if (kv[0] == "[MAP_ITEM]") list.Add(new Level());
			else if (kv[0] == "level_number") list[list.Count - 1].num = int.Parse(kv[1]);
			else if (kv[0] == "level_id") list[list.Count - 1].id = kv[1];
			else if (kv[0] == "level_type") list[list.Count - 1].type = kv[1];
		}
		// A level whose wave resource is missing gets no entry points, and so no start waypoints
		// or entry points in its scene.
		foreach (Level l in list)
			foreach (string[] kv in Key_Values("wave_data/wave_data_" + l.id))
				if (kv[0] == "entry_point_id" && !l.entry_points.Contains(kv[1])) l.entry_points.Add(kv[1]);
		// Levels keep the order of the map data, and that order is also the order of their map
		// locations.
		return list;
	}

	/// <summary>
	/// A lazy iterator: the resource is loaded only when the caller starts to enumerate.
	/// </summary>
	static IEnumerable<string[]> Key_Values(string resource) {
		TextAsset text = Resources.Load(resource, typeof(TextAsset)) as TextAsset;
		// A missing resource gives an empty sequence, not an error.
		if (text == null) yield break;
		bool comment = false;
		foreach (string raw in text.text.Split('\n')) {
			// Trim also drops the '\r' left by "\r\n" line ends, so keys and values match either
			// way.
			string line = raw.Trim();
			if (line == "/*") comment = true;
			else if (line == "*/") comment = false;
			else if (!comment && line.Length > 0) yield return line.Split('=');
		}
	}

	static readonly string[] Splash = {
		"Sprite_Splash|S",
		"Sprite_Main|S",
		"Splash|Script_Splash",
	};

	// Both GUIs: the GUI camera and the encyclopedia panel, with its page button and an entry per
	// building (the building types past empty ground) and per robot, each labelled with the unit's name.
	static IEnumerable<string> Common() {
		// Every encyclopedia entry sits under this panel; the panel object itself first appears as
		// a parent made by these paths.
		const string P = "tk2dCamera GUI/GUI/Planetopedia/Panel_Planetopedia/";
		yield return "tk2dCamera GUI|tk2dCamera";
		// The planetopedia reference is linked only after the whole scene is built, so the panel,
		// made by later lines, is found by its name.
		yield return "tk2dCamera GUI/GUI/Planetopedia|GUI_Planetopedia planetopedia=Panel_Planetopedia";
		yield return P + "Planetopedia_Title|T";
		yield return P + "Planetopedia_Text|T";
		// "@Planetopedia:..." sends to the object named Planetopedia (the line above), not to GUI.
		yield return P + "Button_Planetopedia_Close|@Planetopedia:Close_Planetopedia";
		yield return P + "Button_Planetopedia_Page|@Planetopedia:Switch_Page";
		foreach (Building_Type bt in Enum.GetValues(typeof(Building_Type))) {
			// Types before depot in enum order are not buildings and get no entry.
			if (bt < Building_Type.depot) continue;
			yield return P + "Marine_" + bt + "|@Planetopedia:Marine_Click";
			// Example: barracks gives Marine_barracks with the child Text_Marine_barracks, whose
			// text_ID is "tower_barracks".
			yield return P + "Marine_" + bt + "/Text_Marine_" + bt + "|$tower_" + bt;
		}
		// Read from the ARM_Vars prefab, so Prefabs.Register must have run before this scene is
		// built; each robot's text id is the robot id itself.
		foreach (string robot in Prefabs.Vars.robot_type_list) {
			yield return P + "Robot_" + robot + "|@Planetopedia:Robot_Click";
			yield return P + "Robot_" + robot + "/Text_Robot_" + robot + "|$" + robot;
		}
	}

	/// <summary>
	/// Objects under this prefix sit below the GUI object, which the name lookup resolves for the
	/// default "GUI" target.
	/// </summary>
	const string G = "tk2dCamera GUI/GUI/";

	/// <summary>
	/// Its first line reaches an object that Common already made as a parent; Build returns that
	/// object for a repeated path, so GUI_Main_Menu is added to it.
	/// </summary>
	static readonly string[] Menu = {
		"tk2dCamera GUI/GUI|GUI_Main_Menu",
		G + "Fader|S",
		// Main menu
		G + "Panel_Main_Menu/title|S",
		G + "Panel_Main_Menu/Button_Start|@Main_Start_Click",
		G + "Panel_Main_Menu/Button_Start/Text_Start|$menu_start",
		G + "Panel_Main_Menu/Button_Options|@Main_Options_Click",
		G + "Panel_Main_Menu/Button_Options/Text_Options|$menu_options",
		G + "Panel_Main_Menu/Button_Shop|@Main_Shop_Click",
		G + "Panel_Main_Menu/Button_Shop/Text_Shop_Button|$menu_shop",
		G + "Panel_Main_Menu/Button_Quit|@Main_Quit_Click",
		G + "Panel_Main_Menu/Button_Quit/Text_Quit|$menu_quit",
		// Map
		G + "Panel_Map/Text_Map|$menu_map",
		G + "Panel_Map/Text_Stars_Label|$menu_stars",
		G + "Panel_Map/Text_Stars|T",
		G + "Panel_Map/Sprite_Star_Upgrades|S",
		G + "Panel_Map/Button_Map_Shop|@Map_Shop_Click",
		G + "Panel_Map/Button_Map_Shop/Text_Map_Shop|$menu_shop",
		G + "Panel_Map/Button_Hax|@Hax",
		G + "Panel_Map/Anchor (LowerLeft)/Button_Main_Menu|@Map_Back_Click",
		G + "Panel_Map/Anchor (LowerLeft)/Button_Main_Menu/Text_Map_Back|$menu_back",
		G + "Panel_Map/Anchor (LowerLeft)/Button_Upgrades|@Map_Upgrades_Click",
		G + "Panel_Map/Anchor (LowerLeft)/Button_Upgrades/Text_Upgrades|$menu_upgrades",
		G + "Panel_Map/Anchor (LowerLeft)/Button_Planetopedia|@Map_Planetopedia_Click",
		G + "Panel_Map/Anchor (LowerLeft)/Button_Planetopedia/Text_Planetopedia|$menu_planetopedia",
		G + "Panel_Map/Container_Tutorial/Sprite_Tutorial_Arrow|S",
		G + "Panel_Map/Container_Tutorial/Text_Tutorial|T",
		// Sector details
		G + "Panel_Sector_Details/Text_Level_Name|T",
		G + "Panel_Sector_Details/Text_Level_Desc|T",
		G + "Panel_Sector_Details/Button_Start_Level|@Sector_Details_Start_Normal_Click",
		G + "Panel_Sector_Details/Button_Start_Level/Text_Start_Level|$menu_start_level",
		G + "Panel_Sector_Details/Button_Sector_Close|@Sector_Details_Close_Click",
		G + "Panel_Sector_Details/Button_Sector_Close/Text_Sector_Close|$menu_back",
		// Upgrades (the upgrade buttons are added from ARM_Vars.upgrade_type_list)
		G + "Panel_Upgrades/Text_Upgrades_Title|$menu_upgrades",
		G + "Panel_Upgrades/Text_Upgrade_Description_Title|T",
		G + "Panel_Upgrades/Text_Upgrade_Description|T",
		G + "Panel_Upgrades/Text_Upgrade_Level|T",
		G + "Panel_Upgrades/Text_Upgrade_Current|T",
		G + "Panel_Upgrades/Text_Upgrade_Next|T",
		G + "Panel_Upgrades/Text_Upgrade_Stars|T",
		G + "Panel_Upgrades/Sprite_Upgrade_Star|S",
		G + "Panel_Upgrades/Button_Buy_Upgrade|@Upgrade_Buy",
		G + "Panel_Upgrades/Button_Buy_Upgrade/Text_Buy|$menu_buy",
		G + "Panel_Upgrades/Button_Buy_Upgrade/Text_Price|T",
		G + "Panel_Upgrades/Button_Reset_Upgrades|@Reset_Upgrades_Confirm",
		G + "Panel_Upgrades/Button_Reset_Upgrades/Text_Reset_Upgrades|$menu_reset_upgrades",
		G + "Panel_Upgrades/Button_Upgrades_Close|@Upgrades_Close_Click",
		G + "Panel_Upgrades/Button_Upgrades_Close/Text_Upgrades_Close|$menu_back",
		G + "Panel_Upgrades/Dialog_Reset_Upgrades/Text_Reset_Upgrades_Confirm|$menu_reset_upgrades_confirm",
		G + "Panel_Upgrades/Dialog_Reset_Upgrades/Button_Reset_Upgrades_Yes|@Reset_Upgrades_Ok",
		G + "Panel_Upgrades/Dialog_Reset_Upgrades/Button_Reset_Upgrades_Yes/Text_Yes|$menu_yes",
		G + "Panel_Upgrades/Dialog_Reset_Upgrades/Button_Reset_Upgrades_No|@Reset_Upgrades_Cancel",
		G + "Panel_Upgrades/Dialog_Reset_Upgrades/Button_Reset_Upgrades_No/Text_No|$menu_no",
		// Options, page 1: settings
		G + "Panel_Options/Text_Options_Title|$menu_options",
		G + "Panel_Options/Page Options 1/Button_Music|@Options_Music_Toggle",
		G + "Panel_Options/Page Options 1/Button_Music/Text_Music|$menu_music",
		G + "Panel_Options/Page Options 1/Button_Music/Text_Music_x|T",
		G + "Panel_Options/Page Options 1/Button_Sfx|@Options_Sfx_Toggle",
		G + "Panel_Options/Page Options 1/Button_Sfx/Text_Sfx|$menu_sfx",
		G + "Panel_Options/Page Options 1/Button_Sfx/Text_Sfx_x|T",
		G + "Panel_Options/Page Options 1/Slider_Music/Handle|tk2dUIDragItem_EX sendMessageTarget=GUI SendMessageOnDragMethodName=Drag_Volume",
		G + "Panel_Options/Page Options 1/Slider_Music/Text_Music_Volume|T",
		G + "Panel_Options/Page Options 1/Slider_Sfx/Handle|tk2dUIDragItem_EX sendMessageTarget=GUI SendMessageOnDragMethodName=Drag_Sfx",
		G + "Panel_Options/Page Options 1/Slider_Sfx/Text_Sfx_Volume|T",
		G + "Panel_Options/Page Options 1/Button_Tutorial|@Options_Tutorial_Toggle",
		G + "Panel_Options/Page Options 1/Button_Tutorial/Text_Tutorial_Label|$menu_tutorial",
		G + "Panel_Options/Page Options 1/Button_Tutorial/Text_Tutorial_x|T",
		G + "Panel_Options/Page Options 1/Button_VSync|@Options_VSync_Toggle",
		G + "Panel_Options/Page Options 1/Button_VSync/Text_VSync|$menu_vsync",
		G + "Panel_Options/Page Options 1/Button_VSync/Text_VSync_x|T",
		G + "Panel_Options/Page Options 1/Text_Language_Label|$menu_language",
		G + "Panel_Options/Page Options 1/Text_Language|T",
		G + "Panel_Options/Page Options 1/Button_Language_Previous|@Options_Language_Previous",
		G + "Panel_Options/Page Options 1/Button_Language_Next|@Options_Language_Next",
		G + "Panel_Options/Page Options 1/Container_Screen_Mode/Text_Screen_Mode_Label|$menu_screen_mode",
		G + "Panel_Options/Page Options 1/Container_Screen_Mode/Text_Screen_Mode|T",
		G + "Panel_Options/Page Options 1/Container_Screen_Mode/Text_Fullscreen|T",
		G + "Panel_Options/Page Options 1/Container_Screen_Mode/Button_Screen_Mode_Previous|@Options_Screen_Mode_Previous",
		G + "Panel_Options/Page Options 1/Container_Screen_Mode/Button_Screen_Mode_Next|@Options_Screen_Mode_Next",
		G + "Panel_Options/Page Options 1/Container_Screen_Mode/Button_Fullscreen|@Options_Screen_Mode_Fullscreen_Toggle",
		G + "Panel_Options/Page Options 1/Container_Screen_Mode/Button_Apply|@Options_Screen_Mode_Apply",
		G + "Panel_Options/Page Options 1/Button_Reset_Data|@Options_Reset",
		G + "Panel_Options/Page Options 1/Button_Reset_Data/Text_Reset_Data|$menu_reset_data",
		G + "Panel_Options/Page Options 1/Button_Credits|@Options_Credits_Click",
		G + "Panel_Options/Page Options 1/Button_Credits/Text_Credits|$menu_credits",
		G + "Panel_Options/Page Options 1/Button_Options_Back|@Options_Back_Click",
		G + "Panel_Options/Page Options 1/Button_Options_Back/Text_Options_Back|$menu_back",
		// Options, pages 2 and 3: credits
		G + "Panel_Options/Page Options 2/Text_Credits_Title|$menu_credits",
		G + "Panel_Options/Page Options 2/Button_Credits_DTU|@Credits_DTU_Click",
		G + "Panel_Options/Page Options 2/Button_Credits_DIM|@Credits_DIM_Click",
		G + "Panel_Options/Page Options 2/Button_Credits_2dtoolkit|@Credits_2dtoolkit_Click",
		G + "Panel_Options/Page Options 2/Button_Credits_Music|@Credits_Music_Click",
		G + "Panel_Options/Page Options 2/Button_Credits_Voice|@Credits_Voice_Click",
		G + "Panel_Options/Page Options 2/Button_Credits_Back|@Options_Credits_Click",
		G + "Panel_Options/Page Options 2/Button_Credits_Back/Text_Credits_Back|$menu_back",
		G + "Panel_Options/Page Options 3/Button_Credits_More|@Options_Credits2_Click",
		G + "Panel_Options/Page Options 3/Button_Credits_More/Text_Credits_More|$menu_credits",
		G + "Panel_Options/Page Options 3/Button_Credits3_Back|@Options_Back_Click",
		G + "Panel_Options/Page Options 3/Button_Credits3_Back/Text_Credits3_Back|$menu_back",
		G + "Panel_Options/Dialog_Reset_Data/Text_Reset_Data_Confirm|$menu_reset_data_confirm",
		G + "Panel_Options/Dialog_Reset_Data/Button_Reset_Data_Yes|@Options_Reset_Confirm",
		G + "Panel_Options/Dialog_Reset_Data/Button_Reset_Data_Yes/Text_Reset_Yes|$menu_yes",
		G + "Panel_Options/Dialog_Reset_Data/Button_Reset_Data_No|@Options_Reset_Cancel",
		G + "Panel_Options/Dialog_Reset_Data/Button_Reset_Data_No/Text_Reset_No|$menu_no",
	};

	// Upgrade buttons come in three rows of six: marines, tech, then the rest (GUI_Main_Menu
	// unlocks them by these category names).
	static readonly string[] Upgrade_Categories = { "marines", "tech", "general" };

	// The boot object comes first: its Start (which makes Main) runs before the other scripts'.
	static IEnumerable<string> Menu_Lines() {
		// game_start_state is an enum field, so "Menu" must be one of its member names or
		// Enum.Parse throws.
		yield return "Boot|Script_Boot game_start_state=Menu";
		// Common comes before Menu so that the GUI camera, and the GUI object under it, exist
		// before the menu table adds its component.
		foreach (string line in Common()) yield return line;
		foreach (string line in Menu) yield return line;
		// A map location per level (the map's buttons; GUI_Main_Menu finds them in Map_Locations).
		foreach (Level l in levels) {
			string ml = G + "Panel_Map/Map_Locations/Map_Location_" + l.num;
			// The click goes explicitly to GUI; level_num is converted from text to the field's
			// type, and level_helper_name holds the level id.
			yield return ml + "|Map_Location @GUI:Map_Location_Click level_num=" + l.num + " level_helper_name=" + l.id;
			yield return ml + "/Map_Location_Gfx|S";
			// Child names "star 1" to "star 3", with a space, under the location's graphic.
			for (int s = 1; s <= 3; s++) yield return ml + "/Map_Location_Gfx/star " + s + "|S";
			yield return ml + "/Map_Location_Gfx/additive|S";
			// The dashed trail leading to the location, shown as it opens.
			for (int d = 1; d <= 3; d++) yield return ml + "/dash " + d + "|S";
		}
		// Order matters: the position in this list picks the category below.
		string[] ids = Prefabs.Vars.upgrade_type_list;
		for (int i = 0; i < ids.Length; i++) {
			string u = G + "Panel_Upgrades/Upgrade_" + ids[i];
			// The category is i / 6 capped at 2: i = 0..5 gives marines, 6..11 tech, and i = 13
			// gives 2, general; i = 20 would give 3, which is capped to general.
			yield return u + "|ARM_Upgrade #Upgrade @Upgrade_Click id=" + ids[i] + " category=" + Upgrade_Categories[Math.Min(i / 6, 2)];
			yield return u + "/Button_Base|S";
			yield return u + "/Button_Upgrade_Icon|S";
			// Five level sprites per upgrade, Sprite_Level_1 to Sprite_Level_5.
			for (int s = 1; s <= 5; s++) yield return u + "/Sprite_Level_" + s + "|S";
		}
	}

	// The in-game GUI (GUI_Ingame, the HUD, menus, dialogs and the build menu's frame).
	static readonly string[] Ingame = {
		"tk2dCamera GUI/GUI|GUI_Ingame",
		G + "Anchor (UpperLeft)/Button_Menu|@Menu_Click",
		G + "Anchor (UpperLeft)/Text_Life_Label|$ingame_life",
		G + "Anchor (UpperLeft)/Text_Life|T",
		G + "Anchor (UpperRight)/Sprite_Scrap|S",
		G + "Anchor (UpperRight)/Text_Scrap_Label|$ingame_scrap",
		G + "Anchor (UpperRight)/Text_Scrap|T",
		G + "Anchor_Top/Text_Wave_Label|$ingame_wave",
		G + "Anchor_Top/Text_Wave|T",
		G + "Anchor_Top/Button_Next_Wave|@Ingame_Next_Wave",
		G + "Anchor_Top/Button_Next_Wave/Text_Next_Wave|$ingame_next_wave",
		G + "Anchor_Top/Button_Next_Wave/CSprite_Wave_Bar|tk2dClippedSprite",
		G + "Anchor_Top/TButton_FF|tk2dUIItem tk2dUIToggleButton sendMessageTarget=GUI SendMessageOnToggleMethodName=FF_Click",
		G + "Anchor (LowerRight)",
		G + "Text_HUD|T",
		G + "Sprite_Build|S",
		// Pause menu
		G + "Panel_Menu/Text_Paused|$ingame_paused",
		G + "Panel_Menu/TButton_Music|tk2dUIItem tk2dUIToggleButton sendMessageTarget=GUI SendMessageOnToggleMethodName=Music_Click",
		G + "Panel_Menu/TButton_Music/Text_Music|$menu_music",
		G + "Panel_Menu/TButton_Sfx|tk2dUIItem tk2dUIToggleButton sendMessageTarget=GUI SendMessageOnToggleMethodName=Sfx_Click",
		G + "Panel_Menu/TButton_Sfx/Text_Sfx|$menu_sfx",
		G + "Panel_Menu/Button_Resume|@Ingame_Resume_Click",
		G + "Panel_Menu/Button_Resume/Text_Resume|$ingame_resume",
		G + "Panel_Menu/Button_Restart|@Restart_Click",
		G + "Panel_Menu/Button_Restart/Text_Restart|$ingame_restart",
		G + "Panel_Menu/Button_Quit_Level|@Ingame_Quit_Click",
		G + "Panel_Menu/Button_Quit_Level/Text_Quit_Level|$ingame_quit",
		G + "Panel_Menu/Button_Planetopedia_Ingame|@Ingame_Planetopedia_Click",
		G + "Panel_Menu/Button_Planetopedia_Ingame/Text_Planetopedia_Ingame|$menu_planetopedia",
		// Tutorial
		G + "Panel_Tutorial/Text_Tutorial|T",
		G + "Panel_Tutorial/Collider_Tutorial_Panel",
		G + "Panel_Tutorial/Button_Tutorial_Ok|@Click_Tutorial_Ok",
		G + "Panel_Tutorial/Button_Tutorial_Ok/Text_Tutorial_Ok|$ingame_ok",
		G + "Panel_Tutorial/Button_Skip_Tutorial|@Click_Skip_Tutorial",
		G + "Panel_Tutorial/Button_Skip_Tutorial/Text_Skip_Tutorial|$ingame_skip_tutorial",
		G + "Collider_Tutorial",
		G + "Container_Tutorial_Arrow/Sprite_Tutorial_Arrow|S",
		// Victory (its first child, a sprite, holds the stars) and defeat (a sprite first)
		G + "Panel_Victory/Stars|S",
		G + "Panel_Victory/Stars/Star_1|S",
		G + "Panel_Victory/Stars/Star_2|S",
		G + "Panel_Victory/Stars/Star_3|S",
		G + "Panel_Victory/Text_Victory|$ingame_victory",
		G + "Panel_Victory/Button_Victory_Next|@Ingame_Quit_Click",
		G + "Panel_Victory/Button_Victory_Next/Text_Victory_Next|$menu_map",
		G + "Panel_Victory/Button_Victory_Restart|@Restart_Click",
		G + "Panel_Victory/Button_Victory_Restart/Text_Victory_Restart|$ingame_restart",
		G + "Panel_Defeat/Sprite_Defeat|S",
		G + "Panel_Defeat/Text_Defeat|$ingame_defeat",
		G + "Panel_Defeat/Button_Defeat_Restart|@Restart_Click",
		G + "Panel_Defeat/Button_Defeat_Restart/Text_Defeat_Restart|$ingame_restart",
		G + "Panel_Defeat/Button_Defeat_Quit|@Ingame_Quit_Click",
		G + "Panel_Defeat/Button_Defeat_Quit/Text_Defeat_Quit|$ingame_quit",
		// Purchase dialog
		G + "Dialog_Ingame/Text_Ingame|T",
		G + "Dialog_Ingame/Text_Ingame_Cost|T",
		G + "Dialog_Ingame/Sprite_Ingame_Spinner|S",
		G + "Dialog_Ingame/Button_Dialog_Buy|@Dialog_Ingame_Click_Buy",
		G + "Dialog_Ingame/Button_Dialog_Buy/Text_Dialog_Buy|$ingame_buy",
		G + "Dialog_Ingame/Button_Dialog_Shop|@Dialog_Ingame_Click_Shop",
		G + "Dialog_Ingame/Button_Dialog_Shop/Text_Dialog_Shop|$ingame_shop",
		G + "Dialog_Ingame/Button_Dialog_Cancel|@Dialog_Ingame_Click_Cancel",
		G + "Dialog_Ingame/Button_Dialog_Cancel/Text_Ingame_Cancel|T",
		G + "Dialog_Ingame/Container_Promo_Military",
		G + "Dialog_Ingame/Container_Promo_Technology",
		G + "Dialog_Ingame/Container_Promo_Hitech",
		// Details window and new-unit icons
		G + "Panel_Details/Text_Details_Title|T",
		G + "Panel_Details/Text_Details_Desc|T",
		G + "Panel_Details/Text_Details_Stats|T",
		G + "Panel_Details/Button_Details_Mode|@Click_Details_Mode",
		G + "Panel_Details/Button_Details_Mode/Text_Details_Mode|T",
		G + "Anchor_Details_Left_Up",
		G + "Anchor_Details_Right_Up",
		G + "New_Towers",
		G + "New_Robots",
		G + "Anchor_Build_Menu_Bottom_Left",
		G + "Build_Menu|ARM_Buildmenu",
		G + "Build_Menu/cell_selected|S",
		// World
		"tk2dCamera World|tk2dCamera",
		"World",
		// The road under the shared path (y = 0, x -1000..1000), in tiles 100 wide (see Road);
		// taps on the map background (ARM_BG, which also takes drags) target abilities and rally points there.
		"TileMap_Road|tk2dTileMap width=20 height=1 pos=-1000,-50",
		"BG|ARM_BG",
		"Input|Game_Input",
		"Enemies",
		"Troopers",
	};

	// Ability buttons (Ability_Button finds its parts by these names).
	static readonly string[] Abilities = { "Barrage", "Deploy" };

	static IEnumerable<string> Level_Lines(Level l) {
		// The level collects waypoints, towers and entry points in its Start, before the boot's.
		yield return "Level|ARM_Level manual_level_num=" + l.num;
		// The first letter is upper-cased for the enum, so "city" becomes "City"; type must be at
		// least one character long.
		yield return "Boot|Script_Boot game_start_state=Ingame level_type=" + char.ToUpper(l.type[0]) + l.type.Substring(1);
		foreach (string line in Common()) yield return line;
		// Common, then Ingame, so the GUI object exists before GUI_Ingame is added to it.
		foreach (string line in Ingame) yield return line;
		foreach (string a in Abilities) {
			string b = G + "Anchor_Ability_Button_Container/Ability_Button_Container/Button_Ability_" + a;
			// overStateGO names an object made by a later line; references are linked once
			// everything is made, so the forward name still resolves.
			yield return b + "|tk2dUIHoverItem overStateGO=Sprite_" + a + "_Hover @Ability_" + a + "_Click";
			yield return b + "/Sprite_" + a + "|tk2dSlicedSprite";
			yield return b + "/Sprite_" + a + "_Hover|tk2dSlicedSprite";
			yield return b + "/Sprite_" + a + "_Active|S";
			yield return b + "/Sprite_" + a + "_Flash|S";
			yield return b + "/Sprite_Scrap_" + a + "|S";
			yield return b + "/Text_" + a + "_Cost|T";
		}
		// These labels land under buttons the loop above already made, because Build reuses
		// objects it has made for a repeated path.
		string ab = G + "Anchor_Ability_Button_Container/Ability_Button_Container/Button_Ability_";
		yield return ab + "Barrage/Text_Barrage|$ingame_barrage";
		yield return ab + "Barrage/text_warheads|T";
		yield return ab + "Deploy/Text_Deploy|$ingame_reinforcements";
		yield return ab + "Deploy/text_deploy_cap|T";
		// Robot icons of the details window
		foreach (string robot in Prefabs.Vars.robot_type_list)
			yield return G + "Panel_Details/icon_" + robot + "|S";
		// Build menu: six cells with price labels and badges, and an icon per building,
		// upgrade and action, each sending its handler to the menu.
		for (int i = 1; i <= 6; i++) {
			// Cells take a sprite animator only; the price label and badges are separate objects
			// per cell, numbered 1 to 6.
			yield return G + "Build_Menu/cell_" + i + "|tk2dSpriteAnimator";
			yield return G + "Build_Menu/cell_" + i + "/text_price|T";
			yield return G + "Build_Menu/icon_locked_" + i + "|S";
			yield return G + "Build_Menu/icon_buy_" + i + "|S";
		}
		// "S @Build_Menu:handler" makes a sprite that is also a button, sending its handler to the
		// object named Build_Menu.
		foreach (string[] icon in Build_Icons())
			yield return G + "Build_Menu/" + icon[0] + "|S @Build_Menu:" + icon[1];
		// The path: a start per entry point (its id), then shared nodes to the end, left to right.
		for (int i = 0; i < l.entry_points.Count; i++) {
			string e = l.entry_points[i];
			// Starts stack by index: entry 0 is at (-900, 0) on the road, entry 1 at (-900, 300),
			// entry 2 at (-900, 600).
			yield return "Waypoints/Waypoint_Start_" + e + "|Waypoint #Waypoint start=true id=" + e + " pos=-900," + (i * 300);
			// The entry point shares its id and position with its start waypoint.
			yield return "Entry_Point_" + e + "|ARM_Entry_Point id=" + e + " entry_point_name=" + e + " pos=-900," + (i * 300);
		}
		// The shared nodes lie along y = 0 at x = -300, 300 and 900, inside the road's -1000..1000
		// span.
		yield return "Waypoints/Waypoint_1|Waypoint #Waypoint pos=-300,0";
		yield return "Waypoints/Waypoint_2|Waypoint #Waypoint pos=300,0";
		yield return "Waypoints/Waypoint_End|Waypoint #Waypoint end=true pos=900,0";
		// The city boss's stage: the pyramids it moves and the light overlay it toggles.
		if (l.type == "city") {
			// Six pyramids, all placed at (600, 200); pos is read like any other token, so its
			// place in the line does not matter.
			foreach (string p in new[] { "Eye", "SW", "SE", "NE", "NW", "N" })
				yield return "Core_Pyramid_" + p + "|pos=600,200 ARM_Spatial_Object S";
			// Only city levels get the light overlay.
			yield return "light_mask|S";
		}
		// Build spots on open ground beside the path; child 0 is the build marker.
		for (int i = 1; i <= 3; i++) {
			// i = 1 gives (-450, 120), i = 2 gives (0, -120) and i = 3 gives (450, 120), so spots
			// alternate sides of the road.
			yield return "Towers/Spot_" + i + "|ARM_Tower #Tower type=empty pos=" + (i * 450 - 900) + "," + (i % 2 == 0 ? -120 : 120);
			yield return "Towers/Spot_" + i + "/build_marker|S";
		}
	}

	/// <summary>
	/// Runs after the scene is built; it needs the TileMap_Road entry that the Ingame table makes.
	/// </summary>
	static void Road(Dictionary<string, GameObject> made) {
		tk2dTileMap map = made["TileMap_Road"].GetComponent<tk2dTileMap>();
		// Tiles 100 wide across the 20 columns from the line give 2000 units, matching the road's
		// start at x = -1000.
		map.tileSize = new Vector2(100f, 100f);
		// One layer with width * height tile entries (20 for this road), left at the int default.
		map.Layers = new[] { new tk2dRuntime.TileMap.Layer { tiles = new int[map.width * map.height] } };
	}

	// Build menu icons and their handlers: a building's icon builds or transforms into it
	// (Depot, Tech_Lab, else Upgrade_<Name>), an upgrade's icon buys it; two icons are named
	// otherwise. A handler the menu lacks falls back to its catch-all.
	static IEnumerable<string[]> Build_Icons() {
		// Example: depot gives the handler Depot, tech_lab gives Tech_Lab, barracks gives
		// Upgrade_Barracks and AT_infantry gives Upgrade_AT_Infantry.
		foreach (Building_Type bt in Enum.GetValues(typeof(Building_Type)))
			if (bt != Building_Type.empty && bt != Building_Type.terrain)
				yield return Icon(bt.ToString(), bt == Building_Type.depot || bt == Building_Type.tech_lab ? Title(bt.ToString()) : "Upgrade_" + Title(bt.ToString()));
		foreach (Upgrade_Type ut in Enum.GetValues(typeof(Upgrade_Type))) {
			// weapon_replicator's icon is icon_replicator, and grenades takes the singular handler
			// Upgrade_Grenade.
			string name = ut == Upgrade_Type.weapon_replicator ? "replicator" : ut.ToString();
			yield return Icon(name, ut == Upgrade_Type.grenades ? "Upgrade_Grenade" : "Upgrade_" + Title(ut.ToString()));
		}
		// Demolish and set-waypoint are actions, not enum members, so their icons are added by
		// hand.
		yield return Icon("demolish", "Demolish");
		yield return Icon("waypoint", "Set_Waypoint");
	}

	static string[] Icon(string name, string handler) {
		// Only a public method of ARM_Buildmenu counts; if none has that name, the icon sends
		// Uncatched.
		if (typeof(ARM_Buildmenu).GetMethod(handler) == null) handler = "Uncatched";
		return new[] { "icon_" + name, handler };
	}

	/// <summary>"AT_infantry" -> "AT_Infantry": each word starts upper case.</summary>
	public static string Title(string name) {
		// Example: "satellite_uplink" becomes "Satellite_Uplink"; the rest of each word keeps its
		// case.
		string[] words = name.Split('_');
		for (int i = 0; i < words.Length; i++)
			if (words[i].Length > 0) words[i] = char.ToUpper(words[i][0]) + words[i].Substring(1);
		return string.Join("_", words);
	}
}
