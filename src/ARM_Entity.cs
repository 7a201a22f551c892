/*
 * The base for damageable units. It holds hit points, armour, shields, melee stats and sound
 * names. Base_Init names the object and records the current hp, armour and shields as their
 * maxima. It also caches the animator, takes the logical position from the transform, and links
 * the shadow and Healthbar children. For that reason, stats must be set before Base_Init is
 * called.
 */
using UnityEngine;

using Holoville.HOTween ;

public class ARM_Entity : ARM_Spatial_Object 
{
	
	public float 		speed 				= 50.0f ;
	public float 		hp  				= 10.0f ;
	public int 			damage 				= 1 ;
	
	public float		melee_timer 		= 0.0f ;
	public float 		melee_ROF			= 2.0f ;
	public float 		melee_damage		= 1.0f ;
	public float 		melee_range 		= 100.0f ;
	
	
	public float		max_hp ;
	
	public float		armour = 0.0f ;
	public float		max_armour = 0.0f ;
	
	public float 		shields = 0.0f ;
	public float 		max_shields = 0.0f ;
	public float 		shield_radius = 64.0f ;
	
	public string 		fire_animation_name = "fire" ;
	public string 		animation_post_fix = string.Empty ;	

	public string 		melee_hit_effect = string.Empty ;
	
	public float 		height 				= 4 ;
	
	public int 			value 				= 0 ;
	
	public float 		healthbar_width 	= 60 ;
	
	/// <summary>
	/// This field is protected, unlike the others, so only subclasses can change it.
	/// </summary>
	protected float 	death_timer 		= 5.0f ;
	
	public string 		short_name ;
	
	private tk2dSpriteAnimationClip 	anim ;
	
	public tk2dSpriteAnimator 			animator ;

	public ARM_Healthbar				healthbar ;
	
	public float 						current_angle ;
	
	
	public string 		sfx_explode			= string.Empty ;
	public string		sfx_death			= string.Empty ;
	public string		sfx_melee			= string.Empty ;
	
	[HideInInspector]
	public enum_dir 	current_dir ;
	
	public bool			is_dead ;
	public bool 		dying = false ;

	
	public ARM_Entity()
	{
		
	}	
	
	
	private void Start() 
	{
	}
	
	
	public void Base_Init(string n)
	{
		name = n ;

			
		// The current values become the maxima. Calling Base_Init again after damage would lower
		// these maxima.
		max_shields = shields ;
		max_armour = armour ;
		max_hp = hp ;
				
		animator = GetComponent<tk2dSpriteAnimator>() ;
		
		// Logical position starts at the placed transform position.
		logical_pos = transform.position ;

		foreach (Transform child in transform)
		{
			if (child.name == "shadow")
			{
				sprite_shadow = child.GetComponent<tk2dSprite>() ;
			}
			else if (child.name == "Healthbar")
			{
				healthbar = child.GetComponent<ARM_Healthbar>() ;
				// The healthbar takes this entity as its source and scales its bars to
				// healthbar_width.
				healthbar.Init(this, healthbar_width) ;
				
				healthbar.Update_Bar() ;
			}
		}
	}

	
	/// <summary>
	/// Only the logical position changes here; the transform is not touched.
	/// </summary>
	public void Set_Pos(Vector3 p)
	{
		logical_pos = p ;
	}
}
