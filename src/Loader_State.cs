using UnityEngine;

/// <summary>
/// Steps of the loading overlay; None is idle, before and after a load.
/// </summary>
public enum Loader_State {
	None,
	Start_Loading,
	Loading,
	End_Loading,
	Post_Loading
}
