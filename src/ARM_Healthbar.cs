/*
 * A healthbar drawn from child sprites. Init finds the sprites by name, links the entity, and
 * scales every bar to the given width. Update_Bar reads the entity's current and maximum shields,
 * armour and hp. It shows the shield or armour bar only while that value is partly used, and sizes
 * each bar as a fraction of width. The hp bar is coloured from red through yellow to green. The hp
 * bar and its base are hidden when hp is full or zero and neither extra bar is shown.
 */
using UnityEngine;

public class ARM_Healthbar : MonoBehaviour 
{
	
	private tk2dSprite	gfx_base ;
	
	private tk2dSprite	gfx_armour_base ;
	private tk2dSprite	gfx_shield_base ;
	
	private tk2dSprite	gfx_bar ;
	
	private tk2dSprite	gfx_armour_bar ;
	private tk2dSprite	gfx_shield_bar ;
	
	private ARM_Entity 	source ;
	
	private float		width 			= 40.0f ;

	void Start () 
	{
	}
	
	public void Init(ARM_Entity ent, float pwidth) 
	{
		foreach (Transform child in transform)
		{
			if (child.name == "Sprite_base")
			{
				gfx_base = child.GetComponent<tk2dSprite>() ;
			}
			else if (child.name == "Sprite_armour_base")
			{
				gfx_armour_base = child.GetComponent<tk2dSprite>() ;
			}
			else if (child.name == "Sprite_shield_base")
			{
				gfx_shield_base = child.GetComponent<tk2dSprite>() ;
			}
			else if (child.name == "Sprite_bar")
			{
				gfx_bar = child.GetComponent<tk2dSprite>() ;
			}
			else if (child.name == "Sprite_armour_bar")
			{
				gfx_armour_bar = child.GetComponent<tk2dSprite>() ;
			}
			else if (child.name == "Sprite_shield_bar")
			{
				gfx_shield_bar = child.GetComponent<tk2dSprite>() ;
			}
		}
		
		source = ent ;
		width = pwidth ;
		
		// Sprite_base and Sprite_bar are read here without a null check, so they must exist.
		// Armour and shield sprites are optional.
		Vector3 adjust = gfx_base.scale ;
		adjust.x = width ;
		gfx_base.scale = adjust ;
		
		gfx_bar.scale = gfx_base.scale ;
		
		if (gfx_armour_bar != null)
		{
			gfx_armour_bar.scale = gfx_base.scale ;
			if (gfx_armour_base != null)
			{
				gfx_armour_base.scale = gfx_base.scale ;
			}
		}
		
		if (gfx_shield_bar != null)
		{
			gfx_shield_bar.scale = gfx_base.scale ;			
			if (gfx_shield_base != null)
			{
				gfx_shield_base.scale = gfx_base.scale ;
			}
		}
		
		Update_Bar() ;
	}
	
	public void Update_Bar() 
	{
		// Logging does not return; the next lines still read source.
		if (source == null)
		{
			Log.Error("healthbar with no source") ;
		}
		
		bool	have_shields 	= false ;
		bool	have_armour 	= false ;
		
		// Shields count only when strictly between 0 and max. For example, with max 0, shields of
		// 0 take the first branch and stay hidden.
		if (source.shields >= source.max_shields || source.shields <= 0.0f)
		{
			have_shields = false ;
		}
		else if (source.max_shields > 0.0f)
		{
			have_shields = true ;
		}


		if (have_shields == true)
		{
			if (gfx_shield_bar == null)
			{
				// The healthbar is a child of the entity, so the parent's name identifies that
				// entity.
				Log.Error(
					"Entity " + 
					base.transform.parent.name +
					" has shields but not shield bar") ;
			}
			else
			{
				gfx_shield_bar.renderer.enabled = true ;
				
				if (gfx_shield_base != null)
				{
					gfx_shield_base.renderer.enabled = true ;
				}
				
				// For example, 30 of 60 shields on a bar 60 wide gives a width of 30.
				float w = source.shields / source.max_shields ;
				// The hp bar's scale supplies the y and z values; only x is changed.
				Vector3 adjust = gfx_bar.scale ;
				adjust.x = width * w ;
			
				gfx_shield_bar.scale = adjust ;
			}
		}
		else
		{
			if (gfx_shield_bar != null)
			{
				gfx_shield_bar.renderer.enabled = false ;
				if (gfx_shield_base != null)
				{
					gfx_shield_base.renderer.enabled = false ;
				}
			}
		}


		if (source.armour >= source.max_armour || source.armour <= 0.0f)
		{
			have_armour = false ;
		}
		else if (source.max_armour > 0.0f)
		{
			have_armour = true ;
		}

		if (have_armour == true )
		{
			if (gfx_armour_bar == null)
			{
				Log.Error(
					"Entity " + 
					base.transform.parent.name +
					" has armour but not armour bar") ;
			}
			else
			{
				gfx_armour_bar.renderer.enabled = true ;
				if (gfx_armour_base != null)
				{
					gfx_armour_base.renderer.enabled = true ;
				}
				
				float w = source.armour / source.max_armour ;
				Vector3 adjust = gfx_bar.scale ;
				adjust.x = width * w ;
			
				gfx_armour_bar.scale = adjust ;
			}
		}
		else
		{
			if (gfx_armour_bar != null)
			{
				gfx_armour_bar.renderer.enabled = false ;
				if (gfx_armour_base != null)
				{
					gfx_armour_base.renderer.enabled = false ;
				}
			}
		}



		// This uses exact float equality with max_hp, so even a tiny loss shows the bar.
		if ((source.hp == source.max_hp || source.hp <= 0.0f)
			&& have_armour == false
			&& have_shields == false)
		{
			gfx_bar.renderer.enabled = false ;
		}
		else
		{
			gfx_bar.renderer.enabled = true ;
				
			// Example: with max_hp 10, threshold is 5. At hp 7.5, the colour is halfway from
			// yellow to green, since (7.5−5)/5 is 0.5. At hp 2.5, the colour is halfway from red
			// to yellow, since 2.5/5 is 0.5.
			float w = source.hp / source.max_hp ;
			float threshold = source.max_hp / 2.0f ;
		
			Vector3 adjust = gfx_bar.scale ;
			adjust.x = width * w ;
			gfx_bar.scale = adjust ;
			
			if (w > 0.5f)
			{
				gfx_bar.color = Color.Lerp(Color.yellow, Color.green, (source.hp-threshold) / (source.max_hp-threshold)) ;
			}
			else
			{
				gfx_bar.color = Color.Lerp(Color.red, Color.yellow, source.hp / (source.max_hp-threshold)) ;
			}
		}
		
			
		// The base background is shown or hidden together with the hp bar.
		gfx_base.renderer.enabled = gfx_bar.renderer.enabled ;
	}
	
}
