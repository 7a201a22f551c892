/*
 * Runs a missile tower's shooter with two independent weapons, both timed by frame delta. The main
 * launcher counts missile_timer down. Once it is spent, the launcher fires one missile at the
 * closest eligible enemy, switching to an incendiary prefab when the tower has that upgrade. With
 * the rocket pod upgrade, a second cycle counts rocket_timer down and then fires a salvo of
 * rockets spaced ssalvo_delay apart before reloading. Each projectile is spawned off-screen, then
 * placed through its own position and shadow updates.
 */
using UnityEngine;

public class ARM_Shooter_Missile : ARM_Shooter
{
    /// <summary>
    /// Salvo state: ssalvo_timer spaces rockets within one salvo, and ssalvo_left counts the
    /// rockets still to fire, refilled from ssalvo_amount after each full salvo.
    /// </summary>
    public float ssalvo_timer = 0F;
    public float missile_timer_reload = 10.0F;
    public float missile_timer = 10.0F;
    public float rocket_timer = 10.0F;
    public float rocket_reload = 10.0F;
    public float ssalvo_delay = 0.15F;
    public int ssalvo_left = 8;
    public int ssalvo_amount = 8;

    private void Start ()
    {
        Log.Message("Arm_Shooter_Missile::Start()");
        base.Base_Start();
    }
    
    protected void Update()
    {
        float delta = Game_Timer.Get_Delta();
        
        // Direct cast, so the parent tower must be an ARM_Tower_Missile_Tower; any other tower
        // type throws InvalidCastException here.
        ARM_Tower_Missile_Tower tower = (ARM_Tower_Missile_Tower)parent_tower;
        
        // While no target is found the timer stays at or below zero, so the search repeats every
        // frame until an enemy is in range.
        if (missile_timer <= 0)
        {
            ARM_Level level = Game_Manager.Get_Instance().level;
            
            ARM_Robot robot = level.Get_Closest_Enemy_Target(
                logical_pos,
                range,
                parent_tower.special_min_range,
                no_target_air);
            
            if (robot)
            {
                // Reload adds the tower's mod_reload: with the default 10 and a mod_reload of -2,
                // the next missile is ready 8 seconds later.
                missile_timer = missile_timer_reload + parent_tower.mod_reload;
                
                string res_name = "Projectiles/projectile_missile_tower";
                
                if (tower.upgrade_incendiary_warheads)
                    res_name = "Projectiles/projectile_missile_incendiary";
                
                UnityEngine.Object prefab = Resources.Load(res_name);
                
                if (prefab)
                {
                    // Spawned at -9999 so that its first real placement comes from Update_Pos
                    // below, using the shooter's logical position.
                    GameObject go = (GameObject)GameObject.Instantiate(
                        prefab,
                        new Vector3(-9999, -9999, -9999),
                        Quaternion.identity);
                    ARM_Missile missile = go.GetComponent<ARM_Missile>();
                                
                    missile.logical_pos = logical_pos;
                    missile.offset = offset;
                    missile.altitude = altitude;
                                
                    Vector3 angs = missile.transform.eulerAngles;
                    angs.z = Random.value * 360.0F;
                    missile.transform.eulerAngles = angs;
                    missile.Update_Pos();
                    missile.Update_Shadow();
                    missile.target = robot;
                    
                    AudioController.Play("missile");
                }
            }
        }
        else
            missile_timer -= delta;
        
        // A timer is decremented only on frames when it is still positive, so the frame that takes
        // it to zero or below fires nothing; firing starts on the next frame.
        if (tower.upgrade_rocked_pod)
        {
            if (rocket_timer <= 0)
            {
                ARM_Level level = Game_Manager.Get_Instance().level;
                
                if (ssalvo_timer <= 0)
                {
                    // Searches out to the tower's special_max_range with no minimum range, and
                    // passes true where the missile search passes no_target_air.
                    ARM_Robot robot = level.Get_Closest_Enemy_Target(
                        logical_pos,
                        parent_tower.special_max_range,
                        0,
                        true);
                    
                    if (robot)
                    {
                        string res_name = "Projectiles/projectile_rocket";
                
                        UnityEngine.Object prefab = Resources.Load(res_name);
                        
                        if (prefab)
                        {
                            GameObject go = (GameObject)GameObject.Instantiate(
                                prefab,
                                new Vector3(-9999, -9999, -9999),
                                Quaternion.identity);
                            ARM_Bullet rocket = go.GetComponent<ARM_Bullet>();
                                        
                            rocket.logical_pos = logical_pos;
                            rocket.offset = offset;
                            rocket.altitude = altitude;
                            
                            rocket.has_target_pos = true;
                            // The aim point is scattered around the robot, with x shifted by -8 to
                            // 0 and y by -4 to +4; with Random.value 0.5 for both, it lands 4
                            // units left of the robot and level with it.
                            rocket.target_pos =
                                robot.logical_pos +
                                new Vector3(
                                    -8.0F + Random.value * 8.0F,
                                    -4.0F + Random.value * 8.0F,
                                    0.0F);
                                        
                            rocket.start_pos = logical_pos;
                            rocket.start_altitude = altitude;
                                        
                            rocket.Init(robot, this);
                                        
                            Vector3 angs = rocket.transform.eulerAngles;
                            angs.z = Random.value * 360.0F;
                            rocket.transform.eulerAngles = angs;
                            rocket.Update_Pos();
                            rocket.Update_Angle();
                            rocket.Update_Shadow();
                        }
                
                        ssalvo_left--;
                        if (ssalvo_left <= 0)
                        {
                            // With the defaults, eight rockets 0.15 s apart take about 1.05 s,
                            // followed by a 10 s reload. ssalvo_timer is left at or below zero, so
                            // the next salvo's first rocket goes as soon as rocket_timer runs out.
                            rocket_timer = rocket_reload;
                            ssalvo_left = ssalvo_amount;
                        }
                        else
                            ssalvo_timer = ssalvo_delay;
                    }
                }
                else
                    ssalvo_timer -= delta;
            }
            else
                rocket_timer -= delta;
        }
    }
}
