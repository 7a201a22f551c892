using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The prefabs the game loads from Resources, as blank assets: the game's component for that path
/// and the children its code looks up by name (lines as in Build, relative to the prefab root; an
/// empty path is the root).
/// </summary>
public static class Prefabs {
	static readonly Dictionary<string, string[]> Table = new Dictionary<string, string[]> {
		{ "ARM_Vars", new[] { "|ARM_Vars" } },
		{ "Achievements", new[] { "|Game_Achievements" } },
		// The game clock and the audio controller ride on Main, which the game keeps across scene loads.
		{ "Main", new[] { "|Game_Manager Game_Timer", "AudioController|AudioController" } },
		{ "Loader", new[] {
			"|ARM_Loader BoxCollider gfx_loader_left=loader_overlay_left gfx_loader_right=loader_overlay_right gfx_spinner=loader_spinner",
			"loader_overlay_left|S", "loader_overlay_right|S", "loader_spinner|S" } },
		{ "Level", new[] { "|ARM_Level" } },
		{ "Panel_Shop", new[] {
			"|GUI_Shop",
			"Shop/Anchor (LowerCenter)|tk2dCameraAnchor",
			"Shop/Anchor (LowerCenter)/Button_Restore|@Restore",
			"Shop/Anchor (LowerCenter)/Button_Restore/Text_Restore|$shop_restore",
			"Shop/Anchor (LowerCenter)/Button_Shop_Back|@Background_Click",
			"Shop/Anchor (LowerCenter)/Button_Shop_Back/Text_Shop_Back|$menu_back",
			"Shop/Anchor (LowerCenter)/Button_Shop_Reset|@Shop_Reset_Click",
			"Shop/Anchor (MiddleCenter)|tk2dCameraAnchor",
			"Shop/Anchor (MiddleCenter)/Text_Shop_Title|$shop_title",
			"Dialog_Shop/Button_Shop_Ok|@Shop_Ok_Click",
			"Dialog_Shop/Button_Shop_Ok/Text_Shop_Ok|$menu_ok",
			"Dialog_Shop/Button_Shop_Cancel|@Shop_Cancel_Click",
			"Dialog_Shop/Button_Shop_Cancel/Text_Shop_Cancel|$menu_cancel",
			"Dialog_Shop/Sprite_Shop_Spinner|S",
			"Dialog_Shop/Text_Shop|T" } },
	};

	// Shop packs: button Button_<pack>_Buy with its handler, and its price and bought texts.
	static readonly string[,] Packs = {
		{ "Military_Tower_Pack", "Military_Pack_Click" }, { "Technology_Tower_Pack", "Technology_Pack_Click" },
		{ "Hitech_Tower_Pack", "Hitech_Pack_Click" }, { "Combo_Tower_Pack", "Combo_Pack_Click" },
		{ "Stars_15_Pack", "Stars_15_Pack_Click" }, { "Stars_30_Pack", "Stars_30_Pack_Click" },
		{ "Stars_60_Pack", "Stars_60_Pack_Click" },
	};

	// The unit each building fields: shooters on its roof or troopers (and drones) it deploys.
	static readonly Dictionary<string, string> Tower_Units = new Dictionary<string, string> {
		{ "depot", "shooter_scout" }, { "outpost", "shooter_ranger" }, { "perimeter_defense", "shooter_flamer" },
		{ "missile_tower", "shooter_missile" }, { "gauss_tower", "shooter_gauss" }, { "sniper_tower", "shooter_sniper" },
		{ "railgunners", "shooter_railgunner" }, { "AT_infantry", "shooter_AT_infantry" }, { "barracks", "trooper_marine" },
		{ "armoury", "trooper_sentinel" }, { "spec_ops_marines", "trooper_spec_op" }, { "heavy_armoury", "trooper_heavy" },
		{ "exo_factory", "trooper_exo_marine" }, { "tech_lab", "shooter_zap" }, { "satellite_uplink", "shooter_satellite" },
		{ "atomizer", "shooter_death_ray" }, { "microwave_caster", "shooter_microwave_caster" }, { "drone_host", "drone" },
		{ "hunters", "drone_hunter" }, { "scavengers", "drone_scavenger" }, { "science_lab", "shooter_zap_2" },
		{ "pulse_cannon", "shooter_pulse_cannon" }, { "EMP_generator", "shooter_EMP" },
	};

	// Classes not named ARM_<Title of the prefab name>.
	static readonly Dictionary<string, string> Classes = new Dictionary<string, string> {
		{ "trooper_heavy", "ARM_Trooper_Heavy_Marine" }, { "trooper_spec_op", "ARM_Trooper_Spec_Op_Marine" },
		{ "shooter_microwave_caster", "ARM_Shooter_Microwave" }, { "claymore", "ARM_Claymore" },
		{ "projectile_missile_tower", "ARM_Missile" }, { "projectile_missile_incendiary", "ARM_Missile" },
	};

	// Projectiles and effects the code loads by a fixed name (shooters' own bullets are added).
	static readonly List<string> Projectiles = new List<string> {
		"projectile_hunter_zap", "projectile_scavenger_detonation_charge", "microwave_cast", "projectile_acid_warhead",
		"projectile_missile_tower", "projectile_missile_incendiary", "projectile_rocket", "projectile_grenade",
		"projectile_flashbang", "projectile_chaff_mortar_shell", "projectile_instakill", "projectile_mortar_shell",
		"projectile_phosphor_mortar_shell", "projectile_gl", "projectile_disruptor_grenade", "claymore",
		"projectile_missile", "projectile_captainbot_boost_beam", "projectile_engineer_repair_beam", "projectile_bazooka_rocket",
	};
	static readonly string[] Effects = {
		"Effect_Fire", "Effect_Missile_Explosion", "Effect_Generic_Explosion", "Effect_Smoke", "Effect_Debris",
		"Effect_Explosion_Huge", "Effect_Muzzle_Flash", "Effect_Spark", "Effect_Denied", "Effect_Deploy", "Effect_Barrage",
		"Shockwave_Flare", "Shockwave_Huge", "Shockwave_Inverse", "Shockwave_Bad_Insulation",
	};

	// A sprite with its animator and shadow; fighters also carry a health bar.
	static readonly string[] Body = { "|S tk2dSpriteAnimator", "shadow|S" };
	static readonly string[] Healthbar = {
		"Healthbar|ARM_Healthbar", "Healthbar/Sprite_base|S", "Healthbar/Sprite_armour_base|S", "Healthbar/Sprite_shield_base|S",
		"Healthbar/Sprite_bar|S", "Healthbar/Sprite_armour_bar|S", "Healthbar/Sprite_shield_bar|S",
	};

	public static void Register() {
		var shop = new List<string>(Table["Panel_Shop"]);
		for (int i = 0; i < Packs.GetLength(0); i++) {
			string b = "Shop/Anchor (MiddleCenter)/Button_" + Packs[i, 0] + "_Buy";
			shop.Add(b + "|BoxCollider @" + Packs[i, 1]);
			shop.Add(b + "/Text_" + Packs[i, 0] + "_Price|T");
			shop.Add(b + "/Text_" + Packs[i, 0] + "_Bought|T");
		}
		shop.Add("Shop/Anchor (MiddleCenter)/Button_Combo_Tower_Pack_Buy/Text_Combo_Tower_Pack_Desc|T");
		Make("Panel_Shop", shop);
		foreach (var pair in Table)
			if (pair.Key != "Panel_Shop") Make(pair.Key, pair.Value);

		// Buildings: placeholders named after their unit stand where the units go (inactive: the
		// building swaps them for loaded units); open ground has its build marker as child 0.
		foreach (Building_Type bt in Enum.GetValues(typeof(Building_Type))) {
			string name = "tower_" + bt, unit;
			// A building's price (its scrap_used); build spots cost nothing.
			var lines = new List<string> { "|" + Class(name, "ARM_Tower") + " S" + (bt >= Building_Type.depot ? " scrap_used=60" : ""), "build_marker|S", "range_circle|S",
				"range_circle_upgrade|S", "deployment_point|S", "rally_point" };
			if (Tower_Units.TryGetValue(bt.ToString(), out unit)) {
				string placeholder = unit.StartsWith("shooter") ? "|off" : "|ARM_Trooper off";
				for (int i = 0; i < 3; i++) lines.Add(unit + "+" + placeholder);
			}
			// The microwave caster's beam end rides beside its shooters (an instant shot: it stays).
			if (bt == Building_Type.microwave_caster) lines.Add("microwave_cast|ARM_Bullet S is_instant=true");
			Make("Towers/" + name, lines);
		}
		// Units fire projectiles named after them.
		var units = new List<string>(Tower_Units.Values) { "trooper_reinforcement" };
		foreach (string unit in units) {
			string bullet = unit.Substring(unit.IndexOf('_') + 1);
			bool shooter = unit.StartsWith("shooter");
			var lines = new List<string>(Body) { "|" + Class(unit, shooter ? "ARM_Shooter" : "ARM_Trooper") + " bullet_name=" + bullet };
			if (!shooter) lines.AddRange(Healthbar);
			Make((shooter ? "Shooters/" : "Troopers/") + unit, lines);
			if (!Projectiles.Contains("projectile_" + bullet)) Projectiles.Add("projectile_" + bullet);
		}
		// Robots: the scrap a kill pays, debris parts, stun and shield sprites.
		foreach (string id in Vars.robot_type_list) {
			var lines = new List<string>(Body) { "|" + Class("robot_" + id, "ARM_Robot") + " value=5", "stun|S", "shields|S",
				"part+|ARM_Spatial_Object S", "part+|ARM_Spatial_Object S" };
			lines.AddRange(Healthbar);
			Make("Robots/robot_" + id, lines);
		}
		foreach (string p in Projectiles)
			Make("Projectiles/" + p, new List<string>(Body) { "|" + Class(p, "ARM_Bullet") });
		foreach (string e in Effects)
			Make("Effects/" + e, new List<string>(Body) { "|" + (e.StartsWith("Shockwave") ? "ARM_Shockwave" : "ARM_Effect") });
		Make("UI/Text_Float", new[] { "|Text_Float", "Sprite|S", "Text|T" });
		Make("Button_New_Tower", new[] { "|@New_Tower_Icon_Clicked", "Button_Base/Text_New|T", "Button_Base/Sprite_Tower|S" });
		Make("Button_New_Robot", new[] { "|@New_Robot_Icon_Clicked", "Button_Base/Text_New|T", "Button_Base/Sprite_Robot|S" });
	}

	/// <summary>The ARM_Vars prefab's component: the game's lists of robot and upgrade ids.</summary>
	public static ARM_Vars Vars { get { return (ARM_Vars)Resources.Load("ARM_Vars", typeof(ARM_Vars)); } }

	// ARM_<Title of name> when the game has that class (or the table names it), else the base.
	static string Class(string name, string fallback) {
		string c;
		if (Classes.TryGetValue(name, out c)) return c;
		c = "ARM_" + Scenes.Title(name);
		return typeof(Game_Manager).Assembly.GetType(c) != null ? c : fallback;
	}

	// The root takes the last name of the path; buttons send to the root.
	static void Make(string path, IEnumerable<string> lines) {
		GameObject root = EngineHost.CreatePrefab(path, path.Substring(path.LastIndexOf('/') + 1));
		Build.Objects(root, "", lines);
	}
}
