/*
 * Logs its start, then leaves startup and per-frame firing to the ARM_Shooter base routines,
 * adding only mortar fields.
 */
using UnityEngine;

public class ARM_Shooter_Ranger : ARM_Shooter
{
    public bool has_mortar = false;
    public float mortar_reload_time = 0;
    public float mortar_timer = 0;
    
    private void Start ()
    {
        Log.Message("Arm_Shooter_Ranger::Start()");
        base.Base_Start();
    }
    
    protected void Update()
    {
        base.Base_Update();
    }
}
