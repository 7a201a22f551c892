/*
 * Backs one upgrade button: on Awake it finds its child sprites by name. Its calls then swap the
 * slot sprite to show on/off status, grey or restore the button, and show up to five level stars.
 * level is also read by the marine trooper, where grenadier_training's level extends throw range.
 */
using UnityEngine;

public class ARM_Upgrade : MonoBehaviour {

    public int level = 0;

    public tk2dSprite sprite_base;
    public tk2dSprite sprite_icon;

    public string id = string.Empty;

    public bool status = false;

    public bool is_enabled = false;

	public tk2dSprite[] sprite_level_star = new tk2dSprite[5];

    public string category = string.Empty;

	// Use this for initialization
	void Awake () {
		
        // Children are matched by exact name. A missing child leaves its field null, which
        // Set_Status, Disable and Enable check for but Activate does not.
        foreach (Transform child in this.transform) {
            if (child.name == "Button_Base") {
                sprite_base = child.GetComponent<tk2dSprite>();
            }
            else if (child.name == "Button_Upgrade_Icon") {
                sprite_icon = child.GetComponent<tk2dSprite>();
            }
            else if (child.name == "Sprite_Level_1"){
				sprite_level_star[0] = child.GetComponent<tk2dSprite>();
			}
			else if (child.name == "Sprite_Level_2"){
				sprite_level_star[1] = child.GetComponent<tk2dSprite>();
			}
			else if (child.name == "Sprite_Level_3"){
				sprite_level_star[2] = child.GetComponent<tk2dSprite>();
			}
			else if (child.name == "Sprite_Level_4"){
				sprite_level_star[3] = child.GetComponent<tk2dSprite>();
			}
			else if (child.name == "Sprite_Level_5"){
				sprite_level_star[4] = child.GetComponent<tk2dSprite>();
			}
        }

	}

    void Start() {

    }

    public void Set_Status(bool s) {

        status = s;

        if (sprite_base) {

            if (s) {
                sprite_base.SetSprite("upgrade_menu_slot_open_active");
            }
            else {
                sprite_base.SetSprite("upgrade_menu_slot_empty");
            }
        }

        

    }

    public void Disable() {

        // A grey 0.5 tint marks the button disabled, and Enable restores full white. Both set
        // is_enabled even when no sprite was found.
        if (sprite_base)
            sprite_base.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);

        if (sprite_icon)
            sprite_icon.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);

        is_enabled = false;

    }

    public void Enable() {

        if (sprite_base)
            sprite_base.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        if (sprite_icon)
            sprite_icon.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        is_enabled = true;

    }

	/// <summary>
	/// A negative argument, the default, uses the stored level. For example, level 3 hides all five
	/// stars and then shows stars 1–3. star_count must stay within 0–5 to fit the five slots.
	/// </summary>
	public void Activate(int levels = -1) {
	
		int star_count = levels;
		if (levels < 0) {
			star_count = level;
		}
		
		for (int i = 0; i < 5; ++i) {

			sprite_level_star[i].gameObject.SetActive(false);
		}
		
		for (int i = 0; i < star_count; ++i) {
			sprite_level_star[i].gameObject.SetActive(true);
		}
		
	}

}
