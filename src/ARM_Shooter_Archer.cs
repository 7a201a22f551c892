using UnityEngine;

/// <summary>
/// Archer variant with the base behaviour unchanged.
/// </summary>
public class ARM_Shooter_Archer : ARM_Shooter
{
	// Use this for initialization
	void Start()
	{
		Log.Message("Arm_Shooter_Archer::Start()");
		Base_Start();
	}
	
	// Update is called once per frame
	protected void Update()
	{
		Base_Update();
	}
}
