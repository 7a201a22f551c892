using UnityEngine;

/// <summary>
/// The encyclopedia panel. Entries show a translated title and text in the panel's children
/// "Planetopedia_Title" and "Planetopedia_Text". When opened from the game with Open_Ex (which the
/// caller pauses), closing resumes the game.
/// </summary>
public class GUI_Planetopedia : MonoBehaviour {
	public GameObject planetopedia;
	public bool is_marine_page = true;

	tk2dTextMesh text_title;
	tk2dTextMesh text_desc;
	bool opened_ex = false;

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
	}

	public void Open() {
		planetopedia.SetActive(true);
		opened_ex = false;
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
		Show("tower_" + entry, "tower_desc_" + entry);
	}

	/// <summary>
	/// Entry is a robot id, which is also the id of its translated name.
	/// </summary>
	public void Robot_Details(string entry) {
		is_marine_page = false;
		Show(entry, "robot_desc_" + entry);
	}

	void Show(string title_id, string desc_id) {
		text_title.text = Translator.Instance.Get_Text(title_id);
		text_desc.text = Translator.Instance.Get_Text(desc_id);
	}
}
