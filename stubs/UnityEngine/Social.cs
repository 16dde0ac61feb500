// Engine stand-in: Unity's Social (local platform): the local user authenticates at once; ReportScore keeps each board's best score; no UI is shown.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	public static class Social {
		static LocalUser s_User = new LocalUser();
		public static ILocalUser localUser { get { return s_User; } }

		// Stand-in only: the best (highest) score reported per board, for tests to read.
		public static readonly Dictionary<string, long> BestScores = new Dictionary<string, long>();

		public static void ReportScore(long score, string board, Action<bool> callback) {
			bool ok = s_User.authenticated;
			if (!ok) Debug.Log("Social: not authenticated, score not reported");
			else {
				long best;
				if (!BestScores.TryGetValue(board, out best) || score > best) BestScores[board] = score;
			}
			if (callback != null) callback(ok);
		}

		public static void ShowLeaderboardUI() {
			Debug.Log("Social: leaderboard UI (nothing shown here)");
		}

		internal static void Reset() {
			s_User = new LocalUser();
			BestScores.Clear();
		}

		sealed class LocalUser : ILocalUser {
			public bool authenticated { get; private set; }
			public void Authenticate(Action<bool> callback) {
				authenticated = true;
				if (callback != null) callback(true);
			}
		}
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}
