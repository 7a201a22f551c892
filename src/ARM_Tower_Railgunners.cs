/*
 * Runs a railgunner tower with at least two crew. Start hides the normal and upgrade range circles
 * before building the shooters; Update only runs Base_Update.
 */
using UnityEngine;

public class ARM_Tower_Railgunners : ARM_Tower
{
	public bool upgrade_ultra_dense_slugs;
	public bool upgrade_magnetic_flux;

	void Start ()
	{
		Log.Message ("Arm_Tower_Railgunners::Start()");
		logical_pos = transform.position;
		range_circle = transform.FindChild ("range_circle").gameObject;
		range_circle.SetActive (false);

		range_circle_upgrade = transform.FindChild ("range_circle_upgrade").gameObject;
		range_circle_upgrade.SetActive (false);

		if (crew < 2)
		{
			crew = 2;
		}
		Create_Shooters (transform, "shooter_railgunner");
	}

	void Update ()
	{
		Base_Update ();
	}
}
