/*
 * Runs a one-crew gauss tower. Start records logical_pos, hides both the normal and the upgrade
 * range circle and builds the gauss shooter; Update only runs the shared Base_Update.
 */
using UnityEngine;

public class ARM_Tower_Gauss_Tower : ARM_Tower
{
	public bool upgrade_uranium_depleted_rounds;
	public bool upgrade_exposed_pressure_chamber;
	public bool upgrade_high_velocity_launcher;

	void Start ()
	{
		Log.Message ("Arm_Tower_Gauss_Tower::Start()");
		logical_pos = transform.position;
		range_circle = transform.FindChild ("range_circle").gameObject;
		range_circle.SetActive (false);
		
		range_circle_upgrade = transform.FindChild ("range_circle_upgrade").gameObject;
		range_circle_upgrade.SetActive (false);

		crew = 1;
		Create_Shooters (transform, "shooter_gauss");
	}

	void Update ()
	{
		Base_Update ();
	}
}
