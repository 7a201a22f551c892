/*
 * Adds an acid warhead to normal shooter behaviour when the parent tower, which must be an
 * ARM_Tower_AT_Infantry, has upgrade_acid_warheads set. A launch needs acid_timer and the tower's
 * special cooloff both run out, and a target between the tower's special minimum and maximum
 * range.
 */
using UnityEngine;
using System.Collections.Generic; // for lists

public class ARM_Shooter_AT_Infantry : ARM_Shooter
{
	public float acid_timer = 0.0f;
	public float acid_timer_reload = 10.0f;

	// Use this for initialization
	void Start()
	{
		Log.Message("Arm_Shooter_AT_Infantry::Start()");
		Base_Start();
	}
	
	// Update is called once per frame
	protected void Update ()
	{
		Base_Update();

		ARM_Tower_AT_Infantry at = (ARM_Tower_AT_Infantry)parent_tower;

		if (at.upgrade_acid_warheads == true)
		{
			// acid_timer is reset only by a launch, so without a target it stays expired and the
			// search repeats every frame.
			if (acid_timer <= 0.0f)
			{
				ARM_Level level = Game_Manager.Get_Instance().level;
				// The fourth argument is true here, in the slot where the base shooter passes
				// no_target_air.
				ARM_Robot acid_target = level.Get_Closest_Enemy_Target(logical_pos, at.special_max_range, at.special_min_range, true, null);

				if (acid_target && parent_tower.special_cooloff_timer <= 0.0f)
				{
					acid_timer = acid_timer_reload;

					string resource_bullet = "Projectiles/projectile_acid_warhead";

					Object resource_loaded_bullet = Resources.Load(resource_bullet);
					if (resource_loaded_bullet)
					{
						GameObject bullet_instance = Instantiate(resource_loaded_bullet, new Vector3(-9999, -9999, -9999), Quaternion.identity) as GameObject;
						ARM_Bullet warhead = bullet_instance.GetComponent<ARM_Bullet>();

						warhead.logical_pos = logical_pos;
						warhead.offset = offset;
						warhead.altitude = altitude;

						warhead.has_target_pos = true;
						warhead.target_pos = acid_target.logical_pos;
						warhead.start_pos = logical_pos;
						warhead.start_altitude = altitude;

						warhead.Init(acid_target, null);

						Vector3 angles = warhead.transform.eulerAngles;
						angles.z = Random.value * 360.0f;
						warhead.transform.eulerAngles = angles;

						warhead.Update_Pos();
						warhead.Update_Angle();
						warhead.Update_Shadow();

						AudioController.Play("acid_warhead_fire");

						parent_tower.special_cooloff_timer = parent_tower.special_cooloff;
					}
				}
			}
			else
			{
				float dt = Game_Timer.Get_Delta();
				acid_timer -= dt;
			}
		}
	}
}
