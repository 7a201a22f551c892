/*
 * A short-lived visual effect. Awake hooks the end of the animation so the object destroys itself,
 * and it finds the shadow child. Start plays the animation and spawns a copy of the optional
 * shockwave at the same position. The first Update plays the sound once and, if fade_away is set,
 * fades the sprite and its shadow to transparent before destroying the object. The Base_ methods
 * are public so subclasses that define their own Unity messages can reuse these steps.
 */
using UnityEngine;

using Holoville.HOTween ;

public class ARM_Effect : ARM_Spatial_Object 
{
	
	
	public tk2dSpriteAnimator	animator ;
	public bool					triggered ;
	
	public string				sfx 			= string.Empty ;
	
	public ARM_Shockwave		shockwave = null ;
	
	public Transform parent_object = null ;

	public bool fade_away = false ;
	public float fade_delay = 2.0f ;
	public float fade_time = 2.0f ;

	public ARM_Effect()
	{
		
	}	
	
	
	void Awake()
    {
        Base_Awake() ;
    }


    public void Base_Awake()
    {
        animator = GetComponent<tk2dSpriteAnimator>() ;
		
		if (animator != null)
		{
			// This is an assignment, so it replaces any earlier handler on the animator.
			animator.AnimationCompleted = Animation_Complete ;
		}

        foreach (Transform child in transform)
        {
            if (child.name == "shadow")
            {
                sprite_shadow = child.GetComponent<tk2dSprite>() ;
            }
        }
    }

	private void Start() 
	{
        Base_Start() ;
	}

    public void Base_Start()
    {
        if (animator != null)
		{
			animator.Play() ;
		}
		
		if (shockwave != null)
		{
			// The shockwave appears far off-screen until Update_Pos moves it to this effect's
			// position.
			GameObject obj = Instantiate(shockwave.gameObject, new Vector3(-9999.0f, -9999.0f, -9999.0f), Quaternion.identity) as GameObject ;
			ARM_Shockwave wv = obj.GetComponent<ARM_Shockwave>() ;
			wv.logical_pos = logical_pos ;
			
			wv.altitude = altitude ;
			wv.Update_Pos() ;
		}
    }
	
	
	private void Update() 
	{
        Base_Update() ;
	}

    public void Base_Update()
    {
        // The triggered flag makes the sound and the fade start only once, on the first Update.
        if (triggered == false)
		{
			if (sfx.Length > 0)
			{
				AudioController.Play(sfx) ;
			}
			
			triggered = true ;
			
			if (fade_away == true)
			{
				TweenParms tween_parms = new TweenParms() ;
				// Only the alpha changes here; it fades to 0 after fade_delay over fade_time.
				Color fade_col = GetComponent<tk2dSprite>().color ;
				fade_col.a = 0.0f ;
				tween_parms.Prop("color", fade_col) ;
				tween_parms.Ease(EaseType.Linear) ;
				tween_parms.Delay(fade_delay) ;
				// The object is destroyed only when this tween ends, after fade_delay plus
				// fade_time (4 s with the defaults).
				HOTween.To(GetComponent<tk2dSprite>(), fade_time, tween_parms).ApplyCallback(
					CallbackType.OnComplete, 
					() =>
				{
					Destroy(gameObject) ;
				}) ;
				
				if (sprite_shadow != null)
				{
					tween_parms = new TweenParms() ;
					fade_col = sprite_shadow.color ;
					fade_col.a = 0.0f ;
					tween_parms.Prop("color", fade_col) ;
					tween_parms.Ease(EaseType.Linear) ;
					tween_parms.Delay(fade_delay) ;
					
					// The shadow tween has no callback because the shadow is a child and goes away
					// with the parent object.
					HOTween.To(sprite_shadow, fade_time, tween_parms) ;
				}
				
			}
		}
		
		
		Basic_Update() ;
		
		
		// This runs after Basic_Update, so it overrides any position Basic_Update set.
		if (parent_object != null)
		{
			transform.position = parent_object.position ;
		}
    }

	

	private void Animation_Complete(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) 
	{
		Destroy(transform.gameObject) ;
	}

}
