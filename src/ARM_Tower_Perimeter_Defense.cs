/*
 * Runs a one-crew flamer tower that also fires mortar shells on its own timer, with no upgrade
 * needed. Update runs Base_Update and then either counts mortar_timer down or, once it is at zero,
 * targets the closest robot within the grenadier-extended range. It then picks the standard or
 * phosphor shell and launches it.
 */
using UnityEngine;

public class ARM_Tower_Perimeter_Defense : ARM_Tower
{
	public bool upgrade_high_pressure_chambers;
	public bool upgrade_phosphorous_mortar_rounds;
	public bool upgrade_exotic_chemical_compound;

	public float mortar_timer_value = 10f;
	public float mortar_timer = 10f;

	void Start ()
	{
		Log.Message ("Arm_Tower_Perimeter_Defense::Start()");
		logical_pos = transform.position;
		range_circle = transform.FindChild ("range_circle").gameObject;
		range_circle.SetActive (false);
		
		range_circle_upgrade = transform.FindChild ("range_circle_upgrade").gameObject;
		range_circle_upgrade.SetActive (false);

		crew = 1;
		Create_Shooters (transform, "shooter_flamer");
	}

	void Update ()
	{
		Base_Update ();

		// Once zero is reached the timer stops decreasing. The search repeats every frame until a
		// robot is found, and only a successful find reloads mortar_timer_value.
		if (mortar_timer <= 0)
		{
			// find the robotic closest to us
			ARM_Level level = Game_Manager.Get_Instance ().level;
			ARM_Upgrade up = ARM_Vars.Get_Instance ().Get_Upgrade_By_Id ("grenadier_training");
			ARM_Robot robot = level.Get_Closest_Enemy_Target (logical_pos, (special_max_range + (up.level * 10f)), special_min_range, true);
			
			// if theres a robot to shoot at
			if (robot)
			{
				// reset timer
				mortar_timer = mortar_timer_value;
				
				// required effect
				string shell_name = "Projectiles/projectile_mortar_shell";
				// Phosphorous rounds only swap the prefab; placement, timing and the grenade
				// counter work the same as for the standard shell.
				if (upgrade_phosphorous_mortar_rounds)
				{
					shell_name = "Projectiles/projectile_phosphor_mortar_shell";
				}
				
				// save it from the garbage collector
				UnityEngine.Object shell_prefab = Resources.Load (shell_name);
				if (shell_prefab)
				{
					// instantiate the effect
					GameObject shell_object = GameObject.Instantiate (shell_prefab, new Vector3 (-9999, -9999, -9999), Quaternion.identity) as GameObject;
					ARM_Bullet shell = shell_object.GetComponent<ARM_Bullet> ();
					
					// set the position and passthru values
					shell.logical_pos = logical_pos;
					shell.offset = offset;
					shell.altitude = altitude;
					shell.has_target_pos = true;
					shell.target_pos = robot.logical_pos;
					shell.start_pos = logical_pos;
					shell.start_altitude = altitude;
					shell.Init (robot);
					Vector3 euler = shell.transform.eulerAngles;
					// Each shell gets a random spin of 0 to 360 degrees around z before its first
					// position, angle and shadow update.
					euler.z = Random.value * 360;
					shell.transform.eulerAngles = euler;
					shell.Update_Pos ();
					shell.Update_Angle ();
					shell.Update_Shadow ();
					
					AudioController.Play ("mortar");
					Game_Achievements.Get_Instance ().Increase_Grenades_Used ();
				}
			}
		}
		else
		{
			mortar_timer -= Game_Timer.Get_Delta ();
		}
	}
};
