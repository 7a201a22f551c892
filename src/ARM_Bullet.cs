/*
 * Moves a projectile toward a robot or a fixed point and resolves its hit as damage, stun, burning
 * or repair. Init stores the target and picks a mode: a build-up delay counted down in Update, an
 * instant hit handled at once by Instant_Handler (with chained links to nearby enemies), or a
 * travelling shot that either homes on the target or flies a ballistic arc from Calculate_Delta.
 * Damage comes from Get_Damage, which adds the bullet's or shooter's damage to the tower modifier,
 * and each round type then multiplies it. Detonate spawns the shockwave, hit and explosion
 * effects, and Handle_Death credits achievement counters by the bullet's name.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class ARM_Bullet : ARM_Spatial_Object
{
	/// <summary>
	/// Units per second, scaled by Game_Timer's delta, both for homing movement and for the arc
	/// length in Calculate_Delta.
	/// </summary>
	public float speed = 500f;
	/// <summary>
	/// Set by Init; chained links have it written directly by the bullet that spawns them.
	/// </summary>
	private ARM_Robot target;
	
	public float own_damage = 1f;
	/// <summary>
	/// When true, own_damage replaces the shooter's damage in Get_Damage; the tower modifier is
	/// still added.
	/// </summary>
	public bool use_own_damage;
	public float own_stun;
	public float splash_range;
	/// <summary>
	/// Makes a travelling bullet refresh target_pos and its arc every frame, and makes a ground
	/// burst also damage the target directly, on top of the splash.
	/// </summary>
	public bool damage_to_original_target;
	
	public bool is_instant;
	/// <summary>
	/// Divisor that turns the distance to the target into the sprite's x scale in
	/// Update_Instant_Gfx.
	/// </summary>
	public float instant_scale = 1f;
	public bool no_angle_update;
	public bool no_seek;
	public bool damage_to_all_near;
	
	public bool ignite;
	public float ignite_amount;
	
	public Vector3 target_pos = Vector3.zero;
	public bool has_target_pos;
	
	public string hit_animation = string.Empty;
	public float hit_animation_random_radius;
	public float hit_animation_random_angle;
	
	public string explosion_animation = string.Empty;
	public bool explode_when_ground_hit;
	
	public bool set_angle_once;
	private bool angle_set;
	public bool lock_angle = true;
	
	public bool ignore_armour;
	
	public bool HE_round;
	
	public bool AP_round;
	public float AP_mod = 5f;
	
	public bool EMP_round;
	public float EMP_mod = 2f;
	
	public bool no_shield_damage;
	public bool no_armour_damage;
	
	public bool instakill;
	public bool acid_warhead;
	
	public bool repair;
	public float repair_value = 10f;
	
	public Vector3 target_offset = Vector3.zero;
	
	public bool is_zap;
	public bool ignore_shieldbuster;
	public bool ignore_armourbuster;
	
	/// <summary>
	/// Total number of robots an instant chain may hit, counting the first; the chain loop in Init
	/// starts at 1.
	/// </summary>
	public int chains_left = 1;
	/// <summary>
	/// Shared by reference with every link spawned from this bullet, so all links extend the same
	/// exclusion list.
	/// </summary>
	public List<ARM_Robot> chain_ignore_list = new List<ARM_Robot>();
	
	public Vector3 start_pos;
	/// <summary>
	/// Height the shot starts at; the homing path lerps from it and Calculate_Delta solves the arc
	/// from it.
	/// </summary>
	public float start_altitude;
	
	public float armour_damage_mod = 1f;
	public float shield_damage_mod = 1f;
	public string sfx_hit;
	
	/// <summary>
	/// Top of the target, written by Update_Instant_Gfx; instant hits place the shockwave and hit
	/// effect here.
	/// </summary>
	public Vector3 hit_location = Vector3.zero;
	
	public Emitter emitter;
	public string emitter_str = string.Empty;
	
	public ARM_Tower parent_tower;
	public ARM_Shooter parent_shooter;
	
	public ARM_Shockwave shockwave;
	
	public bool shake_camera;
	
	public ARM_Effect effect_on_armour_hit;
	public ARM_Effect effect_on_HE_round;
	
	/// <summary>
	/// Seconds of delay before an instant hit lands; while building_up is set, Update counts
	/// build_up_timer down and keeps stretching the beam.
	/// </summary>
	public float build_up;
	public float build_up_timer;
	public bool building_up;
	/// <summary>
	/// Finds the child named "shadow" for shadow updates, then loads the trail from Resources under
	/// "Particles/". The trail is spawned far off-screen and attached through its parent field; a
	/// missing prefab only logs a warning and leaves emitter unset.
	/// </summary>
	private void Start ()
	{
		foreach (Transform t in transform)
		{
			if (t.name == "shadow")
			{
				sprite_shadow = t.GetComponent<tk2dSprite>();
				
				break;
			}
		}
		
		if (emitter_str != string.Empty)
		{
			string loading_string = "Particles/" + emitter_str;
			
			var prefab = Resources.Load(loading_string);
			
			if (prefab != null)
			{
				GameObject emitter_object = Instantiate(prefab, new Vector3(-9999f, -9999f, -9999f), Quaternion.identity) as GameObject;
				Emitter e = (Emitter) emitter_object.GetComponent("Emitter");
				e.parent = this.gameObject;
					
				emitter = e;
			}
			else
			{
				Log.Warning("Particle system " + emitter_str + " not found for bullet " + this.name);
			}
		}
	}
	
	/// <summary>
	/// Sums the base damage and the tower's mod_damage. Example: use_own_damage false, shooter
	/// damage 10, tower mod_damage 2 gives 12. An instakill bullet against an immune target returns
	/// 0 whatever the sum.
	/// </summary>
	private float Get_Damage()
	{
		float own_dmg = 0f;
		
		if (use_own_damage)
		{
			own_dmg += own_damage;
		}
		else if (parent_shooter)
		{
			own_dmg += parent_shooter.damage;
		}
		if (parent_tower)
		{
			own_dmg += parent_tower.mod_damage;
		}
		if (target && target.is_immune_to_instakill && instakill)
		{
			return 0f;
		}
		
		return own_dmg;
	}
	
	/// <summary>
	/// own_stun plus the shooter's stun_amount, when a shooter is set.
	/// </summary>
	private float Get_Stun()
	{
		float own_s = own_stun;
		
		if (parent_shooter)
		{
			own_s += parent_shooter.stun_amount;
		}
		
		return own_s;
	}
	
	/// <summary>
	/// Stretches an instant beam from its own point at its altitude to the top of the target,
	/// stopping short of a raised shield by half its radius. Example: distance 200, shield_radius
	/// 40, instant_scale 2 gives an x scale of (200 - 20) / 2 = 90.
	/// </summary>
	public void Update_Instant_Gfx()
	{
		if (!target) { return; }
		
		float new_scale = Game_Funcs.Range(logical_pos + new Vector3(0f, altitude, 0f),
			target.logical_pos + new Vector3(0f, target.altitude + target.height, 0f));
		
		if (target.shields > 0)
		{
			new_scale -= (target.shield_radius / 2f);
		}
		
		Vector3 temp_scale = transform.localScale;
		temp_scale.x = new_scale / instant_scale;
		transform.localScale = temp_scale;
		
		hit_location = target.transform.position + new Vector3(0f, target.height, 0f);
		Update_Angle();
	}
	
	public void Instant_Handler(ARM_Robot t, ARM_Shooter ps = null)
	{
		// Works on the target field, so target must already be set before this call.
		Update_Instant_Gfx();
		
		if (fading_away)
		{
			HOTween.To (GetComponent<tk2dSprite>(), 0.25f, new TweenParms().Prop("color", new Color(1f,1f,1f,0f)).Ease(EaseType.EaseInQuart));
		}
		
		// A shielded target gets the shield-hit animation, which skips the random shift and
		// rotation.
		if (target.shields > 0f)
		{
			Detonate(true);
		}
		else
		{
			Detonate(false);
		}
		
		// Repair clears stun, then restores hp up to max_hp; only a target already at full hp gets
		// armour, capped at max_armour and only if it has armour at all.
		if (repair)
		{
			target.Stop_Stun();
			if (target.hp >= target.max_hp)
			{
				if (target.max_armour > 0)
				{
					target.armour += repair_value;
					if (target.armour > target.max_armour)
					{
						target.armour = target.max_armour;
					}
				}
			}
			else
			{
				target.hp += repair_value;
				if (target.hp > target.max_hp)
				{
					target.hp = target.max_hp;
				}
			}
		}
		else
		{
			// These flags make the shot do nothing at all against a shielded or armoured target,
			// including no stun.
			if (no_shield_damage && target.shields > 0) { return; }
			if (no_armour_damage && target.armour > 0) { return; }
			
			float multi = 1f;
			if (EMP_round && target.shields > 0f)
			{
				multi *= EMP_mod;
			}
			if (instakill && !target.is_immune_to_instakill)
			{
				multi *= 10f;
			}
			if (acid_warhead)
			{
				float a_multi = 1f;
				// The multiplier grows with remaining health. Example: armour 50 and hp 50 out of
				// 100 and 100 gives 1 + 0.5 × 3 = 2.5; a full-health target gets 4.
				a_multi += (((target.armour + target.hp) / (target.max_armour + target.max_hp)) * 3f);
				multi *= a_multi;
			}
			float dmg = Get_Damage();
			if (is_zap)
			{
				// Zap damage rises by one point per level of the "engineering" upgrade.
				ARM_Upgrade zap_better = ARM_Vars.Get_Instance().Get_Upgrade_By_Id("engineering");
				dmg += zap_better.level;
			}
			target.Take_Damage(dmg * multi, this, ignore_armour);
			
			// A killed target only counts towards achievements; a survivor is stunned instead.
			if (target.hp <= 0)
			{
				this.Handle_Death(target);
			}
			else
			{
				target.Stun(this.Get_Stun());
			}
		}// End if-else, if regular
	}// End Instant_Handler
	
	public void Init(ARM_Robot t, ARM_Shooter ps = null)
	{
		// parent_shooter must be set for chaining, because the loop below reads its range and
		// calls its Spawnize.
		target = t;
		parent_shooter = ps;
		
		// lock_angle makes Update_Angle aim only once for the whole flight.
		if (lock_angle)
		{
			set_angle_once = true;
		}
		
		// A build-up defers everything; Update calls Instant_Handler once the timer expires.
		if (build_up > 0f)
		{
			building_up = true;
			build_up_timer = build_up;
		}
		else
		{
			if (is_instant)
			{
				Game_Manager gm = Game_Manager.Get_Instance();
				
				// The target is hit first; each further pass is one link. When the tower can chain,
				// it looks for the nearest enemy within half the shooter's range of the target that
				// is not already on chain_ignore_list. The list is shared with every spawned link
				// and takes each robot hit, so no robot is hit twice in one chain, and the loop
				// stops early when no new target is found.
				Instant_Handler(t, ps);
				for (int i=1; i<chains_left; i++)
				{
					if (parent_tower)
					{
						if (parent_tower.max_chain > 1)
						{
							chain_ignore_list.Add(target);
							Vector3 next_pos = target.logical_pos + target.offset;
							
							ARM_Robot next_target = gm.level.Get_Closest_Enemy_Target(next_pos, parent_shooter.range / 2f, 0f, false, chain_ignore_list);
							
							if (next_target)
							{
								// Each link is a fresh bullet of the shooter's type, placed at
								// next_pos and resolved immediately through its own
								// Instant_Handler.
								ARM_Bullet next_bullet = parent_shooter.Spawnize(parent_shooter.bullet_name);
								if (next_bullet)
								{
									next_bullet.logical_pos = next_pos;
									next_bullet.target = next_target;
									next_bullet.chain_ignore_list = chain_ignore_list;
									next_bullet.parent_shooter = parent_shooter;
									next_bullet.altitude = next_target.altitude;
									next_bullet.Instant_Handler(next_target, parent_shooter);
									chain_ignore_list.Add(next_target);
								}
							}
							else
							{
								break;
							}
						}
					}
				}// End for
			}
			else if (target)
			{
				// A travelling shot stores the target's centre as its fixed aim point.
				target_pos = target.logical_pos + target.offset;
			}
			
			// With a fixed target point the arc is solved once here, and the sprite is turned
			// along it.
			if (has_target_pos)
			{
				Calculate_Delta();
				Update_Angle();
			}
		}
	}
	
	/// <summary>
	/// Solves a ballistic launch. Horizontal velocity points along diff at speed, and flight time
	/// is distance / speed. The ground y component moves to z, and y becomes the vertical speed
	/// that makes start_altitude + vy·t + ½·grav·t² zero at arrival. Example: distance 500, speed
	/// 500, mass 1 gives t = 1 and grav = −910; with start_altitude 50, vy = (−50 + 455) / 1 = 405.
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
	
	public void Update_Angle()
	{
		if (no_angle_update) { return; }
		
		// With set_angle_once, only the first call that gets past this check rotates the sprite.
		if (set_angle_once)
		{
			if (angle_set) { return; }
			angle_set = true;
		}
		
		// A simulated bullet faces along its velocity; otherwise it faces from its own point to
		// the target, or to the stored target_pos when no_seek or has_target_pos is set.
		if (simulate)
		{
			Vector3 t_angle = this.transform.rotation.eulerAngles;
			t_angle.z = Game_Funcs.Angle(transform.position, transform.position + delta);
			this.transform.eulerAngles = t_angle;
							
			Update_Shadow();
		}
		else if (target != null)
		{
			Vector3 current_pos = logical_pos + new Vector3(0f, altitude, 0f);
			Vector3 target_pos = target.transform.position + new Vector3(0f, target.altitude, 0f) + target_offset;
			if (no_seek)
			{
				target_pos = this.target_pos;
			}
			else if (has_target_pos)
			{
				target_pos = this.target_pos;
			}
			
			Vector3 t_angle = this.transform.rotation.eulerAngles;
			t_angle.z = Game_Funcs.Angle(current_pos, target_pos);
			this.transform.eulerAngles = t_angle;
				
			Update_Shadow();
		}
	}
	
	private void Update ()
	{
		if (building_up)
		{
			// During build-up the beam keeps tracking the target; when the timer expires, build_up
			// is zeroed and the hit lands once.
			build_up_timer -= Game_Timer.Get_Delta();
			
			Update_Instant_Gfx();
			
			if (build_up_timer <= 0f)
			{
				building_up = false;
				build_up = 0;
				set_angle_once = true;
				
				Instant_Handler(target, parent_shooter);
			}
		}
		
		float timescale = Game_Timer.Get_Delta();

		if (is_instant)
		{	
			// Handle_Life decides whether an instant bullet is still alive this frame; only then
			// is its angle refreshed.
			if (Handle_Life())
			{
				Update_Angle();
			}
		}// End if instant
		else
		{
			if (target != null)
			{
				Vector3 current_pos = logical_pos;
				// Aim point is the target's centre raised by its height.
				Vector3 target_pos = target.logical_pos + target.offset + target_offset;
				target_pos.y += target.height;
				if (this.damage_to_original_target)
				{
					this.target_pos = target_pos;
					this.Calculate_Delta();
				}
				
				if (has_target_pos || no_seek)
				{
					target_pos = this.target_pos;
				}
				
				if (!has_target_pos)
				{
					logical_pos = Vector3.MoveTowards(current_pos, target_pos, speed * timescale);
				}
				
				float new_range = Game_Funcs.Range(logical_pos, target_pos);

				if (!has_target_pos)
				{
					float new_altitude = target.altitude + target.height;
					// Altitude follows the fraction of the straight line covered. Example:
					// start_altitude 0, target top at 40, halfway gives 20.
					float mod_range = ((logical_pos - start_pos).magnitude) / ((target.logical_pos + new Vector3(0f, target.height, 0f) - start_pos).magnitude);
	
					altitude = Mathf.Lerp(start_altitude, new_altitude , mod_range);
				}
				
					// Shields catch the shot once it comes within shield_radius, with none of the
					// round multipliers.
					if (target.shields > 0)
					{
						// Shot the shields
						if (new_range < target.shield_radius)
						{
							target.Take_Damage(Get_Damage(), this);
							Detonate(true);
							Destroy(this.transform.gameObject);
						}
					}
					else if (new_range < 8 && !explode_when_ground_hit)
					{
						List<ARM_Robot> splash_targets = new List<ARM_Robot>();
						
						if (damage_to_all_near)
						{
							// + splash mod
							float range_mod = 0f;
							if (parent_tower)
							{
								range_mod += parent_tower.mod_splash;
							}
							
							// Splash is centred on the transform position and widened by the
							// tower's mod_splash.
							splash_targets = Game_Manager.Get_Instance().level.Get_Robots_In_Range(transform.position, (splash_range + range_mod), true);
						}
						else
						{
							splash_targets.Add(target);
						}
						
						foreach (ARM_Robot r in splash_targets)
						{
							float multi = 1f;
							if (r.armour > 0f)
							{
								if (effect_on_armour_hit)
								{
									var loader = Resources.Load("Effects/" + effect_on_armour_hit.name);
									if (loader)
									{
										GameObject new_effect = Instantiate(loader, new Vector3(-9999f, -9999f, -9999f), Quaternion.identity) as GameObject;
										if (new_effect)
										{
											ARM_Effect new_effect_script = new_effect.GetComponent("ARM_Effect") as ARM_Effect;
											
											new_effect_script.logical_pos = logical_pos;
											new_effect_script.altitude = altitude;
											
											new_effect_script.delta.x = -150f + Random.value * 300f;
											new_effect_script.delta.y = 150f + Random.value * 100f;
											new_effect_script.delta.z = -150f + Random.value * 300f;
											
											
										}
										else
										{
											Log.Error("Unable to instantiate bullet armour hit effect");
										}
										
									}
								}
								
								// Armour halves the hit before the round bonuses; AP then
								// multiplies it, e.g. 0.5 × AP_mod 5 = 2.5.
								multi *= 0.5f;
							}
							else if (sfx_hit != string.Empty)
							{
								AudioController.Play(sfx_hit);
							}
							
							if (HE_round)
							{
								if (r.armour <= 0f)
								{
									if (effect_on_HE_round)
									{
										var loader = Resources.Load("Effects/" + effect_on_HE_round.name);
										if (loader)
										{
											GameObject new_effect = Instantiate(loader, new Vector3(-9999f, -9999f, -9999f), Quaternion.identity) as GameObject;
											if (new_effect)
											{
												ARM_Effect new_effect_script = new_effect.GetComponent("ARM_Effect") as ARM_Effect;
												
												new_effect_script.logical_pos = logical_pos;
												new_effect_script.altitude = altitude;
											}
											else
											{
												Log.Error("Unable to instantiate bullet HE round hit effect");
											}
										}
									}
									
									// HE doubles damage only against robots without armour.
									multi *= 2f;
								}
							}
							
							if (AP_round)
							{
								if (r.armour > 0f)
								{
									multi *= AP_mod;
								}
							}
							if (EMP_round)
							{
								if (r.shields > 0f)
								{
									multi *= EMP_mod;
								}
							}
							
							if (ignite)
							{
								// Burning builds up only on robots without shields; repeated hits
								// keep adding ignite_amount.
								if (r.shields <= 0f)
								{
									r.is_on_fire = true;
									r.fire_amount += ignite_amount;
								}
							}
							
							r.Take_Damage(Get_Damage() * multi, this);
							
							if (r.hp <= 0)
							{
								this.Handle_Death(r);
							}
							else
							{
								r.Stun(this.Get_Stun());
							}
						}
						
						Detonate();
						Destroy(this.gameObject);
					}
			}
			
		
			// Destroy is deferred to the end of the frame in Unity, so the code below still runs
			// on a bullet that hit this frame.
			if (simulate)
			{
				Update_Movement();
				
				Update_Delta();
				
				if (this.explode_when_ground_hit)
				{
					// Ground burst, centred on logical_pos plus offset: the original target may be
					// damaged both directly and by the splash; stun applies only when positive.
					if (altitude <= 0)
					{
						if (damage_to_original_target && target)
						{
							target.Take_Damage(Get_Damage(), this);
						}
						
						// + splash mod
						float range_mod = 0f;
						if (parent_tower)
						{
							range_mod += parent_tower.mod_splash;
						}
						List<ARM_Robot> splash_targets = Game_Manager.Get_Instance().level.Get_Robots_In_Range(logical_pos + offset, (splash_range + range_mod), true);
						
						foreach (ARM_Robot r in splash_targets)
						{
							r.Take_Damage(Get_Damage(), this);
						}
						
						float stun_amt = Get_Stun();
						if (stun_amt > 0f)
						{
							foreach (ARM_Robot r in splash_targets)
							{
								r.Stun(stun_amt);
							}
						}
						
						Detonate();
						
						if (emitter)
						{
							emitter.Stop();
						}
						
						Destroy(this.transform.gameObject);
					}
					else
					{
						Update_Angle();
					}
				}
				else
				{
					Update_Angle();
				}
			}
			
			
			// A homing bullet whose target no longer exists removes itself and stops its trail.
			if (!simulate && !target)
			{
				if (emitter)
				{
					emitter.Stop();
				}
				Destroy(this.gameObject);
			}
		}// End if NOT instant
		
		Update_Pos();
		Update_Shadow();
	}// End Update
	
	private void Detonate(bool shields_hit = false)
	{
		if (emitter)
		{
			emitter.Stop();
		}
		
		// Camera shake is only reachable when a shockwave is set.
		if (shockwave)
		{
			GameObject shockwave_object = Instantiate(shockwave.gameObject, new Vector3(-9999f, -9999f, -9999f), Quaternion.identity) as GameObject;
			
			ARM_Shockwave e = shockwave_object.GetComponent("ARM_Shockwave") as ARM_Shockwave;
			
			e.logical_pos = this.logical_pos;
			e.altitude = this.altitude;
			
			// Instant hits place the shockwave on the target's top, not at the bullet's own
			// position.
			if (is_instant)
			{
				e.logical_pos = this.hit_location;
				e.altitude = this.target.altitude + this.target.height;
			}
			else
			{
				e.logical_pos = this.logical_pos;
			}
			
			e.Update_Pos();
			
			if (shake_camera)
			{
				Game_Manager gm = Game_Manager.Get_Instance();
				gm.Shake_Camera(24f, 32f, 40f * 60f);
			}
		}

		// The hit animation plays on every detonation, while the explosion effect plays only when
		// a name is set.
		Spawn_Hit_Animation(shields_hit);
		
		if (explosion_animation.Length > 0)
		{
			string explosion_loading_string = "Effects/" + explosion_animation;
			
			var explosion_prefab = Resources.Load(explosion_loading_string);
			
			if (explosion_prefab != null)
			{
				GameObject explosion_object = Instantiate(explosion_prefab, new Vector3(-9999f, -9999f, -9999f), Quaternion.identity) as GameObject;
				ARM_Effect explosion_e = (ARM_Effect) explosion_object.GetComponent("ARM_Effect");
					
				explosion_e.logical_pos = logical_pos;
				explosion_e.Update_Pos();
			}
			
			if (emitter)
			{
				emitter.Stop();
			}
		}
	}// End Detonate
	
	private void Spawn_Hit_Animation(bool shields_hit = false)
	{
		if (hit_animation.Length > 0)
		{
			string loading_string = "Effects/" + hit_animation;
			
			var prefab = Resources.Load(loading_string);
			
			if (prefab != null)
			{
				GameObject hit_object = Instantiate(prefab, new Vector3(-9999f, -9999f, -9999f), Quaternion.identity) as GameObject;
				ARM_Effect e = (ARM_Effect) hit_object.GetComponent("ARM_Effect");
					
				Vector3 r_shift = new Vector3(); // Random shift
				if (!shields_hit)
				{
					if (hit_animation_random_radius > 0f)
					{
						// Random shift in [−r, r) on x and y. Example: r = 10 gives −10 + value ×
						// 20.
						r_shift.x = -hit_animation_random_radius + (Random.value * (2f * hit_animation_random_radius));
						r_shift.y = -hit_animation_random_radius + (Random.value * (2f * hit_animation_random_radius));
					}
					if (hit_animation_random_angle > 0f)
					{
						Vector3 t_angle = e.transform.eulerAngles;
						t_angle.z = Random.value * hit_animation_random_angle;
						e.transform.eulerAngles = t_angle;
					}
				}
				
				// An instant hit is placed at hit_location without the random shift and without
				// setting altitude.
				if (is_instant)
				{
					e.logical_pos = this.hit_location;
				}
				else
				{
					e.logical_pos = logical_pos + r_shift;
					e.altitude = altitude;
				}
					
				e.Update_Pos();
			}
			else
			{
				Log.Error("hit animation not found for bullet: " + hit_animation);
			}
		}
	}
	
	/// <summary>
	/// Matches the bullet object's exact name, first match winning; the instakill flag counts only
	/// when no earlier name matched.
	/// </summary>
	public void Handle_Death(ARM_Robot target)
	{
		Game_Achievements ga = Game_Achievements.Get_Instance();
		
		if (this.name == "bullet_sniper")
		{
			ga.Increase_Sniper_Kills();
		}
		else if (this.name == "arrow")
		{
			ga.Increase_Arrow_Kills();
		}
		else if (this.name == "beam_red")
		{
			ga.Increase_Satellite_Kills();
		}
		else if (this.name == "death_ray")
		{
			ga.Increase_Atomizer_Kills();
		}
		else if (this.name == "instakill" || instakill)
		{
			ga.Increase_Instakills();
		}
	}
}
