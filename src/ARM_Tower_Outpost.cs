using UnityEngine;

/// <summary>
/// Outpost: two or more rangers; the mortar upgrade fires a plain mortar shell on a timer.
/// </summary>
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
			// Unlike the other mortars, the countdown happens before the check, so it can fire in
			// the same frame the timer reaches zero. Without a target the timer keeps going
			// further below zero.
			mortar_timer -= Game_Timer.Get_Delta ();
			if (mortar_timer <= 0)
			{
				// find the robotic closest to us
				ARM_Level level = Game_Manager.Get_Instance ().level;
				ARM_Upgrade up = ARM_Vars.Get_Instance ().Get_Upgrade_By_Id ("grenadier_training");
				// Reach grows by 10 for each grenadier_training level.
				ARM_Robot robot = level.Get_Closest_Enemy_Target (logical_pos, (special_max_range + (up.level * 10f)), special_min_range, true);
				
				// if theres a robot to shoot at
				if (robot)
				{
					// reset timer
					mortar_timer = mortar_timer_value;
					
					// required effect
					string prefab2 = "Projectiles/projectile_mortar_shell";
					
					// save it from the garbage collector
					UnityEngine.Object obj_prefab2 = Resources.Load (prefab2);
					if (obj_prefab2)
					{
						// instantiate the effect
						GameObject obj = GameObject.Instantiate (obj_prefab2, new Vector3 (-9999, -9999, -9999), Quaternion.identity) as GameObject;
						ARM_Bullet component2 = obj.GetComponent<ARM_Bullet> ();
						
						// set the position and passthru values
						component2.logical_pos = logical_pos;
						component2.offset = offset;
						component2.altitude = altitude;
						component2.has_target_pos = true;
						component2.target_pos = robot.logical_pos;
						component2.start_pos = logical_pos;
						component2.start_altitude = altitude;
						component2.Init (robot);
						Vector3 euler = component2.transform.eulerAngles;
						euler.z = Random.value * 360;
						component2.transform.eulerAngles = euler;
						component2.Update_Pos ();
						component2.Update_Angle ();
						component2.Update_Shadow ();
						
						AudioController.Play ("mortar");
						Game_Achievements.Get_Instance ().Increase_Grenades_Used ();
					}
				}
			}
		}
	}
}
