/*
 * Checks the start of the game through the host: the preloader hands over to a splash, and the
 * splash hands over to the menu boot. One test steps the engine a frame at a time and records
 * sprite alphas to pin when the menu loads. Another starts a level and checks that the boot's
 * shared objects keep a single copy each.
 */
using UnityEngine;
using Xunit;

// Jobs 1 (preloader, splash, main menu) and 2 (boot: shared objects made once, game started in
// the state the scene names).
public class StartTests : GameTest {
	[Fact]
	public void Preloader_goes_to_the_splash_and_the_splash_to_the_menu() {
		Play("wait 0.1");
		Assert.NotNull(Object.FindObjectOfType(typeof(Script_Splash)));

		string screen = Run("wait 6", "show");
		Assert.Null(Object.FindObjectOfType(typeof(Script_Splash)));
		Assert.Contains("Text_Start: Start", screen);
		Assert.Contains("Text_Quit: Quit", screen);
	}

	[Fact]
	public void Splash_loads_the_menu_only_after_the_last_fade_ends() {
		Play("wait 0.1");
		tk2dBaseSprite first = GameObject.Find("Sprite_Splash").GetComponent<tk2dBaseSprite>();
		tk2dBaseSprite last = GameObject.Find("Sprite_Main").GetComponent<tk2dBaseSprite>();
		float first_peak = 0f;
		while (Object.FindObjectOfType(typeof(Script_Boot)) == null) {
			Assert.True(Time.time < 10f, "the menu never loaded");
			// The first sprite may be destroyed before the menu loads; Unity's object test is then
			// false, so the peak keeps its last value.
			if (first) first_peak = Mathf.Max(first_peak, first.color.a);
			Assert.True(last.color.a < 1f || Time.time >= 3.75f);
			// Read before the frame, so a load in that frame is checked against the alpha the last
			// sprite had just before it.
			float last_alpha = last.color.a;
			EngineHost.Frame(Host.Step);
			if (Object.FindObjectOfType(typeof(Script_Boot)) != null)
				Assert.Equal(1f, last_alpha);
		}
		Assert.Equal(1f, first_peak);
		Assert.InRange(Time.time, 3.75f, 4f);
	}

	[Fact]
	public void Boot_makes_the_shared_objects_once_and_starts_the_game_in_its_state() {
		Play("wait 6");
		string[] shared = { "ARM_Vars", "Loader", "Achievements", "Main" };
		foreach (string name in shared)
			Assert.NotNull(GameObject.Find(name));
		Assert.Equal(Game_State.Menu, Game_Manager.Get_Instance().game_state);

		// A level's boot starts the game in play, and a return to the menu boots again: neither
		// makes a second copy.
		Run("click Button_Start", "wait 1", "click Map_Location_1", "wait 1", "click Button_Start_Level", "wait 6");
		Assert.Equal(Game_State.Ingame, Game_Manager.Get_Instance().game_state);
		// Each count of one shows that the earlier boot's objects survived the scene change and
		// were not made again.
		Assert.Single(Object.FindObjectsOfType(typeof(ARM_Vars)));
		Assert.Single(Object.FindObjectsOfType(typeof(ARM_Loader)));
		Assert.Single(Object.FindObjectsOfType(typeof(Game_Achievements)));
		Assert.Single(Object.FindObjectsOfType(typeof(Game_Manager)));
	}
}
