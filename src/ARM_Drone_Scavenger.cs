/*
 * A drone that belongs to a scavenger tower. With no target it flies back to the tower's
 * deployment point and circles there; with a target it flies to the target, snaps onto it and
 * circles while it fires. Firing is limited by the drone's own reload and by cooldown timers kept
 * on the parent tower, so drones of one tower space their shots through them. Offsettize turns
 * offset_angle into an elliptical offset around original_offset, so Start has to store
 * original_offset before the first call.
 */
using UnityEngine;

public class ARM_Drone_Scavenger : ARM_Trooper {

	public float offset_angle= 0.0f ;
	public float target_aq_timer = 0.0f ;
	public float target_aq_reload = 1.0f ;

	public float orbit_speed = 0.0f;
	
	public float detcharges_timer = 10.0f ;
	public float detcharges_reload = 10.0f ;

	public Vector3 original_offset ;

	public ARM_Drone_Scavenger()
	{
		
	}	
	
	
	private void Start() 
	{
		Log.Message("Arm_Drone_Scavengers::Start()") ;
		
		// A random start angle and altitude keep drones of one tower from overlapping.
		offset_angle = Random.value * 360.0f ;
		moving = false ;
		original_offset = offset ;
		altitude = 100.0f + Random.value * 25.0f ;
		
		orbit_speed = 14.0f + Random.value * 8 ;
		
		Offsettize() ;
	}
	
	
	/// <summary>
	/// The ellipse is 57.29578 units wide on x and a quarter of that on y. For example, at 90° the
	/// offset is +57.3 on x and 0 on y, and at 0° it is 0 on x and +14.3 on y.
	/// </summary>
	private void Offsettize()
	{
		offset.x = original_offset.x + Mathf.Sin(offset_angle * Mathf.PI / 180.0f) * 57.29578f ;
		offset.y = original_offset.y + Mathf.Cos(offset_angle * Mathf.PI / 180.0f) * 57.29578f * 0.25f ;
	}
	
	private void Update() 
	{
		Game_Manager 	gm 	= Game_Manager.Get_Instance() ;
		float 	delta 		= Game_Timer.Get_Delta() ;
		
		// Without a parent tower nothing runs, not even target acquisition.
		if (parent_tower == null)
			return ;

		Update_Pos() ;
		Update_Shadow() ;
		
		ARM_Tower_Scavengers drone_tower = parent_tower as ARM_Tower_Scavengers ;
		
		
		if (target == null)
		{
			// Exact equality works here because MoveTowards lands exactly on the destination once
			// it is within one step.
			if (logical_pos != drone_tower.deployment_pos)
			{
				logical_pos = Vector3.MoveTowards(logical_pos, drone_tower.deployment_pos, speed * delta) ;
				moving = true ;
			}
			else
			{
				Offsettize() ;	
				// At 16 degrees per second, a full orbit takes 22.5 seconds.
				offset_angle += delta * 16.0f ;
			
				if (offset_angle >= 360.0f)
					offset_angle -= 360.0f ;
			
				moving = false ;
			}
		}
		else
		{
			Vector3	target_pos = target.logical_pos + target.offset ;
			
			// Beyond 12 units the drone chases the target; within 12 units it locks onto the
			// target position.
			if (Game_Funcs.Range(logical_pos, target_pos) > 12.0f)
			{
				logical_pos = Vector3.MoveTowards(logical_pos, target_pos, speed * delta) ;
				
				moving = true ;
			}
			else
			{
				logical_pos = target_pos ;
			
				Offsettize() ;	
				
				offset_angle += delta * 16.0f ;
			
				if (offset_angle >= 360.0f)
					offset_angle -= 360.0f ;
				
				
				// The reload counts down only while the drone is locked onto a target.
				if (reload_timer <= 0.0f)
				{
					if (parent_tower != null && parent_tower.fire_cooloff_timer <= 0.0f)
					{
						// The tower's mod_reload is added to each reload; the shot also waits for
						// the tower-wide fire cooloff.
						reload_timer = reload + parent_tower.mod_reload ;
					
						Shoot(target) ;
						
						if (parent_tower.fire_cooloff  > 0.0f)
						{
							// Up to 0.1 s of random jitter is added so that drones sharing the
							// tower drift out of step.
							parent_tower.fire_cooloff_timer += parent_tower.fire_cooloff + Random.value * 0.1f ;
						}
					}
				}
				else
					reload_timer -= delta ;
				
				if (fire == true)
					Handle_Fire(true) ;
					
				
				if (drone_tower.upgrade_detonation_charges == true)
				{
					// The charge waits on the drone's own timer and also on the tower's
					// special_cooloff_timer. That timer is pushed back by the tower's fire_cooloff
					// plus up to one second.
					if (detcharges_timer <= 0.0f && parent_tower.special_cooloff_timer <= 0.0f)
					{
						parent_tower.special_cooloff_timer += parent_tower.fire_cooloff + Random.value ;
					
						var 	filename 		= "Projectiles/projectile_scavenger_detonation_charge" ;
						Object	charge_prefab	= Resources.Load(filename) ;
					
						if (charge_prefab != null)
						{
							// The charge is spawned far off-screen and then placed by setting
							// logical_pos and calling Update_Pos.
							GameObject charge_object = Instantiate(charge_prefab, 
								new Vector3(-9999.0f, -9999.0f, -9999.0f),
								Quaternion.identity) as GameObject ;
	
							ARM_Bullet charge = charge_object.GetComponentInChildren<ARM_Bullet>() ;
							charge.parent_tower = drone_tower ;
							charge.altitude = altitude ;
							charge.logical_pos = logical_pos + offset ;
							
							charge.Init(target, null) ;
							charge.target_pos = target.logical_pos + target.offset ;
							charge.Update_Angle() ;
							
							charge.Update_Pos() ;

							detcharges_timer = detcharges_reload ;
						}
					}
					else
						detcharges_timer -= delta ;
				}
			}
		}

		
		target_aq_timer -= delta ;
		if (target_aq_timer <= 0.0f)
		{
			// The search is centred on the tower, not on the drone, and runs every
			// target_aq_reload seconds whether or not the drone has a target.
			target = gm.level.Get_Closest_Enemy_Target(drone_tower.logical_pos, 
				drone_tower.deployment_range,
				drone_tower.special_min_range,
				true,
				null) ;
				
			target_aq_timer = target_aq_reload ;
		}
	}
}
