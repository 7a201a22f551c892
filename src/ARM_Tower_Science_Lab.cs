using UnityEngine;

/// <summary>
/// Science lab: zap shooters; with bad insulation each shot also shocks every nearby robot.
/// </summary>
public class ARM_Tower_Science_Lab : ARM_Tower
{
	public bool upgrade_modulator;
	public bool upgrade_bad_insulation;
	public bool upgrade_ultra_capacitor;

	void Start ()
	{
		Log.Message ("Arm_Tower_Science_Lab::Start()");
		
		range_circle = transform.FindChild ("range_circle").gameObject;
		range_circle.SetActive (false);
		
		logical_pos = transform.position;
		// Crew is not set here, so the shooter count comes from the inherited value.
		Create_Shooters (transform, "shooter_zap_2");
	}

	void Update ()
	{
		Game_Manager GM = Game_Manager.Get_Instance ();
		Base_Update ();
		
		if (upgrade_bad_insulation)
		{
			foreach (ARM_Shooter s in shooter_list)
			{
				if (s.fired)
				{
					// Clearing the flag keeps one shot to one discharge; otherwise it would deal
					// damage every frame.
					s.fired = false;
					
					// Every robot within special_max_range is hit, with no minimum range; an empty
					// list still plays the shockwave.
					System.Collections.Generic.List<ARM_Robot> targets = GM.level.Get_Robots_In_Range (logical_pos, special_max_range, true);
					foreach (ARM_Robot t in targets)
					{
						// the more exotic the better
						float dmg = 20;
						// 20 damage, or 25 with the ultra capacitor, to every target for each
						// shot.
						if (upgrade_ultra_capacitor)
						{
							dmg = 25;
						}
						t.Take_Damage (dmg);
						
						// play effect on each target
						string eff = "Effects/Effect_Spark";
						
						// always keep this shit, always!
						UnityEngine.Object obj_eff = Resources.Load (eff);
						if (obj_eff)
						{
							GameObject prefab = GameObject.Instantiate (obj_eff, new Vector3 (-9999, -9999, -9999), Quaternion.identity) as GameObject;
							if (prefab)
							{
								ARM_Effect eff_component = prefab.GetComponent<ARM_Effect> ();
								eff_component.logical_pos = t.logical_pos;
								eff_component.offset = t.offset;
								eff_component.altitude = t.height;
								eff_component.Update_Pos ();
							}
							else
							{
								Log.Error ("Unable to instantiate bad insulation hit effect");
							}
						}
					}
					
					Object obj_prefab = Resources.Load ("Effects/Shockwave_Bad_Insulation");
					if (obj_prefab)
					{
						GameObject eff_effect = GameObject.Instantiate (
							obj_prefab, 
							new Vector3 (-9999, -9999, -9999), 
							Quaternion.identity) as GameObject;
						if (eff_effect)
						{
							ARM_Shockwave comp = eff_effect.GetComponent<ARM_Shockwave> ();
							comp.logical_pos = logical_pos;
							comp.Update_Pos ();
						}
						else
						{
							Log.Error ("Unable to instantiate bad insulation shockwave effect");
						}
					}
					else
					{
						Log.Error ("terror");
					}
				}
			}
		}

	}

}
