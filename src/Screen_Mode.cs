/*
 * Holds one display mode's resolution, refresh rate and index as plain public fields.
 */
using UnityEngine;

public class Screen_Mode {

	public int x_size;
	public int y_size;
	public int refresh_rate;
	public int index;

}
