/*
 * Replaces aimed fire with an area pulse. When reloaded and any robot is within range plus the
 * tower's mod_range, it spawns a shockwave ring, then damages and stuns every robot in range at
 * once and puts a spark on each. Base_Update is skipped, so there is no target tracking, volley or
 * animation; parent_tower must be set.
 */
using UnityEngine;
using System.Collections.Generic; // for lists

public class ARM_Shooter_EMP : ARM_Shooter
{
	public ARM_Shockwave shockwave = null;

	// Use this for initialization
	void Start()
	{
		Log.Message("Arm_Shooter_EMP::Start()");
		Base_Start();
	}

	// Update is called once per frame
	protected void Update()
	{
		float dt = Game_Timer.Get_Delta();
		Game_Manager gm = Game_Manager.Get_Instance();

		// Only a pulse restarts the reload, so with no robot in range the check repeats every
		// frame.
		if (reload_timer <= 0.0f)
		{
			List<ARM_Robot> robots = gm.level.Get_Robots_In_Range(logical_pos, range + parent_tower.mod_range, false);
			if (robots.Count > 0)
			{
				// Fire!
				reload_timer = reload + parent_tower.mod_reload;

				// spawn ring of energy
				GameObject shockwave_instance = Instantiate(shockwave.gameObject, new Vector3(-9999, -9999, -9999), Quaternion.identity) as GameObject;
				ARM_Shockwave ring = shockwave_instance.GetComponent<ARM_Shockwave>();

				ring.logical_pos = logical_pos;
				ring.altitude = altitude;

				if (sfx_fire.Length > 0)
				{
					AudioController.Play(sfx_fire);
				}

				for (int i = 0; i < robots.Count; i++)
				{
					ARM_Robot robot = robots[i];

					// Shielded robots take triple damage: damage 10 with mod_damage 2 deals 12, or
					// 36 against shields.
					if (robot.shields > 0.0f)
					{
						robot.Take_Damage((damage + parent_tower.mod_damage) * 3.0f, null, false, false);
					}
					else
					{
						robot.Take_Damage(damage + parent_tower.mod_damage, null, false, false);
					}
					robot.Stun(stun_amount + parent_tower.mod_stun);

					// spawn spark effect
					string resource = "Effects/Effect_Spark";
					Object resource_loaded = Resources.Load(resource);
					if (resource_loaded)
					{
						GameObject spark_instance = Instantiate(resource_loaded, new Vector3(-9999, -9999, -9999), Quaternion.identity) as GameObject;

						if (spark_instance)
						{
							ARM_Effect spark = spark_instance.GetComponent<ARM_Effect>();
							spark.logical_pos = robot.logical_pos;
							spark.offset = robot.offset;
							spark.altitude = robot.height + robot.altitude;
							spark.Update_Pos();
						}
						else
						{
							Log.Error("Unable to instantiate emp generator hit effect");
						}
					}
				}
			}
		}
		else
		{
			reload_timer -= dt;
		}
	}
}
