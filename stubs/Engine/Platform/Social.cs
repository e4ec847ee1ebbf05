// Stand-in for the engine's Social API: a local platform that authenticates at once and keeps scores and achievements.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	public static class Social {
		public static ISocialPlatform Active { get; set; } = new Local();
		public static ILocalUser localUser { get { return Active.localUser; } }
	}
}

namespace UnityEngine.SocialPlatforms {
	/// <summary>
	/// Only authenticated is kept in this stub, while Unity's ILocalUser also carries the user
	/// profile, friends and its own Authenticate.
	/// </summary>
	public interface ILocalUser {
		bool authenticated { get; }
	}

	public interface IAchievement {
	}

	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void Authenticate(ILocalUser user, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	// The local platform: keeps the best score per leaderboard and the progress per achievement.
	public class Local : ISocialPlatform {
		sealed class User : ILocalUser {
			public bool authenticated { get; set; }
		}
		sealed class Achievement : IAchievement {
		}

		readonly User user = new User();
		public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
		public readonly Dictionary<string, double> Progress = new Dictionary<string, double>();

		public ILocalUser localUser { get { return user; } }
		public void Authenticate(ILocalUser u, Action<bool> callback) {
			user.authenticated = true;
			Debug.Log("Social: authenticated");
			if (callback != null) callback(true);
		}
		public void ReportScore(long score, string board, Action<bool> callback) {
			long best;
			if (!Scores.TryGetValue(board, out best) || score > best) Scores[board] = score;
			Debug.Log("Social: score " + score + " on " + board);
			if (callback != null) callback(true);
		}
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Progress[achievementID] = progress;
			Debug.Log("Social: achievement " + achievementID + " at " + progress);
			if (callback != null) callback(true);
		}
		public void LoadAchievements(Action<IAchievement[]> callback) {
			var list = new List<IAchievement>();
			// One empty achievement is returned for each kept progress entry, with no id or
			// progress, while Unity's IAchievement carries both.
			foreach (var kv in Progress) list.Add(new Achievement());
			if (callback != null) callback(list.ToArray());
		}
		public void ShowAchievementsUI() {
			Debug.Log("Social: achievements UI (" + Progress.Count + " kept)");
			foreach (var kv in Progress) Debug.Log("Social:   " + kv.Key + " " + kv.Value);
		}
		public void ShowLeaderboardUI() {
			Debug.Log("Social: leaderboard UI (" + Scores.Count + " kept)");
			foreach (var kv in Scores) Debug.Log("Social:   " + kv.Key + " " + kv.Value);
		}
	}
}
