using UnityEngine;

/// <summary>
/// The game's volume slider handle. closed_unit is its position from 0 to 1; the handle sits at
/// closed_unit * length along its parent's x. A drag sends this item to the message target's
/// method named SendMessageOnDragMethodName.
/// </summary>
public class tk2dUIDragItem_EX : MonoBehaviour {
	public float closed_unit = 0f;
	public float length = 200f;
	public GameObject sendMessageTarget;
	public string SendMessageOnDragMethodName = string.Empty;

	/// <summary>
	/// Places the handle without telling the target.
	/// </summary>
	public void Set_Start_Pos(float unit) {
		closed_unit = Mathf.Clamp01(unit);
		Vector3 p = transform.localPosition;
		p.x = closed_unit * length;
		transform.localPosition = p;
	}

	public void Drag_To(float unit) {
		Set_Start_Pos(unit);
		if (sendMessageTarget) {
			sendMessageTarget.SendMessage(SendMessageOnDragMethodName, this);
		}
	}

	// The GUI camera maps a screen pixel to one unit, so the mouse x is measured from the parent.
	void OnMouseDrag() {
		Drag_To((Input.mousePosition.x - transform.parent.position.x) / length);
	}
}
