/*
 * Runs a marine tower. Start places and hides the deployment marker, runs Base_Start, ensures at
 * least two crew, and creates and activates marine troopers. Update runs the shared base logic and
 * melee handling each frame.
 */
using UnityEngine;

public class ARM_Tower_Barracks : ARM_Tower
{
	public bool upgrade_reinforced_armour;
	public bool upgrade_weapon_replicator;	
	public bool upgrade_bazooka;

	public bool bazooka_in_use = false; public float bazooka_reload = 10f;

	void Start ()
	{
		Log.Message ("Arm_Tower_Barracks::Start()");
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
		Create_Troopers (this.gameObject.GetComponentInParent<ARM_Tower_Barracks> (), "trooper_marine");
		Activate_Troopers ();
	}

	void Update ()
	{
		Base_Update ();
		Update_Melee ();

	}
}
