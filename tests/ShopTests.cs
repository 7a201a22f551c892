/*
 * Each test drives the game with Play and Run, which take steps such as waits and clicks on
 * objects by name, then checks scene objects, the shared ARM_Vars instance, saved NinjaPrefs stats
 * and what Social reports. The shop tests first show purchases cancelled and empty restores, then
 * set owned counts through Unibiller.SetOwnedForTest and restore again. The achievement test
 * counts stats, resets the engine and signs out to check saving and reporting.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

// Jobs 9 (shop: packs unpaid, restore, owned items applied) and 20 (achievements).
public class ShopTests : GameTest {
	/// <summary>
	/// Product ids are this prefix plus an item name, so Id + "stars_pack_15" names the 15-star
	/// pack.
	/// </summary>
	const string Id = "com.prilalio.alienrobotmonsters.";

	/// <summary>
	/// Level(2) gives the step "click Map_Location_2", then starts that level and waits for it to
	/// load.
	/// </summary>
	static string[] Level(int num) {
		return new[] { "wait 1", "click Map_Location_" + num, "wait 1", "click Button_Start_Level", "wait 4" };
	}

	[Fact]
	public void The_shop_opens_from_menu_and_map_answers_unpaid_and_applies_only_what_the_store_counts_as_owned() {
		Play("wait 6", "click Button_Shop", "wait 1");
		// The panel is held here because GameObject.Find only returns active objects, and later
		// asserts need it after it has been hidden.
		GameObject shop = GameObject.Find("Panel_Shop");
		ARM_Vars vars = ARM_Vars.Get_Instance();
		Run("click Button_Military_Tower_Pack_Buy", "wait 1");
		Assert.Equal("MILITARY TOWER PACK\n\nPurchase cancelled.", Text("Text_Shop"));
		Run("click Button_Shop_Ok", "wait 1", "click Button_Stars_60_Pack_Buy", "wait 1");
		Assert.Equal("STAR PACKS\n\nPurchase cancelled.", Text("Text_Shop"));
		Run("click Button_Shop_Ok", "wait 1", "click Button_Restore", "wait 1");
		Assert.Equal("Purchases restored.", Text("Text_Shop"));
		// With nothing owned in the store, restore unlocks nothing, adds no stars and leaves the
		// price label shown.
		Assert.False(vars.shop_items.unlocked_military_pack);
		Assert.Equal(0, vars.stars);
		Assert.NotNull(GameObject.Find("Text_Military_Tower_Pack_Price"));

		// What the store counts as owned is applied on restore, the stars once however often.
		Unibiller.SetOwnedForTest(Id + "military_tower_pack", 1);
		Unibiller.SetOwnedForTest(Id + "stars_pack_15", 1);
		Run("click Button_Shop_Ok", "wait 1", "click Button_Restore", "wait 1", "click Button_Shop_Ok", "wait 1", "click Button_Restore", "wait 1");
		Assert.True(vars.shop_items.unlocked_military_pack);
		// Only the military pack and the 15-star pack were set owned, so the technology pack and
		// the 60-star pack stay locked.
		Assert.False(vars.shop_items.unlocked_technology_pack || vars.shop_items.unlocked_stars_pack_60);
		// Two restores with one stars_pack_15 owned give 15 stars, not 30.
		Assert.Equal(15, vars.stars);
		Assert.NotNull(GameObject.Find("Text_Military_Tower_Pack_Bought"));
		Assert.Null(GameObject.Find("Text_Technology_Tower_Pack_Bought"));
		Run("click Button_Shop_Back", "wait 1");
		Assert.False(shop.activeSelf);

		// The map's shop button reopens the same panel, which still shows the 15 restored stars.
		Run("click Button_Start", "wait 1", "click Button_Map_Shop", "wait 1");
		Assert.True(shop.activeSelf);
		Assert.Equal("15", Text("Text_Stars"));
		Assert.False(Game_Shop.fake_mode);
	}

	[Fact]
	public void A_pack_tower_stays_locked_in_the_build_menu_until_the_store_counts_the_pack_as_owned() {
		// Level 1 opens the outpost; level 2 its pack transform, the sniper tower.
		Play("wait 6", "click Button_Start");
		Run(Level(1));
		Run("click Button_Skip_Tutorial", "click Button_Menu", "wait 1", "click Button_Quit_Level", "wait 4", "click Button_Hax");
		Run(Level(2));
		// Building the depot and upgrading it through scanner, outpost and heavy rifles reaches
		// the outpost, whose menu shows the sniper tower locked behind icon_buy_4.
		Run("click Spot_1", "click icon_depot", "click icon_depot", "wait 1", "click tower_depot", "click icon_scanner", "click icon_scanner",
			"wait 1", "click tower_depot", "click icon_outpost", "click icon_outpost", "wait 1", "click tower_outpost",
			"click icon_heavy_rifles", "click icon_heavy_rifles", "wait 1", "click tower_outpost");
		Assert.NotNull(GameObject.Find("icon_buy_4"));
		Run("click icon_sniper_tower", "click icon_sniper_tower", "click Button_Dialog_Buy", "wait 1");
		Assert.Equal("Purchase cancelled.", Text("Text_Ingame"));
		// A cancelled purchase leaves the outpost as it was.
		Assert.NotNull(GameObject.Find("tower_outpost"));

		// The in-game shop's restore brings in the pack the store now counts as owned.
		Unibiller.SetOwnedForTest(Id + "military_tower_pack", 1);
		Run("click Button_Dialog_Shop", "wait 1");
		Assert.Equal("Shop", Text("Text_Shop_Title"));
		Run("click Button_Restore", "wait 1", "click Button_Shop_Ok", "click Button_Shop_Back", "wait 1");
		Run("click tower_outpost");
		// After the restore, the outpost's menu no longer shows the lock icon.
		Assert.Null(GameObject.Find("icon_buy_4"));
		// The transform's price: kills pay the rest of it.
		Run("click Button_Next_Wave", "wait 20", "click tower_outpost", "click icon_sniper_tower", "click icon_sniper_tower", "wait 1");
		Assert.NotNull(GameObject.Find("tower_sniper_tower"));
	}

	/// <summary>
	/// The result is only filled in if LoadAchievements calls back before returning; otherwise null
	/// is returned.
	/// </summary>
	static IAchievement[] Reported() {
		IAchievement[] got = null;
		Social.LoadAchievements(a => got = a);
		return got;
	}

	[Fact]
	public void Achievements_count_and_save_their_stats_read_them_back_and_report_past_a_threshold() {
		Play("wait 6", "click Button_Start");
		Assert.True(Social.localUser.authenticated);
		Assert.Empty(Reported());
		Run(Level(1));
		Run("click Button_Skip_Tutorial", "click Spot_1", "click icon_depot", "click icon_depot", "wait 1");
		// Building the first depot reports exactly one achievement, already completed, and each
		// stat stands at 1.
		IAchievement planetfall = Assert.Single(Reported());
		Assert.Equal("YOUR_ACHIEVEMENT_ID_01", planetfall.id);
		Assert.True(planetfall.completed);
		Assert.Equal(1, NinjaPrefs.GetInt("stat_levels_started"));
		Assert.Equal(1, NinjaPrefs.GetInt("stat_towers_built"));

		// A new start reads the saved stats back and counts on from them.
		EngineHost.Reset();
		Play("wait 6", "click Button_Start");
		Run(Level(1));
		// The restarted game loads levels_started as 1 and counts this start as 2, while
		// towers_built stays 1 because nothing has been built since.
		Assert.Equal(2, NinjaPrefs.GetInt("stat_levels_started"));
		Assert.Equal(1, NinjaPrefs.GetInt("stat_towers_built"));

		// Signed out (sign-in failed or offline), the stats are still counted and saved.
		Social.ResetForTest();
		Run("click Button_Skip_Tutorial", "click Spot_1", "click icon_depot", "click icon_depot", "wait 1");
		Assert.Equal(2, NinjaPrefs.GetInt("stat_towers_built"));
		// The tower count rose to 2 and was saved, but nothing was reported while signed out.
		Assert.Empty(Reported());
	}
}
