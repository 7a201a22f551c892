/*
 * Moves an enemy robot along a chain of waypoints, picks a facing clip from its heading, fights
 * troopers that engage it in melee, and applies damage to shields first, then armour, then hp.
 * Init must run first: it wires the animator callbacks, creates melee_list and finds the part,
 * shadow, stun and shield children. Robot_Update runs every frame and does the work in a fixed
 * order: burning, falling, the post-death countdown, stun, shield regeneration, melee and finally
 * movement. Dying goes through Die, and usually Death_Cleanup, which sets is_dead and fades the
 * sprites. Remove then deletes the robot once death_timer runs out.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class ARM_Robot : ARM_Entity
{
	/// <summary>
	/// Set_Angle checks complex_animation first, then simple_animation, then no_ns_animations, and
	/// falls back to four-way facing when none is set.
	/// </summary>
	public bool			simple_animation;
	public bool			no_ns_animations;
	public bool			complex_animation;
	/// <summary>
	/// Flyers ignore stun and never melee. At zero hp they start falling instead of dying at once.
	/// </summary>
	public bool			is_flying;
	/// <summary>
	/// Set by Take_Damage for a flyer at zero hp. Robot_Update then runs Basic_Update each frame
	/// and calls Die once altitude reaches 0.
	/// </summary>
	public bool			is_falling;
	/// <summary>
	/// When set, Die only moves death_sequence_phase to 0 and returns before the sound, smoke,
	/// parts and debris.
	/// </summary>
	public bool			has_death_sequence;
	public bool			is_immune_to_stun;
	public bool			is_immune_to_instakill;
	public bool			is_on_fire;
	/// <summary>
	/// Counts down and spawns one fire effect each time it reaches 0, then adds 0.5, so fire
	/// effects appear twice a second.
	/// </summary>
	public float		fire_spawn_timer;
	/// <summary>
	/// Seconds of burning left, capped at 5 each frame; burning stops when it reaches 0.
	/// </summary>
	public float		fire_amount;
	
	/// <summary>
	/// Copied from each waypoint as the robot moves on to it.
	/// </summary>
	public bool			no_aim;
	public bool			ignore_melee;
	/// <summary>
	/// Robot_Update refreshes this to melee_list[0] every frame; the "hit" animation event damages
	/// it.
	/// </summary>
	public ARM_Trooper	melee_target;
	
	/// <summary>
	/// Grows by base speed times delta only, so speed_boost is not counted.
	/// </summary>
	public float		distance_moved;
	/// <summary>
	/// Seconds of stun left. While positive, the animator stays paused and Robot_Update does
	/// nothing but count it down.
	/// </summary>
	public float 		stun_timer;
	public Vector3 		reference_scale = Vector3.one;
	
	/// <summary>
	/// -1 means no death sequence has started; Die sets it to 0.
	/// </summary>
	protected int		death_sequence_phase = -1;
	protected float 	death_sequence_timer;
	/// <summary>
	/// When true, Add_Melee_Trooper does not switch to the wait clip.
	/// </summary>
	protected bool		busy;
	
	/// <summary>
	/// Subtracted from the player's life when the robot reaches an end waypoint.
	/// </summary>
	public int 			life_damage = 1;
	bool				inited;
	
	// other
	public bool			stop_movement;
	/// <summary>
	/// Added to speed while speed_boost_timer is positive, and reset to 0 when the timer expires.
	/// </summary>
	public float		speed_boost;
	public float		speed_boost_timer;
    /// <summary>
    /// A boss keeps its last death frame: AnimationCompleted skips Death_Cleanup for it.
    /// </summary>
    public bool         is_boss;

    [HideInInspector]
	public Waypoint current_waypoint;
	/// <summary>
	/// Troopers in the order they engaged. Index 0 is the one attacked, and the count picks the
	/// next slot in Get_Melee_Pos_By_Count.
	/// </summary>
	public List<ARM_Trooper>	melee_list;
	/// <summary>
	/// Init only adds to this list, so the list must already exist. The parts stay hidden until Die
	/// throws them.
	/// </summary>
	public List<ARM_Spatial_Object> part_list;
	public tk2dSprite sprite_stun;
	public tk2dSprite sprite_shield;
    /// <summary>
    /// Sprite colour taken in Init. Fade_In tweens back to it, and a fade-out waypoint tweens its
    /// alpha to 0.
    /// </summary>
    private Color base_color;
	
	void Start ()
	{
		
	}

	public void Init(string n)
	{
		// Any second call only logs, so the callbacks and lists are set up once.
		if (inited)
		{
			Log.Message("robot already initialized");
			return;
		}
		
		base_color = GetComponent<tk2dSprite>().color;
		
		Base_Init(n);
		
		animator.AnimationEventTriggered = AnimationEventTrigger;
		animator.AnimationCompleted = AnimationCompleted;
		
		melee_list = new List<ARM_Trooper>();
		
		// Children are matched by exact name; any other child is ignored.
		foreach (Transform child in transform)
		{
			if (child.name == "part")
			{
				ARM_Spatial_Object part = child.GetComponent<ARM_Spatial_Object>();
				part_list.Add(part);
				part.gameObject.SetActive(false);
			}
			else
			if (child.name == "shadow")
			{
				sprite_shadow = child.GetComponent<tk2dSprite>();
			}
			else if (child.name == "stun")
			{
				sprite_stun = child.GetComponent<tk2dSprite>();
				sprite_stun.gameObject.SetActive(false);
			}
			else if (child.name == "shields")
			{
				sprite_shield = child.GetComponent<tk2dSprite>();
			}
		
		}
		inited = true;
	}
	
	void AnimationCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
	{
		// Only the death clip matters here. For walkers this is what sets is_dead, which starts
		// the removal countdown.
		if (clip.name == (short_name + "_death"))
		{
            if (!is_boss)
    			Death_Cleanup();
		}
	}
	
	void AnimationEventTrigger(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frame)
	{
		tk2dSpriteAnimationFrame anim_frame = clip.GetFrame(frame);
		// Each frame's eventInfo string selects the action; unknown strings do nothing.
		string e = anim_frame.eventInfo;
		if (e == "shake")
		{
			Game_Manager.Get_Instance().Shake_Camera(12, 46, 2400);
		}
		else if (e == "thump")
		{
			AudioController.Play("thump");
		}
		else if (e == "stop_move")
		{
			stop_movement = true;
		}
		else if (e == "resume_move")
		{
			stop_movement = false;
		}
		else if (e == "hit")
		{
			if (melee_hit_effect.Length > 0)
			{
				// hit effect
				string s = "Effects/" + melee_hit_effect;
				Object pfb = Resources.Load(s);
				if (pfb)
				{
					// The effect is created far off screen, then moved by logical_pos and
					// Update_Pos. If the robot has an attach point, the first one's world position
					// is used instead of the robot's.
					GameObject instance = Instantiate(pfb, new Vector3(-9999,-9999,-9999), Quaternion.identity) as GameObject;
					ARM_Effect fx = instance.GetComponentInChildren<ARM_Effect>();
					fx.logical_pos = logical_pos;
					fx.offset = new Vector3(0,0,0.1f);
					fx.altitude = height / 2;
					
					tk2dSpriteAttachPoint attach = GetComponent<tk2dSpriteAttachPoint>();
					if (attach)
					{
						if (attach.attachPoints.Count > 0)
						{
							Transform child = attach.attachPoints[0];
							fx.logical_pos = child.position;
						}
						else
						{
							Log.Message("robot has no attach points");
						}
					}
					else
					{
						Log.Message("robot has no attach point at all");
					}
					fx.Update_Pos();
				}
			}

			// damage
			melee_target.Take_Damage(melee_damage);
			if (melee_target.hp <= 0)
			{
				melee_target.Reset_Melee();
				melee_list.Remove(melee_target);
				melee_target = null;
				stop_movement = false;
				if (melee_list.Count < 1)
					Update_Animation();
			}
		}
	}
	
	public void Set_Waypoint(Waypoint wp)
	{
		current_waypoint = wp;
	}
	
	/// <summary>
	/// The clip is replayed only when the facing band changes, so calling this every frame does not
	/// restart the animation. For example, no_ns at 100° gives W and at 80° gives E; the default
	/// bands map 200° to W.
	/// </summary>
	void Set_Angle(float ang)
	{
		current_angle = ang;
		
		enum_dir		d = enum_dir.NONE;
		
		if (complex_animation)
		{
			// Angles are in degrees, 0 pointing east and growing counter-clockwise, in 45-degree
			// bands.
			if (current_angle >= 22.5f && current_angle < 67.5f)
				d = enum_dir.NE;
			else if (current_angle >= 67.5f && current_angle < 112.5f)
				d = enum_dir.N;
			else if (current_angle >= 112.5f && current_angle < 157.5f)
				d = enum_dir.NW;
			else if (current_angle >= 157.5f && current_angle < 202.5f)
				d = enum_dir.W;
			else if (current_angle >= 202.5f && current_angle < 247.5f)
				d = enum_dir.SW;
			else if (current_angle >= 247.5f && current_angle < 292.5f)
				d = enum_dir.S;
			else if (current_angle >= 292.5f && current_angle < 337.5f)
				d = enum_dir.SE;
			else
				d = enum_dir.E;
		}
		else
		if (simple_animation)
		{
			// simple: for simple robots who has only one animation for each rotation
			d = enum_dir.E;
		}
		else
		if (no_ns_animations)
		{
			// no N/S: variant of NWSE, but for robots who don't have their N and S facing dirs
			if (current_angle >= 90f && current_angle < 270f)
				d = enum_dir.W;
			else
				d = enum_dir.E;
		}
		else
		{
			// default: NWSE
			if (current_angle >= 45f && current_angle < 135f)
				d = enum_dir.N;
			else if (current_angle >= 135f && current_angle < 225f)
				d = enum_dir.W;
			else if (current_angle >= 225f && current_angle < 315f)
				d = enum_dir.S;
			else
				d = enum_dir.E;
		}
		
		if (current_dir != d)
		{
			current_dir = d;
			Update_Animation();
		}
	}
	
	/// <summary>
	/// W, NW and SW reuse the E, NE and SE clips mirrored with FlipX. N and S leave FlipX as it
	/// was, and NONE plays nothing. animation_post_fix is appended to the name, for example
	/// "_roll".
	/// </summary>
	public void Update_Animation()
	{
		if (dying || is_dead)
			return;
		
		string n = short_name;
		
		switch(current_dir)
		{
		case enum_dir.N:
			animator.Play(n + "_N" + animation_post_fix);
			break;
		case enum_dir.S:
			animator.Play(n + "_S" + animation_post_fix);
			break;
		case enum_dir.W:
			animator.Play(n + "_E" + animation_post_fix);
			animator.Sprite.FlipX = true;
			break;
		case enum_dir.E:
			animator.Play(n + "_E" + animation_post_fix);
			animator.Sprite.FlipX = false;
			break;
		case enum_dir.NE:
			animator.Play(n + "_NE" + animation_post_fix);
			animator.Sprite.FlipX = false;
			break;
		case enum_dir.SE:
			animator.Play(n + "_SE" + animation_post_fix);
			animator.Sprite.FlipX = false;
			break;
		case enum_dir.NW:
			animator.Play(n + "_NE" + animation_post_fix);
			animator.Sprite.FlipX = true;
			break;
		case enum_dir.SW:
			animator.Play(n + "_SE" + animation_post_fix);
			animator.Sprite.FlipX = true;
			break;
		}
	}

	/// <summary>
	/// Fades the sprite and shadow to alpha 0 over the second half of death_timer. For example,
	/// with death_timer 2 it waits 1 s, then fades over 1 s, finishing just as Robot_Update's
	/// countdown calls Remove.
	/// </summary>
	protected void Death_Cleanup()
	{
		is_dead = true;
		
		
		TweenParms parms;
		parms = new TweenParms();
		Color col = GetComponent<tk2dSprite>().color;
		col.a = 0;
		parms.Prop("color", col);
		parms.Ease(EaseType.Linear);
		parms.Delay(death_timer / 2);
		HOTween.To(GetComponent<tk2dSprite>(), death_timer / 2, parms);
		
		parms = new TweenParms();
		col = sprite_shadow.color;
		col.a = 0;
		parms.Prop("color", col);
		parms.Ease(EaseType.Linear);
		parms.Delay(death_timer / 2);
		HOTween.To(sprite_shadow, death_timer / 2, parms);
	}
	
	public void Remove()
	{
		// Unregisters from the level's robot_list before destroying, so the level stops seeing the
		// robot.
		Game_Manager man = Game_Manager.Get_Instance();
		man.level.robot_list.Remove(this);
		Destroy(this.gameObject);
	}
	
	public void Die()
	{
		Game_Manager man = Game_Manager.Get_Instance();
		
		// Without an animator the robot is removed at once, with no payout or effects.
		if (animator == null)
		{
			Remove();
			return;
		}
		
		// The dying flag makes only the first call pay scrap and spawn effects. A falling flyer
		// that calls Die every frame on the ground runs this once.
		if (dying == false)
		{
			if (is_dead)
			{
				Log.Error("Can't die again!");
			}
			// A stun pauses the animator, so it is resumed so the death clip can play.
			if (animator.Paused)
			{
				animator.Resume();
			}

			if (sprite_stun != null)
			{
				sprite_stun.gameObject.SetActive(false);
			}
			
			if (sprite_shield != null)
			{
				sprite_shield.gameObject.SetActive(false);
			}
			
			stun_timer = 0;
			
			// The payout v is the scrap scaled by field_recovery, 3% per level (level 2 gives value
			// 10 as 10.6).
			float v = value;
			ARM_Upgrade u = ARM_Vars.Get_Instance().Get_Upgrade_By_Id("field_recovery");
			v *= 1 + 0.03f * u.level;
			
			man.Set_Scrap(man.scrap + v);
			dying = true;
			
			// Facing is read before the death clip plays, so the clip and the thrown parts keep
			// the robot's last facing.
			bool old_flip = animator.Sprite.FlipX;
			
			// update hp
			if (healthbar)
			{
				Destroy(healthbar.gameObject);
				healthbar = null;
			}
			
			// play death animation
			if (is_flying == false)
			{
				if (has_death_sequence == false)
				{
					animator.Play(short_name + "_death");
					animator.Sprite.FlipX = old_flip;
				}
				else
				{
					// start sequence
					if (death_sequence_phase < 0)
						death_sequence_phase = 0;
				}
			}
			else
			{
				Death_Cleanup();
			}
			
			// play sound
			if (death_sequence_phase >= 0)
			{
				// don't do anythin more
				return;
			}
			
			if (sfx_death.Length > 0)
				AudioController.Play(sfx_death);
			
			if (sfx_explode.Length > 0)
				AudioController.Play(sfx_explode);
			
			// cloud effect
			string s = "Effects/Effect_Smoke";
			Object pfb = Resources.Load(s);
			if (pfb)
			{
				GameObject instance = Instantiate(pfb, new Vector3(-9999,-9999,-9999), Quaternion.identity) as GameObject;
				ARM_Effect fx = instance.GetComponentInChildren<ARM_Effect>();
				fx.logical_pos = logical_pos + new Vector3(0f, -1f, 0f);
				fx.GetComponent<tk2dSprite>().scale = reference_scale;
				fx.altitude = height / 2;
				fx.Update_Pos();
			}
			
			// metal parts
			// on death
			foreach(ARM_Spatial_Object part in part_list)
			{
				tk2dSprite ps = part.GetComponent<tk2dSprite>();
				ps.FlipX = old_flip;
				if (old_flip)
				{
					Vector3 p = part.transform.position;
					p.x = -p.x;
					part.transform.position = p;
				}
				
				part.gameObject.SetActive(true);
				part.mass = 1 + Random.value * 1;
				part.delta.x = -2 + Random.value * 4;
				part.delta.y = 2 + Random.value * 2;
				part.delta.z = -2 + Random.value * 4;
				
				part.delta *= 100;
				part.altitude = part.transform.localPosition.y;
				part.transform.parent = null;
				
				part.logical_pos = logical_pos;
				
				Vector3 r = part.transform.eulerAngles;
				r.z = Random.value * 360;
				part.transform.eulerAngles = r;
				
				part.life_left = 10;
				part.Update_Pos();
				part.Fade_Away(8, 2);
			}
			// on death - create debris
			
			for(int i = 0; i < Random.Range(3, 8); i++)
			{
				s = "Effects/Effect_Debris";
				pfb = Resources.Load(s);
				if (pfb)
				{
					GameObject instance = Instantiate(pfb, new Vector3(-9999,-9999,-9999), Quaternion.identity) as GameObject;
					ARM_Effect fx = instance.GetComponentInChildren<ARM_Effect>();
					fx.logical_pos = logical_pos + new Vector3(0f, 10f, 0f);
					
					fx.altitude = 2 + Random.value * 2;
					fx.delta.x = -2 + Random.value * 4;
					fx.delta.y = 2 + Random.value * 2;
					fx.delta.z = -2 + Random.value * 4;
					fx.delta *= 100;
					fx.simulate = true;
					fx.Update_Pos();
					
					fx.life_left = 10;
					fx.Fade_Away(8, 2);
				}
			}
			
		}
	}
	
	/// <summary>
	/// Returns true only when shields stay positive after the hit, which tells Take_Damage the hit
	/// was absorbed. The loss is (d + anti_shield level) × the bullet's shield_damage_mod; for
	/// example d 10, level 2, mod 1.5 removes 18. A false return also follows when shields run out,
	/// so that same hit then reaches armour and hp in full.
	/// </summary>
	public bool Take_Shield_Damage(float d, ARM_Bullet source = null)
	{
		if (dying)
			return false;
		
		if (shields > 0)
		{
			ARM_Upgrade u = ARM_Vars.Get_Instance().Get_Upgrade_By_Id("anti_shield_technology");
			float full_damage = d + u.level;
			if (source)
			{
				shields -= full_damage * source.shield_damage_mod;
			}
			else
			{
				shields -= full_damage;
			}
			
			if (shields > 0)
			{
				Color col = sprite_shield.color;
				
				// Each absorbed hit brightens the shield by d/100 alpha. Robot_Update then eases
				// it back down to 0.75.
				col.a += d / 100f;
				if (col.a > 1)
					col.a = 1;
				
				sprite_shield.color = col;
				
				if (healthbar)
				{
					healthbar.Update_Bar();
				}
				return true;
			}
			else
			{
				if (sprite_shield.gameObject.activeSelf)
				{
					sprite_shield.gameObject.SetActive(false);
				}
			}
		}
		
		return false;
	}
	
	public void Take_Damage(float d, ARM_Bullet source = null, bool ignore_armour = false, bool ignore_shields = false)
	{
		if (dying)
			return;
		
		// While shields hold, the hit never reaches armour or hp, unless it ignores shields.
		if (!ignore_shields && Take_Shield_Damage(d, source))
			return;
		
		
		// Armour loses (d + anti_armour level) × 0.75, or d × 0.5 for an ignore_armourbuster
		// bullet, then × armour_damage_mod. For example d 8, level 4 removes 9. hp is untouched
		// while armour stays positive, and the hit that breaks it also takes its full d from hp.
		if (armour > 0 && !ignore_armour)
		{
			ARM_Upgrade u = ARM_Vars.Get_Instance().Get_Upgrade_By_Id("anti_armour_technology");
			float full_damage = (d + u.level) * 0.75f;
			
			if (source && source.ignore_armourbuster)
			{
				full_damage = d * 0.5f;
			}
			
			if (source)
			{
				armour -= full_damage * source.armour_damage_mod;
			}
			else
			{
				armour -= full_damage;
			}
			
			if (healthbar)
			{
				healthbar.Update_Bar();
			}
			
			if (armour > 0)
				return;
		}
		
		hp -= d;
		
		if (hp <= 0)
		{
			// hp is clamped at 0. Flyers start falling; walkers die at once.
			hp = 0;
			if (is_flying)
			{
				is_falling = true;
				simulate = true;
				animator.Stop();
			}
			else
			{
				Die();
			}
		}
		
		if (healthbar)
		{
			healthbar.Update_Bar();
		}
	}
	
	// melee stuff
	public void Add_Melee_Trooper(ARM_Trooper trooper)
	{
		
		// The first trooper to engage switches the robot to its wait clip, facing that trooper;
		// later troopers only join the list.
		if (melee_list.Count < 1 && !busy)
		{
			animator.Play("" + short_name + "_wait");
			if (trooper.logical_pos.x < logical_pos.x)
			{
				animator.Sprite.FlipX = true;
			}
			else
			{
				animator.Sprite.FlipX = false;
			}
		}
		
		melee_list.Add(trooper);
	}
	
	public void Remove_Melee_Trooper(ARM_Trooper trooper)
	{
		melee_list.Remove(trooper);
		
		// Comparing a Unity object with false is true when it is null or destroyed. So the walking
		// clip returns once no attacker or no target remains.
		if (melee_list.Count < 1 || melee_target == false)
		{
			Update_Animation();
		}
	}
	
	public Vector3 Get_Melee_Pos_By_Count(float range, Vector3 pos)
	{
		// The slot depends on how many troopers are already listed, and side is -1 when pos is
		// left of the robot. For example, count 2, range 40 and pos to the right give (36, 10, 0).
		// A count of 0 or above 5 gives (range × side, 0, 0).
		Vector3 r;
		float side = 1;
		
		if (pos.x < logical_pos.x)
		{
			side = -1;
		}
		
		if (melee_list.Count == 1)
		{
			r = new Vector3(-1 * side, 0, 0) * range;
		}
		else
		if (melee_list.Count == 2)
		{
			r = new Vector3(0.9f * side, 0.25f, 0) * range;
		}
		else
		if (melee_list.Count == 3)
		{
			r = new Vector3(-0.9f * side, 0.25f, 0) * range;
		}
		else
		if (melee_list.Count == 4)
		{
			r = new Vector3(0.9f * side, -0.25f, 0) * range;
		}
		else
		if (melee_list.Count == 5)
		{
			r = new Vector3(-0.9f * side, -0.25f, 0) * range;
		}
		else
		{
			r = new Vector3(1 * side, 0, 0) * range;
		}
		
		return logical_pos + offset + r;
	}
	
	public void Stun(float amount)
	{
		// Stun is ignored while dying, for flyers, for immune robots and while shields are up.
		if (dying || is_dead)
			return;
		
		if (is_flying || is_immune_to_stun)
			return;
		
		if (shields > 0)
			return;
		
		// Pausing and the achievement happen only when a fresh stun starts.
		if (amount > 0 && stun_timer <= 0)
		{
			animator.Pause();
			sprite_stun.gameObject.SetActive(true);
			
			Game_Achievements.Get_Instance().Increase_Stuns();
		}
		
		float multi = 1;
		
		if (armour > 0)
			multi = 0.5f;
		
		// Time is added only when the remaining stun is below amount, and armour halves it. With
		// armour up and amount 3: 0 becomes 1.5, then 4.5; a third call adds nothing.
		if (stun_timer < amount)
			stun_timer += amount * multi;
		return;
	}
	
	void Update()
	{
		Robot_Update();
	}
	
	/// <summary>
	/// Tweens the sprite, shadow and shield back to base_color, shows the health bar again and
	/// clears fading_away, so fire effects can spawn again.
	/// </summary>
	public void Fade_In(float timer = 1)
	{
		TweenParms parms;
		
		parms = new TweenParms();
		parms.Prop("color", base_color);
		parms.Ease(EaseType.Linear);
		HOTween.To(this.GetComponent<tk2dSprite>(), timer, parms);
		
		HOTween.To(sprite_shadow, timer, parms);
		
		if (sprite_shield)
		{
			HOTween.To(sprite_shield, timer, parms);
		}
		
		healthbar.gameObject.SetActive(true);
		
		fading_away = false;
	}
	
	public void Robot_Update()
	{
		Game_Manager man = Game_Manager.Get_Instance();
		
		float delta = Game_Timer.Get_Delta();
		
		// Burning, falling and the post-death countdown run before the early return, so they
		// continue while the robot is dying.
		if (is_on_fire)
		{
			fire_spawn_timer -= delta;
			
			if (fire_spawn_timer <= 0 && fading_away == false)
			{
				// create fire
				Object o = Resources.Load("Effects/Effect_Fire");
				if (o)
				{
					GameObject go = Instantiate(o, new Vector3(-9999,-9999,-9999), Quaternion.identity) as GameObject;
					if (go)
					{
						ARM_Effect fire = go.GetComponent<ARM_Effect>();
						fire.logical_pos = logical_pos;
						fire.altitude = altitude;
						fire.parent_object = this.transform;
					}
					else
					{
						Log.Error("Unable to instantiate fire effect");
					}
				}
				fire_spawn_timer += 0.5f;
			}
			
			fire_amount -= delta;
			if (fire_amount > 5)
				fire_amount = 5;
			
			if (fire_amount <= 0)
			{
				is_on_fire = false;
			}
			
			if (!is_dead && !dying)
			{
				
				// Armour cuts burn damage to 0.005×. Pyrotechnics adds 2% per level, but not while
				// shields are up; for example level 5 with no armour or shields burns 1.1 per
				// second.
				float m = 1;
				
				if (armour > 0)
					m = 0.005f;
				
				ARM_Upgrade u = ARM_Vars.Get_Instance().Get_Upgrade_By_Id("pyrotechnics");
				float d = 1 + u.level * 0.02f;
				
				if (shields > 0)
				{
					d = 1;
				}
				
				Take_Damage((d * m) * delta, man.dummy_flame);
				
				if (hp <= 0)
				{
					Game_Achievements.Get_Instance().Increase_Flamer_Kills();
				}
			}
		}
		
		if (is_falling)
		{
			Basic_Update();
			
			if (altitude <= 0)
			{
				Die();
			}
		}
		
		// boom
		if (is_dead)
		{
			// death_timer only counts down after Death_Cleanup sets is_dead, and Remove runs at 0.
			death_timer -= delta;
			if (death_timer <= 0)
			{
				Remove();
			}
		}
		
		if (dying || is_falling)
			return;
		
		// stun
		if (stun_timer > 0)
		{
			stun_timer -= delta;
			if (stun_timer <= 0)
			{
				Stop_Stun();
			}
			return;
		}
		
		// Shields regrow 1 per second up to max_shields, but only while still above 0. The
		// shield's alpha decays 0.02 per second down to 0.75.
		if (max_shields > 0 && shields > 0)
		{
			shields += delta;
			
			if (shields > max_shields)
				shields = max_shields;
			
			Color col = sprite_shield.color;
			if (col.a > 0.75f)
			{
				col.a -= delta * 2 / 100;
				if (col.a < 0.75f)
					col.a = 0.75f;
					
				sprite_shield.color = col;
			}
				
				
		}
		
		
		// melee
		if (melee_list.Count < 1 && melee_target)
		{
			melee_target = null;
		}
		
		if (melee_list.Count > 0 && !is_flying)
		{
			melee_target = melee_list[0];
			
			// An attack needs the timer spent and the trooper engaged and in position. The clip
			// faces the trooper, and melee_ROF sets the wait; the return keeps the robot standing.
			if (melee_timer <= 0 && melee_target.in_melee == true)
			{
				if (melee_target.In_Position())
				{
					// melee sound
					if (sfx_melee.Length > 0)
						AudioController.Play(sfx_melee);
					
					animator.Play("" + short_name + "_melee");
					
					if (logical_pos.x < melee_target.logical_pos.x)
					{
						animator.Sprite.FlipX = false;
					}
					else
					{
						animator.Sprite.FlipX = true;
					}
					
					melee_timer = melee_ROF;
				}
			}
			else
			{
				melee_timer -= Game_Timer.Get_Delta();
			}
			
			return;
		}
		
		if (speed_boost_timer > 0)
        {
            speed_boost_timer -= delta; 
            if (speed_boost_timer <= 0)
            {
                speed_boost = 0;
            }
        }
        
					
		// update movement	
		if (current_waypoint != null && stop_movement == false)
		{
			
			Vector3 target_pos = current_waypoint.transform.position;
			Vector3 old_pos = logical_pos;
			// MoveTowards never overshoots, so exact equality with target_pos means arrival. For
			// example speed 40, boost 80 and delta 0.5 allow up to 60 units this frame.
			logical_pos = Vector3.MoveTowards(logical_pos, target_pos, (speed + speed_boost) * delta);
			
			distance_moved += delta * speed;
			if (logical_pos == target_pos)
			{
				// On arrival at a non-final waypoint, the robot moves on to the next one, copies
				// its no_aim, and applies any fade-out or fade-in.
				if (current_waypoint.end == false)
				{
					Set_Waypoint(current_waypoint.next_waypoint);
					
					no_aim = current_waypoint.no_aim;
					
					if (current_waypoint.fade_out)
					{
						// fade out
						TweenParms parms;
						
						parms = new TweenParms();
						Color col = base_color;
						col.a = 0;
						parms.Prop("color", col);
						parms.Ease(EaseType.Linear);
						HOTween.To(this.GetComponent<tk2dSprite>(), 1, parms);
						
						HOTween.To(sprite_shadow, 1, parms);
						
						if (sprite_shield)
						{
							HOTween.To(sprite_shield, 1, parms);
						}
						
						healthbar.gameObject.SetActive(false);
						fading_away = true;
					}
					else
					if (current_waypoint.fade_in)
					{
						Fade_In();
					}
					
				}
				else
				{
					// DONE!
					man.Set_Life(man.life - life_damage);
					Remove();
					
					if (man.tween_life != null)
					{
						man.tween_life.Complete();
					}
					TweenParms parms;
					parms = new TweenParms();
					parms.Prop("color", new Color(255, 0, 0, 255));
					parms.Prop("scale", new Vector3(2, 2, 2));
					parms.Ease(EaseType.Linear);
					man.tween_life = HOTween.From(man.text_life.GetComponent<tk2dTextMesh>(), 0.25f, parms);
					
					if (man.life < 1)
					{
						man.Game_Over();
					}
					return;
				}
			}
			else
			{
				Vector2 v1 = target_pos - old_pos;
				Vector2 v2 = new Vector2(1, 0);
				// Vector2.Angle only returns 0 to 180. Cross with (1, 0) has z = -v1.y, so a
				// downward heading is mapped to 360 - angle; for example (0, -1) gives 90, then
				// 270, which is S.
				float angle = Vector2.Angle(v1, v2);
				
				if (Vector3.Cross(v1, v2).z > 0)
				{
					angle = 360 - angle;
				}
				
				Set_Angle(angle);
			}
		}
		
		// Position and shadow are refreshed only when stun, melee and the end waypoint have not
		// returned earlier.
		Update_Pos();
		Update_Shadow();
	}

	public void Stop_Stun()
	{
		// Clears the stun and resumes the animator; the Captainbot's beam calls this on the robots
		// it boosts.
		stun_timer = 0;
		animator.Resume();
		if (sprite_stun != null)
		{
			sprite_stun.gameObject.SetActive(false);
		}
	}
}
