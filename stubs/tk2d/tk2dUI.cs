// Stand-in for 2D Toolkit's UI items: tk2dUIItem, tk2dUIToggleButton and tk2dUIHoverItem (the
// plug-in is not available here). There is no pointer input: the host clicks an item through
// SimulateClick. A click sends the item's configured message to its target.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour {
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "";

	public event Action OnClick;

	// Not the plug-in's API: the host's way to click the item. An enabled item on an active
	// object first flips the toggle buttons on its object, raises OnClick, then sends
	// SendMessageOnClickMethodName to sendMessageTarget with itself as the argument (a handler
	// without a parameter is called without it).
	public void SimulateClick() {
		if (!enabled || !gameObject.activeInHierarchy) return;
		foreach (tk2dUIToggleButton toggle in GetComponents<tk2dUIToggleButton>())
			toggle.Toggle();
		if (OnClick != null) OnClick();
		if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnClickMethodName))
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this);
	}
}

// A button with an on/off state, flipped by a click on the item of its object; it then sends
// SendMessageOnToggleMethodName to sendMessageTarget with itself as the argument. Setting IsOn
// from code changes only the state.
public class tk2dUIToggleButton : MonoBehaviour {
	[SerializeField] bool isOn;
	public GameObject sendMessageTarget;
	public string SendMessageOnToggleMethodName = "";

	public bool IsOn { get { return isOn; } set { isOn = value; } }

	internal void Toggle() {
		if (!enabled) return;
		isOn = !isOn;
		if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnToggleMethodName))
			sendMessageTarget.SendMessage(SendMessageOnToggleMethodName, this);
	}
}

// Shows overStateGO while the pointer is over the item; with no pointer it only holds the object.
public class tk2dUIHoverItem : MonoBehaviour {
	public GameObject overStateGO;
}
