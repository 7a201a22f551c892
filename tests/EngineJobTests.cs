/*
 * Drives the running game through the host, frame by frame, to check three engine behaviours: the
 * loader's state sequence across a level scene change, saved progress surviving a host reset, and
 * a frame-rate cap. Each test inherits a fresh world and prefs folder from GameTest, so the second
 * Play after EngineHost.Reset reads back what Save_Options wrote into that same folder.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Xunit;

// Jobs 3 (scene change behind the loading overlay), 19 (progress saved and loaded) and 22
// (frame-rate limiter).
public class EngineJobTests : GameTest {
	/// <summary>
	/// Six seconds of game time let the game start up before the first click.
	/// </summary>
	const string Menu = "wait 6";

	[Fact]
	public void Loader_covers_the_scene_change_and_keeps_itself_and_the_game() {
		Play(Menu, "click Button_Start", "wait 1", "click Map_Location_1", "wait 1");
		Game_Manager gm = Game_Manager.Get_Instance();
		ARM_Loader loader = gm.loader;
		Run("click Button_Start_Level");

		// seen records each distinct state in turn, starting from the state just after the click,
		// so frames spent in one state add nothing.
		var seen = new List<Loader_State> { loader.state };
		// The loop ends once the loader has changed and come back to None, or after 200 frames;
		// the seen.Count > 1 guard keeps a loader that is still None at the click from ending it
		// at once.
		for (int i = 0; i < 200 && !(seen.Count > 1 && loader.state == Loader_State.None); i++) {
			EngineHost.Frame(Host.Step);
			if (loader.state != seen[seen.Count - 1]) seen.Add(loader.state);
		}

		// Comparing the whole list checks that every phase was passed, once each and in this
		// order.
		Assert.Equal(new[] { Loader_State.Start_Loading, Loader_State.Loading, Loader_State.End_Loading,
			Loader_State.Post_Loading, Loader_State.None }, seen);
		Assert.Equal("scene_level_1", loader.scene_to_load);
		Assert.NotNull(GameObject.Find("Towers"));
		// FindObjectOfType returning the instance held before the change shows that this loader
		// survived the scene load.
		Assert.True(loader == (ARM_Loader)Object.FindObjectOfType(typeof(ARM_Loader)));
		Assert.True(gm == Game_Manager.Get_Instance() && gm.game_state == Game_State.Ingame);
		Assert.False(Game_Timer.pause);
	}

	[Fact]
	public void Progress_is_saved_and_read_back_after_a_restart() {
		Play(Menu);
		ARM_Vars vars = ARM_Vars.Get_Instance();
		// A missing save gives Load_Options' defaults.
		Assert.Equal(0, vars.stars);
		Assert.True(vars.tutorial_enabled);
		Assert.Equal(1, QualitySettings.vSyncCount);
		Assert.True(Game_Manager.Get_Instance().option_play_music);
		Assert.All(vars.map_list, mi => Assert.Equal(0, mi.stars_normal));
		Assert.All(vars.robot_lock_list, r => Assert.False(r.open));

		// The changes cover each saved area: star count, vsync, per-map stars, tower and robot
		// unlocks, and the music option kept on Game_Manager.
		vars.stars = 7;
		vars.vsync_enabled = false;
		vars.map_list[0].stars_normal = 3;
		vars.unlocked_stars = 3;
		vars.tower_data_list[1].open = true;
		vars.robot_lock_list[2].open = true;
		Game_Manager.Get_Instance().option_play_music = false;
		vars.Save_Options();

		// Reset drops the world but keeps prefs_folder, so the values below must come from the
		// saved file.
		EngineHost.Reset();
		Play(Menu);
		vars = ARM_Vars.Get_Instance();
		Assert.Equal(7, vars.stars);
		Assert.False(vars.vsync_enabled);
		// vSyncCount 0 shows the loaded flag is applied to QualitySettings, not only stored.
		Assert.Equal(0, QualitySettings.vSyncCount);
		Assert.Equal(3, vars.map_list[0].stars_normal);
		Assert.True(vars.tower_data_list[1].open);
		// Tower 2 was never opened, so saving did not mark every tower open.
		Assert.False(vars.tower_data_list[2].open);
		Assert.True(vars.robot_lock_list[2].open);
		Assert.False(Game_Manager.Get_Instance().option_play_music);
	}

	[Fact]
	public void Frame_rate_limiter_turns_vsync_off_and_holds_each_frame() {
		QualitySettings.vSyncCount = 1;
		// The second argument is a frame cap of 20; starting with it turns vsync off although it
		// was just set to 1.
		Host.Start(prefs_folder, 20);
		Assert.Equal(0, QualitySettings.vSyncCount);

		Stopwatch watch = Stopwatch.StartNew();
		for (int i = 0; i < 4; i++)
			EngineHost.Frame(Host.Step);
		// At 20 frames a second each frame takes 0.05 s, so four take 0.2 s; the 0.98 factor
		// accepts 0.196 s for timer rounding.
		Assert.True(watch.Elapsed.TotalSeconds >= 4 * 0.05 * 0.98);
	}
}
