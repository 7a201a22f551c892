/*
 * Drives a boss robot that smashes on a repeating timer, damaging every trooper in every tower,
 * and plays a scripted death sequence once dying. Update handles dying first, advancing
 * death_sequence_phase one step per frame and returning. Otherwise it runs Robot_Update between
 * smashes and alternates smash_timer between a smash_reload wait and a smash_lifespan smash. The
 * death phases share explosion_spawn_timer, explosions_left and explosion_reload, and half-speed
 * Time.timeScale lasts from the main blast until the last phase.
 */
using UnityEngine;
using Holoville.HOTween;

public class ARM_Robot_Zorg : ARM_Robot {
    /// <summary>
    /// True for the smash_lifespan seconds of a smash; while set, Update skips Robot_Update.
    /// </summary>
    public bool smashing = false;
    /// <summary>
    /// Counts down in both states: seconds to the next smash while idle, seconds left in the smash
    /// while smashing.
    /// </summary>
    public float smash_timer = 0;
    public float smash_lifespan = 2.5f;
    public float smash_reload = 24;

    public float explosion_spawn_timer; //Timer for spawning explosions until the robot's energy runs out
    /// <summary>
    /// Explosions still to spawn in the current death phase: 3, then 4, then 10.
    /// </summary>
    public int explosions_left = 3;
    public float explosion_reload = 0.75f;

    void Start() {
        // Primes the first smash about 24 seconds in rather than on the first eligible frame.
        smash_timer = smash_reload;
    }

    //Small explosion used during boss death
    void Spawn_Explosion() {
        string path = "Effects/Effect_Generic_Explosion";
        // Loaded on every call; a missing resource spawns nothing.
        UnityEngine.Object explosion_obj = Resources.Load(path);
        if (explosion_obj) {
            GameObject explosion_instance = Instantiate(explosion_obj, new Vector3(-9999, -9999, -9999), Quaternion.identity) as GameObject;
            ARM_Effect inst_effect = explosion_instance.GetComponent<ARM_Effect>();
            Vector3 loc_pos = new Vector3();
            float x_range = 100;
            float z_range = 40;
            // Offset around the robot: x in [-100, 100) and, from z_range, y in [-40, 40), at an
            // altitude of 50 to 100.
            loc_pos.x = -x_range + (Random.value*(x_range*2));
            loc_pos.y = -z_range + (Random.value*(z_range*2));

            inst_effect.logical_pos = logical_pos + loc_pos;
            inst_effect.altitude = 50 + (Random.value*50);
            inst_effect.Update_Pos();
        }
    }

    //The giant flare of the explosion when the boss dies
    void Spawn_Flare() {
        //Spawn shockwave
        string shockwave_path = "Effects/Shockwave_Flare";
        UnityEngine.Object shockwave_obj = Resources.Load(shockwave_path);
        if (shockwave_obj){
            GameObject shockwave_instance = Instantiate(shockwave_obj, new Vector3(-9999, -9999, -9999), Quaternion.identity) as GameObject;
            ARM_Shockwave inst_effect = shockwave_instance.GetComponent<ARM_Shockwave>();
            inst_effect.logical_pos = logical_pos;
            inst_effect.altitude = 10;
            inst_effect.Update_Pos();

            // Fades the flare sprite to transparent white over 0.1 s after a 0.2 s delay.
            TweenParms alpha_tween = new TweenParms();
            alpha_tween.Prop("color", new Color(1,1,1,0));
            alpha_tween.Ease(EaseType.Linear);
            alpha_tween.Delay(0.2f);
            HOTween.To(inst_effect.GetComponent<tk2dSprite>(), 0.1f, alpha_tween);
        }
    }

    //The giant ground shockwave when the boss dies
    void Spawn_Shockwave() {
        string shockwave_path = "Effects/Shockwave_Huge";
        UnityEngine.Object shockwave_obj = Resources.Load(shockwave_path);
        if (shockwave_obj){
            GameObject shockwave_instance = Instantiate(shockwave_obj, new Vector3(-9999, -9999, -9999), Quaternion.identity) as GameObject;
            ARM_Shockwave inst_effect = shockwave_instance.GetComponent<ARM_Shockwave>();
            inst_effect.logical_pos = logical_pos;
            inst_effect.altitude = 0;
            inst_effect.Update_Pos();
        }
    }

    //Parts and debris flying apart when the boss dies
    void Spawn_Debris() {
        // Read once, so every part matches the robot's facing at death.
        bool facing_flip = animator.Sprite.FlipX;
        float force = 256; //Force to explode parts towards
        for (int i=0;i<part_list.Count;i++) {
            ARM_Spatial_Object obj = part_list[i];

            tk2dSprite spr = obj.GetComponent<tk2dSprite>();
            spr.FlipX = facing_flip;
            if (facing_flip) {
                Vector3 temp = obj.transform.position;
                temp.x = -temp.x;
                obj.transform.position = temp;
            }
            obj.gameObject.SetActive(true);
            //Set up part physics
            obj.mass = 1 + (Random.value*1);
            // With force 256, x and z velocities fall in [-512, 512) and y in [512, 1024).
            obj.delta.x = -2*force + Random.value * (4*force);
            obj.delta.y = 2*force + Random.value * (2*force);
            obj.delta.z = -2*force + Random.value * (4*force);
            obj.rotate_delta = -20 + (Random.value*40);
            // Read before the detach on the next line, while localPosition is still relative to
            // the robot.
            obj.altitude = obj.transform.localPosition.y; //Robot altitude is at base of feet
            obj.gameObject.transform.parent = null; //Detach from roboot

            obj.logical_pos = logical_pos; //Sync to current logical position
            Vector3 new_angle = obj.transform.eulerAngles;
            new_angle.z = Random.value * 360;
            obj.transform.eulerAngles = new_angle;
            obj.life_left = 10;

            obj.Update_Pos(); //Sync new velocity with current position
            obj.Fade_Away(8, 2);
        }
        // Adds 150 debris effects 10 units off in y, at altitude 2 to 4, using the same velocity
        // ranges as the parts.
        for (int i=0;i<150;i++) {
            string path = "Effects/Effect_Debris";
            UnityEngine.Object debris_obj = Resources.Load(path);
            if (debris_obj) {
                GameObject debris_instance = Instantiate(debris_obj, new Vector3(-9999, -9999, -9999), Quaternion.identity) as GameObject;
                ARM_Effect inst_effect = debris_instance.GetComponentInChildren<ARM_Effect>();
                inst_effect.logical_pos = logical_pos + new Vector3(0,10,0);
                inst_effect.altitude = 2 + (Random.value*2);
                inst_effect.delta.x = -2*force + Random.value * (4*force);
                inst_effect.delta.y = 2*force + Random.value * (2*force);
                inst_effect.delta.z = -2*force + Random.value * (4*force);
                inst_effect.simulate = true;

                inst_effect.Update_Pos();
                inst_effect.life_left = 10;
                inst_effect.Fade_Away(8, 2);
            }
        }
    }

    //Giant explosion when the boss dies
    void Explode() {
        #region Spawn explosion
        string explosion_path = "Effects/Effect_Explosion_Huge";
        UnityEngine.Object explosion_obj = Resources.Load(explosion_path);
        if (explosion_obj) {
            GameObject explosion_instance = Instantiate(explosion_obj, new Vector3(-9999, -9999, -9999), Quaternion.identity) as GameObject;
            ARM_Effect inst_effect = explosion_instance.GetComponentInChildren<ARM_Effect>();
            inst_effect.logical_pos = logical_pos;
            inst_effect.altitude = 0;
            inst_effect.Update_Pos();
        }
        #endregion
    }

    //Boss death sequence
    void Update() {
        float delta = Game_Timer.Get_Delta();
        #region Death sequence
        // One phase per frame, then return; no smashing or Robot_Update while dying.
        if (dying && death_sequence_phase >= 0) {
            // Explosion counts per phase are 3, 4 and 10, with gaps of 0.75 s, 0.4 s and 0.1 s;
            // each phase's first gap keeps the previous reload, since the timer is reset before
            // the reload drops.
            switch (death_sequence_phase) {
            case 0: //Preparation
                animator.Pause();
                death_sequence_phase = 1;

                AudioObject current_music = AudioController.GetCurrentMusic();
                if (current_music) {
                    current_music.FadeOut(2.0f);
                }

                break;
            case 1: //Explosion delay
                explosion_spawn_timer -= delta;
                if (explosion_spawn_timer <= 0) {
                    Spawn_Explosion();
                    explosion_spawn_timer = explosion_reload;
                    explosions_left--;
                    if (explosions_left < 1) {
                        explosions_left = 4;
                        explosion_reload = 0.4f;
                        death_sequence_phase = 2;
                    }
                }
                break;
            case 2:  //Explosion delay 2
                explosion_spawn_timer -= delta;
                if (explosion_spawn_timer <= 0) {
                    Spawn_Explosion();
                    explosion_spawn_timer = explosion_reload;
                    explosions_left--;
                    if (explosions_left < 1) {
                        explosions_left = 10;
                        explosion_reload = 0.1f;
                        death_sequence_phase = 3;
                    }
                }
                else {
                    // Between explosions, altitude is re-rolled in [-2, 2), and in [-3, 3) during
                    // phase 3.
                    altitude = -2 + (Random.value*4);
                    Update_Pos();
                }
                break;
            case 3:  //Explosion delay 3
                explosion_spawn_timer -= delta;
                if (explosion_spawn_timer <= 0) {
                    Spawn_Explosion();
                    explosion_spawn_timer = explosion_reload;
                    explosions_left--;
                    if (explosions_left < 1) {
                        Spawn_Flare();
                        AudioController.Play("flare");
                        death_sequence_phase = 4;
                        explosion_spawn_timer = 0.5f;
                    }
                }
                else {
                    altitude = -3 + (Random.value*6);
                    Update_Pos();
                }

                break;
            case 4:  //Explosion delay 4
                explosion_spawn_timer -= delta;
                // After the flare's 0.5 s, the main blast, debris, shake, half-speed time and
                // zorg_death animation all start together.
                if (explosion_spawn_timer <= 0) {
                    AudioController.Play("explode_huge");
                    death_sequence_phase = 5;
                    explosion_spawn_timer = 0.05f;
                    Explode();

                    Spawn_Debris();

                    //Screenshake
                    Game_Manager.Get_Instance().Shake_Camera(3, 1, 1);

                    Game_Timer.manual_mod = true;
                    Time.timeScale = 0.5f;

                    animator.Play("zorg_death");
                    animator.Resume();
                }
                break;
            case 5:  //Explosion delay 5
                explosion_spawn_timer -= delta;
                if (explosion_spawn_timer <= 0) {
                    // The shockwave follows by 0.05 s, and the Wasteland boss count rises once
                    // here.
                    Spawn_Shockwave();
                    death_sequence_phase = 6;
                    explosion_spawn_timer = 3;
                    Game_Achievements.Get_Instance().Increase_Bosses_Defeated(Level_Type.Wasteland);
                }
                break;
            case 6:  //Explosion delay 6
                explosion_spawn_timer -= delta;
                if (explosion_spawn_timer <= 0) {
                    // Restores normal time and sets is_dead; phase 7 then does nothing.
                    Time.timeScale = 1;
                    Game_Timer.manual_mod = false;
                    death_sequence_phase = 7;    // mark as done
                    is_dead = true;
                }
                break;
            default:
                break;
            }
            return;
        }
        #endregion

        // Robot_Update is skipped during a smash.
        if (!smashing) {
            Robot_Update();
        }
        if (is_dead) { //Stop here if robot is dead
            return;
        }
        // While stunned or in melee, the smash countdown pauses.
        if (stun_timer > 0 || melee_target != null)
            return;
        if (!smashing) {
            smash_timer -= delta;
            // Unlike the roar robot, a smash does not wait for stop_movement to be clear, and its
            // sound, shake and damage all happen on the frame it starts.
            if (smash_timer <= 0) {
                smashing = true;
                stop_movement = true;
                smash_timer = smash_lifespan;
                animator.Play("zorg_smash");
                // Reuses the vorg_roar sound.
                AudioController.Play("vorg_roar");
                Game_Manager.Get_Instance().Shake_Camera(16, 2, 40*60);
                // Every trooper in every tower of the level takes 40 damage once per smash, with
                // no distance check.
                foreach (ARM_Tower tower in Game_Manager.Get_Instance().level.tower_list) {
                    foreach (ARM_Trooper trooper in tower.trooper_list) {
                        trooper.Take_Damage(40);
                    }
                }
            }
        } else {
            smash_timer -= delta;
            // After smash_lifespan (2.5 s), movement resumes, the countdown resets to 24 s, and
            // Update_Animation replaces the smash animation.
            if (smash_timer <= 0) {
                smashing = false;
                stop_movement = false;
                smash_timer = smash_reload;
                Update_Animation();
            }
        }
	}
}
