/// <summary>
/// The tutorial's steps: Right waits for the player to steer right, then Done.
/// </summary>
public enum TutorialStep {
	Right,
	Done
}
