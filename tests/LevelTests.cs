using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 10, 11, 15 and 18: a level from the menu, its waves, its in-game menu and its tutorial.
public class LevelTests : GameTest {
	static readonly string[] To_Map = { "wait 6", "click Button_Start", "wait 1", "click Map_Location_1", "wait 1" };

	static Game_Manager GM { get { return Game_Manager.Get_Instance(); } }

	// Job 10: the level takes its map item, waves, entry points, scrap, life, wave, unlocks and prompt.
	[Fact]
	public void Level_start_sets_up_the_level_of_the_chosen_map_item() {
		// The game's data from a copy whose waves have a fractional wave timer and spawn delay;
		// the level is started under a decimal-comma culture.
		string res = Path.Combine(prefs_folder, "Resources");
		foreach (string f in Directory.GetFiles(EngineHost.ResourcesFolder, "*.txt", SearchOption.AllDirectories)) {
			string to = Path.Combine(res, Path.GetRelativePath(EngineHost.ResourcesFolder, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.WriteAllText(to, File.ReadAllText(f).Replace("wave_timer=10\n", "wave_timer=10.5\n").Replace("probebot,2\n", "probebot,2.5\n"));
		}
		EngineHost.ResourcesFolder = res;
		Play("wait 6");
		ARM_Vars vars = ARM_Vars.Get_Instance();
		vars.Get_Upgrade_By_Id("salvage_operations").level = 2;
		vars.Save_Options();
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = comma;
		try {
			Run(To_Map.Skip(1).Concat(new[] { "click Button_Start_Level", "wait 6" }).ToArray());
		} finally {
			CultureInfo.CurrentCulture = culture;
		}

		ARM_Level level = GM.level;
		Assert.Equal("level_1", vars.current_map_item.level_id);
		Assert.Equal(4, level.wave_list.Count);
		Assert.Equal(10.5f, level.wave_list[0].wave_timer);
		Assert.Equal(2.5f, level.wave_list[0].wave_item_list[1].delay);
		// Entry point A shows with the first wave's four robots queued.
		ARM_Entry_Point a = GameObject.Find("Entry_Point_A").GetComponent<ARM_Entry_Point>();
		Assert.Equal(4, level.Get_Robot_List_By_Entry_Point(a).Sum(r => r.count));
		Assert.Equal(200f + 2 * 8, GM.scrap);
		Assert.Equal("216", Text("Text_Scrap"));
		Assert.Equal("20", Text("Text_Life"));
		Assert.Equal("1/4", Text("Text_Wave"));
		// The level's towers and their upgrades open, each with a new-tower icon.
		Tower_Data depot = vars.Get_Tower_Data_By_Id("depot");
		int grenades = depot.Get_Upgrade_Index_By_Upgrade_Id("grenades");
		Assert.True(depot.open && depot.open_upgrade_list[grenades] && depot.new_upgrade_list[grenades]);
		Assert.False(vars.Get_Tower_Data_By_Id("tech_lab").open);
		Assert.Equal(new[] { "Button_depot", "Button_outpost", "Button_barracks" }, GM.GUI_ingame.new_towers_icon_list.Select(g => g.name));
		Assert.Equal("NEW", GameObject.Find("Button_depot/Button_Base/Text_New").GetComponent<tk2dTextMesh>().text);
		// Level 1's welcome prompt.
		Assert.Equal(Translator.Instance.Get_Text("tutorial_af1_1_welcome"), Text("Text_Tutorial"));
		Assert.True(On("Button_Tutorial_Ok"));
	}

	// Job 11: next wave with its early bonus, the timer, spawns, the path, life lost, victory saved.
	[Fact]
	public void Waves_run_to_victory_with_stars_and_the_next_level_saved() {
		Play(To_Map.Concat(new[] { "click Button_Start_Level", "wait 6", "click Button_Skip_Tutorial", "click Button_Next_Wave", "wait 1" }).ToArray());
		ARM_Level level = GM.level;
		Assert.Equal(1, level.current_wave);
		ARM_Robot robot = level.robot_list[0];
		Assert.True(robot.transform.position.x > -900f && robot.transform.position.x < -300f);
		Assert.False(On("Entry_Point_A"));
		// The health bar follows hp.
		robot.Take_Damage(4f);
		Assert.Equal(robot.healthbar_width * 0.6f, robot.transform.Find("Healthbar/Sprite_bar").GetComponent<tk2dSprite>().scale.x, 3);

		// After the wave's delay the bar shows; starting early adds the value left as bonus.
		Run("wait 9");
		Assert.True(On("Button_Next_Wave") && On("Entry_Point_A"));
		float bonus = (int)level.current_value;
		Run("click Button_Next_Wave");
		Assert.True(bonus > 0f);
		Assert.Equal(200f + bonus, GM.scrap);
		Assert.Equal("2/4", Text("Text_Wave"));
		Text_Float text_float = Object.FindObjectOfType<Text_Float>();
		Assert.Equal("+" + bonus, text_float.text.text);
		Vector3 from = text_float.transform.localPosition;
		Run("wait 1");
		Assert.True(text_float.transform.localPosition.y > from.y && text_float.text.color.a < 1f);
		Run("wait 1");
		Assert.Null(Object.FindObjectOfType<Text_Float>());

		// The timer starts wave 3 by itself; robots reaching the end cost life; the last wave won.
		Run("wait 20");
		Assert.Equal(3, level.current_wave);
		Run("click TButton_FF", "wait 35");
		Assert.True(Game_Timer.game_over);
		Assert.True(On("Panel_Victory"));
		// 14 robots cross: 6 life of 20 gives one star.
		Assert.Equal(6, GM.life);
		Assert.True(On("Star_1") && !On("Star_2"));
		Run("click Button_Victory_Next", "wait 6");
		Assert.True(On("Map_Location_2"));
		// Saved: the prefs read back give the star and the unlock.
		EngineHost.PrefsFolder = prefs_folder;
		ARM_Vars vars = ARM_Vars.Get_Instance();
		vars.Load_Options();
		Assert.Equal(1, vars.Get_Map_Item_By_Level_Num(1).stars_normal);
		Assert.True(vars.Get_Map_Item_By_Level_Num(2).unlocked_step > 0);
	}

	// Job 11: life at 0 is game over.
	[Fact]
	public void Life_run_out_is_game_over() {
		Play("wait 1");
		((GameObject)Resources.Load("Robots/robot_probebot")).GetComponent<ARM_Robot>().life_damage = 10;
		Run(To_Map.Concat(new[] { "click Button_Start_Level", "wait 6", "click Button_Skip_Tutorial", "click Button_Next_Wave", "wait 37" }).ToArray());
		Assert.Equal(10, GM.life);
		Assert.False(Game_Timer.game_over);
		Run("wait 2");
		Assert.Equal(0, GM.life);
		Assert.True(Game_Timer.game_over && Game_Timer.pause);
		Assert.True(On("Panel_Defeat"));
		Assert.False(On("Panel_Victory"));
	}

	// Job 15: pause, sound toggles, resume, fast forward, Escape, restart and quit.
	[Fact]
	public void Ingame_menu_pauses_toggles_sound_and_speed_restarts_and_quits() {
		Play(To_Map.Concat(new[] { "click Button_Start_Level", "wait 6", "click Button_Skip_Tutorial", "click Button_Next_Wave", "wait 1", "click Button_Menu", "wait 1" }).ToArray());
		ARM_Level level = GM.level;
		Assert.True(Game_Timer.pause && On("Panel_Menu"));
		Vector3 at = level.robot_list[0].transform.position;
		Run("wait 1");
		Assert.Equal(at, level.robot_list[0].transform.position);
		Assert.True(GameObject.Find("TButton_Music").GetComponent<tk2dUIToggleButton>().IsOn);
		Run("click TButton_Music", "click TButton_Sfx");
		Assert.False(GM.option_play_music || GM.option_play_sfx);
		Assert.False(AudioController.GetCurrentMusic().IsPlaying());
		Assert.False(GameObject.Find("TButton_Sfx").GetComponent<tk2dUIToggleButton>().IsOn);
		Run("click Button_Resume", "wait 1");
		Assert.False(Game_Timer.pause || On("Panel_Menu"));
		Assert.NotEqual(at, level.robot_list[0].transform.position);

		Run("click TButton_FF", "wait 0.1");
		Assert.True(Game_Timer.high_speed);
		Assert.Equal(2f, Time.timeScale);
		Run("click TButton_FF", "wait 0.1");
		Assert.Equal(1f, Time.timeScale);

		Run("key Escape", "wait 1");
		Assert.True(Game_Timer.pause && On("Panel_Menu"));
		Run("key Escape", "wait 1");
		Assert.False(Game_Timer.pause || On("Panel_Menu"));

		// Restart: a fresh level before its first wave; the sound choice was saved.
		Run("click Button_Menu", "wait 1", "click Button_Restart", "wait 6");
		Assert.NotSame(level, GM.level);
		Assert.Equal(0, GM.level.current_wave);
		Assert.Equal(20, GM.life);
		Assert.False(Game_Timer.pause);
		Assert.False(GM.option_play_music || GM.option_play_sfx);

		Run("click Button_Menu", "wait 1", "click Button_Quit_Level", "wait 6");
		Assert.Equal(Game_State.Menu, GM.game_state);
		Assert.True(On("Panel_Map") && On("Map_Location_1"));
	}

	// Job 18: the prompts follow their triggers with their arrows; OK moves on; skip ends it.
	[Fact]
	public void Tutorial_prompts_follow_the_player_and_skip_ends_them() {
		Play(To_Map.Concat(new[] { "click Button_Start_Level", "wait 6", "click Button_Tutorial_Ok" }).ToArray());
		GUI_Ingame gui = GM.GUI_ingame;
		Translator t = Translator.Instance;
		Assert.Equal(t.Get_Text("tutorial_af1_2_click_position"), Text("Text_Tutorial"));
		Assert.False(On("Button_Tutorial_Ok"));
		Assert.Equal(new Vector3(600, 750, 0), gui.container_tutorial_arrow.transform.localPosition);
		// Tapping the building site, then the depot twice, moves it on.
		Run("click Spot_1");
		Assert.Equal(t.Get_Text("tutorial_af1_3_click_depot"), Text("Text_Tutorial"));
		Run("click icon_depot");
		Assert.Equal(t.Get_Text("tutorial_af1_4_click_depot_again"), Text("Text_Tutorial"));
		Run("click icon_depot");
		Assert.Equal(t.Get_Text("tutorial_af1_5_depot_done"), Text("Text_Tutorial"));
		Assert.False(On("Sprite_Tutorial_Arrow"));
		Run("click Button_Tutorial_Ok");
		Assert.Equal(t.Get_Text("tutorial_af1_6_scrap"), Text("Text_Tutorial"));
		Assert.Equal("Anchor (UpperLeft)", gui.container_tutorial_arrow.transform.parent.name);
		Assert.True(On("Sprite_Tutorial_Arrow"));

		// Levels 2 and 3 open with their own prompts and arrows.
		Run("click Button_Menu", "wait 1", "click Button_Quit_Level", "wait 6", "click Map_Location_1", "wait 1");
		GM.current_level_num = 2;
		Run("click Button_Start_Level", "wait 6");
		gui = GM.GUI_ingame;
		Assert.Equal(t.Get_Text("tutorial_af2_1_click_tower"), Text("Text_Tutorial"));
		Assert.Equal(new Vector3(470, 500, 0), gui.container_tutorial_arrow.transform.localPosition);
		Assert.True(gui.collider_tutorial.activeSelf);
		Run("click Spot_2");
		Assert.Equal(t.Get_Text("tutorial_af2_2_click_depot"), Text("Text_Tutorial"));
		Run("click Button_Menu", "wait 1", "click Button_Quit_Level", "wait 6", "click Map_Location_1", "wait 1");
		GM.current_level_num = 3;
		Run("click Button_Start_Level", "wait 6");
		Assert.Equal(t.Get_Text("tutorial_af3_1_click_tower"), Text("Text_Tutorial"));
		Assert.Equal(new Vector3(1465, 720, 0), GM.GUI_ingame.container_tutorial_arrow.transform.localPosition);

		// Skip closes it and is kept: the restarted level shows no prompt.
		Run("click Button_Skip_Tutorial");
		Assert.False(On("Panel_Tutorial") || On("Sprite_Tutorial_Arrow"));
		Assert.Equal(-1, GM.tutorial_phase);
		Run("click Button_Menu", "wait 1", "click Button_Restart", "wait 6");
		Assert.False(On("Panel_Tutorial"));
		Assert.False(ARM_Vars.Get_Instance().tutorial_enabled);
	}
}
