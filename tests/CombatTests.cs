using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 12 (build menu), 13 (combat) and 14 (abilities), played in a level started from the menu.
public class CombatTests : GameTest {
	static readonly string[] Start = { "wait 6", "click Button_Start", "wait 1" };
	static readonly string[] Level = { "wait 1", "click Button_Start_Level", "wait 6", "click Button_Skip_Tutorial" };

	static Game_Manager Gm { get { return Game_Manager.Get_Instance(); } }

	static T Prefab<T>(string path) where T : Component {
		return ((GameObject)Resources.Load(path)).GetComponent<T>();
	}

	// Starts level n from the map (the map's own unlock-all button opens levels past the first).
	string Play_Level(int n, params string[] before) {
		string s = Play(Start.Concat(before).Concat(new[] { "click Button_Hax", "click Map_Location_" + n }).Concat(Level).ToArray());
		Assert.Equal(n, Gm.current_level_num);
		return s;
	}

	// A click on a building, then two on a build menu icon: the first selects, the second confirms.
	void Pick(string building, string icon) {
		Run("click " + building, "click " + icon, "click " + icon);
	}

	// Screen point of a world point, through the world camera.
	static string At(float x, float y) {
		Vector3 p = Game_Manager.camera_world.camera.WorldToScreenPoint(new Vector3(x, y, 0f));
		return " at " + p.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + p.y.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	[Fact]
	public void Build_menu_builds_upgrades_transforms_and_sells() {
		Play_Level(1);
		Run("click Spot_1");
		// Open ground offers the depot; level 1 locks the tech lab.
		Assert.NotNull(GameObject.Find("icon_depot"));
		Assert.Null(GameObject.Find("icon_tech_lab"));
		Assert.NotNull(GameObject.Find("icon_locked_4"));
		Run("click icon_depot", "click icon_depot");
		ARM_Tower_Depot depot = GameObject.Find("tower_depot").GetComponent<ARM_Tower_Depot>();
		Assert.Equal("140", Text("Text_Scrap"));
		Pick("tower_depot", "icon_scanner");
		Assert.True(depot.upgrade_scanner);
		Assert.Equal(140f - ARM_Vars.Get_Instance().uc_scanner, Gm.scrap);
		Pick("tower_depot", "icon_outpost");
		Assert.NotNull(GameObject.Find("tower_outpost"));
		// Too little scrap: refused, the spot stays open.
		Pick("Spot_2", "icon_depot");
		Assert.Equal(40f, Gm.scrap);
		Assert.NotNull(GameObject.Find("Spot_2"));
		// Sold before the waves run: all of the spend comes back.
		Pick("tower_outpost", "icon_demolish");
		Assert.Null(GameObject.Find("tower_outpost"));
		Assert.Equal(200f, Gm.scrap);
		// Once they run: half of it.
		Run("click Button_Next_Wave");
		Pick("Spot_2", "icon_depot");
		float scrap = Gm.scrap;
		Pick("tower_depot", "icon_demolish");
		Assert.Equal(scrap + 30f, Gm.scrap);
	}

	[Fact]
	public void Pack_towers_stay_locked_and_barracks_take_a_rally_point() {
		Play_Level(2);
		Pick("Spot_1", "icon_depot");
		Pick("tower_depot", "icon_fortifications");
		Pick("tower_depot", "icon_barracks");
		Pick("tower_barracks", "icon_replicator");
		// The armoury is in the military pack, which the store does not count as owned.
		Run("click tower_barracks");
		Assert.NotNull(GameObject.Find("icon_buy_5"));
		Run("click icon_armoury", "click icon_armoury");
		Assert.NotNull(GameObject.Find("Dialog_Ingame"));
		Assert.NotNull(GameObject.Find("tower_barracks"));
		Run("click Button_Dialog_Cancel");
		// The rally point goes where the road is tapped, within the barracks' reach.
		ARM_Tower barracks = GameObject.Find("tower_barracks").GetComponent<ARM_Tower>();
		Run("click tower_barracks", "click icon_waypoint", "click BG" + At(-450f, 0f));
		Assert.False(Gm.setting_waypoint);
		Assert.True(Vector3.Distance(new Vector3(-450f, 0f, 0f), barracks.deployment_pos) < 2f);
		// A fallen marine lies five seconds before it comes back, each time it falls.
		ARM_Trooper marine = barracks.trooper_list[0];
		marine.Take_Damage(1000f);
		Run("wait 6");
		Assert.False(marine.is_dead);
		marine.Take_Damage(1000f);
		Run("wait 1");
		Assert.True(marine.is_dead);
		// Sold while its marines hold a robot: the robot lets go of all of them.
		Run("click Button_Next_Wave", "wait 10");
		Assert.Contains(Gm.level.robot_list, r => r.melee_list.Count > 1);
		Pick("tower_barracks", "icon_demolish");
		Assert.All(Gm.level.robot_list, r => Assert.Empty(r.melee_list));
	}

	[Fact]
	public void Towers_shoot_robots_in_range_and_kills_pay_scrap() {
		Play_Level(1);
		Prefab<ARM_Tower>("Towers/tower_depot").mod_range = 0f;
		Pick("Spot_1", "icon_depot");
		Run("click Button_Next_Wave");
		float scrap = Gm.scrap;
		ARM_Shooter scout = GameObject.Find("tower_depot").GetComponentInChildren<ARM_Shooter>();
		Run("wait 2");
		// The first robot is still out of reach, then comes into it and is shot down.
		Assert.Null(scout.target);
		Run("wait 11");
		Assert.True(scout.fired);
		Assert.True(Gm.scrap > scrap && (Gm.scrap - scrap) % 5f == 0f);
		Assert.Contains(Gm.level.robot_list, r => r.dying);
		// Built past the level's locks as the build menu builds: a sniper's reload runs a second a second.
		Prefab<ARM_Shooter>("Shooters/shooter_sniper").reload = 10f;
		GameObject.Find("Spot_2").GetComponent<ARM_Tower>().Set_Type(Building_Type.sniper_tower);
		GameObject.Find("Spot_3").GetComponent<ARM_Tower>().Set_Type(Building_Type.spec_ops_marines);
		Run("wait 3");
		ARM_Shooter sniper = GameObject.Find("tower_sniper_tower").GetComponentInChildren<ARM_Shooter>();
		float reload = sniper.reload_timer;
		Run("wait 1");
		Assert.InRange(reload - sniper.reload_timer, 0.9f, 1.1f);
		// Spec ops marines given both throws with a robot near: no claymore drops in a grenade throw.
		var spec_ops = GameObject.Find("tower_spec_ops_marines").GetComponent<ARM_Tower_Spec_Ops_Marines>();
		ARM_Robot bot = Gm.level.Spawn_Robot("guardbot");
		bot.logical_pos = new Vector3(450f, 0f, 0f); bot.distance_moved = 1f; bot.Stun(100f);
		spec_ops.upgrade_claymores = spec_ops.upgrade_disruptor_grenades = true;
		Run("wait 0.1");
		var throwing = spec_ops.trooper_list.Cast<ARM_Trooper_Spec_Op_Marine>().Where(m => m.throwing_disruptor).ToArray();
		Assert.NotEmpty(throwing);
		Assert.All(throwing, m => Assert.True(m.claymore == null));
	}

	[Fact]
	public void Damage_goes_through_shields_armour_and_hp_with_stun_fire_EMP_and_instakill() {
		Play_Level(1);
		ARM_Level level = Gm.level;
		ARM_Robot r = level.Spawn_Robot("guardbot");
		r.shields = 5f; r.armour = 8f; r.hp = 10f;
		r.Take_Damage(4f);
		Assert.Equal(new[] { 1f, 8f, 10f }, new[] { r.shields, r.armour, r.hp });
		// Shields give way; armour takes three quarters and holds the rest back.
		r.Take_Damage(4f);
		Assert.Equal(new[] { 5f, 10f }, new[] { r.armour, r.hp });
		// Armour halves a stun.
		r.Stun(2f);
		Assert.Equal(1f, r.stun_timer);
		Assert.True(r.sprite_stun.gameObject.activeSelf);
		r.Take_Damage(8f);
		Assert.Equal(new[] { -1f, 2f }, new[] { r.armour, r.hp });
		// Fire burns about one hp a second.
		r.is_on_fire = true; r.fire_amount = 3f;
		Run("wait 1");
		Assert.InRange(r.hp, 0.9f, 1.1f);
		// Flying robots only for shooters that may aim at them.
		ARM_Robot flyer = level.Spawn_Robot("gunhawk");
		flyer.is_flying = true; flyer.distance_moved = 1f;
		r.is_on_fire = false; r.no_aim = true;
		Assert.Null(level.Get_Closest_Enemy_Target(flyer.logical_pos, 10f, 0f, true));
		Assert.Same(flyer, level.Get_Closest_Enemy_Target(flyer.logical_pos, 10f, 0f, false));
		// An EMP round hits shields twice as hard; an instakill round ten times, and counts.
		ARM_Bullet Shot(Action<ARM_Bullet> set, ARM_Robot at, ARM_Shooter ps = null) {
			ARM_Bullet b = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Projectiles/projectile_instakill"))).GetComponent<ARM_Bullet>();
			b.is_instant = true; b.use_own_damage = true; b.own_damage = 1f;
			set(b);
			b.Init(at, ps);
			return b;
		}
		ARM_Robot s = level.Spawn_Robot("probebot");
		s.shields = 10f;
		Shot(b => b.EMP_round = true, s);
		Assert.Equal(8f, s.shields);
		// A hit that ignores shields goes past them to hp.
		s.Take_Damage(1f, null, false, true);
		Assert.Equal(new[] { 8f, 9f }, new[] { s.shields, s.hp });
		// Field recovery at level 5 pays 15% more scrap for a kill.
		ARM_Vars.Get_Instance().Get_Upgrade_By_Id("field_recovery").level = 5;
		float scrap = Gm.scrap;
		Shot(b => b.instakill = true, flyer);
		Assert.True(flyer.is_falling);
		Run("wait 1");
		Assert.Equal(1, NinjaPrefs.GetInt("stat_instakills"));
		Assert.Equal(scrap + 5f * 1.15f, Gm.scrap, 3);
		// An acid warhead hits a robot in full health four times as hard.
		ARM_Robot a = level.Spawn_Robot("probebot");
		Shot(b => b.acid_warhead = true, a);
		Assert.Equal(6f, a.hp);
		// A ground-burst shell with no target left still bursts over the robots around it.
		ARM_Bullet shell = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Projectiles/projectile_missile"))).GetComponent<ARM_Bullet>();
		shell.explode_when_ground_hit = shell.damage_to_original_target = shell.use_own_damage = true;
		shell.splash_range = 50f; shell.logical_pos = a.logical_pos;
		Run("wait 0.1");
		Assert.Equal(5f, a.hp);
		// A chain shot hits its target once and links on to the next robot near it.
		Pick("Spot_1", "icon_depot");
		ARM_Tower tower = GameObject.Find("tower_depot").GetComponent<ARM_Tower>();
		ARM_Shooter scout = tower.GetComponentInChildren<ARM_Shooter>();
		ARM_Robot c = level.Spawn_Robot("probebot");
		a.distance_moved = c.distance_moved = 1f;
		tower.max_chain = 2; scout.target = a;
		Shot(b => { b.parent_tower = tower; b.chains_left = 2; }, a, scout);
		Assert.Equal(4f - tower.mod_damage, a.hp);
		Assert.True(c.hp < 10f);
		// A shockwave grows from its start scale to its end scale.
		ARM_Shockwave wave = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Effects/Shockwave_Huge"))).GetComponent<ARM_Shockwave>();
		wave.start_scale = 2f * Vector3.one; wave.end_scale = 4f * Vector3.one; wave.lifespan = 2f;
		Run("wait 1.5");
		Assert.Equal(4f, wave.transform.localScale.x * wave.GetComponent<tk2dSprite>().scale.x);
	}

	[Fact]
	public void Robots_with_their_own_classes_spawn_walk_and_act() {
		Play_Level(3);
		Prefab<ARM_Robot_Captainbot>("Robots/robot_captainbot").boost_reload = 1f;
		Prefab<ARM_Robot_Vorg>("Robots/robot_vorg").roar_reload = 4f;
		string[] ids = { "assaultbot", "captainbot", "engineerbot", "gorg", "mother_core", "vorg", "xorg", "zorg" };
		var console = new StringWriter();
		TextWriter was = Console.Out;
		Console.SetOut(console);
		try {
			foreach (string id in ids) Gm.level.Spawn_Robot(id, "A");
			ARM_Robot[] robots = Gm.level.robot_list.ToArray();
			Vector3[] from = robots.Select(r => r.logical_pos).ToArray();
			Run("wait 6");
			Assert.DoesNotContain("Error:", console.ToString());
			for (int i = 0; i < robots.Length; i++)
				Assert.True(Vector3.Distance(from[i], robots[i].logical_pos) > 50f, robots[i].name + " did not walk");
			// The vorg roars while walking; a stun cuts the captain's boost short, and it walks on after.
			Assert.True(((ARM_Robot_Vorg)robots[5]).roaring);
			ARM_Robot_Captainbot captain = (ARM_Robot_Captainbot)robots[1];
			Assert.True(captain.boosting);
			captain.Stun(0.3f);
			Run("wait 0.4");
			Vector3 at = captain.logical_pos;
			Run("wait 0.3");
			Assert.NotEqual(at, captain.logical_pos);
			// An assault bot facing north-east is open to melee again once its roll ends.
			ARM_Robot_Assaultbot roller = (ARM_Robot_Assaultbot)Gm.level.Spawn_Robot("assaultbot");
			roller.short_name = "assaultbot"; roller.complex_animation = true; roller.current_dir = enum_dir.NE;
			roller.roll_reload = roller.roll_lifespan = 0.2f;
			Run("wait 0.3");
			Assert.True(roller.rolling);
			roller.roll_reload = 10f;
			Run("wait 0.5");
			Assert.False(roller.ignore_melee);
			Assert.DoesNotContain("Error:", console.ToString());
		} finally {
			Console.SetOut(was);
		}
		// The captain beams a speed boost into the robots around it; the mother core calls in more.
		Assert.Contains(Gm.level.robot_list, r => r.speed_boost > 0f);
		Assert.True(Gm.level.robot_list.Count > ids.Length);
	}

	[Fact]
	public void Barrage_and_reinforcements_charge_fire_at_the_tapped_road_and_use_up_charges() {
		// Both abilities' upgrades bought with stars on the map first.
		Play_Level(1, "click Button_Hax", "click Button_Upgrades", "click Upgrade_orbital_bombardment", "click Button_Buy_Upgrade",
			"click Upgrade_orbital_deployment", "click Button_Buy_Upgrade", "click Button_Upgrades_Close");
		ARM_Bullet warhead = Prefab<ARM_Bullet>("Projectiles/projectile_missile");
		warhead.altitude = 300f; warhead.explode_when_ground_hit = true; warhead.splash_range = 5000f; warhead.use_own_damage = true;
		// Its smoke trail: a particle emitter that follows it.
		GameObject trail = EngineHost.CreatePrefab("Particles/trail", "trail");
		trail.AddComponent<ParticleSystem>();
		trail.AddComponent<Emitter>();
		warhead.emitter_str = "trail";
		GUI_Ingame gui = Gm.GUI_ingame;
		// Still charging: the buttons take no clicks.
		Run("click Button_Ability_Barrage");
		Assert.False(Gm.target_barrage);
		Run("click Button_Next_Wave", "click TButton_FF", "wait 31");
		Assert.True(gui.ability_barrage.is_enabled && gui.ability_deploy.is_enabled);
		float scrap = Gm.scrap;
		ARM_Robot robot = Gm.level.robot_list.First(r => !r.dying);
		float hp = robot.hp;
		Run("click Button_Ability_Barrage", "click BG" + At(0f, 0f));
		Assert.Equal(scrap - Gm.barrage_cost, Gm.scrap);
		Run("wait 0.1");
		Emitter smoke = EngineHost.AllObjects.Select(g => g.GetComponent<Emitter>()).Single(e => e != null);
		Assert.Equal(smoke.parent.transform.position, smoke.transform.position);
		Run("wait 1");
		Assert.Null(smoke.parent);
		Assert.False(gui.ability_barrage.is_enabled);
		Assert.True(robot.hp < hp);
		Assert.Equal(1, NinjaPrefs.GetInt("stat_bombardment_used"));
		// Off the road the drop is denied and nothing is used.
		int deploys = Gm.deploys_left;
		Run("click Button_Ability_Deploy", "click BG" + At(0f, 400f));
		Assert.Equal(deploys, Gm.deploys_left);
		Assert.True(Gm.target_deploy);
		Run("click BG" + At(200f, 0f));
		Assert.Equal(deploys - 1, Gm.deploys_left);
		Assert.Contains(EngineHost.AllObjects, g => g.GetComponent<ARM_Trooper_Reinforcement>() != null);
		Assert.False(gui.ability_deploy.is_enabled);
		// The trail is removed once its last particles are gone.
		Run("wait 6");
		Assert.True(smoke == null);
	}
}
