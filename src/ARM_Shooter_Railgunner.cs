/*
 * Logs its start, then leaves startup and per-frame work to the ARM_Shooter base routines.
 */
using UnityEngine;

public class ARM_Shooter_Railgunner : ARM_Shooter
{
    private void Start ()
    {
        Log.Message("Arm_Shooter_Railgunner::Start()");
        base.Base_Start();
    }
    
    protected void Update()
    {
        base.Base_Update();
    }
}
