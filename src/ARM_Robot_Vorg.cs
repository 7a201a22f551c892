/*
 * Drives a boss robot that, while alive, runs the shared robot update and roars on a repeating
 * timer, and once dying plays a scripted death sequence of its own. Update is the hub. While
 * dying, it advances death_sequence_phase one step per frame, calling the spawn helpers for small
 * explosions, flare, huge explosion, debris and shockwave, and returns before any normal behaviour
 * runs. Otherwise it alternates between a roar_reload countdown and a roar lasting roar_lifespan
 * seconds. All countdowns use Game_Timer.Get_Delta, and the death path halves Time.timeScale until
 * its last phase restores it.
 */
using UnityEngine;
using Holoville.HOTween;

public class ARM_Robot_Vorg : ARM_Robot {
    /// <summary>
    /// True for the roar_lifespan seconds of a roar; while set, Update skips Robot_Update and only
    /// counts the roar down.
    /// </summary>
    public bool roaring = false;
    /// <summary>
    /// Counts down in both states: seconds until the next roar while idle, seconds left in the roar
    /// while roaring.
    /// </summary>
    public float roar_timer = 0;
    public float roar_lifespan = 2.5f;
    public float roar_reload = 24;

    public float explosion_spawn_timer; //Timer for spawning explosions until the robot's energy runs out
    /// <summary>
    /// Explosions still to spawn in the current death phase: 3 in phase 1, then reset to 4 for
    /// phase 2 and 10 for phase 3.
    /// </summary>
    public int explosions_left = 3;
    /// <summary>
    /// Gap in seconds between death explosions; lowered from 0.75 to 0.4 and then 0.1 as the phases
    /// advance, and never restored afterwards.
    /// </summary>
    public float explosion_reload = 0.75f;

    /// <summary>
    /// Seconds after a roar starts before the camera shake and roar sound fire; set back to 0.2 at
    /// each roar start.
    /// </summary>
    public float roar_delay_timer = 0.2f;

    /// <summary>
    /// Primes the first countdown with the full reload, so the first roar comes about 24 seconds in
    /// rather than on the first eligible frame.
    /// </summary>
    void Start() {
        roar_timer = roar_reload;
    }

    //Small explosion used during boss death
    void Spawn_Explosion() {
        string path = "Effects/Effect_Generic_Explosion";
        // Loaded on every call; if the resource is missing, the call spawns nothing.
        UnityEngine.Object explosion_obj = Resources.Load(path);
        if (explosion_obj) {
            // The instantiate point is far off; the effect's placement comes from the logical_pos
            // and altitude applied through Update_Pos below.
            GameObject explosion_instance = Instantiate(explosion_obj, new Vector3(-9999, -9999, -9999), Quaternion.identity) as GameObject;
            ARM_Effect inst_effect = explosion_instance.GetComponent<ARM_Effect>();
            Vector3 loc_pos = new Vector3();
            float x_range = 100;
            float z_range = 40;
            // Random offset around the robot: x in [-100, 100) and, from z_range, y in [-40, 40);
            // for example, Random.value 0.25 gives x = -100 + 0.25*200 = -50.
            loc_pos.x = -x_range + (Random.value*(x_range*2));
            loc_pos.y = -z_range + (Random.value*(z_range*2));

            inst_effect.logical_pos = logical_pos + loc_pos;
            // Explosions float 50 to 100 units above the ground, unlike the ground-level huge
            // explosion and shockwave.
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

            // Fades the flare sprite's colour to transparent white linearly over 0.1 s, starting
            // after a 0.2 s delay.
            TweenParms alpha_tween = new TweenParms();
            alpha_tween.Prop("color", new Color(1,1,1,0));
            alpha_tween.Ease(EaseType.Linear);
            alpha_tween.Delay(0.2f);
            HOTween.To(inst_effect.GetComponent<tk2dSprite>(), 0.1f, alpha_tween);
        }
    }

    //The giant ground shockwave when the boss dies
    void Spawn_Shockwave() {
        // Placed at the robot's logical position at altitude 0, below the flare's altitude of 10.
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
        // Read once before the loop, so every part is flipped and mirrored to match the robot's
        // facing at the moment of death.
        bool facing_flip = animator.Sprite.FlipX;
        float force = 256; //Force to explode parts towards
        for (int i=0;i<part_list.Count;i++) {
            ARM_Spatial_Object obj = part_list[i];

            tk2dSprite spr = obj.GetComponent<tk2dSprite>();
            spr.FlipX = facing_flip;
            if (facing_flip) {
                // When the robot faces flipped, the part's world x is negated along with flipping
                // its sprite.
                Vector3 temp = obj.transform.position;
                temp.x = -temp.x;
                obj.transform.position = temp;
            }
            obj.gameObject.SetActive(true);
            //Set up part physics
            obj.mass = 1 + (Random.value*1);
            // With force 256, x and z velocities fall in [-512, 512) and y in [512, 1024), so
            // every part is thrown upward; mass lies in [1, 2) and spin in [-20, 20).
            obj.delta.x = -2*force + Random.value * (4*force);
            obj.delta.y = 2*force + Random.value * (2*force);
            obj.delta.z = -2*force + Random.value * (4*force);
            obj.rotate_delta = -20 + (Random.value*40);
            // localPosition must be read while the part is still a child of the robot; once the
            // next line detaches it, localPosition equals the world position.
            obj.altitude = obj.transform.localPosition.y; //Robot altitude is at base of feet
            obj.gameObject.transform.parent = null; //Detach from roboot

            obj.logical_pos = logical_pos; //Sync to current logical position
            Vector3 new_angle = obj.transform.eulerAngles;
            new_angle.z = Random.value * 360;
            obj.transform.eulerAngles = new_angle;
            // life_left 10 and Fade_Away(8, 2) are the same values given to the generic debris
            // below.
            obj.life_left = 10;

            obj.Update_Pos(); //Sync new velocity with current position
            obj.Fade_Away(8, 2);
        }
        // Adds 150 generic debris effects 10 units off the robot in y, at altitude 2 to 4, with
        // the same velocity ranges as the parts and simulate switched on.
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
        // Read once per frame and shared by the death phases and the roar countdown.
        float delta = Game_Timer.Get_Delta();
        #region Death sequence
        // Each frame runs one phase and then returns, so no regular behaviour runs while dying;
        // phase 7 falls to default and does nothing.
        if (dying && death_sequence_phase >= 0) {
            // Phase 1 fires 3 explosions, phase 2 fires 4 and phase 3 fires 10. The timer is reset
            // before explosion_reload is lowered, so the first gap of phase 2 is still 0.75 s and
            // the first gap of phase 3 is 0.4 s.
            switch (death_sequence_phase) {
            // Runs for a single frame: freezes the current animation and fades any playing music
            // over 2 s.
            case 0: //Preparation
                animator.Pause();
                death_sequence_phase = 1;

                AudioObject current_music = AudioController.GetCurrentMusic();
                if (current_music) {
                    current_music.FadeOut(2.0f);
                }

                break;
            case 1: //Explosion delay
                // explosion_spawn_timer is not primed on entering this phase, so the first
                // explosion fires once the field's starting value has run out.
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
                    // On frames without an explosion, altitude is re-rolled in [-2, 2) so the
                    // robot trembles; phase 3 widens this to [-3, 3).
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
                        // After the tenth phase-3 explosion, the flare and its sound start, and a
                        // 0.5 s pause follows before the main blast.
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
                if (explosion_spawn_timer <= 0) {
                    // The main blast: sound, huge explosion, parts and debris, camera shake,
                    // half-speed time and the death animation all start in this one frame.
                    AudioController.Play("explode_huge");
                    death_sequence_phase = 5;
                    explosion_spawn_timer = 0.05f;
                    Explode();

                    Spawn_Debris();

                    //Screenshake
                    Game_Manager.Get_Instance().Shake_Camera(1, 10, 64);

                    Game_Timer.manual_mod = true;
                    // Time stays at half speed until phase 6, 0.05 s plus 3 s of Game_Timer time
                    // later; manual_mod is raised and lowered together with it.
                    Time.timeScale = 0.5f;

                    animator.Play("vorg_death");
                    animator.Resume();
                }
                break;
            case 5:  //Explosion delay 5
                explosion_spawn_timer -= delta;
                if (explosion_spawn_timer <= 0) {
                    // The shockwave follows the blast by 0.05 s, and the Forest boss count rises
                    // in the same step, once per death.
                    Spawn_Shockwave();
                    death_sequence_phase = 6;
                    explosion_spawn_timer = 3;
                    Game_Achievements.Get_Instance().Increase_Bosses_Defeated(Level_Type.Forest);
                }
                break;
            case 6:  //Explosion delay 6
                explosion_spawn_timer -= delta;
                if (explosion_spawn_timer <= 0) {
                    // Restores normal time and sets is_dead; from phase 7 the switch does nothing,
                    // yet the dying branch still returns early every frame.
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

        // Robot_Update is skipped during a roar, so it runs only between roars.
        if (!roaring) {
            Robot_Update();
        }
        if (is_dead) { //Stop here if robot is dead
            return;
        }
        // While stunned or in melee, the roar countdown pauses, whether or not a roar is in
        // progress.
        if (stun_timer > 0 || melee_target != null)
            return;
        if (!roaring) {
            roar_timer -= delta;
            // A roar starts only when the timer has expired and nothing else has stopped the
            // movement. Otherwise the timer keeps running further below zero and the roar fires
            // as soon as stop_movement becomes false.
            if (roar_timer <= 0 && !stop_movement) {
                // A roar holds the robot still for roar_lifespan (2.5 s) and restarts the 0.2 s
                // delay before its shake and sound.
                roaring = true;
                stop_movement = true;
                roar_timer = roar_lifespan;
                animator.Play("vorg_roar");
                roar_delay_timer = 0.2f;
            }
        } else {
            // The check on roar_delay_timer > 0 makes the shake and sound fire once per roar, on
            // the frame the delay crosses zero.
            if (roar_delay_timer > 0) {
                roar_delay_timer -= delta;
                if (roar_delay_timer <= 0) {
                    Game_Manager.Get_Instance().Shake_Camera(16, 2, 40*60);
                    AudioController.Play("vorg_roar");
                }
            }
            roar_timer -= delta;
            // When the roar ends, the cycle resets to roar_reload (24 s), and Update_Animation
            // replaces the roar animation.
            if (roar_timer <= 0) {
                roaring = false;
                stop_movement = false;
                roar_timer = roar_reload;
                Update_Animation();
            }
        }
	}
}
