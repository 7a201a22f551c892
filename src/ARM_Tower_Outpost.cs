/*
 * Runs a ranger tower with at least two crew. Each frame Update runs Base_Update. With
 * upgrade_mortar set, it also counts mortar_timer down and fires a standard mortar shell at the
 * closest robot when the timer reaches zero, searching within a range extended by the
 * grenadier_training level.
 */
using UnityEngine;

public class ARM_Tower_Outpost : ARM_Tower
{
	public bool upgrade_mortar;
	public bool upgrade_heavy_rifles;
	public bool upgrade_reloaders;
	
	public float mortar_timer_value = 10f;
	public float mortar_timer = 10f;

	void Start ()
	{
		Log.Message ("Arm_Tower_Outpost::Start()");
		logical_pos = transform.position;
		range_circle = transform.FindChild ("range_circle").gameObject;
		range_circle.SetActive (false);

		if (crew < 2)
		{
			crew = 2;
		}
		Create_Shooters (transform, "shooter_ranger");
	}

	void Update ()
	{
		Base_Update ();

		if (upgrade_mortar)
		{
			// The countdown runs before the check and keeps going below zero while no robot is in
			// range. A shell therefore goes out on the first frame a target appears, and the timer
			// is then set back to the full mortar_timer_value.
			mortar_timer -= Game_Timer.Get_Delta ();
			if (mortar_timer <= 0)
			{
				// find the robotic closest to us
				ARM_Level level = Game_Manager.Get_Instance ().level;
				ARM_Upgrade up = ARM_Vars.Get_Instance ().Get_Upgrade_By_Id ("grenadier_training");
				// For example, special_max_range 80 with grenadier_training level 3 searches out
				// to 110.
				ARM_Robot robot = level.Get_Closest_Enemy_Target (logical_pos, (special_max_range + (up.level * 10f)), special_min_range, true);
				
				// if theres a robot to shoot at
				if (robot)
				{
					// reset timer
					mortar_timer = mortar_timer_value;
					
					// required effect
					string shell_name = "Projectiles/projectile_mortar_shell";
					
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
		}
	}
}
