// Stand-in for Stan's Assets Ultimate Mobile game services and settings: achievements are kept as unlocked ids; the settings hold placeholder values a host may set.
using System.Collections.Generic;
using UnityEngine;

public class UM_Achievement {
	public string AndroidId;
}

public class UltimateMobileSettings {
	static UltimateMobileSettings _instance;
	public static UltimateMobileSettings Instance { get { return _instance ?? (_instance = new UltimateMobileSettings()); } }

	// Empty until a host adds the game's achievements.
	public List<UM_Achievement> Achievements = new List<UM_Achievement>();

	internal static void Reset() {
		_instance = null;
	}
}

public class UM_GameServiceManager {
	static UM_GameServiceManager _instance;
	public static UM_GameServiceManager instance { get { return _instance ?? (_instance = new UM_GameServiceManager()); } }
	public static UM_GameServiceManager Instance { get { return instance; } }

	// Stand-in only: the unlocked achievement ids, for tests to read.
	public static readonly HashSet<string> Unlocked = new HashSet<string>();

	public void UnlockAchievement(string id) {
		Unlocked.Add(id);
		Debug.Log("GameService: achievement unlocked " + id);
	}

	public void ResetAchievements() {
		Unlocked.Clear();
	}

	public void ShowAchievementsUI() {
		Debug.Log("GameService: achievements UI (nothing shown here)");
	}

	internal static void Reset() {
		_instance = null;
		Unlocked.Clear();
	}
}
