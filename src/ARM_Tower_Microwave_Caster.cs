/*
 * Runs a one-crew microwave caster tower. Start hides the normal and upgrade range circles,
 * records logical_pos and builds the caster shooter; Update only runs Base_Update each frame.
 */
using UnityEngine;

public class ARM_Tower_Microwave_Caster : ARM_Tower
{
	public bool upgrade_targeting_buffer;
	public bool upgrade_enchanced_refractor;
	public bool upgrade_orbital_transmitter;

	void Start ()
	{
		Log.Message ("Arm_Tower_Microwave_Caster::Start()");
		range_circle = transform.FindChild ("range_circle").gameObject;
		range_circle.SetActive (false);
		
		range_circle_upgrade = transform.FindChild ("range_circle_upgrade").gameObject;
		range_circle_upgrade.SetActive (false);

		logical_pos = transform.position;
		
		crew = 1;
		Create_Shooters (transform, "shooter_microwave_caster");
	}

	void Update ()
	{
		Base_Update ();
	}
}
