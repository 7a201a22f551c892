using UnityEngine;

/// <summary>
/// How a reinforcement marine arrives; none once it has landed.
/// </summary>
public enum Reinforcement_Type {
	none,
	parachute,
	jetpack,
	drop_pod
}
