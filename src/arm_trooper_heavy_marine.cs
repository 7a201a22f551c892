/*
 * Adds a grenade launcher and a wield step to the base trooper; the parent tower must be an
 * ARM_Tower_Heavy_Armoury for the cast in Update. While wield_timer runs, nothing else happens.
 * With the launcher upgrade and no melee target, gl_timer counts down. Once the marine is standing
 * still and not firing, it enters gl_mode and fires at the first enemy found while the tower's
 * shared cooloff allows. Entering or leaving melee plays a half-second wield or unwield clip
 * before Trooper_Update resumes.
 */
using UnityEngine;
using System;
public class ARM_Trooper_Heavy_Marine : ARM_Trooper
{
	public string sfx_gl_fire;
	public bool gl_mode = false;
	public bool wield = false;
	public float wield_timer = 0.0f;
	public ARM_Robot gl_target = null;
	public float gl_timer = 5;
	
	// Use this for initialization
	void Start () 
	{
		Log.Message("Arm_Trooper_Heavy_Marine::Start()");
		Base_Trooper_Start();
	}

	void GL_Delegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) 
	{ 
		animator.AnimationCompleted = null;
		gl_mode = false;
		// Runs when the grenade clip ends: the reload is special_reload plus the tower bonus, and
		// gl_mode ends only here.
		gl_timer = special_reload + parent_tower.mod_special_reload;
		gl_target = null;
	}

	// Update is called once per frame
	void Update () 
	{
		float timer_scale = Game_Timer.Get_Delta();
		ARM_Tower_Heavy_Armoury tower_ref = (ARM_Tower_Heavy_Armoury)parent_tower;
		if(wield_timer > 0)
		{
			wield_timer -= timer_scale;
		}
		else
		{
			if(melee_target == null && tower_ref.upgrade_grenade_launchers == true)
			{
				if(gl_mode == false)
				{
					gl_timer -= timer_scale;
					
					if(gl_timer <= 0)
					{
						if(moving == false && fire == false)
						{
							gl_mode = true;
						}
					}
				}
				else
				{
					if(gl_target == null)
					{
						if(fire == false && parent_tower.special_cooloff_timer <= 0.0f && moving == false)
						{
							ARM_Level level = Game_Manager.Get_Instance().level;
							// the special range increases with upgrade
							ARM_Upgrade upgrade = ARM_Vars.Get_Instance().Get_Upgrade_By_Id("grenadier_training");
							// The range grows by 10 per grenadier_training level:
							// special_max_range 100 at level 3 reaches 130.
							gl_target = level.Get_Closest_Enemy_Target(logical_pos, parent_tower.special_max_range + (upgrade.level * 10), parent_tower.special_min_range);
							
							if(gl_target) 
							{    
								animator.AnimationCompleted = GL_Delegate;
								
								current_dir = Get_Dir_From_Angle(Game_Funcs.Angle(transform.position,gl_target.transform.position));
								Update_Animation("_grenade_fire");
								
								// While this tower timer is above zero, no trooper checking
								// special_cooloff_timer starts a special shot.
								parent_tower.special_cooloff_timer = 1;
								
								string path = "Projectiles/projectile_gl";
								UnityEngine.Object grenade_prefab = Resources.Load(path);
								
								if(grenade_prefab) 
								{
									GameObject created = GameObject.Instantiate(grenade_prefab, new Vector3(-9999,-9999,-9999), Quaternion.identity) as GameObject;
									ARM_Bullet bullet = created.GetComponent<ARM_Bullet>();
									bullet.logical_pos = logical_pos;
									bullet.offset = offset;
									bullet.altitude = altitude;
									
									bullet.has_target_pos = true;
									bullet.target_pos = gl_target.logical_pos;
									
								    bullet.start_pos = logical_pos;
									bullet.start_altitude = altitude;
									
									bullet.Init(gl_target);
									
									Vector3 angles = bullet.transform.eulerAngles;
									// Each grenade gets a random spin from 0 to 360 degrees.
									angles.z = UnityEngine.Random.value * 360;
									bullet.transform.eulerAngles = angles;
									
									bullet.Update_Pos();
									bullet.Update_Angle();
									bullet.Update_Shadow();
									
									AudioController.Play(sfx_gl_fire);
									gl_target = null;
									
									Game_Achievements.Get_Instance().Increase_Grenades_Used();
								}
							}
						}
					}
				}
			}
			
			// The wield step runs only when no grenade target is pending, and Trooper_Update waits
			// until wield_timer has run out.
			if(gl_target == null)
			{
				if(melee_target)
				{
					if(wield == false)
					{
						wield_timer = 0.5f;
						wield = true;
						animator.Play(short_name + "_wield");
					}
				}
				else
				{
					if(wield == true)
					{
						wield_timer = 0.5f;
						wield = false;
						animator.Play(short_name + "_unwield");
					}
				}
			
				if(wield_timer <= 0)
				{
					Trooper_Update();
				}
			}
		}
	}
}
