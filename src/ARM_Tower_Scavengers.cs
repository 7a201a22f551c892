/*
 * Runs a scavenger-drone tower. Start hides the range circle and deployment marker and runs
 * Base_Start. It then sets crew to six, overriding whatever Base_Start left, and creates and
 * activates the drones. Update only runs Base_Update.
 */
using UnityEngine;

public class ARM_Tower_Scavengers : ARM_Tower
{
	public bool upgrade_magnetic_clamps;
	public bool upgrade_detonation_charges;
	public bool upgrade_titanium_cutters;

	void Start ()
	{
		Log.Message ("Arm_Tower_Scavengers::Start()");
		range_circle = transform.FindChild ("range_circle").gameObject;
		range_circle.SetActive (false);

		logical_pos = transform.position;

		deployment_point = transform.FindChild ("deployment_point").gameObject;
		deployment_point.transform.position = deployment_pos;
		deployment_point.SetActive (false);
		Base_Start ();
		
		crew = 6;
		Create_Troopers (this.gameObject.GetComponentInParent<ARM_Tower_Scavengers> (), "drone_scavenger");
		Activate_Troopers ();
	}

	void Update ()
	{
		Base_Update ();

	}
}
