/*
 * Runs a scout tower. Start hides both the normal and the upgrade range circle, keeps crew at two
 * or more and builds the scout shooters; Update only runs Base_Update.
 */
using UnityEngine;

public class ARM_Tower_Depot : ARM_Tower
{
	public bool upgrade_grenades;
	public bool upgrade_fortifications;
	public bool upgrade_scanner;
	
	void Awake ()
	{
	}

	void Start ()
	{
		Log.Message ("Arm_Tower_Depot::Start()");
		logical_pos = transform.position;
		range_circle = transform.FindChild ("range_circle").gameObject;
		range_circle.SetActive (false);
		
		range_circle_upgrade = transform.FindChild ("range_circle_upgrade").gameObject;
		range_circle_upgrade.SetActive (false);
		
		if (crew < 2)
		{
			crew = 2;
		}
		Create_Shooters (transform, "shooter_scout");
	}

	void Update () 
	{
		Base_Update ();
	}
};
