/*
 * Runs the in-game build menu, a popup of six cells that shows, for the tower Game_Manager holds
 * as current_tower, the buildings that can be placed or transformed into, the upgrades that can be
 * bought, their prices, and lock or shop-pack markers. Init must run before Open: it finds every
 * cell, price label, marker and icon in the scene by name and puts the icons in icon_list so
 * Hide_Icons can reset them. Open clears everything, moves the menu, lets Activate_Cells show and
 * clamp the cells, then puts icons on them by tower type and flags. The tap handlers share
 * selected_cell and icon_selected. A first tap on a cell selects it and fills the details window.
 * A second tap on that cell builds or buys through Game_Manager and closes the menu.
 */
using System.Collections.Generic;
using UnityEngine;

public class ARM_Buildmenu : MonoBehaviour
{
    /// <summary>
    /// Cell objects found in Init as cell_1 to cell_6 and stored at indices 0 to 5. Indices 0 to 2
    /// are the top row and 3 to 5 the bottom row, as in the layout block above Activate_Cells.
    /// Every handler places icon_selected, and Open places every icon, by reading these positions.
    /// </summary>
    public List<GameObject> go_cell = new List<GameObject>();
    /// <summary>
    /// Animator of each cell, at the same index as go_cell. Activate_Cells plays the opening clip
    /// only on the entries it is asked to show.
    /// </summary>
    public List<tk2dSpriteAnimator> anim_cell = new List<tk2dSpriteAnimator>();
    /// <summary>
    /// Price label under each cell, found as that cell's text_price child. Open writes a number
    /// into the cells it fills, and Hide_Icons blanks all of them, so a cell Open does not fill
    /// shows no price.
    /// </summary>
    public List<tk2dTextMesh> text_cell = new List<tk2dTextMesh>();
    /// <summary>
    /// Every icon Init looks up, in lookup order. It also holds null entries when a lookup fails.
    /// Hide_Icons deactivates each entry, so an icon that is not in this list would stay visible
    /// from one opening to the next.
    /// </summary>
    public List<GameObject> icon_list = new List<GameObject>();

    /// <summary>
    /// Cell count used by every loop in this class. It has to agree with the six-slot arrays below
    /// and with the cell numbers 0 to 5 written into each handler.
    /// </summary>
    private int CELLS = 6;

    /// <summary>
    /// Lock marker for each cell. Open shows it when the current map item marks the option for that
    /// cell as locked. The cell is still shown, but it has no icon and no price.
    /// </summary>
    private GameObject[] icon_lock = new GameObject[6];
    /// <summary>
    /// Shop marker for each cell. On mobile it is shown over a tower option whose shop pack is not
    /// unlocked. The option's icon and price stay visible, and confirming it opens the purchase
    /// dialog instead of building.
    /// </summary>
    private GameObject[] icon_lock_buy = new GameObject[6];

    /// <summary>
    /// Index of the cell tapped last, or -1 before any tap. Each handler compares it, and
    /// icon_selected.activeSelf, with its own fixed cell number to decide whether the tap only
    /// selects or confirms.
    /// </summary>
    private int selected_cell = -1;

    #region Icons
    /// <summary>
    /// Building icons, one per building type, found by Init. Open moves each one onto the cell
    /// where that building is offered, and the menu for each tower type decides which cell that is.
    /// </summary>
    private GameObject icon_depot;
    private GameObject icon_outpost;
    private GameObject icon_perimeter_defense;
    private GameObject icon_missile_tower;
    private GameObject icon_gauss_tower;
    private GameObject icon_sniper_tower;
    private GameObject icon_railgunners;
    private GameObject icon_AT_infantry;
    private GameObject icon_barracks;
    private GameObject icon_armoury;
    private GameObject icon_spec_ops_marines;
    private GameObject icon_heavy_armoury;
    private GameObject icon_exo_factory;
    private GameObject icon_tech_lab;
    private GameObject icon_satellite_uplink;
    private GameObject icon_atomizer;
    private GameObject icon_microwave_caster;
    private GameObject icon_drone_host;
    private GameObject icon_scavengers;
    private GameObject icon_hunters;
    /// <summary>
    /// Looked up in Init under the same scene name as icon_hunters, so both fields hold the object
    /// GameObject.Find returns for that name. Open uses this field for the hunters option in the
    /// scavengers menu.
    /// </summary>
    private GameObject icon_hunters_revert;
    private GameObject icon_science_lab;
    private GameObject icon_pulse_cannon;
    private GameObject icon_EMP_generator;
    /// <summary>
    /// Set_Demolish places it on cell 1 for every built tower that allows demolishing.
    /// </summary>
    private GameObject icon_demolish;
    /// <summary>
    /// Highlight frame, found under the scene name cell_selected, that marks the selected cell. Its
    /// active state is half of the two-tap test. Hide_Icons switches it off, so every opening
    /// starts with nothing selected.
    /// </summary>
    private GameObject icon_selected;
    /// <summary>
    /// Shown by Open in the menus of barracks, armoury, spec ops marines, heavy armoury, exo
    /// factory, drone host, scavengers and hunters. This class never moves it.
    /// </summary>
    private GameObject icon_waypoint;

    /// <summary>
    /// Upgrade icons grouped by tower. Railgunners and satellite uplink have two each and every
    /// other tower three. Open places them on cells 3 to 5 in the order of each group.
    /// </summary>
    private GameObject icon_depot_scanner;
    private GameObject icon_depot_grenades;
    private GameObject icon_depot_fortifications;

    private GameObject icon_outpost_mortar;
    private GameObject icon_outpost_reloaders;
    private GameObject icon_outpost_heavy_rifles;

    private GameObject icon_perimeter_defense_high_pressure_chambers;
    private GameObject icon_perimeter_defense_phosphorous_mortar_rounds;
    private GameObject icon_perimeter_defense_exotic_chemical_compound;

    private GameObject icon_missile_tower_incendiary_warheads;
    private GameObject icon_missile_tower_rocket_pod;
    private GameObject icon_missile_tower_auto_reloader;

    private GameObject icon_gauss_tower_uranium_depleted_rounds;
    private GameObject icon_gauss_tower_exposed_pressure_chamber;
    private GameObject icon_gauss_tower_high_velocity_launcher;

    private GameObject icon_sniper_tower_heavy_barrels;
    private GameObject icon_sniper_tower_HE_rounds;
    private GameObject icon_sniper_tower_flashbangs;

    private GameObject icon_railgunners_ultra_dense_slugs;
    private GameObject icon_railgunners_magnetic_flux;

    private GameObject icon_AT_infantry_acid_warheads;
    private GameObject icon_AT_infantry_EMP_mortar;
    private GameObject icon_AT_infantry_targetter;

    private GameObject icon_barracks_armour;
    private GameObject icon_barracks_replicator;
    private GameObject icon_barracks_bazooka;

    private GameObject icon_armoury_shotguns;
    private GameObject icon_armoury_power_armour;
    private GameObject icon_armoury_chaff_mortar;

    private GameObject icon_spec_ops_marines_claymores;
    private GameObject icon_spec_ops_marines_cloaking;
    private GameObject icon_spec_ops_marines_disruptor_grenades;

    private GameObject icon_heavy_armoury_assault_rifles;
    private GameObject icon_heavy_armoury_power_swords;
    private GameObject icon_heavy_armoury_grenade_launchers;

    private GameObject icon_exo_factory_titanium_plating;
    private GameObject icon_exo_factory_servo_actuators;
    private GameObject icon_exo_factory_streamlined_production;

    private GameObject icon_tech_lab_radar;
    private GameObject icon_tech_lab_capacitor;
    private GameObject icon_tech_lab_transformer;

    private GameObject icon_satellite_uplink_GPS;
    private GameObject icon_satellite_uplink_power_core;

    private GameObject icon_atomizer_sub_space_refractor;
    private GameObject icon_atomizer_targeting_sensors;
    private GameObject icon_atomizer_polarized_dish;

    private GameObject icon_microwave_caster_targeting_buffer;
    private GameObject icon_microwave_caster_enhanced_refractor;
    private GameObject icon_microwave_caster_orbital_transmitter;

    private GameObject icon_drone_host_microbatteries;
    private GameObject icon_drone_host_targeting_chips;
    private GameObject icon_drone_host_hacked_power_chips;

    private GameObject icon_scavengers_magnetic_clamps;
    private GameObject icon_scavengers_detonation_charges;
    private GameObject icon_scavengers_titanium_cutters;

    private GameObject icon_hunters_high_power_cutters;
    private GameObject icon_hunters_nail_guns;
    private GameObject icon_hunters_EMP_detonators;

    private GameObject icon_science_lab_modulator;
    private GameObject icon_science_lab_bad_insulation;
    private GameObject icon_science_lab_ultra_capacitor;

    private GameObject icon_pulse_cannon_magnetic_condenser;
    private GameObject icon_pulse_cannon_transfusor;
    private GameObject icon_pulse_cannon_particle_matrix;

    private GameObject icon_EMP_generator_pulse_aligner;
    private GameObject icon_EMP_generator_auxiliary_generator;
    private GameObject icon_EMP_generator_overcharge;
    #endregion

    /// <summary>
    /// Bottom-left corner anchor of the menu, found once in Init. Activate_Cells reads it through
    /// Game_Manager's build_menu reference to test whether the menu overlaps the ability button
    /// bar.
    /// </summary>
    private GameObject Anchor_Bottom_Left;

    /// <summary>
    /// Gates the shop-pack checks in Open and in the transform handlers. Start and Init both set it
    /// to true, and no other assignment appears in this class, so these checks come down to the
    /// shop_items flags.
    /// </summary>
    private bool is_mobile;

    /// <summary>
    /// Unity calls this before the first frame. Init sets the same value as well, so the flag is
    /// set whichever of the two runs first.
    /// </summary>
    void Start()
    {
        is_mobile = true;
    }

    /// <summary>
    /// Finds every scene object the menu uses with GameObject.Find, which returns only active
    /// objects, so all of them must be active when this runs. Cells, labels and markers are
    /// collected by numbered names, and icons are registered through Set_Icon. The SetActive(false)
    /// calls and the closing Hide_Icons call then hide all of them until Open is called.
    /// </summary>
    public void Init()
    {
        Log.Message("ARM_Buildmenu::Init()");
        is_mobile = true;

        // Entries are appended in order, so index i holds the object named cell_(i+1): i = 0 finds
        // cell_1 and i = 5 finds cell_6. Everything else in the class addresses cells by these
        // indices.
        for (int i = 0; i < CELLS; i++)
        {
            string obj_name = "cell_" + (i+1);
            GameObject temp_go = GameObject.Find(obj_name);
            // The missing scene name is logged before the value is stored, so a failed lookup can
            // be traced back to its object name in the log.
            if (temp_go == null) Log.Error("Unable to find " + obj_name);
            go_cell.Add(temp_go);

            tk2dSpriteAnimator animator = temp_go.GetComponent<tk2dSpriteAnimator>();
            anim_cell.Add(animator);

            // The label is found by path, as the text_price child of the cell found just above.
            // Each label therefore lines up with its cell's index.
            temp_go = GameObject.Find(obj_name + "/text_price");
            tk2dTextMesh textmesh = temp_go.GetComponent<tk2dTextMesh>();
            // Whatever this text is, the Hide_Icons call at the end of Init blanks it again before
            // the menu can be shown.
            textmesh.text = "jee";
            text_cell.Add(textmesh);
        }

        // Lock and buy markers are stored at the index of their cell and hidden at once. Open
        // moves each marker onto the cell with the same index every time the menu opens.
        for (int i = 0; i < CELLS; i++)
        {
            string obj_name = "icon_locked_" + (i + 1);
            GameObject temp_go = GameObject.Find(obj_name);
            // Only a message is logged here, and it does not name the missing object. The marker
            // arrays have fixed slots, so index i always stands for cell i.
            if (!temp_go) Log.Message("Unable to find lock icons for cells");
            icon_lock[i] = temp_go;
            temp_go.SetActive(false);

            obj_name = "icon_buy_" + (i + 1);
            temp_go = GameObject.Find(obj_name);
            if (!temp_go) Log.Message("Unable to find buy icons for cells");
            icon_lock_buy[i] = temp_go;
            temp_go.SetActive(false);
        }

        // Looked up only here. Activate_Cells reads it through Game_Manager's build_menu reference
        // for the button-bar overlap test.
        Anchor_Bottom_Left = GameObject.Find("Anchor_Build_Menu_Bottom_Left");

        // Set_Icon stores each building icon in its field and also registers it in icon_list, so
        // one Hide_Icons call can reset all of them.
        icon_depot = Set_Icon("icon_depot");
        icon_outpost = Set_Icon("icon_outpost");
        icon_perimeter_defense = Set_Icon("icon_perimeter_defense");
        icon_missile_tower = Set_Icon("icon_missile_tower");
        icon_gauss_tower = Set_Icon("icon_gauss_tower");
        icon_sniper_tower = Set_Icon("icon_sniper_tower");
        icon_railgunners = Set_Icon("icon_railgunners");
        icon_AT_infantry = Set_Icon("icon_AT_infantry");
        icon_barracks = Set_Icon("icon_barracks");
        icon_armoury = Set_Icon("icon_armoury");
        icon_spec_ops_marines = Set_Icon("icon_spec_ops_marines");
        icon_heavy_armoury = Set_Icon("icon_heavy_armoury");
        icon_exo_factory = Set_Icon("icon_exo_factory");
        icon_tech_lab = Set_Icon("icon_tech_lab");
        icon_satellite_uplink = Set_Icon("icon_satellite_uplink");
        icon_atomizer = Set_Icon("icon_atomizer");
        icon_microwave_caster = Set_Icon("icon_microwave_caster");
        icon_drone_host = Set_Icon("icon_drone_host");
        icon_scavengers = Set_Icon("icon_scavengers");
        icon_hunters = Set_Icon("icon_hunters");
        // This uses the same scene name as the line above, so icon_list holds that object twice.
        // Deactivating it twice in Hide_Icons has no further effect.
        icon_hunters_revert = Set_Icon("icon_hunters");
        icon_science_lab = Set_Icon("icon_science_lab");
        icon_pulse_cannon = Set_Icon("icon_pulse_cannon");
        icon_EMP_generator = Set_Icon("icon_EMP_generator");
        icon_demolish = Set_Icon("icon_demolish");
        icon_waypoint = Set_Icon("icon_waypoint");

        // The depot and outpost upgrade icons are found with GameObject.Find directly instead of
        // Set_Icon. They are added to icon_list the same way, but a failed lookup is not logged
        // here. Hide_Icons reports the null entry later.
        icon_depot_scanner = GameObject.Find("icon_scanner");
        icon_list.Add(icon_depot_scanner);
        icon_depot_grenades = GameObject.Find("icon_grenades");
        icon_list.Add(icon_depot_grenades);
        icon_depot_fortifications = GameObject.Find("icon_fortifications");
        icon_list.Add(icon_depot_fortifications);
        icon_outpost_mortar = GameObject.Find("icon_mortar");
        icon_list.Add(icon_outpost_mortar);
        icon_outpost_reloaders = GameObject.Find("icon_reloaders");
        icon_list.Add(icon_outpost_reloaders);
        icon_outpost_heavy_rifles = GameObject.Find("icon_heavy_rifles");
        icon_list.Add(icon_outpost_heavy_rifles);

        // The field names pair each upgrade with its tower, but the scene names leave the tower
        // out. For example, icon_barracks_armour is looked up as icon_reinforced_armour.
        icon_perimeter_defense_high_pressure_chambers = Set_Icon("icon_high_pressure_chambers");
        icon_perimeter_defense_phosphorous_mortar_rounds = Set_Icon("icon_phosphorous_mortar_rounds");
        icon_perimeter_defense_exotic_chemical_compound = Set_Icon("icon_exotic_chemical_compound");
        icon_missile_tower_incendiary_warheads = Set_Icon("icon_incendiary_warheads");
        icon_missile_tower_rocket_pod = Set_Icon("icon_rocket_pod");
        icon_missile_tower_auto_reloader = Set_Icon("icon_auto_reloader");
        icon_gauss_tower_uranium_depleted_rounds = Set_Icon("icon_uranium_depleted_rounds");
        icon_gauss_tower_exposed_pressure_chamber = Set_Icon("icon_exposed_pressure_chamber");
        icon_gauss_tower_high_velocity_launcher = Set_Icon("icon_high_velocity_launcher");
        icon_sniper_tower_heavy_barrels = Set_Icon("icon_heavy_barrels");
        icon_sniper_tower_HE_rounds = Set_Icon("icon_HE_rounds");
        icon_sniper_tower_flashbangs = Set_Icon("icon_flashbangs");
        icon_railgunners_ultra_dense_slugs = Set_Icon("icon_ultra_dense_slugs");
        icon_railgunners_magnetic_flux = Set_Icon("icon_magnetic_flux");
        icon_AT_infantry_acid_warheads = Set_Icon("icon_acid_warheads");
        icon_AT_infantry_EMP_mortar = Set_Icon("icon_EMP_mortar");
        icon_AT_infantry_targetter = Set_Icon("icon_targetter");
        icon_barracks_armour = Set_Icon("icon_reinforced_armour");
        icon_barracks_replicator = Set_Icon("icon_replicator");
        icon_barracks_bazooka = Set_Icon("icon_bazooka");
        icon_armoury_shotguns = Set_Icon("icon_shotguns");
        icon_armoury_power_armour = Set_Icon("icon_power_armour");
        icon_armoury_chaff_mortar = Set_Icon("icon_chaff_mortar");
        icon_spec_ops_marines_claymores = Set_Icon("icon_claymores");
        icon_spec_ops_marines_cloaking = Set_Icon("icon_cloaking");
        icon_spec_ops_marines_disruptor_grenades = Set_Icon("icon_disruptor_grenades");
        icon_heavy_armoury_assault_rifles = Set_Icon("icon_assault_rifles");
        icon_heavy_armoury_power_swords = Set_Icon("icon_power_swords");
        icon_heavy_armoury_grenade_launchers = Set_Icon("icon_grenade_launchers");
        icon_exo_factory_titanium_plating = Set_Icon("icon_titanium_plating");
        icon_exo_factory_servo_actuators = Set_Icon("icon_servo_actuators");
        icon_exo_factory_streamlined_production = Set_Icon("icon_streamlined_production");
        icon_tech_lab_radar = Set_Icon("icon_radar");
        icon_tech_lab_capacitor = Set_Icon("icon_capacitor");
        icon_tech_lab_transformer = Set_Icon("icon_transformer");
        icon_satellite_uplink_GPS = Set_Icon("icon_GPS");
        icon_satellite_uplink_power_core = Set_Icon("icon_power_core");
        icon_atomizer_sub_space_refractor = Set_Icon("icon_sub_space_refractor");
        icon_atomizer_targeting_sensors = Set_Icon("icon_targeting_sensors");
        icon_atomizer_polarized_dish = Set_Icon("icon_polarized_dish");
        icon_microwave_caster_targeting_buffer = Set_Icon("icon_targeting_buffer");
        icon_microwave_caster_enhanced_refractor = Set_Icon("icon_enhanced_refractor");
        icon_microwave_caster_orbital_transmitter = Set_Icon("icon_orbital_transmitter");
        icon_drone_host_microbatteries = Set_Icon("icon_microbatteries");
        icon_drone_host_targeting_chips = Set_Icon("icon_targeting_chips");
        icon_drone_host_hacked_power_chips = Set_Icon("icon_hacked_power_chips");
        icon_scavengers_magnetic_clamps = Set_Icon("icon_magnetic_clamps");
        icon_scavengers_detonation_charges = Set_Icon("icon_detonation_charges");
        icon_scavengers_titanium_cutters = Set_Icon("icon_titanium_cutters");
        icon_hunters_high_power_cutters = Set_Icon("icon_high_power_cutters");
        icon_hunters_nail_guns = Set_Icon("icon_nail_guns");
        icon_hunters_EMP_detonators = Set_Icon("icon_EMP_detonators");
        icon_science_lab_modulator = Set_Icon("icon_modulator");
        icon_science_lab_bad_insulation = Set_Icon("icon_bad_insulation");
        icon_science_lab_ultra_capacitor = Set_Icon("icon_ultra_capacitor");
        icon_pulse_cannon_magnetic_condenser = Set_Icon("icon_magnetic_condenser");
        icon_pulse_cannon_transfusor = Set_Icon("icon_transfusor");
        icon_pulse_cannon_particle_matrix = Set_Icon("icon_particle_matrix");
        icon_EMP_generator_pulse_aligner = Set_Icon("icon_pulse_aligner");
        icon_EMP_generator_auxiliary_generator = Set_Icon("icon_auxiliary_generator");
        icon_EMP_generator_overcharge = Set_Icon("icon_overcharge");

        // The selection frame is not put in icon_list. Hide_Icons switches it off on its own line.
        icon_selected = GameObject.Find("cell_selected");

        // Leaves the menu blank and with nothing selected until Open fills it.
        Hide_Icons();
    }

    /// <summary>
    /// Finds an icon by scene name and logs an error when no active object has that name. It adds
    /// the result to icon_list even when it is null, and returns it so the caller can keep it in
    /// its own field.
    /// </summary>
    private GameObject Set_Icon(string icon_name)
    {
        GameObject temp_go = GameObject.Find(icon_name);
        if (!temp_go)
            Log.Error("error terror, cannot find icon " + icon_name);
        icon_list.Add(temp_go);
        return temp_go;
    }

    /// <summary>
    /// Empty per-frame callback. The menu changes only through Init, Open, Close and the tap
    /// handlers.
    /// </summary>
    void Update()
    {
    }

    /// <summary>
    /// Resets the menu to empty. It hides every registered icon, every lock and buy marker, the
    /// selection frame, the waypoint icon and the in-game GUI's robot icons, and blanks every price
    /// label. Open calls it first, so nothing from the previous tower is left, and the next tap on
    /// any cell counts as a selection tap.
    /// </summary>
    public void Hide_Icons()
    {
        foreach (GameObject go in icon_list)
        {
            // Null entries come from lookups that failed in Init. Each one is reported and
            // skipped, and the loop goes on hiding the rest.
            if (!go)
            {
                Log.Error("null icon in icon_list");
                continue;
            }
            go.SetActive(false);
        }
        // The marker arrays are filled in Init. These two loops expect all six slots to hold
        // objects.
        foreach (GameObject go in icon_lock)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in icon_lock_buy)
        {
            go.SetActive(false);
        }
        // Blank labels mean that any cell Open leaves unfilled shows no price.
        foreach (tk2dTextMesh textmesh in text_cell)
        {
            textmesh.text = string.Empty;
        }

        // With the frame off, icon_selected.activeSelf is false, and every handler treats the next
        // tap as a selection whatever selected_cell still holds.
        icon_selected.SetActive(false);
        icon_waypoint.SetActive(false);

        // The robot icons belong to the in-game GUI, not to icon_list, so they are hidden here by
        // going through the GUI's own list.
        foreach (GameObject go in Game_Manager.Get_Instance().GUI_ingame.robot_icon_list)
        {
            go.SetActive(false);
        }
    }

    /*
    Build menu cell layout

    1 2 3
    4 5 6
    */

    protected void Activate_Cells(int[] cells)
    {
        // Shows the listed cells with their opening clip, clamps the menu to the screen, and hides
        // the ability buttons when the menu would cover them. Every value in cells must be between
        // 0 and 5, because each one indexes go_cell and anim_cell. Cells not in the array stay as
        // Open left them, which is inactive. Both row flags start false, so an empty array gives
        // the smallest bottom limit and the one-row top limit.
        bool bottom_row_in_use = false;
        bool top_row_in_use = false;
        for (int i = 0; i < cells.Length; i++)
        {
            // The index is checked against the row split and then used to switch its cell on.
            // Passing the same index twice only repeats the activation and the clip.
            int index = cells[i];
            // Cells 0 to 2 mark the top row as used and cells 3 to 5 the bottom row. These flags
            // set the vertical clamp below.
            if (index <= 2)
            {
                top_row_in_use = true;
            }
            else
            {
                bottom_row_in_use = true;
            }
            go_cell[index].SetActive(true);
            anim_cell[index].Play("Build_Menu_Open");
        }

        // wanted_pos starts as the position Open has just set from the tapped point. Only x and y
        // are changed below, and z keeps the menu's own depth.
        Vector3 wanted_pos = transform.position;

        // limit position only to X axis
        if (wanted_pos.x < -720.0f) wanted_pos.x = -720.0f;
        else if (wanted_pos.x > 710.0f)  wanted_pos.x = 710.0f;

        // limit building menu area
        Game_Manager gameman = Game_Manager.Get_Instance();
        // The x clamp above works in world units: x = -800 becomes -720, and x = 900 becomes 710.
        // The vertical limits below are in screen pixels, so positions go through the GUI camera
        // in both directions.
        tk2dCamera camera_gui = Game_Manager.camera_GUI;
        // This screen position is taken after the x clamp but before any y clamp. The overlap
        // tests below therefore use the y the menu was asked for, not the y it ends up at.
        Vector3 on_screen = camera_gui.camera.WorldToScreenPoint(wanted_pos);
        // Screen position of the ability button container, used as the corner of the button bar in
        // both overlap tests.
        Vector3 ability_pos = camera_gui.camera.WorldToScreenPoint(gameman.GUI_ingame.anchor_ability_button_container.transform.position);
        Vector3 top_right = camera_gui.camera.WorldToScreenPoint(gameman.GUI_ingame.anchor_top.transform.position);
        // Read before transform.position is written at the end of this method, so this is the
        // anchor's position before the clamp.
        Vector3 menu_start_pos = camera_gui.camera.WorldToScreenPoint(gameman.build_menu.Anchor_Bottom_Left.transform.position);

        // The top limit starts one row, 50 pixels, below the top anchor's screen y. The bottom
        // limit starts at 115 pixels, which leaves room for the bottom row.
        float limit_top = top_right.y - 50.0f; // one row
        float limit_bottom = 115.0f; // top row
        // Example: with the bottom row in use and the menu asked for at screen y 80, 80 is below
        // 115, so wanted_pos.y becomes the world y of screen point (0, 115). With no bottom row
        // the limit is 45, and y 80 is kept.
        if (!bottom_row_in_use) limit_bottom = 45.0f;
        // Both changes can apply together. A menu with only the top row gets a bottom limit of 45
        // and a top limit 95 pixels below the anchor. For example, with the anchor at 380, any y
        // above 285 is pulled down to 285.
        if (top_row_in_use) limit_top = top_right.y - 95.0f; // two rows

        // limit the height of screen
        if (on_screen.y < limit_bottom) wanted_pos.y = camera_gui.camera.ScreenToWorldPoint(new Vector3(0f, limit_bottom, 0f)).y;
        else if (on_screen.y > limit_top) wanted_pos.y = camera_gui.camera.ScreenToWorldPoint(new Vector3(0f, limit_top, 0f)).y;

        // Either of the two overlap tests below can set this. This method only hides the buttons,
        // and Close shows them again.
        bool hide_ability_buttons = false;

        if (!bottom_row_in_use) 
        {
            // With no bottom row, the visible part of the menu starts one row higher, so the
            // anchor's screen y is raised by 45 pixels before it is compared with the button bar.
            menu_start_pos.y += 45.0f;
        }

        // are we inside the button bar?
        if (menu_start_pos.y < ability_pos.y && menu_start_pos.x < ability_pos.x) 
           hide_ability_buttons = true;

        // try to find a hole in the buttonbar to hide this in so we can still see the damn tower
        if (on_screen.x < ability_pos.x + 170.0f && on_screen.y < limit_bottom + 25.0f) 
           hide_ability_buttons = true;

        // Example of the second test: the ability container is at screen x 100, the bottom row is
        // in use, and the menu is at screen (200, 130). 200 < 270 and 130 < 140, so the buttons
        // are hidden.
        if (hide_ability_buttons) 
        {
            Game_Manager.Get_Instance().GUI_ingame.Hide_Ability_Buttons();
        }

        // The clamped position is written only after every conversion and test above, so all of
        // them used the position the menu had before the clamp.
        transform.position = wanted_pos;
    }

    /// <summary>
    /// Rebuilds the menu for man.current_tower and moves it to to_pos. It hides everything, then
    /// picks cells and icons from the tower's type and from the upgrade and map-lock flags. In each
    /// built-tower menu, cell 1 is demolish, and cells 3 to 5 show, in this order, the pending
    /// upgrade, the transform offered once that upgrade is bought, or a lock marker. A cell whose
    /// option is finished is switched off. A type with no branch only logs an error, and the menu
    /// is still made visible.
    /// </summary>
    public void Open(Vector3 to_pos)
    {
        // Shared game data: prices of the upgrades, map-item lock flags and shop-pack unlock
        // flags.
        ARM_Vars arm_vars = ARM_Vars.Get_Instance();
        Game_Manager man = Game_Manager.Get_Instance();

        // Index of the cell being filled. Each block sets it before writing that cell's icon,
        // price and markers, and these cell numbers have to match the fixed numbers in the tap
        // handlers.
        int active_cell = -1;

        // Move
        Vector3 pos = transform.position;
        // Only x and y come from to_pos. Activate_Cells may change both again.
        pos.x = to_pos.x;
        pos.y = to_pos.y;
        transform.position = pos;

        // Everything is cleared before anything is placed, so no icon, price or selection from the
        // previous tower is left.
        Hide_Icons();

        // The open sound plays for every opening, including a tower type with no branch.
        AudioController.Play("UI_open");

        // All six cells start inactive, and Activate_Cells switches on only the ones listed for
        // this type. Each marker is placed on its own cell and hidden, and the branches below show
        // only the markers they need.
        for (int i = 0; i < CELLS; i++)
        {
            go_cell[i].SetActive(false);
            icon_lock[i].transform.position = go_cell[i].transform.position;
            icon_lock[i].SetActive(false);
            // The buy marker is placed at the cell's position with z lowered by 1, so a camera
            // looking along +z draws it in front of the cell's contents.
            icon_lock_buy[i].transform.position = go_cell[i].transform.position + new Vector3(0, 0, -1);
            icon_lock_buy[i].SetActive(false);
        }

        // Empty plot: depot in cell 0 and tech lab in cell 3. With the hitech pack on mobile,
        // railgunners and pulse cannon are also offered in cells 1 and 2, so the array grows from
        // two cells to four.
        if (man.current_tower.type == Building_Type.empty)
        {
            int[] cells = new int[] { 0, 3 };
            if (is_mobile && arm_vars.shop_items.unlocked_hitech_pack) cells = new int[] { 0, 1, 2, 3 };
            Activate_Cells(cells);

            active_cell = 0;

            // A locked depot keeps its cell on screen with the lock marker, and no price is
            // written.
            if (arm_vars.current_map_item.locked_depot == false)
            {
                // Prices are turned into text by concatenating with an empty string. Tower prices
                // come from Game_Manager.Get_Tower_Cost, while upgrade prices below come from the
                // uc_ fields in ARM_Vars.
                text_cell[active_cell].text = string.Empty + man.Get_Tower_Cost(Building_Type.depot);
                icon_depot.transform.position = go_cell[active_cell].transform.position;
                icon_depot.SetActive(true);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }
            // The same check as above, so both options appear together. Neither is checked against
            // a map lock, and neither gets a shop marker, because the pack is already unlocked
            // here.
            if (is_mobile && arm_vars.shop_items.unlocked_hitech_pack)
            {
                active_cell = 1;
                text_cell[active_cell].text = string.Empty + man.Get_Tower_Cost(Building_Type.railgunners);
                icon_railgunners.transform.position = go_cell[active_cell].transform.position;
                icon_railgunners.SetActive(true);

                active_cell = 2;
                text_cell[active_cell].text = string.Empty + man.Get_Tower_Cost(Building_Type.pulse_cannon);
                icon_pulse_cannon.transform.position = go_cell[active_cell].transform.position;
                icon_pulse_cannon.SetActive(true);
            }

            // The tech lab always takes cell 3, whatever happened to cells 1 and 2.
            active_cell = 3;
            if (arm_vars.current_map_item.locked_tech_lab == false)
            {
                text_cell[active_cell].text = string.Empty + man.Get_Tower_Cost(Building_Type.tech_lab);
                icon_tech_lab.transform.position = go_cell[active_cell].transform.position;
                icon_tech_lab.SetActive(true);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }
        }
        else if (man.current_tower.type == Building_Type.depot)
        {
            // Depot: demolish in 1, scanner then outpost in 3, grenades in 4, fortifications then
            // barracks in 5.
            int[] cells = new int[] { 1, 3, 4, 5 };

            // The cast assumes current_tower is a depot whenever its type is depot. It is needed
            // to read the upgrade flags.
            ARM_Tower_Depot depot = (ARM_Tower_Depot)(man.current_tower);
            // Once fortifications are bought and barracks are not allowed, no option is left for
            // cell 5. It is left out of the array, so it is never activated or animated.
            if (man.current_tower.no_barracks && depot.upgrade_fortifications)
            {
                cells = new int[] { 1, 3, 4 };
            }

            Activate_Cells(cells);
            // Set_Demolish may switch cell 1 back off if this tower does not allow demolishing.
            // That is why it runs after Activate_Cells.
            Set_Demolish(man.current_tower, go_cell[1].transform.position);

            active_cell = 3;
            // The scanner has to be bought before the outpost transform appears in the same cell.
            // While the scanner is unbought, a locked scanner shows the lock marker whatever the
            // outpost's lock says.
            if (depot.upgrade_scanner == false)
            {
                if (arm_vars.current_map_item.locked_depot_scanner == false)
                {
                    icon_depot_scanner.transform.position = go_cell[active_cell].transform.position;
                    icon_depot_scanner.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_scanner;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else if (arm_vars.current_map_item.locked_outpost == false)
            {
                icon_outpost.transform.position = go_cell[active_cell].transform.position;
                icon_outpost.SetActive(true);
                // The outpost transform is shown at its tower price and has no shop marker.
                text_cell[active_cell].text = string.Empty + man.Get_Tower_Cost(Building_Type.outpost);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }

            active_cell = 4;
            // The lock is checked before the purchase flag here, the reverse of cell 3. A locked
            // grenades upgrade shows the lock even after it is bought, while a bought upgrade that
            // is not locked switches the cell off.
            if (arm_vars.current_map_item.locked_depot_grenades == false)
            {
                if (depot.upgrade_grenades == false)
                {
                    icon_depot_grenades.transform.position = go_cell[active_cell].transform.position;
                    icon_depot_grenades.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_grenades;
                }
                else
                {
                    go_cell[active_cell].SetActive(false);
                }
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }

            active_cell = 5;
            // Cell 5 shows fortifications, then barracks unless no_barracks is set. The
            // combination where neither applies was already dropped from the cell array above.
            if (depot.upgrade_fortifications == false)
            {
                if (arm_vars.current_map_item.locked_depot_fortifications == false)
                {
                    icon_depot_fortifications.transform.position = go_cell[active_cell].transform.position;
                    icon_depot_fortifications.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_fortifications;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else if (man.current_tower.no_barracks == false)
            {
                // The barracks transform has no shop-pack marker and no gate on confirm. Only the
                // map lock can stop it.
                if (arm_vars.current_map_item.locked_barracks == false)
                {
                    icon_barracks.transform.position = go_cell[active_cell].transform.position;
                    icon_barracks.SetActive(true);
                    text_cell[active_cell].text = string.Empty + man.Get_Tower_Cost(Building_Type.barracks);
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
        }
        else if (man.current_tower.type == Building_Type.outpost)
        {
            // Outpost: heavy rifles then sniper tower in 3, mortar then perimeter defense in 4,
            // reloaders in 5.
            int[] cells = new int[] { 1, 3, 4, 5 };
            Activate_Cells(cells);

            ARM_Tower_Outpost outpost = (ARM_Tower_Outpost)(man.current_tower);
            Set_Demolish(man.current_tower, go_cell[1].transform.position);

            active_cell = 3;
            // icon is a local alias for the upgrade icon of the cell being filled. The transform
            // icons below are used directly.
            GameObject icon = icon_outpost_heavy_rifles;
            if (outpost.upgrade_heavy_rifles == false)
            {
                if (arm_vars.current_map_item.locked_outpost_heavy_rifles == false)
                {
                    icon.transform.position = go_cell[active_cell].transform.position;
                    icon.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_heavy_rifles;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else if (arm_vars.current_map_item.locked_sniper_tower == false)
            {
                icon_sniper_tower.transform.position = go_cell[active_cell].transform.position;
                icon_sniper_tower.SetActive(true);
                text_cell[active_cell].text = string.Empty + man.Get_Tower_Cost(Building_Type.sniper_tower);
                // The transform is still placed and priced. The marker shows that, on mobile
                // without the military pack, confirming opens the pack purchase instead of
                // building.
                if (is_mobile && arm_vars.shop_items.unlocked_military_pack == false)
                    icon_lock_buy[active_cell].SetActive(true);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }

            active_cell = 4;
            icon = icon_outpost_mortar;
            if (outpost.upgrade_mortar == false)
            {
                if (arm_vars.current_map_item.locked_outpost_mortar == false)
                {
                    icon.transform.position = go_cell[active_cell].transform.position;
                    icon.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_mortar;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else if (arm_vars.current_map_item.locked_perimeter_defense == false)
            {
                icon_perimeter_defense.transform.position = go_cell[active_cell].transform.position;
                icon_perimeter_defense.SetActive(true);
                text_cell[active_cell].text = string.Empty + man.Get_Tower_Cost(Building_Type.perimeter_defense);
                if (is_mobile && arm_vars.shop_items.unlocked_military_pack == false)
                    icon_lock_buy[active_cell].SetActive(true);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }

            active_cell = 5;
            icon = icon_outpost_reloaders;
            // Reloaders has no map-lock check. Once it is bought, the cell is switched off,
            // because nothing follows it.
            if (outpost.upgrade_reloaders == false)
            {
                icon.transform.position = go_cell[active_cell].transform.position;
                icon.SetActive(true);
                text_cell[active_cell].text = string.Empty + arm_vars.uc_reloaders;
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }
        }
        else if (man.current_tower.type == Building_Type.perimeter_defense)
        {
            // Perimeter defense: high pressure chambers then missile tower in 3, phosphorous
            // rounds in 4, exotic compound then AT infantry in 5.
            int[] cells = new int[] { 1, 3, 4, 5 };
            Activate_Cells(cells);

            ARM_Tower_Perimeter_Defense tower = (ARM_Tower_Perimeter_Defense)(man.current_tower);
            Set_Demolish(man.current_tower, go_cell[1].transform.position);

            active_cell = 3;
            if (tower.upgrade_high_pressure_chambers == false)
            {
                if (arm_vars.current_map_item.locked_perimeter_defense_high_pressure_chambers == false)
                {
                    icon_perimeter_defense_high_pressure_chambers.transform.position = go_cell[active_cell].transform.position;
                    icon_perimeter_defense_high_pressure_chambers.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_high_pressure_chambers;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else if (arm_vars.current_map_item.locked_missile_tower == false)
            {
                icon_missile_tower.transform.position = go_cell[active_cell].transform.position;
                icon_missile_tower.SetActive(true);
                text_cell[active_cell].text = string.Empty + man.Get_Tower_Cost(Building_Type.missile_tower);
                if (is_mobile && arm_vars.shop_items.unlocked_military_pack == false) 
                    icon_lock_buy[active_cell].SetActive(true);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }

            active_cell = 4;
            // Like depot grenades, the lock is tested before the purchase flag, so a locked
            // upgrade shows the lock even after it is bought.
            if (arm_vars.current_map_item.locked_perimeter_defense_phosphorous_mortar_rounds == false)
            {
                if (tower.upgrade_phosphorous_mortar_rounds == false)
                {
                    icon_perimeter_defense_phosphorous_mortar_rounds.transform.position = go_cell[active_cell].transform.position;
                    icon_perimeter_defense_phosphorous_mortar_rounds.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_phosphorous_mortar_rounds;
                }
                else
                {
                    go_cell[active_cell].SetActive(false);
                }
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }

            active_cell = 5;
            // Cell 5 leads to AT infantry once the compound is bought. Upgrade_AT_Infantry uses
            // cell 5 to match.
            if (tower.upgrade_exotic_chemical_compound == false)
            {
                if (arm_vars.current_map_item.locked_perimeter_defense_exotic_chemical_coumpound == false)
                {
                    icon_perimeter_defense_exotic_chemical_compound.transform.position = go_cell[active_cell].transform.position;
                    icon_perimeter_defense_exotic_chemical_compound.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_exotic_chemical_compound;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else if (arm_vars.current_map_item.locked_AT_infantry == false)
            {
                icon_AT_infantry.transform.position = go_cell[active_cell].transform.position;
                icon_AT_infantry.SetActive(true);
                text_cell[active_cell].text = string.Empty + man.Get_Tower_Cost(Building_Type.AT_infantry);
                if (is_mobile && arm_vars.shop_items.unlocked_military_pack == false)
                    icon_lock_buy[active_cell].SetActive(true);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }

        }
        else if (man.current_tower.type == Building_Type.missile_tower)
        {
            // Missile tower has no transform. Each of cells 3 to 5 shows its upgrade or a lock,
            // and is switched off once that upgrade is bought.
            int[] cells = new int[] { 1, 3, 4, 5 };
            Activate_Cells(cells);

            ARM_Tower_Missile_Tower tower = (ARM_Tower_Missile_Tower)(man.current_tower);
            Set_Demolish(man.current_tower, go_cell[1].transform.position);

            active_cell = 3;
            if (tower.upgrade_incendiary_warheads == false)
            {
                if (arm_vars.current_map_item.locked_missile_tower_incendiary_warheads == false)
                {
                    icon_missile_tower_incendiary_warheads.transform.position = go_cell[active_cell].transform.position;
                    icon_missile_tower_incendiary_warheads.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_incendiary_warheads;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

            active_cell = 4;
            // The flag read here is upgrade_rocked_pod, the same field Upgrade_Rocket_Pod sets.
            if (tower.upgrade_rocked_pod == false)
            {
                if (arm_vars.current_map_item.locked_missile_tower_rocket_pod == false)
                {
                    icon_missile_tower_rocket_pod.transform.position = go_cell[active_cell].transform.position;
                    icon_missile_tower_rocket_pod.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_rocket_pod;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

            active_cell = 5;
            if (tower.upgrade_auto_reloader == false)
            {
                if (arm_vars.current_map_item.locked_missile_tower_auto_reloader == false)
                {
                    icon_missile_tower_auto_reloader.transform.position = go_cell[active_cell].transform.position;
                    icon_missile_tower_auto_reloader.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_auto_reloader;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

        }
        else if (man.current_tower.type == Building_Type.gauss_tower)
        {
            // Gauss tower follows the missile-tower pattern: three upgrades and no transform.
            int[] cells = new int[] { 1, 3, 4, 5 };
            Activate_Cells(cells);

            ARM_Tower_Gauss_Tower tower = (ARM_Tower_Gauss_Tower)(man.current_tower);
            Set_Demolish(man.current_tower, go_cell[1].transform.position);

            active_cell = 3;
            if (tower.upgrade_uranium_depleted_rounds == false)
            {
                if (arm_vars.current_map_item.locked_gauss_tower_uranium_depleted_rounds == false)
                {
                    icon_gauss_tower_uranium_depleted_rounds.transform.position = go_cell[active_cell].transform.position;
                    icon_gauss_tower_uranium_depleted_rounds.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_uranium_depleted_rounds;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

            active_cell = 4;
            if (tower.upgrade_exposed_pressure_chamber == false)
            {
                if (arm_vars.current_map_item.locked_gauss_tower_exposed_pressure_chamber == false)
                {
                    icon_gauss_tower_exposed_pressure_chamber.transform.position = go_cell[active_cell].transform.position;
                    icon_gauss_tower_exposed_pressure_chamber.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_exposed_pressure_chamber;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

            active_cell = 5;
            if (tower.upgrade_high_velocity_launcher == false)
            {
                if (arm_vars.current_map_item.locked_gauss_tower_high_velocity_launcher == false)
                {
                    icon_gauss_tower_high_velocity_launcher.transform.position = go_cell[active_cell].transform.position;
                    icon_gauss_tower_high_velocity_launcher.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_high_velocity_launcher;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }
        }
        else if (man.current_tower.type == Building_Type.sniper_tower)
        {
            // Sniper tower: heavy barrels then railgunners in 3, HE rounds then gauss tower in 4,
            // flashbangs in 5.
            int[] cells = new int[] { 1, 3, 4, 5 };
            Activate_Cells(cells);

            ARM_Tower_Sniper_Tower tower = (ARM_Tower_Sniper_Tower)(man.current_tower);
            Set_Demolish(man.current_tower, go_cell[1].transform.position);

            active_cell = 3;
            if (tower.upgrade_heavy_barrels == false)
            {
                if (arm_vars.current_map_item.locked_sniper_tower_heavy_barrels == false)
                {
                    icon_sniper_tower_heavy_barrels.transform.position = go_cell[active_cell].transform.position;
                    icon_sniper_tower_heavy_barrels.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_heavy_barrels;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else if (arm_vars.current_map_item.locked_railgunners == false)
            {
                icon_railgunners.transform.position = go_cell[active_cell].transform.position;
                icon_railgunners.SetActive(true);
                text_cell[active_cell].text = string.Empty + man.Get_Tower_Cost(Building_Type.railgunners);
                // Railgunners belong to the hitech pack, so this marker checks that flag instead
                // of the military one. Upgrade_Railgunners gates on the same pack.
                if (is_mobile && arm_vars.shop_items.unlocked_hitech_pack == false) 
                    icon_lock_buy[active_cell].SetActive(true);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }

            active_cell = 4;
            if (tower.upgrade_HE_rounds == false)
            {
                if (arm_vars.current_map_item.locked_sniper_tower_HE_rounds == false)
                {
                    icon_sniper_tower_HE_rounds.transform.position = go_cell[active_cell].transform.position;
                    icon_sniper_tower_HE_rounds.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_HE_rounds;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else if (arm_vars.current_map_item.locked_gauss_tower == false)
            {
                icon_gauss_tower.transform.position = go_cell[active_cell].transform.position;
                icon_gauss_tower.SetActive(true);
                text_cell[active_cell].text = string.Empty + man.Get_Tower_Cost(Building_Type.gauss_tower);
                // The gauss tower is a military-pack tower, unlike the railgunners in the cell
                // next to it.
                if (is_mobile && arm_vars.shop_items.unlocked_military_pack == false)
                    icon_lock_buy[active_cell].SetActive(true);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }

            active_cell = 5;
            if (tower.upgrade_flashbangs == false)
            {
                if (arm_vars.current_map_item.locked_sniper_tower_flashbangs == false)
                {
                    icon_sniper_tower_flashbangs.transform.position = go_cell[active_cell].transform.position;
                    icon_sniper_tower_flashbangs.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_flashbangs;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }
        }
        else if (man.current_tower.type == Building_Type.railgunners)
        {
            // Railgunners have only two upgrades, so cell 5 is not in the array and stays
            // inactive.
            int[] cells = new int[] { 1, 3, 4 };
            Activate_Cells(cells);

            ARM_Tower_Railgunners tower = (ARM_Tower_Railgunners)(man.current_tower);
            Set_Demolish(man.current_tower, go_cell[1].transform.position);

            active_cell = 3;
            if (tower.upgrade_ultra_dense_slugs == false)
            {
                if (arm_vars.current_map_item.locked_railgunners_ultra_dense_slugs == false)
                {
                    icon_railgunners_ultra_dense_slugs.transform.position = go_cell[active_cell].transform.position;
                    icon_railgunners_ultra_dense_slugs.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_ultra_dense_slugs;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

            active_cell = 4;
            if (tower.upgrade_magnetic_flux == false)
            {
                if (arm_vars.current_map_item.locked_railgunners_magnetic_flux == false)
                {
                    icon_railgunners_magnetic_flux.transform.position = go_cell[active_cell].transform.position;
                    icon_railgunners_magnetic_flux.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_magnetic_flux;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }
        }
        else if (man.current_tower.type == Building_Type.AT_infantry)
        {
            // AT infantry: three upgrades and no transform. A bought upgrade switches its cell
            // off.
            int[] cells = new int[] { 1, 3, 4, 5 };
            Activate_Cells(cells);

            ARM_Tower_AT_Infantry tower = (ARM_Tower_AT_Infantry)(man.current_tower);
            Set_Demolish(man.current_tower, go_cell[1].transform.position);

            active_cell = 3;
            if (tower.upgrade_acid_warheads == false)
            {
                if (arm_vars.current_map_item.locked_AT_infantry_acid_warheads == false)
                {
                    icon_AT_infantry_acid_warheads.transform.position = go_cell[active_cell].transform.position;
                    icon_AT_infantry_acid_warheads.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_acid_warheads;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

            active_cell = 4;
            if (tower.upgrade_EMP_mortar == false)
            {
                if (arm_vars.current_map_item.locked_AT_infantry_EMP_mortar == false)
                {
                    icon_AT_infantry_EMP_mortar.transform.position = go_cell[active_cell].transform.position;
                    icon_AT_infantry_EMP_mortar.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_EMP_mortar;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

            active_cell = 5;
            if (tower.upgrade_targetter == false)
            {
                if (arm_vars.current_map_item.locked_AT_infantry_targetter == false)
                {
                    icon_AT_infantry_targetter.transform.position = go_cell[active_cell].transform.position;
                    icon_AT_infantry_targetter.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_targetter;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

        }
        else if (man.current_tower.type == Building_Type.barracks)
        {
            // Barracks also shows the waypoint icon. Reinforced armour then exo factory in 3,
            // weapon replicator then armoury in 4, bazooka in 5.
            int[] cells = new int[] { 1, 3, 4, 5 };
            Activate_Cells(cells);

            ARM_Tower_Barracks tower = (ARM_Tower_Barracks)(man.current_tower);
            Set_Demolish(man.current_tower, go_cell[1].transform.position);
            icon_waypoint.SetActive(true);

            active_cell = 3;
            if (tower.upgrade_reinforced_armour == false)
            {
                if (arm_vars.current_map_item.locked_barracks_reinforced_armour == false)
                {
                    icon_barracks_armour.transform.position = go_cell[active_cell].transform.position;
                    icon_barracks_armour.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_reinforced_armour;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else if (arm_vars.current_map_item.locked_exo_factory == false)
            {
                icon_exo_factory.transform.position = go_cell[active_cell].transform.position;
                icon_exo_factory.SetActive(true);
                // No shop marker is shown for the exo factory, although Upgrade_Exo_Factory checks
                // the military pack on confirm.
                text_cell[active_cell].text = string.Empty + man.Get_Tower_Cost(Building_Type.exo_factory);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }

            active_cell = 4;
            if (tower.upgrade_weapon_replicator == false)
            {
                if (arm_vars.current_map_item.locked_barracks_weapon_replicator == false)
                {
                    icon_barracks_replicator.transform.position = go_cell[active_cell].transform.position;
                    icon_barracks_replicator.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_weapon_replicator;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else if (arm_vars.current_map_item.locked_armoury == false)
            {
                icon_armoury.transform.position = go_cell[active_cell].transform.position;
                icon_armoury.SetActive(true);
                text_cell[active_cell].text = string.Empty + man.Get_Tower_Cost(Building_Type.armoury);
                if (is_mobile && arm_vars.shop_items.unlocked_military_pack == false)
                    icon_lock_buy[active_cell].SetActive(true);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }

            active_cell = 5;
            if (tower.upgrade_bazooka == false)
            {
                if (arm_vars.current_map_item.locked_barracks_bazooka == false)
                {
                    icon_barracks_bazooka.transform.position = go_cell[active_cell].transform.position;
                    icon_barracks_bazooka.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_bazooka;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }
        }
        else if (man.current_tower.type == Building_Type.armoury)
        {
            // Armoury: shotguns then spec ops marines in 3, power armour then heavy armoury in 4,
            // chaff mortar in 5. Both transforms carry the military-pack marker.
            int[] cells = new int[] { 1, 3, 4, 5 };
            Activate_Cells(cells);

            ARM_Tower_Armoury tower = (ARM_Tower_Armoury)(man.current_tower);
            Set_Demolish(man.current_tower, go_cell[1].transform.position);
            icon_waypoint.SetActive(true);

            active_cell = 3;
            if (tower.upgrade_shotguns == false)
            {
                if (arm_vars.current_map_item.locked_armoury_shotguns == false)
                {
                    icon_armoury_shotguns.transform.position = go_cell[active_cell].transform.position;
                    icon_armoury_shotguns.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_shotguns;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else if (arm_vars.current_map_item.locked_spec_ops_marines == false)
            {
                icon_spec_ops_marines.transform.position = go_cell[active_cell].transform.position;
                icon_spec_ops_marines.SetActive(true);
                text_cell[active_cell].text = string.Empty + man.Get_Tower_Cost(Building_Type.spec_ops_marines);
                if (is_mobile && arm_vars.shop_items.unlocked_military_pack == false)
                    icon_lock_buy[active_cell].SetActive(true);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }

            active_cell = 4;
            if (tower.upgrade_power_armour == false)
            {
                if (arm_vars.current_map_item.locked_armoury_power_armour == false)
                {
                    icon_armoury_power_armour.transform.position = go_cell[active_cell].transform.position;
                    icon_armoury_power_armour.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_power_armour;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else if (arm_vars.current_map_item.locked_heavy_armoury == false)
            {
                icon_heavy_armoury.transform.position = go_cell[active_cell].transform.position;
                icon_heavy_armoury.SetActive(true);
                text_cell[active_cell].text = string.Empty + man.Get_Tower_Cost(Building_Type.heavy_armoury);
                if (is_mobile && arm_vars.shop_items.unlocked_military_pack == false)
                    icon_lock_buy[active_cell].SetActive(true);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }

            active_cell = 5;
            if (tower.upgrade_chaff_mortar == false)
            {
                if (arm_vars.current_map_item.locked_armoury_chaff_mortar == false)
                {
                    icon_armoury_chaff_mortar.transform.position = go_cell[active_cell].transform.position;
                    icon_armoury_chaff_mortar.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_chaff_mortar;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

        }
        else if (man.current_tower.type == Building_Type.spec_ops_marines)
        {
            // Spec ops marines: three upgrades and the waypoint icon, with no transform.
            int[] cells = new int[] { 1, 3, 4, 5 };
            Activate_Cells(cells);

            ARM_Tower_Spec_Ops_Marines tower = (ARM_Tower_Spec_Ops_Marines)(man.current_tower);
            Set_Demolish(man.current_tower, go_cell[1].transform.position);
            icon_waypoint.SetActive(true);

            active_cell = 3;
            if (tower.upgrade_claymores == false)
            {
                if (arm_vars.current_map_item.locked_spec_ops_marines_claymores == false)
                {
                    icon_spec_ops_marines_claymores.transform.position = go_cell[active_cell].transform.position;
                    icon_spec_ops_marines_claymores.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_claymores;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

            active_cell = 4;
            if (tower.upgrade_cloaking == false)
            {
                if (arm_vars.current_map_item.locked_spec_ops_marines_cloaking == false)
                {
                    icon_spec_ops_marines_cloaking.transform.position = go_cell[active_cell].transform.position;
                    icon_spec_ops_marines_cloaking.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_cloaking;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

            active_cell = 5;
            if (tower.upgrade_disruptor_grenades == false)
            {
                if (arm_vars.current_map_item.locked_spec_ops_marines_disruptor_grenades == false)
                {
                    icon_spec_ops_marines_disruptor_grenades.transform.position = go_cell[active_cell].transform.position;
                    icon_spec_ops_marines_disruptor_grenades.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_disruptor_grenades;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

        }
        else if (man.current_tower.type == Building_Type.heavy_armoury)
        {
            // Heavy armoury: three upgrades and the waypoint icon, with no transform.
            int[] cells = new int[] { 1, 3, 4, 5 };
            Activate_Cells(cells);

            ARM_Tower_Heavy_Armoury tower = (ARM_Tower_Heavy_Armoury)(man.current_tower);
            Set_Demolish(man.current_tower, go_cell[1].transform.position);
            icon_waypoint.SetActive(true);

            active_cell = 3;
            if (tower.upgrade_assault_rifles == false)
            {
                if (arm_vars.current_map_item.locked_heavy_armoury_assault_rifles == false)
                {
                    icon_heavy_armoury_assault_rifles.transform.position = go_cell[active_cell].transform.position;
                    icon_heavy_armoury_assault_rifles.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_assault_rifles;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

            active_cell = 4;
            if (tower.upgrade_power_swords == false)
            {
                if (arm_vars.current_map_item.locked_heavy_armoury_power_swords == false)
                {
                    icon_heavy_armoury_power_swords.transform.position = go_cell[active_cell].transform.position;
                    icon_heavy_armoury_power_swords.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_power_swords;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

            active_cell = 5;
            if (tower.upgrade_grenade_launchers == false)
            {
                if (arm_vars.current_map_item.locked_heavy_armoury_grenade_launchers == false)
                {
                    icon_heavy_armoury_grenade_launchers.transform.position = go_cell[active_cell].transform.position;
                    icon_heavy_armoury_grenade_launchers.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_grenade_launchers;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

        }
        else if (man.current_tower.type == Building_Type.exo_factory)
        {
            // Exo factory: three upgrades and the waypoint icon, with no transform.
            int[] cells = new int[] { 1, 3, 4, 5 };
            Activate_Cells(cells);

            ARM_Tower_Exo_Factory tower = (ARM_Tower_Exo_Factory)(man.current_tower);
            Set_Demolish(man.current_tower, go_cell[1].transform.position);
            icon_waypoint.SetActive(true);

            active_cell = 3;
            if (tower.upgrade_titanium_plating == false)
            {
                if (arm_vars.current_map_item.locked_exo_factory_titanium_plating == false)
                {
                    icon_exo_factory_titanium_plating.transform.position = go_cell[active_cell].transform.position;
                    icon_exo_factory_titanium_plating.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_titanium_plating;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

            active_cell = 4;
            if (tower.upgrade_servo_actuators == false)
            {
                if (arm_vars.current_map_item.locked_exo_factory_servo_actuators == false)
                {
                    icon_exo_factory_servo_actuators.transform.position = go_cell[active_cell].transform.position;
                    icon_exo_factory_servo_actuators.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_servo_actuators;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

            active_cell = 5;
            if (tower.upgrade_streamlined_production == false)
            {
                if (arm_vars.current_map_item.locked_exo_factory_streamlined_production == false)
                {
                    icon_exo_factory_streamlined_production.transform.position = go_cell[active_cell].transform.position;
                    icon_exo_factory_streamlined_production.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_streamlined_production;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

        }
        else if (man.current_tower.type == Building_Type.tech_lab)
        {
            // Tech lab: radar then satellite uplink in 3, capacitor then drone host in 4,
            // transformer then science lab in 5. Every transform here uses the technology-pack
            // marker.
            int[] cells = new int[] { 1, 3, 4, 5 };
            Activate_Cells(cells);

            ARM_Tower_Tech_Lab tower = (ARM_Tower_Tech_Lab)(man.current_tower);
            Set_Demolish(man.current_tower, go_cell[1].transform.position);

            active_cell = 3;
            if (tower.upgrade_radar == false)
            {
                if (arm_vars.current_map_item.locked_tech_lab_radar_dish == false)
                {
                    icon_tech_lab_radar.transform.position = go_cell[active_cell].transform.position;
                    icon_tech_lab_radar.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_radar;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else if (arm_vars.current_map_item.locked_satellite_uplink == false)
            {
                icon_satellite_uplink.transform.position = go_cell[active_cell].transform.position;
                icon_satellite_uplink.SetActive(true);
                text_cell[active_cell].text = string.Empty + man.Get_Tower_Cost(Building_Type.satellite_uplink);
                if (is_mobile && arm_vars.shop_items.unlocked_technology_pack == false)
                    icon_lock_buy[active_cell].SetActive(true);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }

            active_cell = 4;
            if (tower.upgrade_capacitor == false)
            {
                if (arm_vars.current_map_item.locked_tech_lab_capacitor == false)
                {
                    icon_tech_lab_capacitor.transform.position = go_cell[active_cell].transform.position;
                    icon_tech_lab_capacitor.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_capacitor;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else if (arm_vars.current_map_item.locked_drone_host == false)
            {
                icon_drone_host.transform.position = go_cell[active_cell].transform.position;
                icon_drone_host.SetActive(true);
                text_cell[active_cell].text = string.Empty + man.Get_Tower_Cost(Building_Type.drone_host);
                if (is_mobile && arm_vars.shop_items.unlocked_technology_pack == false)
                    icon_lock_buy[active_cell].SetActive(true);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }

            active_cell = 5;
            if (tower.upgrade_transformer == false)
            {
                if (arm_vars.current_map_item.locked_tech_lab_transformer == false)
                {
                    icon_tech_lab_transformer.transform.position = go_cell[active_cell].transform.position;
                    icon_tech_lab_transformer.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_transformer;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else if (arm_vars.current_map_item.locked_science_lab == false)
            {
                icon_science_lab.transform.position = go_cell[active_cell].transform.position;
                icon_science_lab.SetActive(true);
                text_cell[active_cell].text = string.Empty + man.Get_Tower_Cost(Building_Type.science_lab);
                if (is_mobile && arm_vars.shop_items.unlocked_technology_pack == false)
                    icon_lock_buy[active_cell].SetActive(true);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }
        }
        else if (man.current_tower.type == Building_Type.satellite_uplink)
        {
            // Satellite uplink: GPS then microwave caster in 3, power core then atomizer in 4.
            // Cell 5 is not used.
            int[] cells = new int[] { 1, 3, 4 };
            Activate_Cells(cells);

            ARM_Tower_Satellite_Uplink tower = (ARM_Tower_Satellite_Uplink)(man.current_tower);
            Set_Demolish(man.current_tower, go_cell[1].transform.position);

            active_cell = 3;
            if (tower.upgrade_GPS == false)
            {
                if (arm_vars.current_map_item.locked_satellite_uplink_GPS == false)
                {
                    icon_satellite_uplink_GPS.transform.position = go_cell[active_cell].transform.position;
                    icon_satellite_uplink_GPS.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_GPS;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else if (arm_vars.current_map_item.locked_microwave_caster == false)
            {
                icon_microwave_caster.transform.position = go_cell[active_cell].transform.position;
                icon_microwave_caster.SetActive(true);
                text_cell[active_cell].text = string.Empty + man.Get_Tower_Cost(Building_Type.microwave_caster);
                if (is_mobile && arm_vars.shop_items.unlocked_technology_pack == false)
                    icon_lock_buy[active_cell].SetActive(true);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }

            active_cell = 4;
            if (tower.upgrade_power_core == false)
            {
                if (arm_vars.current_map_item.locked_satellite_uplink_power_core == false)
                {
                    icon_satellite_uplink_power_core.transform.position = go_cell[active_cell].transform.position;
                    icon_satellite_uplink_power_core.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_power_core;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else if (arm_vars.current_map_item.locked_atomizer == false)
            {
                icon_atomizer.transform.position = go_cell[active_cell].transform.position;
                icon_atomizer.SetActive(true);
                text_cell[active_cell].text = string.Empty + man.Get_Tower_Cost(Building_Type.atomizer);
                if (is_mobile && arm_vars.shop_items.unlocked_technology_pack == false)
                    icon_lock_buy[active_cell].SetActive(true);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }
        }
        else if (man.current_tower.type == Building_Type.atomizer)
        {
            // Atomizer: three upgrades and no transform.
            int[] cells = new int[] { 1, 3, 4, 5 };
            Activate_Cells(cells);

            ARM_Tower_Atomizer tower = (ARM_Tower_Atomizer)(man.current_tower);
            Set_Demolish(man.current_tower, go_cell[1].transform.position);

            active_cell = 3;
            if (tower.upgrade_sub_space_refractor == false)
            {
                if (arm_vars.current_map_item.locked_atomizer_sub_space_refractor == false)
                {
                    icon_atomizer_sub_space_refractor.transform.position = go_cell[active_cell].transform.position;
                    icon_atomizer_sub_space_refractor.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_sub_space_refractor;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

            active_cell = 4;
            if (tower.upgrade_targeting_sensors == false)
            {
                if (arm_vars.current_map_item.locked_atomizer_targeting_sensors == false)
                {
                    icon_atomizer_targeting_sensors.transform.position = go_cell[active_cell].transform.position;
                    icon_atomizer_targeting_sensors.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_targeting_sensors;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

            active_cell = 5;
            if (tower.upgrade_polarized_dish == false)
            {
                if (arm_vars.current_map_item.locked_atomizer_polarized_dish == false)
                {
                    icon_atomizer_polarized_dish.transform.position = go_cell[active_cell].transform.position;
                    icon_atomizer_polarized_dish.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_polarized_dish;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

        }
        else if (man.current_tower.type == Building_Type.microwave_caster)
        {
            // Microwave caster: three upgrades and no transform.
            int[] cells = new int[] { 1, 3, 4, 5 };
            Activate_Cells(cells);

            ARM_Tower_Microwave_Caster tower = (ARM_Tower_Microwave_Caster)(man.current_tower);
            Set_Demolish(man.current_tower, go_cell[1].transform.position);

            active_cell = 3;
            if (tower.upgrade_targeting_buffer == false)
            {
                if (arm_vars.current_map_item.locked_microwave_caster_targeting_buffer == false)
                {
                    icon_microwave_caster_targeting_buffer.transform.position = go_cell[active_cell].transform.position;
                    icon_microwave_caster_targeting_buffer.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_targeting_buffer;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

            active_cell = 4;
            // The flags read here are spelled enchanced, the same field Upgrade_Enhanced_Refractor
            // sets.
            if (tower.upgrade_enchanced_refractor == false)
            {
                if (arm_vars.current_map_item.locked_microwave_caster_enchanced_refractor == false)
                {
                    icon_microwave_caster_enhanced_refractor.transform.position = go_cell[active_cell].transform.position;
                    icon_microwave_caster_enhanced_refractor.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_enhanced_refractor;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

            active_cell = 5;
            if (tower.upgrade_orbital_transmitter == false)
            {
                if (arm_vars.current_map_item.locked_microwave_caster_orbital_transmitter == false)
                {
                    icon_microwave_caster_orbital_transmitter.transform.position = go_cell[active_cell].transform.position;
                    icon_microwave_caster_orbital_transmitter.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_orbital_transmitter;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }
        }
        else if (man.current_tower.type == Building_Type.drone_host)
        {
            // Drone host also shows the waypoint icon. Microbatteries then scavengers in 3,
            // targeting chips then hunters in 4, hacked power chips in 5.
            int[] cells = new int[] { 1, 3, 4, 5 };
            Activate_Cells(cells);

            ARM_Tower_Drone_Host tower = (ARM_Tower_Drone_Host)(man.current_tower);
            icon_waypoint.SetActive(true);
            Set_Demolish(man.current_tower, go_cell[1].transform.position);

            active_cell = 3;
            if (tower.upgrade_microbatteries == false)
            {
                if (arm_vars.current_map_item.locked_drone_host_microbatteries == false)
                {
                    icon_drone_host_microbatteries.transform.position = go_cell[active_cell].transform.position;
                    icon_drone_host_microbatteries.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_microbatteries;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else if (arm_vars.current_map_item.locked_scavengers == false)
            {
                icon_scavengers.transform.position = go_cell[active_cell].transform.position;
                icon_scavengers.SetActive(true);
                text_cell[active_cell].text = string.Empty + man.Get_Tower_Cost(Building_Type.scavengers);
                if (is_mobile && arm_vars.shop_items.unlocked_technology_pack == false)
                    icon_lock_buy[active_cell].SetActive(true);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }

            active_cell = 4;
            if (tower.upgrade_targeting_chips == false)
            {
                if (arm_vars.current_map_item.locked_drone_host_targeting_chips == false)
                {
                    icon_drone_host_targeting_chips.transform.position = go_cell[active_cell].transform.position;
                    icon_drone_host_targeting_chips.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_targeting_chips;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else if (arm_vars.current_map_item.locked_hunters == false)
            {
                icon_hunters.transform.position = go_cell[active_cell].transform.position;
                icon_hunters.SetActive(true);
                text_cell[active_cell].text = string.Empty + man.Get_Tower_Cost(Building_Type.hunters);
                if (is_mobile && arm_vars.shop_items.unlocked_technology_pack == false)
                    icon_lock_buy[active_cell].SetActive(true);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }

            active_cell = 5;
            if (tower.upgrade_hacked_power_chips == false)
            {
                if (arm_vars.current_map_item.locked_drone_host_hacked_power_chips == false)
                {
                    icon_drone_host_hacked_power_chips.transform.position = go_cell[active_cell].transform.position;
                    icon_drone_host_hacked_power_chips.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_hacked_power_chips;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

        }
        else if (man.current_tower.type == Building_Type.scavengers)
        {
            // Scavengers can switch to hunters in 3 or back to drone host in 4. Both cells show a
            // fixed 50 instead of a tower price, which matches the override_scrap of 50 that
            // Upgrade_Hunters and Upgrade_Drone_Host pass when the current tower is scavengers.
            int[] cells = new int[] { 1, 3, 4, 5 };
            Activate_Cells(cells);

            ARM_Tower_Scavengers tower = (ARM_Tower_Scavengers)(man.current_tower);
            icon_waypoint.SetActive(true);
            Set_Demolish(man.current_tower, go_cell[1].transform.position);

            active_cell = 3;
            if (tower.upgrade_magnetic_clamps == false)
            {
                if (arm_vars.current_map_item.locked_scavengers_magnetic_clamps == false)
                {
                    icon_scavengers_magnetic_clamps.transform.position = go_cell[active_cell].transform.position;
                    icon_scavengers_magnetic_clamps.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_magnetic_clamps;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else if (arm_vars.current_map_item.locked_hunters == false)
            {
                // Upgrade_Hunters uses cell 3 when the current tower is scavengers, which matches
                // this placement.
                icon_hunters_revert.transform.position = go_cell[active_cell].transform.position;
                icon_hunters_revert.SetActive(true);
                text_cell[active_cell].text = "50"; // Default price for reverting a tower
                if (is_mobile && arm_vars.shop_items.unlocked_technology_pack == false)
                    icon_lock_buy[active_cell].SetActive(true);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }

            active_cell = 4;
            if (tower.upgrade_detonation_charges == false)
            {
                if (arm_vars.current_map_item.locked_scavengers_detonation_charges == false)
                {
                    icon_scavengers_detonation_charges.transform.position = go_cell[active_cell].transform.position;
                    icon_scavengers_detonation_charges.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_detonation_charges;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else if (arm_vars.current_map_item.locked_drone_host == false)
            {
                icon_drone_host.transform.position = go_cell[active_cell].transform.position;
                icon_drone_host.SetActive(true);
                text_cell[active_cell].text = "50"; // Default price for reverting a tower
                if (is_mobile && arm_vars.shop_items.unlocked_technology_pack == false)
                    icon_lock_buy[active_cell].SetActive(true);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }

            active_cell = 5;
            if (tower.upgrade_titanium_cutters == false)
            {
                if (arm_vars.current_map_item.locked_scavengers_titanium_cutters == false)
                {
                    icon_scavengers_titanium_cutters.transform.position = go_cell[active_cell].transform.position;
                    icon_scavengers_titanium_cutters.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_titanium_cutters;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

        }

        else if (man.current_tower.type == Building_Type.hunters)
        {
            // Hunters switch to scavengers in 3 or drone host in 4, both at the fixed price of 50.
            // Upgrade_Scavengers and Upgrade_Drone_Host pass the matching override.
            int[] cells = new int[] { 1, 3, 4, 5 };
            Activate_Cells(cells);

            ARM_Tower_Hunters tower = (ARM_Tower_Hunters)(man.current_tower);
            Set_Demolish(man.current_tower, go_cell[1].transform.position);
            icon_waypoint.SetActive(true);

            active_cell = 3;
            if (tower.upgrade_high_power_cutters == false)
            {
                if (arm_vars.current_map_item.locked_hunters_high_power_cutters == false)
                {
                    icon_hunters_high_power_cutters.transform.position = go_cell[active_cell].transform.position;
                    icon_hunters_high_power_cutters.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_high_power_cutters;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else if (arm_vars.current_map_item.locked_scavengers == false)
            {
                icon_scavengers.transform.position = go_cell[active_cell].transform.position;
                icon_scavengers.SetActive(true);
                text_cell[active_cell].text = "50"; // Default price for reverting a tower
                if (is_mobile && arm_vars.shop_items.unlocked_technology_pack == false)
                    icon_lock_buy[active_cell].SetActive(true);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }

            active_cell = 4;
            if (tower.upgrade_nail_guns == false)
            {
                if (arm_vars.current_map_item.locked_hunters_nail_guns == false)
                {
                    icon_hunters_nail_guns.transform.position = go_cell[active_cell].transform.position;
                    icon_hunters_nail_guns.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_nail_guns;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else if (arm_vars.current_map_item.locked_drone_host == false)
            {
                icon_drone_host.transform.position = go_cell[active_cell].transform.position;
                icon_drone_host.SetActive(true);
                text_cell[active_cell].text = "50"; // Default price for reverting a tower
                if (is_mobile && arm_vars.shop_items.unlocked_technology_pack == false)
                    icon_lock_buy[active_cell].SetActive(true);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }

            active_cell = 5;
            if (tower.upgrade_EMP_detonators == false)
            {
                if (arm_vars.current_map_item.locked_hunters_EMP_detonators == false)
                {
                    icon_hunters_EMP_detonators.transform.position = go_cell[active_cell].transform.position;
                    icon_hunters_EMP_detonators.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_EMP_detonators;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

        }
        else if (man.current_tower.type == Building_Type.science_lab)
        {
            // Science lab: bad insulation then EMP generator in 3, ultra capacitor in 4, modulator
            // then pulse cannon in 5.
            int[] cells = new int[] { 1, 3, 4, 5 };
            Activate_Cells(cells);

            ARM_Tower_Science_Lab tower = (ARM_Tower_Science_Lab)(man.current_tower);
            Set_Demolish(man.current_tower, go_cell[1].transform.position);

            active_cell = 3;
            if (tower.upgrade_bad_insulation == false)
            {
                if (arm_vars.current_map_item.locked_science_lab_bad_insulation == false)
                {
                    icon_science_lab_bad_insulation.transform.position = go_cell[active_cell].transform.position;
                    icon_science_lab_bad_insulation.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_bad_insulation;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else if (arm_vars.current_map_item.locked_EMP_generator == false)
            {
                icon_EMP_generator.transform.position = go_cell[active_cell].transform.position;
                icon_EMP_generator.SetActive(true);
                text_cell[active_cell].text = string.Empty + man.Get_Tower_Cost(Building_Type.EMP_generator);
                if (is_mobile && arm_vars.shop_items.unlocked_technology_pack == false)
                    icon_lock_buy[active_cell].SetActive(true);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }

            active_cell = 4;
            if (tower.upgrade_ultra_capacitor == false)
            {
                if (arm_vars.current_map_item.locked_science_lab_ultra_capacitor == false)
                {
                    icon_science_lab_ultra_capacitor.transform.position = go_cell[active_cell].transform.position;
                    icon_science_lab_ultra_capacitor.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_ultra_capacitor;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

            active_cell = 5;
            if (tower.upgrade_modulator == false)
            {
                if (arm_vars.current_map_item.locked_science_lab_modulator == false)
                {
                    icon_science_lab_modulator.transform.position = go_cell[active_cell].transform.position;
                    icon_science_lab_modulator.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_modulator;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else if (arm_vars.current_map_item.locked_pulse_cannon == false)
            {
                icon_pulse_cannon.transform.position = go_cell[active_cell].transform.position;
                icon_pulse_cannon.SetActive(true);
                text_cell[active_cell].text = string.Empty + man.Get_Tower_Cost(Building_Type.pulse_cannon);
                // The pulse cannon is offered from here and from the empty plot, and both places
                // check the hitech pack.
                if (is_mobile && arm_vars.shop_items.unlocked_hitech_pack == false)
                    icon_lock_buy[active_cell].SetActive(true);
            }
            else
            {
                icon_lock[active_cell].SetActive(true);
            }

        }
        else if (man.current_tower.type == Building_Type.pulse_cannon)
        {
            // Pulse cannon: three upgrades and no transform.
            int[] cells = new int[] { 1, 3, 4, 5 };
            Activate_Cells(cells);

            ARM_Tower_Pulse_Cannon tower = (ARM_Tower_Pulse_Cannon)(man.current_tower);
            Set_Demolish(man.current_tower, go_cell[1].transform.position);

            active_cell = 3;
            if (tower.upgrade_magnetic_condenser == false)
            {
                if (arm_vars.current_map_item.locked_pulse_cannon_magnetic_condenser == false)
                {
                    icon_pulse_cannon_magnetic_condenser.transform.position = go_cell[active_cell].transform.position;
                    icon_pulse_cannon_magnetic_condenser.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_magnetic_condenser;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

            active_cell = 4;
            if (tower.upgrade_transfusor == false)
            {
                if (arm_vars.current_map_item.locked_pulse_cannon_transfusor == false)
                {
                    icon_pulse_cannon_transfusor.transform.position = go_cell[active_cell].transform.position;
                    icon_pulse_cannon_transfusor.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_transfusor;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

            active_cell = 5;
            if (tower.upgrade_particle_matrix == false)
            {
                if (arm_vars.current_map_item.locked_pulse_cannon_particle_matrix == false)
                {
                    icon_pulse_cannon_particle_matrix.transform.position = go_cell[active_cell].transform.position;
                    icon_pulse_cannon_particle_matrix.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_particle_matrix;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

        }
        else if (man.current_tower.type == Building_Type.EMP_generator)
        {
            // EMP generator: three upgrades and no transform.
            int[] cells = new int[] { 1, 3, 4, 5 };
            Activate_Cells(cells);

            ARM_Tower_EMP_Generator tower = (ARM_Tower_EMP_Generator)(man.current_tower);
            Set_Demolish(man.current_tower, go_cell[1].transform.position);

            active_cell = 3;
            if (tower.upgrade_pulse_aligner == false)
            {
                if (arm_vars.current_map_item.locked_EMP_generator_pulse_aligner == false)
                {
                    icon_EMP_generator_pulse_aligner.transform.position = go_cell[active_cell].transform.position;
                    icon_EMP_generator_pulse_aligner.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_pulse_aligner;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

            active_cell = 4;
            if (tower.upgrade_auxiliary_generator == false)
            {
                if (arm_vars.current_map_item.locked_EMP_generator_auxiliary_generator == false)
                {
                    icon_EMP_generator_auxiliary_generator.transform.position = go_cell[active_cell].transform.position;
                    icon_EMP_generator_auxiliary_generator.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_auxiliary_generator;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

            active_cell = 5;
            if (tower.upgrade_overcharge == false)
            {
                if (arm_vars.current_map_item.locked_EMP_generator_overcharge == false)
                {
                    icon_EMP_generator_overcharge.transform.position = go_cell[active_cell].transform.position;
                    icon_EMP_generator_overcharge.SetActive(true);
                    text_cell[active_cell].text = string.Empty + arm_vars.uc_overcharge;
                }
                else
                {
                    icon_lock[active_cell].SetActive(true);
                }
            }
            else
            {
                go_cell[active_cell].SetActive(false);
            }

        }

        else
        {
            // No cell was activated for this type, so the menu below becomes visible with all six
            // cells off.
            Log.Error("Building type " + man.current_tower.type + " not implemented");
        }

        // The menu object becomes visible only after every icon and marker has been placed.
        transform.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the menu and brings back the ability buttons that Activate_Cells may have hidden.
    /// Every successful build or upgrade ends here. selected_cell keeps its value, but the next
    /// Open turns the frame off, so the old index cannot turn a later tap into a confirm.
    /// </summary>
    public void Close()
    {
        transform.gameObject.SetActive(false);
        Game_Manager.Get_Instance().GUI_ingame.Show_Ability_Buttons();
    }

    /// <summary>
    /// Two-tap handler for cell 1. The first tap selects the cell and shows the demolish text. The
    /// second tap plays the demolish sound, asks the manager to sell current_tower and closes the
    /// menu. Unlike most handlers, the selection tap plays no click sound.
    /// </summary>
    public void Demolish()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 1;
        // The tap confirms only when the frame is visible and selected_cell already equals this
        // handler's cell. A tap on any other cell in between moves the selection and starts the
        // two-tap sequence again.
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("tower_demolish"), Translator.Instance.Get_Text("tower_desc_demolish"));
        }
        else
        {
            AudioController.Play("demolish");
            man.Sell_Tower(man.current_tower);
            Close();
        }
    }

    /// <summary>
    /// Cell 0 on an empty plot. On confirm it builds a depot, passing the plot's scrap_used and -1
    /// for override_scrap. If the build fails, the fail sound plays and the menu stays open with
    /// the selection kept, so another tap tries again.
    /// </summary>
    public void Depot()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        if (icon_selected.activeSelf == false || selected_cell != 0)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[0].transform.position;
            selected_cell = 0;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("tower_depot"), Translator.Instance.Get_Text("tower_desc_depot"));
            AudioController.Play("UI_click");
            // Tutorial hooks run only when the in-game GUI object exists. The confirm hook fires
            // whether the build succeeded or not.
            if (man.GUI_ingame)
            {
                man.GUI_ingame.Tutorial_Trigger("build", "depot");
            }
        }
        else
        {
            if (man.Build_Tower(Building_Type.depot, man.current_tower.scrap_used, -1))
            {
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
            if (man.GUI_ingame)
            {
                man.GUI_ingame.Tutorial_Trigger("build_confirmed", "depot");
            }
        }
    }

    /// <summary>
    /// Depot cell 3. The first tap shows the range after the upgrade: if
    /// Get_Fire_Or_Deployment_Range returns 200, the circle is drawn at 300. Confirm asks
    /// Build_Upgrade for the scanner. On success it adds the upgrade cost to scrap_used, marks the
    /// depot, adds 100 to mod_range and closes the menu.
    /// </summary>
    public void Upgrade_Scanner()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 3;
        // The cast runs before the tap test, so current_tower has to be a depot even for the
        // selection tap.
        ARM_Tower_Depot tower = (ARM_Tower_Depot)(man.current_tower);
        float scanner_range_add = 100.0f;

        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_scanner"), Translator.Instance.Get_Text("upgrade_desc_scanner"));
            AudioController.Play("UI_click");
            tower.Show_Range_Circle_Upgrade(tower.Get_Fire_Or_Deployment_Range() + scanner_range_add);
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.scanner))
            {
                // The cost is read from ARM_Vars only after Build_Upgrade succeeds. Adding it to
                // scrap_used makes the tower's total cover its build price and every upgrade
                // bought, and the transform handlers pass that total to Build_Tower.
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.scanner);
                tower.scrap_used += cost;
                tower.upgrade_scanner = true;
                tower.mod_range += scanner_range_add;
                Close();
                tower.Play_Sfx("depot_upgrade_scanner", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Depot cell 5. The selection tap removes any range preview left by the scanner tap. On
    /// success it marks the upgrade, sets crew to 3, activates the shooters, closes the menu, plays
    /// the sound and fires the tutorial confirm hook.
    /// </summary>
    public void Upgrade_Fortifications()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        ARM_Tower_Depot tower = (ARM_Tower_Depot)(man.current_tower);
        int cell = 5;

        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_fortifications"), Translator.Instance.Get_Text("upgrade_desc_fortifications"));
            AudioController.Play("UI_click");
            if (man.GUI_ingame)
            {
                man.GUI_ingame.Tutorial_Trigger("upgrade", "fortifiations");
            }
            tower.Hide_Range_Circle_Upgrade();
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.fortifications))
            {
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.fortifications);
                tower.scrap_used += cost;
                tower.upgrade_fortifications = true;
                // Crew is set to 3 outright rather than increased, and it is set before
                // Activate_Shooters runs, so that call sees the new value.
                tower.crew = 3;
                tower.Activate_Shooters();
                Close();
                tower.Play_Sfx("depot_upgrade_fortifications", true);
                if (man.GUI_ingame)
                {
                    man.GUI_ingame.Tutorial_Trigger("upgrade_confirm", "fortifiations");
                }
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Depot cell 4. The selection tap removes any range preview. Confirm records the cost and
    /// marks grenades as bought, and Open then switches cell 4 off for this depot.
    /// </summary>
    public void Upgrade_Grenade()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        ARM_Tower_Depot tower = (ARM_Tower_Depot)(man.current_tower);
        int cell = 4;

        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_grenades"), Translator.Instance.Get_Text("upgrade_desc_grenades"));
            AudioController.Play("UI_click");
            tower.Hide_Range_Circle_Upgrade();
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.grenades))
            {
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.grenades);
                tower.scrap_used += cost;
                tower.upgrade_grenades = true;
                Close();
                tower.Play_Sfx("depot_upgrade_grenades", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Outpost cell 3. The outpost is cast only after Build_Upgrade succeeds, so the selection tap
    /// does not depend on the tower's class.
    /// </summary>
    public void Upgrade_Heavy_Rifles()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 3;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_heavy_rifles"), Translator.Instance.Get_Text("upgrade_desc_heavy_rifles"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.heavy_rifles))
            {
                ARM_Tower_Outpost outpost = (ARM_Tower_Outpost)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.heavy_rifles);
                outpost.scrap_used += cost;
                outpost.upgrade_heavy_rifles = true;
                // Adds 4 to mod_damage: 0 becomes 4, and a mod_damage of 3 would become 7.
                outpost.mod_damage += 4.0f;
                Close();
                outpost.Play_Sfx("outpost_upgrade_heavy_rifles", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Outpost cell 4. Once it is bought, Open offers perimeter defense in the same cell.
    /// </summary>
    public void Upgrade_Mortar()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        int cell = 4;

        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_mortar"), Translator.Instance.Get_Text("upgrade_desc_mortar"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.mortar))
            {
                ARM_Tower_Outpost outpost = (ARM_Tower_Outpost)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.mortar);
                outpost.scrap_used += cost;
                outpost.upgrade_mortar = true;
                Close();
                outpost.Play_Sfx("outpost_upgrade_mortar", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Outpost cell 5. Once it is bought, Open switches cell 5 off, because nothing follows this
    /// upgrade.
    /// </summary>
    public void Upgrade_Reloaders()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 5;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_reloaders"), Translator.Instance.Get_Text("upgrade_desc_reloaders"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.reloaders))
            {
                ARM_Tower_Outpost outpost = (ARM_Tower_Outpost)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.reloaders);
                outpost.scrap_used += cost;
                outpost.upgrade_reloaders = true;
                // mod_reload is set to -0.35, replacing any earlier value instead of adding to it.
                outpost.mod_reload = -0.35f;
                Close();
                outpost.Play_Sfx("outpost_upgrade_reloaders", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Perimeter defense cell 3. The selection tap shows the range plus 75: a base of 150 draws a
    /// circle of 225. Confirm adds the same 75 to mod_range, so the circle shows the range after
    /// the purchase.
    /// </summary>
    public void Upgrade_High_Pressure_Chambers()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        ARM_Tower_Perimeter_Defense tower = (ARM_Tower_Perimeter_Defense)(man.current_tower);

        int cell = 3;
        float add_range = 75.0f;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_high_pressure_chambers"), Translator.Instance.Get_Text("upgrade_desc_high_pressure_chambers"));
            AudioController.Play("UI_click");
            tower.Show_Range_Circle_Upgrade(tower.Get_Fire_Or_Deployment_Range() + add_range);
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.high_pressure_chambers))
            {
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.high_pressure_chambers);
                tower.scrap_used += cost;
                tower.upgrade_high_pressure_chambers = true;
                tower.mod_range += add_range;
                Close();
                tower.Play_Sfx("perimeter_defense_upgrade_high_pressure_chambers", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Perimeter defense cell 4. The selection tap removes any range preview left by cell 3.
    /// </summary>
    public void Upgrade_Phosphorous_Mortar_Rounds()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        ARM_Tower_Perimeter_Defense tower = (ARM_Tower_Perimeter_Defense)(man.current_tower);
        int cell = 4;

        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_phosphorous_mortar_rounds"), Translator.Instance.Get_Text("upgrade_desc_phosphorous_mortar_rounds"));
            AudioController.Play("UI_click");
            tower.Hide_Range_Circle_Upgrade();
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.phosphorous_mortar_rounds))
            {
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.phosphorous_mortar_rounds);
                tower.scrap_used += cost;
                tower.upgrade_phosphorous_mortar_rounds = true;
                Close();
                tower.Play_Sfx("perimeter_defense_upgrade_phosphorous_mortar_rounds", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Perimeter defense cell 5. Confirm adds 1 to mod_damage and changes the bullet of every
    /// shooter in shooter_list to flame_exotic. Shooters added to the list later are not changed
    /// here.
    /// </summary>
    public void Upgrade_Exotic_Chemical_Compound()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        ARM_Tower_Perimeter_Defense tower = (ARM_Tower_Perimeter_Defense)(man.current_tower);

        int cell = 5;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_exotic_chemical_compound"), Translator.Instance.Get_Text("upgrade_desc_exotic_chemical_compound"));
            AudioController.Play("UI_click");
            tower.Hide_Range_Circle_Upgrade();
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.exotic_chemical_compound))
            {
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.exotic_chemical_compound);
                tower.scrap_used += cost;
                tower.upgrade_exotic_chemical_compound = true;
                tower.mod_damage += 1;
                foreach (ARM_Shooter s in tower.shooter_list)
                {
                    s.bullet_name = "flame_exotic";
                }
                Close();
                tower.Play_Sfx("perimeter_defense_upgrade_exotic_chemical_compound", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Missile tower cell 3. Confirm marks the upgrade and records its cost, and changes no stat in
    /// this class.
    /// </summary>
    public void Upgrade_Incendiary_Warheads()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 3;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_incendiary_warheads"), Translator.Instance.Get_Text("upgrade_desc_incendiary_warheads"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.incendiary_warheads))
            {
                ARM_Tower_Missile_Tower missile_tower = (ARM_Tower_Missile_Tower)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.incendiary_warheads);
                missile_tower.scrap_used += cost;
                missile_tower.upgrade_incendiary_warheads = true;
                Close();
                missile_tower.Play_Sfx("gauss_tower_upgrade", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Missile tower cell 4. It sets the upgrade_rocked_pod field that Open checks for this cell.
    /// </summary>
    public void Upgrade_Rocket_Pod()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 4;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_rocket_pod"), Translator.Instance.Get_Text("upgrade_desc_rocket_pod"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.rocket_pod))
            {
                ARM_Tower_Missile_Tower missile_tower = (ARM_Tower_Missile_Tower)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.rocket_pod);
                missile_tower.scrap_used += cost;
                missile_tower.upgrade_rocked_pod = true;
                Close();
                missile_tower.Play_Sfx("gauss_tower_upgrade", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Missile tower cell 5. Confirm sets mod_reload to -0.4, replacing any earlier value.
    /// </summary>
    public void Upgrade_Auto_Reloader()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 5;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_auto_reloader"), Translator.Instance.Get_Text("upgrade_desc_auto_reloader"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.auto_reloader))
            {
                ARM_Tower_Missile_Tower missile_tower = (ARM_Tower_Missile_Tower)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.auto_reloader);
                missile_tower.scrap_used += cost;
                missile_tower.upgrade_auto_reloader = true;
                missile_tower.mod_reload = -0.4f;
                Close();
                missile_tower.Play_Sfx("gauss_tower_upgrade", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Gauss tower cell 3. Confirm sets mod_damage to 30 outright, so an earlier mod_damage of 5
    /// becomes 30, not 35.
    /// </summary>
    public void Upgrade_Uranium_Depleted_Rounds()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        ARM_Tower_Gauss_Tower tower = (ARM_Tower_Gauss_Tower)(man.current_tower);
        
        int cell = 3;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_uranium_depleted_rounds"), Translator.Instance.Get_Text("upgrade_desc_uranium_depleted_rounds"));
            AudioController.Play("UI_click");
            tower.Hide_Range_Circle_Upgrade();
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.uranium_depleted_rounds))
            {
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.uranium_depleted_rounds);
                tower.scrap_used += cost;
                tower.upgrade_uranium_depleted_rounds = true;
                tower.mod_damage = 30.0f;
                Close();
                tower.Play_Sfx("gauss_tower_upgrade", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Gauss tower cell 4. Confirm sets mod_reload to -1.
    /// </summary>
    public void Upgrade_Exposed_Pressure_Chamber()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        ARM_Tower_Gauss_Tower tower = (ARM_Tower_Gauss_Tower)(man.current_tower);
        
        int cell = 4;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_exposed_pressure_chamber"), Translator.Instance.Get_Text("upgrade_desc_exposed_pressure_chamber"));
            AudioController.Play("UI_click");
            tower.Hide_Range_Circle_Upgrade();
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.exposed_pressure_chamber))
            {
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.exposed_pressure_chamber);
                tower.scrap_used += cost;
                tower.upgrade_exposed_pressure_chamber = true;
                tower.mod_reload = -1.0f;
                Close();
                tower.Play_Sfx("gauss_tower_upgrade", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Gauss tower cell 5. The preview shows the range plus 84. Confirm sets mod_range to 84
    /// whatever it held before.
    /// </summary>
    public void Upgrade_High_Velocity_Launcher()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        ARM_Tower_Gauss_Tower tower = (ARM_Tower_Gauss_Tower)(man.current_tower);

        int cell = 5;
        float add_range = 84.0f;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_high_velocity_launcher"), Translator.Instance.Get_Text("upgrade_desc_high_velocity_launcher"));
            AudioController.Play("UI_click");
            tower.Show_Range_Circle_Upgrade(tower.Get_Fire_Or_Deployment_Range() + add_range);
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.high_velocity_launcher))
            {
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.high_velocity_launcher);
                tower.scrap_used += cost;
                tower.upgrade_high_velocity_launcher = true;
                tower.mod_range = add_range;
                Close();
                tower.Play_Sfx("gauss_tower_upgrade", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Sniper tower cell 3. The preview shows the range plus 75. Confirm sets mod_damage to 2,
    /// mod_reload to 1 and mod_range to 75, each replacing its earlier value.
    /// </summary>
    public void Upgrade_Heavy_Barrels()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        ARM_Tower_Sniper_Tower tower = (ARM_Tower_Sniper_Tower)(man.current_tower);

        int cell = 3;
        float add_range = 75.0f;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_heavy_barrels"), Translator.Instance.Get_Text("upgrade_desc_heavy_barrels"));
            AudioController.Play("UI_click");
            tower.Show_Range_Circle_Upgrade(tower.Get_Fire_Or_Deployment_Range() + add_range);
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.heavy_barrels))
            {
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.heavy_barrels);
                tower.scrap_used += cost;
                tower.upgrade_heavy_barrels = true;
                tower.mod_damage = 2.0f;
                tower.mod_reload = 1.0f;
                tower.mod_range = add_range;
                Close();
                tower.Play_Sfx("sniper_tower_upgrade_heavy_barrels", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Sniper tower cell 4. Confirm changes the bullet of every shooter in shooter_list to
    /// bullet_sniper_HE. Once it is bought, Open offers the gauss tower in this cell.
    /// </summary>
    public void Upgrade_HE_Rounds()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        ARM_Tower_Sniper_Tower tower = (ARM_Tower_Sniper_Tower)(man.current_tower);
        int cell = 4;

        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_HE_rounds"), Translator.Instance.Get_Text("upgrade_desc_HE_rounds"));
            AudioController.Play("UI_click");
            tower.Hide_Range_Circle_Upgrade();
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.HE_rounds))
            {
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.HE_rounds);
                tower.scrap_used += cost;
                tower.upgrade_HE_rounds = true;
                foreach (ARM_Shooter s in tower.shooter_list)
                {
                    s.bullet_name = "bullet_sniper_HE";
                }
                Close();
                tower.Play_Sfx("sniper_tower_upgrade_HE_rounds", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Sniper tower cell 5. Confirm only marks the upgrade and records its cost, and Open then
    /// switches cell 5 off.
    /// </summary>
    public void Upgrade_Flashbangs()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        ARM_Tower_Sniper_Tower tower = (ARM_Tower_Sniper_Tower)(man.current_tower);
        int cell = 5;

        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_flashbangs"), Translator.Instance.Get_Text("upgrade_desc_flashbangs"));
            AudioController.Play("UI_click");
            tower.Hide_Range_Circle_Upgrade();
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.flashbangs))
            {
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.flashbangs);
                tower.scrap_used += cost;
                tower.upgrade_flashbangs = true;
                Close();
                tower.Play_Sfx("sniper_tower_upgrade_flashbangs", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Railgunners cell 3. Confirm sets mod_damage to 70 outright.
    /// </summary>
    public void Upgrade_Ultra_Dense_Slugs()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        ARM_Tower_Railgunners tower = (ARM_Tower_Railgunners)(man.current_tower);

        int cell = 3;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_ultra_dense_slugs"), Translator.Instance.Get_Text("upgrade_desc_ultra_dense_slugs"));
            AudioController.Play("UI_click");
            tower.Hide_Range_Circle_Upgrade();
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.ultra_dense_slugs))
            {
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.ultra_dense_slugs);
                tower.scrap_used += cost;
                tower.upgrade_ultra_dense_slugs = true;
                tower.mod_damage = 70.0f;
                Close();
                tower.Play_Sfx("railgunners_upgrade_ultra_dense_slugs", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Railgunners cell 4. The preview adds 100 to the current range. Confirm sets mod_range to
    /// 100.
    /// </summary>
    public void Upgrade_Magnetic_Flux()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        int cell = 4;

        ARM_Tower_Railgunners tower = (ARM_Tower_Railgunners)(man.current_tower);
        float add_range = 100.0f;

        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_magnetic_flux"), Translator.Instance.Get_Text("upgrade_desc_magnetic_flux"));
            AudioController.Play("UI_click");
            tower.Show_Range_Circle_Upgrade(tower.Get_Fire_Or_Deployment_Range() + add_range);
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.magnetic_flux))
            {
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.magnetic_flux);
                tower.scrap_used += cost;
                tower.upgrade_magnetic_flux = true;
                tower.mod_range = add_range;
                Close();
                tower.Play_Sfx("railgunners_upgrade_magnetic_flux", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// AT infantry cell 3. The tower is cast only inside the success branch.
    /// </summary>
    public void Upgrade_Acid_Warheads()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 3;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_acid_warheads"), Translator.Instance.Get_Text("upgrade_desc_acid_warheads"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.acid_warheads))
            {
                ARM_Tower_AT_Infantry tower = (ARM_Tower_AT_Infantry)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.acid_warheads);
                tower.scrap_used += cost;
                tower.upgrade_acid_warheads = true;
                Close();
                tower.Play_Sfx("AT_infantry_upgrade_acid_warheads", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// AT infantry cell 4. It only marks the upgrade and records its cost.
    /// </summary>
    public void Upgrade_EMP_Mortar()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 4;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_EMP_mortar"), Translator.Instance.Get_Text("upgrade_desc_EMP_mortar"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.EMP_mortar))
            {
                ARM_Tower_AT_Infantry tower = (ARM_Tower_AT_Infantry)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.EMP_mortar);
                tower.scrap_used += cost;
                tower.upgrade_EMP_mortar = true;
                Close();
                tower.Play_Sfx("AT_infantry_upgrade_EMP_mortar", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// AT infantry cell 5. Confirm sets mod_reload to -1.
    /// </summary>
    public void Upgrade_Targetter()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        int cell = 5;

        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_targetter"), Translator.Instance.Get_Text("upgrade_desc_targetter"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.targetter))
            {
                ARM_Tower_AT_Infantry tower = (ARM_Tower_AT_Infantry)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.targetter);
                tower.scrap_used += cost;
                tower.upgrade_targetter = true;
                tower.mod_reload = -1.0f;
                Close();
                tower.Play_Sfx("AT_infantry_upgrade_targetter", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Barracks cell 3. Confirm adds 25 to hp and max_hp of every trooper in trooper_list at that
    /// moment: a marine at 40 of 100 ends at 65 of 125. Once it is bought, Open offers the exo
    /// factory in this cell.
    /// </summary>
    public void Upgrade_Reinforced_Armour()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 3;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_reinforced_armour"), Translator.Instance.Get_Text("upgrade_desc_reinforced_armour"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.reinforced_armour))
            {
                ARM_Tower_Barracks tower = (ARM_Tower_Barracks)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.reinforced_armour);
                tower.scrap_used += cost;

                for (int i = 0; i < tower.trooper_list.Count; i++)
                {
                    // Each entry is converted with as, so this loop expects every entry to be an
                    // ARM_Trooper_Marine.
                    ARM_Trooper_Marine marine = tower.trooper_list[i] as ARM_Trooper_Marine;
                    marine.hp += 25.0f;
                    marine.max_hp += 25.0f;
                }

                tower.upgrade_reinforced_armour = true;
                Close();
                tower.Play_Sfx("barracks_upgrade_reinforced_armour", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Barracks cell 4. Confirm multiplies reinforce_time by 0.75: 20 becomes 15. Open hides this
    /// upgrade once it is bought, so the factor is applied once.
    /// </summary>
    public void Upgrade_Weapon_Replicator()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        int cell = 4;

        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_weapon_replicator"), Translator.Instance.Get_Text("upgrade_desc_weapon_replicator"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.weapon_replicator))
            {
                ARM_Tower_Barracks tower = (ARM_Tower_Barracks)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.weapon_replicator);
                tower.scrap_used += cost;
                tower.upgrade_weapon_replicator = true;
                tower.reinforce_time = tower.reinforce_time * 0.75f;
                Close();
                tower.Play_Sfx("barracks_upgrade_weapon_replicator", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Barracks cell 5. It only marks the upgrade and records its cost.
    /// </summary>
    public void Upgrade_Bazooka()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 5;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_bazooka"), Translator.Instance.Get_Text("upgrade_desc_bazooka"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.bazooka))
            {
                ARM_Tower_Barracks tower = (ARM_Tower_Barracks)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.bazooka);
                tower.scrap_used += cost;
                tower.upgrade_bazooka = true;
                Close();
                tower.Play_Sfx("barracks_upgrade_bazooka", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Armoury cell 3. Confirm turns every sentinel in trooper_list into a shotgun user with the
    /// shotgun fire sound, shell bullets, 5 bullets per shot and 32 degrees of random spread.
    /// </summary>
    public void Upgrade_Shotguns()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 3;

        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_shotguns"), Translator.Instance.Get_Text("upgrade_desc_shotguns"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.shotguns))
            {
                ARM_Tower_Armoury tower = (ARM_Tower_Armoury)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.shotguns);
                tower.scrap_used += cost;
                tower.upgrade_shotguns = true;
                foreach (ARM_Trooper_Sentinel trooper in tower.trooper_list)
                {
                    trooper.sfx_fire = "shotgun";
                    trooper.bullet_name = "shell";
                    trooper.bullet_amount = 5;
                    trooper.bullet_angle_random = 32;
                    // This sits inside the loop, so mod_reload becomes 1.6 only if trooper_list
                    // has at least one trooper.
                    tower.mod_reload = 1.6f;
                }
                tower.Play_Sfx("armoury_upgrade_shotguns", true);
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Armoury cell 4. Confirm sets mod_hp to 25 and adds 25 to the current hp of each sentinel in
    /// trooper_list, without changing max_hp.
    /// </summary>
    public void Upgrade_Power_Armour()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 4;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_power_armour"), Translator.Instance.Get_Text("upgrade_desc_power_armour"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.power_armour))
            {
                ARM_Tower_Armoury tower = (ARM_Tower_Armoury)(man.current_tower);
                tower.mod_hp = 25.0f;
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.power_armour);
                tower.scrap_used += cost;
                tower.upgrade_power_armour = true;
                foreach (ARM_Trooper_Sentinel trooper in tower.trooper_list)
                {
                    trooper.hp += 25.0f;
                }
                tower.Play_Sfx("armoury_upgrade_power_armour", true);
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Armoury cell 5. The sound plays before Close, the same order as the other armoury upgrades.
    /// </summary>
    public void Upgrade_Chaff_Mortar()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 5;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_chaff_mortar"), Translator.Instance.Get_Text("upgrade_desc_chaff_mortar"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.chaff_mortar))
            {
                ARM_Tower_Armoury tower = (ARM_Tower_Armoury)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.chaff_mortar);
                tower.scrap_used += cost;
                tower.upgrade_chaff_mortar = true;
                tower.Play_Sfx("armoury_upgrade_chaff_mortar", true);
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Spec ops cell 3. It only marks the upgrade and records its cost.
    /// </summary>
    public void Upgrade_Claymores()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 3;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_claymores"), Translator.Instance.Get_Text("upgrade_desc_claymores"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.claymores))
            {
                ARM_Tower_Spec_Ops_Marines tower = (ARM_Tower_Spec_Ops_Marines)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.claymores);
                tower.scrap_used += cost;
                tower.upgrade_claymores = true;
                tower.Play_Sfx("spec_ops_marines_upgrade_claymores", true);
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Spec ops cell 4. Confirm sets no_melee on every spec op trooper in trooper_list and sets its
    /// sprite to half transparency (alpha 0.5).
    /// </summary>
    public void Upgrade_Cloaking()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        int cell = 4;

        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_cloaking"), Translator.Instance.Get_Text("upgrade_desc_cloaking"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.cloaking))
            {
                ARM_Tower_Spec_Ops_Marines tower = (ARM_Tower_Spec_Ops_Marines)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.cloaking);
                tower.scrap_used += cost;
                tower.upgrade_cloaking = true;
                foreach (ARM_Trooper_Spec_Op_Marine trooper in tower.trooper_list)
                {
                    trooper.no_melee = true;
                    trooper.GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                }
                Close();
                tower.Play_Sfx("spec_ops_marines_upgrade_cloaking", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Spec ops cell 5. It only marks the upgrade and records its cost.
    /// </summary>
    public void Upgrade_Disruptor_Grenades()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 5;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_disruptor_grenades"), Translator.Instance.Get_Text("upgrade_desc_disruptor_grenades"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.disruptor_grenades))
            {
                ARM_Tower_Spec_Ops_Marines tower = (ARM_Tower_Spec_Ops_Marines)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.disruptor_grenades);
                tower.scrap_used += cost;
                tower.upgrade_disruptor_grenades = true;
                Close();
                tower.Play_Sfx("spec_ops_marines_upgrade_disruptor_grenades", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Heavy armoury cell 3. Confirm switches each heavy marine to burst fire: assault rifle sound,
    /// salvos of 5 and the burst_fire animation.
    /// </summary>
    public void Upgrade_Assault_Rifles()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 3;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_assault_rifles"), Translator.Instance.Get_Text("upgrade_desc_assault_rifles"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.assault_rifles))
            {
                ARM_Tower_Heavy_Armoury tower = (ARM_Tower_Heavy_Armoury)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.assault_rifles);
                tower.scrap_used += cost;
                tower.upgrade_assault_rifles = true;
                foreach (ARM_Trooper_Heavy_Marine trooper in tower.trooper_list)
                {
                    trooper.sfx_fire = "assault_rifle_burst";
                    trooper.salvo_amount = 5;
                    trooper.fire_animation_name = "burst_fire";
                    // This is inside the loop, so mod_reload becomes 0.8 only when the tower has
                    // at least one trooper.
                    tower.mod_reload = 0.8f;
                }
                Close();
                tower.Play_Sfx("heavy_upgrade_assault_rifles", true);

            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Heavy armoury cell 4. Confirm sets mod_melee_damage to 10.
    /// </summary>
    public void Upgrade_Power_Swords()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 4;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_power_swords"), Translator.Instance.Get_Text("upgrade_desc_power_swords"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.power_swords))
            {
                ARM_Tower_Heavy_Armoury tower = (ARM_Tower_Heavy_Armoury)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.power_swords);
                tower.scrap_used += cost;
                tower.upgrade_power_swords = true;
                tower.mod_melee_damage = 10.0f;
                Close();
                tower.Play_Sfx("heavy_upgrade_power_swords", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Heavy armoury cell 5. It only marks the upgrade and records its cost.
    /// </summary>
    public void Upgrade_Grenade_Launchers()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 5;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_grenade_launchers"), Translator.Instance.Get_Text("upgrade_desc_grenade_launchers"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.grenade_launchers))
            {
                ARM_Tower_Heavy_Armoury tower = (ARM_Tower_Heavy_Armoury)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.grenade_launchers);
                tower.scrap_used += cost;
                tower.upgrade_grenade_launchers = true;
                Close();
                tower.Play_Sfx("heavy_upgrade_grenade_launchers", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Exo factory cell 3. Confirm adds 64 to max_hp and hp of every trooper in trooper_list: 100
    /// of 200 becomes 164 of 264.
    /// </summary>
    public void Upgrade_Titanium_Plating()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 3;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_titanium_plating"), Translator.Instance.Get_Text("upgrade_desc_titanium_plating"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.titanium_plating))
            {
                ARM_Tower_Exo_Factory tower = (ARM_Tower_Exo_Factory)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.titanium_plating);
                tower.scrap_used += cost;
                tower.upgrade_titanium_plating = true;

                foreach (ARM_Trooper trooper in tower.trooper_list)
                {
                    trooper.max_hp += 64.0f;
                    trooper.hp += 64.0f;
                }

                Close();
                tower.Play_Sfx("exo_factory_upgrade_titanium_plating", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Exo factory cell 4. Confirm sets mod_melee_rof to -0.5.
    /// </summary>
    public void Upgrade_Servo_Actuators()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 4;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_servo_actuators"), Translator.Instance.Get_Text("upgrade_desc_servo_actuators"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.servo_actuators))
            {
                ARM_Tower_Exo_Factory tower = (ARM_Tower_Exo_Factory)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.servo_actuators);
                tower.scrap_used += cost;
                tower.upgrade_servo_actuators = true;
                tower.mod_melee_rof = -0.50f;
                Close();
                tower.Play_Sfx("exo_factory_upgrade_servo_actuators", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Exo factory cell 5. Confirm halves reinforce_time, so 30 becomes 15.
    /// </summary>
    public void Upgrade_Streamlined_Production()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 5;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_streamlined_production"), Translator.Instance.Get_Text("upgrade_desc_streamlined_production"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.streamlined_production))
            {
                ARM_Tower_Exo_Factory tower = (ARM_Tower_Exo_Factory)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.streamlined_production);
                tower.scrap_used += cost;
                tower.upgrade_streamlined_production = true;

                tower.reinforce_time = tower.reinforce_time * 0.50f;

                tower.Play_Sfx("exo_factory_upgrade_streamlined_production", true);
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Tech lab cell 3. The preview adds 150. Confirm adds 150 to mod_range, and
    /// Upgrade_Science_Lab later copies mod_range onto the science lab.
    /// </summary>
    public void Upgrade_Radar()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 3;
        ARM_Tower_Tech_Lab tower = (ARM_Tower_Tech_Lab)(man.current_tower);
        float add_range = 150.0f;

        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_radar"), Translator.Instance.Get_Text("upgrade_desc_radar"));
            AudioController.Play("UI_click");
            tower.Show_Range_Circle_Upgrade(tower.Get_Fire_Or_Deployment_Range() + add_range);
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.radar))
            {
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.radar);
                tower.scrap_used += cost;
                tower.upgrade_radar = true;
                tower.mod_range += add_range;

                Close();
                tower.Play_Sfx("tech_lab_upgrade_radar", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Tech lab cell 4. The tower is cast separately in each branch. Confirm adds 10 to mod_damage.
    /// </summary>
    public void Upgrade_Capacitor()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 4;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_capacitor"), Translator.Instance.Get_Text("upgrade_desc_capacitor"));
            AudioController.Play("UI_click");
            ARM_Tower_Tech_Lab tower = (ARM_Tower_Tech_Lab)(man.current_tower);
            tower.Hide_Range_Circle_Upgrade();
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.capacitor))
            {
                ARM_Tower_Tech_Lab tower = (ARM_Tower_Tech_Lab)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.capacitor);
                tower.scrap_used += cost;
                tower.upgrade_capacitor = true;
                tower.mod_damage += 10.0f;
                Close();
                tower.Play_Sfx("tech_lab_upgrade_capacitor", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Tech lab cell 5. Confirm sets max_chain to 2. Once it is bought, Open offers the science lab
    /// here.
    /// </summary>
    public void Upgrade_Transformer()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 5;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_transformer"), Translator.Instance.Get_Text("upgrade_desc_transformer"));
            AudioController.Play("UI_click");
            ARM_Tower_Tech_Lab tower = (ARM_Tower_Tech_Lab)(man.current_tower);
            tower.Hide_Range_Circle_Upgrade();
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.transformer))
            {
                ARM_Tower_Tech_Lab tower = (ARM_Tower_Tech_Lab)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.transformer);
                tower.scrap_used += cost;
                tower.upgrade_transformer = true;
                tower.max_chain = 2;
                Close();
                tower.Play_Sfx("tech_lab_upgrade_transformer", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Satellite uplink cell 3. Confirm sets mod_reload to -2. Once it is bought, Open offers the
    /// microwave caster here.
    /// </summary>
    public void Upgrade_GPS()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 3;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_GPS"), Translator.Instance.Get_Text("upgrade_desc_GPS"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.GPS))
            {
                ARM_Tower_Satellite_Uplink tower = (ARM_Tower_Satellite_Uplink)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.GPS);
                tower.scrap_used += cost;
                tower.upgrade_GPS = true;
                tower.mod_reload = -2.0f; // faster reload
                Close();
                tower.Play_Sfx("satellite_uplink_upgrade_GPS", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Satellite uplink cell 4. Confirm sets mod_damage to 30 outright.
    /// </summary>
    public void Upgrade_Power_Core()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 4;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_power_core"), Translator.Instance.Get_Text("upgrade_desc_power_core"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.power_core))
            {
                ARM_Tower_Satellite_Uplink tower = (ARM_Tower_Satellite_Uplink)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.power_core);
                tower.scrap_used += cost;
                tower.upgrade_power_core = true;
                tower.mod_damage = 30.0f;
                Close();
                tower.Play_Sfx("satellite_uplink_upgrade_power_core", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Atomizer cell 3. It only marks the upgrade and records its cost.
    /// </summary>
    public void Upgrade_Sub_Space_Refractor()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 3;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_sub_space_refractor"), Translator.Instance.Get_Text("upgrade_desc_sub_space_refractor"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.sub_space_refractor))
            {
                ARM_Tower_Atomizer tower = (ARM_Tower_Atomizer)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.sub_space_refractor);
                tower.scrap_used += cost;
                tower.upgrade_sub_space_refractor = true;
                Close();
                tower.Play_Sfx("atomizer_upgrade_sub_space_refractor", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Atomizer cell 4. Confirm clears no_target_air on every shooter in shooter_list, which lets
    /// those shooters target air units.
    /// </summary>
    public void Upgrade_Targeting_Sensors()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 4;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_targeting_sensors"), Translator.Instance.Get_Text("upgrade_desc_targeting_sensors"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.targeting_sensors))
            {
                ARM_Tower_Atomizer tower = (ARM_Tower_Atomizer)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.targeting_sensors);
                tower.scrap_used += cost;
                tower.upgrade_targeting_sensors = true;
                foreach (ARM_Shooter s in tower.shooter_list)
                {
                    s.no_target_air = false;
                }
                tower.Play_Sfx("atomizer_upgrade_targeting_sensors", true);
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Atomizer cell 5. Confirm adds 15 to the damage of each shooter in shooter_list: a shooter at
    /// 40 goes to 55.
    /// </summary>
    public void Upgrade_Polarized_Dish()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 5;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_polarized_dish"), Translator.Instance.Get_Text("upgrade_desc_polarized_dish"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.polarized_dish))
            {
                ARM_Tower_Atomizer tower = (ARM_Tower_Atomizer)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.polarized_dish);
                tower.scrap_used += cost;
                tower.upgrade_polarized_dish = true;
                foreach (ARM_Shooter s in tower.shooter_list)
                {
                    s.damage += 15;
                }
                tower.Play_Sfx("atomizer_upgrade_polarized_dish", true);
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Microwave caster cell 3. The selection tap removes any range preview. Confirm sets mod_speed
    /// to 32.
    /// </summary>
    public void Upgrade_Targeting_Buffer()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 3;
        ARM_Tower_Microwave_Caster tower = (ARM_Tower_Microwave_Caster)(man.current_tower);
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_targeting_buffer"), Translator.Instance.Get_Text("upgrade_desc_targeting_buffer"));
            AudioController.Play("UI_click");
            tower.Hide_Range_Circle_Upgrade();
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.targeting_buffer))
            {
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.targeting_buffer);
                tower.scrap_used += cost;
                tower.upgrade_targeting_buffer = true;
                tower.mod_speed = 32.0f;

                Close();
                tower.Play_Sfx("microwave_caster_upgrade_targeting_buffer", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Microwave caster cell 4. Confirm sets mod_splash to 32 and sets the cast scale to 1.5 on
    /// each shooter that carries an ARM_Shooter_Microwave component. Shooters without that
    /// component are skipped.
    /// </summary>
    public void Upgrade_Enhanced_Refractor()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 4;
        ARM_Tower_Microwave_Caster tower = (ARM_Tower_Microwave_Caster)(man.current_tower);
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_enhanced_refractor"), Translator.Instance.Get_Text("upgrade_desc_enhanced_refractor"));
            AudioController.Play("UI_click");
            tower.Hide_Range_Circle_Upgrade();
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.enhanced_refractor))
            {
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.enhanced_refractor);
                tower.scrap_used += cost;
                tower.upgrade_enchanced_refractor = true;
                tower.mod_splash = 32.0f;
                foreach (ARM_Shooter s in tower.shooter_list)
                {
                    ARM_Shooter_Microwave microwave = s.GetComponent<ARM_Shooter_Microwave>();
                    if (microwave)
                        microwave.Set_Cast_Scale(1.5f);
                }
                Close();
                tower.Play_Sfx("microwave_caster_upgrade_enhanced_refractor", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Microwave caster cell 5. The preview adds 100. Confirm adds 100 to mod_range, so a range of
    /// 180 shows and then becomes 280.
    /// </summary>
    public void Upgrade_Orbital_Transmitter()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 5;
        ARM_Tower_Microwave_Caster tower = (ARM_Tower_Microwave_Caster)(man.current_tower);
        float add_range = 100.0f;

        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_orbital_transmitter"), Translator.Instance.Get_Text("upgrade_desc_orbital_transmitter"));
            AudioController.Play("UI_click");
            tower.Show_Range_Circle_Upgrade(tower.Get_Fire_Or_Deployment_Range() + add_range);
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.orbital_transmitter))
            {
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.orbital_transmitter);
                tower.scrap_used += cost;
                tower.upgrade_orbital_transmitter = true;
                tower.mod_range += add_range;
                Close();
                tower.Play_Sfx("microwave_caster_upgrade_orbital_transmitter", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Drone host cell 3. Confirm doubles the speed of every drone in trooper_list: 60 becomes 120.
    /// </summary>
    public void Upgrade_Microbatteries()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 3;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_microbatteries"), Translator.Instance.Get_Text("upgrade_desc_microbatteries"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.microbatteries))
            {
                ARM_Tower_Drone_Host tower = (ARM_Tower_Drone_Host)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.microbatteries);
                tower.scrap_used += cost;
                tower.upgrade_microbatteries = true;
                foreach (ARM_Drone d in tower.trooper_list)
                {
                    d.speed = d.speed * 2.0f;
                }
                tower.Play_Sfx("drone_host_upgrade_microbatteries", true);
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Drone host cell 4. Confirm sets mod_reload to -0.25. Once it is bought, Open offers hunters
    /// here.
    /// </summary>
    public void Upgrade_Targeting_Chips()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 4;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_targeting_chips"), Translator.Instance.Get_Text("upgrade_desc_targeting_chips"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.targeting_chips))
            {
                ARM_Tower_Drone_Host tower = (ARM_Tower_Drone_Host)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.targeting_chips);
                tower.scrap_used += cost;
                tower.upgrade_targeting_chips = true;
                tower.mod_reload = -0.25f;
                Close();
                tower.Play_Sfx("drone_host_upgrade_targeting_chips", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Drone host cell 5. Confirm sets mod_damage to 1.
    /// </summary>
    public void Upgrade_Hacked_Power_Chips()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 5;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_hacked_power_chips"), Translator.Instance.Get_Text("upgrade_desc_hacked_power_chips"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.hacked_power_chips))
            {
                ARM_Tower_Drone_Host tower = (ARM_Tower_Drone_Host)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.hacked_power_chips);
                tower.scrap_used += cost;
                tower.upgrade_hacked_power_chips = true;
                tower.mod_damage = 1.0f;
                Close();
                tower.Play_Sfx("drone_host_upgrade_hacked_power_chips", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Scavengers cell 3. Confirm subtracts 0.25 from mod_reload, so 0 becomes -0.25.
    /// </summary>
    public void Upgrade_Magnetic_Clamps()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 3;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_magnetic_clamps"), Translator.Instance.Get_Text("upgrade_desc_magnetic_clamps"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.magnetic_clamps))
            {
                ARM_Tower_Scavengers tower = (ARM_Tower_Scavengers)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.magnetic_clamps);
                tower.scrap_used += cost;
                tower.upgrade_magnetic_clamps = true;
                tower.mod_reload -= 0.25f;
                Close();
                tower.Play_Sfx("scavengers_upgrade_tag_gun", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Scavengers cell 4. It only marks the upgrade and records its cost.
    /// </summary>
    public void Upgrade_Detonation_Charges()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 4;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_detonation_charges"), Translator.Instance.Get_Text("upgrade_desc_detonation_charges"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.detonation_charges))
            {
                ARM_Tower_Scavengers tower = (ARM_Tower_Scavengers)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.detonation_charges);
                tower.scrap_used += cost;
                tower.upgrade_detonation_charges = true;
                Close();
                tower.Play_Sfx("scavengers_upgrade_detonation_charges", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Scavengers cell 5. Confirm adds 1 to mod_damage.
    /// </summary>
    public void Upgrade_Titanium_Cutters()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 5;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_titanium_cutters"), Translator.Instance.Get_Text("upgrade_desc_titanium_cutters"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.titanium_cutters))
            {
                ARM_Tower_Scavengers tower = (ARM_Tower_Scavengers)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.titanium_cutters);
                tower.scrap_used += cost;
                tower.upgrade_titanium_cutters = true;
                tower.mod_damage += 1.0f;
                Close();
                tower.Play_Sfx("scavengers_upgrade_titanium_cutters", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Hunters cell 3. Confirm adds 0.5 to mod_damage. Together with nail guns, a mod_damage of 0
    /// reaches 1.0.
    /// </summary>
    public void Upgrade_High_Power_Cutters()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 3;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_high_power_cutters"), Translator.Instance.Get_Text("upgrade_desc_high_power_cutters"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.high_power_cutters))
            {
                ARM_Tower_Hunters tower = (ARM_Tower_Hunters)(man.current_tower);
                tower.mod_damage += 0.5f;
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.high_power_cutters);
                tower.scrap_used += cost;
                tower.upgrade_high_power_cutters = true;
                tower.Play_Sfx("hunters_upgrade_high_power_cutters", true);
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Hunters cell 4. It adds 0.5 to mod_damage, the same amount as high power cutters.
    /// </summary>
    public void Upgrade_Nail_Guns()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 4;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_nail_guns"), Translator.Instance.Get_Text("upgrade_desc_nail_guns"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.nail_guns))
            {
                ARM_Tower_Hunters tower = (ARM_Tower_Hunters)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.nail_guns);
                tower.scrap_used += cost;
                tower.mod_damage += 0.5f;
                tower.upgrade_nail_guns = true;
                tower.Play_Sfx("hunters_upgrade_nail_guns", true);
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Hunters cell 5. It only marks the upgrade and records its cost.
    /// </summary>
    public void Upgrade_EMP_Detonators()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 5;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_EMP_detonators"), Translator.Instance.Get_Text("upgrade_desc_EMP_detonators"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.EMP_detonators))
            {
                ARM_Tower_Hunters tower = (ARM_Tower_Hunters)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.EMP_detonators);
                tower.scrap_used += cost;
                tower.upgrade_EMP_detonators = true;
                tower.Play_Sfx("hunters_upgrade_EMP_detonators", true);
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Science lab cell 3. Once it is bought, Open offers the EMP generator here.
    /// </summary>
    public void Upgrade_Bad_Insulation()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 3;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_bad_insulation"), Translator.Instance.Get_Text("upgrade_desc_bad_insulation"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.bad_insulation))
            {
                ARM_Tower_Science_Lab tower = (ARM_Tower_Science_Lab)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.bad_insulation);
                tower.scrap_used += cost;
                tower.upgrade_bad_insulation = true;
                Close();
                tower.Play_Sfx("science_lab_upgrade_bad_insulation", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Science lab cell 4. Confirm adds 4 to mod_damage.
    /// </summary>
    public void Upgrade_Ultra_Capacitor()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 4;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_ultra_capacitor"), Translator.Instance.Get_Text("upgrade_desc_ultra_capacitor"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.ultra_capacitor))
            {
                ARM_Tower_Science_Lab tower = (ARM_Tower_Science_Lab)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.ultra_capacitor);
                tower.scrap_used += cost;
                tower.upgrade_ultra_capacitor = true;
                tower.mod_damage += 4.0f;
                Close();
                tower.Play_Sfx("science_lab_upgrade_ultra_capacitor", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Science lab cell 5. Confirm sets max_chain to 3 after Close, then plays the sound.
    /// </summary>
    public void Upgrade_Modulator()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        int cell = 5;


        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_modulator"), Translator.Instance.Get_Text("upgrade_desc_modulator"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.modulator))
            {
                ARM_Tower_Science_Lab tower = (ARM_Tower_Science_Lab)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.modulator);
                tower.scrap_used += cost;
                tower.upgrade_modulator = true;

                Close();
                tower.max_chain = 3;
                tower.Play_Sfx("science_lab_upgrade_modulator", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Pulse cannon cell 3. Confirm sets mod_splash to 24.
    /// </summary>
    public void Upgrade_Magnetic_Condenser()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        int cell = 3;


        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_magnetic_condenser"), Translator.Instance.Get_Text("upgrade_desc_magnetic_condenser"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.magnetic_condenser))
            {
                ARM_Tower_Pulse_Cannon tower = (ARM_Tower_Pulse_Cannon)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.magnetic_condenser);
                tower.scrap_used += cost;
                tower.upgrade_magnetic_condenser = true;
                tower.mod_splash = 24.0f;
                Close();
                tower.Play_Sfx("pulse_cannon_upgrade_magnetic_condenser", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Pulse cannon cell 4. Confirm sets mod_damage to 5 outright.
    /// </summary>
    public void Upgrade_Transfusor()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        int cell = 4;


        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_transfusor"), Translator.Instance.Get_Text("upgrade_desc_transfusor"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.transfusor))
            {
                ARM_Tower_Pulse_Cannon tower = (ARM_Tower_Pulse_Cannon)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.transfusor);
                tower.scrap_used += cost;
                tower.mod_damage = 5.0f;
                tower.upgrade_transfusor = true;
                Close();
                tower.Play_Sfx("pulse_cannon_upgrade_transfusor", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Pulse cannon cell 5. Confirm sets mod_reload to -0.5.
    /// </summary>
    public void Upgrade_Particle_Matrix()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        int cell = 5;


        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_particle_matrix"), Translator.Instance.Get_Text("upgrade_desc_particle_matrix"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.particle_matrix))
            {
                ARM_Tower_Pulse_Cannon tower = (ARM_Tower_Pulse_Cannon)(man.current_tower);
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.particle_matrix);
                tower.scrap_used += cost;
                tower.upgrade_particle_matrix = true;
                tower.mod_reload = -0.5f;
                Close();
                tower.Play_Sfx("pulse_cannon_upgrade_particle_matrix", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// EMP generator cell 3. The selection tap removes any range preview. Confirm sets mod_reload
    /// to -0.5.
    /// </summary>
    public void Upgrade_Pulse_Aligner()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 3;
        ARM_Tower_EMP_Generator tower = (ARM_Tower_EMP_Generator)(man.current_tower);
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_pulse_aligner"), Translator.Instance.Get_Text("upgrade_desc_pulse_aligner"));
            AudioController.Play("UI_click");
            tower.Hide_Range_Circle_Upgrade();
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.pulse_aligner))
            {
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.pulse_aligner);
                tower.scrap_used += cost;
                tower.upgrade_pulse_aligner = true;
                tower.mod_reload = -0.5f;

                Close();
                tower.Play_Sfx("EMP_generator_upgrade_pulse_aligner", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// EMP generator cell 4. The preview adds 64 to the range. Confirm sets mod_reload to 0.5 and
    /// mod_range to 64.
    /// </summary>
    public void Upgrade_Auxiliary_Generator()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 4;
        ARM_Tower_EMP_Generator tower = (ARM_Tower_EMP_Generator)(man.current_tower);
        float add_range = 64.0f;

        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_auxiliary_generator"), Translator.Instance.Get_Text("upgrade_desc_auxiliary_generator"));
            AudioController.Play("UI_click");
            tower.Show_Range_Circle_Upgrade(tower.Get_Fire_Or_Deployment_Range() + add_range);
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.auxiliary_generator))
            {
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.auxiliary_generator);
                tower.scrap_used += cost;
                tower.upgrade_auxiliary_generator = true;
                tower.mod_reload = 0.5f;
                tower.mod_range = add_range;


                Close();
                tower.Play_Sfx("EMP_generator_upgrade_auxiliary_generator", true);
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// EMP generator cell 5. Confirm sets mod_stun to 0.5.
    /// </summary>
    public void Upgrade_Overcharge()
    {
        Game_Manager man = Game_Manager.Get_Instance();

        int cell = 5;
        ARM_Tower_EMP_Generator tower = (ARM_Tower_EMP_Generator)(man.current_tower);
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("upgrade_overcharge"), Translator.Instance.Get_Text("upgrade_desc_overcharge"));
            AudioController.Play("UI_click");
            tower.Hide_Range_Circle_Upgrade();
        }
        else
        {
            if (man.Build_Upgrade(Upgrade_Type.overcharge))
            {
                int cost = ARM_Vars.Get_Instance().Get_Upgrade_Cost_By_Type(Upgrade_Type.overcharge);
                tower.scrap_used += cost;
                tower.upgrade_overcharge = true;
                tower.mod_stun = 0.5f;

                tower.Play_Sfx("EMP_generator_upgrade_overcharge", true);
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Turns a depot into an outpost from depot cell 3. It passes the depot's scrap_used and no
    /// override. There is no shop gate.
    /// </summary>
    public void Upgrade_Outpost()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        int cell = 3;

        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("tower_outpost"), Translator.Instance.Get_Text("tower_transform_outpost"));
            AudioController.Play("UI_click");
        }
        else
        {
            // The crew is read before Build_Tower and written to current_tower afterwards, so the
            // outpost starts with the depot's crew.
            int crew = man.current_tower.crew;
            if (man.Build_Tower(Building_Type.outpost, man.current_tower.scrap_used, -1))
            {
                man.current_tower.crew = crew; // use the same crew which was already in the depot
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Turns an outpost into a perimeter defense from cell 4. On mobile without the military pack,
    /// confirm pauses the game, opens the purchase dialog and returns. The menu and the selection
    /// stay as they are.
    /// </summary>
    public void Upgrade_Perimeter_Defense()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 4;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("tower_perimeter_defense"), Translator.Instance.Get_Text("tower_transform_perimeter_defense"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (is_mobile && ARM_Vars.Get_Instance().shop_items.unlocked_military_pack == false)
            {
                man.Pause_Animations(); // purchasing a pack pauses the game
                man.GUI_ingame.Open_Purchase_Dialog("military_tower_pack", true);
                return;
            }

            // Only scrap_used is passed on. The crew is not copied for this transform.
            if (man.Build_Tower(Building_Type.perimeter_defense, man.current_tower.scrap_used, -1))
            {
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Turns a perimeter defense into a missile tower from cell 3. It is gated by the military
    /// pack.
    /// </summary>
    public void Upgrade_Missile_Tower()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 3;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("tower_missile_tower"), Translator.Instance.Get_Text("tower_transform_missile_tower"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (is_mobile && ARM_Vars.Get_Instance().shop_items.unlocked_military_pack == false) 
            {
                man.Pause_Animations(); // purchasing a pack pauses the game
                man.GUI_ingame.Open_Purchase_Dialog("military_tower_pack", true);
                return;
            }

            if (man.Build_Tower(Building_Type.missile_tower, man.current_tower.scrap_used, -1))
            {
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Turns a sniper tower into a gauss tower from cell 4. It is gated by the military pack.
    /// </summary>
    public void Upgrade_Gauss_Tower()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 4;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("tower_gauss_tower"), Translator.Instance.Get_Text("tower_transform_gauss_tower"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (is_mobile && ARM_Vars.Get_Instance().shop_items.unlocked_military_pack == false)
            {
                man.Pause_Animations(); // purchasing a pack pauses the game
                man.GUI_ingame.Open_Purchase_Dialog("military_tower_pack", true);
                return;
            }
            if (man.Build_Tower(Building_Type.gauss_tower, man.current_tower.scrap_used, -1))
            {
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Turns an outpost into a sniper tower from cell 3. It is gated by the military pack.
    /// </summary>
    public void Upgrade_Sniper_Tower()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 3;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("tower_sniper_tower"), Translator.Instance.Get_Text("tower_transform_sniper_tower"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (is_mobile && ARM_Vars.Get_Instance().shop_items.unlocked_military_pack == false) 
            {
                man.Pause_Animations(); // purchasing a pack pauses the game
                man.GUI_ingame.Open_Purchase_Dialog("military_tower_pack", true);
                return;
            }

            if (man.Build_Tower(Building_Type.sniper_tower, man.current_tower.scrap_used, -1))
            {
                man.current_tower.crew = 2; // upgrades to a 2 man crew, else low damage
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    

    /// <summary>
    /// Railgunners are offered in cell 1 of an empty plot and in cell 3 of a sniper tower, so the
    /// cell to check follows the current tower type. This matches where Open places the icon.
    /// </summary>
    public void Upgrade_Railgunners()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        int cell = 3;
        if (man.current_tower.type == Building_Type.empty) cell = 1;


        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("tower_railgunners"), Translator.Instance.Get_Text("tower_transform_railgunners"));
            AudioController.Play("UI_click");
        }
        else
        {
            // Railgunners use the hitech pack gate, the same flag Open uses for their marker.
            if (is_mobile && ARM_Vars.Get_Instance().shop_items.unlocked_hitech_pack == false)
            {
                man.Pause_Animations(); // purchasing a pack pauses the game
                man.GUI_ingame.Open_Purchase_Dialog("hitech_tower_pack", true);
                return;
            }

            // The crew of the current tower, the sniper tower or the empty plot, is copied onto
            // the new railgunners.
            int crew = man.current_tower.crew;
            if (man.Build_Tower(Building_Type.railgunners, man.current_tower.scrap_used, -1))
            {
                man.current_tower.crew = crew;
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Turns a perimeter defense into AT infantry from cell 5. It keeps the crew and is gated by
    /// the military pack.
    /// </summary>
    public void Upgrade_AT_Infantry()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        int cell = 5;


        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("tower_AT_infantry"), Translator.Instance.Get_Text("tower_transform_AT_infantry"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (is_mobile && ARM_Vars.Get_Instance().shop_items.unlocked_military_pack == false)
            {
                man.Pause_Animations(); // purchasing a pack pauses the game
                man.GUI_ingame.Open_Purchase_Dialog("military_tower_pack", true);
                return;
            }

            int crew = man.current_tower.crew;
            if (man.Build_Tower(Building_Type.AT_infantry, man.current_tower.scrap_used, -1))
            {
                man.current_tower.crew = crew;
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Turns a depot into barracks from cell 5. There is no shop gate. After the build it copies
    /// the crew, creates marine troopers and activates them. The selection tap also fires a
    /// tutorial hook.
    /// </summary>
    public void Upgrade_Barracks()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 5;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("tower_barracks"), Translator.Instance.Get_Text("tower_transform_barracks"));
            AudioController.Play("UI_click");
            if (man.GUI_ingame)
            {
                man.GUI_ingame.Tutorial_Trigger("transform", "barracks");
            }
        }
        else
        {
            int crew = man.current_tower.crew;
            if (man.Build_Tower(Building_Type.barracks, man.current_tower.scrap_used, -1))
            {
                man.current_tower.crew = crew;
                // Troopers are created after the crew is copied, and only then activated.
                man.current_tower.Create_Troopers(man.current_tower, "trooper_marine");
                man.current_tower.Activate_Troopers();
                Close();
                if (man.GUI_ingame)
                {
                    man.GUI_ingame.Tutorial_Trigger("transform_confirm", "barracks");
                }
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Turns barracks into an armoury from cell 4. It keeps the crew, creates sentinel troopers and
    /// activates them.
    /// </summary>
    public void Upgrade_Armoury()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 4;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("tower_armoury"), Translator.Instance.Get_Text("tower_transform_armoury"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (is_mobile && ARM_Vars.Get_Instance().shop_items.unlocked_military_pack == false)
            {
                man.Pause_Animations(); // purchasing a pack pauses the game
                man.GUI_ingame.Open_Purchase_Dialog("military_tower_pack", true);
                return;
            }

            int crew = man.current_tower.crew;
            if (man.Build_Tower(Building_Type.armoury, man.current_tower.scrap_used, -1))
            {
                man.current_tower.crew = crew;

                man.current_tower.Create_Troopers(man.current_tower, "trooper_sentinel");
                man.current_tower.Activate_Troopers();
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Turns an armoury into spec ops marines from cell 3. After the build it destroys every
    /// trooper object in the new current tower's trooper_list, then creates and activates spec op
    /// troopers.
    /// </summary>
    public void Upgrade_Spec_Ops_Marines()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        int cell = 3;


        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("tower_spec_ops_marines"), Translator.Instance.Get_Text("tower_transform_spec_ops_marines"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (is_mobile && ARM_Vars.Get_Instance().shop_items.unlocked_military_pack == false)
            {
                man.Pause_Animations(); // purchasing a pack pauses the game
                man.GUI_ingame.Open_Purchase_Dialog("military_tower_pack", true);
                return;
            }

            int crew = man.current_tower.crew;
            if (man.Build_Tower(Building_Type.spec_ops_marines, man.current_tower.scrap_used, -1))
            {
                man.current_tower.crew = crew;

                foreach (ARM_Trooper trooper in man.current_tower.trooper_list)
                {
                    // Destroy only marks each GameObject for removal at the end of the frame. The
                    // list itself is not cleared here.
                    Destroy(trooper.gameObject);
                }

                man.current_tower.Create_Troopers(man.current_tower, "trooper_spec_op");
                man.current_tower.Activate_Troopers();


                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Turns an armoury into a heavy armoury from cell 4. It keeps the crew and creates heavy
    /// marine troopers.
    /// </summary>
    public void Upgrade_Heavy_Armoury()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 4;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("tower_heavy_armoury"), Translator.Instance.Get_Text("tower_transform_heavy_armoury"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (is_mobile && ARM_Vars.Get_Instance().shop_items.unlocked_military_pack == false)
            {
                man.Pause_Animations(); // purchasing a pack pauses the game
                man.GUI_ingame.Open_Purchase_Dialog("military_tower_pack", true);
                return;
            }

            int crew = man.current_tower.crew;
            if (man.Build_Tower(Building_Type.heavy_armoury, man.current_tower.scrap_used, -1))
            {
                man.current_tower.crew = crew;

                man.current_tower.Create_Troopers(man.current_tower, "trooper_heavy_marine");
                man.current_tower.Activate_Troopers();

                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Turns barracks into an exo factory from cell 3. The crew is set to 1 instead of copied
    /// before the troopers are created.
    /// </summary>
    public void Upgrade_Exo_Factory()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 3;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("tower_exo_factory"), Translator.Instance.Get_Text("tower_transform_exo_factory"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (is_mobile && ARM_Vars.Get_Instance().shop_items.unlocked_military_pack == false) 
            {
                man.Pause_Animations(); // purchasing a pack pauses the game
                man.GUI_ingame.Open_Purchase_Dialog("military_tower_pack", true);
                return;
            }

            if (man.Build_Tower(Building_Type.exo_factory, man.current_tower.scrap_used, -1))
            {
                man.current_tower.crew = 1; // EXO MARINE IS NOT TROOPER BASED data counter

                man.current_tower.Create_Troopers(man.current_tower, "trooper_exo_marine");
                man.current_tower.Activate_Troopers();
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }



    ///// TECH GROUP


    public void Tech_Lab()
    {
        // Cell 3 of an empty plot. It builds a tech lab with no shop gate and no crew change.
        Game_Manager man = Game_Manager.Get_Instance();
        int cell = 3;


        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("tower_tech_lab"), Translator.Instance.Get_Text("tower_desc_tech_lab"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (man.Build_Tower(Building_Type.tech_lab, man.current_tower.scrap_used, -1))
            {
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Turns a tech lab into a satellite uplink from cell 3. It is gated by the technology pack,
    /// and crew is set to 1.
    /// </summary>
    public void Upgrade_Satellite_Uplink()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        int cell = 3;


        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("tower_satellite_uplink"), Translator.Instance.Get_Text("tower_transform_satellite_uplink"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (is_mobile && ARM_Vars.Get_Instance().shop_items.unlocked_technology_pack == false)
            {
                man.Pause_Animations(); // purchasing a pack pauses the game
                man.GUI_ingame.Open_Purchase_Dialog("technology_tower_pack", true);
                return;
            }

            if (man.Build_Tower(Building_Type.satellite_uplink, man.current_tower.scrap_used, -1))
            {
                man.current_tower.crew = 1; // no troopers
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Turns a satellite uplink into an atomizer from cell 4. Crew is set to 1.
    /// </summary>
    public void Upgrade_Atomizer()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 4;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("tower_atomizer"), Translator.Instance.Get_Text("tower_transform_atomizer"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (is_mobile && ARM_Vars.Get_Instance().shop_items.unlocked_technology_pack == false)
            {
                man.Pause_Animations(); // purchasing a pack pauses the game
                man.GUI_ingame.Open_Purchase_Dialog("technology_tower_pack", true);
                return;
            }

            if (man.Build_Tower(Building_Type.atomizer, man.current_tower.scrap_used, -1))
            {
                man.current_tower.crew = 1; // no troopers
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Turns a satellite uplink into a microwave caster from cell 3. Crew is set to 1.
    /// </summary>
    public void Upgrade_Microwave_Caster()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        int cell = 3;

        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("tower_microwave_caster"), Translator.Instance.Get_Text("tower_transform_microwave_caster"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (is_mobile && ARM_Vars.Get_Instance().shop_items.unlocked_technology_pack == false)
            {
                man.Pause_Animations(); // purchasing a pack pauses the game
                man.GUI_ingame.Open_Purchase_Dialog("technology_tower_pack", true);
                return;
            }

            if (man.Build_Tower(Building_Type.microwave_caster, man.current_tower.scrap_used, -1))
            {
                man.current_tower.crew = 1; // no troopers
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Drone host is offered in cell 4 of a tech lab, scavengers or hunters. A tech lab passes its
    /// scrap_used and -1 as it is.
    /// </summary>
    public void Upgrade_Drone_Host()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        
        int cell = 4;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("tower_drone_host"), Translator.Instance.Get_Text("tower_transform_drone_host"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (is_mobile && ARM_Vars.Get_Instance().shop_items.unlocked_technology_pack == false)
            {
                man.Pause_Animations(); // purchasing a pack pauses the game
                man.GUI_ingame.Open_Purchase_Dialog("technology_tower_pack", true);
                return;
            }

            int override_scrap = -1;
            int scrap_used = man.current_tower.scrap_used;

            // Scavengers or hunters reverting to a drone host pass override 50 and take 50 off
            // scrap_used. A hunters tower with scrap_used 420 builds the drone host with 370.
            if (man.current_tower.type == Building_Type.hunters || man.current_tower.type == Building_Type.scavengers)
            {
                override_scrap = 50; // cost to revert 
                scrap_used = scrap_used - 50;       // remove cost of original tower
            }

            if (man.Build_Tower(Building_Type.drone_host, scrap_used, override_scrap))
            {
                man.current_tower.crew = 1; // always keep it at 1, else will have auto-created d. barrels
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Scavengers are offered in cell 3 of a drone host or of hunters. The scrap values are read
    /// before the tap test but changed only on confirm.
    /// </summary>
    public void Upgrade_Scavengers()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        int cell = 3;
        int override_scrap = -1;
        int scrap_used = man.current_tower.scrap_used;


        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("tower_scavengers"), Translator.Instance.Get_Text("tower_transform_scavengers"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (is_mobile && ARM_Vars.Get_Instance().shop_items.unlocked_technology_pack == false)
            {
                man.Pause_Animations(); // purchasing a pack pauses the game
                man.GUI_ingame.Open_Purchase_Dialog("technology_tower_pack", true);
                return;
            }

            // Only hunters get the revert price. A drone host passes its full scrap_used and -1.
            if (man.current_tower.type == Building_Type.hunters)
            {
                override_scrap = 50; // cost to revert 
                scrap_used = scrap_used - 50;         // remove cost of original tower
            }

            if (man.Build_Tower(Building_Type.scavengers, scrap_used, override_scrap))
            {
                man.current_tower.crew = 1; // always keep it at 1, else will have auto-created d. barrels
                Close();
                // The build sound plays after Close, and only when the build succeeds.
                AudioController.Play("scavengers_build");
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

   

    /// <summary>
    /// Hunters sit in cell 4 of a drone host but in cell 3 of scavengers, so the cell follows the
    /// current type to match Open.
    /// </summary>
    public void Upgrade_Hunters()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        int cell = 4;
        if (man.current_tower.type == Building_Type.scavengers) cell = 3;
        int override_scrap = -1;
        int scrap_used = man.current_tower.scrap_used;

        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("tower_hunters"), Translator.Instance.Get_Text("tower_transform_hunters"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (is_mobile && ARM_Vars.Get_Instance().shop_items.unlocked_technology_pack == false) 
            {
                man.Pause_Animations(); // purchasing a pack pauses the game
                man.GUI_ingame.Open_Purchase_Dialog("technology_tower_pack", true);
                return;
            }

            // Reverting from scavengers passes 50 as the override and 50 less scrap: 300 becomes
            // 250.
            if (man.current_tower.type == Building_Type.scavengers)
            {
                override_scrap = 50; // cost to revert 
                scrap_used = scrap_used - 50;         // remove cost of original tower
            }

            if (man.Build_Tower(Building_Type.hunters, scrap_used, override_scrap))
            {
                man.current_tower.crew = 1; // always keep it at 1, else will have auto-created d. barrels
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Turns a tech lab into a science lab from cell 5. It is gated by the technology pack.
    /// </summary>
    public void Upgrade_Science_Lab()
    {
        Game_Manager man = Game_Manager.Get_Instance();
       
        int cell = 5;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("tower_science_lab"), Translator.Instance.Get_Text("tower_transform_science_lab"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (is_mobile && ARM_Vars.Get_Instance().shop_items.unlocked_technology_pack == false) 
            {
                man.Pause_Animations(); // purchasing a pack pauses the game
                man.GUI_ingame.Open_Purchase_Dialog("technology_tower_pack", true);
                return;
            }
            // mod_range is read before the build and written to the new tower, so the radar's
            // extra 150 range carries over.
            float range = man.current_tower.mod_range;
            if (man.Build_Tower(Building_Type.science_lab, man.current_tower.scrap_used, -1))
            {
                man.current_tower.crew = 1; // no troopers
                man.current_tower.mod_range = range; // preserve radar range upgrade
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// The pulse cannon sits in cell 2 of an empty plot and in cell 5 of a science lab. It is gated
    /// by the hitech pack, and crew is set to 1.
    /// </summary>
    public void Upgrade_Pulse_Cannon()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        int cell = 5;
        if (man.current_tower.type == Building_Type.empty) cell = 2;
        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("tower_pulse_cannon"), Translator.Instance.Get_Text("tower_transform_pulse_cannon"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (is_mobile && ARM_Vars.Get_Instance().shop_items.unlocked_hitech_pack == false)
            {
                man.Pause_Animations(); // purchasing a pack pauses the game
                man.GUI_ingame.Open_Purchase_Dialog("hitech_tower_pack", true);
                return;
            }

            if (man.Build_Tower(Building_Type.pulse_cannon, man.current_tower.scrap_used, -1))
            {
                man.current_tower.crew = 1;
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Turns a science lab into an EMP generator from cell 3. It is gated by the hitech pack, and
    /// crew is set to 1.
    /// </summary>
    public void Upgrade_EMP_Generator()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        int cell = 3;


        if (icon_selected.activeSelf == false || selected_cell != cell)
        {
            icon_selected.SetActive(true);
            icon_selected.transform.position = go_cell[cell].transform.position;
            selected_cell = cell;
            man.GUI_ingame.Refresh_Details_Window(Translator.Instance.Get_Text("tower_EMP_generator"), Translator.Instance.Get_Text("tower_transform_EMP_generator"));
            AudioController.Play("UI_click");
        }
        else
        {
            if (is_mobile && ARM_Vars.Get_Instance().shop_items.unlocked_hitech_pack == false)
            {
                man.Pause_Animations(); // purchasing a pack pauses the game
                man.GUI_ingame.Open_Purchase_Dialog("hitech_tower_pack", true);
                return;
            }

            if (man.Build_Tower(Building_Type.EMP_generator, man.current_tower.scrap_used, -1))
            {
                man.current_tower.crew = 1;
                Close();
            }
            else
            {
                AudioController.Play("UI_fail");
            }
        }
    }

    /// <summary>
    /// Acts on a single tap with no two-tap step. It starts the tower's waypoint audio, sets the
    /// manager's setting_waypoint flag, shows the HUD prompt, fires the tutorial hook and closes
    /// the menu.
    /// </summary>
    public void Set_Waypoint()
    {
        Game_Manager man = Game_Manager.Get_Instance();
        man.current_tower.Audio_Waypoint_Start();
        man.setting_waypoint = true;
        man.text_HUD.GetComponent<tk2dTextMesh>().text = Translator.Instance.Get_Text("ingame_tap_new_waypoint");
        man.text_HUD.SetActive(true);

        if (man.GUI_ingame)
        {
            man.GUI_ingame.Tutorial_Trigger("waypoint", string.Empty);
        }

        Close();
    }

    /// <summary>
    /// Called by Open after Activate_Cells. If the tower forbids demolishing, cell 1 is switched
    /// back off. Otherwise the demolish icon is placed at pos, which Open sets to cell 1.
    /// </summary>
    public void Set_Demolish(ARM_Tower parent_tower, Vector3 pos)
    {
        if (parent_tower.disable_demolish)
        {
            go_cell[1].SetActive(false);
            return;
        }

        icon_demolish.transform.position = pos;
        icon_demolish.SetActive(true);
    }

    /// <summary>
    /// Only logs a fixed message. It has no effect on the menu.
    /// </summary>
    public void Uncatched()
    {
        Log.Message("Clickety click");
    }
}
