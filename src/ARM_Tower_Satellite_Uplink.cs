/*
 * Start records logical_pos, hides the range circle, sets crew to 1 and builds the satellite
 * shooter; Update only runs the shared Base_Update.
 */
using UnityEngine;

/// <summary>
/// Satellite uplink: one shooter.
/// </summary>
public class ARM_Tower_Satellite_Uplink : ARM_Tower
{
	public bool upgrade_GPS;
	public bool upgrade_power_core;
	
	void Start ()
	{
		Log.Message ("Arm_Tower_Satellite_Uplink::Start()");
		logical_pos = transform.position;
		range_circle = transform.FindChild ("range_circle").gameObject;
		range_circle.SetActive (false);
		
		crew = 1;
		Create_Shooters (transform, "shooter_satellite");
	}

	void Update ()
	{
		Base_Update ();
	}
}
