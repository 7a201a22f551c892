/*
 * Floating popup. After a delay counted with Game_Timer's delta, which stops while paused, it
 * moves to fade_pos, shrinks to half scale and fades its sprite and text to transparent over
 * fade_speed seconds, then destroys its own GameObject. Set_Delay replaces the default 4-second
 * wait and only has an effect before the countdown reaches zero.
 */
using UnityEngine;
using Holoville.HOTween;

public class Text_Float : MonoBehaviour {
	public tk2dSprite sprite;
	public tk2dTextMesh text;
	public Vector3 fade_pos;
	public float fade_speed = 1.0f;

	Tweener tweener;

	private float timer = 4.0f;

	// Use this for initialization
	void Start () {
	
	}

	void Awake() {
		// Takes the first matching component on this object or its children.
		sprite = GetComponentInChildren<tk2dSprite> ();
		text = GetComponentInChildren<tk2dTextMesh> ();
	}

	public void Set_Delay(float d) {
		timer = d;
	}

	// Update is called once per frame
	void Update () {
		if (timer <= 0) {
			// Because the timer stays at or below zero, this check keeps the tweens from being
			// created more than once.
			if (tweener == null) {
				TweenParms parms = new TweenParms ();
				parms.Prop ("localPosition", fade_pos);
				parms.Prop ("localScale", new Vector3 (0.50f, 0.50f, 1.0f));
				parms.Ease (EaseType.Linear);

				tweener = HOTween.To (transform, fade_speed, parms);

				// Only the movement tween destroys the object; the fades use the same duration and
				// finish alongside it.
				tweener.ApplyCallback (CallbackType.OnComplete, () => {
					Destroy (gameObject);
				});

				parms = new TweenParms ();
				parms.Prop ("color", new Color (1.0f, 1.0f, 1.0f, 0.0f));
				parms.Ease (EaseType.Linear);

				// One parms object drives the fade of both the sprite and the text.
				HOTween.To (sprite, fade_speed, parms);
				HOTween.To (text, fade_speed, parms);
			}
		}else{
			timer -= Game_Timer.Get_Delta();
		}
	}
}
