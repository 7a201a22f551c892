/*
 * Flies a hunter drone for an ARM_Tower_Hunters tower. Movement, orbiting, firing and target
 * search follow the same pattern as ARM_Drone. With the EMP detonator upgrade it also spawns a zap
 * projectile at the target, gated by its own emp_timer and the tower's special cooloff.
 */
using UnityEngine;

public class ARM_Drone_Hunter : ARM_Trooper
{
	public float offset_angle;
	
	public float target_aq_timer;
	public float target_aq_reload = 1f;
	
	public float orbit_speed;
	
	public Vector3 original_offset;
	
	/// <summary>
	/// Seconds until the next EMP zap; reset to emp_reload after a zap spawns.
	/// </summary>
	public float emp_timer = 10f;
	public float emp_reload = 10f;
	
	// Use this for initialization
	void Start ()
	{
		Log.Message("Arm_Drone_Hunter::Start()");
		offset_angle = Random.value * 360f;
		moving = false;
		
		original_offset = offset;
		
		altitude = 100f + (Random.value * 25f);
		orbit_speed = 14f + (Random.value * 8f);
		
		Offsettize();
	}
	
	/// <summary>
	/// Same elliptical orbit as ARM_Drone: radius about 57.3 on x, a quarter of that on y.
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
			
		ARM_Tower_Hunters dh = parent_tower as ARM_Tower_Hunters;
		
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
					if (parent_tower)
					{
						if (parent_tower.fire_cooloff_timer <= 0f)
						{
							reload_timer = reload + parent_tower.mod_reload;
					        Shoot(target);
							if (parent_tower.fire_cooloff > 0f)
							{
					        	// Each shot adds fire_cooloff plus up to 0.1 seconds to the
					        	// tower's shared cooloff.
					        	parent_tower.fire_cooloff_timer += parent_tower.fire_cooloff + (Random.value * 0.1f);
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
				
				if (dh.upgrade_EMP_detonators)
				{
					// emp_timer counts down only while this check fails, so a held special cooloff
					// also keeps the EMP timer running.
					if (emp_timer <= 0f && parent_tower.special_cooloff_timer <= 0f)
					{
						// The special cooloff grows before the prefab load, so a missing prefab
						// still delays the next try but leaves emp_timer unreset.
						parent_tower.special_cooloff_timer += parent_tower.fire_cooloff + (Random.value * 1);
						
						string loading_string = "Projectiles/projectile_hunter_zap";
						
						var zap_prefab = Resources.Load(loading_string);
						
						if (zap_prefab != null)
						{
							GameObject zap_object = Instantiate(zap_prefab, new Vector3(-9999f, -9999f, -9999f), Quaternion.identity) as GameObject;
							ARM_Bullet zap = zap_object.GetComponentInChildren<ARM_Bullet>();
								
							// The zap gets the tower but no shooter, so its Get_Damage uses its
							// own damage when use_own_damage is set, plus the tower's mod_damage.
							zap.parent_tower = dh;
							
							zap.altitude = altitude;
							zap.logical_pos = logical_pos + offset;
							zap.Init(target);
					
							// target_pos is written after Init, so Update_Angle aims the zap at
							// the target's centre.
							zap.target_pos = target.logical_pos + target.offset;
							zap.Update_Angle();
							
							zap.Update_Pos();
							
							emp_timer = emp_reload;
						}
					}
					else
					{
						emp_timer -= timescale;
					}
				}
			}
		}
		
		// Apply the AQ on our own
		target_aq_timer -= timescale;
		if (target_aq_timer <= 0f)
		{
			// Search is centred on the host, so a target outside deployment_range of the host is
			// dropped at the next poll.
			target = gm.level.Get_Closest_Enemy_Target(dh.logical_pos, dh.deployment_range, dh.special_min_range, true);
			target_aq_timer = target_aq_reload;
		}
	}// End Update
}
