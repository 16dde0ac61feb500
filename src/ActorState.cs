/*
 * Shared base for actor states; it adds nothing beyond its type.
 */
using Advance.StateMachine;

public abstract class ActorState : AbstractState {

}
