/*
 * Drives a boss robot that takes off when it gets a melee target, and plays a scripted death
 * sequence once dying. Update handles dying first, advancing death_sequence_phase once per frame
 * and returning. Otherwise it calls Robot_Update and then runs the flight state machine. A flight
 * clears every trooper in melee_list, tweens altitude up to 50 over 0.65 s, flies for fly_reload
 * seconds, then tweens back to 0 over 0.55 s. The fields fly, fly_mode, fly_timer and
 * fly_mode_timer carry this state across frames, and speed is raised by 10 for the flight.
 */
using UnityEngine;
using Holoville.HOTween;

public class ARM_Robot_Xorg : ARM_Robot {
    public float explosion_spawn_timer; //Timer for spawning explosions until the robot's energy runs out
    /// <summary>
    /// Explosions still to spawn in the current death phase: 3 in phase 1, then reset to 4 for
    /// phase 2 and 10 for phase 3.
    /// </summary>
    public int explosions_left = 3;
    /// <summary>
    /// Gap in seconds between death explosions; lowered to 0.4 and then 0.1 as the phases advance,
    /// and never restored.
    /// </summary>
    public float explosion_reload = 0.75f;

    /// <summary>
    /// Set for the whole flight, from take-off through landing; while it is false, any melee target
    /// starts a new flight.
    /// </summary>
    public bool fly = false;
    /// <summary>
    /// Landing leaves this at 2, and only the next take-off resets it to 0; the switch treats any
    /// value other than 0 and 1 as landing.
    /// </summary>
    public int fly_mode; //0 starting up, 1 flying, 2 landing
    public float fly_timer = 8; //Time left to fly in the current flight
    public float fly_reload = 8; //Flight time set at the start of every flight

    /// <summary>
    /// Counts down the take-off (0.65 s) and landing (0.55 s) phases, matching the lengths of the
    /// altitude tweens.
    /// </summary>
    public float fly_mode_timer;

    void Start() {
        // busy is set on start, and nothing in this class clears it.
        busy = true;
    }

    //Small explosion used during boss death
    void Spawn_Explosion() {
        string path = "Effects/Effect_Generic_Explosion";
        // Loaded on every call; if the resource is missing, the call spawns nothing.
        UnityEngine.Object explosion_obj = Resources.Load(path);
        if (explosion_obj) {
            GameObject explosion_instance = Instantiate(explosion_obj, new Vector3(-9999, -9999, -9999), Quaternion.identity) as GameObject;
            ARM_Effect inst_effect = explosion_instance.GetComponent<ARM_Effect>();
            Vector3 loc_pos = new Vector3();
            float x_range = 100;
            float z_range = 40;
            // Random offset around the robot: x in [-100, 100) and, from z_range, y in [-40, 40),
            // at an altitude of 50 to 100.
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

            // Fades the flare sprite to transparent white linearly over 0.1 s, after a 0.2 s
            // delay.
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
            // Placed at the robot's logical position on the ground, at altitude 0.
            inst_effect.logical_pos = logical_pos;
            inst_effect.altitude = 0;
            inst_effect.Update_Pos();
        }
    }

    //Parts and debris flying apart when the boss dies
    void Spawn_Debris() {
        // Read once, so every part is flipped and mirrored to the robot's facing at death.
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
            // With force 256, x and z velocities fall in [-512, 512) and y in [512, 1024), so
            // every part flies upward.
            obj.delta.x = -2*force + Random.value * (4*force);
            obj.delta.y = 2*force + Random.value * (2*force);
            obj.delta.z = -2*force + Random.value * (4*force);
            obj.rotate_delta = -20 + (Random.value*40);
            // localPosition is read while the part is still a child of the robot; after the next
            // line detaches it, this would give the world position.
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
        // Adds 150 generic debris effects 10 units off the robot in y, at altitude 2 to 4, with
        // the same velocity ranges and fade as the parts.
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
        // Read once per frame and shared by the death phases and the flight timers.
        float delta = Game_Timer.Get_Delta();
        #region Death sequence
        // Each frame runs one phase and returns, so flight and Robot_Update stop while dying;
        // phase 7 falls to default.
        if (dying && death_sequence_phase >= 0) {
            // Phase 1 fires 3 explosions 0.75 s apart, phase 2 fires 4 and phase 3 fires 10;
            // because the timer is reset before explosion_reload is lowered, each phase's first
            // gap keeps the previous reload.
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
                // explosion_spawn_timer is not primed on entry, so the first explosion fires once
                // its starting value has run out.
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
                    // On frames without an explosion, altitude is re-rolled in [-2, 2) to shake
                    // the robot; phase 3 uses [-3, 3).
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
                        // 0.5 s pause follows.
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
                    // The main blast: sound, huge explosion, parts and debris, a smaller camera
                    // shake, half-speed time and the xorg_death animation, all in one frame.
                    AudioController.Play("explode_huge");
                    death_sequence_phase = 5;
                    explosion_spawn_timer = 0.05f;
                    Explode();

                    Spawn_Debris();

                    //Screenshake
                    Game_Manager.Get_Instance().Shake_Camera(3, 1, 1);

                    // Half speed lasts until phase 6 restores it, 3.05 s of Game_Timer time later.
                    Game_Timer.manual_mod = true;
                    Time.timeScale = 0.5f;

                    animator.Play("xorg_death");
                    animator.Resume();
                }
                break;
            case 5:  //Explosion delay 5
                explosion_spawn_timer -= delta;
                if (explosion_spawn_timer <= 0) {
                    // The shockwave follows the blast by 0.05 s, and the Mountain boss count rises
                    // once in the same step.
                    Spawn_Shockwave();
                    death_sequence_phase = 6;
                    explosion_spawn_timer = 3;
                    Game_Achievements.Get_Instance().Increase_Bosses_Defeated(Level_Type.Mountain);
                }
                break;
            case 6:  //Explosion delay 6
                explosion_spawn_timer -= delta;
                if (explosion_spawn_timer <= 0) {
                    // Restores normal time and marks the robot dead; from phase 7 the switch does
                    // nothing.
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

        // Robot_Update runs on every living frame, flight included; it is followed by the is_dead
        // check.
        Robot_Update();
        if (is_dead) { //Stop here if robot is dead
            return;
        }

        // A melee target triggers take-off: every trooper in melee_list loses its target and the
        // list is emptied, so the robot leaves melee before it rises.
        if (!fly && melee_target) {
            fly = true;
            fly_timer = fly_reload;
            fly_mode_timer = 0.65f;
            is_flying = true;

            foreach (ARM_Trooper t in melee_list) {
                t.melee_target = null;
            }
            melee_list.Clear();

            animator.Play("xorg_fly_start");
            melee_target = null;
            fly_mode = 0; //Start flying
            // HOTween drives this robot's altitude linearly to 50 over 0.65 s, the same length as
            // fly_mode_timer, so the fly animation begins as the climb ends.
            TweenParms alt_tween = new TweenParms();
            alt_tween.Prop("altitude", 50f);
            alt_tween.Ease(EaseType.Linear);
            HOTween.To(this, 0.65f, alt_tween);

            // Paired with the speed -= 10 on landing, so speed returns to its prior value after
            // each complete flight.
            speed += 10;
        }

        if (fly) {
            switch (fly_mode) {
            case 0: //Start up phase
                // Each timer is tested before it is decremented, so each phase change lands one
                // frame after its timer reaches zero.
                if (fly_mode_timer <= 0) {
                    animator.Play("xorg_fly");
                    fly_mode = 1;
                }
                else {
                    fly_mode_timer -= delta;
                }
                break;
            case 1: //Middle flying phase
                // After fly_reload (8 s) in the air, landing starts with a 0.55 s linear tween
                // back to altitude 0.
                if (fly_timer <= 0) {
                    fly_mode = 2;
                    fly_mode_timer = 0.55f;
                    animator.Play("xorg_fly_end");
                    TweenParms alt_tween = new TweenParms();
                    alt_tween.Prop("altitude", 0f);
                    alt_tween.Ease(EaseType.Linear);
                    HOTween.To(this, 0.55f, alt_tween);
                }
                else {
                    fly_timer -= delta;
                }
                break;
            default: //End phase
                // Landing clears both flight flags, restores speed and sets ignore_melee, which
                // nothing in this class clears again.
                if (fly_mode_timer <= 0) {
                    is_flying = false;
                    fly = false;
                    ignore_melee = true;
                    Update_Animation();
                    speed -= 10;
                }
                else {
                    fly_mode_timer -= delta;
                }
                break;
            }

        }
    }
}
