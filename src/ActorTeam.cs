/// <summary>
/// Names the two sides an actor can belong to: player or enemy.
/// </summary>
public enum ActorTeam {
	Player,
	Enemy
}
