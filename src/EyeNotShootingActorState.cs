/// <summary>
/// An actor state with no behaviour of its own; Eye switches to it when the player dies and on
/// respawn.
/// </summary>
public class EyeNotShootingActorState : ActorState
{

}
