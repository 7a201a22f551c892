/*
 * Runs a placed tower. It owns the tower's shooter and trooper units, turns clicks into selection
 * UI or trooper waypoints, pairs troopers with nearby robots for melee, and builds the stat
 * strings for the details panel. Start and Base_Start take the first deployment point from a
 * rally_point child. After that, Update ticks the cooldown timers and spins any visible range
 * circle. Units are built from same-named placeholder children, and the Activate methods enable
 * the first crew of each list. Set_Type swaps the whole object for a new prefab and carries over
 * position, deployment point and selection.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// Derives from ARM_Spatial_Object, which supplies the logical_pos and Update_Pos used here to
/// place the tower and its units.
/// </summary>
public class ARM_Tower : ARM_Spatial_Object
{
	public Building_Type type;
	public int scrap_used;


	/// <summary>
	/// Per-tower modifiers added to base unit stats. mod_melee_range widens the melee search and
	/// mod_hp goes into trooper Init. mod_damage, mod_reload, mod_splash, mod_speed,
	/// mod_melee_damage and mod_melee_rof are added to base values when the stat strings below are
	/// built.
	/// </summary>
	public float mod_melee_range;
	public float mod_damage;
	public float mod_stun;
	public float mod_melee_damage;
	public float mod_special_damage;
	public float mod_reload;
	public float mod_special_reload;
	public float mod_splash;
	public float mod_speed;
	public float mod_melee_rof;
	public float mod_hp;

	/// <summary>
	/// Base reinforcement delay shown by Get_Reinforce_Speed_String, which takes 0.4 off it per
	/// rapid_deployment upgrade level.
	/// </summary>
	public float reinforce_time;

	/// <summary>
	/// Create_Shooters and Create_Troopers fill both lists. Entry 0 stands for the whole tower in
	/// the stat getters. A non-empty trooper_list makes deployment_range the tower's displayed
	/// range.
	/// </summary>
	public List<ARM_Shooter> shooter_list = new List<ARM_Shooter>();
	public List<ARM_Trooper> trooper_list = new List<ARM_Trooper>();
	/// <summary>
	/// Added to the first shooter's range, and returned alone when the tower has neither shooters
	/// nor troopers; e.g. shooter range 120 gives 120 + 200 = 320.
	/// </summary>
	public float mod_range = 200.0f;
	/// <summary>
	/// Height of the roof the shooters stand on. Create_Shooters uses it as their altitude and
	/// subtracts it from each placeholder's local y.
	/// </summary>
	public float roof_y;
	/// <summary>
	/// Maximum distance from logical_pos at which Set_Waypoint accepts a new deployment point; also
	/// the range circle radius for trooper towers.
	/// </summary>
	public float deployment_range = 128;
	/// <summary>
	/// Vector3.zero means unset, and Base_Start adopts the rally point only while it is still zero.
	/// Update_Melee looks for robots around this point.
	/// </summary>
	public Vector3 deployment_pos = Vector3.zero;
	public bool no_barracks;
	/// <summary>
	/// Number of created units that are active. Update_Melee indexes exactly this many trooper_list
	/// entries, so for trooper towers it must not exceed that list's count.
	/// </summary>
	public int crew;
	/// <summary>
	/// When set, selecting the tower also shows the deployment_point marker at deployment_pos.
	/// </summary>
	public bool deploys;
	public float fire_cooloff;
	/// <summary>
	/// Base_Update decrements both timers by the Game_Timer delta only while they are above zero,
	/// so they can end slightly negative.
	/// </summary>
	public float fire_cooloff_timer;

	public float special_cooloff;
	public float special_cooloff_timer;
	public float special_min_range;
	public float special_max_range = 200.0f;
	/// <summary>
	/// Get_Chain_String shows this only when it is above 1, or for tech and science labs.
	/// </summary>
	public int max_chain=1;

	protected GameObject range_circle;
	protected GameObject range_circle_upgrade;
	protected GameObject deployment_point;
	public GameObject icon_no_barracks;

	public string sfx_build_complete;
	public string sfx_selected;
	public string sfx_waypoint_start;
	public string sfx_waypoint_end;

	public bool disable_demolish;
	/// <summary>
	/// Handle to the sound this tower last started. Play_Sfx checks it so that, unless forced, a
	/// new sound waits until this one has stopped.
	/// </summary>
	public PoolableReference<AudioObject> sfx;
	
	/// <summary>
	/// Without force, a new id is ignored while the previous sound is still playing, even when it
	/// is a different sound. With force, the old sound is stopped first. A missing handle, or one
	/// that no longer resolves to an object, always starts the new sound.
	/// </summary>
	public void Play_Sfx(string id, bool force=false ) 
	{		
		if ( sfx != null ) 
		{
			AudioObject obj = sfx.Get();
			if (obj) 
			{
				if ( !force ) 
				{
					// let existing sound play out
					if ( !obj.IsPlaying() ) 
					{
						sfx = new PoolableReference<AudioObject>(AudioController.Play(id));
					}
				}
				else
				{
					// force it
					obj.Stop();
					sfx = new PoolableReference<AudioObject>(AudioController.Play(id));
				}				
			}
			else
			{
				// Not playing anything or it's finished, play new sound
				sfx = new PoolableReference<AudioObject>(AudioController.Play(id));
			}
		}
		else
		{
			// Not playing anything or it's finished, play new sound
			sfx = new PoolableReference<AudioObject>(AudioController.Play(id));
		}
	}


	void Start()
	{
		Log.Message("Arm_Tower::Start()");
		// Seeds the logical position from wherever the object was placed or instantiated.
		logical_pos = transform.position;

		// The no_barracks child is an indicator that stays visible only when the no_barracks flag
		// is set; only the first matching child is used.
		foreach (Transform child in transform)
		{
			if (child.gameObject.name=="no_barracks")
			{
				icon_no_barracks=child.gameObject;
				if (!no_barracks)
				{
					icon_no_barracks.SetActive(false);
				}
				break;
			}

		}
		Base_Start();
	}

	/// <summary>
	/// Adopts a rally_point child's position as the deployment point, and moves the marker too if
	/// one exists. This happens only while deployment_pos is still Vector3.zero, so a value copied
	/// in by Set_Type survives. The child is destroyed whenever it is found.
	/// </summary>
	public void Base_Start()
	{
		// if rally point is present use it otherwise auto set it.
		Transform t = transform.FindChild("rally_point");
		if (t)
		{
			GameObject rp = t.gameObject;
			if (rp)
			{
				if (deployment_pos==Vector3.zero)
				{
					if (deployment_point)
					{
						deployment_point.transform.position = rp.transform.position;
					}
					deployment_pos = rp.transform.position;
				}
				Destroy(rp);
			}
		}
	}

	/// <summary>
	/// Hides the selection visuals. OnMouseUpAsButton calls this on the previously selected tower
	/// before selecting another.
	/// </summary>
	public void Clear()
	{
		if (range_circle)
		{
			range_circle.SetActive(false);
		}
		if (range_circle_upgrade)
		{
			range_circle_upgrade.SetActive(false);
		}
		if (deployment_point)
			deployment_point.SetActive(false);
	}

	public void Base_Update()
	{
		float dt_normal = Game_Timer.Get_Delta();

		Update_Pos();
		if (special_cooloff_timer > 0)
			special_cooloff_timer -= dt_normal;
		if (fire_cooloff_timer > 0)
		{
			fire_cooloff_timer -= dt_normal;
		}
		Update_Range_Circle();
	}

	/// <summary>
	/// Spins each active circle around z by 2 degrees per unit of delta; e.g. a 0.5 delta turns it
	/// 1 degree.
	/// </summary>
	public void Update_Range_Circle()
	{
		if (range_circle)
		{
			if (range_circle.activeSelf)
			{
				Vector3 v = range_circle.transform.eulerAngles;
				v.z += Game_Timer.Get_Delta()*2f;
				range_circle.transform.eulerAngles = v;
			}
		}
		if (range_circle_upgrade)
		{
			if (range_circle_upgrade.activeSelf)
			{
				Vector3 v = range_circle_upgrade.transform.eulerAngles;
				v.z += Game_Timer.Get_Delta()*2f;
				range_circle_upgrade.transform.eulerAngles = v;
			}
		}
	}

	void Update() 
	{
		Base_Update();
	}

	/// <summary>
	/// Gives each active crew trooper a robot to fight near deployment_pos, not near the trooper,
	/// so troopers gather around the tower's rally point. Returns at once when there is no level.
	/// </summary>
	public void Update_Melee()
	{
		Game_Manager gm = Game_Manager.Get_Instance();

		if (!gm.level)
		{
			return;
		}
		for (int i = 0;i<crew;i++)
		{
			ARM_Trooper t = trooper_list[i];
			if (!t.dying)
			{
				// Troopers walking to a new waypoint, or flagged no_melee, keep their current
				// state.
				if (!(t.ignore_melee_until_at_waypoint || t.no_melee))
				{
					float melee_range = (t.melee_range+mod_melee_range);

					// get robot closest to deployment_pos since they are defending the tower.
					List<ARM_Robot> list = gm.level.Get_Robots_In_Melee_Range(deployment_pos, melee_range);

					// Assign trooper to robot with least number of troopers attacking it so far.
					ARM_Robot r = gm.level.Get_Least_In_Melee(list);
					
					// A trooper that is already fighting switches only when the chosen robot has
					// nobody on it and its current robot has more than one trooper. E.g. current
					// target with 2 and r with 0: the trooper moves, leaving 1 and 1.
					if (r!=null)
					{
						if (t.melee_target)
						{
							if (r.melee_list.Count<1)
							{
								if (t.melee_target.melee_list.Count>1)
								{
									// The trooper leaves the old robot's melee_list before joining
									// the new one, so each list holds only the troopers assigned
									// to that robot.
									t.melee_target.Remove_Melee_Trooper(t);
									t.melee_target = r;
									t.melee_location = r.Get_Melee_Pos_By_Count(r.melee_range, t.logical_pos);
									r.Add_Melee_Trooper(t);
								}
							}
						}
						else
						{
							t.melee_target = r;
							t.melee_location = r.Get_Melee_Pos_By_Count(r.melee_range, t.logical_pos);
							r.Add_Melee_Trooper(t);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Troopers take precedence: any trooper means deployment_range. Otherwise the result is the
	/// first shooter's range plus mod_range. With neither, it logs an error and returns mod_range
	/// alone.
	/// </summary>
	public float Get_Fire_Or_Deployment_Range()
	{
		if (trooper_list.Count>0)
		{
			return deployment_range;
		}
		else
		{
			if (shooter_list.Count>0)
			{
				return shooter_list[0].range+mod_range;
			}
		}
		Log.Error ("There are no shooters so no range can't be returned");
		return mod_range;
	}

	public void Hide_Range_Circle_Upgrade()
	{
		if (range_circle_upgrade)
		{
			range_circle_upgrade.SetActive(false);
		}
	}

	/// <summary>
	/// Animates the upgrade preview circle over 0.3 s, from zero size and full transparency to half
	/// opacity at new_range/256 scale; e.g. new_range 320 gives scale 1.25.
	/// </summary>
	public void Show_Range_Circle_Upgrade(float new_range)
	{
		if (range_circle_upgrade)
		{
			tk2dSprite spr = range_circle_upgrade.GetComponent<tk2dSprite>();
			Vector3 s = new Vector3(new_range/256f,new_range/256f,1);

			spr.scale = new Vector3(0,0,s.z);
			spr.color = new Color(1,1,1,0);
			range_circle_upgrade.SetActive(true);

			TweenParms parms = new TweenParms();
			parms.Prop("color",new Color(1,1,1,0.5f));
			parms.Prop("scale",s);
			parms.Ease(EaseType.EaseOutCubic);
			HOTween.To(spr, .3f, parms);
		}
	}

	/// <summary>
	/// Unity calls this when a mouse press and release both land on the tower's collider.
	/// </summary>
	void OnMouseUpAsButton()
	{
		Game_Manager gm = Game_Manager.Get_Instance();
		if (gm)
		{
			if (gm.GUI_ingame)
			{
				gm.GUI_ingame.Tutorial_Trigger("tower",type.ToString());
			}

			// Check if we're setting a waypoint
			if (gm.setting_waypoint)
			{
				// The click is used as the waypoint target at the last input position, and the
				// selection and menus are left as they are.
				Set_Waypoint(Game_Input.last_pos);
				return;
			}

			// The previous tower's circles and marker are hidden before current_tower is replaced.
			if (gm.current_tower)
			{
				gm.current_tower.Clear();
			}
			// Taken before the circle is shown; used both to pick the panel side and to place the
			// build menu.
			Vector3 screen_pos = gm.Get_Screen_Coords(transform.position);

			gm.current_tower = this;

			// Show range circle
			if (type!=Building_Type.tech_lab && range_circle)
			{
				// Range becomes sprite scale by dividing by 256; e.g. a range of 320 gives 1.25.
				tk2dSprite spr = range_circle.GetComponent<tk2dSprite>();
				Vector3 s = new Vector3(Get_Fire_Or_Deployment_Range()/256f,Get_Fire_Or_Deployment_Range()/256f,0);

				spr.scale = new Vector3(0,0,s.z);
				spr.color = new Color(1,1,1,0);
				range_circle.SetActive(true);

				TweenParms parms = new TweenParms();
				parms.Prop("color",new Color(1,1,1,1));
				parms.Prop("scale",s);
				parms.Ease(EaseType.EaseOutCubic);
				HOTween.To(spr, .3f, parms);

				if (deploys)
				{
					// Uses deployment_point without a check, so any tower with deploys set needs
					// that object assigned.
					spr = deployment_point.GetComponent<tk2dSprite>();
					spr.transform.position = deployment_pos;
					deployment_point.SetActive(true);
				}

				if (sfx_selected.Length>0 && sfx_selected!=string.Empty)
				{
					Play_Sfx(sfx_selected);
				}
			}

			gm.GUI_ingame.Refresh_Details_Window();

			// Move details panel left or right
			float half_width = Screen.width/2;
			// The panel goes on the side opposite the tower; e.g. x 700 on a 1024-wide screen
			// (half 512) gets the left anchor.
			if (screen_pos.x>half_width)
			{
				gm.panel_details.transform.position = gm.anchor_details_left_up.transform.position;
			}
			else
			{
				gm.panel_details.transform.position = gm.anchor_details_right_up.transform.position;
			}

			gm.panel_details.SetActive(true);

			// The build menu opens 20 screen pixels above the tower, converted into the GUI
			// camera's world space.
			Vector3 menu_pos = (Game_Manager.camera_GUI.camera.ScreenToWorldPoint(screen_pos+new Vector3(0,20,0)));
			gm.build_menu.Open(menu_pos);
		}
	}

	/// <summary>
	/// Replaces this tower with a fresh Towers/tower_&lt;type&gt; prefab. Troopers are removed
	/// first so no robot keeps a reference to them. Unity defers Destroy to the end of the frame,
	/// so the rest of the method still runs. Position and deployment point are captured before the
	/// Destroy call and copied onto the new tower.
	/// </summary>
	public void Set_Type(Building_Type bt)
	{
		Game_Manager gm = Game_Manager.Get_Instance();
		Remove_Troopers();

		Vector3 old_pos = transform.position;
		Vector3 old_deploy = deployment_pos;
		gm.level.tower_list.Remove(this);
		Destroy(gameObject);

		GameObject go = Instantiate(Resources.Load("Towers/tower_"+bt.ToString()), old_pos, Quaternion.identity) as GameObject;
		ARM_Tower new_tower = go.GetComponent<ARM_Tower>();
		if (new_tower==null)
		{
			Log.Error ("Trying to add tower with no ARM_Tower (or derived) component");
		}
		// The new tower's Start repeats this lookup on its first frame; doing it here sets the
		// icon right away.
		foreach (Transform child in new_tower.transform)
		{
			if (child.gameObject.name=="no_barracks")
			{
				new_tower.icon_no_barracks=child.gameObject;
				new_tower.icon_no_barracks.SetActive(new_tower.no_barracks);
				break;
			}
			
		}
		gm.level.tower_list.Add(new_tower);

		new_tower.transform.parent = GameObject.Find("Towers").transform;
		new_tower.name = "tower_"+bt.ToString();
		new_tower.type = bt;

		new_tower.logical_pos = old_pos;
		new_tower.Update_Pos();
		// A non-zero value copied here is kept by the new tower's Base_Start, which fills
		// deployment_pos only while it is zero.
		new_tower.deployment_pos = old_deploy;

		// Selection moves to the new tower, so later UI calls act on the live object.
		Game_Manager.Get_Instance().current_tower = new_tower;

	}

	public void Set_No_Barracks_Icon()
	{
		if (icon_no_barracks)
		{
			icon_no_barracks.SetActive(no_barracks);
		}
	}

	/// <summary>
	/// Replaces every child named shooter_name with an instance of Shooters/&lt;shooter_name&gt;,
	/// parented to the tower. Shooters after the first crew are created inactive for
	/// Activate_Shooters to enable later. Each placeholder is destroyed once it has been used.
	/// </summary>
	public void Create_Shooters(Transform trans, string shooter_name)
	{
		
		int count = 0;
		foreach (Transform child in transform)
		{
			if (child.gameObject.name==shooter_name)
			{
				string resource_name = "Shooters/"+shooter_name;
				
				Object prefab = Resources.Load(resource_name);
				if (prefab)
				{
					GameObject go = Instantiate(prefab, child.position, Quaternion.identity) as GameObject;
					ARM_Shooter shooter = go.GetComponent<ARM_Shooter>();

					shooter.logical_pos = logical_pos;
					shooter.offset = new Vector3(0,0,-0.1f);
					// Placed on the roof: x follows the placeholder, y is the placeholder's local
					// y minus roof_y, and the altitude is roof_y. E.g. local (10, 40) with roof_y
					// 30 gives logical_pos + (10, 10) at altitude 30.
					shooter.logical_pos = shooter.logical_pos+new Vector3(child.transform.localPosition.x,child.transform.localPosition.y-roof_y,0);
					shooter.altitude = roof_y;
					shooter.Update_Pos();
					go.transform.parent = transform;
					shooter.Init(this,0);
					shooter_list.Add(shooter);

					if (count>=crew)
					{
						go.SetActive(false);
					}
					Destroy (child.gameObject);
					count++;

				}			
				else
				{
					Log.Error("No shooter "+shooter_name+"found for tower!");
				}
			}
		}
		// count includes only shooters that were actually instantiated, so a missing prefab also
		// ends in this error.
		if (count<1)
		{
			Log.Error("No shooters found for tower "+(this));
		}
	}

	/// <summary>
	/// Enables the first crew shooters in list order and stops at the first index past crew. It
	/// never disables any, so lowering crew leaves extra shooters active.
	/// </summary>
	public void Activate_Shooters()
	{
		for (int i =0; i<shooter_list.Count;i++)
		{
			ARM_Shooter shooter = shooter_list[i];
			if (i<crew)
			{
				shooter.gameObject.SetActive(true);
			}
			else
			{
				break;
			}
		}
	}

	/// <summary>
	/// Works like Create_Shooters, but troopers spawn at ground level under the global Troopers
	/// object and are registered with both this tower and the level. All of them start inactive
	/// until Activate_Troopers. parent is passed to each trooper's Init, while placeholders are
	/// still searched under this tower.
	/// </summary>
	public void Create_Troopers(ARM_Tower parent, string trooper_name)
	{
		Game_Manager gm = Game_Manager.Get_Instance();
		if (!gm)
		{
			return;
		}


		int count = 0;
		foreach (Transform child in transform)
		{
			if (child.gameObject.name==trooper_name)
			{
				string resource_name = "Troopers/"+trooper_name;
				
				Object prefab = Resources.Load(resource_name);
				if (prefab)
				{
					GameObject go = Instantiate(prefab, child.position, Quaternion.identity) as GameObject;
					ARM_Trooper trooper = go.GetComponent<ARM_Trooper>();
					trooper.name=string.Empty+trooper_name+" "+count;
					trooper.logical_pos = logical_pos;
					// The offset is copied from the placeholder's own ARM_Trooper component, so
					// each placeholder must carry one.
					trooper.offset = child.gameObject.GetComponent<ARM_Trooper>().offset;
					trooper.logical_pos = trooper.logical_pos+new Vector3(child.transform.localPosition.x,child.transform.localPosition.y,0);
					trooper.altitude = 0;
					trooper.Update_Pos();
					go.transform.parent = GameObject.Find("Troopers").transform;
					// Starting hp is the prefab's max_hp plus mod_hp, the same sum Get_HP_String
					// shows.
					trooper.Init(parent,trooper.max_hp+mod_hp);
					trooper_list.Add(trooper);
					gm.level.trooper_list.Add(trooper);
					go.SetActive(false);
					Destroy (child.gameObject);
					count++;
					// Counted for every trooper created, including those beyond crew.
					Game_Achievements.Get_Instance().Increase_Marines_Fielded();
				}			
				else
				{
					Log.Error("Can't load trooper "+resource_name);
				}
			}
		}
		if (count<1)
		{
			Log.Warning("Warning, no children found with name "+trooper_name);
		}
	}

	/// <summary>
	/// Mirrors Activate_Shooters for troopers.
	/// </summary>
	public void Activate_Troopers()
	{
		for (int i =0; i<trooper_list.Count;i++)
		{
			ARM_Trooper trooper = trooper_list[i];
			if (i<crew)
			{
				trooper.gameObject.SetActive(true);
			}
			else
			{
				break;
			}
		}
	}

	/// <summary>
	/// Converts a screen position into a world deployment point and accepts it only within
	/// deployment_range of the tower. When any touch is active, the first touch replaces to_pos.
	/// </summary>
	public void Set_Waypoint(Vector2 to_pos)
	{
		Game_Manager gm = Game_Manager.Get_Instance();


		// Path to deploy pos
		Camera cam = Game_Manager.camera_world.camera;

		Vector3 at_pos = to_pos;
		if (Input.touchCount>0)
		{
			// use touch
			Touch touch = Input.GetTouch(0);
			at_pos = touch.position;
		}
		Vector3 new_deployment = cam.ScreenToWorldPoint(at_pos);

		
		// A point out of range changes nothing and leaves waypoint mode on, so the next click
		// tries again.
		float range = Game_Funcs.Range(new_deployment, logical_pos);

		gm.debug_str2 = "way point set to "+new_deployment.x+", "+new_deployment.y+", range is "+range+" of "+deployment_range;

		if (range<=deployment_range)
		{
			// Set way point
			for (int i = 0;i<trooper_list.Count;i++)
			{
			 	ARM_Trooper t = trooper_list[i];

				// Every trooper, not just the active crew, drops its robot and is marked to ignore
				// melee, so Update_Melee skips it.
				t.ignore_melee_until_at_waypoint = true;
				if(t.melee_target)
				{
					t.melee_target.Remove_Melee_Trooper(t);
					t.melee_target=null;
				}
			}
			// Waypoint mode ends, and its HUD text and build menu close, only after a valid point.
			deployment_pos = new_deployment;
			gm.setting_waypoint = false;
			gm.text_HUD.SetActive(false);
			
			gm.build_menu.Hide_Icons();
			gm.build_menu.Close();
			Audio_Waypoint_End();
		}
	}

	/// <summary>
	/// An empty id means no sound. Both waypoint sounds use the non-forced Play_Sfx, so they are
	/// skipped while another sound from this tower is still playing.
	/// </summary>
	public void Audio_Waypoint_Start()
	{
		if (sfx_waypoint_start.Length>0)
		{
			Play_Sfx(sfx_waypoint_start);
		}
	}
	public void Audio_Waypoint_End()
	{
		if (sfx_waypoint_end.Length>0)
		{
			Play_Sfx(sfx_waypoint_end);
		}
	}

	/// <summary>
	/// A robot with a trooper in its melee list has that trooper unregistered before the trooper is
	/// destroyed.
	/// </summary>
	public void Remove_Troopers()
	{
		Game_Manager gm = Game_Manager.Get_Instance();
		for (int i = 0;i<trooper_list.Count;i++)
		{

			ARM_Trooper t = trooper_list[i];

			// Checks every robot's melee_list, not just the trooper's melee_target, then drops the
			// trooper from the level list before destroying it.
			foreach(ARM_Robot r in gm.level.robot_list)
			{
				if (r.melee_list.Contains(t))
				{
					r.Remove_Melee_Trooper(t);
				}
			}
			gm.level.trooper_list.Remove(t);
			Destroy(t.gameObject);

		}
	}

	/// <summary>
	/// Only removes the troopers; the tower object itself is not destroyed here.
	/// </summary>
	public void Demolish()
	{
		// Remove troopers
		Remove_Troopers();
		
		Log.Message("ARM_Tower::Demolish");

	}
	/// <summary>
	/// The ten listed types map to the tech tree; any other value falls through to military.
	/// </summary>
	public Building_Tree Get_Building_Tree()
	{
		switch (type)
		{
		case Building_Type.tech_lab:
			return Building_Tree.tech;
		case Building_Type.satellite_uplink:
			return Building_Tree.tech;
		case Building_Type.atomizer:
			return Building_Tree.tech;
		case Building_Type.microwave_caster:
			return Building_Tree.tech;
		case Building_Type.drone_host:
			return Building_Tree.tech;
		case Building_Type.scavengers:
			return Building_Tree.tech;
		case Building_Type.hunters:
			return Building_Tree.tech;
		case Building_Type.science_lab:
			return Building_Tree.tech;
		case Building_Type.pulse_cannon:
			return Building_Tree.tech;
		case Building_Type.EMP_generator:
			return Building_Tree.tech;
		default:
			return Building_Tree.military;
		}
	}
	/// <summary>
	/// Microwave casters always count as splash. Otherwise the bullet prototype decides, through
	/// splash_range above 0 or damage_to_all_near. The missile prototype is checked only when there
	/// is no bullet prototype.
	/// </summary>
	public bool Has_Splash_Damage()
	{
		// As in the other stat helpers below, the first shooter stands for the tower, or the first
		// trooper when there are no shooters; trooper entries can be held as ARM_Shooter.
		ARM_Shooter shooter=null;
		if (shooter_list.Count>0)
		{
			shooter = shooter_list[0];
		}
		else if(trooper_list.Count>0)
		{
			shooter = trooper_list[0];
		}
		if (type==Building_Type.microwave_caster)
		{
			return true;
		}


		if (shooter)
		{
			ARM_Bullet bul = shooter.Get_Bullet_Proto();
			if (bul)
			{
				if (bul.splash_range>0 || bul.damage_to_all_near)
				{
					return true;
				}
			}
			else
			{
				ARM_Missile mis = shooter.Get_Missile_Proto();
				if (mis)
				{
					if(mis.splash_range>0)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// EMP generators report false even if their bullet has is_zap; for other types the bullet
	/// prototype's is_zap decides.
	/// </summary>
	public bool Has_Zap_Damage()
	{
		ARM_Shooter shooter=null;
		if (shooter_list.Count>0)
		{
			shooter = shooter_list[0];
		}
		else if(trooper_list.Count>0)
		{
			shooter = trooper_list[0];
		}

		if (type==Building_Type.EMP_generator)
		{
			return false;
		}

		if (shooter)
		{
			ARM_Bullet bul = shooter.Get_Bullet_Proto();
			if (bul)
			{
				if (bul.is_zap)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// True when the representative unit's bullet_amount is above 1.
	/// </summary>
	public bool Has_Burst_Damage()
	{
		ARM_Shooter shooter=null;
		if (shooter_list.Count>0)
		{
			shooter = shooter_list[0];
		}
		else if(trooper_list.Count>0)
		{
			shooter = trooper_list[0];
		}
		if (shooter)
		{
			if (shooter.bullet_amount>1)
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Builds an optional burst prefix, then the damage value, then an optional salvo suffix. E.g.
	/// bullet_amount 3, damage 10, mod_damage 2 and salvo_amount 2 give "3x12x2". A bullet's
	/// own_damage, when used and positive, replaces the shooter's damage, and zap bullets add the
	/// engineering upgrade level. Non-positive damage gives an empty value, but a salvo suffix can
	/// still be appended to it.
	/// </summary>
	public string Get_Damage_String()
	{
		string damage_str = "N/A";
		ARM_Shooter shooter=null;
		if (shooter_list.Count>0)
		{
			shooter = shooter_list[0];
		}
		else if(trooper_list.Count>0)
		{
			shooter = trooper_list[0];
		}

		if (shooter)
		{
			ARM_Bullet bul = shooter.Get_Bullet_Proto();
			string burst_str=string.Empty;

			// Microwave casters read the microwave prototype instead and never get a burst prefix.
			if (type==Building_Type.microwave_caster)
			{
				bul = shooter.Get_Microwave_Proto();
			}
			else
			{
				if (Has_Burst_Damage())
				{
					burst_str = string.Empty+shooter.bullet_amount+"x";
				}
			}
			if (bul)
			{
				if (bul.use_own_damage && bul.own_damage>0)
				{
					damage_str = burst_str+(bul.own_damage+mod_damage);
				}
				else
				{
					if (shooter.damage+mod_damage>0)
					{
						float use_dam = (shooter.damage+mod_damage);

						if (bul.is_zap)
						{
							ARM_Upgrade u = ARM_Vars.Get_Instance().Get_Upgrade_By_Id("engineering");
							use_dam+=u.level;
						}

						damage_str = burst_str+use_dam;
					}
					else
					{
						damage_str = string.Empty;
					}
				}
			}
			else
			{
				// Without a bullet prototype, the missile's damage plus mod_damage is used, with
				// no burst prefix.
				ARM_Missile mis = shooter.Get_Missile_Proto();
				if (mis)
				{
					damage_str=string.Empty+(mis.damage+mod_damage);
				}
				else
				{
					if (shooter.damage+mod_damage>0)
					{
						damage_str=string.Empty+(shooter.damage+mod_damage);
					}
					else
					{
						damage_str = string.Empty;
					}
				}
			}
			if (shooter.salvo_amount>1)
			{
				damage_str = damage_str+"x"+shooter.salvo_amount;
			}
			
		}
		else
		{
			damage_str = string.Empty;
		}
		return damage_str;
	}
	/// <summary>
	/// One decimal followed by a literal s; e.g. reload 1.25 plus mod_reload 0.5 gives "1.8s". A
	/// non-positive total gives an empty string.
	/// </summary>
	public string Get_Reload_String()
	{
		string reload_str = "N/A";
		ARM_Shooter shooter=null;
		if (shooter_list.Count>0)
		{
			shooter = shooter_list[0];
		}
		else if(trooper_list.Count>0)
		{
			shooter = trooper_list[0];
		}
		
		if (shooter)
		{
			float use_reload = shooter.reload+mod_reload;
			if (use_reload>0)
			{
				reload_str = string.Empty+use_reload.ToString("0.0s");
			}
			else
			{
				reload_str = string.Empty;
			}
		}
		else
		{
			reload_str = string.Empty;
		}
		return reload_str;
	}
	/// <summary>
	/// Trooper towers show no range. Otherwise the range is divided by 10: 150 plus mod_range 200
	/// gives "35m".
	/// </summary>
	public string Get_Range_String()
	{
		string range_str = "N/A";
		ARM_Shooter shooter=null;
		if (shooter_list.Count>0)
		{
			shooter = shooter_list[0];
		}
		else if(trooper_list.Count>0)
		{
			shooter = trooper_list[0];
		}
		
		if (shooter)
		{
			if (trooper_list.Count>0)
			{
				range_str = string.Empty;
			}
			else
			{
				range_str = string.Empty+(shooter.range+mod_range)/10+"m";
			}
		}
		else
		{
			range_str = string.Empty;
		}
		return range_str;
	}
	/// <summary>
	/// Uses the same divide-by-10 scale, taken from the bullet (or microwave) prototype, else the
	/// missile; e.g. splash 40 plus mod_splash 10 gives "5m". A bullet with zero splash still
	/// produces a value such as "0m".
	/// </summary>
	public string Get_Splash_Range_String()
	{
		string splash_str = "N/A";
		ARM_Shooter shooter=null;
		if (shooter_list.Count>0)
		{
			shooter = shooter_list[0];
		}
		else if(trooper_list.Count>0)
		{
			shooter = trooper_list[0];
		}
		if (shooter)
		{
			ARM_Bullet bul = shooter.Get_Bullet_Proto();
			if (type==Building_Type.microwave_caster)
			{
				bul = shooter.Get_Microwave_Proto();
			}
			if (bul)
			{
				splash_str = string.Empty+(bul.splash_range+mod_splash)/10+"m";
			}
			else
			{
				ARM_Missile mis = shooter.Get_Missile_Proto();
				if (mis)
				{
					splash_str = string.Empty+(mis.splash_range+mod_splash)/10+"m";
				}
				else
				{
					splash_str = string.Empty;
				}
			}
		}
		else
		{
			splash_str = string.Empty;
		}
		return splash_str;
	}
	/// <summary>
	/// Labs always show their chain count, even 1; other towers show it only when it is above 1.
	/// </summary>
	public string Get_Chain_String()
	{
		string chain_str = "N/A";
		if (max_chain>1 || type == Building_Type.tech_lab || type == Building_Type.science_lab)
		{
			chain_str = string.Empty+max_chain;
		}
		else
		{
			chain_str = string.Empty;
		}
		return chain_str;
	}
	/// <summary>
	/// Shows "x" and bullet_amount when it is above 1, e.g. "x3"; single bullets give an empty
	/// string.
	/// </summary>
	public string Get_Burst_String()
	{
		string burst_str = "N/A";
		ARM_Shooter shooter=null;
		if (shooter_list.Count>0)
		{
			shooter = shooter_list[0];
		}
		else if(trooper_list.Count>0)
		{
			shooter = trooper_list[0];
		}
		if (shooter)
		{
			if (shooter.bullet_amount>1)
			{
				burst_str = "x"+shooter.bullet_amount;
			}
			else
			{
				burst_str = string.Empty;
			}
		}
		else
		{
			burst_str = string.Empty;
		}
		return burst_str;
	}
	/// <summary>
	/// Gated on the base melee_damage being above 0; mod_melee_damage is added only after that
	/// check.
	/// </summary>
	public string Get_Melee_Damage_String()
	{
		string damage_str = "N/A";

		ARM_Trooper trooper=null;
		if (trooper_list.Count>0)
		{
			trooper = trooper_list[0];
		}


		if (trooper)
		{
			if (trooper.melee_damage>0)
			{
				damage_str = string.Empty+(trooper.melee_damage+mod_melee_damage);
			}
			else
			{
				damage_str = string.Empty;
			}
		}
		else
		{
			damage_str = string.Empty;
		}
		return damage_str;
	}
	/// <summary>
	/// Same pattern as melee damage, using melee_ROF and mod_melee_rof.
	/// </summary>
	public string Get_Melee_ROF_String()
	{
		string reload_str = "N/A";
		
		ARM_Trooper trooper=null;
		if (trooper_list.Count>0)
		{
			trooper = trooper_list[0];
		}
		
		if (trooper)
		{
			if (trooper.melee_ROF>0)
			{
				reload_str = string.Empty+(trooper.melee_ROF+mod_melee_rof);
			}
			else
			{
				reload_str = string.Empty;
			}
		}
		else
		{
			reload_str = string.Empty;
		}
		return reload_str;
	}
	/// <summary>
	/// Shows AP_mod as a percentage, e.g. 0.5 gives "50%", only when the bullet prototype has
	/// AP_round.
	/// </summary>
	public string Get_AP_Round_String()
	{
		string round_str = "N/A";
		ARM_Shooter shooter=null;
		if (shooter_list.Count>0)
		{
			shooter = shooter_list[0];
		}
		else if(trooper_list.Count>0)
		{
			shooter = trooper_list[0];
		}
		if (shooter)
		{
			ARM_Bullet bul = shooter.Get_Bullet_Proto();
			if (bul)
			{
				if (bul.AP_round)
				{
					round_str = string.Empty+bul.AP_mod*100+"%";
				}
				else
				{
					round_str = string.Empty;
				}
			}
			else
			{
				round_str = string.Empty;
			}
		}
		else
		{
			round_str = string.Empty;
		}
		return round_str;
	}

	/// <summary>
	/// Same pattern as the AP string, using EMP_round and EMP_mod.
	/// </summary>
	public string Get_EMP_Round_String()
	{
		string round_str = "N/A";
		ARM_Shooter shooter=null;
		if (shooter_list.Count>0)
		{
			shooter = shooter_list[0];
		}
		else if(trooper_list.Count>0)
		{
			shooter = trooper_list[0];
		}
		if (shooter)
		{
			ARM_Bullet bul = shooter.Get_Bullet_Proto();
			if (bul)
			{
				if (bul.EMP_round)
				{
					round_str = string.Empty+bul.EMP_mod*100+"%";
				}
				else
				{
					round_str = string.Empty;
				}
			}
			else
			{
				round_str = string.Empty;
			}
		}
		else
		{
			round_str = string.Empty;
		}
		return round_str;
	}

	/// <summary>
	/// Uses the first trooper's max_hp plus mod_hp; shooter-only towers get an empty string.
	/// </summary>
	public string Get_HP_String()
	{
		string hp_str = "N/A";
		
		ARM_Trooper trooper=null;
		if (trooper_list.Count>0)
		{
			trooper = trooper_list[0];
		}
		
		if (trooper)
		{

			if (trooper.max_hp>0)
			{
				hp_str = string.Empty+(trooper.max_hp+mod_hp);
			}
			else
			{
				hp_str = string.Empty;
			}
		}
		else
		{
			hp_str = string.Empty;
		}
		return hp_str;
	}
	/// <summary>
	/// Non-drone troopers gain 4% of base speed per stamina_training level: speed 40 at level 3
	/// gives 40 + 3*1.6 = 44.8. The empty-string check uses the base speed.
	/// </summary>
	public string Get_Move_Speed_String()
	{
		string speed_str = "N/A";
		
		ARM_Trooper trooper=null;
		if (trooper_list.Count>0)
		{
			trooper = trooper_list[0];
		}
		
		if (trooper)
		{

			ARM_Upgrade upgrade = ARM_Vars.Get_Instance().Get_Upgrade_By_Id("stamina_training");
			float actual_speed = trooper.speed;
			if (!trooper.is_drone)
			{
				actual_speed = trooper.speed+upgrade.level*(trooper.speed*0.04f);
			}
			if (trooper.speed>0)
			{
				speed_str = string.Empty+actual_speed;
			}
			else
			{
				speed_str = string.Empty;
			}
		}
		else
		{
			speed_str = string.Empty;
		}
		return speed_str;
	}
	/// <summary>
	/// Shown whenever the first trooper has positive max_hp: reinforce_time minus 0.4 per
	/// rapid_deployment level, e.g. 10 at level 2 gives "9.2s".
	/// </summary>
	public string Get_Reinforce_Speed_String()
	{
		string speed_str = "N/A";
		
		ARM_Trooper trooper=null;
		if (trooper_list.Count>0)
		{
			trooper = trooper_list[0];
		}
		
		if (trooper)
		{
			if (trooper.max_hp>0)
			{
				ARM_Upgrade upgrade = ARM_Vars.Get_Instance().Get_Upgrade_By_Id("rapid_deployment");
				speed_str = string.Empty+(reinforce_time-upgrade.level*0.4f).ToString("0.0s");
			}
			else
			{
				speed_str = string.Empty;
			}
		}
		else
		{
			speed_str = string.Empty;
		}
		return speed_str;
	}
	/// <summary>
	/// Only reductions are shown: armour_damage_mod 0.75 gives "-25%", and values of 1 or more give
	/// an empty string.
	/// </summary>
	public string Get_Armour_Damage_Mod_String()
	{
		string round_str = "N/A";
		ARM_Shooter shooter=null;
		if (shooter_list.Count>0)
		{
			shooter = shooter_list[0];
		}
		else if(trooper_list.Count>0)
		{
			shooter = trooper_list[0];
		}
		if (shooter)
		{
			ARM_Bullet bul = shooter.Get_Bullet_Proto();
			if (bul)
			{
				if (bul.armour_damage_mod<1.0)
				{
					round_str = string.Empty+"-"+((1.0f-bul.armour_damage_mod)*100)+"%";
				}
				else
				{
					round_str = string.Empty;
				}
			}
			else
			{
				round_str = string.Empty;
			}
		}
		else
		{
			round_str = string.Empty;
		}
		return round_str;
	}

	/// <summary>
	/// Drone troopers never target air. Otherwise the representative unit's no_target_air flag
	/// decides, and a tower with no units at all returns true.
	/// </summary>
	public bool Can_Target_Air()
	{
		ARM_Drone check=null;
		
		if (trooper_list.Count>0)
		{
			check = trooper_list[0] as ARM_Drone;
		}
		
		if (check)
		{
			return false;
		}
	
	
		ARM_Shooter shooter=null;
		if (shooter_list.Count>0)
		{
			shooter = shooter_list[0];
		}
		else if(trooper_list.Count>0)
		{
			shooter = trooper_list[0];
		}
		if (shooter)
		{
			if (shooter.no_target_air)
			{
				return false;
			}
		}
		
		return true;
	}


	/// <summary>
	/// Only microwave casters show a speed: the microwave prototype's speed plus mod_speed, with an
	/// "m/s" unit. All other towers get an empty string.
	/// </summary>
	public string Get_Targeting_Speed_String()
	{
		string speed_str = "N/A";
		ARM_Shooter shooter=null;
		if (shooter_list.Count>0)
		{
			shooter = shooter_list[0];
		}
		else if(trooper_list.Count>0)
		{
			shooter = trooper_list[0];
		}
		if (shooter)
		{

			if (type==Building_Type.microwave_caster)
			{

				ARM_Bullet microwave = shooter.Get_Microwave_Proto();
				if (microwave)
				{
					speed_str = string.Empty+(microwave.speed+mod_speed)+"m/s";
				}
				else
				{
					speed_str = string.Empty;
				}
			}
			else
			{
				speed_str = string.Empty;
			}
		}
		else
		{
			speed_str = string.Empty;
		}
		
		return speed_str;
	}
}
