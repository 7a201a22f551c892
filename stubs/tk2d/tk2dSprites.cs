// Stand-in for 2D Toolkit's sprites: tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite and
// tk2dClippedSprite (the plug-in is not available here). Nothing is drawn: a sprite holds its
// colour, scale and the name of the sprite it shows. Like the plug-in's sprites it comes with a
// renderer, so `sprite.renderer` can be switched on and off.
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public abstract class tk2dBaseSprite : MonoBehaviour {
	[SerializeField] Color _color = new Color(1f, 1f, 1f, 1f);
	[SerializeField] Vector3 _scale = new Vector3(1f, 1f, 1f);
	// The name given to SetSprite (no sprite collection here: every name is accepted).
	public string spriteName = "";

	public Color color { get { return _color; } set { _color = value; } }
	public Vector3 scale { get { return _scale; } set { _scale = value; } }

	// A flipped sprite has a negative x scale.
	public bool FlipX {
		get { return _scale.x < 0f; }
		set { _scale.x = value ? -System.Math.Abs(_scale.x) : System.Math.Abs(_scale.x); }
	}

	public void SetSprite(string name) { spriteName = name; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite { }

// Shows only the part of the sprite between its bottom left (0, 0) and clipTopRight, in 0..1 units.
public class tk2dClippedSprite : tk2dBaseSprite {
	[SerializeField] Vector2 _clipTopRight = new Vector2(1f, 1f);

	public Vector2 clipTopRight { get { return _clipTopRight; } set { _clipTopRight = value; } }
}
