using UnityEngine;
using System.Collections;

public class PrefabSpawner : MonoBehaviour
{
    public float SpawnDelayTime = 1;
    public Transform Prefab;
    float _currentTime;
    Transform MyTransform;
    public float InitialDelay;
    public bool IsReactingToPlayer;

    void Start()
    {
        if (IsReactingToPlayer)
        {
            PlayerActor.Instance.OnDied.AddListener(OnPlayerDied);
            PlayerActor.Instance.OnSpawned.AddListener(OnPlayerSpawned);
        }
        
        MyTransform = transform;
        // Starting the timer at SpawnDelayTime minus InitialDelay makes the first spawn wait just
        // over InitialDelay: with 1 and 0.25 it begins at 0.75 and spawns once it passes 1.
        _currentTime = SpawnDelayTime - InitialDelay;
        StartCoroutine("Spawn");
    }

    void OnPlayerDied()
    {
        Debug.Log("Player died");
        
        StopCoroutine("Spawn");
    }

    void OnPlayerSpawned()
    {
        Debug.Log("Player spawned");
        
        // Restarting leaves _currentTime as it was, so the countdown resumes rather than
        // resetting.
        StopCoroutine("Spawn");
        StartCoroutine("Spawn");
    }
    
    IEnumerator Spawn()
    {
        while (true)
        {
            _currentTime += Time.deltaTime;
            if (_currentTime > SpawnDelayTime)
            {
                // Subtracting keeps the overshoot for the next interval, and at most one spawn
                // happens per frame.
                _currentTime -= SpawnDelayTime;

                AdvancePool.Instance.Spawn(Prefab, MyTransform.position, MyTransform.rotation);
            }
            yield return null;
        }
    }
}
