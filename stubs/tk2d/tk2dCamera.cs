// Stand-in for 2D Toolkit's tk2dCamera and tk2dCameraAnchor (the plug-in is not available here).
// The camera scales its native resolution to fit the screen's width: ScreenExtents is the part of
// the native area that is visible, in world units, and the engine camera is sized to show it.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour {
	public float nativeResolutionWidth = 2048f;
	public float nativeResolutionHeight = 1536f;

	public Vector2 NativeResolution { get { return new Vector2(nativeResolutionWidth, nativeResolutionHeight); } }
	public Vector2 TargetResolution { get { return new Vector2(Screen.width, Screen.height); } }

	public Rect ScreenExtents {
		get {
			float w = nativeResolutionWidth, h = w * Screen.height / Screen.width;
			return new Rect(-w / 2f, -h / 2f, w, h);
		}
	}

	void Awake() { Fit(); }
	void Update() { Fit(); }

	void Fit() { GetComponent<Camera>().orthographicSize = ScreenExtents.height / 2f; }
}

// Keeps its object at a corner or edge of the camera's view; here it holds which camera.
public class tk2dCameraAnchor : MonoBehaviour {
	[SerializeField] Camera anchorCamera;

	public Camera AnchorCamera { get { return anchorCamera; } set { anchorCamera = value; } }
}
