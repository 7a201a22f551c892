/*
 * Climbs with growing speed until altitude reaches 1600, repositioning every frame, and only then
 * runs the base shooter update, so it cannot fire while rising.
 */
using UnityEngine;

public class ARM_Shooter_Satellite : ARM_Shooter
{
    public float alt_mod = 75.0F;
    
    private void Start ()
    {
        Log.Message("Arm_Shooter_Satellite::Start()");
        base.Base_Start();
    }
    
    protected void Update()
    {
        float delta =  Game_Timer.Get_Delta();
        
        if (altitude < 1600.0F)
        {
            alt_mod += delta * 100.0F;
            altitude += delta * alt_mod;
            Update_Pos();
        }
        else
            base.Base_Update();
    }
}
