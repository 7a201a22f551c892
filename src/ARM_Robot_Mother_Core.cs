/*
 * Final boss core that plays an intro, lives through waves of random robot spawns and a periodic
 * light mask, and runs a scripted death. Start fills the entry point and robot name lists, moves
 * the core onto the eye pyramid, and caches the pyramids and light mask. Update has three stages,
 * each returning before the next. While enter_mode is above zero it plays the intro. While dying
 * it runs the death phases. Otherwise it runs normal robot logic, toggles the light mask and
 * spawns random robots at random entry points.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class ARM_Robot_Mother_Core : ARM_Robot
{
	public float				explosion_spawn_timer;
	/// <summary>
	/// Explosions left in the current death stage. It is reloaded with 8 and then 20 as the stages
	/// advance.
	/// </summary>
	public int					explosions_left = 8;
	public float				explosion_reload = 0.75f;
	/// <summary>
	/// Altitude captured when dying begins. The death shaking is applied relative to it.
	/// </summary>
	public float				base_alt;

	public float				light_timer = 15.0f;			// Time to next light toggle.

	/// <summary>
	/// Intro step. Starting at 1 makes the intro play on the first frame, and 0 means the intro is
	/// over.
	/// </summary>
	public int					enter_mode = 1;
	/// <summary>
	/// Set while the light mask is fading. It pauses the core's normal behaviour until the fade
	/// completes.
	/// </summary>
	public bool					light_modeing = false;
	/// <summary>
	/// Wait time for the current intro step.
	/// </summary>
	public float				enter_timer = 0.0f;
	public ARM_Spatial_Object	pyramid_SW;
	public ARM_Spatial_Object	pyramid_SE;
	public ARM_Spatial_Object	pyramid_N;
	public ARM_Spatial_Object	pyramid_NW;
	public ARM_Spatial_Object	pyramid_NE;
	public tk2dSprite			light_mask;

	private void Start()
	{
		// Entry point names handed to the level's spawner. A random one is chosen for each spawn.
		entry_point_list.Add("A");
		entry_point_list.Add("B");
		entry_point_list.Add("C");
		entry_point_list.Add("D");
		entry_point_list.Add("E");

		// Pool of robot types for the random spawns, chosen with equal weight.
		random_robot_list.Add("probebot");
		random_robot_list.Add("probebot2");
		random_robot_list.Add("signalbot");
		random_robot_list.Add("signalbot2");
		random_robot_list.Add("guardbot");
		random_robot_list.Add("guardbot2");
		random_robot_list.Add("coilbot");
		random_robot_list.Add("gunhawk");
		random_robot_list.Add("gyrolisk");

		GameObject					eye_object = GameObject.Find("Core_Pyramid_Eye");
		if (eye_object)
		{
			ARM_Spatial_Object			green_pyramid = eye_object.GetComponent<ARM_Spatial_Object>();
			// The core takes the eye pyramid's position and altitude with a zero offset, and the
			// eye itself is hidden.
			logical_pos = green_pyramid.logical_pos;
			altitude = green_pyramid.altitude;
			offset = Vector3.zero;
			Update_Pos();
			eye_object.SetActive(false);
		}
		// The scene must contain all five pyramid objects and the light_mask object, because each
		// lookup is used directly.
		pyramid_SW = GameObject.Find("Core_Pyramid_SW").GetComponent<ARM_Spatial_Object>();
		pyramid_SE = GameObject.Find("Core_Pyramid_SE").GetComponent<ARM_Spatial_Object>();
		pyramid_NE = GameObject.Find("Core_Pyramid_NE").GetComponent<ARM_Spatial_Object>();
		pyramid_NW = GameObject.Find("Core_Pyramid_NW").GetComponent<ARM_Spatial_Object>();
		pyramid_N = GameObject.Find("Core_Pyramid_N").GetComponent<ARM_Spatial_Object>();

		light_mask = GameObject.Find("light_mask").GetComponent<tk2dSprite>();
		light_mask.gameObject.SetActive(false);
	}

	private void Spawn_Explosion()
	{
		string resource_name = "Effects/Effect_Generic_Explosion";
		UnityEngine.Object			prefab = Resources.Load(resource_name);

		if (prefab)
		{
			GameObject					death = Instantiate(prefab, new Vector3(-9999.0f, -9999.0f, -9999.0f), Quaternion.identity) as GameObject;
			ARM_Effect					spatial_guy = death.GetComponent<ARM_Effect>();
			Vector3						offset = new Vector3();

			float						offset_range = 100.0f;
			float						offset_range_y = 40.0f;

			// Explosions scatter over a 200 by 80 box around the core, with altitude between 50
			// and 100.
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
				// The flare fades to transparent over 0.1 s, after a 0.2 s delay.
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

			// x and z velocities fall in [-512, 512] and y velocities in [512, 1024], so every
			// piece is thrown upward.
			part.delta.x = -2.0f * blow_amount + UnityEngine.Random.value * 4.0f * blow_amount;
			part.delta.y =  2.0f * blow_amount + UnityEngine.Random.value * 2.0f * blow_amount;
			part.delta.z = -2.0f * blow_amount + UnityEngine.Random.value * 4.0f * blow_amount;
			part.rotate_delta = -20.0f + UnityEngine.Random.value * 40.0f;
			part.altitude = part.transform.localPosition.y;
			part.gameObject.transform.parent = null;
			part.logical_pos = logical_pos;
			Vector3 angle = part.transform.eulerAngles;
			angle.z = UnityEngine.Random.value * 360.0f;
			part.transform.eulerAngles = angle;
			part.life_left = 10.0f;
			part.Update_Pos();
			part.Fade_Away(8.0f, 2.0f);
		}

		// 250 extra debris effects, more than a smaller boss would throw.
		int debris_num = 250;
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
		Game_Manager				gm = Game_Manager.Get_Instance();
		float						delta = Game_Timer.Get_Delta();

		// During the intro, neither the death sequence nor Robot_Update runs.
		if (enter_mode > 0)
		{
			switch (enter_mode)
			{
			case 0:
				enter_mode = 1;
				break;
			case 1:
				// Step 1 shakes the camera and then waits 1 s before the pyramids start to move.
				gm.Shake_Camera(24.0f, 6.0f, 2400.0f);
				enter_timer = 1.0f;
				enter_mode = 2;
				break;
			case 2:
				enter_timer -= delta;
				if (enter_timer <= 0.0f)
				{
					enter_mode = 3;

					{
						TweenParms					parms = new TweenParms();
						// Over 3 s, SW moves 50 units left and SE 50 units right. NW and NE move
						// 25 outward and 25 along y, and N rises 100 in altitude. Each target is
						// computed from the pyramid's position at this moment.
						parms.Prop("logical_pos", new Vector3(-50.0f, 0.0f, 0.0f) + pyramid_SW.logical_pos);
						parms.Ease(EaseType.Linear);
						HOTween.To(pyramid_SW, 3.0f, parms);
					}
					{
						TweenParms					parms = new TweenParms();
						parms.Prop("logical_pos", new Vector3(50.0f, 0.0f, 0.0f) + pyramid_SE.logical_pos);
						parms.Ease(EaseType.Linear);
						HOTween.To(pyramid_SE, 3.0f, parms);
					}
					{
						TweenParms					parms = new TweenParms();
						parms.Prop("logical_pos", new Vector3(-25.0f, 25.0f, 0.0f) + pyramid_NW.logical_pos);
						parms.Ease(EaseType.Linear);
						HOTween.To(pyramid_NW, 3.0f, parms);
					}
					{
						TweenParms					parms = new TweenParms();
						parms.Prop("logical_pos", new Vector3(25.0f, 25.0f, 0.0f) + pyramid_NE.logical_pos);
						parms.Ease(EaseType.Linear);
						HOTween.To(pyramid_NE, 3.0f, parms);
					}
					{
						TweenParms					parms = new TweenParms();
						parms.Prop("altitude", pyramid_N.altitude + 100.0f);
						parms.Ease(EaseType.Linear);
						HOTween.To(pyramid_N, 3.0f, parms);
					}

					enter_timer = 3.0f;
				}
				break;
			case 3:
				enter_timer -= delta;
				if (enter_timer <= 0.0f)
				{
					// After the 3 s of tweens, the intro ends and no_aim is cleared.
					enter_mode = 0;
					no_aim = false;
				}
				break;
			case 4:
				break;
			}

			return;
		}

		if (dying && death_sequence_phase >= 0)
		{
			// SPecial death sequence.
			switch (death_sequence_phase)
			{
				// falter.
			case 0:
				// Kills every robot in the level except those named mother_core.
				foreach (ARM_Robot robot in gm.level.robot_list)
				{
					if (robot.short_name != "mother_core")
					{
						robot.Die();
					}
				}
				// Clears both timer modes before the sequence, then turns manual_mod back on for
				// slow motion in phase 4.
				Game_Timer.manual_mod = false;
				Game_Timer.high_speed = false;


				animator.Pause();
				death_sequence_phase = 1;
				base_alt = altitude;
				// Fades out the light mask if it is on. The OnComplete callback hides it and
				// clears light_modeing.
				if (light_mask.enabled)
				{
					light_mask.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
					TweenParms					parms = new TweenParms();
					parms.Prop("color", new Color(1.0f, 1.0f, 1.0f, 0.0f));
					parms.Ease(EaseType.Linear);
					HOTween.To(light_mask, 2.0f, parms).ApplyCallback(CallbackType.OnComplete, delegate()
					{
						light_mask.gameObject.SetActive(false);
						light_modeing = false;
					});
				}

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
					explosion_spawn_timer = explosion_reload;
					explosions_left--;
					if (explosions_left < 1)
					{
						// Stage one fires 8 explosions, 0.75 s apart. Stage two fires 8 more at
						// 0.4 s, and stage three fires 20 at 0.1 s.
						explosions_left = 8;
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
						explosions_left = 20;
						explosion_reload = 0.1f;
						++death_sequence_phase;
					}
				}
				else
				{
					// The core jitters within 2 units of base_alt, and within 3 in phase 3. For
					// example, base_alt 40 with Random.value 0.5 gives exactly 40.
					altitude = base_alt + (-2.0f + UnityEngine.Random.value * 4.0f);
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
						Spawn_Flare();
						AudioController.Play("flare");
						++death_sequence_phase;
						explosion_spawn_timer = 0.5f;
					}
				}
				else
				{
					altitude = base_alt + (-3.0f + UnityEngine.Random.value * 6.0f);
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
					// Hides the shadow along with the core as the core breaks apart.
					sprite_shadow.gameObject.SetActive(false);
					Game_Manager.Get_Instance().Shake_Camera(3.0f, 1.0f, 1.0f);
					Game_Timer.manual_mod = true;
					Time.timeScale = 0.5f;

					animator.Play("mother_core_death");
					animator.Resume();
				}
				break;
			case 5: // Creeping debris and a shockwave.
				explosion_spawn_timer -= delta;
				if (explosion_spawn_timer <= 0.0f)
				{
					Spawn_Shockwave();
					++death_sequence_phase;
					// After the shockwave, the core is held for 6 s before being marked dead.
					explosion_spawn_timer = 6.0f;
					Game_Achievements.Get_Instance().Increase_Bosses_Defeated(Level_Type.City);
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

		// Unlike the intro and the death sequence, the base robot update runs here every frame.
		Robot_Update();

		if (light_modeing)
		{
			// While the mask is fading, the core neither descends, counts the light timer nor
			// spawns.
			return;
		}

		if (is_dead || stun_timer > 0.0f || melee_target != null)
			return;

		if (altitude > 10.0f)
		{
			// Sinks 5 units per second until altitude is 10 or less.
			altitude -= delta * 5.0f;
		}

		if (light_timer > 0.0f)
		{
			light_timer -= delta;

			if (light_timer <= 0.0f)
			{
				// Fades the mask out over 2 s and deactivates it if it is showing. Otherwise it
				// activates the mask at zero alpha and fades it in.
				if (light_mask.gameObject.activeSelf)
				{
					light_mask.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
					TweenParms					parms = new TweenParms();
					parms.Prop("color", new Color(1.0f, 1.0f, 1.0f, 0.0f));
					parms.Ease(EaseType.Linear);
					HOTween.To(light_mask, 2.0f, parms).ApplyCallback(CallbackType.OnComplete, delegate()
					{
						light_mask.gameObject.SetActive(false);
						light_modeing = false;
					});
				}
				else
				{
					light_mask.gameObject.SetActive(true);
					light_mask.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
					TweenParms					parms = new TweenParms();
					parms.Prop("color", new Color(1.0f, 1.0f, 1.0f, 1.0f));
					parms.Ease(EaseType.Linear);
					HOTween.To(light_mask, 2.0f, parms).ApplyCallback(CallbackType.OnComplete, delegate()
					{
						light_modeing = false;
					});
				}
				light_modeing = true;
				// Because light_modeing makes Update return early, this 17 s only starts counting
				// once the 2 s fade has completed.
				light_timer = 15.0f + 2.0f;
			}
		}

		spawn_timer -= delta;
		if (spawn_timer <= 0.0f)
		{
			// Random.Range on ints excludes the upper bound, so every index stays inside its list.
			int rand_robot = UnityEngine.Random.Range(0, random_robot_list.Count);
			int rand_entry = UnityEngine.Random.Range(0, entry_point_list.Count);
			// Adding the delay, rather than assigning it, keeps any overshoot. For example, a
			// timer at -0.02 plus a 2.0 s delay gives 1.98.
			spawn_timer += UnityEngine.Random.Range(1.0f, 3.0f);
			gm.level.Spawn_Robot(random_robot_list[rand_robot], entry_point_list[rand_entry]);
		}
	}

	public List<string>  entry_point_list = new List<string>();
	public List<string> random_robot_list = new List<string>();
	/// <summary>
	/// The first random spawn comes 1 s after normal play begins, since the timer is frozen during
	/// the intro.
	/// </summary>
	public float spawn_timer = 1.0f;
}
