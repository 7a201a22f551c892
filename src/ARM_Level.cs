/*
 * Runs one tower-defence level: Start gathers the tagged waypoints, towers and entry points and
 * links the waypoints into routes, and Load_Waves reads the wave script into wave_list. Next_Wave
 * copies a wave's timing and value settings into the level's counters. Update then spawns each
 * wave item when its delay runs out, counts down to the next wave and calls Victory once the last
 * wave is cleared. Spawned robots go into robot_list, which the range and target queries scan for
 * towers, troopers and missiles. current_wave is 1-based and shared by all of these, so
 * wave_list[current_wave - 1] is the running wave and wave_list[current_wave] the upcoming one.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using System.IO;
using System.Globalization;
using tk2dRuntime.TileMap;

public class ARM_Level : MonoBehaviour {

    /// <summary>
    /// Number of waves started so far. It is 0 until the first Next_Wave call, and Update skips all
    /// wave logic while it is 0.
    /// </summary>
    public int current_wave;
    public bool running;
    public bool wave_done;
    public bool level_complete = false;
    /// <summary>
    /// Seconds left before the next-wave countdown and entry-point preview start; set from the
    /// running wave's delay.
    /// </summary>
    public float current_delay;
    public int start_life = 20;
    public int start_scrap;

    /// <summary>
    /// Bonus value that falls linearly from max_value toward 0 while the wave timer runs; Update
    /// recomputes it each frame.
    /// </summary>
    public float current_value;
    public float max_value;
    public float current_wave_timer;
    /// <summary>
    /// Seconds to wait after current_delay expires before the wave bar starts counting; it is 1
    /// when the wave gives no positive value.
    /// </summary>
    public float current_pre_wave_timer;
    public float wave_timer;
    public float level_timer;
    public int manual_level_num = -1;

    /// <summary>
    /// Every tagged waypoint, in the order the scene search returned them, with no route ordering.
    /// </summary>
    public List<Waypoint> waypoint_list = new List<Waypoint>();
    /// <summary>
    /// All resolved routes appended one after another, each beginning with its start waypoint;
    /// path[0] is the fallback spawn point.
    /// </summary>
    public List<Waypoint> path = new List<Waypoint>();
    public List<ARM_Robot> robot_list = new List<ARM_Robot>();
    public List<ARM_Tower> tower_list = new List<ARM_Tower>();
    public List<ARM_Trooper> trooper_list = new List<ARM_Trooper>();
    public List<ARM_Wave> wave_list = new List<ARM_Wave>();
    public List<ARM_Entry_Point> entry_point_list = new List<ARM_Entry_Point>();


	// Use this for initialization
	void Start () {
        // Fewer than two waypoints returns at once, so tower_list and entry_point_list stay empty
        // and path is never built.
        Log.Message("ARM_Level::Start()");
        GameObject[] wps = GameObject.FindGameObjectsWithTag("Waypoint");
        if (wps.Length < 2) {
            Log.Error("Unable to find waypoints!");
            return;
        }
        Log.Message("Found "+wps.Length+" waypoints");
        foreach (GameObject wp_go in wps) {
            Waypoint wp = wp_go.GetComponent<Waypoint>();
            waypoint_list.Add(wp);
        }
        // Must run before any spawn, because Get_Start_Point_By_Id reads path[0].
        Resolve_Waypoint_Order();

        level_complete = false;

        GameObject[] towers = GameObject.FindGameObjectsWithTag("Tower");
        Log.Message("Found " + towers.Length + " towers");
        foreach (GameObject go in towers) {
            Log.Message(go.ToString(), go);
            ARM_Tower tower = go.GetComponent<ARM_Tower>();
            if (tower == null) {
                Log.Error("Found tower with no ARM_Tower (or derived) component ");
            }
            tower_list.Add(tower);
        }


        // Entry points start hidden; Show_Entry_Points reveals only those with robots queued in
        // the upcoming wave.
        ARM_Entry_Point[] entry_points = FindObjectsOfType(typeof(ARM_Entry_Point)) as ARM_Entry_Point[];

        foreach (ARM_Entry_Point e in entry_points) {
            e.Hide();
            entry_point_list.Add(e);
        }

        Log.Message("Found "+entry_points.Length+" entry points");

	}

    /// <summary>
    /// Called when the pre-wave delay expires. It shows an entry point only if the upcoming wave
    /// has at least one item for it. Entry points with an empty id count every item, so they always
    /// show when that wave is not empty.
    /// </summary>
    public void Show_Entry_Points() {
        foreach(ARM_Entry_Point entry in entry_point_list) {
            List<Robot_Wave_Item> info_list = Get_Robot_List_By_Entry_Point(entry);
            Log.Message("Entry point " + entry.entry_point_name + " has " + info_list.Count+" items");
            if(info_list.Count > 0) {
                entry.Show();
            }
        }
    }

    public bool Next_Wave() {
        Log.Message("ARM_Level::Next_Wave()");
        // Advances only while an unstarted wave remains. With 3 waves and current_wave 2, the test
        // 2 <= 2 passes, current_wave becomes 3 and wave_list[2] loads. With current_wave 3 the
        // method marks the level complete and returns false.
        if (current_wave <= wave_list.Count - 1) {
            current_wave++;
            Log.Message("Wave " + current_wave+", items in wave: " + wave_list[current_wave - 1].wave_item_list.Count);

            ARM_Wave wave = wave_list[current_wave - 1];

            // Zero or negative script values are stored as 0, and 0 turns off the matching
            // countdown in Update.
            if (wave.delay > 0f) {
                current_delay = wave.delay;
            } else {
                current_delay = 0f;
            }
            if (wave.wave_timer > 0f) {
                current_wave_timer = wave.wave_timer;
                this.wave_timer = wave.wave_timer;
            } else {
                this.current_wave_timer = 0f;
                this.wave_timer = 0f;
            }
            // A missing pre_wave_timer still gives a one-second pause before the wave bar counts.
            if (wave.pre_wave_timer > 0f) {
                current_pre_wave_timer = wave.pre_wave_timer;
            } else {
                current_pre_wave_timer = 1f;
            }

            if (wave.value > 0f) {
                max_value = wave.value;
            } else {
                max_value = 0f;
            }
            // The value bar starts full for each new wave.
            current_value = max_value;

            if (wave.music.Length > 0) {
                AudioController.PlayMusic(wave.music);
            }

            // Previews from the previous countdown are hidden again once the wave begins.
            foreach(ARM_Entry_Point entry in entry_point_list) {
                entry.Hide();
            }
            wave_done = false;
            return true;
        }
        Log.Message("Level complete");
        level_complete = true;
        return false;
    }


    /// <summary>
    /// Builds wave_list from the text resource wave_data/wave_data_&lt;level_id&gt;. It returns
    /// false only when that resource cannot be loaded. Waves are appended to wave_list, so calling
    /// it twice doubles the waves.
    /// </summary>
    public bool Load_Waves() {


        StringReader reader = null;

        ARM_Vars vars = ARM_Vars.Get_Instance();
        string wave_resource_name = "wave_data/wave_data_" + vars.current_map_item.level_id;
        TextAsset wave_asset = (TextAsset)Resources.Load(wave_resource_name, typeof(TextAsset));
        if (wave_asset == null) {
            Log.Error("Unable to read " + wave_resource_name + ".txt");
            return false;
        } else {
            reader = new StringReader(wave_asset.text);
            if (reader == null) {
                Log.Error("Unable to read " + wave_resource_name + ".txt");
                return false;
            }
        }

        string line;
        ARM_Wave wave = null;

        bool comment_block = false;
        string entry_point_id =string.Empty;


        while ((line = reader.ReadLine()) != null) {
            if (line == "/*") {
                comment_block = true;
                continue;
            } else if (line == "*/") {
                comment_block = false;
                continue;
            } else if (line.Length > 1 && line[0] == '/' && line[1] == '/') {
                continue;
            }
            if (!comment_block) {
                // Each [WAVE] clears the entry point, so items with no entry_point_id line in
                // their wave get an empty id and spawn at path[0].
                if (line == "[WAVE]") {
                    wave = new ARM_Wave();
                    wave.wave_item_list = new List<Wave_Item>();
                    wave_list.Add(wave);
                    entry_point_id = string.Empty;
                    continue;
                } else if(line.Length > 3) {
                    string[] values = line.Split(',');
                    // "a,2.5" becomes robot "a" spawning 2.5 seconds after the wave starts. All
                    // item delays count from the wave start, not from the item before.
                    if (values.Length == 2) {
                        Wave_Item item = new Wave_Item();
                        item.robot = values[0];
                        // A failed TryParse leaves the delay at 0, so the robot spawns on the
                        // first frame of its wave.
                        float.TryParse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out item.delay);
                        item.entry_point_id = entry_point_id;
                        wave.wave_item_list.Add(item);
                    } else {
                        // Only tried when the line does not split into exactly two comma parts. A
                        // line with an extra comma is then split on '=', and if that gives no two
                        // parts it is dropped.
                        values = line.Split('=');
                        if (values.Length == 2) {
                            if (values[0] == "delay") {
                                float.TryParse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out wave.delay);
                            } else if (values[0] == "value") {
                                float.TryParse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out wave.value);
                            } else if (values[0] == "pre_wave_timer") {
                                float.TryParse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out wave.pre_wave_timer);
                            } else if (values[0] == "wave_timer") {
                                float.TryParse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out wave.wave_timer);
                            } else if (values[0] == "music") {
                                wave.music = values[1];
                            } else if(values[0] == "entry_point_id") {
                                // Applies to every later item in the same wave until another
                                // entry_point_id line or the next [WAVE].
                                entry_point_id = values[1];
                            }
                        }
                    }
                }

            }
        }

        Log.Message("Loaded " + wave_resource_name + ".txt with " + wave_list.Count + " waves");
        return true;
    }





    /// <summary>
    /// For each start waypoint, builds one route by walking greedily to the nearest allowed
    /// waypoint. It sets each node's next_waypoint and length and appends the nodes to path.
    /// Missing start or end flags are logged but do not stop the method.
    /// </summary>
    public void Resolve_Waypoint_Order() {
        int start_count = 0;
        int end_count = 0;
        List<string> start_id_list = new List<string>();
        for (int i = 0; i < waypoint_list.Count; i++) {
            Waypoint wp = waypoint_list[i];
            if (wp.start) {
                start_count++;
                start_id_list.Add(wp.id);
            }
            if (wp.end) {
                end_count++;
            }
        }
        if (start_count < 1) {
            Log.Error("At least one waypoint must be set as start point!");
        }
        if (end_count < 1) {
            Log.Error("At least one waypoint must be set as end point!");
        }

        List<Waypoint> working_list = new List<Waypoint>();


        // One pass per start waypoint, using its id as the route id.
        for (int path_cycle = 0; path_cycle < start_count; path_cycle++) {
            string path_id = start_id_list[path_cycle];
            Log.Message("Resolving route " + path_id);
            working_list.Clear();
            int removed = 0;
            for (int i = 0; i < waypoint_list.Count; i++) {
                Waypoint wp = waypoint_list[i];
                bool valid = true;
                // A waypoint belongs to this route if its id matches or is empty. Waypoints with
                // empty ids are candidates in every route, and an empty route id admits every
                // waypoint.
                if (path_id != string.Empty && wp.id != string.Empty) {
                    if (wp.id != path_id) {
                        removed++;
                        valid = false;
                    }
                }
                if (valid) {
                    working_list.Add(wp);
                }
            }
            Log.Message("Ignoring " + removed + " nodes for path " + path_id + " iteration");
            string node_names = string.Empty;
            foreach (Waypoint wp in working_list) {
                node_names += string.Empty + wp.name + ",";
            }
            Log.Message("Route nodes for " + path_id + " is: " + node_names);



            // Takes the first waypoint flagged start among the candidates. That is the route's own
            // start unless the route id is empty, when it may be a different start.
            Waypoint current = null;
            for (int i = 0; i < working_list.Count; i++) {
                Waypoint wp = working_list[i];
                if (wp.start) {
                    path_id = wp.id;
                    path.Add(wp);
                    working_list.Remove(wp);
                    current = wp;
                    break;
                }
            }
            int count = working_list.Count;
            // The loop runs at most once per remaining candidate, because each step removes the
            // chosen waypoint.
            for (int j = 0; j < count; j++) {
                int closest_index = -1;
                float closest_dist = 9999f;
                // Nearest-neighbour search; only candidates closer than 9999 units can be picked.
                for (int i = 0; i < working_list.Count; i++) {
                    Waypoint wp = working_list[i];
                    if (wp != current) {
                        bool valid = true;
                        // A non-empty accept_list limits which waypoints may lead here; the
                        // current node must be listed for this waypoint to be eligible.
                        if (wp.accept_list.Length > 0) {
                            valid = false;
                            foreach (Waypoint wp_test in wp.accept_list) {
                                if (wp_test == current) {
                                    valid = true;
                                    break;
                                }
                            }
                        }
                        if (valid) {
                            float x0 = current.transform.localPosition.x;
                            float y0 = current.transform.localPosition.y;
                            float x1 = wp.transform.localPosition.x;
                            float y1 = wp.transform.localPosition.y;

                            // Planar distance from local x and y only, with z ignored. From (0,0),
                            // a waypoint at (3,4) is 5 away and beats one at (10,0).
                            float dist = Mathf.Sqrt((x1 - x0) * (x1 - x0) + (y1 - y0) * (y1 - y0));
                            if (dist < closest_dist) {
                                closest_index = i;
                                closest_dist = dist;
                            }
                        }
                    }
                }

                // No reachable candidate ends the route early, leaving current's next_waypoint
                // unset.
                if (closest_index == -1) {
                    break;
                }

                Waypoint nwp = working_list[closest_index];
                // The segment length is stored on the node the segment leaves from.
                current.Set_Len(closest_dist);
                current.next_waypoint = nwp;
                path.Add(nwp);
                current = nwp;
                working_list.RemoveAt(closest_index);

                // Reaching an end waypoint finishes the route even if candidates remain.
                if (current.end) {
                    break;
                }

            }
        }
    }



    /// <summary>
    /// Draws, in the scene view, a red 10-unit cross on every node in path and a line to each
    /// node's next_waypoint.
    /// </summary>
    public void Render_Waypoints_Debug() {
        Color[] color_list = {Color.red, Color.blue, Color.yellow, Color.white, Color.green, Color.cyan, Color.magenta, Color.grey, Color.black};
        for (int i = 0; i < path.Count; i++) {
            Waypoint wp = path[i];
            Vector3 p = wp.transform.position;
            int index = i;
            if (index > color_list.Length-1) {
                index = color_list.Length - 1;
            }
            Color color = Color.red;

            Debug.DrawLine(new Vector3(p.x - 5, p.y - 5, 0f), new Vector3(p.x + 5, p.y + 5, 0f), color);
            Debug.DrawLine(new Vector3(p.x + 5, p.y - 5, 0f), new Vector3(p.x - 5, p.y + 5, 0f), color);
            if (wp.next_waypoint != null) {
                Waypoint np = wp.next_waypoint;
                Vector3 p2 = np.transform.position;
                Debug.DrawLine(new Vector3(p.x, p.y, 0f), new Vector3(p2.x, p2.y, 0f), color);
            }
        }
    }






    /// <summary>
    /// Returns the start waypoint whose id matches, or path[0] when id is empty or unmatched. path
    /// must hold at least one node.
    /// </summary>
    public Waypoint Get_Start_Point_By_Id(string id = "") {
        Waypoint wp = path[0];
        if (id.Length > 0) {
            foreach (Waypoint candidate in waypoint_list) {
                if (candidate.start && candidate.id == id) {
                    return candidate;
                }
            }
        }
        return wp;
    }

    /// <summary>
    /// Spawns a robot from Resources/Robots/robot_&lt;name&gt; at the start waypoint for
    /// entry_point_id and sends it toward the next node. A missing prefab is only logged.
    /// </summary>
    public void Spawn_Robot(string robot_name, string entry_point_id) {
        
        string file_path = "Robots/robot_" + robot_name;
        Object prefab = Resources.Load(file_path);
        if (prefab) {
            // The robot is placed on the start node and given its successor as a target, so the
            // start must have a next_waypoint.
            Waypoint wp = Get_Start_Point_By_Id(entry_point_id);
            GameObject go = Instantiate(prefab, wp.transform.position, Quaternion.identity) as GameObject;
            ARM_Robot robot = go.GetComponent<ARM_Robot>();
            robot.Init(robot_name);
            // Random.Range with int arguments gives -16 to 15, so robots on the same route do not
            // overlap exactly.
            robot.offset.x = Random.Range(-16, 16);
            robot.offset.y = Random.Range(-16, 16);
            robot_list.Add(robot);
            robot.Set_Waypoint(wp.next_waypoint);
            // Robots starting on a fade waypoint begin fully transparent, along with their shadow
            // and shield sprites if present.
            if(wp.fade_out || wp.fade_in) {
                robot.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
                robot.fading_away = true;
                if(robot.sprite_shadow) {
                    robot.sprite_shadow.color = new Color(1f, 1f, 1f, 0f);
                }
                if(robot.sprite_shield) {
                    robot.sprite_shield.color = new Color(1f, 1f, 1f, 0f);
                }
            }

            // When the first target node fades in, the robot fades in over 0.25 seconds as it
            // leaves the start.
            if(wp.next_waypoint.fade_in) {
                robot.Fade_In(0.25f);
            }

            
            
            robot.no_aim = wp.no_aim;
            // starting_distance is added to distance_moved, which Get_Closest_Enemy_Target uses to
            // rank how far a robot has advanced.
            robot.distance_moved += wp.starting_distance;
            // Read before reparenting. The instance has no parent yet, so its local position is
            // the spawn point's world position.
            robot.logical_pos = robot.transform.localPosition;
            robot.transform.parent = GameObject.Find("Enemies").transform;

            // Plays the entry point's telepad animation; an unknown id is logged and the spawn
            // still stands.
            if(entry_point_id.Length > 0) {
                ARM_Entry_Point entry = Get_Entry_Point_By_Id(entry_point_id);
                if (entry) {
                    if (entry.telepad != null) {
                        tk2dSpriteAnimator anim = entry.telepad.GetComponent<tk2dSpriteAnimator>();
                        anim.Play();
                    }
                } else {
                    Log.Error("Failed to get entry point ID: " + entry_point_id);
                }
            }
            // The first spawn of a robot type shows its new-robot icon and saves the unlocked
            // status, so later spawns skip this.
            ARM_Vars vars = ARM_Vars.Get_Instance();
            if (!vars.Get_Robot_Lock_Status(robot_name)) {
                Game_Manager.Get_Instance().New_Robot_Icon(robot_name);
                vars.Set_Robot_Lock_Status(robot_name, true);
                vars.Save_Robot_Lock_Status();
            }
        } else {
            Log.Error("unable to spawn " + file_path);
        }
    }


    /// <summary>
    /// Linear search that returns the first entry point with this id, or null.
    /// </summary>
    public ARM_Entry_Point Get_Entry_Point_By_Id(string id) {
        foreach(ARM_Entry_Point entry in entry_point_list) {
            if(entry.id == id) {
                return entry;
            }
        }
        return null;
    }


    /// <summary>
    /// Spawns a robot far off-screen with no waypoint or entry point and returns it, or null when
    /// the prefab is missing. The caller must place it and give it a route.
    /// </summary>
    public ARM_Robot Spawn_Robot(string robot_name) {
        string file_path = "Robots/robot_" + robot_name;
        Object prefab = Resources.Load(file_path);
        if (prefab) {
            GameObject go = Instantiate(prefab, new Vector3(9999f, 9999f, 9999f), Quaternion.identity) as GameObject;
            ARM_Robot robot = go.GetComponent<ARM_Robot>();
            robot.Init(robot_name);
            robot.offset.x = Random.Range(-16, 16);
            robot.offset.y = Random.Range(-16, 16);
            robot_list.Add(robot);
            robot.logical_pos = robot.transform.localPosition;
            robot.transform.parent = GameObject.Find("Enemies").transform;
   
            return robot;

        } else {
            Log.Error("unable to spawn " + file_path);
        }
        return null;
    }




    /// <summary>
    /// Returns the robots within range of pos, measured from the transform's world position. It
    /// leaves out robots that are unaimable, flagged ignore_melee or already at 0 hp, and leaves
    /// out flying robots when asked to.
    /// </summary>
    public List<ARM_Robot> Get_Robots_In_Range(Vector3 pos, float range, bool ignore_flying = false) {
        List<ARM_Robot> match_list = new List<ARM_Robot>();
        foreach (ARM_Robot robot in robot_list) {
            if (!robot.no_aim) {
                if (ignore_flying) {
                    if (robot.is_flying) {
                        continue;
                    }
                }
                // ignore_melee excludes a robot from this general range query as well, not only
                // from melee.
                if(robot.ignore_melee) {
                    continue;
                }
                if (Vector3.Distance(pos, robot.transform.position) <= range && robot.hp > 0f) {
                    match_list.Add(robot);
                }
            }
        }
        return match_list;
    }

    /// <summary>
    /// Same filter as Get_Robots_In_Range, except flying robots are always excluded.
    /// </summary>
    public List<ARM_Robot> Get_Robots_In_Melee_Range(Vector3 pos, float range) {
        List<ARM_Robot> match_list = new List<ARM_Robot>();
        foreach (ARM_Robot robot in robot_list) {
            if (!robot.no_aim) {
                if(robot.ignore_melee) {
                    continue;
                }
                if (robot.is_flying) {
                    continue;
                }
                if (Vector3.Distance(pos, robot.transform.position) <= range && robot.hp > 0f) {
                    match_list.Add(robot);
                }
            }
        }
        return match_list;
    }

    /// <summary>
    /// Picks the robot with the fewest attackers in its melee_list; ties go to the earliest in the
    /// list. Because the threshold starts at 100, robots with 100 or more attackers are never
    /// chosen, and an empty list gives null.
    /// </summary>
    public ARM_Robot Get_Least_In_Melee(List<ARM_Robot> melee_robot_list) {
        int least = 100;
        ARM_Robot match = null;

        foreach (ARM_Robot robot in melee_robot_list) {
            int robots_in_melee = robot.melee_list.Count;
            if (robots_in_melee < least) {
                least = robots_in_melee;
                match = robot;
            }
        }

        
        return match;
    }

    /// <summary>
    /// Counts robots not flagged is_dead. Dead robots stay in robot_list, so this count is not
    /// robot_list.Count.
    /// </summary>
    public int Robots_Alive() {
        int count = 0;
        for (int i = 0; i < robot_list.Count; i++) {
            ARM_Robot robot = robot_list[i];
            if (!robot.is_dead) {
                count++;
            }
           
        }
        return count;
    }


	// Update is called once per frame
	void Update () {
        Game_Manager game_manager = Game_Manager.Get_Instance();
        float dt = Game_Timer.Get_Delta();
        // Only level_timer depends on running; spawning and countdowns run regardless.
        if (running) {
            level_timer += dt;
        }

        int current_wave_index = current_wave- 1;
        if (current_wave_index >= 0 && current_wave_index < wave_list.Count) {
            ARM_Wave wave = wave_list[current_wave_index];
            int safety_cnt = 0;
            // Every pending item's delay drops by the same dt, so delays 1 and 2.5 spawn at 1 s
            // and 2.5 s after the wave starts.
            for (int i = 0; i < wave.wave_item_list.Count; i++) {
                Wave_Item wave_item = wave.wave_item_list[i];
                wave_item.delay -= dt;

                if (wave_item.delay <= 0f) {
                    Spawn_Robot(wave_item.robot, wave_item.entry_point_id);
                    // The spawned item is removed from the list, so i is stepped back to read the
                    // item that shifted into its slot.
                    wave.wave_item_list.RemoveAt(i);
                    i--;
                }
                safety_cnt++;
                // Caps the loop at 513 passes per frame.
                if (safety_cnt > 512) {
                    Log.Message("Shouldn't happen...");
                    break;
                }
            }



            // The auto-advance countdown runs only while the running wave is not the last one.
            if (current_wave > 0 && current_wave < wave_list.Count) {
                // A wave whose delay is 0 never counts down to the next wave.
                if (wave_list[current_wave - 1].delay > 0f) {
                    if (current_delay > 0f) {
                        current_delay -= dt;
                        if (current_delay <= 0f && current_wave < wave_list.Count) {
                            Log.Message("activating next wave");
                            game_manager.GUI_ingame.Activate_Wave_Bar();

                            Show_Entry_Points();
                            
                        }
                    } else if (current_wave < wave_list.Count) {
                        // Runs only after current_delay has reached 0 on an earlier frame. The
                        // pre-wave pause elapses first, then the wave bar counts down until
                        // Ingame_Next_Wave is called.
                        if (wave_timer > 0f) {
                            if (current_pre_wave_timer > 0f) {
                                current_pre_wave_timer -= dt;
                            } else {
                                game_manager.GUI_ingame.Update_Wave_Bar(current_wave_timer, wave_timer);
                                if (current_wave_timer <= 0f) {
                                    Log.Message("wave timer done, next wave triggered");
                                    game_manager.GUI_ingame.Ingame_Next_Wave();
                                } else {
                                    // Value scales with the time left: with wave_timer 10,
                                    // max_value 50 and 4 s left, current_value is 20.
                                    current_value = (current_wave_timer / wave_timer) * max_value;
                                    current_wave_timer -= dt;
                                }
                            }
                        }
                    }
                }
            }


            // A wave is cleared when nothing is left to spawn and every robot is dead, across all
            // waves.
            if (wave_list[current_wave - 1].wave_item_list.Count < 1 && Robots_Alive() < 1) {
                
                // wave_done makes this run once per wave, and Next_Wave clears it. Victory is
                // called only after the last wave and only while life is above 0.
                if (!wave_done && game_manager.life > 0) {
                    Log.Message("Wave done");
                    wave_done = true;
                    if (current_wave >= wave_list.Count) {
                        level_complete = true;
                    }
                    if (level_complete) {
                        game_manager.Victory();
                    }
                    
                }
               
            }
        }

    }


    public List<ARM_Tower> Get_Tower_List_By_Type(Building_Type type) {
        List<ARM_Tower> match_list = new List<ARM_Tower>();
        foreach(ARM_Tower tower in tower_list) {
            if(tower.type == type) {
                match_list.Add(tower);
            }
        }
        return match_list;
    }


    /// <summary>
    /// Tallies robot types for wave_list[current_wave], which is the upcoming wave because
    /// current_wave is 1-based. Before the first wave starts, that is the first wave, and after the
    /// last wave it is an empty list.
    /// </summary>
    public List<Robot_Wave_Item> Get_Robot_List_By_Entry_Point(ARM_Entry_Point entry_point) {
        List<Robot_Wave_Item> info_list = new List<Robot_Wave_Item>();
        int current_wave_index = current_wave;
        if (current_wave_index >= 0 && current_wave_index < wave_list.Count) {
            ARM_Wave wave = wave_list[current_wave_index];
            foreach (Wave_Item wave_item in wave.wave_item_list) {
                // An entry point with an empty id collects items from every entry point.
                if(entry_point.id != string.Empty) {
                    if(entry_point.id != wave_item.entry_point_id) {
                        continue;
                    }
                }
                // Items "a", "a", "b" give two entries: a with count 2 and b with count 1.
                bool found = false;
                foreach (Robot_Wave_Item info in info_list) {
                    if (info.robot_type == wave_item.robot) {
                        info.count++;
                        found = true;
                        break;
                    }
                }
                if (!found) {
                    Robot_Wave_Item new_info = new Robot_Wave_Item();
                    new_info.robot_type = wave_item.robot;
                    new_info.count = 1;
                    info_list.Add(new_info);
                }
            }
        }
        return info_list;
    }



    /// <summary>
    /// Despite the name, returns the robot furthest along its route, with the largest
    /// distance_moved, among robots between min_range and max_range of pos. It reads robot_list
    /// from Game_Manager's level rather than from this instance.
    /// </summary>
    public ARM_Robot Get_Closest_Enemy_Target(Vector3 pos, float max_range, float min_range = 0, bool ignore_flying = false, List<ARM_Robot> ignore_list = null) {
        ARM_Level level = Game_Manager.Get_Instance().level;
        ARM_Robot closest = null;
        // Starts at 0 and is compared with a strict greater-than, so robots with distance_moved 0
        // or less are never returned.
        float distance_moved = 0f;
        for (int i = 0; i < level.robot_list.Count; i++) {
            ARM_Robot robot = level.robot_list[i];
            if (ignore_list != null) {
                bool found = false;
                foreach(ARM_Robot ignored in ignore_list) {
                    if(ignored == robot) {
                        found = true;
                        break;
                    }
                }
                if (found) {
                    continue;
                }
            }
            if (robot.dying || robot.is_falling || robot.is_dead || robot.no_aim) {
                continue;
            }
            if (ignore_flying && robot.is_flying) {
                continue;
            }
            // Distance is measured to logical_pos, not to the transform position used by the range
            // queries above.
            float dist = Vector3.Distance(pos, robot.logical_pos);
            if (dist <= max_range && dist >= min_range) {
                if (robot.distance_moved > distance_moved) {
                    distance_moved = robot.distance_moved;
                    closest = robot;
                }
            }
        }
        return closest;
    }

    /// <summary>
    /// True when any trooper in any tower has this robot as its melee target.
    /// </summary>
    public bool Is_Melee_Target(ARM_Robot robot) {
        foreach (ARM_Tower tower in tower_list) {
            foreach (ARM_Trooper trooper in tower.trooper_list) {
                if (trooper.melee_target == robot) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the closest waypoint position within max_range by Game_Funcs.Range, or Vector3.zero
    /// when none qualifies. A waypoint sitting at the origin looks the same as no match.
    /// </summary>
    public Vector3 Get_Nearest_Waypoint_Location(Vector3 pos, float max_range) {
        Vector3 location = Vector3.zero;
        float dist = 9999f;
        foreach(Waypoint wp in waypoint_list) {
            float range = Game_Funcs.Range(pos, wp.transform.position);
            if(range < dist && range <= max_range) {
                dist = range;
                location = wp.transform.position;
            }
        }
        return location;
    }



    public void Preload() {
    }
}
