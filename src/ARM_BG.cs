/*
 * Handles touches on the background. Dragging scrolls the world camera vertically within bounds. A
 * click does one of four things, chosen by the game manager's mode flags: it places a waypoint,
 * fires a barrage, deploys troopers or clears the GUI.
 */
using UnityEngine;

public class ARM_BG : MonoBehaviour 
{
	private bool debug = false;
		
	public ARM_BG()
	{
	}
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	private void OnMouseDrag()
	{
		if(debug == true)
		{
			Log.Message("ARM_Bg::OnMouseDrag()", null);
		}
		
		Game_Manager game_manager = Game_Manager.Get_Instance();
		if(game_manager != null)
		{
			if(game_manager.tutorial_phase > 0)
			{
				return;
			}
			
			game_manager.build_menu.Close();
			tk2dCamera camera = Game_Manager.camera_world;
			Vector3 camera_pos = camera.transform.position;
			Vector2 delta = Game_Input.Get_Delta ();
			camera_pos.y -= delta.y * 8f;
			// The scroll limit is half of the native height minus the visible height. For example,
			// 1024 and 768 give 128, so y stays within -128 to 128.
			float max_distance = (camera.NativeResolution.y - camera.ScreenExtents.height) / 2.0f;
			
			if(camera_pos.y < -max_distance)
			{
				camera_pos.y = -max_distance;
			}
			else if(camera_pos.y > max_distance)
			{
				camera_pos.y = max_distance;
			}
			
			// The clamped position is stored on the manager rather than set on the camera here.
			game_manager.world_camera_pos = camera_pos;
		}
	}
	
	private void OnMouseUpAsButton()
	{
		if(debug == true)
		{
			Log.Message("ARM_Bg::OnMouseDown()", null);
		}
		
		Game_Manager game_manager = Game_Manager.Get_Instance();
		if(game_manager != null)
		{
			// Clicks pass only when tutorial_phase is 13 or not above zero.
			if(game_manager.tutorial_phase != 13 && game_manager.tutorial_phase > 0)
			{
				return;
			}
			
			Vector3 mouse_pos = Game_Manager.camera_world.camera.ScreenToWorldPoint(Game_Input.last_pos);
			
			// An index of -1 or less counts as off the tilemap and leads to Denied.
			int index = game_manager.tilemap.GetTileIdAtPosition(mouse_pos, 0);
			
			if(game_manager.setting_waypoint == true)
			{
				// The range cancel applies only outside the tutorial, so in phase 13 the tile
				// check alone decides.
				if(Game_Funcs.Range(mouse_pos, game_manager.current_tower.logical_pos) > game_manager.current_tower.deployment_range && game_manager.tutorial_phase < 1)
				{
					game_manager.Clear_GUI();
					game_manager.setting_waypoint = false;
				}
				else if(index > -1)
				{
					if(game_manager.GUI_ingame != null)
					{
						game_manager.GUI_ingame.Tutorial_Trigger("waypoint_set", string.Empty);
					}
					
					game_manager.current_tower.Set_Waypoint(Game_Input.last_pos);
					game_manager.Clear_GUI();
					game_manager.setting_waypoint = false;
				}
				else 
				{	
					game_manager.Denied(mouse_pos);
				}
			}
			else if(game_manager.target_barrage == true)
			{
				if(index > -1)
				{
					game_manager.Fire_Barrage(Game_Input.last_pos);
				}
				else 
				{
					game_manager.Denied(mouse_pos);
				}
			}
			else if(game_manager.target_deploy == true)
			{
				if(index > -1)
				{
					game_manager.Deploy_Troopers(Game_Input.last_pos);
				}
				else 
				{
					game_manager.Denied(mouse_pos);
				}
			}
			else if(game_manager.click_time_out <= 0.0f)
			{
				game_manager.Clear_GUI();
			}

		}
		
		if(game_manager != null)
		{
			// Clicks blocked by the tutorial return early and skip this reset.
			game_manager.last_y = 0.0f;
		}
	}
}
