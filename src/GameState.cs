using Advance.StateMachine;

/// <summary>
/// Base of the seven game states that GameLogic switches between. It adds nothing to
/// AbstractState, so the states keep their own Awake and Start.
/// </summary>
public abstract class GameState : AbstractState
{
}
