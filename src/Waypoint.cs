using UnityEngine;

/// <summary>
/// A node of the robots' path, tagged "Waypoint". The level links each node to its next one and
/// keeps the length of that step. An empty id joins every route; a non-empty accept_list lets
/// only the listed nodes link into this one.
/// </summary>
public class Waypoint : MonoBehaviour {
	public bool start = false;
	public bool end = false;
	public string id = string.Empty;
	public Waypoint[] accept_list = new Waypoint[0];
	public Waypoint next_waypoint;
	public bool fade_in = false;
	public bool fade_out = false;
	public bool no_aim = false;
	// Distance along the route before this node, added to a robot spawned here.
	public float starting_distance = 0f;
	// Length of the step to next_waypoint.
	public float len = 0f;

	public void Set_Len(float l) {
		len = l;
	}
}
