/*
 * Empty actor state that adds no members to ActorState.
 */
using UnityEngine;

public class PlayerStateIdle : ActorState
{

}
