using UnityEngine;

/// <summary>
/// Whether a robot type has been met, saved as "rls_" + id.
/// </summary>
public class Robot_Lock_Status {
	public string id = string.Empty;
	public bool open = false;
}
