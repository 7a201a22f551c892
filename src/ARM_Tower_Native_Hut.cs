/*
 * Runs an archer tower with at least three crew; Update only runs Base_Update.
 */
using UnityEngine;

public class ARM_Tower_Native_Hut : ARM_Tower
{
	void Start ()
	{
		Log.Message ("Arm_Tower_Native_Hut::Start()");
		logical_pos = transform.position;
		range_circle = transform.FindChild ("range_circle").gameObject;
		range_circle.SetActive (false);

		if (crew < 3)
		{
			crew = 3;
		}
		Create_Shooters (transform, "shooter_archer");
	}

	void Update ()
	{
		Base_Update ();
	}
}
