/*
 * Runs a sniper shooter that can lob flashbangs while its normal fire keeps running. With the
 * flashbang upgrade, flashbang_timer counts down. A throw starts at the closest enemy in special
 * range once the shooter has a target, is not firing, and the tower cooloff is spent. A throw
 * lasts 0.7 s, spawns one flashbang about 0.1 s in, and then resets the timer to flashbang_reload.
 */
using UnityEngine;

public class ARM_Shooter_Sniper : ARM_Shooter
{
    public float flashbang_reload = 0;
    public float flashbang_timer = 0;
    
    public bool throwing_flashbang = false;
    public bool flashbang_threw = false;
    
    public ARM_Robot flashbang_target = null;
    
    private void Start ()
    {
        Log.Message("Arm_Shooter_Sniper::Start()");
        base.Base_Start();
    }
    
    protected void Update()
    {
        float delta =  Game_Timer.Get_Delta();
        
        // Normal firing goes on while a flashbang is thrown, as the sniper has no throw animation.
        base.Base_Update();
        
        // Direct cast, so the parent tower must be an ARM_Tower_Sniper_Tower.
        ARM_Tower_Sniper_Tower tower = (ARM_Tower_Sniper_Tower)parent_tower;
        
        if (!throwing_flashbang)
        {
            if (tower.upgrade_flashbangs)
            {
                // Unlike the scout's grenade timer, this reload also counts down while the level
                // is not running.
                flashbang_timer -= delta;
                
                if (flashbang_timer <= 0 && target && !fire && parent_tower.special_cooloff_timer <= 0)
                {
                    ARM_Level level = Game_Manager.Get_Instance().level;
                    ARM_Upgrade grenadier_training = ARM_Vars.Get_Instance().Get_Upgrade_By_Id("grenadier_training");
                        
                    // Range grows by 10 per grenadier_training level, the same upgrade the scout
                    // grenade uses; special_min_range excludes enemies that are too close.
                    flashbang_target = level.Get_Closest_Enemy_Target(
                        logical_pos,
                        tower.special_max_range + grenadier_training.level * 10.0F,
                        tower.special_min_range,
                        true
                        );
                    
                    if (flashbang_target)
                    {
                        // The tower-wide cooloff is added to, with up to 0.25 s of jitter, and
                        // holds back further specials while it is positive.
                        parent_tower.special_cooloff_timer += parent_tower.special_cooloff + Random.value * 0.25F;

                        throwing_flashbang = true;
                        flashbang_threw = false;
                        
                        // From 0.7, the flashbang is released once the timer is below 0.6, and the
                        // throw ends at 0.
                        flashbang_timer = 0.7F;
                    }
                }
            }
        }
        else
        {
            if (tower.upgrade_flashbangs)
                    flashbang_timer -= delta;
            
            // flashbang_threw limits each throw to a single spawn across the frames the timer
            // spends below 0.6.
            if (!flashbang_threw && flashbang_timer < 0.6F)
            {
                flashbang_threw = true;
                
                string res_name = "Projectiles/projectile_flashbang";
                
                UnityEngine.Object prefab = Resources.Load(res_name);
                
                if (prefab)
                {
                    GameObject go = (GameObject)GameObject.Instantiate(
                        prefab,
                        new Vector3(-9999, -9999, -9999),
                        Quaternion.identity);
                    ARM_Bullet flashbang = go.GetComponent<ARM_Bullet>();
                                
                    flashbang.logical_pos = logical_pos;
                    flashbang.offset = offset;
                    flashbang.altitude = altitude;
                    
                    flashbang.has_target_pos = true;
                    // Aimed at the flashbang target's position as it stands at release.
                    flashbang.target_pos = flashbang_target.logical_pos;
                                
                    flashbang.start_pos = logical_pos;
                    flashbang.start_altitude = altitude;
                                
                    flashbang.Init(target, this);
                                
                    Vector3 angs = flashbang.transform.eulerAngles;
                    angs.z = Random.value * 360.0F;
                    flashbang.transform.eulerAngles = angs;
                    flashbang.Update_Pos();
                    flashbang.Update_Angle();
                    flashbang.Update_Shadow();
                    
                    // Flashbangs count toward the same grenade achievement counter.
                    Game_Achievements.Get_Instance().Increase_Grenades_Used();
                }
            }
            
            if (flashbang_timer <= 0)
            {
                throwing_flashbang = false;
                flashbang_target = null;
                // Reload begins after the throw ends; with a flashbang_reload of 0, the next throw
                // can start on the next qualifying frame.
                flashbang_timer = flashbang_reload;
                
                Update_Animation("");
            }
        }
    }
}
