using UnityEngine;

/// <summary>
/// The hidden object on which every Job's coroutine runs (see Job).
/// </summary>
public class JobRunner : MonoBehaviour {
}
