using UnityEngine;

/// <summary>
/// Facing of an entity. The four straight directions are 1..4 and the diagonals 5..8, so a random
/// 1..4 gives a straight facing. The names are used in animation clip names.
/// </summary>
public enum enum_dir {
	NONE = 0,
	N = 1,
	E = 2,
	S = 3,
	W = 4,
	NE = 5,
	SE = 6,
	SW = 7,
	NW = 8
}
