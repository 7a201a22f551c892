/*
 * Flies a missile straight up until it reaches altitude 2000, then drops it onto the target's
 * current position. On landing it damages all ground robots within splash_range and spawns an
 * explosion effect. At the default speed of 1000 each leg takes 2 seconds. If the target becomes
 * unaimable during the descent, it explodes without damage.
 */
using UnityEngine;
using System.Collections.Generic;

public class ARM_Missile : ARM_Spatial_Object {
    public float damage;
    public int mode;
    public ARM_Robot target;
    public float speed = 1000f;
    public float angle = 90f;
    public float turn_rate = 1024f;
    public float splash_range = 100f;
    public string effect_name = "Effects/Effect_Missile_Explosion";
	// Use this for initialization
	void Start () {
        // mode 0 is the climb and mode 1 the descent; Start always resets to the climb.
        this.mode = 0;
        angle = 90f;
	}
	
	// Update is called once per frame
	void Update () {
        float dt = Game_Timer.Get_Delta();

        // The sprite's z rotation follows angle each frame: 90 while climbing, 270 while falling.
        Vector3 e = base.transform.rotation.eulerAngles;
        e.z = this.angle;
        base.transform.eulerAngles = e;

        switch (this.mode) {
            case 0:
                this.altitude += dt * speed;
                this.Update_Pos();
                if (this.altitude >= 2000f) {
                    mode = 1;
                    angle = 270f;
                }
                break;
            case 1:
                // During the descent the missile keeps following the target's logical_pos, so
                // target must stay set.
                this.logical_pos = this.target.logical_pos;
                altitude -= dt * speed;
                if (altitude <= 0f) {
                    this.altitude = 0f;
                    // Splash passes ignore_flying, so flying robots take no damage; each robot hit
                    // gets the full damage.
                    List<ARM_Robot> robot_list = Game_Manager.Get_Instance().level.Get_Robots_In_Range(this.logical_pos+this.offset, splash_range, true);
                    foreach(ARM_Robot robot in robot_list) {
                        robot.Take_Damage(this.damage, null, false, false);
                    }

                    Object prefab = Resources.Load(effect_name);
                    if (prefab) {
                        GameObject go = Instantiate(prefab, new Vector3(-9999f, -9999f, -9999f), Quaternion.identity) as GameObject;
                        ARM_Effect effect = go.GetComponent<ARM_Effect>();
                        effect.logical_pos = this.logical_pos;
                        effect.Update_Pos();
                    } 
                    Destroy(this.transform.gameObject);
                } else if (target.no_aim) {
                    string eff_name = "Effects/Effect_Generic_Explosion";

                    Object prefab = Resources.Load(eff_name);
                    if (prefab) {
                        GameObject go = Instantiate(prefab, new Vector3(-9999f, -9999f, -9999f), Quaternion.identity) as GameObject;
                        ARM_Effect effect = go.GetComponent<ARM_Effect>();
                        effect.logical_pos = this.logical_pos;
                        effect.Update_Pos();
                    }
                    Destroy(this.transform.gameObject);
                }
                break;
        }
        this.Update_Pos();
	}
}
