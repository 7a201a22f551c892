// Stand-in for the engine's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms and its
// GameCenter part; the engine is not available here). A local service, the platform that
// GooglePlayGames.PlayGamesPlatform.Activate puts behind it: sign-in succeeds as a local user,
// reported achievement progress is kept per id and loaded back.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement {
		string id { get; }
		double percentCompleted { get; }
		bool completed { get; }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter {
	public static class GameCenterPlatform {
		// Not the engine's API: the value last set, whether a banner would show when an
		// achievement completes (nothing is shown here).
		public static bool completionBannerEnabled { get; private set; }

		public static void ShowDefaultAchievementCompletionBanner(bool value) {
			completionBannerEnabled = value;
		}
	}
}

namespace UnityEngine {
	using UnityEngine.SocialPlatforms;

	public static class Social {
		class LocalUser : ILocalUser {
			public bool authenticated { get; set; }

			public void Authenticate(Action<bool> callback) {
				authenticated = true;
				if (callback != null)
					callback(true);
			}
		}

		class Achievement : IAchievement {
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed { get { return percentCompleted >= 100.0; } }
		}

		static LocalUser user = new LocalUser();
		static Dictionary<string, double> progress = new Dictionary<string, double>();

		public static ILocalUser localUser {
			get { return user; }
		}

		// Fails (false) until the user has signed in.
		public static void ReportProgress(string achievementID, double progress_percent, Action<bool> callback) {
			bool ok = user.authenticated;
			if (ok)
				progress[achievementID] = progress_percent;
			if (callback != null)
				callback(ok);
		}

		// What was reported, one entry per id (none before sign-in).
		public static void LoadAchievements(Action<IAchievement[]> callback) {
			List<IAchievement> list = new List<IAchievement>();
			if (user.authenticated)
				foreach (KeyValuePair<string, double> p in progress)
					list.Add(new Achievement { id = p.Key, percentCompleted = p.Value });
			callback(list.ToArray());
		}

		// FOR TESTS ONLY (not the engine's API): signed out, nothing reported.
		public static void ResetForTest() {
			user = new LocalUser();
			progress.Clear();
		}
	}
}
