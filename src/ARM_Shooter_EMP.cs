using UnityEngine;
using System.Collections.Generic; // for lists

/// <summary>
/// Pulse unit that skips projectiles and directly hits every robot in range, stunning them and
/// spawning a shockwave plus a spark on each.
/// </summary>
public class ARM_Shooter_EMP : ARM_Shooter
{
	public ARM_Shockwave shockwave = null;

	// Use this for initialization
	void Start()
	{
		Log.Message("Arm_Shooter_EMP::Start()");
		Base_Start();
	}

	// Update is called once per frame
	protected void Update()
	{
		float dt = Game_Timer.Get_Delta();
		Game_Manager gm = Game_Manager.Get_Instance();

		if (reload_timer <= 0.0f)
		{
			// Reads parent_tower without a check, so this unit needs a tower.
			List<ARM_Robot> rs = gm.level.Get_Robots_In_Range(logical_pos, range + parent_tower.mod_range, false);
			if (rs.Count > 0)
			{
				// Fire!
				reload_timer = reload + parent_tower.mod_reload;

				// spawn ring of energy
				GameObject shockwave_instance = Instantiate(shockwave.gameObject, new Vector3(-9999, -9999, -9999), Quaternion.identity) as GameObject;
				ARM_Shockwave s = shockwave_instance.GetComponent<ARM_Shockwave>();

				s.logical_pos = logical_pos;
				s.altitude = altitude;

				if (sfx_fire.Length > 0)
				{
					AudioController.Play(sfx_fire);
				}

				for (int i = 0; i < rs.Count; i++)
				{
					ARM_Robot r = rs[i];

					// Shielded robots take triple damage, so 10 damage with a bonus of 2 deals 36.
					if (r.shields > 0.0f)
					{
						r.Take_Damage((damage + parent_tower.mod_damage) * 3.0f, null, false, false);
					}
					else
					{
						r.Take_Damage(damage + parent_tower.mod_damage, null, false, false);
					}
					r.Stun(stun_amount + parent_tower.mod_stun);

					// spawn spark effect
					string resource = "Effects/Effect_Spark";
					Object resource_loaded = Resources.Load(resource);
					if (resource_loaded)
					{
						shockwave_instance = Instantiate(resource_loaded, new Vector3(-9999, -9999, -9999), Quaternion.identity) as GameObject;

						if (shockwave_instance)
						{
							ARM_Effect e = shockwave_instance.GetComponent<ARM_Effect>();
							e.logical_pos = r.logical_pos;
							e.offset = r.offset;
							e.altitude = r.height + r.altitude;
							e.Update_Pos();
						}
						else
						{
							Log.Error("Unable to instantiate emp generator hit effect");
						}
					}
				}
			}
		}
		else
		{
			reload_timer -= dt;
		}
	}
}
