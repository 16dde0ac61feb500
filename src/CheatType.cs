// Names are sent to analytics and logged.
public enum CheatType {
	ObscuredTypes,
	ObscuredPrefs,
	Injection,
	WallHack,
	LevelIDs
}
