using UnityEngine;

/// <summary>
/// What the tower details window shows; stats is the default.
/// </summary>
public enum Details_Mode {
	stats,
	description
}
