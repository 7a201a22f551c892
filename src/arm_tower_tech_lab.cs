/*
 * A tech lab tower. On Start it hides both range circles, stores its position as logical_pos, sets
 * a crew of one and creates zap shooters; each frame it defers to Base_Update.
 */
using UnityEngine;
public class ARM_Tower_Tech_Lab : ARM_Tower
{	
	public bool upgrade_radar;
	public bool upgrade_capacitor;
	public bool upgrade_transformer;

	// Use this for initialization
	void Start () 
	{
		Log.Message("Arm_Tower_Tech_Lab::Start()");
		range_circle = transform.FindChild("range_circle").gameObject;
		range_circle.SetActive(false);
		range_circle_upgrade = transform.FindChild("range_circle_upgrade").gameObject;
		range_circle_upgrade.SetActive(false);
		
		logical_pos = transform.position;
		crew = 1;
		
		Create_Shooters(transform,"shooter_zap");
	}

	void Update () 
	{
		Base_Update();
	}
}
