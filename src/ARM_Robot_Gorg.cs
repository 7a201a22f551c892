/*
 * Boss robot that periodically halts to spawn waves of minion robots and, when dying, plays a
 * multi-stage scripted death. In normal play, spawn_timer alternates between a gap and an 8 s
 * spawning window. During the window, spawn_robot_timer releases one minion per spawn_robot_delay,
 * and robot_mode cycles coilbot, probebot and signalbot from wave to wave. Once dying, Update
 * drives everything through death_sequence_phase and explosion_spawn_timer and returns before any
 * normal robot logic runs. The final phase sets is_dead.
 */
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class ARM_Robot_Gorg : ARM_Robot
{
	public bool					spawning;
	/// <summary>
	/// Counts down to the next wave while idle, then down to the end of the current spawning
	/// window.
	/// </summary>
	public float				spawn_timer;
	public float				spawn_lifespan = 12.5f;
	public float				spawn_reload = 24.0f;
	/// <summary>
	/// Starts at 0.5, so the first minion of the first wave appears about half a second into the
	/// window. It is not reset between waves and only runs while spawning.
	/// </summary>
	public float				spawn_robot_timer = 0.5f;
	public float				spawn_robot_delay = 1.0f;

	public float				explosion_spawn_timer;
	/// <summary>
	/// Explosions remaining in the current death stage. It is reloaded with 4 and then 10 as the
	/// stages advance.
	/// </summary>
	public int					explosions_left = 3;
	public float				explosion_reload = 0.75f;

	/// <summary>
	/// Chooses the minion type: 0 coilbot, 1 probebot, 2 signalbot. It wraps back to 0 after 2.
	/// </summary>
	public int					robot_mode = 0;

	private void Start()
	{
		spawn_timer = spawn_reload;

		// Hooks clip completion so the spawn start and end clips can hand control back correctly.
		animator.AnimationCompleted = AnimationCompleted;
	}

	private void AnimationCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
	{
		if (clip.name == short_name + "_spawn_start")
		{
			// Stops the animator once the spawn start clip has finished, instead of letting it
			// continue.
			animator.Stop();
		}
		else if (clip.name == short_name + "_spawn_end")
		{
			// Once the spawn end clip finishes, the normal animation for the robot's current state
			// is restored.
			Update_Animation();
		}
	}

	private void Spawn_Explosion()
	{
		string resource_name = "Effects/Effect_Generic_Explosion";
		UnityEngine.Object			prefab = Resources.Load(resource_name);
		
		if (prefab)
		{
			GameObject death					= Instantiate(prefab, new Vector3(-9999.0f, -9999.0f, -9999.0f), Quaternion.identity) as GameObject;
			ARM_Effect					spatial_guy = death.GetComponent<ARM_Effect>();
			Vector3						offset = new Vector3();

			float						offset_range = 100.0f;
			float						offset_range_y = 40.0f;

			// Scatters explosions over a 200 by 80 box centred on the boss, with altitude between
			// 50 and 100. For example, Random.value 0.25 gives an x offset of -100 + 0.25 * 200 =
			// -50.
			offset.x = -offset_range + UnityEngine.Random.value * (2.0f * offset_range);
			offset.y = -offset_range_y + UnityEngine.Random.value * (2.0f * offset_range_y);

			spatial_guy.logical_pos = logical_pos + offset;
			spatial_guy.altitude = 50.0f + UnityEngine.Random.value * 50.0f;
			spatial_guy.Update_Pos();
		}
	}

	private void Spawn_Flare()
	{
		string resource_name = "Effects/Shockwave_Flare";
		UnityEngine.Object			prefab = Resources.Load(resource_name);

		if (prefab)
		{
			GameObject					death = Instantiate(prefab, new Vector3(-9999.0f, -9999.0f, -9999.0f), Quaternion.identity) as GameObject;
			ARM_Shockwave				spatial_guy = death.GetComponent<ARM_Shockwave>();

			spatial_guy.logical_pos = logical_pos;
			spatial_guy.altitude = 10.0f;
			spatial_guy.Update_Pos();

			{
				TweenParms					parms = new TweenParms();
				// Fades the flare sprite to fully transparent over 0.1 s, after a 0.2 s delay.
				parms.Prop("color", new Color(1.0f, 1.0f, 1.0f, 0.0f));
				parms.Ease(EaseType.Linear);
				parms.Delay(0.2f);
				HOTween.To(spatial_guy.GetComponent<tk2dSprite>(), 0.1f, parms);
			}
		}

	}

	private void Spawn_Shockwave()
	{
		string resource_name = "Effects/Shockwave_Huge";
		UnityEngine.Object			prefab = Resources.Load(resource_name);

		if (prefab)
		{
			GameObject					death = Instantiate(prefab, new Vector3(-9999.0f, -9999.0f, -9999.0f), Quaternion.identity) as GameObject;
			ARM_Shockwave				spatial_guy = death.GetComponent<ARM_Shockwave>();

			spatial_guy.logical_pos = logical_pos;
			spatial_guy.altitude = 0.0f;
			spatial_guy.Update_Pos();
		}
	}

	private void Spawn_Debris()
	{
		// Parts are mirrored to match the boss's facing before they are released.
		bool						flipped = animator.Sprite.FlipX;
		float						blow_amount = 256.0f;

		for (int i = 0; i < part_list.Count; ++i)
		{
			ARM_Spatial_Object			part = part_list[i];
			tk2dSprite					part_sprite = part.GetComponent<tk2dSprite>();
			part_sprite.FlipX = flipped;
			if (flipped)
			{
				Vector3						logic = part.transform.position;
				// Negates the part's world-space x when the sprite is flipped.
				logic.x = -logic.x;
				part.transform.position = logic;
			}
			part.gameObject.SetActive(true);
			part.mass = 1.0f + UnityEngine.Random.value * 1.0f;

			// Horizontal velocities fall in [-512, 512] and vertical ones in [512, 1024], so every
			// piece is thrown upward.
			part.delta.x = -2.0f * blow_amount + UnityEngine.Random.value * 4.0f * blow_amount;
			part.delta.y =  2.0f * blow_amount + UnityEngine.Random.value * 2.0f * blow_amount;
			part.delta.z = -2.0f * blow_amount + UnityEngine.Random.value * 4.0f * blow_amount;
			part.rotate_delta = -20.0f + UnityEngine.Random.value * 40.0f;
			part.altitude = part.transform.localPosition.y;
			// Detaching the part from the boss lets it move independently with its own logical
			// position.
			part.gameObject.transform.parent = null;
			part.logical_pos = logical_pos;
			Vector3 angle = part.transform.eulerAngles;
			angle.z = UnityEngine.Random.value * 360.0f;
			part.transform.eulerAngles = angle;
			part.life_left = 10.0f;
			part.Update_Pos();
			part.Fade_Away(8.0f, 2.0f);
		}

		// In addition to the boss's own parts, 150 generic debris effects are spawned. All of them
		// share the same velocity ranges and a 10 s life.
		int debris_num = 150;
		for (int i = 0; i < debris_num; ++i)
		{
			string resource_name = "Effects/Effect_Debris";
			UnityEngine.Object			prefab = Resources.Load(resource_name);

			if (prefab)
			{
				GameObject					debris = Instantiate(prefab, new Vector3(-9999.0f, -9999.0f, -9999.0f), Quaternion.identity) as GameObject;
				ARM_Effect					debris_guy = debris.GetComponentInChildren<ARM_Effect>();
				debris_guy.logical_pos = logical_pos + new Vector3(0.0f, 10.0f, 0.0f);
				debris_guy.altitude = 2.0f + UnityEngine.Random.value * 2.0f;
				debris_guy.delta.x = -2.0f * blow_amount + UnityEngine.Random.value * 4.0f * blow_amount;
				debris_guy.delta.y =  2.0f * blow_amount + UnityEngine.Random.value * 2.0f * blow_amount;
				debris_guy.delta.z = -2.0f * blow_amount + UnityEngine.Random.value * 4.0f * blow_amount;
				debris_guy.simulate = true;
				debris_guy.Update_Pos();
				debris_guy.life_left = 10.0f;
				debris_guy.Fade_Away(8.0f, 2.0f);
			}
		}
	}

	private void Explode()
	{
		string resource_name = "Effects/Effect_Explosion_Huge";
		UnityEngine.Object			prefab = Resources.Load(resource_name);

		if (prefab)
		{
			GameObject					explosion = Instantiate(prefab, new Vector3(-9999.0f, -9999.0f, -9999.0f), Quaternion.identity) as GameObject;
			ARM_Effect					spatial_guy = explosion.GetComponentInChildren<ARM_Effect>();
			spatial_guy.logical_pos = logical_pos;
			spatial_guy.altitude = 0.0f;
			spatial_guy.Update_Pos();
		}
	}

	private void Update()
	{
		float delta = Game_Timer.Get_Delta();
		Game_Manager gm = Game_Manager.Get_Instance();

		// Once dying, death_sequence_phase is the only driver, and the function returns at the end
		// of the switch. Because explosion_spawn_timer starts at zero, the first explosion fires
		// on the first frame of phase 1.
		if (dying && death_sequence_phase >= 0)
		{
			// SPecial death sequence.
			switch (death_sequence_phase)
			{
				// falter.
			case 0:
				animator.Pause();
				
				// Phase 0 runs for a single frame: it freezes the animation and fades out the
				// current music.
				death_sequence_phase = 1;

				AudioObject				music = AudioController.GetCurrentMusic();
				if (music)
				{
					music.FadeOut(2.0f);
				}
				break;
			case 1: // Explosions.
				explosion_spawn_timer -= delta;
				if (explosion_spawn_timer <= 0.0f)
				{
					Spawn_Explosion();
					// Stage one fires 3 explosions, 0.75 s apart. It then reloads 4 explosions at
					// 0.4 s for the next stage.
					explosion_spawn_timer = explosion_reload;
					explosions_left--;
					if (explosions_left < 1)
					{
						explosions_left = 4;
						explosion_reload = 0.4f;
						++death_sequence_phase;
					}

				}
				break;
			case 2:
				explosion_spawn_timer -= delta;
				if (explosion_spawn_timer <= 0.0f)
				{
					Spawn_Explosion();
					explosion_spawn_timer = explosion_reload;
					explosions_left--;
					if (explosions_left < 1)
					{
						explosions_left = 10;
						explosion_reload = 0.1f;
						++death_sequence_phase;
					}
				}
				else
				{
					// Between explosions the boss shakes by setting its altitude to a random value
					// in [-2, 2]. Phase 3 widens this to [-3, 3].
					altitude = -2.0f + UnityEngine.Random.value * 4.0f;
					Update_Pos();
				}
				break;
			case 3:
				explosion_spawn_timer -= delta;
				if (explosion_spawn_timer <= 0.0f)
				{
					Spawn_Explosion();
					explosion_spawn_timer = explosion_reload;
					explosions_left--;
					if (explosions_left < 1)
					{
						// After the last of the 10 rapid explosions, the flare appears and the big
						// blast follows 0.5 s later.
						Spawn_Flare();
						AudioController.Play("flare");
						++death_sequence_phase;
						explosion_spawn_timer = 0.5f;
					}
				}
				else
				{
					altitude = -3.0f + UnityEngine.Random.value * 6.0f;
					Update_Pos();
				}
				break;
			case 4: // Timed toward end.
				explosion_spawn_timer -= delta;
				if (explosion_spawn_timer <= 0.0f)
				{
					AudioController.Play("explode_huge");
					++death_sequence_phase;
					explosion_spawn_timer = 0.05f;
					Explode();
					Spawn_Debris();
					Game_Manager.Get_Instance().Shake_Camera(3.0f, 1.0f, 1.0f);
					// Slow motion starts here and is undone in phase 6.
					Game_Timer.manual_mod = true;
					Time.timeScale = 0.5f;

					animator.Play("gorg_death");
					animator.Resume();
				}
				break;
			case 5: // Creeping debris and a shockwave.
				explosion_spawn_timer -= delta;
				if (explosion_spawn_timer <= 0.0f)
				{
					Spawn_Shockwave();
					++death_sequence_phase;
					explosion_spawn_timer = 3.0f;
					// Counted once, when the shockwave appears. The boss is then held for 3 s
					// before being marked dead.
					Game_Achievements.Get_Instance().Increase_Bosses_Defeated(Level_Type.Swamp);
				}
				break;
			case 6:
				explosion_spawn_timer -= delta;
				if (explosion_spawn_timer <= 0.0f)
				{
					Time.timeScale = 1.0f;		// Resume the game.
					Game_Timer.manual_mod = false;
					++death_sequence_phase;
					is_dead = true;
				}
				break;
			default:
				break;
			}

			return;
		}


		if (!spawning)
			Robot_Update();

		if (is_dead || stun_timer > 0.0f || melee_target != null)
			return;

		// Handle spawningness.

		if (!spawning)
		{
			// Sets busy to false while walking and true while spawning. The melee timer is held at
			// 2 s throughout the spawning window.
			busy = false;

			spawn_timer -= delta;
			if (spawn_timer <= 0.0f)
			{
				// Spawn robots!
				spawning = true;
				// Movement stops for the spawning window, and spawn_timer is reused as the 8 s
				// window length.
				stop_movement = true;
				spawn_timer = 8.0f;
				animator.Play("gorg_spawn_start");
				AudioController.Play("gorg_spawn_start");
			}
		}
		else
		{
			melee_timer = 2.0f;
			busy = true;

			if (spawn_robot_timer <= 0.0f)
			{
				string			robot_name = "coilbot";
				if (robot_mode == 1)
				{
					robot_name = "probebot";
				}
				else if (robot_mode == 2)
				{
					robot_name = "signalbot";
				}


				ARM_Robot		new_robot = gm.level.Spawn_Robot(robot_name);
				// Minions take the boss's next waypoint and copy its distance_moved. They are
				// worth 0 points.
				new_robot.Set_Waypoint(current_waypoint.next_waypoint);
				new_robot.logical_pos = logical_pos;
				tk2dSprite		new_sprite = new_robot.GetComponent<tk2dSprite>();
				new_sprite.FlipX = animator.Sprite.FlipX;
				if (animator.Sprite.FlipX)
				{
					// Each minion is placed 120 units to the side the boss faces: -x when the
					// sprite is flipped, +x otherwise.
					new_robot.logical_pos += new Vector3(-120.0f, 0.0f, 0.0f);
				}
				else
				{
					new_robot.logical_pos += new Vector3(120.0f, 0.0f, 0.0f);
				}
				new_robot.Update_Pos();
				new_robot.distance_moved = distance_moved;
				new_robot.value = 0;

				spawn_robot_timer = spawn_robot_delay;

				TweenParms					parms = new TweenParms();
				parms.Prop("scale", new Vector3(0.0f, 0.0f, 0.0f));
				parms.Ease(EaseType.Linear);
				parms.Delay(0.2f);
				// HOTween.From animates from zero scale up to the sprite's current scale over 0.75
				// s, so each minion appears to grow in.
				HOTween.From(new_robot.GetComponent<tk2dSprite>(), 0.75f, parms);
			}
			else
			{
				spawn_robot_timer -= delta;
			}

			spawn_timer -= delta;
			if (spawn_timer <= 0.0f)
			{
				spawning = false;
				stop_movement = false;
				// The gap between waves is spawn_lifespan (12.5 s), not spawn_reload.
				spawn_timer = spawn_lifespan;
				animator.Play("gorg_spawn_end");
				AudioController.Play("gorg_spawn_start");
				// Advances the minion type for the next wave.
				++robot_mode;
				if (robot_mode > 2)
				{
					robot_mode = 0;
				}
			}
		}
	}
}
