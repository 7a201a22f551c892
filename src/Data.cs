/*
 * Plain serializable records for tower state and map setup. Tower_Data holds one tower's ids, open
 * flag, upgrade list, transform id list and two per-slot flag lists, plus a lookup from an upgrade
 * id to its index. String_Pair ties a tower id to an upgrade id. Map_Item describes one map entry:
 * star counts for normal, challenge and ironman play, two unlock counters, level type, scrap,
 * display strings, lists of towers and upgrades it names, and one lock flag per tower and per
 * tower upgrade.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using System.Xml.Serialization;
using System.IO.Compression;
using System.Security.Cryptography;

/// <summary>
/// [Serializable] lets Unity's serializer store this class's public fields when it is held as a
/// field of a serialized object.
/// </summary>
[Serializable]
public class Tower_Data {

    public string id;
    public string marine_id;

    public bool open;

    public List<Upgrade_Type> upgrade_list = new List<Upgrade_Type>();
    public List<string> transform_id_list = new List<string>();

    /// <summary>
    /// Both flag lists start with three false entries, so indexes 0–2 exist before any data is
    /// written into them.
    /// </summary>
    public List<bool> new_upgrade_list = new List<bool>{false,false,false};
    public List<bool> open_upgrade_list = new List<bool>{false,false,false};

    public string prequisite_tech_id;

    /// <summary>
    /// Compares each entry's ToString() with upgrade_id and returns the first matching index. It
    /// returns -1 when nothing matches, including for an empty list.
    /// </summary>
    public int Get_Upgrade_Index_By_Upgrade_Id(string upgrade_id) {

        for (int i = 0; i < upgrade_list.Count; ++i) {
            if (upgrade_list[i].ToString() == upgrade_id) {
                return i;
            }
        }

        return -1;
    }

}

[Serializable]
public class String_Pair {
    /// <summary>
    /// Used by Map_Item.new_upgrades_list to name an upgrade together with the tower it belongs to.
    /// </summary>
    public string tower_id;
    public string upgrade_id;
}

[Serializable]
public class Map_Item {

    public int stars_normal;
    public int stars_challenge;
    public int stars_ironman;

    public int locked_before;
    public int unlocked_step;
    public Level_Type level_type; 

    public bool is_extra;

    public int scrap;

    /// <summary>
    /// The -1 and the "not set" strings are defaults, so an entry whose data was never filled in
    /// shows up plainly.
    /// </summary>
    public int level_num = -1;

    public string level_id = "level_id not set";
    public string level_name = "level_name not set";
    public string level_num_str = string.Empty;
    public string level_desc = "level_desc not set";


    /// <summary>
    /// Lists start empty rather than null, so callers can iterate or Add without a null check.
    /// </summary>
    public List<string> new_towers_list = new List<string>();
    public List<string> upgrade_towers_list = new List<string>();
    public List<String_Pair> new_upgrades_list = new List<String_Pair>();

    /// <summary>
    /// One flag per tower, then one per upgrade named as tower_upgrade. All default to false, so
    /// nothing is locked unless data sets the flag.
    /// </summary>
    public bool locked_depot;
    public bool locked_outpost;
    public bool locked_perimeter_defense;
    public bool locked_missile_tower;
    public bool locked_gauss_tower;
    public bool locked_sniper_tower;
    public bool locked_railgunners;
    public bool locked_AT_infantry;
    public bool locked_barracks;
    public bool locked_armoury;
    public bool locked_spec_ops_marines;
    public bool locked_heavy_armoury;
    public bool locked_exo_factory;
    public bool locked_tech_lab;
    public bool locked_satellite_uplink;
    public bool locked_atomizer;
    public bool locked_microwave_caster;
    public bool locked_drone_host;
    public bool locked_scavengers;
    public bool locked_hunters;
    public bool locked_science_lab;
    public bool locked_pulse_cannon;
    public bool locked_EMP_generator;

    public bool locked_depot_fortifications;
    public bool locked_depot_grenades;
    public bool locked_depot_scanner;

    public bool locked_outpost_mortar;
    public bool locked_outpost_heavy_rifles;
    public bool locked_outpost_reloaders;
    public bool locked_perimeter_defense_high_pressure_chambers;
    public bool locked_perimeter_defense_phosphorous_mortar_rounds;
    public bool locked_perimeter_defense_exotic_chemical_coumpound;
    public bool locked_missile_tower_incendiary_warheads;
    public bool locked_missile_tower_rocket_pod;
    public bool locked_missile_tower_auto_reloader;
    public bool locked_gauss_tower_uranium_depleted_rounds;
    public bool locked_gauss_tower_exposed_pressure_chamber;
    public bool locked_gauss_tower_high_velocity_launcher;

    public bool locked_sniper_tower_heavy_barrels;
    public bool locked_sniper_tower_HE_rounds;
    public bool locked_sniper_tower_flashbangs;
    public bool locked_railgunners_ultra_dense_slugs;
    public bool locked_railgunners_magnetic_flux;
    public bool locked_AT_infantry_acid_warheads;
    public bool locked_AT_infantry_EMP_mortar;
    public bool locked_AT_infantry_targetter;
    public bool locked_barracks_reinforced_armour;
    public bool locked_barracks_weapon_replicator;
    public bool locked_barracks_bazooka;
    public bool locked_armoury_shotguns;
    public bool locked_armoury_power_armour;
    public bool locked_armoury_chaff_mortar;
    public bool locked_spec_ops_marines_claymores;
    public bool locked_spec_ops_marines_cloaking;
    public bool locked_spec_ops_marines_disruptor_grenades;
    public bool locked_heavy_armoury_assault_rifles;
    public bool locked_heavy_armoury_power_swords;
    public bool locked_heavy_armoury_grenade_launchers;
    public bool locked_exo_factory_titanium_plating;
    public bool locked_exo_factory_servo_actuators;
    public bool locked_exo_factory_streamlined_production;
    public bool locked_tech_lab_radar_dish;
    public bool locked_tech_lab_capacitor;
    public bool locked_tech_lab_transformer;

    public bool locked_satellite_uplink_GPS;
    public bool locked_satellite_uplink_power_core;
    public bool locked_atomizer_sub_space_refractor;
    public bool locked_atomizer_targeting_sensors;
    public bool locked_atomizer_polarized_dish;
    public bool locked_microwave_caster_targeting_buffer;
    public bool locked_microwave_caster_enchanced_refractor;
    public bool locked_microwave_caster_orbital_transmitter;
    public bool locked_drone_host_microbatteries;
    public bool locked_drone_host_targeting_chips;
    public bool locked_drone_host_hacked_power_chips;
    public bool locked_scavengers_magnetic_clamps;
    public bool locked_scavengers_detonation_charges;
    public bool locked_scavengers_titanium_cutters;
    public bool locked_hunters_high_power_cutters;
    public bool locked_hunters_nail_guns;
    public bool locked_hunters_EMP_detonators;
    public bool locked_science_lab_modulator;
    public bool locked_science_lab_bad_insulation;
    public bool locked_science_lab_ultra_capacitor;
    public bool locked_pulse_cannon_magnetic_condenser;
    public bool locked_pulse_cannon_transfusor;
    public bool locked_pulse_cannon_particle_matrix;
    public bool locked_EMP_generator_pulse_aligner;
    public bool locked_EMP_generator_auxiliary_generator;
    public bool locked_EMP_generator_overcharge;

}
