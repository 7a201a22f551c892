/*
 * Brings a reinforcement in from the air before it acts as an ordinary trooper. While
 * reinforcement_type is set, Update handles only the landing: a parachute marine sinks at
 * drop_speed per second, and a jetpack marine switches over once its altitude is at or below zero.
 * A drop pod falls, lands, spawns deploy_amount marines and fades itself out. After landing,
 * Update_Melee picks a robot near force_deployment_pos and Trooper_Update moves and fights.
 * Without a parent tower, Trooper_Update destroys a dead trooper instead of respawning it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class ARM_Trooper_Reinforcement : ARM_Trooper
{
	public bool no_update; // for reinforcements
	public float drop_speed = 200;
	public Reinforcement_Type reinforcement_type = Reinforcement_Type.none;
	
	// Use this for initialization
	void Start () 
	{
		Log.Message("Arm_Trooper_Reinforcement::Start()");
		Base_Trooper_Start();
	}
	
    void Update()
    {
        if (reinforcement_type != Reinforcement_Type.none)
        {
            if (reinforcement_type == Reinforcement_Type.parachute)
            {
                // Altitude drops by drop_speed times the frame delta; at 200, a marine at altitude
                // 400 lands in about 2 seconds.
                if (altitude > 0)
                {
                    altitude -= Game_Timer.Get_Delta() * drop_speed;
                }
                else
                {
                    // On landing the unit becomes a regular marine, free to turn and play idle
                    // clips.
                    altitude = 0;
                    reinforcement_type = Reinforcement_Type.none;

                    short_name = "marine";
                    static_dir = false;
                    no_idle_animation = false;
                }
            }
            else if (reinforcement_type == Reinforcement_Type.jetpack)
            {
                if (altitude <= 0)
                {
                    altitude = 0;
                    reinforcement_type = Reinforcement_Type.none;

                    short_name = "marine";
                    static_dir = false;
                    no_idle_animation = false;
                }
            }
            else if (reinforcement_type == Reinforcement_Type.drop_pod)
            {
                if (altitude <= 0)
                {
                    altitude = 0;

                    Game_Manager.Get_Instance().Shake_Camera(24, 32, 2400);

                    reinforcement_type = Reinforcement_Type.none;
                    // no_update keeps the empty pod from ever running trooper logic; it only waits
                    // to be destroyed.
                    no_update = true;

                    Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms();
                    parms.Prop("color", new Color(1, 1, 1, 0));
                    parms.Ease(Holoville.HOTween.EaseType.Linear);
                    // The pod and its shadow stay visible for 1 second, then fade over 1 second;
                    // only the sprite fade destroys the GameObject when it completes.
                    parms.Delay(1.0f);
                    Holoville.HOTween.HOTween.To(GetComponent<tk2dSprite>(), 1.0f, parms).ApplyCallback(Holoville.HOTween.CallbackType.OnComplete, () => Destroy(gameObject));
                    Holoville.HOTween.HOTween.To(sprite_shadow, 1.0f, parms);

                    // Create troopers
                    GetComponent<tk2dSpriteAnimator>().Stop();

                    GetComponent<tk2dSprite>().SetSprite("marine_drop_open");

                    for (int i = 0; i < Game_Manager.Get_Instance().deploy_amount; ++i)
                    {
                        string path = "Troopers/trooper_reinforcement";
                        UnityEngine.Object trooper_prefab = Resources.Load(path);
                        if (trooper_prefab)
                        {
                            GameObject created = GameObject.Instantiate(trooper_prefab, logical_pos, Quaternion.identity) as GameObject;
                            ARM_Trooper_Reinforcement trooper = created.GetComponentInChildren<ARM_Trooper_Reinforcement>();
                            trooper.short_name = "marine";
                            trooper.static_dir = false;
                            trooper.no_idle_animation = false;
                            // Marines are spread 10 units apart along x with a random y shift of
                            // -3 to 3, so the third one (i = 2) sits at an x offset of 20.
                            trooper.offset = new Vector3(i * 10, -3 + (UnityEngine.Random.value * 6), 0);
                            trooper.logical_pos = logical_pos + offset;
                            // Each spawned marine deploys to the pod's landing spot rather than to
                            // a tower point.
                            trooper.force_deployment_pos = logical_pos;
                            trooper.Update_Pos();
                        }
                    }
                }
                else
                {
                    altitude -= Game_Timer.Get_Delta() * drop_speed;
                }
            }
            else
            {
                Log.Error("Unhandled reinforcement type");
            }

            // Position and shadow are refreshed every frame while altitude changes.
            Update_Pos();
            Update_Shadow();
        }
        else
        {
            if (no_update == false)
            {
                Update_Melee();
                Trooper_Update();
            }
        }
    }

	public void Update_Melee()
	{
		Game_Manager game = Game_Manager.Get_Instance();
        ARM_Trooper marine = this;
		// No new target is sought while the marine is dying or heading to a waypoint.
		if(marine.dying == false && marine.ignore_melee_until_at_waypoint == false)
		{
			float melee_range = marine.melee_range;
			// The search centres on force_deployment_pos, the landing spot, not on the marine's
			// current position.
			List<ARM_Robot> robots = game.level.Get_Robots_In_Range(force_deployment_pos,melee_range,true);
			ARM_Robot robot = game.level.Get_Least_In_Melee(robots);
			if(robot != null)
			{
				if(marine.melee_target)
				{
					// An engaged marine switches only to a robot nobody is fighting, and only when
					// its current robot has more than one trooper on it, so fights spread out.
					if(robot.melee_list.Count < 1 && marine.melee_target.melee_list.Count > 1)
					{
				        marine.melee_target.Remove_Melee_Trooper(marine);
						marine.melee_target = robot;
						marine.melee_location = robot.Get_Melee_Pos_By_Count(robot.melee_range, marine.logical_pos);
						// Adding and removing here keep each robot's melee_list in step with the
						// troopers targeting it.
						robot.Add_Melee_Trooper(marine);
					}
				}
				else
				{
					marine.melee_target = robot;
					marine.melee_location = robot.Get_Melee_Pos_By_Count(robot.melee_range, marine.logical_pos);
					robot.Add_Melee_Trooper(marine);
				}
			}
		}
	}
}
