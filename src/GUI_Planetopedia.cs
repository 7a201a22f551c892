using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The encyclopedia panel. It has a marine page and a robot page; a page lists the units the game
/// has opened, as the panel's buttons "Marine_&lt;tower id&gt;" and "Robot_&lt;robot id&gt;". A unit
/// shows its translated title and text in the panel's children "Planetopedia_Title" and
/// "Planetopedia_Text". When opened from the game with Open_Ex (which the caller pauses), closing
/// resumes the game.
/// </summary>
public class GUI_Planetopedia : MonoBehaviour {
	public GameObject planetopedia;
	public bool is_marine_page = true;

	tk2dTextMesh text_title;
	tk2dTextMesh text_desc;
	bool opened_ex = false;
	List<GameObject> entries = new List<GameObject>();

	static GUI_Planetopedia instance;

	public static GUI_Planetopedia Get_Instance() {
		return instance;
	}

	void Awake() {
		instance = this;
	}

	public void Init() {
		text_title = planetopedia.transform.Find("Planetopedia_Title").GetComponent<tk2dTextMesh>();
		text_desc = planetopedia.transform.Find("Planetopedia_Text").GetComponent<tk2dTextMesh>();
		opened_ex = false;
		entries.Clear();
		foreach (Transform child in planetopedia.transform) {
			if (child.name.StartsWith("Marine_") || child.name.StartsWith("Robot_")) {
				entries.Add(child.gameObject);
			}
		}
	}

	public void Open() {
		planetopedia.SetActive(true);
		opened_ex = false;
		Show_Page();
	}

	/// <summary>
	/// Shows the page that is_marine_page names: its title and its opened units.
	/// </summary>
	void Show_Page() {
		Show_Entries();
		Show(is_marine_page ? "planetopedia_marines" : "planetopedia_robots", null);
	}

	void Show_Entries() {
		ARM_Vars vars = ARM_Vars.Get_Instance();
		foreach (GameObject entry in entries) {
			bool open;
			if (entry.name.StartsWith("Marine_")) {
				open = is_marine_page && vars.Get_Tower_Lock_Status(entry.name.Substring(7));
			} else {
				open = !is_marine_page && vars.Get_Robot_Lock_Status(entry.name.Substring(6));
			}
			entry.SetActive(open);
		}
	}

	public void Switch_Page() {
		AudioController.Play("UI_click");
		is_marine_page = !is_marine_page;
		Show_Page();
	}

	public void Marine_Click(tk2dUIItem clicked_item) {
		AudioController.Play("UI_click");
		Marine_Details(clicked_item.name.Substring(7));
	}

	public void Robot_Click(tk2dUIItem clicked_item) {
		AudioController.Play("UI_click");
		Robot_Details(clicked_item.name.Substring(6));
	}

	public void Open_Ex() {
		Open();
		opened_ex = true;
	}

	public void Close_Planetopedia() {
		AudioController.Play("UI_close");
		planetopedia.SetActive(false);
		if (opened_ex) {
			opened_ex = false;
			Game_Manager.Get_Instance().Resume();
		}
	}

	public bool Is_Active() {
		return planetopedia.activeSelf;
	}

	/// <summary>
	/// Entry is a tower id, e.g. "depot".
	/// </summary>
	public void Marine_Details(string entry) {
		is_marine_page = true;
		Show_Entries();
		Show("tower_" + entry, "tower_desc_" + entry);
	}

	/// <summary>
	/// Entry is a robot id, which is also the id of its translated name.
	/// </summary>
	public void Robot_Details(string entry) {
		is_marine_page = false;
		Show_Entries();
		Show(entry, "robot_desc_" + entry);
	}

	void Show(string title_id, string desc_id) {
		text_title.text = Translator.Instance.Get_Text(title_id);
		text_desc.text = desc_id == null ? "" : Translator.Instance.Get_Text(desc_id);
	}
}
