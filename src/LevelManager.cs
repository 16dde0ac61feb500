using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// A static utility script that holds some useful constants and functions to manage the
/// player's level progress (completed levels).
/// </summary>
public static class LevelManager
{
	///<summary>
	/// The key for the level progress serialization. Collisions with another game that uses the same key
	/// in that same device are possible, but very improbable.
	///</summary>
	public static string PlayerPrefsLevelProgressKey = "LevelProgress";

	/// <summary>
	/// This function gets the maximum level reached as a value in LevelDataList.
	///
	/// Should return a value from LevelDataList or 0 if no level was completed
	/// </summary>
	public static int GetMaximumLevelReached()
	{
		// Returns 0 when nothing has been saved under the key yet.
		return ObscuredPrefs.GetInt(PlayerPrefsLevelProgressKey, 0);
	}

	/// <summary>
	/// This function updates the level progress in case the current level passed results in
	/// unlocking another level, returning if there was a unlocked level now.
	///
	/// Example:
	/// The maximum level reached is 1, but you played level 5, overcoming level 3.
	/// This function returns true and updates the level value to 3.
	/// </summary>
	public static bool UpdateLevelPassed(int level)
	{
		// If it's a level higher than the last maximum, overwrite it in the save
		if (GetMaximumLevelReached() < level)
		{
			// Progress only ever rises. A value equal to or below the stored one returns false and
			// leaves the save untouched. For example, with 3 stored, passing 2 changes nothing.
			ObscuredPrefs.SetInt(PlayerPrefsLevelProgressKey, level);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Resets the level progress.
	/// </summary>
	public static void ResetLevelProgress()
	{
		// Values go through ObscuredPrefs, so they are not stored as plain PlayerPrefs integers.
		ObscuredPrefs.SetInt(PlayerPrefsLevelProgressKey, 0);
	}

	/// <summary>
	/// This function enables all levels in the LevelDataList for play just by setting the serialized
	/// limit to the ammountof data in LevelDataList.
	/// </summary>
	public static void EnableAllLevels()
	{
		// Stores the number of entries in LevelDataList as the level reached.
		ObscuredPrefs.SetInt(PlayerPrefsLevelProgressKey, GameLogic.Instance.LevelDataList.Count);
	}
}
