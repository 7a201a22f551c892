// Stand-in for 2D Toolkit's tk2dTextMesh (the plug-in is not available here): nothing is drawn,
// the text mesh holds its text, colour, scale and gradient switch. text_ID is the game's own
// addition to its copy of the class: the translation id set in the scene.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour {
	public string text_ID = "";
	[SerializeField] string _text = "";
	[SerializeField] Color _color = new Color(1f, 1f, 1f, 1f);
	[SerializeField] Vector3 _scale = new Vector3(1f, 1f, 1f);
	[SerializeField] bool _useGradient;

	public string text { get { return _text; } set { _text = value ?? ""; } }
	public Color color { get { return _color; } set { _color = value; } }
	public Vector3 scale { get { return _scale; } set { _scale = value; } }
	public bool useGradient { get { return _useGradient; } set { _useGradient = value; } }

	// The plug-in rebuilds its mesh here; with no mesh, changes already hold.
	public void Commit() { }
}
