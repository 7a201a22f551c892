/*
 * Drives a marine trooper that, besides the base trooper behaviour, can throw disruptor grenades
 * and lay claymores once its tower holds the matching upgrades. Each frame Update first applies
 * the cloaking tint. It then runs the base Trooper_Update unless a throw is underway, and after
 * that steps two similar timer-driven throw sequences. A throw starts when its timer runs out and
 * the tower's shared special cooloff has elapsed. It plays a directional throw clip, spawns its
 * projectile about 0.1 s in, and ends after 0.7 s of timer, when the timer is reset to the reload
 * value. A new claymore waits until the previous one is gone.
 */
using UnityEngine;

public class ARM_Trooper_Spec_Op_Marine : ARM_Trooper {

    /// <summary>
    /// throwing_disruptor marks a throw in progress; disruptor_threw makes the grenade spawn only
    /// once per throw.
    /// </summary>
    public bool throwing_disruptor;
    public bool disruptor_threw;
    /// <summary>
    /// disruptor_timer has two uses: while idle it counts down to the next attempt, and during a
    /// throw it counts the throw itself from 0.7. disruptor_reload is the idle wait restored after
    /// each throw.
    /// </summary>
    public float disruptor_reload;
    public float disruptor_timer;
    /// <summary>
    /// Enemy picked when the throw starts. The grenade lands where it stands at release time, and
    /// the reference is cleared when the throw ends.
    /// </summary>
    ARM_Robot disruptor_target;

    public bool throwing_claymore;
    public bool claymore_threw;
    /// <summary>
    /// claymore_timer follows the same idle/throw pattern as disruptor_timer and is restored to
    /// claymore_reload after each throw.
    /// </summary>
    public float claymore_reload;
    public float claymore_timer;
    /// <summary>
    /// Waypoint location picked when the throw starts; the claymore lands near it.
    /// </summary>
    private Vector3 claymore_target_pos;
    /// <summary>
    /// Most recently laid claymore. While Unity still treats the object as alive, no new claymore
    /// throw starts.
    /// </summary>
    public ARM_Claymore claymore;

	// Use this for initialization
	void Start () {
        // No throw state is set here, so the timers start from whatever values the fields hold.
        // With 0, the first attempt can come on the first frame.
        Log.Message("Arm_Trooper_Spec_Op_Marine::Start()");
        Base_Trooper_Start();
	}
	
	/// <summary>
	/// Its signature matches tk2dSpriteAnimator.AnimationCompleted. It unhooks itself so it runs
	/// once per assignment, then starts the resurrect countdown from the tower's reinforce_time.
	/// </summary>
	void Wield_Delegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) {
        animator.AnimationCompleted = null;

        is_resurrecting = true;
        resurrect_timer = parent_tower.reinforce_time;


    }
	
	// Update is called once per frame
	void Update () {

        Game_Manager game_manager = Game_Manager.Get_Instance();
        float delta = Game_Timer.Get_Delta();

        // The cast requires the parent tower to be an ARM_Tower_Spec_Ops_Marines; any other type
        // throws InvalidCastException here.
        ARM_Tower_Spec_Ops_Marines tower = (ARM_Tower_Spec_Ops_Marines)parent_tower;

        if (tower.upgrade_cloaking) {
            // The alpha check avoids reassigning the colour every frame. The new colour is plain
            // white at half alpha, so any earlier tint is replaced.
            if (GetComponent<tk2dSprite>().color.a != 0.5f) {
                GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
            }
        }

        // While either throw is in progress the base update does not run at all. It resumes on the
        // frame after the flag clears, and it runs before the checks below, so moving, in_melee
        // and fire reflect this frame.
        if (!throwing_claymore && !throwing_disruptor) {
            Trooper_Update();
        }

        if (tower.upgrade_disruptor_grenades) {
            if (!throwing_disruptor) {
                disruptor_timer -= delta;

                // An attempt needs the idle timer run out, a current target, no firing and the
                // tower's cooloff at zero. While any of these fails the timer keeps falling below
                // zero, so the throw starts on the first frame all of them hold.
                if (disruptor_timer <= 0.0f && target && !fire && parent_tower.special_cooloff_timer <= 0.0f) {

                    ARM_Level level = game_manager.level;
                    ARM_Upgrade grenadier_training_upgrade = ARM_Vars.Get_Instance().Get_Upgrade_By_Id("grenadier_training");

                    // The radius grows by 10 per grenadier_training level: with special_max_range
                    // 60 and level 2 it is 80. special_min_range keeps enemies that are too close
                    // out of the search.
                    disruptor_target = level.Get_Closest_Enemy_Target(logical_pos, tower.special_max_range + (grenadier_training_upgrade.level*10), tower.special_min_range);

                    // If no enemy qualifies, or the trooper is moving or in melee, nothing is
                    // committed and the check repeats next frame.
                    if (disruptor_target && !moving && !in_melee) {

                        // Adds special_cooloff plus 0–0.25 s of jitter. Because the timer lives on
                        // the tower, a throw here delays the next special of any trooper checking
                        // the same tower.
                        parent_tower.special_cooloff_timer += parent_tower.special_cooloff + (UnityEngine.Random.value * 0.25f);

                        throwing_disruptor = true;
                        disruptor_threw = false;

                        // Only N, S, E, NE and SE clips exist here. W, NW and SW mirror E, NE and
                        // SE with FlipX, while N and S leave FlipX as it was.
                        switch (current_dir) {

                            case enum_dir.N:
                                animator.Play(short_name + "_N_throw");
                                break;

                            case enum_dir.S:
                                animator.Play(short_name + "_S_throw");

                                break;

                            case enum_dir.W:
                                animator.Play(short_name + "_E_throw");
                                animator.Sprite.FlipX = true;

                                break;

                            case enum_dir.E:
                                animator.Play(short_name + "_E_throw");
                                animator.Sprite.FlipX = false;

                                break;

                            case enum_dir.NE:
                                animator.Play(short_name + "_NE_throw");
                                animator.Sprite.FlipX = false;

                                break;

                            case enum_dir.SE:
                                animator.Play(short_name + "_SE_throw");
                                animator.Sprite.FlipX = false;

                                break;

                            case enum_dir.NW:
                                animator.Play(short_name + "_NE_throw");
                                animator.Sprite.FlipX = true;

                                break;

                            case enum_dir.SW:
                                animator.Play(short_name + "_SE_throw");
                                animator.Sprite.FlipX = true;

                                break;


                        }

                        // The throw lasts 0.7 s of timer, and the grenade is released once the
                        // timer drops below 0.6.
                        disruptor_timer = 0.7f;


                    }
                }
            }
            else {

                if (tower.upgrade_disruptor_grenades) {
                    disruptor_timer -= delta;
                }

                // The spawn happens on the first frame the timer passes 0.6, which is 0.1 s into
                // the throw.
                if (!disruptor_threw && disruptor_timer < 0.6f) {

                    disruptor_threw = true;

                    string prefab_name = "Projectiles/projectile_disruptor_grenade";
                    // If the prefab fails to load, no grenade is made, but the throw still runs to
                    // its end and reloads normally.
                    Object prefab = Resources.Load(prefab_name);

                    if (prefab) {

                        // Spawned far from the play area. The trooper's logical position, offset
                        // and altitude are copied as both current and start values, and the
                        // landing point is the disruptor target's position at this moment.
                        GameObject nade = Object.Instantiate(prefab, new Vector3(-9999.0f, -9999.0f, -9999.0f), Quaternion.identity) as GameObject;

                        ARM_Bullet bullet = nade.GetComponent<ARM_Bullet>();
                        bullet.logical_pos = logical_pos;
                        bullet.offset = offset;
                        bullet.altitude = altitude;

                        bullet.has_target_pos = true;
                        bullet.target_pos = disruptor_target.logical_pos;
                        bullet.start_pos = logical_pos;
                        bullet.start_altitude = altitude;

                        // Init receives the trooper's current target; disruptor_target only
                        // supplies target_pos.
                        bullet.Init(target, this);

                        Vector3 angles = bullet.transform.eulerAngles;
                        angles.z = UnityEngine.Random.value * 360;
                        bullet.transform.eulerAngles = angles;


                        bullet.Update_Pos();
                        bullet.Update_Angle();
                        bullet.Update_Shadow();

                        // Counts grenades actually spawned, so a throw whose prefab failed to load
                        // is not counted.
                        Game_Achievements.Get_Instance().Increase_Grenades_Used();

                    }
                }

                // At the end the target is dropped, the idle wait restarts at disruptor_reload,
                // and Update_Animation(string.Empty) is called; the base update resumes next
                // frame.
                if (disruptor_timer <= 0.0f) {

                    throwing_disruptor = false;
                    disruptor_target = null;
                    disruptor_timer = disruptor_reload;

                    Update_Animation(string.Empty);
                }

            }
        }

        if (tower.upgrade_claymores) {

            // The countdown runs only while neither throw is in progress and no claymore is alive.
            // Unlike the disruptor, it needs no current target.
            if (!throwing_claymore && !throwing_disruptor && !claymore) {

                claymore_timer -= delta;

                if (claymore_timer <= 0.0f && !fire && parent_tower.special_cooloff_timer <= 0.0f) {

                    ARM_Level level = game_manager.level;
                    ARM_Upgrade grenadier_training_upgrade = ARM_Vars.Get_Instance().Get_Upgrade_By_Id("grenadier_training");

                    // Uses the same grenadier_training range bonus, but searches from logical_pos
                    // + offset, where the disruptor search uses logical_pos alone.
                    claymore_target_pos = level.Get_Nearest_Waypoint_Location(logical_pos + offset, parent_tower.special_max_range + (grenadier_training_upgrade.level*10));


                    // The waypoint result is not checked; only movement and melee hold the throw
                    // back.
                    if (!moving && !in_melee) {

                        parent_tower.special_cooloff_timer += parent_tower.special_cooloff + (UnityEngine.Random.value * 0.25f);

                        throwing_claymore = true;
                        claymore_threw = false;

                        switch (current_dir) {

                            case enum_dir.N:
                                animator.Play(short_name + "_N_throw");
                                break;

                            case enum_dir.S:
                                animator.Play(short_name + "_S_throw");

                                break;

                            case enum_dir.W:
                                animator.Play(short_name + "_E_throw");
                                animator.Sprite.FlipX = true;

                                break;

                            case enum_dir.E:
                                animator.Play(short_name + "_E_throw");
                                animator.Sprite.FlipX = false;

                                break;

                            case enum_dir.NE:
                                animator.Play(short_name + "_NE_throw");
                                animator.Sprite.FlipX = false;

                                break;

                            case enum_dir.SE:
                                animator.Play(short_name + "_SE_throw");
                                animator.Sprite.FlipX = false;

                                break;

                            case enum_dir.NW:
                                animator.Play(short_name + "_NE_throw");
                                animator.Sprite.FlipX = true;

                                break;

                            case enum_dir.SW:
                                animator.Play(short_name + "_SE_throw");
                                animator.Sprite.FlipX = true;

                                break;


                        }

                        claymore_timer = 0.7f;


                    }
                }
            }
            else if (throwing_claymore) {

                if (tower.upgrade_claymores) {
                    claymore_timer -= delta;
                }

                if (!claymore_threw && claymore_timer < 0.6f) {

                    claymore_threw = true;

                    string prefab_name = "Projectiles/claymore";
                    Object prefab = Resources.Load(prefab_name);

                    if (prefab) {

                        GameObject claymore_object = Object.Instantiate(prefab, new Vector3(-9999.0f, -9999.0f, -9999.0f), Quaternion.identity) as GameObject;

                        ARM_Claymore claymore = claymore_object.GetComponent<ARM_Claymore>();
                        claymore.logical_pos = logical_pos;
                        claymore.offset = offset;
                        claymore.altitude = altitude;

                        // The int overload of Random.Range excludes its max, so x and y each shift
                        // by -2, -1, 0 or 1; z is then forced to 0.
                        claymore.target_pos = claymore_target_pos + new Vector3(Random.Range(-2, 2), Random.Range(-2, 2), 0.0f);
                        claymore.target_pos.z = 0.0f;

                        Vector3 angles = claymore.transform.eulerAngles;
                        angles.z = UnityEngine.Random.value * 360;
                        claymore.transform.eulerAngles = angles;

                        // Fixed at 10, unlike the grenade, which starts at the trooper's altitude.
                        claymore.start_altitude = 10;

                        claymore.Update_Pos();
                        claymore.Update_Shadow();
                        claymore.Calculate_Delta();

                        claymore.owner = this;

                        // this. is needed because the local variable of the same name hides the
                        // field; storing it blocks further claymores until this one is gone.
                        this.claymore = claymore;

                    }
                }

                // Unlike the disruptor, no reference is cleared here; the claymore field stays set
                // until that object is gone.
                if (claymore_timer <= 0.0f) {

                    throwing_claymore = false;
                    claymore_timer = claymore_reload;
                    Update_Animation(string.Empty);
                }

            }
        }
	
	}
}
