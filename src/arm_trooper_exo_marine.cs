using UnityEngine;
public class ARM_Trooper_Exo_Marine : ARM_Trooper
{
	// Use this for initialization
	void Start () 
	{
		Log.Message("Arm_Trooper_Exo_Marine::Start()");
		Base_Trooper_Start();	
	}
	
	void Wield_Delegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) 
	{ 

		animator.AnimationCompleted = null;
		is_resurrecting = true;
		// This sets up a respawn wait when the clip finishes, but nothing in the game assigns
		// this handler.
		resurrect_timer = parent_tower.reinforce_time;
		
	}

	// Update is called once per frame
	void Update () 
	{
		Trooper_Update();
	}
}
