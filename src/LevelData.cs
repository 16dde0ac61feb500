/*
 * Serializable record pairing a level's name with its difficulty.
 */
using System;

[Serializable]
public class LevelData
{
	public string Name;
	public GameDifficulty Difficulty;
}
