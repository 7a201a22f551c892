/*
 * Plays a one-shot ring effect. The sprite starts at its start color and scale, and both tween
 * linearly to their end values over animation_lifespan. Update destroys the object after lifespan
 * seconds of game time.
 */
using UnityEngine;
using Holoville.HOTween;

public class ARM_Shockwave : ARM_Spatial_Object
{
	public float lifespan = 1.0f;
	public float animation_lifespan = 1.0f;

	private float timer = 1.0f;

	public Color start_diffuse = Color.white;
	public Color end_diffuse = Color.white;

	public Vector3 start_scale = Vector3.one;
	public Vector3 end_scale = Vector3.one;

	// Use this for initialization
	void Start()
	{
		timer = lifespan;
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		sprite.color = start_diffuse;

		TweenParms parms = new TweenParms();
		parms.Prop("color", end_diffuse);
		parms.Ease(EaseType.Linear);
		HOTween.To(sprite, animation_lifespan, parms);

		sprite.scale = start_scale;

		parms = new TweenParms();
		parms.Prop("scale", end_scale);
		parms.Ease(EaseType.Linear);
		HOTween.To(sprite, animation_lifespan, parms);
	}
	
	// Update is called once per frame
	void Update ()
	{
		float dt = Game_Timer.Get_Delta();
		Update_Pos();
		// Only lifespan decides when the object is removed; animation_lifespan only sets how long
		// the tweens run.
		timer -= dt;
		if (timer <= 0.0f)
		{
			Destroy(gameObject);
			return;
		}
	}
}
