/*
 * Runs a hunter-drone tower. Start hides the range circle, sets crew to six, and creates and
 * activates the drones without a deployment marker or Base_Start. Update only runs Base_Update.
 */
using UnityEngine;

public class ARM_Tower_Hunters : ARM_Tower
{
	public bool upgrade_high_power_cutters;
	public bool upgrade_nail_guns;
	public bool upgrade_EMP_detonators;

	void Start ()
	{
		Log.Message ("Arm_Tower_Hunters::Start()");
		range_circle = transform.FindChild ("range_circle").gameObject;
		range_circle.SetActive (false);

		logical_pos = transform.position;
		
		crew = 6;
		Create_Troopers (this.gameObject.GetComponentInParent<ARM_Tower_Hunters> (), "drone_hunter");
		Activate_Troopers ();
	}

	void Update ()
	{
		Base_Update ();

	}
}
