/*
 * Runs a one-crew missile tower. Start records logical_pos, hides the range circle and builds the
 * missile shooter; Update only runs Base_Update.
 */
using UnityEngine;

public class ARM_Tower_Missile_Tower : ARM_Tower
{
	public bool upgrade_incendiary_warheads;
	public bool upgrade_rocked_pod;
	public bool upgrade_auto_reloader;

	void Start ()
	{
		Log.Message ("Arm_Tower_Missile_Tower::Start()");
		logical_pos = transform.position;
		range_circle = transform.FindChild ("range_circle").gameObject;
		range_circle.SetActive (false);
		
		crew = 1;
		Create_Shooters (transform, "shooter_missile");
	}

	void Update ()
	{
		Base_Update ();
	}
}
