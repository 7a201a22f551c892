/*
 * Holds the game's saved progress and settings on one scene object, reached through Get_Instance.
 * The state covers star counts, the star cost of each upgrade, options, the tower tech tree, robot
 * unlock flags, per-level map records and shop pack flags. Awake builds the robot lock list and
 * the tower tree in code, then parses the map_data text resource into map_list. Load_Options
 * copies saved values from NinjaPrefs onto those structures, and Save_Options writes the same keys
 * back before calling PlayerPrefs.Save. Awake must run before Load_Options, because the level,
 * tower and robot loops only update entries already in map_list, tower_data_list and
 * robot_lock_list.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

// Singleton class
public class ARM_Vars : MonoBehaviour {
	// Active savegame
	public int unlocked_stars = 0; // stars we have displayed unlocked (for animation)
	public int stars = 0; // stars owned by player
	public int base_stars; // initial stars in game
	public Map_Item current_map_item;
	public bool map_data_loaded = false;
	/// <summary>
	/// Saved and restored under the "upgrades_bought" key by Save_Options and Load_Options, with
	/// false as the default when no key exists.
	/// </summary>
	public bool upgrades_bought;

	/* Upgrade Costs */
	public int uc_fortifications = 25;
	/// <summary>
	/// Star prices returned by Get_Upgrade_Cost_By_Type. Being public fields on a MonoBehaviour,
	/// Unity serializes them, so values set on the scene object replace these initializers. Each
	/// blank-line group lists the upgrades that Awake gives a single tower; this first group is the
	/// depot's fortifications, grenades and scanner.
	/// </summary>
	public int uc_grenades = 60;
	public int uc_scanner = 40;
	
	/// <summary>
	/// Outpost upgrades. The same trio appears in the outpost entry in Awake, in a different order;
	/// order there matters, but order here does not.
	/// </summary>
	public int uc_heavy_rifles = 40;
	public int uc_mortar = 80;
	public int uc_reloaders = 50;
	
	public int uc_high_pressure_chambers = 20;
	public int uc_phosphorous_mortar_rounds = 20;
	public int uc_exotic_chemical_compound = 20;

	public int uc_incendiary_warheads = 20;
	public int uc_rocket_pod = 20;
	public int uc_auto_reloader = 20;

	public int uc_uranium_depleted_rounds = 20;
	public int uc_exposed_pressure_chamber = 20;
	public int uc_high_velocity_launcher = 20;

	public int uc_heavy_barrels = 60;
	public int uc_HE_rounds = 120;
	public int uc_flashbangs = 45;

	/// <summary>
	/// Railgunners have only two upgrades in Awake, so this group has two entries. The same holds
	/// for GPS and power_core under the satellite uplink.
	/// </summary>
	public int uc_ultra_dense_slugs = 20;
	public int uc_magnetic_flux = 20;

	public int uc_acid_warheads = 20;
	public int uc_EMP_mortar = 20;
	public int uc_targetter = 20;

	public int uc_bazooka = 40;
	public int uc_reinforced_armour = 60;
	public int uc_weapon_replicator = 80;

	public int uc_shotguns = 20;
	public int uc_power_armour = 20;
	public int uc_chaff_mortar = 20;

	public int uc_claymores = 20;
	public int uc_cloaking = 20;
	public int uc_disruptor_grenades = 20;

	public int uc_assault_rifles = 20;
	public int uc_power_swords = 20;
	public int uc_grenade_launchers = 20;

	public int uc_titanium_plating = 20;
	public int uc_servo_actuators = 20;
	public int uc_streamlined_production = 20;

	/// <summary>
	/// Tech lab upgrades. Tech lab is a second tree root in Awake, with no prerequisite.
	/// </summary>
	public int uc_radar = 30;
	public int uc_capacitor = 60;
	public int uc_transformer = 90;

	public int uc_GPS = 20;
	public int uc_power_core = 20;

	public int uc_sub_space_refractor = 20;
	public int uc_targeting_sensors = 20;
	public int uc_polarized_dish = 20;

	public int uc_targeting_buffer = 20;
	public int uc_enhanced_refractor = 20;
	public int uc_orbital_transmitter = 20;

	public int uc_microbatteries = 20;
	public int uc_targeting_chips = 20;
	public int uc_hacked_power_chips = 20;

	public int uc_magnetic_clamps = 20;
	public int uc_detonation_charges = 20;
	public int uc_titanium_cutters = 20;

	public int uc_high_power_cutters = 20;
	public int uc_nail_guns = 20;
	public int uc_EMP_detonators = 20;

	public int uc_modulator = 20;
	public int uc_bad_insulation = 20;
	public int uc_ultra_capacitor = 20;

	public int uc_magnetic_condenser = 20;
	public int uc_transfusor = 20;
	public int uc_particle_matrix = 20;
	
	public int uc_pulse_aligner = 20;
	public int uc_auxiliary_generator = 20;
	public int uc_overcharge = 20;

	/* Options */
	public bool tutorial_enabled = true;
	/// <summary>
	/// Applied at load time as QualitySettings.vSyncCount, where true gives 1 and false gives 0.
	/// </summary>
	public bool vsync_enabled = true;

	/// <summary>
	/// Cache filled by the first Get_Instance call that finds an ARM_Vars in the scene.
	/// </summary>
	protected static ARM_Vars singleton_instance;
	/// <summary>
	/// Ids of the 18 ARM_Upgrade objects that Load_Options creates outside the menu. Load_Options
	/// and Save_Options spell out the same 18 ids as "ul_" keys, so adding an id here also needs a
	/// matching line in both methods.
	/// </summary>
	public string[] upgrade_type_list = new string[]
		{
			"medkits",
			"rapid_deployment",
			"cqb_training",
			"grenadier_training",
			"stamina_training",
			"quality_armour",
			"technology_affinity",
			"warfare_affinity",
			"anti_shield_technology",
			"anti_armour_technology",
			"pyrotechnics",
			"engineering",
			"salvage_operations",
			"field_recovery",
			"orbital_bombardment",
			"warhead_quality",
			"orbital_deployment",
			"reinforcements",
		};
	public string[] tower_type_list = new string[]
		{
			"depot",
			"outpost",
			"native_hut",
			"perimeter_defense",
			"missile_tower",
			"gauss_tower",
			"sniper_tower",
			"railgunners",
			"at_infantry",
			"barracks",
			"armoury",
			"spec_ops_marines",
			"heavy_armoury",
			"exo_factory",
			"tech_lab",
			"satellite_uplink",
			"atomizer",
			"microwave_caster",
			"drone_host",
			"scavengers",
			"hunters",
			"science_lab",
			"pulse_cannon",
			"emp_generator",
		};
	/// <summary>
	/// Filled by Load_Map_Data in the order [MAP_ITEM] headers appear in the file.
	/// Get_Map_Item_By_Level_Num and the unlock-list methods search it linearly by level number.
	/// </summary>
	public List<Map_Item> map_list = new List<Map_Item>();
	/// <summary>
	/// NonSerialized keeps Unity from storing this array with the scene object, so the initializer
	/// below is always the list Awake uses. Awake creates one locked Robot_Lock_Status per entry.
	/// </summary>
	[NonSerialized]
	public string[] robot_type_list = new string[]
		{
			"probebot",
			"probebot2",
			"agribot",
			"guardbot",
			"guardbot2",
			"signalbot",
			"signalbot2",
			"sentinelbot",
			"trooperbot",
			"assaultbot",
			"engineerbot",
			"coilbot",
			"analogbot",
			"captainbot",
			"grinderbot",
			"soldierbot",
			"gunhawk",
			"gyrolisk",
			"rhinobot",
			"exterminator",
			"vorg",
			"zorg",
			"gorg",
			"xorg",
			"mother_core",
		};
	/// <summary>
	/// Rebuilt by Load_Options, either from scene objects tagged "Upgrade" or from newly created
	/// objects. It stays empty until then, which is why the level load and save blocks check Count
	/// first.
	/// </summary>
	public List<ARM_Upgrade> upgrade_list = new List<ARM_Upgrade>();
	/// <summary>
	/// Flags for the purchasable packs, read and written under "shop_" keys by Load_Shop_Data and
	/// Save_Shop_Data.
	/// </summary>
	public Shop_Items_Status shop_items = new Shop_Items_Status();
	/// <summary>
	/// One entry per robot_type_list id, appended in Awake. Entries are matched by id string in the
	/// get, set, load and save methods.
	/// </summary>
	public List<Robot_Lock_Status> robot_lock_list = new List<Robot_Lock_Status>();
	/// <summary>
	/// The tower tree built in Awake, looked up by exact, case-sensitive id. Its order decides the
	/// order of the tls_ and uls_ reads and writes.
	/// </summary>
	public List<Tower_Data> tower_data_list = new List<Tower_Data>();
	static Dictionary<string, int> upgrade_cost_dict;

	/// <summary>
	/// Shorthand for Get_Instance, so it has the same search and the same null result.
	/// </summary>
	public static ARM_Vars instance { get { return Get_Instance(); } }

	/// <summary>
	/// Returns the cached instance if there is one. Otherwise it searches the loaded scenes with
	/// FindObjectOfType and caches the result. When no ARM_Vars exists, it logs an error and
	/// returns null, and later calls repeat the search because nothing non-null was cached.
	/// </summary>
	public static ARM_Vars Get_Instance()
	{
		if(singleton_instance != null) {
			return singleton_instance;
		}

		singleton_instance = FindObjectOfType(typeof(ARM_Vars)) as ARM_Vars;
		
		if(singleton_instance == null) {
			Log.Error("Unable to Instantiate ARM_Vars singleton instance");
		}
		
		return singleton_instance;
	}

	/// <summary>
	/// Builds all fixed data in memory before anything is read from NinjaPrefs. Every entry starts
	/// closed here, and Load_Options later sets the saved open flags.
	/// </summary>
	void Awake()
	{
		// Keeps this object alive across scene loads, so the lists built below last for the whole
		// session.
		DontDestroyOnLoad(this);
		// Adds one closed entry per robot id. Awake runs once per component, so the list gets
		// exactly one entry per id in robot_type_list.
		foreach(string robot_type in robot_type_list) {
			Robot_Lock_Status rls = new Robot_Lock_Status();
			rls.id = robot_type;
			rls.open = false;
			robot_lock_list.Add(rls);
		}

		// Setup tree
		Tower_Data td = new Tower_Data();

		// Depot - root
		td.id = "depot";
		td.marine_id = "scout";
		// An empty prerequisite marks a tree root. Depot, tech_lab and native_hut are the three
		// entries built that way. Depot can turn into outpost or barracks, as its
		// transform_id_list shows.
		td.prequisite_tech_id = string.Empty;
		td.upgrade_list.Add(Upgrade_Type.fortifications);
		td.upgrade_list.Add(Upgrade_Type.grenades);
		td.upgrade_list.Add(Upgrade_Type.scanner);
		td.transform_id_list.Add("outpost");
		td.transform_id_list.Add("barracks");
		tower_data_list.Add(td);

		// Every non-root entry below follows the same rule: its prequisite_tech_id is one of the
		// upgrades in the upgrade_list of the tower that lists it as a transform. Outpost, for
		// example, needs "scanner", which is one of the depot's three upgrades, and the depot
		// lists "outpost" as a transform.
		td = new Tower_Data();
		td.id = "outpost";
		td.marine_id = "ranger";
		td.prequisite_tech_id = "scanner";
		td.upgrade_list.Add(Upgrade_Type.reloaders);
		td.upgrade_list.Add(Upgrade_Type.mortar);
		td.upgrade_list.Add(Upgrade_Type.heavy_rifles);
		// Transform ids must match the id of another entry exactly. "AT_infantry" here and
		// "EMP_generator" under science_lab use the same casing as the entries they name.
		td.transform_id_list.Add("perimeter_defense");
		td.transform_id_list.Add("sniper_tower");
		tower_data_list.Add(td);

		// From here on, towers with an empty marine_id are built the same way as the others; that
		// field is only stored, never checked, in this class.
		td = new Tower_Data();
		td.id = "perimeter_defense";
		td.marine_id = string.Empty;
		td.prequisite_tech_id = "mortar";
		td.upgrade_list.Add(Upgrade_Type.exotic_chemical_compound);
		td.upgrade_list.Add(Upgrade_Type.phosphorous_mortar_rounds);
		td.upgrade_list.Add(Upgrade_Type.high_pressure_chambers);
		td.transform_id_list.Add("missile_tower");
		td.transform_id_list.Add("AT_infantry");
		tower_data_list.Add(td);

		td = new Tower_Data();
		td.id = "missile_tower";
		td.marine_id = string.Empty;
		td.prequisite_tech_id = "high_pressure_chambers";
		td.upgrade_list.Add(Upgrade_Type.rocket_pod);
		td.upgrade_list.Add(Upgrade_Type.incendiary_warheads);
		td.upgrade_list.Add(Upgrade_Type.auto_reloader);
		tower_data_list.Add(td);

		td = new Tower_Data();
		td.id = "gauss_tower";
		td.marine_id = string.Empty;
		td.prequisite_tech_id = "HE_rounds";
		td.upgrade_list.Add(Upgrade_Type.uranium_depleted_rounds);
		td.upgrade_list.Add(Upgrade_Type.exposed_pressure_chamber);
		td.upgrade_list.Add(Upgrade_Type.high_velocity_launcher);
		tower_data_list.Add(td);

		td = new Tower_Data();
		td.id = "sniper_tower";
		td.marine_id = "sniper";
		td.prequisite_tech_id = "heavy_rifles";
		td.upgrade_list.Add(Upgrade_Type.flashbangs);
		td.upgrade_list.Add(Upgrade_Type.HE_rounds);
		td.upgrade_list.Add(Upgrade_Type.heavy_barrels);
		td.transform_id_list.Add("railgunners");
		td.transform_id_list.Add("gauss_tower");
		tower_data_list.Add(td);

		// Only two upgrades are added, so Load_Tower_Upgrade_Status and Save_Tower_Upgrade_Status
		// make two passes for this tower.
		td = new Tower_Data();
		td.id = "railgunners";
		td.marine_id = "railgunner";
		td.prequisite_tech_id = "heavy_barrels";
		td.upgrade_list.Add(Upgrade_Type.ultra_dense_slugs);
		td.upgrade_list.Add(Upgrade_Type.magnetic_flux);
		tower_data_list.Add(td);

		td = new Tower_Data();
		td.id = "AT_infantry";
		td.marine_id = "AT_marine";
		td.prequisite_tech_id = "exotic_chemical_compound";
		td.upgrade_list.Add(Upgrade_Type.acid_warheads);
		td.upgrade_list.Add(Upgrade_Type.EMP_mortar);
		td.upgrade_list.Add(Upgrade_Type.targetter);
		tower_data_list.Add(td);

		td = new Tower_Data();
		td.id = "barracks";
		td.marine_id = "marine";
		td.prequisite_tech_id = "fortifications";
		td.upgrade_list.Add(Upgrade_Type.bazooka);
		td.upgrade_list.Add(Upgrade_Type.weapon_replicator);
		td.upgrade_list.Add(Upgrade_Type.reinforced_armour);
		td.transform_id_list.Add("armoury");
		td.transform_id_list.Add("exo_factory");
		tower_data_list.Add(td);

		td = new Tower_Data();
		td.id = "armoury";
		td.marine_id = "sentinel";
		td.prequisite_tech_id = "weapon_replicator";
		td.upgrade_list.Add(Upgrade_Type.chaff_mortar);
		td.upgrade_list.Add(Upgrade_Type.power_armour);
		td.upgrade_list.Add(Upgrade_Type.shotguns);
		td.transform_id_list.Add("spec_ops_marines");
		td.transform_id_list.Add("heavy_armoury");
		tower_data_list.Add(td);

		td = new Tower_Data();
		td.id = "spec_ops_marines";
		td.marine_id = "spec_op_marine";
		td.prequisite_tech_id = "shotguns";
		td.upgrade_list.Add(Upgrade_Type.disruptor_grenades);
		td.upgrade_list.Add(Upgrade_Type.cloaking);
		td.upgrade_list.Add(Upgrade_Type.claymores);
		tower_data_list.Add(td);

		td = new Tower_Data();
		td.id = "heavy_armoury";
		td.marine_id = "heavy_marine";
		td.prequisite_tech_id = "power_armour";
		td.upgrade_list.Add(Upgrade_Type.grenade_launchers);
		td.upgrade_list.Add(Upgrade_Type.power_swords);
		td.upgrade_list.Add(Upgrade_Type.assault_rifles);
		tower_data_list.Add(td);

		td = new Tower_Data();
		td.id = "exo_factory";
		td.marine_id = "exo_marine";
		td.prequisite_tech_id = "reinforced_armour";
		td.upgrade_list.Add(Upgrade_Type.titanium_plating);
		td.upgrade_list.Add(Upgrade_Type.servo_actuators);
		td.upgrade_list.Add(Upgrade_Type.streamlined_production);
		tower_data_list.Add(td);

		// Second root. It has three transforms, where most branching towers have two: science_lab,
		// drone_host and satellite_uplink.
		td = new Tower_Data();
		td.id = "tech_lab";
		td.marine_id = string.Empty;
		td.prequisite_tech_id = string.Empty;
		td.upgrade_list.Add(Upgrade_Type.transformer);
		td.upgrade_list.Add(Upgrade_Type.capacitor);
		td.upgrade_list.Add(Upgrade_Type.radar);
		td.transform_id_list.Add("science_lab");
		td.transform_id_list.Add("drone_host");
		td.transform_id_list.Add("satellite_uplink");
		tower_data_list.Add(td);

		td = new Tower_Data();
		td.id = "satellite_uplink";
		td.marine_id = string.Empty;
		td.prequisite_tech_id = "radar";
		td.upgrade_list.Add(Upgrade_Type.GPS);
		td.upgrade_list.Add(Upgrade_Type.power_core);
		td.transform_id_list.Add("atomizer");
		td.transform_id_list.Add("microwave_caster");
		tower_data_list.Add(td);

		td = new Tower_Data();
		td.id = "atomizer";
		td.marine_id = string.Empty;
		td.prequisite_tech_id = "power_core";
		td.upgrade_list.Add(Upgrade_Type.sub_space_refractor);
		td.upgrade_list.Add(Upgrade_Type.targeting_sensors);
		td.upgrade_list.Add(Upgrade_Type.polarized_dish);
		tower_data_list.Add(td);

		td = new Tower_Data();
		td.id = "microwave_caster";
		td.marine_id = string.Empty;
		td.prequisite_tech_id = "GPS";
		td.upgrade_list.Add(Upgrade_Type.targeting_buffer);
		td.upgrade_list.Add(Upgrade_Type.enhanced_refractor);
		td.upgrade_list.Add(Upgrade_Type.orbital_transmitter);
		tower_data_list.Add(td);

		td = new Tower_Data();
		td.id = "drone_host";
		td.marine_id = string.Empty;
		td.prequisite_tech_id = "capacitor";
		td.upgrade_list.Add(Upgrade_Type.hacked_power_chips);
		td.upgrade_list.Add(Upgrade_Type.targeting_chips);
		td.upgrade_list.Add(Upgrade_Type.microbatteries);
		td.transform_id_list.Add("hunters");
		td.transform_id_list.Add("scavengers");
		tower_data_list.Add(td);

		td = new Tower_Data();
		td.id = "hunters";
		td.marine_id = string.Empty;
		td.prequisite_tech_id = "targeting_chips";
		td.upgrade_list.Add(Upgrade_Type.high_power_cutters);
		td.upgrade_list.Add(Upgrade_Type.EMP_detonators);
		td.upgrade_list.Add(Upgrade_Type.nail_guns);
		tower_data_list.Add(td);

		td = new Tower_Data();
		td.id = "scavengers";
		td.marine_id = string.Empty;
		td.prequisite_tech_id = "microbatteries";
		td.upgrade_list.Add(Upgrade_Type.magnetic_clamps);
		td.upgrade_list.Add(Upgrade_Type.detonation_charges);
		td.upgrade_list.Add(Upgrade_Type.titanium_cutters);
		tower_data_list.Add(td);

		td = new Tower_Data();
		td.id = "science_lab";
		td.marine_id = string.Empty;
		td.prequisite_tech_id = "transformer";
		td.upgrade_list.Add(Upgrade_Type.modulator);
		td.upgrade_list.Add(Upgrade_Type.ultra_capacitor);
		td.upgrade_list.Add(Upgrade_Type.bad_insulation);
		td.transform_id_list.Add("pulse_cannon");
		td.transform_id_list.Add("EMP_generator");
		tower_data_list.Add(td);

		td = new Tower_Data();
		td.id = "pulse_cannon";
		td.marine_id = string.Empty;
		td.prequisite_tech_id = "modulator";
		td.upgrade_list.Add(Upgrade_Type.magnetic_condenser);
		td.upgrade_list.Add(Upgrade_Type.transfusor);
		td.upgrade_list.Add(Upgrade_Type.particle_matrix);
		tower_data_list.Add(td);

		td = new Tower_Data();
		td.id = "EMP_generator";
		td.marine_id = string.Empty;
		td.prequisite_tech_id = "bad_insulation";
		td.upgrade_list.Add(Upgrade_Type.pulse_aligner);
		td.upgrade_list.Add(Upgrade_Type.auxiliary_generator);
		td.upgrade_list.Add(Upgrade_Type.overcharge);
		tower_data_list.Add(td);

		// Non-Marine towers
		td = new Tower_Data();
		td.id = "native_hut";
		td.marine_id = "archer";
		td.prequisite_tech_id = string.Empty;
		tower_data_list.Add(td);

		// Runs last so map_list is filled before Load_Options reads per-level progress. The bool
		// result is ignored, so a missing resource only leaves map_list empty.
		Load_Map_Data();
	}

	void Update () {
	}

	/// <summary>
	/// Maps each Upgrade_Type case to its uc_ field, so the current, possibly Inspector-edited
	/// value is returned. Upgrade_Type.HE_rounds, for example, returns uc_HE_rounds, which is 120
	/// unless changed on the object. Any value without a case falls through to a logged error and
	/// -1, so callers must treat a negative cost as unknown.
	/// </summary>
	public int Get_Upgrade_Cost_By_Type(Upgrade_Type ut)
	{
		switch(ut) {
			case Upgrade_Type.fortifications:
				return uc_fortifications;
			case Upgrade_Type.grenades:
				return uc_grenades;
			case Upgrade_Type.scanner:
				return uc_scanner;
			case Upgrade_Type.high_pressure_chambers:
				return uc_high_pressure_chambers;
			case Upgrade_Type.phosphorous_mortar_rounds:
				return uc_phosphorous_mortar_rounds;
			case Upgrade_Type.exotic_chemical_compound:
				return uc_exotic_chemical_compound;
			case Upgrade_Type.heavy_rifles:
				return uc_heavy_rifles;
			case Upgrade_Type.mortar:
				return uc_mortar;
			case Upgrade_Type.reloaders:
				return uc_reloaders;
			case Upgrade_Type.incendiary_warheads:
				return uc_incendiary_warheads;
			case Upgrade_Type.rocket_pod:
				return uc_rocket_pod;
			case Upgrade_Type.auto_reloader:
				return uc_auto_reloader;
			case Upgrade_Type.uranium_depleted_rounds:
				return uc_uranium_depleted_rounds;
			case Upgrade_Type.exposed_pressure_chamber:
				return uc_exposed_pressure_chamber;
			case Upgrade_Type.high_velocity_launcher:
				return uc_high_velocity_launcher;
			case Upgrade_Type.heavy_barrels:
				return uc_heavy_barrels;
			case Upgrade_Type.HE_rounds:
				return uc_HE_rounds;
			case Upgrade_Type.flashbangs:
				return uc_flashbangs;
			case Upgrade_Type.ultra_dense_slugs:
				return uc_ultra_dense_slugs;
			case Upgrade_Type.magnetic_flux:
				return uc_magnetic_flux;
			case Upgrade_Type.acid_warheads:
				return uc_acid_warheads;
			case Upgrade_Type.EMP_mortar:
				return uc_EMP_mortar;
			case Upgrade_Type.targetter:
				return uc_targetter;
			case Upgrade_Type.reinforced_armour:
				return uc_reinforced_armour;
			case Upgrade_Type.weapon_replicator:
				return uc_weapon_replicator;
			case Upgrade_Type.bazooka:
				return uc_bazooka;
			case Upgrade_Type.shotguns:
				return uc_shotguns;
			case Upgrade_Type.power_armour:
				return uc_power_armour;
			case Upgrade_Type.chaff_mortar:
				return uc_chaff_mortar;
			case Upgrade_Type.claymores:
				return uc_claymores;
			case Upgrade_Type.cloaking:
				return uc_cloaking;
			case Upgrade_Type.disruptor_grenades:
				return uc_disruptor_grenades;
			case Upgrade_Type.assault_rifles:
				return uc_assault_rifles;
			case Upgrade_Type.power_swords:
				return uc_power_swords;
			case Upgrade_Type.grenade_launchers:
				return uc_grenade_launchers;
			case Upgrade_Type.titanium_plating:
				return uc_titanium_plating;
			case Upgrade_Type.servo_actuators:
				return uc_servo_actuators;
			case Upgrade_Type.streamlined_production:
				return uc_streamlined_production;
			case Upgrade_Type.radar:
				return uc_radar;
			case Upgrade_Type.capacitor:
				return uc_capacitor;
			case Upgrade_Type.transformer:
				return uc_transformer;
			case Upgrade_Type.GPS:
				return uc_GPS;
			case Upgrade_Type.power_core:
				return uc_power_core;
			case Upgrade_Type.sub_space_refractor:
				return uc_sub_space_refractor;
			case Upgrade_Type.targeting_sensors:
				return uc_targeting_sensors;
			case Upgrade_Type.polarized_dish:
				return uc_polarized_dish;
			case Upgrade_Type.targeting_buffer:
				return uc_targeting_buffer;
			case Upgrade_Type.enhanced_refractor:
				return uc_enhanced_refractor;
			case Upgrade_Type.orbital_transmitter:
				return uc_orbital_transmitter;
			case Upgrade_Type.microbatteries:
				return uc_microbatteries;
			case Upgrade_Type.targeting_chips:
				return uc_targeting_chips;
			case Upgrade_Type.hacked_power_chips:
				return uc_hacked_power_chips;
			case Upgrade_Type.magnetic_clamps:
				return uc_magnetic_clamps;
			case Upgrade_Type.detonation_charges:
				return uc_detonation_charges;
			case Upgrade_Type.titanium_cutters:
				return uc_titanium_cutters;
			case Upgrade_Type.high_power_cutters:
				return uc_high_power_cutters;
			case Upgrade_Type.nail_guns:
				return uc_nail_guns;
			case Upgrade_Type.EMP_detonators:
				return uc_EMP_detonators;
			case Upgrade_Type.modulator:
				return uc_modulator;
			case Upgrade_Type.bad_insulation:
				return uc_bad_insulation;
			case Upgrade_Type.ultra_capacitor:
				return uc_ultra_capacitor;
			case Upgrade_Type.magnetic_condenser:
				return uc_magnetic_condenser;
			case Upgrade_Type.transfusor:
				return uc_transfusor;
			case Upgrade_Type.particle_matrix:
				return uc_particle_matrix;
			case Upgrade_Type.pulse_aligner:
				return uc_pulse_aligner;
			case Upgrade_Type.auxiliary_generator:
				return uc_auxiliary_generator;
			case Upgrade_Type.overcharge:
				return uc_overcharge;

		}

		Log.Error("Unimplemented upgrade cost " + ut);
		return -1;
	}

	/// <summary>
	/// Reads saved values onto the structures Awake built. Missing keys get the defaults given
	/// here: 0 stars, tutorial and vsync on, upgrades_bought off, music and sfx on, music volume
	/// 0.9 and sfx volume 1.
	/// </summary>
	public void Load_Options() {
		Log.Message("ARM_Vars::Load_Options()");
		stars = NinjaPrefs.GetInt("stars", 0);
		unlocked_stars = NinjaPrefs.GetInt("unlocked_stars", 0);
		tutorial_enabled = NinjaPrefs.GetBool("tutorial_enabled", true);
		vsync_enabled = NinjaPrefs.GetBool("vsync_enabled", true);
		upgrades_bought = NinjaPrefs.GetBool("upgrades_bought", false);
		// These three values are held in locals. Music and sfx only take effect if a Game_Manager
		// is found, and the music volume only if the AudioController exists.
		bool music = NinjaPrefs.GetBool("music", true);
		bool sfx = NinjaPrefs.GetBool("sfx", true);
		float music_volume = NinjaPrefs.GetFloat("music_volume", 0.9f);
		QualitySettings.vSyncCount = vsync_enabled ? 1 : 0;
		
		// Without a game manager, the audio flags are not applied and upgrade_list keeps whatever
		// it held before. An empty list then makes the level block below skip.
		Game_Manager GM = Game_Manager.Get_Instance();
		if(GM) {
			GM.option_play_music = music;
			GM.option_play_sfx = sfx;

			// Load upgrades
			if(GM.game_state == Game_State.Menu) {
				// The panel is switched on briefly because FindGameObjectsWithTag only returns
				// active objects. Upgrades under an inactive panel would otherwise not be found.
				// It is switched off again once the list has been rebuilt.
				if(GUI_Main_Menu.Get_Instance().panel_upgrades) {
					Log.Message("Extracting upgrades from scene");
					GUI_Main_Menu.Get_Instance().panel_upgrades.SetActive(true);
					GameObject[] upgrades = GameObject.FindGameObjectsWithTag("Upgrade");
					// Cleared just before refilling, so repeated calls don't pile up entries. If
					// the panel reference is missing, this whole rebuild is skipped and the old
					// list stays.
					upgrade_list.Clear();
					foreach(GameObject gameobj in upgrades) {
						ARM_Upgrade upgrade = gameobj.GetComponent<ARM_Upgrade>();
						upgrade_list.Add(upgrade);
					}
					GUI_Main_Menu.Get_Instance().panel_upgrades.SetActive(false);
				}
			} else {
				// Outside the menu, no upgrade objects exist in the scene, so one bare GameObject
				// per upgrade_type_list id is created at level 0. The saved levels loaded below
				// then have a target for every id.
				Log.Message("Init ingame without data");
				upgrade_list.Clear();
				foreach(string store_id in upgrade_type_list) {
					GameObject gameobj = new GameObject();
					gameobj.name = "Upgrade " + store_id;
					ARM_Upgrade upgrade = gameobj.AddComponent<ARM_Upgrade>();
					upgrade.id = store_id;
					upgrade.level = 0;
					upgrade_list.Add(upgrade);
				}
			}
		} else {
			Log.Error("Can't init upgrades (No game manager found)");
		}
		
		// Per-level keys are built from level_num. Level 3, for example, reads
		// "level_3_stars_normal" and "level_3_unlock_step", each defaulting to 0.
		foreach(Map_Item mi in map_list) {
			mi.stars_normal = NinjaPrefs.GetInt("level_" + mi.level_num + "_stars_normal", 0);
			mi.unlocked_step = NinjaPrefs.GetInt("level_" + mi.level_num + "_unlock_step", 0);
		}
		
		// Each id below must be present in upgrade_list, because the result of Get_Upgrade_By_Id
		// is dereferenced directly. Both ways of building the list above produce all 18 ids only
		// if the scene, or upgrade_type_list, contains them.
		if(upgrade_list.Count > 0) {
			Get_Upgrade_By_Id("medkits").level = NinjaPrefs.GetInt("ul_medkits", 0);
			Get_Upgrade_By_Id("rapid_deployment").level = NinjaPrefs.GetInt("ul_rapid_deployment", 0);
			Get_Upgrade_By_Id("cqb_training").level = NinjaPrefs.GetInt("ul_cqb_training", 0);
			Get_Upgrade_By_Id("grenadier_training").level = NinjaPrefs.GetInt("ul_grenadier_training", 0);
			Get_Upgrade_By_Id("stamina_training").level = NinjaPrefs.GetInt("ul_stamina_training", 0);
			Get_Upgrade_By_Id("quality_armour").level = NinjaPrefs.GetInt("ul_quality_armour", 0);
			Get_Upgrade_By_Id("technology_affinity").level = NinjaPrefs.GetInt("ul_technology_affinity", 0);
			Get_Upgrade_By_Id("warfare_affinity").level = NinjaPrefs.GetInt("ul_warfare_affinity", 0);
			Get_Upgrade_By_Id("anti_shield_technology").level = NinjaPrefs.GetInt("ul_anti_shield_technology", 0);
			Get_Upgrade_By_Id("anti_armour_technology").level = NinjaPrefs.GetInt("ul_anti_armour_technology", 0);
			Get_Upgrade_By_Id("pyrotechnics").level = NinjaPrefs.GetInt("ul_pyrotechnics", 0);
			Get_Upgrade_By_Id("engineering").level = NinjaPrefs.GetInt("ul_engineering", 0);
			Get_Upgrade_By_Id("salvage_operations").level = NinjaPrefs.GetInt("ul_salvage_operations", 0);
			Get_Upgrade_By_Id("field_recovery").level = NinjaPrefs.GetInt("ul_field_recovery", 0);
			Get_Upgrade_By_Id("orbital_bombardment").level = NinjaPrefs.GetInt("ul_orbital_bombardment", 0);
			Get_Upgrade_By_Id("warhead_quality").level = NinjaPrefs.GetInt("ul_warhead_quality", 0);
			Get_Upgrade_By_Id("orbital_deployment").level = NinjaPrefs.GetInt("ul_orbital_deployment", 0);
			Get_Upgrade_By_Id("reinforcements").level = NinjaPrefs.GetInt("ul_reinforcements", 0);
		}
		
		// Tower, robot and shop state are loaded last. Load_Shop_Data ends by calling
		// Update_Inventory on the game manager, so that call sees the star and unlock values
		// already restored above.
		Load_Tower_Lock_Status();
		Load_Tower_Upgrade_Status();
		Load_Robot_Lock_Status();
		Load_Shop_Data();
		
		// Volumes are applied only when the AudioController singleton exists. The sfx volume is
		// read here rather than with the other values, and defaults to 1.
		if(SingletonMonoBehaviour<AudioController>.Instance) {
			Log.Message("Music volume: " + music_volume);
			AudioController.SetCategoryVolume("Music", music_volume);
			
			float sfx_volume = NinjaPrefs.GetFloat("sfx_volume", 1f);
			Log.Message("Sfx volume: " + sfx_volume);
			AudioController.SetCategoryVolume("SFX", sfx_volume);
		}
	}

	/// <summary>
	/// Linear search that returns the first entry with an exactly equal id. An unknown id logs an
	/// error and returns null, so callers must check the result.
	/// </summary>
	public Tower_Data Get_Tower_Data_By_Id(string tower_id) {
		foreach(Tower_Data td in tower_data_list) {
			if(td.id == tower_id) {
				return td;
			}
		}
		
		Log.Error("No tower data for tower_id " + tower_id);
		return null;
	}
	
	/// <summary>
	/// Returns the tower's open flag. An unknown id logs an error and returns false, which looks
	/// the same to the caller as a locked tower.
	/// </summary>
	public bool Get_Tower_Lock_Status(string tower_id) {
		foreach(Tower_Data td in tower_data_list) {
			if(td.id == tower_id) {
				return td.open;
			}
		}
		Log.Error("No tower lock status for tower " + tower_id);
		return false;
	}
	
	/// <summary>
	/// Same lookup over robot_lock_list. An unknown robot id also returns false after the error.
	/// </summary>
	public bool Get_Robot_Lock_Status(string robot_id) {
		foreach(Robot_Lock_Status rls in robot_lock_list) {
			if(rls.id == robot_id) {
				return rls.open;
			}
		}
		Log.Error("No robot lock status for robot " + robot_id);
		return false;
	}
	
	/// <summary>
	/// Changes only the in-memory flag of the first matching entry. Nothing is saved until
	/// Save_Robot_Lock_Status or Save_Options runs, and an unknown id changes nothing.
	/// </summary>
	public void Set_Robot_Lock_Status(string robot_id, bool is_open) {
		foreach(Robot_Lock_Status rls in robot_lock_list) {
			if(rls.id == robot_id) {
				rls.open = is_open;
				return;
			}
		}
		Log.Error("No robot lock status for robot " + robot_id);
	}
	
	/// <summary>
	/// Closes every robot in memory only; the saved rls_ keys keep their values until the next
	/// save.
	/// </summary>
	public void Reset_Robot_Lock_Status() {
		foreach(Robot_Lock_Status rls in robot_lock_list) {
			rls.open = false;
		}
	}
	
	/// <summary>
	/// One key per tower id, for example "tls_depot". A tower with no saved key starts locked.
	/// </summary>
	public void Load_Tower_Lock_Status() {
		foreach(Tower_Data td in tower_data_list) {
			td.open = NinjaPrefs.GetBool("tls_" + td.id, false);
		}
	}

	/// <summary>
	/// Keys are per upgrade type, not per tower, for example "uls_scanner". Index uit ties position
	/// uit of upgrade_list to position uit of open_upgrade_list, so open_upgrade_list must hold at
	/// least as many entries as upgrade_list.
	/// </summary>
	public void Load_Tower_Upgrade_Status() {
		foreach(Tower_Data td in tower_data_list) {
			for(int uit = 0; uit < td.upgrade_list.Count; uit++) {
				Upgrade_Type ut = td.upgrade_list[uit];
				td.open_upgrade_list[uit] = NinjaPrefs.GetBool("uls_" + ut.ToString(), false);
			}
		}
	}
	
	/// <summary>
	/// Writes every tower's flag under the same "tls_" keys that Load_Tower_Lock_Status reads.
	/// </summary>
	public void Save_Tower_Lock_Status() {
		foreach(Tower_Data td in tower_data_list) {
			NinjaPrefs.SetBool("tls_" + td.id, td.open);
		}
	}

	/// <summary>
	/// Clears tower and upgrade flags in memory only. This loop walks open_upgrade_list's own
	/// length rather than upgrade_list's.
	/// </summary>
	public void Reset_Tower_Lock_Status() {
		foreach(Tower_Data td in tower_data_list) {
			td.open = false;
			for(int uit = 0; uit < td.open_upgrade_list.Count; uit++) {
				td.open_upgrade_list[uit] = false;
			}
		}
	}
	
	/// <summary>
	/// One "rls_" key per robot id, default false. Only ids already in robot_lock_list are read.
	/// </summary>
	public void Load_Robot_Lock_Status() {
		foreach(Robot_Lock_Status rls in robot_lock_list) {
			rls.open = NinjaPrefs.GetBool("rls_" + rls.id, false);
		}
	}
	
	/// <summary>
	/// Writes the same "rls_" keys, one per entry, whether open or not.
	/// </summary>
	public void Save_Robot_Lock_Status() {
		foreach(Robot_Lock_Status rls in robot_lock_list) {
			NinjaPrefs.SetBool("rls_" + rls.id, rls.open);
		}
	}
	
	/// <summary>
	/// Writes 1 or 0 with SetInt under the same "uls_" keys that the loader reads with GetBool.
	/// This is the same int form Save_Options uses for the flags Load_Options reads back as bools.
	/// </summary>
	public void Save_Tower_Upgrade_Status() {
		foreach(Tower_Data td in tower_data_list) {
			for(int uit = 0; uit < td.upgrade_list.Count; uit++) {
				Upgrade_Type ut = td.upgrade_list[uit];
				NinjaPrefs.SetInt("uls_" + ut.ToString(), td.open_upgrade_list[uit] ? 1 : 0);
			}
		}
	}

	/// <summary>
	/// Mirrors Load_Options key for key. Audio flags are written only when a game manager exists,
	/// while volumes are read straight from the AudioController categories.
	/// </summary>
	public void Save_Options() {
		Log.Message("ARM_Vars::Save_Options()");
		Game_Manager GM = Game_Manager.Get_Instance();
		if(GM) {
			// Store the music and SFX booleans as int
			NinjaPrefs.SetInt("music", GM.option_play_music ? 1 : 0);
			NinjaPrefs.SetInt("sfx", GM.option_play_sfx ? 1 : 0);
		}
		NinjaPrefs.SetInt("stars", stars);
		NinjaPrefs.SetInt("unlocked_stars", unlocked_stars);
		
		NinjaPrefs.SetFloat("music_volume", AudioController.GetCategoryVolume("Music"));
		NinjaPrefs.SetFloat("sfx_volume", AudioController.GetCategoryVolume("SFX"));

		NinjaPrefs.SetInt("tutorial_enabled", tutorial_enabled ? 1 : 0);
		NinjaPrefs.SetInt("vsync_enabled", vsync_enabled ? 1 : 0);
		NinjaPrefs.SetInt("upgrades_bought", upgrades_bought ? 1 : 0);

		// Same "level_<n>_..." keys as the loader, one pair per map_list entry.
		foreach(Map_Item mi in map_list) {
			NinjaPrefs.SetInt("level_" + mi.level_num + "_stars_normal", mi.stars_normal);
			NinjaPrefs.SetInt("level_" + mi.level_num + "_unlock_step", mi.unlocked_step);
		}

		// The sub-savers only stage values; PlayerPrefs.Save at the end commits them.
		Save_Tower_Lock_Status();
		Save_Tower_Upgrade_Status();
		Save_Robot_Lock_Status();
		Save_Shop_Data();

		// Same guard and the same 18-id requirement as the loading block. A missing id means a
		// null result is dereferenced.
		if(upgrade_list.Count > 0) {
			NinjaPrefs.SetInt("ul_medkits", Get_Upgrade_By_Id("medkits").level);
			NinjaPrefs.SetInt("ul_rapid_deployment", Get_Upgrade_By_Id("rapid_deployment").level);
			NinjaPrefs.SetInt("ul_cqb_training", Get_Upgrade_By_Id("cqb_training").level);
			NinjaPrefs.SetInt("ul_grenadier_training", Get_Upgrade_By_Id("grenadier_training").level);
			NinjaPrefs.SetInt("ul_stamina_training", Get_Upgrade_By_Id("stamina_training").level);
			NinjaPrefs.SetInt("ul_quality_armour", Get_Upgrade_By_Id("quality_armour").level);
			NinjaPrefs.SetInt("ul_technology_affinity", Get_Upgrade_By_Id("technology_affinity").level);
			NinjaPrefs.SetInt("ul_warfare_affinity", Get_Upgrade_By_Id("warfare_affinity").level);
			NinjaPrefs.SetInt("ul_anti_shield_technology", Get_Upgrade_By_Id("anti_shield_technology").level);
			NinjaPrefs.SetInt("ul_anti_armour_technology", Get_Upgrade_By_Id("anti_armour_technology").level);
			NinjaPrefs.SetInt("ul_pyrotechnics", Get_Upgrade_By_Id("pyrotechnics").level);
			NinjaPrefs.SetInt("ul_engineering", Get_Upgrade_By_Id("engineering").level);
			NinjaPrefs.SetInt("ul_salvage_operations", Get_Upgrade_By_Id("salvage_operations").level);
			NinjaPrefs.SetInt("ul_field_recovery", Get_Upgrade_By_Id("field_recovery").level);
			NinjaPrefs.SetInt("ul_orbital_bombardment", Get_Upgrade_By_Id("orbital_bombardment").level);
			NinjaPrefs.SetInt("ul_warhead_quality", Get_Upgrade_By_Id("warhead_quality").level);
			NinjaPrefs.SetInt("ul_orbital_deployment", Get_Upgrade_By_Id("orbital_deployment").level);
			NinjaPrefs.SetInt("ul_reinforcements", Get_Upgrade_By_Id("reinforcements").level);
		}

		// Called once after all Set calls, so a single write commits everything staged above.
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// First upgrade whose id matches exactly. An unknown id logs an error and returns null.
	/// </summary>
	public ARM_Upgrade Get_Upgrade_By_Id(string id)
	{
		foreach(ARM_Upgrade up in upgrade_list) {
			if(up.id == id) {
				return up;
			}
		}
		Log.Error("Upgrade ID " + id + " not found");
		return null;
	}

	/// <summary>
	/// Lists the level numbers of every map whose locked_before equals this location's level. If
	/// two maps have locked_before=4, both are returned for location level 4. Outside the menu it
	/// logs an error but still builds and returns the list.
	/// </summary>
	public List<int> Get_Map_Unlock_List(Map_Location ml) {
		if(Game_Manager.Get_Instance().game_state != Game_State.Menu) {
			Log.Error("Can't use Get_Map_Unlock_List(Map_Location) if not in menu");
		}
		List<int> res = new List<int>();
		foreach(Map_Item mi in map_list) {
			if(mi.locked_before == ml.level_num) {
				res.Add(mi.level_num);
			}
		}
		return res;
	}

	/// <summary>
	/// Same search keyed by a plain level number, with no game-state check, so it works in any
	/// state.
	/// </summary>
	public List<int> Get_Map_Unlock_List(int level_num) {
		List<int> res = new List<int>();
		foreach(Map_Item mi in map_list) {
			if(mi.locked_before == level_num) {
				res.Add(mi.level_num);
			}
		}
		return res;
	}

	/*
	 * Get data from map_list
	 */ 
	public Map_Item Get_Map_Item_By_Level_Num(int lvl_num) {
		// Returns the first record with a matching level_num, set from the "level_number" key in
		// map_data. If none matches, it logs and returns null.
		foreach(Map_Item mi in map_list) {
			if(mi.level_num == lvl_num) {
				return mi;
			}
		}
		Log.Error("Get_Map_Item_By_Level_Num(" + lvl_num + "): Cannot find Map_Item with that level number");
		return null;
	}
	
	/*
	 * Initialize map_list with level data
	 */
	public bool Load_Map_Data() {
		// Parses the map_data text resource line by line. A "[MAP_ITEM]" line starts a new record
		// appended to map_list, and each "key=value" line after it sets a field on that latest
		// record. Because mi starts null, the file must open a record before its first key line.
		// Each call appends without clearing map_list.
		StringReader text_reader = null;
		string file_name = "map_data";
		
		string line;
		Map_Item mi = null;
		
		// Remembers the tower named by the latest new_tower or upgrade_tower line, so a later
		// new_upgrades line knows which tower its upgrades belong to. It is not reset at a new
		// [MAP_ITEM], so it carries over into the next record.
		string lastTower = string.Empty;

		// Loads "map_data" from a Resources folder. A missing asset gives null, which is logged,
		// and the method returns false at the end.
		TextAsset asset = (TextAsset)Resources.Load(file_name, typeof(TextAsset));
		if(!asset) {
			Log.Error("Unable to read " + file_name + ".txt");
		} else {
			text_reader = new StringReader(asset.text);
			if(text_reader == null) {
				Log.Error("Unable to read " + file_name + ".txt");
				return false;
			} else {
				
				bool comment_mode = false;
				while((line = text_reader.ReadLine()) != null) {
					if(line == "/*") {
						comment_mode = true;
					} else if(line == "*/") {
						comment_mode = false;
					}

					if(!comment_mode) {
						// The header must match exactly; a line with extra spaces is not treated
						// as a header.
						if(line == "[MAP_ITEM]") {
							mi = new Map_Item();
							map_list.Add(mi);
						} else if(line.Length > 3) {
							// Splits on every '=', so a value that contains '=' gives more than
							// two parts and the line is silently ignored by the length check.
							// Lines of 3 characters or fewer never reach here.
							string[] key_value_pair = line.Split('=');
							if(key_value_pair.Length == 2) {
								// "level_number" fills the integer level_num used for lookups and
								// save keys. The separate "level_num" key below fills only the
								// string level_num_str. On a parse failure, TryParse sets the
								// field to 0.
								if(key_value_pair[0] == "level_number") {
									Int32.TryParse(key_value_pair[1], out mi.level_num);
								} else if(key_value_pair[0] == "locked_before") {
									Int32.TryParse(key_value_pair[1], out mi.locked_before);
								} else if(key_value_pair[0] == "level_id") {
									mi.level_id = key_value_pair[1];
								} else if(key_value_pair[0] == "level_name") {
									mi.level_name = key_value_pair[1];
								} else if(key_value_pair[0] == "level_num") {
									mi.level_num_str = key_value_pair[1];
								} else if(key_value_pair[0] == "desc") {
									mi.level_desc = key_value_pair[1];
								} else if(key_value_pair[0] == "scrap") {
									// A non-numeric scrap value also becomes 0 through TryParse.
									Int32.TryParse(key_value_pair[1], out mi.scrap);
								} else if(key_value_pair[0] == "level_type") {
									// Only these five lowercase names are recognised. Any other
									// value logs a message and leaves level_type as it was.
									switch(key_value_pair[1]) {
									case "forest":
										mi.level_type = Level_Type.Forest;
										break;
									case "wasteland":
										mi.level_type = Level_Type.Wasteland;
										break;
									case "swamp":
										mi.level_type = Level_Type.Swamp;
										break;
									case "mountain":
										mi.level_type = Level_Type.Mountain;
										break;
									case "city":
										mi.level_type = Level_Type.City;
										break;
									default:
										Log.Message("No level type set in map_data");
										break;
									}
								} else if(key_value_pair[0] == "is_extra") {
									// bool.TryParse accepts "true" or "false" in any letter case
									// and yields false for anything else, including "1". This
									// differs from the locked_ keys below, which accept exactly
									// "true" or "1".
									bool.TryParse(key_value_pair[1], out mi.is_extra);
								} else if(key_value_pair[0] == "locked_depot") {
									// The locked_ keys can only set their flag to true. Any other
									// value, such as "false" or "0", leaves the field at its
									// current value.
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_depot = true;
									}
								} else if(key_value_pair[0] == "locked_outpost") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_outpost = true;
									}
								} else if(key_value_pair[0] == "locked_perimeter_defense") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_perimeter_defense = true;
									}
								} else if(key_value_pair[0] == "locked_missile_tower") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_missile_tower = true;
									}
								} else if(key_value_pair[0] == "locked_gauss_tower") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_gauss_tower = true;
									}
								} else if(key_value_pair[0] == "locked_sniper_tower") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_sniper_tower = true;
									}
								} else if(key_value_pair[0] == "locked_railgunners") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_railgunners = true;
									}
								} else if(key_value_pair[0] == "locked_AT_infantry") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_AT_infantry = true;
									}
								} else if(key_value_pair[0] == "locked_barracks") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_barracks = true;
									}
								} else if(key_value_pair[0] == "locked_armoury") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_armoury = true;
									}
								} else if(key_value_pair[0] == "locked_spec_ops_marines") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_spec_ops_marines = true;
									}
								} else if(key_value_pair[0] == "locked_heavy_armoury") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_heavy_armoury = true;
									}
								} else if(key_value_pair[0] == "locked_exo_factory") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_exo_factory = true;
									}
								} else if(key_value_pair[0] == "locked_tech_lab") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_tech_lab = true;
									}
								} else if(key_value_pair[0] == "locked_satellite_uplink") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_satellite_uplink = true;
									}
								} else if(key_value_pair[0] == "locked_atomizer") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_atomizer = true;
									}
								} else if(key_value_pair[0] == "locked_microwave_caster") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_microwave_caster = true;
									}
								} else if(key_value_pair[0] == "locked_drone_host") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_drone_host = true;
									}
								} else if(key_value_pair[0] == "locked_scavengers") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_scavengers = true;
									}
								} else if(key_value_pair[0] == "locked_hunters") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_hunters = true;
									}
								} else if(key_value_pair[0] == "locked_science_lab") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_science_lab = true;
									}
								} else if(key_value_pair[0] == "locked_pulse_cannon") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_pulse_cannon = true;
									}
								} else if(key_value_pair[0] == "locked_EMP_generator") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_EMP_generator = true;
									}
								}
								
								else if(key_value_pair[0] == "locked_fortifications") {
									// Upgrade lock keys name only the upgrade, while the fields
									// also include the owning tower. "locked_fortifications" sets
									// locked_depot_fortifications, for example. The keys must be
									// spelled exactly as written here, including forms like
									// "locked_auto-reloader", "locked_radar_dish" and
									// "locked_enchanced_refractor".
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_depot_fortifications = true;
									}
								} else if(key_value_pair[0] == "locked_grenades") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_depot_grenades = true;
									}
								} else if(key_value_pair[0] == "locked_scanner") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_depot_scanner = true;
									}
								} else if(key_value_pair[0] == "locked_mortar") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_outpost_mortar = true;
									}
								} else if(key_value_pair[0] == "locked_heavy_rifles") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_outpost_heavy_rifles = true;
									}
								} else if(key_value_pair[0] == "locked_reloaders") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_outpost_reloaders = true;
									}
								} else if(key_value_pair[0] == "locked_high_pressure_chambers") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_perimeter_defense_high_pressure_chambers = true;
									}
								} else if(key_value_pair[0] == "locked_phosphorous_mortar_rounds") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_perimeter_defense_phosphorous_mortar_rounds = true;
									}
								} else if(key_value_pair[0] == "locked_exotic_chemical_compound") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_perimeter_defense_exotic_chemical_coumpound = true;
									}
								} else if(key_value_pair[0] == "locked_incendiary_warheads") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_missile_tower_incendiary_warheads = true;
									}
								} else if(key_value_pair[0] == "locked_rocket_pod") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_missile_tower_rocket_pod = true;
									}
								} else if(key_value_pair[0] == "locked_auto-reloader") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_missile_tower_auto_reloader = true;
									}
								} else if(key_value_pair[0] == "locked_uranium_depleted_rounds") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_gauss_tower_uranium_depleted_rounds = true;
									}
								} else if(key_value_pair[0] == "locked_exposed_pressure_chamber") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_gauss_tower_exposed_pressure_chamber = true;
									}
								} else if(key_value_pair[0] == "locked_high_velocity_launcher") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_gauss_tower_high_velocity_launcher = true;
									}
								} else if(key_value_pair[0] == "locked_heavy_barrels") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_sniper_tower_heavy_barrels = true;
									}
								} else if(key_value_pair[0] == "locked_HE_rounds") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_sniper_tower_HE_rounds = true;
									}
								} else if(key_value_pair[0] == "locked_flashbangs") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_sniper_tower_flashbangs = true;
									}
								} else if(key_value_pair[0] == "locked_ultra_dense_slugs") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_railgunners_ultra_dense_slugs = true;
									}
								} else if(key_value_pair[0] == "locked_magnetic_flux") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_railgunners_magnetic_flux = true;
									}
								} else if(key_value_pair[0] == "locked_acid_warheads") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_AT_infantry_acid_warheads = true;
									}
								} else if(key_value_pair[0] == "locked_EMP_mortar") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_AT_infantry_EMP_mortar = true;
									}
								} else if(key_value_pair[0] == "locked_targetter") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_AT_infantry_targetter = true;
									}
								} else if(key_value_pair[0] == "locked_reinforced_armour") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_barracks_reinforced_armour = true;
									}
								} else if(key_value_pair[0] == "locked_weapon_replicator") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_barracks_weapon_replicator = true;
									}
								} else if(key_value_pair[0] == "locked_bazooka") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_barracks_bazooka = true;
									}
								} else if(key_value_pair[0] == "locked_shotguns") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_armoury_shotguns = true;
									}
								} else if(key_value_pair[0] == "locked_power_armour") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_armoury_power_armour = true;
									}
								} else if(key_value_pair[0] == "locked_chaff_mortar") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_armoury_chaff_mortar = true;
									}
								} else if(key_value_pair[0] == "locked_claymores") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_spec_ops_marines_claymores = true;
									}
								} else if(key_value_pair[0] == "locked_cloaking") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_spec_ops_marines_cloaking = true;
									}
								} else if(key_value_pair[0] == "locked_disruptor_grenades") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_spec_ops_marines_disruptor_grenades = true;
									}
								} else if(key_value_pair[0] == "locked_assault_rifles") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_heavy_armoury_assault_rifles = true;
									}
								} else if(key_value_pair[0] == "locked_power_swords") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_heavy_armoury_power_swords = true;
									}
								} else if(key_value_pair[0] == "locked_grenade_launchers") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_heavy_armoury_grenade_launchers = true;
									}
								} else if(key_value_pair[0] == "locked_titanium_plating") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_exo_factory_titanium_plating = true;
									}
								} else if(key_value_pair[0] == "locked_servo_actuators") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_exo_factory_servo_actuators = true;
									}
								} else if(key_value_pair[0] == "locked_streamlined_production") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_exo_factory_streamlined_production = true;
									}
								} else if(key_value_pair[0] == "locked_radar_dish") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_tech_lab_radar_dish = true;
									}
								} else if(key_value_pair[0] == "locked_capacitor") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_tech_lab_capacitor = true;
									}
								} else if(key_value_pair[0] == "locked_transformer") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_tech_lab_transformer = true;
									}
								} else if(key_value_pair[0] == "locked_GPS") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_satellite_uplink_GPS = true;
									}
								} else if(key_value_pair[0] == "locked_power_core") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_satellite_uplink_power_core = true;
									}
								} else if(key_value_pair[0] == "locked_sub_space_refractor") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_atomizer_sub_space_refractor = true;
									}
								} else if(key_value_pair[0] == "locked_targeting_sensors") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_atomizer_targeting_sensors = true;
									}
								} else if(key_value_pair[0] == "locked_polarized_dish") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_atomizer_polarized_dish = true;
									}
								} else if(key_value_pair[0] == "locked_targeting_buffer") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_microwave_caster_targeting_buffer = true;
									}
								} else if(key_value_pair[0] == "locked_enchanced_refractor") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_microwave_caster_enchanced_refractor = true;
									}
								} else if(key_value_pair[0] == "locked_orbital_transmitter") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_microwave_caster_orbital_transmitter = true;
									}
								} else if(key_value_pair[0] == "locked_microbatteries") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_drone_host_microbatteries = true;
									}
								} else if(key_value_pair[0] == "locked_targeting_chips") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_drone_host_targeting_chips = true;
									}
								} else if(key_value_pair[0] == "locked_hacked_power_chips") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_drone_host_hacked_power_chips = true;
									}
								} else if(key_value_pair[0] == "locked_magnetic_clamps") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_scavengers_magnetic_clamps = true;
									}
								} else if(key_value_pair[0] == "locked_detonation_charges") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_scavengers_detonation_charges = true;
									}
								} else if(key_value_pair[0] == "locked_titanium_cutters") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_scavengers_titanium_cutters = true;
									}
								} else if(key_value_pair[0] == "locked_high_power_cutters") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_hunters_high_power_cutters = true;
									}
								} else if(key_value_pair[0] == "locked_nail_guns") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_hunters_nail_guns = true;
									}
								} else if(key_value_pair[0] == "locked_EMP_detonators") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_hunters_EMP_detonators = true;
									}
								} else if(key_value_pair[0] == "locked_modulator") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_science_lab_modulator = true;
									}
								} else if(key_value_pair[0] == "locked_bad_insulation") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_science_lab_bad_insulation = true;
									}
								} else if(key_value_pair[0] == "locked_ultra_capacitor") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_science_lab_ultra_capacitor = true;
									}
								} else if(key_value_pair[0] == "locked_magnetic_condenser") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_pulse_cannon_magnetic_condenser = true;
									}
								} else if(key_value_pair[0] == "locked_transfusor") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_pulse_cannon_transfusor = true;
									}
								} else if(key_value_pair[0] == "locked_particle_matrix") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_pulse_cannon_particle_matrix = true;
									}
								} else if(key_value_pair[0] == "locked_pulse_aligner") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_EMP_generator_pulse_aligner = true;
									}
								} else if(key_value_pair[0] == "locked_auxiliary_generator") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_EMP_generator_auxiliary_generator = true;
									}
								} else if(key_value_pair[0] == "locked_overcharge") {
									if(key_value_pair[1] == "true" || key_value_pair[1] == "1") {
										mi.locked_EMP_generator_overcharge = true;
									}
								} else if(key_value_pair[0] == "new_tower") {
									// Records the tower and makes it the target of any
									// new_upgrades lines that follow.
									mi.new_towers_list.Add(key_value_pair[1]);
									lastTower = key_value_pair[1];
								} else if(key_value_pair[0] == "upgrade_tower") {
									// Same as new_tower, but the id goes to upgrade_towers_list.
									mi.upgrade_towers_list.Add(key_value_pair[1]);
									lastTower = key_value_pair[1];
								} else if(key_value_pair[0] == "new_upgrades") {
									// The value is a comma-separated list, and each item becomes
									// its own pair with the remembered tower.
									// "upgrade_tower=outpost" followed by
									// "new_upgrades=mortar,reloaders" yields (outpost, mortar) and
									// (outpost, reloaders). Items are not trimmed, so spaces after
									// commas stay in the ids.
									string[] upgrades = key_value_pair[1].Split(',');
									foreach(string u in upgrades) {
										String_Pair sp = new String_Pair();
										sp.tower_id = lastTower;
										sp.upgrade_id = u;
										mi.new_upgrades_list.Add(sp);
									}
								}
							}
						}
					}
				}
				// Reports success once the file has been read through, even if it held no
				// [MAP_ITEM] records.
				Log.Message("Loaded " + file_name + ".txt with " + map_list.Count + " map_items");
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Reads each pack flag with false as the default, then asks the game manager to refresh its
	/// inventory from them. Game_Manager.Get_Instance must return an object here, because the
	/// result is used without a check. The method always returns true.
	/// </summary>
	public bool Load_Shop_Data() {
		shop_items.unlocked_military_pack = NinjaPrefs.GetBool("shop_military", false);
		shop_items.unlocked_technology_pack = NinjaPrefs.GetBool("shop_technology", false);
		shop_items.unlocked_combo_pack = NinjaPrefs.GetBool("shop_combo", false);
		shop_items.unlocked_hitech_pack = NinjaPrefs.GetBool("shop_hitech", false);
		shop_items.unlocked_stars_pack_15 = NinjaPrefs.GetBool("shop_stars_15", false);
		shop_items.unlocked_stars_pack_30 = NinjaPrefs.GetBool("shop_stars_30", false);
		shop_items.unlocked_stars_pack_60 = NinjaPrefs.GetBool("shop_stars_60", false);
		shop_items.unlocked_discount_pack = NinjaPrefs.GetBool("shop_discount", false);
		
		Game_Manager GM = Game_Manager.Get_Instance();
		GM.Update_Inventory();
		
		return true;
	}

	/// <summary>
	/// Stages the same "shop_" keys that Load_Shop_Data reads, without calling PlayerPrefs.Save
	/// itself. Save_Options does that after calling this.
	/// </summary>
	public void Save_Shop_Data() {
		NinjaPrefs.SetBool("shop_military", shop_items.unlocked_military_pack);
		NinjaPrefs.SetBool("shop_technology", shop_items.unlocked_technology_pack);
		NinjaPrefs.SetBool("shop_combo", shop_items.unlocked_combo_pack);
		NinjaPrefs.SetBool("shop_hitech", shop_items.unlocked_hitech_pack);
		NinjaPrefs.SetBool("shop_stars_15", shop_items.unlocked_stars_pack_15);
		NinjaPrefs.SetBool("shop_stars_30", shop_items.unlocked_stars_pack_30);
		NinjaPrefs.SetBool("shop_stars_60", shop_items.unlocked_stars_pack_60);
		NinjaPrefs.SetBool("shop_discount", shop_items.unlocked_discount_pack);
	}
}
