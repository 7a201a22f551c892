/*
 * Shows a clickable marker that, when released as a button, fills the shared details panel on the
 * Game_Manager instance with the robots the level assigns to this entry point. It then moves the
 * panel to the side of the screen opposite the marker. Hide and Show switch the whole GameObject
 * on or off. If Game_Manager.Get_Instance yields nothing, a click does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class ARM_Entry_Point
    : MonoBehaviour
{

    #region Member Variables
    
    public tk2dSprite telepad;
    public string id = string.Empty;
    public string entry_point_name = string.Empty;
    #endregion

    #region Unity Methods
    void Start()
    {

    }

    void Update()
    {

    }
    #endregion


    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    #region CallBacks
    public void OnMouseUpAsButton()
    {

        Game_Manager gm = Game_Manager.Get_Instance();
        if (gm) {
            
            Vector3 screen_pos = gm.Get_Screen_Coords(transform.position);
            string name_string = string.Empty;
            // A leading space lets the name follow the translated title, and an empty name leaves
            // the title unchanged.
            if (entry_point_name.Length > 0 && entry_point_name != string.Empty) {
                name_string = " " + entry_point_name;
            }
            gm.text_details_stats.GetComponent<tk2dTextMesh>().text = string.Empty;
            gm.text_details_desc.GetComponent<tk2dTextMesh>().scale = new Vector3(0.6f, 0.6f, 1);
            gm.text_details_desc.GetComponent<tk2dTextMesh>().useGradient = true;
            gm.GUI_ingame.button_details_mode.SetActive(false);
            gm.text_details_title.GetComponent<tk2dTextMesh>().text = Translator.Instance.Get_Text("entry_point", string.Empty) + name_string;
            gm.Clear_GUI();

            List<Robot_Wave_Item> robot_list = gm.level.Get_Robot_List_By_Entry_Point(this);
            
            // disable all icons
            foreach (GameObject go in gm.GUI_ingame.robot_icon_list) {
                go.gameObject.SetActive(false);
            }

            tk2dTextMesh text_desc = gm.text_details_desc.GetComponent<tk2dTextMesh>();
            text_desc.text = string.Empty;
            float y_offset = -130f;
            foreach (Robot_Wave_Item r in robot_list) {

                // count
                string count_text = string.Empty;
                // Counts below 10 get a leading zero, so 7 becomes "07", while 12 stays "12".
                if (r.count < 10) { count_text = "0"; }
                    count_text += string.Empty + r.count;
                    text_desc.text += count_text + " x          " + Translator.Instance.Get_Text(r.robot_type, string.Empty) + "\n";

                // preview icon
                foreach (GameObject go in gm.GUI_ingame.robot_icon_list) {
                    // Icons are matched by the name "icon_" plus the robot type, so if a type
                    // appears twice, its icon ends up at the later row.
                    if (go.name == "icon_" + r.robot_type) {
                        go.gameObject.SetActive(true);
                        go.transform.localPosition = new Vector3(155f, y_offset, 0f);
                    }
                }
                // Rows step down 42 units, so the first is at -130 and the second at -172.
                y_offset -= 42f;
            }
            // Screen.width / 2 is integer division, so a width of 1025 gives 512.
            float half_of_screen = Screen.width / 2;
            if (screen_pos.x > half_of_screen) {
                gm.panel_details.transform.position = gm.anchor_details_left_up.transform.position;
            } else {
                gm.panel_details.transform.position = gm.anchor_details_right_up.transform.position;
            }
            gm.panel_details.SetActive(true);
        }
    }
    #endregion
}
