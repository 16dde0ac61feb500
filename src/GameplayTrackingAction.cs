// Saved packed as (int)action * 65536 + milliseconds, so the values must stay small and unchanged.
// The input code sends InputLeft/InputRight while achievements and the replay read Left/Right:
// the aliases make them the same values.
public enum GameplayTrackingAction {
	Left = 0,
	Right = 1,
	Stop = 2,
	PowerupBullet = 3,
	PowerupShield = 4,
	InputLeft = Left,
	InputRight = Right
}
