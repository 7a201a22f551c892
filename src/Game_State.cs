using UnityEngine;

/// <summary>
/// Whether the game shows the menu scenes or runs a level.
/// </summary>
public enum Game_State {
	Menu,
	Ingame
}
