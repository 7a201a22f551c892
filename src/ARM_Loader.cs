/*
 * Plays a scene transition that survives scene loads. Two overlay panels slide in from the sides
 * and a spinner fades in, then the scene loads asynchronously. After that the panels slide back
 * out and the spinner fades away, and the game timer is unpaused at the end. Set_State is called
 * from outside with Start_Loading, and after that Update advances the states on timers.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class ARM_Loader : MonoBehaviour {
    public string scene_to_load = string.Empty;
    public Loader_State state;
    public tk2dSprite gfx_loader_left;
    public tk2dSprite gfx_loader_right;
    public tk2dSprite gfx_spinner;
    public BoxCollider block_collider;

    /// <summary>
    /// load_timer is the panel slide time and load_delay the hold before the panels slide out, both
    /// in seconds.
    /// </summary>
    float load_timer = 0.5f;
    float load_delay = 1.0f;
    AsyncOperation async;
    public float timer;

	// Use this for initialization
	void Awake () {
        Log.Message("Arm_Loader::Awake");
        // Keeps the loader alive across the scene it loads, so the Post_Loading animation can
        // finish in the new scene.
        DontDestroyOnLoad(this);
        this.block_collider = this.GetComponent<BoxCollider>();
        Set_State(Loader_State.None);
	}


    
	/// <summary>
	/// Moves to a state and starts its visuals. Sprites not assigned in the inspector are found by
	/// object name, so those objects must exist when this runs.
	/// </summary>
	public void Set_State(Loader_State new_state) {
        Log.Message("Loader state switch from " + state + " to " + new_state);
        state = new_state;
        if (!gfx_loader_left || !gfx_loader_right || !gfx_spinner) {
            Log.Message("missing loader gfx");
        }

        if (!gfx_loader_left) {
            gfx_loader_left = GameObject.Find("loader_overlay_left").GetComponent<tk2dSprite>();
        }
        if (!gfx_loader_right) {
            gfx_loader_right = GameObject.Find("loader_overlay_right").GetComponent<tk2dSprite>();
        }
        if (!gfx_spinner) {
            gfx_spinner = GameObject.Find("loader_spinner").GetComponent<tk2dSprite>();
        }
        


        // None hides the overlay and disables the collider, which Awake must already have fetched.
        if (new_state == Loader_State.None) {
            
            gfx_loader_left.gameObject.SetActive(false);
            gfx_loader_right.gameObject.SetActive(false);
            gfx_spinner.gameObject.SetActive(false);
            this.block_collider.enabled = false;

        } else if (new_state == Loader_State.Start_Loading) {




            AudioObject ao = AudioController.GetCurrentMusic();
            if (ao != null) {
                ao.FadeOut(0.5f);
            }
            // Game_Timer stays paused during the transition, while timeScale is forced to 1 so
            // that Time.deltaTime, used by Update, keeps advancing.
            Game_Timer.pause = true;

            Time.timeScale = 1f;
            gfx_loader_left.gameObject.SetActive(true);
            gfx_loader_right.gameObject.SetActive(true);
            gfx_spinner.gameObject.SetActive(true);

            this.gfx_spinner.color = new Color(1f, 1f, 1f, 0f);

            // Starts 0.1 s longer than the 0.5 s slide, so the panels close before the Loading
            // state begins.
            timer = load_timer + 0.1f;
            block_collider.enabled = true;
            gfx_loader_left.transform.localPosition = new Vector3(-1200f, 0f, 0f);
            gfx_loader_right.transform.localPosition = new Vector3(1200f, 0f, 0f);
            TweenParms parms = new TweenParms();
            parms.Prop("localPosition", new Vector3(0f, 0f, 0f));
            parms.Ease(EaseType.Linear);
            // The same parameters move both panels from ±1200 to the centre.
            HOTween.To(gfx_loader_left.transform, load_timer, parms);

            HOTween.To(gfx_loader_right.transform, load_timer, parms);

            parms = new TweenParms();
            parms.Prop("color", new Color(1f, 1f, 1f, 1f));
            parms.Ease(EaseType.EaseInQuint);
            // With load_timer 0.5 the delay is 0, so the spinner fades in over the whole slide.
            parms.Delay(load_timer - 0.5f);
            HOTween.To(this.gfx_spinner, 0.5f, parms);

        } else if (new_state == Loader_State.End_Loading) {
            gfx_loader_left.gameObject.SetActive(true);
            gfx_loader_right.gameObject.SetActive(true);
            gfx_spinner.gameObject.SetActive(true);
            gfx_loader_left.transform.localPosition = new Vector3(-1200f, 0f, 0f);
            gfx_loader_right.transform.localPosition = new Vector3(1200f, 0f, 0f);

        } else if (new_state == Loader_State.Post_Loading) {
            
            // Post_Loading lasts 1.5 s: a 1 s hold, then the 0.5 s slide out.
            timer = load_timer+ load_delay;
            block_collider.enabled = true;
            TweenParms parms = new TweenParms();
            parms.Prop("localPosition", new Vector3(0f, 0f, 0f));
            parms.Ease(EaseType.Linear);
            parms.Delay(load_delay);
            // From tweens the panels from the centre back to their current ±1200 positions, set by
            // End_Loading.
            HOTween.From(gfx_loader_left.transform, load_timer, parms);
            HOTween.From(gfx_loader_right.transform, load_timer, parms);

            parms = new TweenParms();
            parms.Prop("color", new Color(1f, 1f, 1f, 0f));
            parms.Ease(EaseType.EaseInQuint);
            parms.Delay(0f);
            HOTween.To(this.gfx_spinner, load_delay, parms);

        }
    }


    IEnumerator Load() {
        // Clears init_done before loading, then moves to End_Loading once the async load
        // completes.
        Game_Manager.Get_Instance().init_done = false;
        async = Application.LoadLevelAsync(this.scene_to_load);
        yield return async;

        async = null;
        Set_State(Loader_State.End_Loading);
        
    }

	// Update is called once per frame
	void Update () {
        float dt = Time.deltaTime;

        // While a load is in progress, Update does nothing.
        if (async != null) {
            return;
        }

        // Loading is entered directly, without Set_State, so no visuals change; it adds a 0.1 s
        // wait.
        if (state == Loader_State.Start_Loading) {
            timer -= dt;
            if (timer <= 0f) {
                timer = 0.1f;
                Game_Timer.pause = true;
                state = Loader_State.Loading;
            }
        } else if (state == Loader_State.Loading) {
            timer -= dt;
            if (timer <= 0f) {
                timer = 0f;
                AudioObject ao = AudioController.GetCurrentMusic();
                if (ao != null) {
                    ao.FadeOut(2f);
                }
                // timer was set to 0, so End_Loading moves to Post_Loading on the first Update
                // after the load.
                StartCoroutine(Load());
                return;
            }
        } else if (state == Loader_State.End_Loading) {
            timer -= dt;
            if (timer <= 0f) {
                timer = 0f;
                Set_State(Loader_State.Post_Loading);
            }
        } else if (state == Loader_State.Post_Loading) {
            // Game_Timer is unpaused only after the panels have fully cleared.
            timer -= dt;
            if (timer <= 0f) {
                timer = 0f;
                Set_State(Loader_State.None);
                Game_Timer.pause = false;
            }
        }
	}


    
}
