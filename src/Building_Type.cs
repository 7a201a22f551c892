using UnityEngine;

/// <summary>
/// Kind of a tower slot. The names are used as strings (prefab paths, object names, text ids), so
/// they must keep their spelling. empty is the default of a new tower.
/// </summary>
public enum Building_Type {
	empty,
	terrain,
	depot,
	outpost,
	perimeter_defense,
	missile_tower,
	gauss_tower,
	sniper_tower,
	railgunners,
	AT_infantry,
	barracks,
	armoury,
	spec_ops_marines,
	heavy_armoury,
	exo_factory,
	tech_lab,
	satellite_uplink,
	atomizer,
	microwave_caster,
	drone_host,
	hunters,
	scavengers,
	science_lab,
	pulse_cannon,
	EMP_generator
}
