/*
 * Drives one level marker on the map. Init rebuilds the star and dash sprite lists from named
 * children: stars are found under the "Map_Location_Gfx" child and dashes directly under this
 * object. Init then calls Update_Stars, which shows as many stars as the level's stored star
 * count. OnClick opens the shared sector details panel with a short scale-in tween.
 */
using UnityEngine;
using System.Collections.Generic;

public class Map_Location : MonoBehaviour {
	public int level_num = 0;
	public List<tk2dSprite> dash_list = new List<tk2dSprite>();
	public List<tk2dSprite> star_list = new List<tk2dSprite>();
	public tk2dSprite button;
	public tk2dTextMesh text_mesh;
	public tk2dSprite sprite_additive;
	public string level_helper_name = "no name";

	public int SortByNameAscending(tk2dSprite sprite_1, tk2dSprite sprite_2)
	{
		// Uses culture-sensitive string comparison, not numeric order, so "dash 10" sorts before
		// "dash 2".
		return sprite_1.name.CompareTo(sprite_2.name);
	}

	public void Init() {
		// Both lists are cleared first, so calling Init again does not duplicate entries.
		star_list.Clear();
		dash_list.Clear();

		Transform button_transform = transform.FindChild ("Map_Location_Gfx");
		GameObject button_go = button_transform ? button_transform.gameObject : null;

		if (button_go) {
			button = button_go.GetComponent<tk2dSprite>();

			foreach (Transform child in button_go.transform) {
				// Stars are added in hierarchy order and are not sorted, so index i in
				// Update_Stars follows that order.
				if(child.name == "star 1" || child.name == "star 2" || child.name == "star 3")
					star_list.Add(child.gameObject.GetComponent<tk2dSprite>());
				else if(child.name.Contains("TextMesh"))
					text_mesh = child.GetComponent<tk2dTextMesh>();
				else if(child.name.Contains("additive"))
					sprite_additive = child.GetComponent<tk2dSprite>();
			}
		}else{
			Log.Error("Map location gfx not found");
		}

		foreach (Transform child in transform){
			if(child.name.Contains("dash"))
				dash_list.Add(child.GetComponent<tk2dSprite>());
		}

		// Sorting gives the dash sprites a name order that does not depend on their hierarchy
		// order.
		dash_list.Sort(SortByNameAscending);

		Update_Stars ();
	}

	public void OnClick() {
		Log.Message ("Clicked level " + level_num);

		// Open details
		GUI_Main_Menu menu = GUI_Main_Menu.Get_Instance ();
		menu.panel_sector_details.SetActive (true);
		
		Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms ();
		// The panel starts at 0.75 width and zero height, then grows to full size over 0.2
		// seconds.
		menu.panel_sector_details.transform.localScale = new Vector3 (0.75f, 0.0f, 1.0f);
		parms.Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f));
		parms.Ease(Holoville.HOTween.EaseType.Linear);
		
		Holoville.HOTween.HOTween.To(menu.panel_sector_details.transform, 0.2f, parms);
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void Update_Stars() {
		ARM_Vars vars = ARM_Vars.Get_Instance ();
		Map_Item item = vars.Get_Map_Item_By_Level_Num (level_num);

		// If no map item exists for level_num, the star visibility is left unchanged.
		if (item != null) {
			for(int i=0; i<star_list.Count; i++) {
				GameObject star = star_list[i].gameObject;

				// For the level held in level_to_animate, every star is hidden whatever its count.
				if(item.level_num != Game_Manager.Get_Instance().level_to_animate)
				{
					// For example, with stars_normal 2 the stars at index 0 and 1 are shown and
					// the one at index 2 is hidden.
					if(item.stars_normal > i) {
						star.SetActive(true);
					}else{
						star.SetActive(false);
					}
				}else{
					star.SetActive(false);
				}
			}		
		}
	}
}
