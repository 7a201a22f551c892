/*
 * Drives the main menu, options, map, upgrade shop and encyclopedia through host commands and
 * checks the panels, texts and saved values they produce. Win_Level_1 and Restart build the shared
 * setup: a level won through Game_Manager.Victory writes progress to the test's prefs folder, and
 * Restart resets the engine world and starts the game again on that folder. Assertions after a
 * Restart therefore see what was saved rather than objects left from before. Tests check
 * persistence by changing state, calling Restart and reading back through ARM_Vars, PlayerPrefs or
 * the shown texts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 4 to 8: main menu, options, map, upgrades and encyclopedia.
public class MenuTests : GameTest {

	// Level 1 is started from the map and won by the game's own victory call (full life: three
	// stars, saved), then the program starts again.
	void Win_Level_1() {
		Play("wait 5", "click Button_Start", "click Map_Location_1", "click Button_Start_Level", "wait 2");
		Game_Manager.Get_Instance().Victory();
		// Each test that wins level 1 then begins on a freshly started main menu built from the
		// saved prefs.
		Restart();
	}

	// A second start of the program on the same saved prefs.
	void Restart() {
		// Reset leaves prefs_folder in place, since only Dispose deletes it; Play then loads from
		// it.
		EngineHost.Reset();
		Play("wait 5");
	}

	[Fact]
	public void Main_menu_buttons_open_their_panels_Escape_closes_the_innermost_and_Quit_fades_out() {
		Play("wait 5", "click Button_Start");
		GUI_Main_Menu menu = GUI_Main_Menu.Get_Instance();
		Assert.True(menu.panel_map.activeSelf);
		Assert.False(menu.panel_main_menu.activeSelf);

		// Escape closes the innermost panel first: the encyclopedia opened over sector details
		// goes, and sector details stays open.
		Run("click Map_Location_1", "click Button_Planetopedia", "key Escape");
		Assert.False(GUI_Planetopedia.Get_Instance().Is_Active());
		Assert.True(menu.panel_sector_details.activeSelf);
		// activeSelf is read after a 0.5 s wait, giving the panel's close that time to complete.
		Run("key Escape", "wait 0.5");
		Assert.False(menu.panel_sector_details.activeSelf);
		Run("click Button_Upgrades", "wait 0.5", "key Escape", "wait 0.5");
		Assert.False(menu.panel_upgrades.activeSelf);
		Assert.True(menu.panel_map.activeSelf);
		// With only the map left open, Escape steps back to the main menu.
		Run("key Escape");
		Assert.True(menu.panel_main_menu.activeSelf);
		Assert.False(menu.panel_map.activeSelf);

		Run("click Button_Options");
		Assert.True(menu.panel_options.activeSelf);
		Run("key Escape");
		Assert.False(menu.panel_options.activeSelf);
		Assert.True(menu.panel_main_menu.activeSelf);

		Run("click Button_Shop");
		Assert.True(GUI_Shop.Get_Instance().Is_Active());
		Run("click Button_Shop_Back", "wait 1");
		Assert.False(GUI_Shop.Get_Instance().Is_Active());

		Run("click Button_Quit", "wait 0.5");
		// Quit fades first: half a second in, no quit is requested yet; "The game quit." is
		// reported within the next second, by which time the fader is fully opaque.
		Assert.False(EngineHost.QuitRequested);
		Assert.Contains("The game quit.", Run("wait 1"));
		Assert.Equal(1f, menu.sprite_fader.color.a);
	}

	[Fact]
	public void Options_set_sound_tutorial_language_and_screen_show_credits_and_reset_the_progress() {
		Win_Level_1();
		Run("click Button_Options");
		// The sliders show the saved volumes on opening.
		Assert.Equal("90% 100%", Text("Text_Music_Volume") + " " + Text("Text_Sfx_Volume"));
		// Each click toggles an option that starts on, so one click turns music, sfx and tutorial
		// off; the drag values are slider fractions that become category volumes 0.5 and 0.25,
		// shown as 50% and 25%.
		Run("click Button_Music", "click Button_Sfx", "click Button_Tutorial", "drag Slider_Music 0.5", "drag Slider_Sfx 0.25");
		Game_Manager gm = Game_Manager.Get_Instance();
		ARM_Vars vars = ARM_Vars.Get_Instance();
		Assert.False(gm.option_play_music);
		// With music off there is no current music at all, not merely a silent track.
		Assert.Null(AudioController.GetCurrentMusic());
		Assert.False(gm.option_play_sfx);
		Assert.False(vars.tutorial_enabled);
		Assert.Equal("", Text("Text_Music_x") + Text("Text_Sfx_x") + Text("Text_Tutorial_x"));
		Assert.Equal(0.5f, AudioController.GetCategoryVolume("Music"));
		Assert.Equal(0.25f, AudioController.GetCategoryVolume("SFX"));
		Assert.Equal("50% 25%", Text("Text_Music_Volume") + " " + Text("Text_Sfx_Volume"));

		// The game hides its vsync button and screen mode box; their handlers still work.
		GUI_Main_Menu menu = GUI_Main_Menu.Get_Instance();
		Assert.False(On("Button_VSync") || On("Container_Screen_Mode"));
		// Called directly since the buttons are hidden; vsync starts at a count of 1, so one
		// toggle gives 0.
		menu.Options_VSync_Toggle();
		Assert.Equal(0, QualitySettings.vSyncCount);
		// Next then Apply, with fullscreen toggled off, gives a 1024-wide window; Previous and
		// Apply return to 1920.
		menu.Options_Screen_Mode_Next();
		menu.Options_Screen_Mode_Fullscreen_Toggle();
		menu.Options_Screen_Mode_Apply();
		Assert.Equal(1024, Screen.width);
		Assert.False(Screen.fullScreen);
		menu.Options_Screen_Mode_Previous();
		menu.Options_Screen_Mode_Apply();
		Assert.Equal(1920, Screen.width);

		Run("click Button_Credits");
		Assert.True(On("Page Options 2"));
		string urls = Run("click Button_Credits_DTU", "click Button_Credits_DIM", "click Button_Credits_2dtoolkit",
			"click Button_Credits_Music", "click Button_Credits_Voice", "click Button_Credits_Back");
		// Five of the six clicks each write one "opened URL:" line to the captured output; the
		// sixth is Back.
		Assert.Equal(5, urls.Split('\n').Count(l => l.StartsWith("opened URL: http")));
		Assert.True(On("Page Options 1"));

		Run("click Button_Language_Next");
		Assert.Equal("Asetukset", Text("Text_Options_Title"));
		Run("click Button_Options_Back");
		// Each object in EngineHost.AllObjects tagged UI_Text must show its text_ID looked up in
		// "fin", so no text is left in the earlier language.
		foreach (GameObject go in EngineHost.AllObjects.Where(g => g.tag == "UI_Text")) {
			tk2dTextMesh tm = go.GetComponent<tk2dTextMesh>();
			Assert.Equal(Translator.Instance.Get_Text(tm.text_ID, "fin"), tm.text);
		}

		// All kept over a restart.
		Restart();
		// The language choice survives the restart: the start button is translated right after
		// loading.
		Assert.Equal("Aloita", Text("Text_Start"));
		Assert.False(Game_Manager.Get_Instance().option_play_music);
		Assert.Equal(0.5f, AudioController.GetCategoryVolume("Music"));
		Run("click Button_Options");
		// The handle's closed_unit of 0.5 shows the slider is placed from the saved volume on
		// reopening.
		Assert.Equal(0.5f, GameObject.Find("Slider_Music/Handle").GetComponent<tk2dUIDragItem_EX>().closed_unit);
		Run("click Button_Language_Previous");
		Assert.Equal("Options", Text("Text_Options_Title"));
		// Going back stores the language code under the "language" PlayerPrefs key.
		Assert.Equal("eng", PlayerPrefs.GetString("language", ""));

		// Reset data asks first; no keeps the progress, yes clears it.
		vars = ARM_Vars.Get_Instance();
		// The three stars come from Win_Level_1.
		Assert.Equal(3, vars.stars);
		Run("click Button_Reset_Data", "click Button_Reset_Data_No");
		Assert.Equal(3, vars.stars);
		Run("click Button_Reset_Data");
		Assert.True(On("Dialog_Reset_Data"));
		// Yes clears progress in storage: after the Restart there are zero stars, none on level 1,
		// and no level 2 on the map.
		Run("click Button_Reset_Data_Yes");
		Assert.False(On("Dialog_Reset_Data"));
		Restart();
		Assert.Equal(0, ARM_Vars.Get_Instance().stars);
		Assert.Equal(0, ARM_Vars.Get_Instance().Get_Map_Item_By_Level_Num(1).stars_normal);
		Run("click Button_Start");
		Assert.False(On("Map_Location_2"));

		// Back from a level with the credits asked for (as the last level's victory does), the
		// credits' last page shows; from there, back and options again shows the first page alone.
		Run("click Map_Location_1", "click Button_Start_Level", "wait 2");
		gm = Game_Manager.Get_Instance();
		gm.Victory();
		// enter_credits is set after Victory but before Next, so the return to the menu opens the
		// credits' third page.
		gm.enter_credits = true;
		Run("wait 1", "click Button_Victory_Next", "wait 6");
		Assert.True(On("Page Options 3"));
		// Back from that page and reopening options must show page 1 alone, not page 3 left
		// active.
		Run("click Button_Credits3_Back", "click Button_Options");
		Assert.True(On("Page Options 1"));
		Assert.False(On("Page Options 3"));
	}

	[Fact]
	public void Map_shows_stars_and_unlocks_opens_sector_details_starts_a_level_and_goes_back() {
		Play("wait 5", "click Button_Start");
		Assert.True(On("Map_Location_1"));
		Assert.False(On("Map_Location_2") || On("Map_Location_3") || On("Map_Location_1/Map_Location_Gfx/star 1"));

		Run("click Map_Location_1", "wait 0.5");
		Assert.Equal("Forest 1", Text("Text_Level_Name"));
		Assert.StartsWith("A road through the forest.", Text("Text_Level_Desc"));
		Run("click Button_Start_Level", "wait 3");
		Game_Manager gm = Game_Manager.Get_Instance();
		Assert.Equal("scene_level_1", Application.loadedLevelName);
		Assert.Equal(Game_State.Ingame, gm.game_state);
		Assert.True(On("Level"));

		// Victory then Next returns to the map, where level 2 unlocks by animation.
		gm.Victory();
		Run("wait 1", "click Button_Victory_Next", "wait 1");
		// Level 2 opens by its animation: shown, its button grown from nothing, the map's buttons
		// held back until then.
		Map_Location two = gm.Get_Map_Location_By_Level_Num(2);
		Assert.True(two.gameObject.activeSelf);
		// Scale 0 and a star count of 0 are the animation's start; after the 8 s wait the button
		// is full size, its third dash opaque and the count 3.
		Assert.Equal(0f, two.button.transform.localScale.x);
		Assert.Equal("0", Text("Text_Stars"));
		// This click is held back while the animation runs, so the map stays open.
		Run("click Button_Main_Menu");
		Assert.True(GUI_Main_Menu.Get_Instance().panel_map.activeSelf);
		Run("wait 8");
		Assert.Equal(1f, two.button.transform.localScale.x);
		Assert.Equal(1f, two.dash_list[2].color.a);
		Assert.Equal("3", Text("Text_Stars"));
		Assert.True(On("Map_Location_1/Map_Location_Gfx/star 3"));
		Assert.False(On("Map_Location_3"));
		// Once the animation is done, the same click does reach the main menu.
		Run("click Button_Main_Menu");
		Assert.True(GUI_Main_Menu.Get_Instance().panel_main_menu.activeSelf);

		// The saved progress shows the same map on the next start, without the animation.
		Restart();
		Run("click Button_Start");
		Assert.True(On("Map_Location_2"));
		Assert.True(On("Map_Location_1/Map_Location_Gfx/star 3"));
		// Level 1 with three stars shows its location sprite as map_location_gold.
		Assert.Equal("map_location_gold", GameObject.Find("Map_Location_1/Map_Location_Gfx").GetComponent<tk2dSprite>().spriteName);
		Assert.False(On("Map_Location_3"));
	}

	[Fact]
	public void Upgrades_show_their_details_are_bought_with_stars_reset_and_saved() {
		Win_Level_1();
		Run("click Button_Start", "click Button_Upgrades", "wait 0.5");
		ARM_Vars vars = ARM_Vars.Get_Instance();
		ARM_Upgrade up = vars.Get_Upgrade_By_Id("salvage_operations");
		Assert.False(On("Button_Buy_Upgrade"));
		Run("click Upgrade_salvage_operations");
		Assert.Equal("Salvage operations", Text("Text_Upgrade_Description_Title"));
		Assert.Equal("More scrap at the start of a level.", Text("Text_Upgrade_Description"));
		Assert.Equal("Level 0", Text("Text_Upgrade_Level"));
		// Level 1 of the upgrade costs one star, the price shown before buying.
		Assert.Equal("1", Text("Text_Price"));

		// Three stars buy levels 1 (one star) and 2 (two stars); level 3 (three stars) is refused.
		Run("click Button_Buy_Upgrade");
		Assert.Equal(1, up.level);
		Assert.Equal(2, vars.stars);
		Assert.Equal("2", Text("Text_Price"));
		// The second click here meets 0 stars against a price of 3 and changes nothing.
		Run("click Button_Buy_Upgrade", "click Button_Buy_Upgrade");
		Assert.Equal(2, up.level);
		Assert.Equal(0, vars.stars);
		Assert.Equal("0", Text("Text_Upgrade_Stars"));
		Assert.True(On("Upgrade_salvage_operations/Sprite_Level_2"));
		Assert.False(On("Upgrade_salvage_operations/Sprite_Level_3"));

		Run("click Button_Reset_Upgrades", "click Button_Reset_Upgrades_No");
		Assert.Equal(2, up.level);
		// Reset refunds every star spent, 1 + 2 = 3, and drops the upgrade to level 0.
		Run("click Button_Reset_Upgrades", "click Button_Reset_Upgrades_Yes");
		Assert.Equal(0, up.level);
		Assert.Equal(3, vars.stars);
		Assert.False(On("Upgrade_salvage_operations/Sprite_Level_1"));

		// Buying level 1 again leaves 2 stars; the Restart shows both values were saved.
		Run("click Button_Buy_Upgrade", "click Button_Upgrades_Close", "wait 0.5");
		Assert.False(On("Panel_Upgrades"));
		Restart();
		Assert.Equal(1, ARM_Vars.Get_Instance().Get_Upgrade_By_Id("salvage_operations").level);
		Assert.Equal(2, ARM_Vars.Get_Instance().stars);
	}

	[Fact]
	public void Encyclopedia_opens_from_map_and_game_shows_the_unit_and_closes_resuming_the_game() {
		Play("wait 5", "click Button_Start", "click Button_Planetopedia");
		GUI_Planetopedia pedia = GUI_Planetopedia.Get_Instance();
		Assert.True(pedia.Is_Active());
		Assert.Equal("Marines", Text("Planetopedia_Title"));
		// Before any level is played no marine is opened, so Marine_depot is not listed.
		Assert.False(On("Marine_depot"));
		Run("key Escape");
		Assert.False(pedia.Is_Active());
		Assert.True(GUI_Main_Menu.Get_Instance().panel_map.activeSelf);

		// In the game, a new unit's icon pauses the game and opens its page; closing resumes.
		Run("click Map_Location_1", "click Button_Start_Level", "wait 3", "click Button_Skip_Tutorial", "click Button_Next_Wave", "wait 8",
			"click Button_probebot");
		pedia = GUI_Planetopedia.Get_Instance();
		Assert.True(pedia.Is_Active());
		// Opening a unit from an in-game icon pauses Game_Timer; closing clears the pause.
		Assert.True(Game_Timer.pause);
		Assert.Equal("Probebot", Text("Planetopedia_Title"));
		Assert.Equal("Enemy robot.", Text("Planetopedia_Text"));
		Run("click Button_Planetopedia_Close");
		Assert.False(pedia.Is_Active() || Game_Timer.pause);

		Run("click Button_depot");
		Assert.Equal("Depot", Text("Planetopedia_Title"));
		Assert.True(Game_Timer.pause);
		Run("key Escape");
		Assert.False(pedia.Is_Active() || Game_Timer.pause);

		// From the pause menu it closes back to the menu, the game still paused.
		Run("click Button_Menu", "wait 0.5", "click Button_Planetopedia_Ingame");
		// Opened from the pause menu, Escape closes only the encyclopedia and the game stays
		// paused under Panel_Menu.
		Assert.True(pedia.Is_Active());
		Run("key Escape");
		Assert.False(pedia.Is_Active());
		Assert.True(On("Panel_Menu"));
		Assert.True(Game_Timer.pause);

		// From the map, the opened units: level 1's buildings, and on the other page its robots.
		Run("click Button_Quit_Level", "wait 5", "click Button_Planetopedia");
		// Playing level 1 opened its depot; Marine_atomizer is not listed, and Robot_probebot
		// belongs to the other page.
		Assert.True(On("Marine_depot"));
		Assert.False(On("Marine_atomizer") || On("Robot_probebot"));
		Run("click Marine_depot");
		Assert.Equal("Depot", Text("Planetopedia_Title"));
		Assert.StartsWith("A basic tower.", Text("Planetopedia_Text"));
		// The page button switches to the robots list, which shows probebot and hides the depot
		// and Robot_gorg.
		Run("click Button_Planetopedia_Page");
		Assert.Equal("Robots", Text("Planetopedia_Title"));
		Assert.True(On("Robot_probebot"));
		Assert.False(On("Marine_depot") || On("Robot_gorg"));
	}
}
