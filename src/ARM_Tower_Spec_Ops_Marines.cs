/*
 * Runs a spec-ops trooper tower. Start places and hides the deployment marker, runs Base_Start,
 * raises crew to at least two, and creates and activates the troopers. Update runs Base_Update
 * followed by melee handling each frame.
 */
using UnityEngine;

public class ARM_Tower_Spec_Ops_Marines : ARM_Tower
{
	public bool upgrade_claymores;
	public bool upgrade_cloaking;
	public bool upgrade_disruptor_grenades;

	void Start ()
	{
		Log.Message ("Arm_Tower_Spec_Ops_Marines::Start()");
		logical_pos = transform.position;
		range_circle = transform.FindChild ("range_circle").gameObject;
		range_circle.SetActive (false);

		deployment_point = transform.FindChild ("deployment_point").gameObject;
		deployment_point.transform.position = deployment_pos;
		deployment_point.SetActive (false);
		Base_Start ();
		if (crew < 2)
		{
			crew = 2;
		}

		Create_Troopers (this.gameObject.GetComponentInParent<ARM_Tower_Spec_Ops_Marines> (), "trooper_spec_op");
		Activate_Troopers ();
	}

	void Update ()
	{
		Base_Update ();
		Update_Melee ();
	}
}
