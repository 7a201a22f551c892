/*
 * Adds a periodic roll to the base robot. After roll_reload seconds of walking it plays a
 * roll-start clip, drops all melee attackers and switches to "_roll" clips at speed 60. After
 * roll_lifespan seconds it plays a roll-end clip and returns to speed 40. Update runs Robot_Update
 * first; the roll timers hold still while the robot is dead, dying or stunned.
 */
using UnityEngine;

public class ARM_Robot_Assaultbot : ARM_Robot
{
	public bool		rolling;
	public float	roll_timer;
	public float 	roll_lifespan = 5;
	public float 	roll_reload = 10;
	
	
	void Start ()
	{
		roll_timer = roll_reload;
	}
	
	/// <summary>
	/// Becomes the animator's completion handler when a roll starts. From then on the death clip
	/// always runs Death_Cleanup, even for a boss, and the roll-end clip allows melee again.
	/// </summary>
	void AnimationCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
	{
		if (clip.name == (short_name + "_death"))
		{
			Death_Cleanup();
		}
		
		if (is_dead || dying)
			return;
		
		
		if (clip.name == "assaultbot_N_roll_end" || clip.name == "assaultbot_S_roll_end" || clip.name == "assaultbot_E_roll_end"
			|| clip.name == "assaultbot_NE_roll_end" || clip.name == "assaultbot_SE_roll_end")
		{
			ignore_melee = false;
			Update_Animation();
		}
		else
		if (clip.name == "assaultbot_N_roll_start" || clip.name == "assaultbot_S_roll_start" || clip.name == "assaultbot_E_roll_start"
			|| clip.name == "assaultbot_NE_roll_start" || clip.name == "assaultbot_SE_roll_start")
		{
			Update_Animation();
		}
	}
	
	void Update()
	{
		float time_delta = Game_Timer.Get_Delta();
		Robot_Update();
		
		// roller bot
		if (is_dead || dying || stun_timer > 0)	// update timers
			return;
		
		if (rolling == false)
		{
			roll_timer -= time_delta;
			if (roll_timer <= 0)
			{
				rolling = true;
				ignore_melee = true;
				roll_timer = roll_lifespan;
				
				// Roll clips exist only for east-side facings, so west facings use the east clip
				// and the current FlipX mirrors them.
				enum_dir ed = current_dir;
				if (ed == enum_dir.W)
				{
					ed = enum_dir.E;
				}
				else
				if (ed == enum_dir.NW)
				{
					ed = enum_dir.NE;
				}
				else
				if (ed == enum_dir.SW)
				{
					ed = enum_dir.SE;
				}
				animator.Play(short_name + "_" + ed + "_roll_start");
				animator.AnimationCompleted = AnimationCompleted;
				animation_post_fix = "_roll";
				
				altitude = 0.1f;
				delta.y = 256;
				speed = 60;
				
				// Troopers aiming at this robot lose it as a target, and the list is emptied, so
				// no melee happens during the roll.
				foreach (ARM_Trooper t in melee_list)
				{
					if (t.melee_target == this)
					{
						t.melee_target = null;
					}
				}
				melee_list.Clear();
			}
		}
		else
		{
			// While rolling, Update_Delta and Update_Movement run in addition to Robot_Update.
			Update_Delta();
			Update_Movement();
			
			roll_timer -= time_delta;
			if (roll_timer <= 0)
			{
				rolling = false;
				roll_timer = roll_reload;
				
				enum_dir ed = current_dir;
				if (ed == enum_dir.W)
				{
					ed = enum_dir.E;
				}
				else
				if (ed == enum_dir.NW)
				{
					ed = enum_dir.NE;
				}
				else
				if (ed == enum_dir.SW)
				{
					ed = enum_dir.SE;
				}
				animator.Play(short_name + "_" + ed + "_roll_end");
				animator.AnimationCompleted = AnimationCompleted;
				
				speed = 40;
				animation_post_fix = "";
			}
		}
	}
}
