/*
 * Support robot that alternates between walking and firing a repair beam. One countdown,
 * repair_timer, serves both states. While not repairing, it counts down repair_reload and then
 * looks for a nearby robot. While repairing, it counts down repair_lifespan with movement stopped
 * and the animation paused, then restores both and reloads.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class ARM_Robot_Engineerbot : ARM_Robot
{
	public float				repair_timer;
	public bool					repairing;

	public float				repair_lifespan = 2.5f;
	public float				repair_reload = 24.0f;
	public float				repair_range = 200.0f;

	private void Start()
	{
		repair_timer = repair_reload;
	}

	private void Update()
	{
		float delta = Game_Timer.Get_Delta();

		// Base robot behaviour is suspended for the whole beam duration.
		if (!repairing)
			Robot_Update();

		if (is_dead || dying || stun_timer > 0.0f || melee_target != null)
			return;

		if (!repairing)
		{
			repair_timer -= delta;
			if (repair_timer <= 0.0f)
			{
				List<ARM_Robot>			except_list = new List<ARM_Robot>();
				except_list.Add(this);

				// Searches from its own offset position, excluding itself. If nothing is within
				// repair_range, the timer stays at or below zero, so the search repeats every
				// frame until a robot is found.
				ARM_Robot robot = Game_Manager.Get_Instance().level.Get_Closest_Enemy_Target(logical_pos + offset, repair_range, 0.0f, false, except_list);
				if (robot)
				{
					// Fire the repair beam at it!
					repairing = true;
					stop_movement = true;
					repair_timer = repair_lifespan;
					animator.Pause();
					string resource_name = "Projectiles/projectile_engineer_repair_beam";
					UnityEngine.Object			prefab = Resources.Load(resource_name);
					if (prefab)
					{
						// Spawned far away and then placed by Update_Pos below.
						GameObject					proj_object = Instantiate(prefab, new Vector3(-9999.0f, -9999.0f, -9999.0f), Quaternion.identity) as GameObject;
						ARM_Bullet					bullet = proj_object.GetComponentInChildren<ARM_Bullet>();

						bullet.altitude = altitude + height;
						bullet.logical_pos = logical_pos + offset;
						bullet.Init(robot, null);
						bullet.target_pos = robot.logical_pos + robot.offset;
						bullet.Update_Angle();

						bullet.Update_Pos();
					}
					AudioController.Play("engineer_repair");
				}
			}
		}
		else
		{
			repair_timer -= delta;
			if (repair_timer <= 0.0f)
			{
				repairing = false;
				animator.Resume();
				repair_timer = repair_reload;
				stop_movement = false;
				Update_Animation();
			}
		}
	}
}
