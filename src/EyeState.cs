/*
 * Empty state type deriving from AbstractState, with no members of its own.
 */
using UnityEngine;
using Advance.StateMachine;

public class EyeState : AbstractState
{
}
