using UnityEngine;

public class Game_Input : MonoBehaviour {

	public static Vector2 mouse_delta;

	public static Vector2 touch_delta;

	public static Vector2 last_pos;

	bool has_touch;


	void Update(){
		// Only a frame whose touch moved sets touch_delta; every other frame leaves it at zero.
		touch_delta = Vector2.zero;
		if( Input.touchCount > 0 ){

			Touch touch = Input.GetTouch( 0 );
			has_touch = true;
			mouse_delta = Vector2.zero;
			
			// Begin and end frames leave touch_delta at zero.
			if( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Began ){
				
			}
			else if( touch.phase == TouchPhase.Moved ){
				touch_delta = touch.deltaPosition;
			}
			last_pos = touch.position;
			
			Log.Message( "last pos "+last_pos.x+", "+last_pos.y );
		}

		// Once a touch is seen, has_touch stays true, so mouse input is never read again on this
		// component; mouse_delta was cleared with that touch.
		if( has_touch == false ){
			last_pos = Input.mousePosition;
			mouse_delta.x = Input.GetAxis("Mouse X");
			mouse_delta.y = Input.GetAxis("Mouse Y");
		}

	}

	public static Vector2 Get_Delta(){
		// Both deltas are summed; the one not in use is zero.
		return touch_delta + mouse_delta;
	}
}
