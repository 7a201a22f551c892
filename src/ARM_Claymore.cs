/*
 * Holds an armed charge that settles once its altitude reaches zero and polls for an enemy within
 * range every aq_reload seconds. When one is found, it damages every robot in range, plays its
 * sound and effect, clears the owner's claymore reference and destroys itself. If lifespan_timer
 * runs out first, it clears the reference and removes itself instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class ARM_Claymore : ARM_Spatial_Object
{
	public float speed = 20f;
	
	public Vector3 target_pos;
	public float start_altitude;
	
	/// <summary>
	/// Counts down to the next enemy poll; it reloads from aq_reload after each empty poll.
	/// </summary>
	public float aq_timer = 1f;
	public float aq_reload = 1f;
	
	public float damage = 25f;
	public float range = 100f;
	
	public string sfx_explode = string.Empty;
	public string effect_explode = string.Empty;
	
	public ARM_Trooper_Spec_Op_Marine owner;
	
	public float lifespan_timer = 30f;
	
	
	void Awake ()
	{
		logical_pos = transform.position;
	    foreach (Transform t in transform)
		{
			if (t.name == "shadow")
			{
				sprite_shadow = t.GetComponent<tk2dSprite>();
				break;
			}
		}
		
		Update_Pos();
	}
	
	void Start ()
	{
	}
	
	void Update ()
	{
		Basic_Update();
		
		// Motion stops on the ground so the charge stays where it lands.
		if (altitude <= 0f)
		{
			delta = Vector3.zero;
		}
		
		float timescale = Game_Timer.Get_Delta();
		if (aq_timer <= 0f)
		{
			ARM_Level level = Game_Manager.Get_Instance().level;
			ARM_Robot t = level.Get_Closest_Enemy_Target( logical_pos + offset, range, 0f, true);
			if (t) // There are enemies and good times
			{
				// Clears the owner's reference before the blast, since the object is destroyed
				// below.
				owner.claymore = null;
				
				List<ARM_Robot> robots = level.Get_Robots_In_Range(logical_pos + offset, range, true);
				
				foreach (ARM_Robot r in robots)
				{
					r.Take_Damage(damage);
				}
				
				if (sfx_explode.Length > 0)
				{
					AudioController.Play(sfx_explode);
				}
				
				if (effect_explode.Length > 0)
				{
					string e_string = "Effects/" + effect_explode;
					
					var prefab = Resources.Load(e_string);
				
					if (prefab != null)
					{
						GameObject explosion_object = Instantiate(prefab, new Vector3(-9999f, -9999f, -9999f), Quaternion.identity) as GameObject;
						ARM_Effect e = (ARM_Effect) explosion_object.GetComponent("ARM_Effect");
							
						e.logical_pos = logical_pos;
						e.Update_Pos();
					}
				}
				
				Destroy(this.gameObject);
				// Returning skips the lifespan step, which would otherwise touch the owner and
				// destroy the object a second time.
				return;
			}
			else
			{
				aq_timer = aq_reload;
			}
		}
		else
		{
			aq_timer -= timescale;
		}
		
		if (lifespan_timer <= 0f)
		{
			owner.claymore = null;
			Destroy(this.gameObject);
		}
		else
		{
			lifespan_timer -= timescale;
		}
	}// End Update
	
	/// <summary>
	/// Same arc solution as in ARM_Bullet: vertical speed chosen so altitude reaches zero after
	/// distance / speed seconds.
	/// </summary>
	public void Calculate_Delta()
	{
		Vector3 diff = target_pos - logical_pos;
		
		float grav = -(9.1f * mass) * 100f;
		
		float grounddis = diff.magnitude;
		delta = (diff / grounddis) * speed;
	    float msecs = grounddis / (speed);
		
	    delta.z = delta.y;
	    delta.y = (-start_altitude - 0.5f * grav * msecs * msecs) / msecs;
	}
}
