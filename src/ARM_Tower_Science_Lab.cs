/*
 * Runs a zap tower whose bad-insulation upgrade adds a discharge to each shot. Update runs
 * Base_Update and then checks every shooter's fired flag. For each flag that is set, it clears the
 * flag, damages every robot within special_max_range, puts a spark on each one and plays one
 * shockwave at the tower.
 */
using UnityEngine;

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
		// crew is not set here, so Create_Shooters works from whatever value crew already holds.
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
					// Clearing the flag first makes each shot discharge once; two shooters that
					// fired in the same frame give two discharges.
					s.fired = false;
					
					System.Collections.Generic.List<ARM_Robot> targets = GM.level.Get_Robots_In_Range (logical_pos, special_max_range, true);
					foreach (ARM_Robot t in targets)
					{
						// the more exotic the better
						float dmg = 20;
						if (upgrade_ultra_capacitor)
						{
							dmg = 25;
						}
						t.Take_Damage (dmg);
						
						// play effect on each target
						string spark_name = "Effects/Effect_Spark";
						
						// always keep this shit, always!
						UnityEngine.Object spark_prefab = Resources.Load (spark_name);
						if (spark_prefab)
						{
							GameObject spark_object = GameObject.Instantiate (spark_prefab, new Vector3 (-9999, -9999, -9999), Quaternion.identity) as GameObject;
							if (spark_object)
							{
								ARM_Effect spark = spark_object.GetComponent<ARM_Effect> ();
								spark.logical_pos = t.logical_pos;
								spark.offset = t.offset;
								spark.altitude = t.height;
								spark.Update_Pos ();
							}
							else
							{
								Log.Error ("Unable to instantiate bad insulation hit effect");
							}
						}
					}
					
					Object shockwave_prefab = Resources.Load ("Effects/Shockwave_Bad_Insulation");
					if (shockwave_prefab)
					{
						GameObject shockwave_object = GameObject.Instantiate (
							shockwave_prefab, 
							new Vector3 (-9999, -9999, -9999), 
							Quaternion.identity) as GameObject;
						if (shockwave_object)
						{
							ARM_Shockwave shockwave = shockwave_object.GetComponent<ARM_Shockwave> ();
							shockwave.logical_pos = logical_pos;
							shockwave.Update_Pos ();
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
