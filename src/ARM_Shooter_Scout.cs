/*
 * Runs a depot shooter that adds grenade throws on top of normal fire. Outside a throw, it runs
 * the base shooter update. With the grenade upgrade, it also counts grenade_timer down and starts
 * a throw at the closest enemy in special range. A throw starts only once the shooter has a
 * target, is not firing, and the tower cooloff is spent. A throw is a 0.7 s state that suspends
 * the base update, plays a direction-specific clip, spawns one grenade about 0.1 s in, and then
 * resets the timer to grenade_reload_time.
 */
using UnityEngine;

public class ARM_Shooter_Scout : ARM_Shooter
{
    public float grenade_reload_time = 0;
    public float grenade_timer = 0;
    
    public bool throwing_grenade = false;
    public bool grenade_threw = false;
    
    public ARM_Robot grenade_target = null;
    
    
    private void Start ()
    {
        Log.Message("Arm_Shooter_Scout::Start()");
        base.Base_Start();
    }
    
    protected void Update()
    {
        float delta =  Game_Timer.Get_Delta();
        
        // Direct cast, so this shooter must belong to an ARM_Tower_Depot.
        ARM_Tower_Depot tower = (ARM_Tower_Depot)parent_tower;
        
        if (!throwing_grenade)
        {
            base.Base_Update();
            
            if (tower.upgrade_grenades)
            {
                // The reload counts down only while the level is running, so it is held while the
                // level is not running.
                if (Game_Manager.Get_Instance().level.running)
                    grenade_timer -= delta;
    
                if (grenade_timer <= 0 && target && !fire && parent_tower.special_cooloff_timer <= 0)
                {
                    ARM_Level level = Game_Manager.Get_Instance().level;
                    ARM_Upgrade grenadier_training = ARM_Vars.Get_Instance().Get_Upgrade_By_Id("grenadier_training");
                        
                    // Search range grows by 10 per grenadier_training level: a special_max_range
                    // of 200 at level 3 reaches 230.
                    grenade_target = level.Get_Closest_Enemy_Target(
                        logical_pos,
                        tower.special_max_range + grenadier_training.level * 10.0F,
                        tower.special_min_range,
                        true
                        );
                    
                    if (grenade_target)
                    {
                        // The cooloff lives on the parent tower and is added to, not set, with up
                        // to 0.25 s of random jitter. Any special checked against it is held back
                        // while it stays positive.
                        parent_tower.special_cooloff_timer += parent_tower.special_cooloff + Random.value * 0.25F;
                        
                        throwing_grenade = true;
                        grenade_threw = false;
                        
                        string anim_name = short_name;
                        
                        // West-facing directions reuse the east-side clips mirrored with FlipX; N
                        // and S leave FlipX as it was.
                        switch (current_dir)
                        {
                            case enum_dir.N:
                                animator.Play(anim_name + "_N_throw");
                                break;
                            case enum_dir.S:
                                animator.Play(anim_name + "_S_throw");
                                break;
                            case enum_dir.W:
                                animator.Play(anim_name + "_E_throw");
                                animator.Sprite.FlipX = true;
                                break;
                            case enum_dir.E:
                                animator.Play(anim_name + "_E_throw");
                                animator.Sprite.FlipX = false;
                                break;
                            case enum_dir.NE:
                                animator.Play(anim_name + "_NE_throw");
                                animator.Sprite.FlipX = false;
                                break;
                            case enum_dir.SE:
                                animator.Play(anim_name + "_SE_throw");
                                animator.Sprite.FlipX = false;
                                break;
                            case enum_dir.NW:
                                animator.Play(anim_name + "_NE_throw");
                                animator.Sprite.FlipX = true;
                                break;
                            case enum_dir.SW:
                                animator.Play(anim_name + "_SE_throw");
                                animator.Sprite.FlipX = true;
                                break;
                        }
                        
                        // Timing from 0.7: the grenade is released once the timer drops below 0.6,
                        // about 0.1 s in, and the throw ends when the timer reaches 0.
                        grenade_timer = 0.7F;
                    }
                }
            }
        }
        else
        {
            // Base_Update is skipped for the whole throw, so none of the base shooter update runs
            // until the throw ends.
            if (tower.upgrade_grenades)
                grenade_timer -= delta;
                
            // grenade_threw limits each throw to one release, even though the timer stays below
            // 0.6 for several frames.
            if (!grenade_threw && grenade_timer < 0.6F)
            {
                grenade_threw = true;
                
                string res_name = "Projectiles/projectile_grenade";
                
                UnityEngine.Object prefab = Resources.Load(res_name);
                
                if (prefab)
                {
                    GameObject go = (GameObject)GameObject.Instantiate(
                        prefab,
                        new Vector3(-9999, -9999, -9999),
                        Quaternion.identity);
                    ARM_Bullet grenade = go.GetComponent<ARM_Bullet>();
                                
                    grenade.logical_pos = logical_pos;
                    grenade.offset = offset;
                    grenade.altitude = altitude;
                    
                    grenade.has_target_pos = true;
                    // The landing point is grenade_target's position at release, while Init
                    // receives the shooter's ordinary target.
                    grenade.target_pos = grenade_target.logical_pos;
                                
                    grenade.start_pos = logical_pos;
                    grenade.start_altitude = altitude;
                                
                    grenade.Init(target, this);
                                
                    Vector3 angs = grenade.transform.eulerAngles;
                    angs.z = Random.value * 360.0F;
                    grenade.transform.eulerAngles = angs;
                    grenade.Update_Pos();
                    grenade.Update_Angle();
                    grenade.Update_Shadow();
                    
                    // Counted only when the prefab loaded and a grenade was actually spawned.
                    Game_Achievements.Get_Instance().Increase_Grenades_Used();
                }
            }
            
            if (grenade_timer <= 0)
            {
                throwing_grenade = false;
                grenade_target = null;
                // The reload starts only after the whole throw, so the throw's 0.7 s comes before
                // grenade_reload_time.
                grenade_timer = grenade_reload_time;
                
                Update_Animation("");
            }
        }
    }
}
