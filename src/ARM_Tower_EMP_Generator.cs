/*
 * Runs a one-crew EMP tower. Start hides the normal and upgrade range circles, records logical_pos
 * and builds the EMP shooter; Update only runs the shared Base_Update.
 */
using UnityEngine;

public class ARM_Tower_EMP_Generator : ARM_Tower
{
	public bool upgrade_pulse_aligner;
	public bool upgrade_auxiliary_generator;
	public bool upgrade_overcharge;
	
	void Start ()
	{
		Log.Message ("Arm_Tower_EMP_Generator::Start()");
		range_circle = transform.FindChild ("range_circle").gameObject;
		range_circle.SetActive (false);
		range_circle_upgrade = transform.FindChild ("range_circle_upgrade").gameObject;
		range_circle_upgrade.SetActive (false);
		
		logical_pos = transform.position;

		crew = 1;
		Create_Shooters (transform, "shooter_EMP");
	}

	void Update ()
	{
		Base_Update ();
	}
}
