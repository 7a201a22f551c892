/*
 * Gives a robot a boost ability. Every boost_reload seconds, if Get_Closest_Enemy_Target finds a
 * robot within boost_range, it stops, plays its boost clip and for boost_lifespan seconds fires a
 * beam every booster_reload seconds. Each beam goes to the nearest robot not yet in ignore_list,
 * which holds the Captainbot itself and every robot already beamed. A beamed robot gets
 * speed_boost 80 for 8 seconds and is released from stun. Robot_Update is skipped while boosting.
 */
using UnityEngine;
using System.Collections.Generic;

public class ARM_Robot_Captainbot : ARM_Robot
{
	public float 	boost_timer;
	public bool		boosting;
	public float 	boost_lifespan = 2.5f;
	public float 	boost_reload = 24;
	public float 	boost_range = 200;

	public float 	booster_timer = 0.5f;
	public float 	booster_reload = 0.25f;
	
	List<ARM_Robot>	ignore_list = new List<ARM_Robot>();
	
	void Start ()
	{
		boost_timer = boost_reload;
	}
	
	void Update()
	{
		float delta = Game_Timer.Get_Delta();
		
		if (!boosting)
			Robot_Update();
		
		// Death, stun or a melee target cancels a boost in progress without resetting boost_timer;
		// the Captainbot may walk again, and its walk clip comes back once it moves.
		if (is_dead || dying || stun_timer > 0 || melee_target != null)	// update timers
		{
			if (boosting)
			{
				stop_movement = false;
				current_dir = enum_dir.NONE;
			}
			boosting = false;
			return;
		}
		
		if (boosting == false)
		{
			boost_timer -= delta;
			if (boost_timer <= 0)
			{
				ARM_Robot r = Game_Manager.Get_Instance().level.Get_Closest_Enemy_Target(logical_pos + offset, boost_range);
				if (r == null)
				{
					// With no robot in range it tries again in 2 seconds.
					boost_timer += 2f;
					return;
				}
				else
				{
					ignore_list.Clear();
					ignore_list.Add(this);
					boosting = true;
					stop_movement = true;
					boost_timer = boost_lifespan;
					animator.Play("captainbot_boost");
				}
			}
		}
		else
		{
			if (booster_timer <= 0)
			{
				ARM_Robot r = Game_Manager.Get_Instance().level.Get_Closest_Enemy_Target(logical_pos + offset, boost_range, 0 ,false, ignore_list);
				if (r)
				{
					ignore_list.Add(r);
					
					//beam
					string p = "Projectiles/projectile_captainbot_boost_beam";
					Object pfb = Resources.Load(p);
					if (pfb)
					{
						GameObject instance = Instantiate(pfb, new Vector3(-9999,-9999,-9999), Quaternion.identity) as GameObject;
						ARM_Bullet b = instance.GetComponentInChildren<ARM_Bullet>();
						b.altitude = altitude + height;
						b.logical_pos = logical_pos + offset + new Vector3(10 * (animator.Sprite.FlipX ? -1 : 1), 30, 0);
						b.Init(r);
						b.target_pos = r.logical_pos + r.offset;
						b.Update_Angle();
						b.Update_Pos();
						
						r.speed_boost = 80;
						r.speed_boost_timer = 8;
						r.Stop_Stun();
					}
					AudioController.Play("captainbot_boost");

					booster_timer = booster_reload;
				}
				else
				{
					// With nobody left to beam, the timer stays at 0 and the search repeats every
					// frame.
					booster_timer = 0;
				}
			}
			else
			{
				booster_timer -= delta;
			}
			boost_timer -= delta;
			// When the boost ends, the animator is resumed, the reload restarts and the walking
			// clip comes back.
			if (boost_timer <= 0)
			{
				boosting = false;
				animator.Resume();
				boost_timer = boost_reload;
				stop_movement = false;
				Update_Animation();
				return;
			}
		}
	}
}
