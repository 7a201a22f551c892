/*
 * Drives a unit that picks the closest enemy each frame, counts down a reload and fires volleys of
 * projectiles loaded by name from Resources. Base_Update runs Fire_Update, which picks the target
 * and calls Shoot once reloaded. Shoot arms the fire flag and the salvo count, and Handle_Fire
 * then spends the salvo over later frames through Spawn_Projectile. When it is not firing, the
 * unit turns toward its target, or it heals and turns at random while idle. Subclasses call
 * Base_Start and Base_Update from their own Start and Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class ARM_Shooter : ARM_Entity
{
	public bool static_dir = false;
	public bool no_muzzle_flash = false;
	public bool no_fire_animation = false;
	public bool no_mirror = false;
	public bool no_idle_animation = false;
	public bool no_corners = false;
	public float stun_amount = 0.0f;
	public bool no_target_air = false;

	/// <summary>
	/// Counts down only on frames that have a target (see Fire_Update). Once it reaches zero, the
	/// next frame with a target fires.
	/// </summary>
	public float reload_timer = 0.0f;
	/// <summary>
	/// When non-zero, Random.value times this is added to reload_timer as an extra delay.
	/// </summary>
	private float reload_time_random;
	public float reload = 1.0f;
	public float special_reload = 1.0f;
	public float range = 200.0f;
	
	public ARM_Robot target = null;
	public ARM_Tower parent_tower = null;

	public string bullet_name = string.Empty;
	public int bullet_amount = 1;
	public int salvo_amount = 1;
	public float salvo_delay = 0.5f;

	/// <summary>
	/// Volleys still to fire in the current salvo; Shoot sets it and Handle_Fire decrements it.
	/// </summary>
	protected int salvo_left = 0;
	protected float salvo_delay_timer = 0.0f;

	/// <summary>
	/// While true, Base_Update calls Handle_Fire each frame instead of turning or idling; it is
	/// cleared when the salvo runs out.
	/// </summary>
	public bool fire = false;
	protected bool moving = false;
	public bool fired = false;
	
	private float angle_to_enemy = 0.0f;
	public float bullet_angle_random = 0.0f;

	public bool is_trooper = false;
	
	public float idle_anim_timer = 0.0f;
	
	public float medikit_timer = 1.0f;

	public string sfx_fire = string.Empty;

	public ARM_Effect effect_casing = null;

	// Use this for initialization
	void Start()
	{
		Log.Message("Arm_Shooter::Start(" + name + "): " + short_name);

		Base_Init(name);
		Base_Start();
	}

	/// <summary>
	/// Picks a random starting facing and plays its idle clip. Units with static_dir skip this
	/// entirely, so no animator is fetched here for them.
	/// </summary>
	protected void Base_Start()
	{
		if (static_dir == false)
		{
			animator = GetComponent<tk2dSpriteAnimator>();

			if (no_corners == true)
			{
				// Random.value times 3 is truncated and then 1 is added, so 0.5 gives 1 + 1 = 2.
				current_dir = (enum_dir)(1 + (int)(Random.value * 3.0f));
			}
			else
			{
				// One of the eight directions, 1 to 8.
				current_dir = (enum_dir)Random.Range(1, 9);
			}

			// Idle turns come every 5 to 10 seconds; for example, Random.value 0.4 gives 7.
			idle_anim_timer = 5.0f + (Random.value * 5.0f);

			Update_Animation();
		}
	}

	public void Init(ARM_Tower tower, float pmax_hp)
	{
		parent_tower = tower;
		max_hp = pmax_hp;
		hp = max_hp;
	}

	/// <summary>
	/// Only arms the salvo and turns toward the target. Because Fire_Update runs first in
	/// Base_Update, Handle_Fire launches the first volley in the same frame.
	/// </summary>
	protected void Shoot(ARM_Robot enemy)
	{
		if (sfx_fire.Length > 0)
		{
			AudioController.Play(sfx_fire);
		}

		salvo_left = salvo_amount;
		salvo_delay_timer = 0.0f;
		fire = true;
		fired = true;

		if (!static_dir)
		{
			current_dir = Get_Dir_From_Angle(angle_to_enemy);
			Update_Animation();
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		Base_Update();
	}

	/// <summary>
	/// Loads the flash prefab on every call and plays the clip for the current facing. West-side
	/// facings reuse the east clips mirrored, and any facing not listed plays the N clip.
	/// </summary>
	private void Muzzle_Flash(Vector3 pos, float alt)
	{
		string resource_flash = "Effects/Effect_Muzzle_Flash";

		Object resource_loaded_flash = Resources.Load(resource_flash);
		if (resource_loaded_flash)
		{
			// The instance is created far away and then placed by setting its logical position and
			// calling Update_Pos.
			GameObject effect_instance = Instantiate(resource_loaded_flash, new Vector3(-9999, -9999, -9999), Quaternion.identity) as GameObject;
			ARM_Effect flash = effect_instance.GetComponent<ARM_Effect>();

			string muzzle_dir = "N";
			if (current_dir == enum_dir.S)
			{
				muzzle_dir = "S";
			}
			else if (current_dir == enum_dir.NE)
			{
				muzzle_dir = "NE";
			}
			else if (current_dir == enum_dir.E)
			{
				muzzle_dir = "E";
			}
			else if (current_dir == enum_dir.SE)
			{
				muzzle_dir = "SE";
			}
			else if (current_dir == enum_dir.NW)
			{
				muzzle_dir = "NE";
				flash.animator.Sprite.FlipX = true;
			}
			else if (current_dir == enum_dir.W)
			{
				muzzle_dir = "E";
				flash.animator.Sprite.FlipX = true;
			}
			else if (current_dir == enum_dir.SW)
			{
				muzzle_dir = "SE";
				flash.animator.Sprite.FlipX = true;
			}

			flash.logical_pos = pos;
			flash.altitude = alt;
			flash.Update_Pos();
			flash.animator.Play("muzzle_flash_" + muzzle_dir);
		}
	}

	public ARM_Bullet Spawn_Projectile(string projectile_name)
	{
		return Spawn_Projectile(projectile_name, Vector3.zero);
	}

	/// <summary>
	/// Returns the bullet prefab's ARM_Bullet component without instantiating it, or null if the
	/// prefab is not found.
	/// </summary>
	public ARM_Bullet Get_Bullet_Proto()
	{
		string resource_bullet = "Projectiles/projectile_" + bullet_name;
		GameObject resource_loaded_bullet = Resources.Load(resource_bullet) as GameObject;

		if (resource_loaded_bullet)
		{
			return resource_loaded_bullet.GetComponent<ARM_Bullet>();
		}
		return null;
	}
	public ARM_Bullet Get_Microwave_Proto()
	{
		string resource_bullet = "Projectiles/microwave_cast";
		GameObject resource_loaded_bullet = Resources.Load(resource_bullet) as GameObject;

		if (resource_loaded_bullet)
		{
			return resource_loaded_bullet.GetComponent<ARM_Bullet>();
		}
		return null;
	}

	public ARM_Missile Get_Missile_Proto()
	{
		string resource_bullet = "Projectiles/projectile_" + bullet_name;
		GameObject resource_loaded_bullet = Resources.Load(resource_bullet) as GameObject;

		if (resource_loaded_bullet)
		{
			return resource_loaded_bullet.GetComponent<ARM_Missile>();
		}
		return null;
	}
	/// <summary>
	/// Builds a projectile with this shooter's altitude, tower and offset and the target's
	/// position. It sets no logical position or chain count and does not call Init. target must be
	/// set.
	/// </summary>
	public ARM_Bullet Spawnize(string projectile_name)
	{
		string resource_bullet = "Projectiles/projectile_" + projectile_name;

		Object resource_loaded_bullet = Resources.Load(resource_bullet);
		if (resource_loaded_bullet)
		{
			GameObject bullet_instance = Instantiate(resource_loaded_bullet, new Vector3(-9999, -9999, -9999), Quaternion.identity) as GameObject;
			ARM_Bullet bullet = bullet_instance.GetComponentInChildren<ARM_Bullet>();
			bullet.altitude = altitude;
			bullet.parent_tower = parent_tower;
			bullet.offset = offset;
			bullet.target_pos = target.transform.position;
			return bullet;
		}

		return null;
	}

	/// <summary>
	/// Creates one projectile aimed at target, starting from this shooter's position shifted by the
	/// fire attach point. It returns null when there is no target or no prefab. With use_offset,
	/// the shooter's offset is added to the start position; otherwise it is copied to the bullet's
	/// offset field, so it is applied one way but never both.
	/// </summary>
	public ARM_Bullet Spawn_Projectile(string projectile_name, Vector3 target_offset, bool use_offset = false)
	{
		if (target == null)
		{
			return null;
		}

		if (projectile_name == "bullet_sniper")
		{
			Game_Achievements.Get_Instance().Increase_Sniper_Rounds_Fired();
		}

		string resource_bullet = "Projectiles/projectile_" + projectile_name;

		Object resource_loaded_bullet = Resources.Load(resource_bullet);
		if (resource_loaded_bullet)
		{
			GameObject bullet_instance = Instantiate(resource_loaded_bullet, new Vector3(-9999, -9999, -9999), Quaternion.identity) as GameObject;
			ARM_Bullet bullet = bullet_instance.GetComponentInChildren<ARM_Bullet>();

			bullet.logical_pos = logical_pos;
			if (use_offset == true)
			{
				bullet.logical_pos += offset;
			}
			bullet.altitude = altitude;
			if (parent_tower)
			{
				bullet.parent_tower = parent_tower;
				bullet.chains_left = parent_tower.max_chain;
			}
			else
			{
				bullet.chains_left = 1;
			}
			bullet.chain_ignore_list.Clear();

			bullet.name = projectile_name;

			tk2dSpriteAttachPoint attach = GetComponent<tk2dSpriteAttachPoint>();
			if (attach && attach.attachPoints.Count > 0)
			{
				// The first point named fire or fire2 shifts the start: its local x moves the
				// ground position and its local y raises the altitude. Only fire shows a muzzle
				// flash.
				foreach (Transform t in attach.attachPoints)
				{
					if (t.name == "fire")
					{
						bullet.logical_pos.x += t.localPosition.x;
						bullet.altitude += t.localPosition.y;

						if (no_muzzle_flash == false)
						{
							Muzzle_Flash(bullet.logical_pos, bullet.altitude);
						}

						break;
					}
					else if (t.name == "fire2")
					{
						bullet.logical_pos.x += t.localPosition.x;
						bullet.altitude += t.localPosition.y;
						break;
					}
				}
			}

			if (use_offset == false)
			{
				bullet.offset = offset;
			}

			bullet.target_offset = target_offset;
			// The target position is the target's transform position, while target_offset carries
			// the random spread from Handle_Fire.
			bullet.target_pos = target.transform.position;
			bullet.Init(target, this);
			bullet.Update_Pos();
			bullet.Update_Angle();

			// Start position and altitude are recorded after every attach point shift, so they
			// match where the bullet appears.
			bullet.start_pos = bullet.logical_pos;
			bullet.start_altitude = bullet.altitude;

			return bullet;
		}
		else
		{
			Log.Warning("ARM_Shooter::Spawn_Projectile(" + resource_bullet + ") not found");
		}
		return null;
	}

	/// <summary>
	/// Called each frame while fire is set. When salvo_delay_timer expires, it fires one volley of
	/// bullet_amount projectiles, then either arms the next delay or ends the salvo. For example,
	/// salvo_amount 3 with salvo_delay 0.5 fires at about 0, 0.5 and 1.0 seconds, then clears fire.
	/// </summary>
	public void Handle_Fire(bool use_offset = false)
	{
		float dt = Game_Timer.Get_Delta();

		// spawn bullet casings if needed
		// Multi-bullet units drop a casing on every fire frame, not once per volley; single-bullet
		// units drop one per volley below.
		if (bullet_amount > 1 && effect_casing)
		{
			GameObject effect_instance = Instantiate(effect_casing.gameObject, new Vector3(-9999, -9999, -9999), Quaternion.identity) as GameObject;
			ARM_Effect casing = effect_instance.GetComponentInChildren<ARM_Effect>();

			casing.logical_pos = logical_pos;
			if (use_offset == true)
			{
				casing.offset = offset;
			}
			casing.altitude = altitude + height;
			// random casing spawn rotation
			{
				Vector3 r = casing.transform.rotation.eulerAngles;
				r.z = Random.value * 360.0f;
				casing.transform.eulerAngles = r;
			}

			// random casing movement
			{
				Vector3 r = casing.delta;
				// Random drift: x and y gain 0 to 25, and z gains -25 to 25.
				r += new Vector3(Random.value * 25, Random.value * 25, -25 + (Random.value * 50));
				casing.delta = r;
			}
		}

		salvo_delay_timer -= dt;

		if (salvo_delay_timer <= 0.0f)
		{
			for (int x = 0; x < bullet_amount; ++x)
			{
				Vector3 l_offset = Vector3.zero;
				if (bullet_angle_random != 0.0f)
				{
					// Each axis gets a uniform spread in [-r, r]; r = 10 with Random.value 0.75
					// gives -10 + 15 = 5.
					l_offset.x = -bullet_angle_random + Random.value * bullet_angle_random * 2;
					l_offset.y = -bullet_angle_random + Random.value * bullet_angle_random * 2;
				}

				Spawn_Projectile(bullet_name, l_offset, use_offset);
			}

			if (bullet_amount <= 1 && effect_casing)
			{
				GameObject effect_instance = Instantiate(effect_casing.gameObject, new Vector3(-9999, -9999, -9999), Quaternion.identity) as GameObject;
				ARM_Effect casing = effect_instance.GetComponentInChildren<ARM_Effect>();

				casing.logical_pos = logical_pos;
				casing.altitude = altitude + height;
				// random casing spawn rotation
				{
					Vector3 r = casing.transform.rotation.eulerAngles;
					r.z = Random.value * 360.0f;
					casing.transform.eulerAngles = r;
				}

				// random casing movement
				{
					Vector3 r = casing.delta;
					r += new Vector3(Random.value * 25, Random.value * 25, -25 + (Random.value * 50));
					casing.delta = r;
				}
			}

			salvo_left--;

			if (salvo_left < 1)
			{
				fire = false;
			}
			else
			{
				salvo_delay_timer = salvo_delay;
			}
		}
	}

	/// <summary>
	/// Fire_Update runs first so that target and fire are current for this frame. Moving blocks
	/// firing, turning and idling, but reload still counts down.
	/// </summary>
	protected void Base_Update()
	{
		float dt = Game_Timer.Get_Delta();

		Fire_Update();

		if (moving == false)
		{
			if (fire == true)
			{
				Handle_Fire();
			}
			else if (target != null)
			{
				if (static_dir == false)
				{
					enum_dir dir = Get_Dir_From_Angle(angle_to_enemy);

					if (dir != current_dir)
					{
						current_dir = dir;
						Update_Animation();
					}
				}
			}
			else
			{
				if (is_trooper == true)
				{
					// Heals only at upgrade level 2 or above, by 0.25 times the level each second.
					// Level 3 gives 0.75 HP per second while hp is below max_hp.
					ARM_Upgrade upgrade = ARM_Vars.Get_Instance().Get_Upgrade_By_Id("medkits");
					if (upgrade.level > 1)
					{
						medikit_timer -= dt;
						if (medikit_timer <= 0.0f)
						{
							if (hp < max_hp)
							{
								hp += 0.25f * upgrade.level;
								if (healthbar)
								{
									healthbar.Update_Bar();
								}
							}
							// Adding instead of resetting keeps the one-second cadence when a
							// frame overshoots.
							medikit_timer += 1.0f;
						}
					}
				}

				if (static_dir == false && no_idle_animation == false)
				{
					idle_anim_timer -= dt;
					if (idle_anim_timer <= 0.0f)
					{
						if (no_corners == true)
						{
							current_dir = (enum_dir)(1 + (int)(Random.value * 4.0f));
						}
						else
						{
							current_dir = (enum_dir)Random.Range(1, 9);
						}
						idle_anim_timer = 5.0f + (Random.value * 5.0f);
						Update_Animation();
					}
				}
			}
		}

		Draw_Debug();
	}

	/// <summary>
	/// Plays the clip named short_name plus a direction tag, extra and a state suffix: walk when
	/// moving, fire_animation_name when firing, or nothing when idle. West-side facings reuse east
	/// clips with FlipX set, unless no_mirror selects dedicated W, NW and SW clips.
	/// </summary>
	public void Update_Animation(string extra = "")
	{
		string anim_name = short_name;

		if (!animator)
		{
			return;
		}

		if (moving == true)
		{
			// Walking has clips for four facings only; diagonals log an error and keep the
			// previous clip.
			switch (current_dir)
			{
			case enum_dir.N:
				animator.Play(anim_name + "_N" + extra + "_walk");
				break;
			case enum_dir.S:
				animator.Play(anim_name + "_S" + extra + "_walk");
				break;
			case enum_dir.W:
				animator.Play(anim_name + "_E" + extra + "_walk");
				animator.Sprite.FlipX = true;
				break;
			case enum_dir.E:
				animator.Play(anim_name + "_E" + extra + "_walk");
				animator.Sprite.FlipX = false;
				break;
			default:
				Log.Error("Movement dir " + current_dir + " not supported");
				break;
			}
		}
		else if (fire == true && no_fire_animation == false)
		{
			switch (current_dir)
			{
			case enum_dir.N:
				animator.Play(anim_name + "_N" + extra + "_" + fire_animation_name);
				break;
			case enum_dir.S:
				animator.Play(anim_name + "_S" + extra + "_" + fire_animation_name);
				break;
			case enum_dir.W:
				animator.Play(anim_name + "_E" + extra + "_" + fire_animation_name);
				animator.Sprite.FlipX = true;
				break;
			case enum_dir.E:
				animator.Play(anim_name + "_E" + extra + "_" + fire_animation_name);
				animator.Sprite.FlipX = false;
				break;
			case enum_dir.NE:
				animator.Play(anim_name + "_NE" + extra + "_" + fire_animation_name);
				animator.Sprite.FlipX = false;
				break;
			case enum_dir.SE:
				animator.Play(anim_name + "_SE" + extra + "_" + fire_animation_name);
				animator.Sprite.FlipX = false;
				break;
			case enum_dir.NW:
				animator.Play(anim_name + "_NE" + extra + "_" + fire_animation_name);
				animator.Sprite.FlipX = true;
				break;
			case enum_dir.SW:
				animator.Play(anim_name + "_SE" + extra + "_" + fire_animation_name);
				animator.Sprite.FlipX = true;
				break;
			}
		}
		else if (!no_mirror)
		{
			// Units with no_corners have no diagonal clips, so each diagonal falls back to the
			// east clip, mirrored on the west side.
			if (no_corners == true)
			{
				switch (current_dir)
				{
				case enum_dir.N:
					animator.Play(anim_name + "_N" + extra);
					break;
				case enum_dir.S:
					animator.Play(anim_name + "_S" + extra);
					break;
				case enum_dir.W:
				case enum_dir.SW:
				case enum_dir.NW:
					animator.Play(anim_name + "_E" + extra);
					animator.Sprite.FlipX = true;
					break;
				case enum_dir.E:
				case enum_dir.NE:
				case enum_dir.SE:
					animator.Play(anim_name + "_E" + extra);
					animator.Sprite.FlipX = false;
					break;
				}
			}
			else
			{
				switch (current_dir)
				{
				case enum_dir.N:
					animator.Play(anim_name + "_N" + extra);
					break;
				case enum_dir.S:
					animator.Play(anim_name + "_S" + extra);
					break;
				case enum_dir.W:
					animator.Play(anim_name + "_E" + extra);
					animator.Sprite.FlipX = true;
					break;
				case enum_dir.E:
					animator.Play(anim_name + "_E" + extra);
					animator.Sprite.FlipX = false;
					break;
				case enum_dir.NE:
					animator.Play(anim_name + "_NE" + extra);
					animator.Sprite.FlipX = false;
					break;
				case enum_dir.SE:
					animator.Play(anim_name + "_SE" + extra);
					animator.Sprite.FlipX = false;
					break;
				case enum_dir.NW:
					animator.Play(anim_name + "_NE" + extra);
					animator.Sprite.FlipX = true;
					break;
				case enum_dir.SW:
					animator.Play(anim_name + "_SE" + extra);
					animator.Sprite.FlipX = true;
					break;
				}
			}
		}
		else
		{
			animator.Sprite.FlipX = false;
			switch (current_dir)
			{
			case enum_dir.N:
				animator.Play(anim_name + "_N" + extra);
				break;
			case enum_dir.S:
				animator.Play(anim_name + "_S" + extra);
				break;
			case enum_dir.W:
				animator.Play(anim_name + "_W" + extra);
				break;
			case enum_dir.E:
				animator.Play(anim_name + "_E" + extra);
				break;
			case enum_dir.NE:
				animator.Play(anim_name + "_NE" + extra);
				break;
			case enum_dir.SE:
				animator.Play(anim_name + "_SE" + extra);
				break;
			case enum_dir.NW:
				animator.Play(anim_name + "_NW" + extra);
				break;
			case enum_dir.SW:
				animator.Play(anim_name + "_SW" + extra);
				break;
			}
		}
	}

	/// <summary>
	/// Maps degrees to eight 45-degree sectors centred on E at 0, N at 90, W at 180 and S at 270.
	/// For example, 30 gives NE and 200 gives W; 350, negative angles and angles of 360 or more
	/// give E.
	/// </summary>
	public enum_dir Get_Dir_From_Angle(float ang)
	{
		enum_dir dir;

		if (ang >= 22.5f && ang < 67.5f)
		{
			dir = enum_dir.NE;
		}
		else if (ang >= 67.5f && ang < 112.5f) // ^
		{
			dir = enum_dir.N;
		}
		else if (ang >= 112.5f && ang < 157.5f)
		{
			dir = enum_dir.NW;
		}
		else if (ang >= 157.5f && ang < 202.5f) // <--
		{
			dir = enum_dir.W;
		}
		else if (ang >= 202.5f && ang < 247.5f)
		{
			dir = enum_dir.SW;
		}
		else if (ang >= 247.5f && ang < 292.5f)
		{
			dir = enum_dir.S;
		}
		else if (ang >= 292.5f && ang < 337.5f)
		{
			dir = enum_dir.SE;
		}
		else
		{
			dir = enum_dir.E;
		}

		return dir;
	}

	/// <summary>
	/// Maps the travel angle from old_pos to the current position onto four 90-degree sectors; for
	/// example, 100 gives N and 300 gives S.
	/// </summary>
	public enum_dir Get_Dir_From_Movement(Vector3 old_pos)
	{
		enum_dir dir;
		float ang = Game_Funcs.Angle(old_pos, logical_pos);

		if (ang >= 45.0f && ang < 135.0f) // ^
		{
			dir = enum_dir.N;
		}
		else if (ang >= 135.0f && ang < 225.0f) // <--
		{
			dir = enum_dir.W;
		}
		else if (ang >= 225.0f && ang < 315.0f) // v
		{
			dir = enum_dir.S;
		}
		else
		{
			dir = enum_dir.E;
		}
		return dir;
	}

	/// <summary>
	/// Searches from the tower's position with range plus the tower's mod_range. Troopers search
	/// from their own position instead, and a shooter with neither uses the origin.
	/// </summary>
	public ARM_Robot Get_Closest_Enemy_Target(List<ARM_Robot> ignore_list = null)
	{
		ARM_Level level = Game_Manager.Get_Instance().level;

		Vector3 pos = Vector3.zero;
		float rng = range;
		if (parent_tower)
		{
			pos = parent_tower.logical_pos;
			rng += parent_tower.mod_range;
		}
		if (is_trooper == true)
		{
			pos = logical_pos;
		}

		return level.Get_Closest_Enemy_Target(pos, rng, 0.0f, no_target_air, ignore_list);
	}

	/// <summary>
	/// Re-picks the closest target every frame and fires when reload_timer has run out. A shooter
	/// with a tower also waits for the tower's fire_cooloff_timer, and after firing it raises that
	/// timer by fire_cooloff times a random factor plus the random delay. For example, reload 1
	/// with mod_reload -0.2 gives a reload of 0.8.
	/// </summary>
	protected void Fire_Update()
	{
		float dt = Game_Timer.Get_Delta();

		target = Get_Closest_Enemy_Target();

		if (target)
		{
			angle_to_enemy = Game_Funcs.Angle(transform.position, target.transform.position);

			// The timer is not decremented while it is already due, so a shooter held back by the
			// tower's cooloff stays ready and fires as soon as the cooloff clears.
			if (reload_timer <= 0.0f)
			{
				float random_delay = 0.0f;
				if (parent_tower)
				{
					if (parent_tower.fire_cooloff_timer <= 0.0f)
					{
						reload_timer = reload + parent_tower.mod_reload;
						if (reload_time_random != 0.0f)
						{
							random_delay = Random.value * reload_time_random;
						}
						reload_timer += random_delay;

						Shoot(target);

						if (parent_tower.fire_cooloff > 0.0f)
						{
							parent_tower.fire_cooloff_timer += parent_tower.fire_cooloff * (Random.value * 1.0f) + random_delay;
						}
					}
				}
				else
				{
					reload_timer = reload;
					if (reload_time_random != 0.0f)
					{
						random_delay = Random.value * reload_time_random;
					}
					reload_timer += random_delay;

					Shoot(target);
				}
			}
			else
			{
				reload_timer -= dt;
			}
		}
	}
}
