/*
 * Flies a drone launched by a drone host tower. With no target it returns to the host's deployment
 * point and circles it; with a target it flies there, snaps within 12 units and circles while
 * firing on its reload. Shots also wait for the tower's shared fire cooloff, which each shot
 * extends. Every target_aq_reload seconds it picks the closest enemy around the host.
 */
using UnityEngine;

public class ARM_Drone : ARM_Trooper
{
	public float offset_angle;
	
	public float target_aq_timer;
	public float target_aq_reload = 1f;
	
	public float orbit_speed;
	
	public Vector3 original_offset;
	
	// Use this for initialization
	void Start ()
	{
		Log.Message("Arm_Drone::Start()");
		offset_angle = Random.value * 360f;
		moving = false;
		
		original_offset = offset;
		
		// Each drone gets its own height and starting angle, so a group does not overlap.
		altitude = 100f + (Random.value * 25f);
		orbit_speed = 14f + (Random.value * 8f);
		
		Offsettize();
	}
	
	/// <summary>
	/// Puts the drone on an ellipse around original_offset with radius 180/π ≈ 57.3 on x, squashed
	/// to a quarter on y. Example: angle 90 gives x + 57.3 and y + 0.
	/// </summary>
	private void Offsettize()
	{
		offset.x = original_offset.x + (Mathf.Sin(offset_angle * Mathf.Deg2Rad) * 180f/Mathf.PI);
		offset.y = original_offset.y + (Mathf.Cos(offset_angle * Mathf.Deg2Rad) * 180f/Mathf.PI) * 0.25f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		Game_Manager gm = Game_Manager.Get_Instance();
		
		float timescale = Game_Timer.Get_Delta();
		// Without a parent tower the drone neither moves nor draws.
		if (!parent_tower) { return; }
		
		Update_Pos();
		Update_Shadow();
			
		ARM_Tower_Drone_Host dh = parent_tower as ARM_Tower_Drone_Host;
		
		if (!target)
		{
			if (logical_pos != dh.deployment_pos)
			{
				logical_pos = Vector3.MoveTowards(logical_pos, dh.deployment_pos, speed * timescale);
				
				moving = true;
			}
			else
			{
				Offsettize();
				// The orbit advances 16 degrees per second and wraps at 360.
				offset_angle += timescale * 16f;
				if (offset_angle >= 360f)
				{
					offset_angle -= 360f;
				}
				moving = false;
			}
		}
		else
		{
			Vector3 target_normal = target.logical_pos + target.offset;
			
			if (Game_Funcs.Range(logical_pos, target_normal) > 12f)
			{
				logical_pos = Vector3.MoveTowards(logical_pos, target_normal, speed * timescale);
				moving = true;
			}
			else
			{
				logical_pos = target_normal;
				Offsettize();
				offset_angle += timescale * 16f;
				if (offset_angle >= 360f)
				{
					offset_angle -= 360f;
				}
				
				if (reload_timer <= 0f)
				{
					float reload_mod = 0;
					if (parent_tower)
					{
						if (parent_tower.fire_cooloff_timer <= 0f)
						{
							reload_timer = reload + parent_tower.mod_reload;
							reload_timer += reload_mod;
					        Shoot(target);
							if (parent_tower.fire_cooloff > 0f)
							{
					        	// The shared cooloff grows by a random part of fire_cooloff, which
					        	// holds back the next shot of any drone on this tower.
					        	parent_tower.fire_cooloff_timer += (parent_tower.fire_cooloff * (Random.value * 1)) + reload_mod;
							}
						}
				    }
					
				}
				else
				{
					reload_timer -= timescale;
				}
				
				if (fire)
		    	{
					Handle_Fire(true);
		    	}
			}
		}
		
		// Apply the AQ on our own
		target_aq_timer -= timescale;
		if (target_aq_timer <= 0f)
		{
			// Search is centred on the host, so a drone chasing a target far from the host loses
			// it at the next poll.
			target = gm.level.Get_Closest_Enemy_Target(dh.logical_pos, dh.deployment_range, dh.special_min_range, true);
			target_aq_timer = target_aq_reload;
		}
	}
}
