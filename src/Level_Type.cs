using UnityEngine;

/// <summary>
/// Setting of a level, which picks its music and boss. None means "not set".
/// </summary>
public enum Level_Type {
	None,
	Forest,
	Wasteland,
	Swamp,
	Mountain,
	City
}
