using UnityEngine;
using Xunit;

// Jobs 16 (details window and new-unit icons) and 17 (camera scroll, shake and map drag).
public class HudTests : GameTest {
	static readonly string[] Level_1 = { "wait 6", "click Button_Start", "wait 1", "click Map_Location_1", "wait 1",
		"click Button_Start_Level", "wait 6", "click Button_Skip_Tutorial", "wait 1" };

	[Fact]
	public void Clicks_on_an_entry_point_a_tower_and_the_new_unit_icons_fill_the_details_and_the_encyclopedia() {
		Play(Level_1);
		Run("click Entry_Point_A");
		Assert.True(GameObject.Find("Panel_Details").activeSelf);
		Assert.Equal("Entry point A", Text("Text_Details_Title"));
		// The level's first wave: three probebots and an agribot, with their icons.
		Assert.Equal("03 x          Probebot\n01 x          Agribot\n", Text("Text_Details_Desc"));
		Assert.NotNull(GameObject.Find("icon_probebot"));
		Assert.Null(GameObject.Find("Button_Details_Mode"));
		// With no tower chosen and no tooltip, a refresh leaves the window as it is.
		Game_Manager.Get_Instance().GUI_ingame.Refresh_Details_Window();
		Assert.Equal("Entry point A", Text("Text_Details_Title"));

		Run("click Spot_1", "click icon_depot", "click icon_depot", "wait 1", "click tower_depot");
		Assert.Equal("Depot", Text("Text_Details_Title"));
		Assert.Contains("Range", Text("Text_Details_Desc"));
		Assert.Contains("m", Text("Text_Details_Stats"));
		Assert.Equal("Description", Text("Text_Details_Mode"));
		Run("click Button_Details_Mode");
		Assert.Equal(Translator.Instance.Get_Text("tower_desc_depot"), Text("Text_Details_Desc"));
		Assert.Equal("", Text("Text_Details_Stats"));
		Assert.Equal("Stats", Text("Text_Details_Mode"));
		Run("click Button_Details_Mode");
		Assert.Contains("Range", Text("Text_Details_Desc"));

		// A new-tower icon opens the encyclopedia on it and pauses; the icon goes away.
		Run("click Button_depot", "wait 1");
		Assert.True(Game_Timer.pause);
		Assert.Equal("Depot", Text("Planetopedia_Title"));
		Assert.Null(GameObject.Find("Button_depot"));
		Run("click Button_Planetopedia_Close", "wait 1");
		Assert.False(Game_Timer.pause);

		// A robot not seen before gets its icon when it first comes.
		Run("click Button_Next_Wave", "wait 3", "click Button_probebot", "wait 1");
		Assert.Equal("Probebot", Text("Planetopedia_Title"));
	}

	[Fact]
	public void Keys_scroll_the_camera_within_its_limits_a_shake_settles_and_a_drag_on_the_map_moves_it() {
		Play(Level_1);
		Transform cam = GameObject.Find("tk2dCamera World").transform;
		tk2dCamera c = Game_Manager.camera_world;
		float limit = (c.NativeResolution.y - c.ScreenExtents.height) / 2f;
		Assert.True(limit > 0f);

		Run("key W");
		float step = cam.position.y;
		Assert.True(step > 0f && step < limit);
		Run("key DownArrow", "key S", "key DownArrow");
		Assert.Equal(-2f * step, cam.position.y, 2);
		for (int i = 0; i < 40; i++) Run("key UpArrow");
		Assert.Equal(limit, cam.position.y, 2);

		// A shake moves the view about the scrolled position, then settles back on it.
		Game_Manager.Get_Instance().Shake_Camera();
		Run("wait 0.1");
		Assert.NotEqual(limit, cam.position.y, 2);
		Run("wait 1.5");
		Assert.Equal(limit, cam.position.y, 2);

		// Dragging the map upward lowers the view (by 8 x the mouse axis, 0.1 a pixel), and
		// the drag stops at the other limit.
		Run("mousedrag BG 0 100");
		Assert.Equal(limit - 80f, cam.position.y, 2);
		Run("mousedrag BG 0 -1000");
		Assert.Equal(limit, cam.position.y, 2);
		Run("mousedrag BG 0 1000");
		Assert.Equal(-limit, cam.position.y, 2);

		// A swipe gives its movement for its frame only: a finger held still or lifted gives none.
		EngineHost.Touches.Add(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(0f, 10f) });
		EngineHost.Frame(1f / 30f);
		Assert.Equal(10f, Game_Input.Get_Delta().y);
		EngineHost.Touches.Add(new Touch { phase = TouchPhase.Stationary });
		EngineHost.Frame(1f / 30f);
		Assert.Equal(0f, Game_Input.Get_Delta().y);
		EngineHost.Touches.Add(new Touch { phase = TouchPhase.Ended });
		EngineHost.Frame(1f / 30f);
		EngineHost.Frame(1f / 30f);
		Assert.Equal(0f, Game_Input.Get_Delta().y);
	}
}
