using UnityEngine;

/// <summary>
/// The game's volume slider handle. closed_unit is its position from 0 to 1; the handle sits at
/// closed_unit * length along its parent's x. Placing or dragging it sends this item to the
/// message target's method named SendMessageOnDragMethodName.
/// </summary>
public class tk2dUIDragItem_EX : MonoBehaviour {
	public float closed_unit = 0f;
	public float length = 200f;
	public GameObject sendMessageTarget;
	public string SendMessageOnDragMethodName = string.Empty;

	public void Set_Start_Pos(float unit) {
		closed_unit = Mathf.Clamp01(unit);
		Vector3 p = transform.localPosition;
		p.x = closed_unit * length;
		transform.localPosition = p;
		if (sendMessageTarget) {
			sendMessageTarget.SendMessage(SendMessageOnDragMethodName, this);
		}
	}

	// The GUI camera maps a screen pixel to one unit, so the mouse x is measured from the parent.
	void OnMouseDrag() {
		Set_Start_Pos((Input.mousePosition.x - transform.parent.position.x) / length);
	}
}
