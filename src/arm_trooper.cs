/*
 * Runs a tower-bound trooper through deployment, movement, melee, death and respawn.
 * Base_Trooper_Start must run first: it sets hp with the tower bonus and hooks the animation event
 * that applies melee hits. Take_Damage leads to Die, which plays the death clip; Dead_Delegate
 * then marks the trooper dead, fades it out and arms the respawn timer. Trooper_Update is run
 * every frame by the subclasses. While the trooper is dead it counts those timers down; otherwise
 * it walks to the deployment point or the melee spot, then either fights or hands off to
 * Base_Update.
 */
using UnityEngine;
using System;

public class ARM_Trooper : ARM_Shooter
{
	public float resurrect_timer = 5;
	public ARM_Robot melee_target = null;
	public bool is_resurrecting = false;
	public Vector3 melee_location;
	public bool in_melee = false; // is trooper fighting currently?
	public bool ignore_melee_until_at_waypoint = false;
	public bool no_melee = false; // fly around with no weapon
	public bool is_drone = false;
	float death_time; // death_timer as it starts, for each death after a resurrect
	
	public Vector3 force_deployment_pos = Vector3.zero; // for reinforcements, since trooper needs a tower_ref to get the deployment pos, and not having one crashes

	// used to tween the fadeout
	Holoville.HOTween.Tweener tween_sprite;
	Holoville.HOTween.Tweener tween_shadow;
	

	void Start () 
	{
		Log.Message("Arm_Trooper::Start()");
		Base_Trooper_Start();
	}
	
	public void Base_Trooper_Start()
	{
		is_trooper = true;
		death_time = death_timer;
		hp = max_hp;
		// The tower's hp bonus is added only here; Resurrect later resets hp to max_hp alone.
		if(parent_tower)
		{
			hp += parent_tower.mod_hp;
		}
		Base_Init("trooper_" + short_name);
		
		// dying trooper animation is on a frame by frame basis
		animator.AnimationEventTriggered = AnimationEventTrigger;
		
		Base_Start();
	}
	
	// used for marines currently, event triggered from within unity animation, frame by frame basis
	void AnimationEventTrigger(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frame)
	{

		tk2dSpriteAnimationFrame animation_frame = clip.GetFrame(frame);
		// Only frames tagged "hit" in a clip deal damage, so hits land on the melee animation's
		// timing, not on melee_timer.
		if(animation_frame.eventInfo == "hit")
		{
			// spawn melee hit effect
			if(melee_hit_effect.Length > 0)
			{
				string path = "Effects/" + melee_hit_effect;
				UnityEngine.Object effect_prefab = Resources.Load(path);
				if(effect_prefab)
				{
					// The effect is created far off screen and then placed at the sprite's first
					// attach point through logical_pos and Update_Pos, with a small z offset.
					GameObject created = GameObject.Instantiate(effect_prefab,new Vector3(-9999,-9999,-9999),Quaternion.identity) as GameObject;
					ARM_Effect effect = created.GetComponentInChildren<ARM_Effect>();
					effect.offset = new Vector3(0,0,0.1f);
					tk2dSpriteAttachPoint sprite_attach = GetComponent<tk2dSpriteAttachPoint>();
				    Transform attach_point = sprite_attach.attachPoints[0];
					effect.logical_pos = attach_point.position;
					effect.Update_Pos();
				}
			}
		
			ARM_Upgrade upgrade = ARM_Vars.Get_Instance().Get_Upgrade_By_Id("cqb_training");
			// Each cqb_training level adds 5% of base melee damage: 10 damage at level 2 gives 10
			// + 2 * 0.5 = 11, before the tower bonus is added.
			float damage = melee_damage + (upgrade.level * (melee_damage * 0.05f));
			if(parent_tower)
			{
				damage += parent_tower.mod_melee_damage;
			}
			melee_target.Take_Damage(damage);
			// melee_target stays set here; on its next pass Trooper_Update sees the dead target,
			// drops it and removes this trooper from the robot's melee list.
			if(melee_target.hp <= 0)
			{
				in_melee = false;
				
				Game_Achievements.Get_Instance().Increase_Melee_Kills();
			}
		}
	}
	
	void Dead_Delegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) 
	{
		is_dead = true;
		dying = false;
		
		// tween to invisible instead of instantly disappearing
		Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms();
		parms.Prop("color", new Color(255, 255, 255, 0));
		parms.Ease(Holoville.HOTween.EaseType.Linear);
		// Both fades wait half of death_timer and then run for the other half. With death_timer 4,
		// the trooper stays visible for 2 seconds and is gone at 4, when Trooper_Update ends the
		// death pause.
		parms.Delay(death_timer/2);
		tween_sprite = Holoville.HOTween.HOTween.To(GetComponent<tk2dSprite>(), death_timer/2, parms);
		parms = new Holoville.HOTween.TweenParms();
		parms.Prop("color", new Color(255, 255, 255, 0));
		parms.Ease(Holoville.HOTween.EaseType.Linear);
		parms.Delay(death_timer/2);
		tween_shadow = Holoville.HOTween.HOTween.To(sprite_shadow, death_timer/2, parms);
		
		// Unhooked so that later clips finishing do not run this handler again.
		animator.AnimationCompleted = null;
		if(parent_tower)
		{
			is_resurrecting = true;
			ARM_Upgrade upgrade = ARM_Vars.Get_Instance().Get_Upgrade_By_Id("rapid_deployment");
			// Each rapid_deployment level cuts 0.4 seconds: reinforce_time 10 at level 5 gives 8.
			// This wait starts only after death_timer has run out.
			resurrect_timer = parent_tower.reinforce_time - (upgrade.level * 0.4f);
		}
	}
	
	public void Die()
	{
		// The guard makes repeated lethal hits play the death clip only once.
		if(!dying && !is_dead)
		{
			dying = true;
			if(animator)
			{
				animator.Play(short_name + "_death");
				animator.AnimationCompleted = Dead_Delegate;
			}
			if(sfx_death.Length > 0)
			{
				AudioController.Play(sfx_death);
			}
		}
	}
	
	public void Take_Damage(float d)
	{
		// Damage is ignored once dying starts, so hp cannot fall further during the death clip.
		if(dying || is_dead)
		{
			return;
		}

		float inc_damage = d;
		if(!is_drone)
		{
			ARM_Upgrade upgrade = ARM_Vars.Get_Instance().Get_Upgrade_By_Id("quality_armour");
			// For non-drones, each quality_armour level removes 4% of incoming damage: at level 5,
			// 20 damage becomes 20 * 0.8 = 16.
			float multiplier = 1.0f - (upgrade.level * 0.04f);
			inc_damage *= multiplier;
		}
		hp -= inc_damage;
		if(healthbar)
		{
			healthbar.Update_Bar();
		}
		if(hp <= 0)
		{
			Die();	
		}
	}
	
	// called when a trooper gets reinforced after death
	public void Resurrect()
	{
		is_dead = false;
		dying = false;
		is_resurrecting = false;
		// Respawning needs a parent tower: the trooper reappears at the tower's logical_pos and
		// walks back to its deployment point from there.
		logical_pos = parent_tower.logical_pos;
		Update_Pos();
		
		// Stops the fade tweens that Dead_Delegate left pending before full colour is restored.
		tween_sprite.Kill();
		tween_shadow.Kill();
		GetComponent<tk2dSprite>().color = new Color(255,255,255,255);
		sprite_shadow.color = new Color(255,255,255,255);
		hp = max_hp;
		death_timer = death_time;

		// Clearing melee_timer and melee_target means the respawned trooper starts with no target.
		melee_timer = 0;
		melee_target = null;
		Game_Achievements.Get_Instance().Increase_Marines_Fielded();
	}
	
	public void Trooper_Update()
	{	
		float timer_scale = Game_Timer.Get_Delta();
		// While dead, nothing else runs. death_timer runs out first, then resurrect_timer, and
		// only then does the trooper respawn, or get destroyed if it has no tower.
		if(is_dead)
		{
			// Resurrect sets death_timer back, so each death pauses as long.
			death_timer -= timer_scale;
			
			if(death_timer <= 0)
			{
				if(parent_tower)
				{
					if(is_resurrecting)
					{
						resurrect_timer -= timer_scale;
						if(resurrect_timer <= 0)
						{
							// resurrect and drop back to deployment position
							Resurrect();
						}
					}
				}
				else
				{
					// if we don't have a parent tower, we're gone.
					Destroy(gameObject);
					return;
				}
				
			}
			
			return;
		}

		if(dying && !is_dead)
		{
			// If the death clip was replaced or stopped before finishing, it is restarted with
			// Dead_Delegate hooked, because only that handler moves the trooper from dying to
			// dead.
			if(animator.CurrentClip.name != short_name + "_death")
			{
				Log.Error("TROOPER DYING BUT ANIMATION IS NOT RIGHT! FIXING THE HARD WAY");
				animator.Play(short_name + "_death");
				animator.AnimationCompleted = Dead_Delegate;
			}
			else if(!animator.IsPlaying(short_name + "_death"))
			{
				Log.Error("TROOPER DYING BUT ANIMATION IS NOT RIGHT! FIXING THE HARD WAY PART II");
				animator.Play(short_name + "_death");
				animator.AnimationCompleted = Dead_Delegate;
				animator.Resume();
			}
			return;
		}
		
		if(melee_target != null)
		{
			Debug.DrawLine(logical_pos,melee_location,Color.white,0.001f);
		}
		
		// move to final target
		Vector3 final_pos = Vector3.zero;
		if(parent_tower)
		{
			// The target spot is the tower's deployment point plus this trooper's own offset, so
			// troopers of one tower stand apart; troopers without a tower use force_deployment_pos
			// instead.
			final_pos = parent_tower.deployment_pos + offset;
		}
		else
		{
			final_pos = force_deployment_pos + offset;
		}
		Vector3 last_pos = logical_pos;
		if(melee_target && !ignore_melee_until_at_waypoint)
		{
			// A target that has died is dropped and removed from the robot's melee list, and any
			// salvo in progress is cancelled.
			if(melee_target.is_dead || melee_target.hp <= 0)
			{
				melee_target.Remove_Melee_Trooper(this);
				melee_target = null;
				
				// used to stop shooting mid attack
				salvo_left = 0;
				salvo_delay_timer = 0;
			}
			else
			{
				final_pos = melee_location - offset;
			}
		}
		else
		{
			in_melee = false;
		}
		
		// Within 0.1 units counts as arrived. For non-drones, speed gains 4% per stamina_training
		// level: speed 30 at level 5 becomes 36, then scaled by the frame delta.
		if(Game_Funcs.Range(logical_pos,final_pos) > 0.1)
		{
			ARM_Upgrade upgrade = ARM_Vars.Get_Instance().Get_Upgrade_By_Id("stamina_training");
			float total_speed = speed;
			if(!is_drone)
			{
				total_speed = speed + (upgrade.level * (speed * 0.04f));
			}
			logical_pos = Vector3.MoveTowards(logical_pos,final_pos,total_speed * timer_scale);
			Update_Pos();
			moving = true;
			
			// Near-equal x and y are snapped to the exact target so that In_Position's exact
			// comparison can succeed; direction and animation update only while still travelling.
			if(Mathf.Approximately(logical_pos.x,final_pos.x) && Mathf.Approximately(logical_pos.y,final_pos.y))
			{
				logical_pos.x = final_pos.x;
				logical_pos.y = final_pos.y;
			}
			else
			{
				current_dir = Get_Dir_From_Movement(last_pos);
				Update_Animation();	
			}
		}
		else
		{
			// Arrival is handled once, when moving flips to false: melee stops being ignored, and
			// a trooper with a target faces it by flipping the east-facing clip.
			if(moving)
			{
				moving = false;
				
				ignore_melee_until_at_waypoint = false;
				
				if(melee_target)
				{
					animator.Play(short_name + "_E");
					if(logical_pos.x < melee_target.logical_pos.x)
					{
						animator.Sprite.FlipX = false;
					}
					else
					{
						animator.Sprite.FlipX = true;
					}
					current_dir = enum_dir.E;
				}
				else
				{
					Update_Animation();
				}
			}
			// With no melee target the trooper falls back to Base_Update. Otherwise it swings
			// whenever melee_timer runs out, and the clip's hit frame deals the damage.
			if(melee_target == null)
			{
				Base_Update();
			}
			else
			{
				in_melee = true;
				if(melee_timer <= 0)
				{
					if(sfx_melee.Length > 0)
					{
						AudioController.Play(sfx_melee);
					}
					animator.Play(short_name + "_melee");
					if(logical_pos.x < melee_target.logical_pos.x)
					{
						animator.Sprite.FlipX = false;
					}
					else
					{
						animator.Sprite.FlipX = true;
					}
					// The swing interval is melee_ROF plus the tower's mod_melee_rof.
					float total_rof = melee_ROF;
					if(parent_tower)
					{
						total_rof += parent_tower.mod_melee_rof;
					}
					melee_timer = total_rof;
				}
				else
				{
					melee_timer -= Game_Timer.Get_Delta();
				}
			}
		}
	}
	
	void Update () 
	{	
		Trooper_Update();
	}

	public bool In_Position()
	{
		Vector3 final_pos = Vector3.zero;
		if(parent_tower)
		{
			final_pos = parent_tower.deployment_pos + offset;
		}
		else
		{
			final_pos = force_deployment_pos + offset;
		}
		Vector3 last_pos = logical_pos;
		// In melee, being within 8 units of the melee spot counts as in position; otherwise the
		// trooper must sit exactly on the spot chosen.
		if(in_melee)
		{
			final_pos = melee_location - offset;
			if(Game_Funcs.Range(final_pos,last_pos) < 8)
			{
				return true;	
			}
		}
		
		if(final_pos != last_pos)
		{
			return false;
		}
		return true;
	}

	public void Reset_Melee()
	{
	}
}
