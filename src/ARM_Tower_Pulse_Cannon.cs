/*
 * Runs a one-crew pulse cannon tower. Start hides the range circle, records logical_pos and builds
 * the shooter; Update only runs Base_Update.
 */
using UnityEngine;

public class ARM_Tower_Pulse_Cannon : ARM_Tower
{
	public bool upgrade_magnetic_condenser;
	public bool upgrade_transfusor;
	public bool upgrade_particle_matrix;

	void Start ()
	{
		Log.Message ("Arm_Tower_Pulse_Cannon::Start()");
		range_circle = transform.FindChild ("range_circle").gameObject;
		range_circle.SetActive (false);

		logical_pos = transform.position;
		
		crew = 1;
		Create_Shooters (transform, "shooter_pulse_cannon");
	}

	void Update ()
	{
		Base_Update ();

	}
}
