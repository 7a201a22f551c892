/*
 * A burning phosphor patch that lasts lifespan seconds. It spawns fire effects at random points
 * around itself every 0.1 s. Each frame it drains shields at 2.5 per second from robots within
 * fire_radius, and it sets unshielded robots on fire.
 */
using UnityEngine;

using Holoville.HOTween ;
using System.Collections.Generic ;

public class ARM_Effect_Phosphor : ARM_Effect 
{
	public float fire_spawn_timer = 0.0f ;
	public float fire_radius = 40.0f ;

	public float lifespan = 6.0f ;
	public float life_timer = 6.0f ;

	public ARM_Effect_Phosphor()
	{
		
	}	
	
	
	/// <summary>
	/// This empty Awake replaces the base one, so the animator hook and the shadow lookup do not
	/// run.
	/// </summary>
	void Awake()
    {
    }


	private void Start() 
	{
		life_timer = lifespan ;
        Base_Start() ;
	}
	

	private void Update() 
	{
		float delta = Game_Timer.Get_Delta() ;

		if (triggered == false)
		{
			if (sfx.Length > 0)
			{
				AudioController.Play(sfx) ;
			}
			
			triggered = true ;

		}


		life_timer -= delta ;
		if (life_timer <= 0.0f)
		{
			Destroy(transform.gameObject) ;
			return ;
		}


		fire_spawn_timer -= delta ;
		if (fire_spawn_timer <= 0.0f)
		{
			Object effect = Resources.Load("Effects/Effect_Fire") ;	
			
			if (effect != null)
			{
				GameObject fire = Instantiate(effect, 
					new Vector3(-9999.0f, -9999.0f, -9999.0f),
					Quaternion.identity) as GameObject ;
	
	
				if (fire != null)
				{
					ARM_Effect eff = fire.GetComponent<ARM_Effect>() ;
					// The spread is a square ±fire_radius on x and y, not a circle.
					eff.logical_pos = logical_pos + new Vector3(-fire_radius + Random.value * (fire_radius * 2), -fire_radius + Random.value * (fire_radius * 2), 0.0f) ;
					eff.GetComponent<tk2dSprite>().scale = new Vector3(1 + Random.value, 1 + Random.value, 1) ;
					eff.altitude = altitude ;
					eff.Update_Pos() ;
				}
				else
					Log.Error("Unable to instantiate fire effect") ;
			}
	
			// Adding to the timer instead of resetting it keeps any overshoot. Because the timer
			// starts at 0, the first fire spawns on the first frame.
			fire_spawn_timer += 0.1f ;
		}
				
		List<ARM_Robot> robots = Game_Manager.Get_Instance().level.Get_Robots_In_Range(logical_pos, fire_radius, true) ;
		foreach (ARM_Robot rob in robots)
		{
			if (rob.shields > 0.0f)
			{
				rob.Take_Shield_Damage(delta * 2.5f) ;
			}
			else
			{
				rob.is_on_fire = true ;
				// fire_amount rises by one per frame per robot, so how much it grows depends on
				// frame rate.
				rob.fire_amount ++ ;
			}
		}
	}
}
