/*
 * Runs an exo-marine tower. Start places and hides the deployment marker and runs Base_Start. It
 * then sets crew to exactly two, replacing any value Base_Start set, and creates and activates the
 * troopers. Update adds melee handling to Base_Update.
 */
using UnityEngine;

public class ARM_Tower_Exo_Factory : ARM_Tower
{
	public bool upgrade_titanium_plating;
	public bool upgrade_servo_actuators;
	public bool upgrade_streamlined_production;

	void Start ()
	{
		Log.Message ("Arm_Tower_Exo_Factory::Start()");
		logical_pos = transform.position;
		range_circle = transform.FindChild ("range_circle").gameObject;
		range_circle.SetActive (false);
		
		deployment_point = transform.FindChild ("deployment_point").gameObject;
		deployment_point.transform.position = deployment_pos;
		deployment_point.SetActive (false);
		Base_Start ();
		
		crew = 2;
		Create_Troopers (this.gameObject.GetComponentInParent<ARM_Tower_Exo_Factory> (), "trooper_exo_marine");
		Activate_Troopers ();
	}

	void Update ()
	{
		Base_Update ();
		Update_Melee ();
	}
}
