using UnityEngine;

/// <summary>
/// The two build trees a tower belongs to.
/// </summary>
public enum Building_Tree {
	military,
	tech
}
