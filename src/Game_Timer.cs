/*
 * Sets Unity's global time scale each frame from static flags and publishes a frame delta that
 * reads zero while paused, which other scripts read through Get_Delta. bullet_time wins over
 * high_speed, and manual_mod leaves Time.timeScale untouched.
 */
using UnityEngine;

public class Game_Timer : MonoBehaviour {
	public static bool game_over = false;
	public static float timestamp = 0;
	static float delta = 0;

	public static bool high_speed = false;
	public static bool bullet_time = false;
	public static bool manual_mod = false;
	public static bool pause = false;
	public static bool locked = false;

	public float mod = 1.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (manual_mod == false) {
			if (bullet_time == true) {
				mod = 0.25f;
			}
			else if (high_speed == true){
				mod = 2.0f;
			}
			else {
				mod = 1.0f;
			}
			
			// Time.deltaTime is scaled by this, so under bullet time a 16 ms frame gives about 4
			// ms of delta.
			Time.timeScale = mod;
			// timestamp keeps advancing even while pause is set.
			timestamp += Time.deltaTime;
			
			if(pause == false)
				delta = Time.deltaTime;
			else
				delta = 0;
		}else {
			timestamp += Time.deltaTime;

			if(pause == false)
				delta = Time.deltaTime;
			else
				delta = 0;
		}
	}

	// Delta time
	public static float Get_Delta(){
		return delta;
	}
}
