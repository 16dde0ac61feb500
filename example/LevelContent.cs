using UnityEngine;

/// <summary>
/// What a level holds beside the eye and its bullets: other enemies, hazards and pickups.
/// </summary>
public static class LevelContent {
	public static void Build(int levelIndex, Eye eye, GameObject bullet) {
	}
}
