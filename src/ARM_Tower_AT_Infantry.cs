/*
 * Runs a two-crew tower: Start records logical_pos, hides the range circle and builds the AT
 * infantry shooters, and Update runs the shared Base_Update each frame. With upgrade_EMP_mortar
 * set, Update also lobs a chaff mortar shell at the closest robot each time mortar_timer runs out,
 * then reloads the timer.
 */
using UnityEngine;

public class ARM_Tower_AT_Infantry : ARM_Tower
{
	public bool upgrade_acid_warheads;
	public bool upgrade_EMP_mortar;
	public bool upgrade_targetter;

	/// <summary>
	/// mortar_timer is the live countdown in game time and mortar_timer_reload is the value it is
	/// reset to after each shot; with both at 8, the first shell goes out 8 seconds after the
	/// upgrade is set.
	/// </summary>
	public float mortar_timer = 8f; public float mortar_timer_reload = 8f;

	void Start ()
	{
		Log.Message ("Arm_Tower_AT_Infantry::Start()");
		logical_pos = transform.position;
		range_circle = transform.FindChild ("range_circle").gameObject;
		range_circle.SetActive (false);
		
		crew = 2;
		Create_Shooters (transform, "shooter_AT_infantry");
	}

	void Update ()
	{
		Base_Update ();
		
		// do the mortar thing
		if (upgrade_EMP_mortar)
		{
			// The timer only decreases while above zero, so once it hits zero it stays there and
			// the robot search repeats every frame until a target is found.
			if (mortar_timer <= 0)
			{
				// find the robotic closest to us
				ARM_Level level = Game_Manager.Get_Instance ().level;
				ARM_Robot robot = level.Get_Closest_Enemy_Target (logical_pos, special_max_range, special_min_range, true);

				// if theres a robot to shoot at
				if (robot)
				{
					// reset timer
					mortar_timer = mortar_timer_reload;
					
					// required effect
					string shell_name = "Projectiles/projectile_chaff_mortar_shell";
					
					// save it from the garbage collector
					UnityEngine.Object shell_prefab = Resources.Load (shell_name);
					if (shell_prefab)
					{
						// instantiate the effect
						GameObject shell_object = GameObject.Instantiate (shell_prefab, new Vector3 (-9999f, -9999f, -9999f), Quaternion.identity) as GameObject;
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
			else
			{
				mortar_timer -= Game_Timer.Get_Delta ();
			}
		}
	}
}
