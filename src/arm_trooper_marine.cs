/*
 * Adds a bazooka cycle to the marine; the parent tower must be an ARM_Tower_Barracks. Outside
 * bazooka mode the marine acts as a normal trooper and counts its reload down. The tower's
 * bazooka_in_use flag lets only one marine per tower wield the bazooka at a time. In bazooka mode,
 * bazooka_timer paces each phase: 1 second to wield, the shot, 1 second, a 0.6 second unwield,
 * then a return to normal with the tower's cooloff set to 6.
 */
using UnityEngine;
using System;
public class ARM_Trooper_Marine : ARM_Trooper
{
	public bool bazooka_mode = false;
	public bool bazooka_fired = false;
	public bool bazooka_unwield = false;
	public float bazooka_timer = 0;
	public string sfx_bazooka_fire;
	
	private ARM_Robot bazooka_target;

	// Use this for initialization
	void Start () 
	{
		Log.Message("Arm_Trooper_Marine::Start()");
		Base_Trooper_Start();
		bazooka_timer = ((ARM_Tower_Barracks)parent_tower).bazooka_reload;
	}
	
	void Wield_Delegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) 
	{ 
		animator.AnimationCompleted = null;
	}

	// Update is called once per frame
	void Update () 
	{
		float timer_scale = Game_Timer.Get_Delta();
		ARM_Tower_Barracks tower_ref = (ARM_Tower_Barracks)parent_tower;
		if(!bazooka_mode)
		{
			Trooper_Update();
			
			if(tower_ref.upgrade_bazooka && !in_melee && parent_tower.special_cooloff_timer <= 0 && !dying && !is_dead)
			{
				// The reload pauses while another marine of this tower holds the bazooka or the
				// level is not running.
				if(bazooka_timer > 0 && !tower_ref.bazooka_in_use && Game_Manager.Get_Instance().level.running)
				{
					bazooka_timer -= timer_scale;
				}
				
				if(bazooka_timer <= 0 && fire == false && moving == false && tower_ref.bazooka_in_use == false)
				{
					// Claiming the flag here keeps other marines of this tower from starting their
					// own bazooka cycle.
					tower_ref.bazooka_in_use = true;
					
					bazooka_mode = true;
					bazooka_fired = false;
					bazooka_unwield = false;
					bazooka_timer = 1;
					animator.Play(short_name + "_wield_bazooka");
				}
			}
		}
		else
		{
			// With no target and the marine out of position, the cycle aborts: fired is set, so it
			// ends after a 0.5 second unwield without a shot.
			if(bazooka_target == null && In_Position() == false && bazooka_unwield == false)
			{
				animator.Play(short_name + "_unwield_bazooka");
				bazooka_unwield = true;
				bazooka_fired = true;
				bazooka_timer = 0.5f;
				return;
			}
			
			if(bazooka_timer > 0)
			{
				bazooka_timer -= timer_scale;
			}
			
			if(bazooka_fired == true)
			{
				if(bazooka_timer <= 0)
				{
					if(bazooka_unwield == true)
					{
						bazooka_timer = tower_ref.bazooka_reload;
						bazooka_mode = false;
						tower_ref.bazooka_in_use = false;
						parent_tower.special_cooloff_timer = 6;
						bazooka_target = null;
					}
					else
					{
						animator.Play(short_name + "_unwield_bazooka");
						bazooka_unwield = true;
						bazooka_timer = 0.6f;
					}
					
				}
			}
			else
			{
				ARM_Level level = Game_Manager.Get_Instance().level;
				if(bazooka_target == null)
				{
					bazooka_target = level.Get_Closest_Enemy_Target(logical_pos, parent_tower.special_max_range, parent_tower.special_min_range);
				}
				
				// Until a target exists and the 1 second wield time has passed, the marine looks
				// around, turning to a random direction every 5 to 10 seconds.
				if(bazooka_target == null || bazooka_timer > 0) 
				{
					if(static_dir == false)
					{
						idle_anim_timer -= timer_scale;
						
						if(idle_anim_timer <= 0)
						{
							current_dir = (enum_dir)UnityEngine.Random.Range(1, 9);
							idle_anim_timer = 5 + (UnityEngine.Random.value * 5);
							Update_Animation("_bazooka");
						}
					}
				}
				else
				{
					if(sfx_bazooka_fire.Length > 0)
					{
						AudioController.Play(sfx_bazooka_fire);
					}
					{
						salvo_left = salvo_amount;
						salvo_delay_timer = 0;
						fire = true;
					
                        if(static_dir == false)
                        {
                            current_dir = Get_Dir_From_Angle(Game_Funcs.Angle(transform.position,bazooka_target.transform.position));
						    Update_Animation("_bazooka");
                        }
						
						// After the shot, 1 second passes before the unwield clip starts.
						bazooka_timer = 1;
						bazooka_fired = true;
	
						// sloppy, override this tower spawn
						target = bazooka_target;
						Spawn_Projectile("bazooka_rocket");
					}
				}
			}
		}
	}
}
