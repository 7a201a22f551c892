/*
 * Drives a one-crew beam tower with two behaviours on top of Base_Update. With
 * upgrade_sub_space_refractor set, a 16-second countdown arms an instakill sequence stepped by
 * instakill_mode: a shockwave and sound, then a 1.6-second wind-up, then a projectile at the
 * re-acquired closest robot, then a 2-second hold, then a reset. Separately, whenever no shooter
 * has a target, all shooters turn 45 degrees once per second so the idle beam sweeps around.
 */
using UnityEngine;

public class ARM_Tower_Atomizer : ARM_Tower
{
	public bool upgrade_sub_space_refractor;
	public bool upgrade_targeting_sensors;
	public bool upgrade_polarized_dish;

	/// <summary>
	/// instakill_mode is the sequence step (0 to 3), instakill_mode_timer times the wait inside a
	/// step, and instakill_target is the robot whose presence starts the sequence.
	/// </summary>
	public int instakill_mode = 0; public float instakill_mode_timer = 0f; public ARM_Robot instakill_target;
	public float rotate_timer = 1; // slowly rotates the beam
	public float instakill_timer = 16f; // the timer/reload of the instakill

	void Start ()
	{
		Log.Message ("Arm_Tower_Atomizer::Start()");

		range_circle = transform.FindChild ("range_circle").gameObject;
		range_circle.SetActive (false);
		
		crew = 1;
		Create_Shooters (transform, "shooter_death_ray");

		// set the current dir and angle
		foreach (ARM_Shooter s in shooter_list)
		{
			// Every shooter starts at angle 0 facing E, which is the point the idle sweep steps
			// from in 45-degree increments.
			s.current_dir = enum_dir.E;
			s.current_angle = 0;
			s.Update_Animation ();
		}
	}

	void Update ()
	{
		Game_Manager GM = Game_Manager.Get_Instance ();
		float delta = Game_Timer.Get_Delta ();
		Base_Update ();
		
		// if instakill power up
		if (upgrade_sub_space_refractor)
		{
			if (instakill_timer <= 0)
			{
				if (instakill_target)
				{
					// update the effectors
					instakill_mode_timer -= delta;
					switch (instakill_mode)
					{
					case 0:
					{
						instakill_mode_timer = 1.6f;

						AudioController.Play ("instakill");

						// play a particle shockwave 
						instakill_mode++;
						Object shockwave_prefab = Resources.Load ("Effects/Shockwave_Inverse");
						if (shockwave_prefab)
						{
							GameObject shockwave_object = GameObject.Instantiate (
								shockwave_prefab, 
								new Vector3 (-9999, -9999, -9999), 
								Quaternion.identity) as GameObject;
							if (shockwave_object)
							{
								ARM_Shockwave shockwave = shockwave_object.GetComponent<ARM_Shockwave> ();
								shockwave.logical_pos = logical_pos;
								shockwave.altitude = 100;
								shockwave.Update_Pos ();
							}
							else
							{
								Log.Error ("Unable to instantiate instakill shockwave effect");
							}
						}
						else
						{
							Log.Error ("terror");
						}

						break;
					}
					case 1:
					{
						if (instakill_mode_timer <= 0)
						{
							// time to fire the projectile DEADLY STRIKE
							instakill_mode++;
							instakill_mode_timer = 2f;
							// get current target
							instakill_target = GM.level.Get_Closest_Enemy_Target (logical_pos, special_max_range, special_min_range, !upgrade_targeting_sensors);
							if (instakill_target)
							{
								string projectile_name = "Projectiles/projectile_instakill";
								
								// save it from the garbage collector
								Object projectile_prefab = Resources.Load (projectile_name);
								if (projectile_prefab)
								{
									// instantiate the effect
									GameObject projectile_object = GameObject.Instantiate (projectile_prefab, new Vector3 (-9999, -9999, -9999), Quaternion.identity) as GameObject;
									ARM_Bullet projectile = projectile_object.GetComponentInChildren<ARM_Bullet> ();
									projectile.parent_tower = this;
									projectile.altitude = 100f;
									projectile.logical_pos = logical_pos;
									projectile.Init (instakill_target);
									projectile.offset = offset;
									projectile.target_pos = instakill_target.transform.position;
									projectile.Update_Pos ();
								}
								else
								{
									Log.Error ("terror");
								}
							}
							else
							{
								// go back to waiting
								instakill_timer = 2f;
								// With no target the sequence drops back to step 0 with only a
								// 2-second countdown. instakill_target is now null, so the next
								// pass searches again before restarting.
								instakill_mode = 0;
							}
						}
						break;
					}
					case 2:
					{
						if (instakill_mode_timer <= 0)
						{
							// now fade back out to normal mode
							instakill_mode++;
							instakill_mode_timer = 2f;
						}
						break;
					}
					// Step 3 does not wait on the 2 seconds set in step 2; it resets on the next
					// frame to a fresh 16-second countdown.
					default:
					{
						// reset everything, return to default mode
						instakill_timer = 16f;
						instakill_mode = 0;
						break;
					}
					}
				}
				else
				{
					// get current target
					instakill_target = GM.level.Get_Closest_Enemy_Target (logical_pos, special_max_range, special_min_range, !upgrade_targeting_sensors);
				}
			}
			else
			{
				instakill_timer -= delta;
			}
		}
		
		// normal mode
		// find out if no target
		bool all_null = true;
		foreach (ARM_Shooter s in shooter_list)
		{
			if (s.target)
			{
				all_null = false;
				break;
			}
		}
		
		if (all_null)
		{
			rotate_timer -= delta;
			if (rotate_timer <= 0)
			{
				// Adding 1 instead of assigning it keeps any overshoot: a timer at -0.02 becomes
				// 0.98, which holds the sweep at one step per second.
				rotate_timer += 1f;

				// rotate everything slowly to the next hex
				foreach (ARM_Shooter s in shooter_list)
				{
					s.current_angle += 45;
					// This wraps the angle back into 0 to 359: 315 plus 45 gives 360, which
					// becomes 0, so eight steps make a full turn.
					if (s.current_angle >= 360)
					{
						s.current_angle -= 360;
					}
					s.current_dir = s.Get_Dir_From_Angle (s.current_angle);
					s.Update_Animation ();
				}
			}
		}
	}
}
