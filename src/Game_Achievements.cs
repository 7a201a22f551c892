/*
 * Tracks lifetime gameplay counters, keeps them in NinjaPrefs, and unlocks matching achievements
 * through Unity's Social API, backed by Google Play Games. Awake activates the Play Games platform
 * and starts sign-in. If sign-in succeeds, the service's achievement list is loaded and used to
 * mark which local entries are already complete. Start reads every counter from NinjaPrefs, and
 * gameplay code bumps them through the public Increase_ and Set_ methods. While the user is signed
 * in, Update compares the counters with fixed thresholds every frame and reports each newly met
 * achievement. Raising store_stats makes Update write all counters back under the same keys Start
 * reads.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class Game_Achievements : MonoBehaviour {
	/// <summary>
	/// Cached result of the scene lookup in Get_Instance; it stays null until a Game_Achievements
	/// component exists in a loaded scene.
	/// </summary>
	protected static Game_Achievements singleton_instance;
	/// <summary>
	/// Set by every counter method and by Unlock_Achievement; when true, the end of Update writes
	/// all counters to NinjaPrefs.
	/// </summary>
	private bool store_stats;
	
	/// <summary>
	/// Lifetime counters, loaded in Start and compared in Update. Most are incremented by one per
	/// call, but the level-completion and star totals are assigned absolute values by their Set_
	/// methods.
	/// </summary>
	private int levels_started;
	private int bullets_fired;
	private int sniper_rounds_fired;
	private int sniper_kills;
	private int natives_saved;
	private int marines_fielded;
	private int unique_planet_x_levels_completed;
	private int forest_boss_killed;
	private int wasteland_boss_killed;
	private int swamp_boss_killed;
	private int mountain_boss_killed;
	private int final_boss_killed;
	private int grenades_used;
	private int bombardments_used;
	private int reinforcements_called;
	private int towers_built;
	private int total_stars;
	private int melee_kills;
	private int arrow_kills;
	private int flamer_kills;
	private int satellite_kills;
	private int atomizer_kills;
	private int instakills;
	private int stuns;
	
	/// <summary>
	/// Local identifiers that Update switches on to pick each achievement's counter and threshold.
	/// Each value needs a matching entry in list_achievements and a case in Update, or it is never
	/// checked.
	/// </summary>
	private enum Achievement_ID {
		ARM_ACH_PLANETFALL,
		ARM_ACH_FOREST_COMPLETE,
		ARM_ACH_WASTELAND_COMPLETE,
		ARM_ACH_SWAMP_COMPLETE,
		ARM_ACH_MOUNTAIN_COMPLETE,
		ARM_ACH_CITY_COMPLETE,
		ARM_ACH_ALL_LEVELS_COMPLETE,
		ARM_ACH_NATIVES_SAVED,
		ARM_ACH_FIRE_256_SNIPER_ROUNDS,
		ARM_ACH_DESTROY_100_ROBOTS_WITH_SNIPERS,
		ARM_ACH_FIELD_MARINES,
		ARM_ACH_FIELD_64_MARINES,
		ARM_ACH_FIELD_256_MARINES,
		ARM_ACH_USE_1337_GRENADES,
		ARM_ACH_FIRE_500_MISSILES_FROM_ORBIT,
		ARM_ACH_DEPLOY_32_REINFORCEMENTS,
		ARM_ACH_DEPLOY_128_REINFORCEMENTS,
		ARM_ACH_BUILD_50_TOWERS,
		ARM_ACH_BUILD_200_TOWERS,
		ARM_ACH_BUILD_400_TOWERS,
		ARM_ACH_BUILD_800_TOWERS,
		ARM_ACH_GAIN_10_STARS,
		ARM_ACH_GAIN_20_STARS,
		ARM_ACH_GAIN_30_STARS,
		ARM_ACH_GAIN_40_STARS,
		ARM_ACH_GAIN_50_STARS,
		ARM_ACH_GAIN_75_STARS,
		ARM_ACH_GAIN_90_STARS,
		ARM_ACH_GAIN_111_STARS,
		ARM_ACH_50_MELEE_KILLS,
		ARM_ACH_100_MELEE_KILLS,
		ARM_ACH_ARROW_KILL,
		ARM_ACH_128_FIRE_KILLS,
		ARM_ACH_99_SATELLITE_KILLS,
		ARM_ACH_128_ATOMIZER_KILLS,
		ARM_ACH_50_INSTAKILLS,
		ARM_ACH_384_STUNS
	}
	
	/// <summary>
	/// Pairs each local ID with the service ID passed to Social.ReportProgress and with the display
	/// name and description. Update walks this array in order, so several entries sharing one
	/// counter can all unlock in the same frame.
	/// </summary>
	private Achievement [] list_achievements = new Achievement[] {
		new Achievement(Achievement_ID.ARM_ACH_PLANETFALL, "YOUR_ACHIEVEMENT_ID_01", "Planetfall!", "Start your colonization of Planet X"), 
		new Achievement(Achievement_ID.ARM_ACH_FOREST_COMPLETE, "YOUR_ACHIEVEMENT_ID_02", "I'm a lumberjack and I'm okay", "Defeat Forest biome boss"), 
		new Achievement(Achievement_ID.ARM_ACH_WASTELAND_COMPLETE, "YOUR_ACHIEVEMENT_ID_03", "Shai-hulud is scarier", "Defeat Wasteland biome boss"), 
		new Achievement(Achievement_ID.ARM_ACH_SWAMP_COMPLETE, "YOUR_ACHIEVEMENT_ID_04", "Danse Macabre, oui?", "Defeat Swamp biome boss"), 
		new Achievement(Achievement_ID.ARM_ACH_MOUNTAIN_COMPLETE, "YOUR_ACHIEVEMENT_ID_05", "Cheyenne Mountain Complex", "Defeat Mountain biome boss"), 
		new Achievement(Achievement_ID.ARM_ACH_CITY_COMPLETE, "YOUR_ACHIEVEMENT_ID_06", "Dodge this", "Defeat final boss"), 
		new Achievement(Achievement_ID.ARM_ACH_ALL_LEVELS_COMPLETE, "YOUR_ACHIEVEMENT_ID_07", "Manifest Destiny", "Complete all Planet X levels"), 
		new Achievement(Achievement_ID.ARM_ACH_NATIVES_SAVED, "YOUR_ACHIEVEMENT_ID_08", "Saviour", "Save the natives"), 
		new Achievement(Achievement_ID.ARM_ACH_FIRE_256_SNIPER_ROUNDS, "YOUR_ACHIEVEMENT_ID_09", "Put a bullet into that thing", "Fire 256 sniper rounds"), 
		new Achievement(Achievement_ID.ARM_ACH_DESTROY_100_ROBOTS_WITH_SNIPERS, "YOUR_ACHIEVEMENT_ID_10", "No-scope 360", "Destroy 100 robots with snipers"), 
		new Achievement(Achievement_ID.ARM_ACH_FIELD_MARINES, "YOUR_ACHIEVEMENT_ID_11", "To me, brothers!", "Field some space marines"), 
		new Achievement(Achievement_ID.ARM_ACH_FIELD_64_MARINES, "YOUR_ACHIEVEMENT_ID_12", "Never heard of astartes", "Field 64 marines"), 
		new Achievement(Achievement_ID.ARM_ACH_FIELD_256_MARINES, "YOUR_ACHIEVEMENT_ID_13", "To the maelstorm of battle!", "Field 256 marines"), 
		new Achievement(Achievement_ID.ARM_ACH_USE_1337_GRENADES, "YOUR_ACHIEVEMENT_ID_14", "Elite Grenadier", "Use 1337 grenades or mortar rounds"), 
		new Achievement(Achievement_ID.ARM_ACH_FIRE_500_MISSILES_FROM_ORBIT, "YOUR_ACHIEVEMENT_ID_15", "Death from above", "Fire 500 missiles from orbit"), 
		new Achievement(Achievement_ID.ARM_ACH_DEPLOY_32_REINFORCEMENTS, "YOUR_ACHIEVEMENT_ID_16", "Airborne", "Deploy 32 reinforcements"), 
		new Achievement(Achievement_ID.ARM_ACH_DEPLOY_128_REINFORCEMENTS, "YOUR_ACHIEVEMENT_ID_17", "Orbital deployment", "Deploy 128 reinforcements"), 
		new Achievement(Achievement_ID.ARM_ACH_BUILD_50_TOWERS, "YOUR_ACHIEVEMENT_ID_18", "Novice builder", "Build 50 towers"), 
		new Achievement(Achievement_ID.ARM_ACH_BUILD_200_TOWERS, "YOUR_ACHIEVEMENT_ID_19", "Aspiring builder", "Build 200 towers"), 
		new Achievement(Achievement_ID.ARM_ACH_BUILD_400_TOWERS, "YOUR_ACHIEVEMENT_ID_20", "Expert builder", "Build 400 towers"), 
		new Achievement(Achievement_ID.ARM_ACH_BUILD_800_TOWERS, "YOUR_ACHIEVEMENT_ID_21", "Master builder", "Build 800 towers"), 
		new Achievement(Achievement_ID.ARM_ACH_GAIN_10_STARS, "YOUR_ACHIEVEMENT_ID_22", "Space Cadet", "Gain 10 stars"), 
		new Achievement(Achievement_ID.ARM_ACH_GAIN_20_STARS, "YOUR_ACHIEVEMENT_ID_23", "Lieutanant", "Gain 20 stars"), 
		new Achievement(Achievement_ID.ARM_ACH_GAIN_30_STARS, "YOUR_ACHIEVEMENT_ID_24", "Captain", "Gain 30 stars"), 
		new Achievement(Achievement_ID.ARM_ACH_GAIN_40_STARS, "YOUR_ACHIEVEMENT_ID_25", "Major", "Gain 40 stars"), 
		new Achievement(Achievement_ID.ARM_ACH_GAIN_50_STARS, "YOUR_ACHIEVEMENT_ID_26", "Colonel", "Gain 50 stars"), 
		new Achievement(Achievement_ID.ARM_ACH_GAIN_75_STARS, "YOUR_ACHIEVEMENT_ID_27", "General", "Gain 75 stars"), 
		new Achievement(Achievement_ID.ARM_ACH_GAIN_90_STARS, "YOUR_ACHIEVEMENT_ID_28", "Planetary Marshall", "Gain 90 stars"), 
		new Achievement(Achievement_ID.ARM_ACH_GAIN_111_STARS, "YOUR_ACHIEVEMENT_ID_29", "Supreme Commander", "Gain all 111 stars"), 
		new Achievement(Achievement_ID.ARM_ACH_50_MELEE_KILLS, "YOUR_ACHIEVEMENT_ID_30", "See the white of their LEDs", "Destroy 50 robots in melee"), 
		new Achievement(Achievement_ID.ARM_ACH_100_MELEE_KILLS, "YOUR_ACHIEVEMENT_ID_31", "Might makes right in space", "Destroy 100 robots in melee"), 
		new Achievement(Achievement_ID.ARM_ACH_ARROW_KILL, "YOUR_ACHIEVEMENT_ID_32", "Wait, it actually worked?", "Destroy a robot with native arrows"), 
		new Achievement(Achievement_ID.ARM_ACH_128_FIRE_KILLS, "YOUR_ACHIEVEMENT_ID_33", "Burninate!", "Destroy 128 robots with fire"), 
		new Achievement(Achievement_ID.ARM_ACH_99_SATELLITE_KILLS, "YOUR_ACHIEVEMENT_ID_34", "Pinpoint accuracy", "Destroy 99 robots with satellites"), 
		new Achievement(Achievement_ID.ARM_ACH_128_ATOMIZER_KILLS, "YOUR_ACHIEVEMENT_ID_35", "JUDGEMENT", "Destroy 128 robots with Atomizer"), 
		new Achievement(Achievement_ID.ARM_ACH_50_INSTAKILLS, "YOUR_ACHIEVEMENT_ID_36", "Away with thee!", "Instakill 50 robots"), 
		new Achievement(Achievement_ID.ARM_ACH_384_STUNS, "YOUR_ACHIEVEMENT_ID_37", "Dazzling", "Stun 384 robots")
	};
	
	/// <summary>
	/// One achievement's local state. The is_achieved flag keeps Update from reporting the same
	/// achievement again.
	/// </summary>
	private class Achievement
	{
		public Achievement_ID ID;
		public string name;
		public string desc;
		/// <summary>
		/// Starts false and is set by Unlock_Achievement, or overwritten from the service's
		/// percentCompleted in ProcessLoadedAchievements.
		/// </summary>
		public bool is_achieved;
		/// <summary>
		/// The service-side ID. It is sent by Unlock_Achievement and matched by string equality in
		/// Get_Achievement_By_Google_Id.
		/// </summary>
		public string google_ID;
		
		/// <summary>
		/// The service ID comes second in the parameter list, ahead of name and desc, so argument
		/// order in list_achievements matters.
		/// </summary>
		public Achievement(Achievement_ID ID, string googleID, string name, string desc)
		{
			this.ID = ID;
			this.name = name;
			this.desc = desc;
			this.is_achieved = false;
			this.google_ID = googleID;
		}
		
		/// <summary>
		/// Used by the log line in ProcessLoadedAchievements. When no match is found, that line
		/// logs an empty value and ToString is not called.
		/// </summary>
		public override string ToString() {
			return "ID: " + this.ID.ToString() + ", Google ID: " + this.google_ID + ", name: " + this.name;
		}
	}
	
	/// <summary>
	/// Same lookup as Get_Instance, exposed as a property.
	/// </summary>
	public static Game_Achievements instance
	{
		get {return Get_Instance(); }
	}
	
	/// <summary>
	/// Returns the cached component if there is one, otherwise searches the loaded scenes once and
	/// caches the result. If none exists, null is returned and cached, so the next call searches
	/// again.
	/// </summary>
	public static Game_Achievements Get_Instance() {
		if (singleton_instance != null) {
			return singleton_instance;
		}
		
		// The as-cast yields null when no object is found, rather than throwing.
		singleton_instance = FindObjectOfType(typeof(Game_Achievements)) as Game_Achievements;
		return singleton_instance;
	}
	
	/// <summary>
	/// Runs before Start, so platform setup and sign-in begin before the counters are loaded.
	/// Sign-in finishes asynchronously in ProcessAuthentication.
	/// </summary>
	void Awake() {
		//User isn't authenticated, let's work on that
		Log.Message("Starting social services");
		
		// A default configuration with no extra options set.
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.Build();
			
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.DebugLogEnabled = false;
		// Activate makes the Play Games platform the target of Unity's Social calls, so
		// Social.localUser, LoadAchievements and ReportProgress below go to it.
		PlayGamesPlatform.Activate();
		
		// Update checks nothing until this sign-in succeeds, but the counters are still saved
		// while signed out.
		Social.localUser.Authenticate(ProcessAuthentication);
		// Keeps this object, and its in-memory counters, alive across scene loads, so one instance
		// serves the whole session.
		DontDestroyOnLoad(gameObject);
	}
	
	// Use this for initialization
	void Start () {		
		Log.Message("Game_Achievements::Start");
		
		// Each key must match its SetInt counterpart in Update exactly, or saved progress is read
		// back from a different key than it was written to.
		levels_started = NinjaPrefs.GetInt("stat_levels_started");
		bullets_fired = NinjaPrefs.GetInt("stat_bullets_fired");
		sniper_rounds_fired = NinjaPrefs.GetInt("stat_sniper_rounds_fired");
		sniper_kills = NinjaPrefs.GetInt("stat_sniper_kills");
		natives_saved = NinjaPrefs.GetInt("stat_natives_saved");
		unique_planet_x_levels_completed = NinjaPrefs.GetInt("stat_levels_completed");
		marines_fielded = NinjaPrefs.GetInt("stat_marines_fielded");
		forest_boss_killed = NinjaPrefs.GetInt("stat_forest_boss_killed");
		wasteland_boss_killed = NinjaPrefs.GetInt("stat_wasteland_boss_killed");
		swamp_boss_killed = NinjaPrefs.GetInt("stat_swamp_boss_killed");
		mountain_boss_killed = NinjaPrefs.GetInt("stat_mountain_boss_killed");
		final_boss_killed = NinjaPrefs.GetInt("stat_final_boss_killed");
		grenades_used = NinjaPrefs.GetInt("stat_grenades_used");
		// The key uses the singular "bombardment" while the field is plural; the write in Update
		// uses the same singular key.
		bombardments_used = NinjaPrefs.GetInt("stat_bombardment_used");
		reinforcements_called = NinjaPrefs.GetInt("stat_reinforcements_called");
		towers_built = NinjaPrefs.GetInt("stat_towers_built");
		total_stars = NinjaPrefs.GetInt("stat_total_stars");
		melee_kills = NinjaPrefs.GetInt("stat_melee_kills");
		arrow_kills = NinjaPrefs.GetInt("stat_arrow_kills");
		flamer_kills = NinjaPrefs.GetInt("stat_flamer_kills");
		satellite_kills = NinjaPrefs.GetInt("stat_satellite_kills");
		atomizer_kills = NinjaPrefs.GetInt("stat_atomizer_kills");
		instakills = NinjaPrefs.GetInt("stat_instakills");
		stuns = NinjaPrefs.GetInt("stat_stuns");
	}
	
	// Update is called once per frame
	void Update () {		
		// Before the service's achievement list arrives, every entry is still marked not achieved.
		// Achievements already earned on the service may therefore be reported once more in this
		// session.
		foreach (Achievement a in list_achievements) {
			//Don't unlock if we didn't get authenticated; the stats are still stored below
			if (a == null || false == Social.localUser.authenticated) {
				continue;
			}
			
			//If the current achievement has already been achieved, then continue onto the next ones
			if (a.is_achieved) {
				continue;
			}
			
			//Else, if the user has earned this achievement, then award them and set this achievement to complete
			switch (a.ID) {
			// Each case compares one counter with a fixed threshold. Entries sharing a counter
			// unlock independently once their own threshold is reached.
			case Achievement_ID.ARM_ACH_PLANETFALL:
				if (levels_started > 0) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_FOREST_COMPLETE:
				if (forest_boss_killed > 0) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_WASTELAND_COMPLETE:
				if (wasteland_boss_killed > 0) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_SWAMP_COMPLETE:
				if (swamp_boss_killed > 0) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_MOUNTAIN_COMPLETE:
				if (mountain_boss_killed > 0) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_CITY_COMPLETE:
				if (final_boss_killed > 0) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_ALL_LEVELS_COMPLETE:
				//37 = the number of levels in this game
				if (unique_planet_x_levels_completed >= 37) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_NATIVES_SAVED:
				if (natives_saved > 0) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_FIRE_256_SNIPER_ROUNDS:
				// With sniper_rounds_fired at 255 this check fails; the next
				// Increase_Sniper_Rounds_Fired call makes it 256, and the following frame unlocks
				// the achievement.
				if (sniper_rounds_fired >= 256) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_DESTROY_100_ROBOTS_WITH_SNIPERS:
				if (sniper_kills >= 100) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_FIELD_MARINES:
				if (marines_fielded > 0) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_FIELD_64_MARINES:
				if (marines_fielded >= 64) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_FIELD_256_MARINES:
				if (marines_fielded >= 256) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_USE_1337_GRENADES:
				if (grenades_used >= 1337) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_FIRE_500_MISSILES_FROM_ORBIT:
				if (bombardments_used >= 500) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_DEPLOY_32_REINFORCEMENTS:
				if (reinforcements_called >= 32) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_DEPLOY_128_REINFORCEMENTS:
				if (reinforcements_called >= 128) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_BUILD_50_TOWERS:
				if (towers_built >= 50) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_BUILD_200_TOWERS:
				if (towers_built >= 200) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_BUILD_400_TOWERS:
				if (towers_built >= 400) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_BUILD_800_TOWERS:
				if (towers_built >= 800) {
					Unlock_Achievement(a);
				}
				break;
			// Example: if Set_Total_Stars(45) was called, the 10, 20, 30 and 40 star entries all
			// unlock in one pass, while the 50 star check fails and is tried again every frame.
			case Achievement_ID.ARM_ACH_GAIN_10_STARS:
				if (total_stars >= 10) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_GAIN_20_STARS:
				if (total_stars >= 20) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_GAIN_30_STARS:
				if (total_stars >= 30) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_GAIN_40_STARS:
				if (total_stars >= 40) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_GAIN_50_STARS:
				if (total_stars >= 50) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_GAIN_75_STARS:
				if (total_stars >= 75) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_GAIN_90_STARS:
				if (total_stars >= 90) {
					Unlock_Achievement(a);
				}
				break;
			// The 111-star threshold and the 37-level threshold above are literal values here and
			// do not follow the game's content automatically.
			case Achievement_ID.ARM_ACH_GAIN_111_STARS:
				if (total_stars >= 111) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_50_MELEE_KILLS:
				if (melee_kills >= 50) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_100_MELEE_KILLS:
				if (melee_kills >= 100) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_ARROW_KILL:
				if (arrow_kills > 0) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_128_FIRE_KILLS:
				if (flamer_kills >= 128) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_99_SATELLITE_KILLS:
				if (satellite_kills >= 99) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_128_ATOMIZER_KILLS:
				if (atomizer_kills >= 128) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_50_INSTAKILLS:
				if (instakills >= 50) {
					Unlock_Achievement(a);
				}
				break;
			case Achievement_ID.ARM_ACH_384_STUNS:
				if (stuns >= 384) {
					Unlock_Achievement(a);
				}
				break;
			}
		}
		
		//If we earned some stats, then store them
		if (store_stats) {
			// All counters are written together, whichever one changed, using the same keys that
			// Start reads.
			NinjaPrefs.SetInt("stat_levels_started", levels_started);
			NinjaPrefs.SetInt("stat_bullets_fired", bullets_fired);
			NinjaPrefs.SetInt("stat_sniper_rounds_fired", sniper_rounds_fired);
			NinjaPrefs.SetInt("stat_sniper_kills", sniper_kills);
			NinjaPrefs.SetInt("stat_natives_saved", natives_saved);
			NinjaPrefs.SetInt("stat_levels_completed", unique_planet_x_levels_completed);
			NinjaPrefs.SetInt("stat_marines_fielded", marines_fielded);
			NinjaPrefs.SetInt("stat_forest_boss_killed", forest_boss_killed);
			NinjaPrefs.SetInt("stat_wasteland_boss_killed", wasteland_boss_killed);
			NinjaPrefs.SetInt("stat_swamp_boss_killed", swamp_boss_killed);
			NinjaPrefs.SetInt("stat_mountain_boss_killed", mountain_boss_killed);
			NinjaPrefs.SetInt("stat_final_boss_killed", final_boss_killed);
			NinjaPrefs.SetInt("stat_grenades_used", grenades_used);
			NinjaPrefs.SetInt("stat_bombardment_used", bombardments_used);
			NinjaPrefs.SetInt("stat_reinforcements_called", reinforcements_called);
			NinjaPrefs.SetInt("stat_towers_built", towers_built);
			NinjaPrefs.SetInt("stat_total_stars", total_stars);
			NinjaPrefs.SetInt("stat_melee_kills", melee_kills);
			NinjaPrefs.SetInt("stat_arrow_kills", arrow_kills);
			NinjaPrefs.SetInt("stat_flamer_kills", flamer_kills);
			NinjaPrefs.SetInt("stat_satellite_kills", satellite_kills);
			NinjaPrefs.SetInt("stat_atomizer_kills", atomizer_kills);
			NinjaPrefs.SetInt("stat_instakills", instakills);
			NinjaPrefs.SetInt("stat_stuns", stuns);
		}
	}

    void OnEnable () {
	}

    void OnDestroy () {
    }
	
	/// <summary>
	/// Marks the entry achieved before reporting, so the next Update skips it even though the
	/// report's outcome is not observed.
	/// </summary>
	void Unlock_Achievement(Achievement achievement) {
		achievement.is_achieved = true;
		
		// ReportProgress receives the service ID; the enum name goes only into the log line.
		string str_id = achievement.google_ID;
		Log.Message("Reporting achievement id " + achievement.ID.ToString() + " (using string: " + str_id + ")");
		
		// A progress of 100.0 reports the achievement as fully complete. Passing a null callback
		// means success or failure is not checked, and is_achieved stays true either way.
		Social.ReportProgress(str_id, 100.0, null);
		// Raising store_stats here makes the next Update persist the counters along with the
		// unlock.
		store_stats = true;
	}
	
	/// <summary>
	/// Callback for the Authenticate call in Awake. It loads the service's achievement states only
	/// when sign-in succeeds.
	/// </summary>
	void ProcessAuthentication (bool success) {
		if (true == success) {
			Log.Message("Authenticated, checking achievements");
			//Load all required achievements into memory. Another method
			//will perform the actual unlocking of achievements
			Social.LoadAchievements(ProcessLoadedAchievements);
			
			//Show a popup automatically if an achievement is unlocked
			GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
		}
		else {
			Log.Message("Failed to authenticate");
		}
	}
		
	//Iterates through every loaded achievement
	void ProcessLoadedAchievements(IAchievement [] achievements) {
		// An empty array leaves all local flags as they are, so Update keeps treating them as not
		// yet achieved.
		if (0 == achievements.Length ) {
			Log.Message("Error: no achievements found");            
		}
		else 
		{
			Log.Message("Got " + achievements.Length + " achievements");
			
			foreach (IAchievement a in achievements) {
				// Matching depends only on the service ID; a loaded achievement whose ID is not in
				// list_achievements is logged as an error and ignored.
				var found = Get_Achievement_By_Google_Id(a.id);
				
				Log.Message("Achievement: " + found);
				
				// Only entries matched by service ID take the loaded state; local entries missing
				// from the loaded list keep their current flag.
				if (found != null) {
					
					//If the user has 100% progress of the achievement completed, then set this applications
					//cache value to done as well
					if (a.percentCompleted >= 100.0) {
						// This stops Update from reporting an achievement the service already
						// shows as complete.
						found.is_achieved = true;
					}
					//If the user only has some progress in the achievement, then set the app value to false
					//Failsafe just in case the user reset the achievements
					else {
						found.is_achieved = false;
					}
				}
				else {
					Log.Error("No achievement by ID " + a.id + " found");
				}
			}
		}
	}
	
	//This function grabs an achievement by using the achievements service ID
	private Achievement Get_Achievement_By_Google_Id(string id)
	{
		// Linear search by exact string match that returns the first entry with this service ID.
		foreach (Achievement a in list_achievements)
		{
			if (a.google_ID == id)
			{
				return a;
			}
		}
		
		// Null tells ProcessLoadedAchievements that the loaded ID has no local entry.
		return null;
	}
	
	/// <summary>
	/// Called by gameplay code when a level begins. The first call lets Update unlock the
	/// Planetfall entry once signed in.
	/// </summary>
	public void Increase_Levels_Started()
	{
		// The logged value is the count before this call's increment.
		Log.Message("Increase_Levels_Started: " + levels_started);
		levels_started++;
		store_stats = true;
	}
	
	public void Increase_Bullets_Fired()
	{
		bullets_fired++;
		store_stats = true;
	}
	
	public void Increase_Sniper_Rounds_Fired()
	{
		sniper_rounds_fired++;
		store_stats = true;
	}
	
	public void Increase_Marines_Fielded()
	{
		marines_fielded++;
		store_stats = true;
	}
	
	/// <summary>
	/// Maps the finished level's biome to its boss counter. Any other Level_Type value changes no
	/// counter but still raises store_stats.
	/// </summary>
	public void Increase_Bosses_Defeated(Level_Type lt)
	{
		switch (lt) {
		case Level_Type.Forest:
			forest_boss_killed++;
			break;
		case Level_Type.Wasteland:
			wasteland_boss_killed++;
			break;
		case Level_Type.Swamp:
			swamp_boss_killed++;
			break;
		case Level_Type.Mountain:
			mountain_boss_killed++;
			break;
		case Level_Type.City:
			final_boss_killed++;
			break;
		}
		
		store_stats = true;
	}
	
	/// <summary>
	/// Assigns rather than increments, so the caller passes the total number of distinct levels
	/// completed. For example, passing 37 meets the all-levels threshold in Update.
	/// </summary>
	public void Set_Unique_Levels_Completed(int num)
	{
		unique_planet_x_levels_completed = num;
		store_stats = true;
	}
	
	public void Increase_Natives_Saved()
	{
		natives_saved++;
		store_stats = true;
	}
	
	public void Increase_Sniper_Kills()
	{
		sniper_kills++;
		store_stats = true;
	}
	
	public void Increase_Grenades_Used()
	{
		grenades_used++;
		store_stats = true;
	}
	
	public void Increase_Bombardments_Used()
	{
		bombardments_used++;
		store_stats = true;
	}
	
	public void Increase_Reinforcements_Called()
	{
		reinforcements_called++;
		store_stats = true;
	}
	
	public void Increase_Towers_Built()
	{
		towers_built++;
		store_stats = true;
	}
	
	/// <summary>
	/// Like Set_Unique_Levels_Completed, this replaces the stored total. A lower value than before
	/// lowers the saved count, but achievements already unlocked stay flagged.
	/// </summary>
	public void Set_Total_Stars(int total)
	{
		total_stars = total;
		store_stats = true;
	}
	
	public void Increase_Melee_Kills()
	{
		melee_kills++;
		store_stats = true;
	}
	
	/// <summary>
	/// A single call is enough for the arrow achievement, whose check in Update is arrow_kills &gt;
	/// 0.
	/// </summary>
	public void Increase_Arrow_Kills()
	{
		arrow_kills++;
		store_stats = true;
	}
	
	public void Increase_Flamer_Kills()
	{
		flamer_kills++;
		store_stats = true;
	}
	
	public void Increase_Satellite_Kills()
	{
		satellite_kills++;
		store_stats = true;
	}
	
	public void Increase_Atomizer_Kills()
	{
		atomizer_kills++;
		store_stats = true;
	}
	
	public void Increase_Instakills()
	{
		instakills++;
		store_stats = true;
	}
	
	/// <summary>
	/// Every counter method follows the same pattern: change the field, then raise store_stats so
	/// the next Update saves it and rechecks the thresholds.
	/// </summary>
	public void Increase_Stuns()
	{
		stuns++;
		store_stats = true;
	}
}
