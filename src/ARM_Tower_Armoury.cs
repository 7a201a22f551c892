/*
 * Runs a trooper tower. Start places and hides the deployment marker, runs Base_Start, raises crew
 * to at least two, and creates and activates sentinel troopers. Update runs the base and melee
 * logic each frame. With upgrade_chaff_mortar set, it also lobs a chaff mortar shell at the
 * closest robot whenever mortar_timer runs out, and the search range grows with the
 * grenadier_training upgrade level.
 */
using UnityEngine;

public class ARM_Tower_Armoury : ARM_Tower
{
	public bool upgrade_shotguns;
	public bool upgrade_power_armour;
	public bool upgrade_chaff_mortar;

	/// <summary>
	/// mortar_timer_value is the reload applied after each shot, and mortar_timer is the countdown
	/// that Update decreases.
	/// </summary>
	public float mortar_timer_value = 10f;
	public float mortar_timer = 10f;

	void Start ()
	{
		Log.Message ("Arm_Tower_Armoury::Start()");
		logical_pos = transform.position;
		range_circle = transform.FindChild ("range_circle").gameObject;
		range_circle.SetActive (false);
		
		deployment_point = transform.FindChild ("deployment_point").gameObject;
		deployment_point.transform.position = deployment_pos;
		deployment_point.SetActive (false);
		Base_Start ();
		// This only raises crew, so a higher value already held in crew is kept.
		if (crew < 2)
		{
			crew = 2;
		}
		// GetComponentInParent checks this GameObject first, so the troopers are tied to this
		// tower's own Armoury component.
		Create_Troopers (this.gameObject.GetComponentInParent<ARM_Tower_Armoury> (), "trooper_sentinel");
		Activate_Troopers ();
	}

	void Update ()
	{
		Base_Update ();
		Update_Melee ();
		if (upgrade_chaff_mortar)
		{
			if (mortar_timer <= 0)
			{
				// find the robotic closest to us
				ARM_Level level = Game_Manager.Get_Instance ().level;
				ARM_Upgrade up = ARM_Vars.Get_Instance ().Get_Upgrade_By_Id ("grenadier_training");
				// The maximum range grows by 10 per grenadier_training level; with
				// special_max_range 100 and level 2, the search reaches 120.
				ARM_Robot robot = level.Get_Closest_Enemy_Target (logical_pos, (special_max_range + (up.level * 10f)), special_min_range, true);
				
				// if theres a robot to shoot at
				if (robot)
				{
					// reset timer
					mortar_timer = mortar_timer_value;
					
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
