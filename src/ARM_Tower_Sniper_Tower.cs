/*
 * Runs a two-crew sniper tower. Start records logical_pos, hides both the normal and the upgrade
 * range circle and builds the sniper shooters; Update only runs Base_Update.
 */
using UnityEngine;

public class ARM_Tower_Sniper_Tower : ARM_Tower
{
	public bool upgrade_heavy_barrels;
	public bool upgrade_HE_rounds;
	public bool upgrade_flashbangs;
	
	void Start ()
	{
		Log.Message ("Arm_Tower_Sniper_Tower::Start()");
		logical_pos = transform.position;
		range_circle = transform.FindChild ("range_circle").gameObject;
		range_circle.SetActive (false);
		
		range_circle_upgrade = transform.FindChild ("range_circle_upgrade").gameObject;
		range_circle_upgrade.SetActive (false);
		
		crew = 2;
		Create_Shooters (transform, "shooter_sniper");
	}

	void Update ()
	{
		Base_Update ();
	}

};
