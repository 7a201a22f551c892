using UnityEngine;

/// <summary>
/// Runs a heavy trooper tower. Start places and hides the deployment marker, runs Base_Start,
/// raises crew to at least two, and creates and activates heavy troopers. Update runs Base_Update
/// and then melee handling every frame.
/// </summary>
public class ARM_Tower_Heavy_Armoury : ARM_Tower
{
	public bool upgrade_assault_rifles;
	public bool upgrade_power_swords;	
	public bool upgrade_grenade_launchers;

	void Start ()
	{
		Log.Message ("Arm_Tower_Heavy_Armoury::Start()");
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
		
		Create_Troopers (this.gameObject.GetComponentInParent<ARM_Tower_Heavy_Armoury> (), "trooper_heavy");
		Activate_Troopers ();
	}

	void Update ()
	{
		Base_Update ();
		Update_Melee ();
	}
}
