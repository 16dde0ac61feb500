/*
 * Keeps reusable copies of prefabs so objects can be spawned and despawned without instantiating
 * each time. One AdvancePool component, found or created on first access, maps each prefab name to
 * an AdvancePoolItem that holds a queue of idle copies and a set of live ones. Spawn takes a copy
 * from that queue, detaches and places it, activates it and broadcasts OnSpawned. Despawn
 * broadcasts OnDespawned, deactivates the copy, queues it again and reparents it under the pool.
 * When a queue runs dry, the item raises its target by PreloadOnEmptyCount and instantiates the
 * shortfall.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdvancePool : MonoBehaviour {
	#region Section

	private const string SPAWNED_MESSAGE_NAME   = "OnSpawned";
	private const string DESPAWNED_MESSAGE_NAME = "OnDespawned";
	
	private const int DefaultPreloadCount = 1;
	
	[HideInInspector]
	public Transform _myTransform;
	
	/// <summary>
	/// Keyed by prefab name; Preload renames every copy to that name, which is how Despawn finds
	/// the item from t.name alone.
	/// </summary>
	private Dictionary<string, AdvancePoolItem> _poolItems = new Dictionary<string, AdvancePoolItem>();
	
	static AdvancePool _instance;
	public static AdvancePool Instance
	{
		get
		{
			// Falls back to a scene search and then to a new GameObject, so the first caller gets
			// a pool even when none was placed in the scene.
			if (_instance == null)
			{
				_instance = (AdvancePool)FindObjectOfType(typeof(AdvancePool));
				if (_instance == null)
				{
					GameObject go = new GameObject("AdvancePool");
					_instance = go.AddComponent<AdvancePool>();
				}
			}
				
			return _instance;
		}
	}

	void Awake() 
	{
		if (_instance == null) 
		{
			_instance = this;
		}
		else if (_instance != this) 
		{
			Debug.LogWarning("Another AdvancePool detected, deleting the script!");
			// Only the duplicate component is destroyed; its GameObject stays.
			Destroy(this);
		}
		
		_myTransform = transform;
	}

	public const int PreloadOnEmptyCount = 5;
	#endregion Section

	#region Pool API Methods
	/// <summary>
	/// Adds to an existing item's target instead of replacing it, so repeated registrations of one
	/// prefab accumulate before Preload tops up.
	/// </summary>
	public void AddItem(Transform prefab, int preloadCount){
		if(_poolItems.ContainsKey(prefab.name)){
			AdvancePoolItem poolItem = _poolItems[prefab.name];
			poolItem.PreloadCount += preloadCount;
		}
		else{
			_poolItems.Add(prefab.name, new AdvancePoolItem(prefab, preloadCount));
		}
		
		_poolItems[prefab.name].Preload(_myTransform);
	}

	public Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation){
		if(prefab == null){
			throw new System.ArgumentNullException("Prefab is null");
		}
		
		//if there is no pooled Transform, create a default initial item
		if(_poolItems.ContainsKey(prefab.name) == false) {
			AddItem(prefab, DefaultPreloadCount);
		}

		//get a reference to the actual pooled Transform object
		Transform spawnedTransform = _poolItems[prefab.name].Spawn();
			
		//Parent the pooled Transform to nothing, so whomever requested it can now handle it
		spawnedTransform.parent = null;
		spawnedTransform.position = position;
		spawnedTransform.rotation = rotation;
		
		// The object is placed and activated before OnSpawned goes out, so receivers already see
		// their new position.
		spawnedTransform.gameObject.SetActive(true);
		spawnedTransform.BroadcastMessage(SPAWNED_MESSAGE_NAME, SendMessageOptions.DontRequireReceiver);
		
		return spawnedTransform;
	}

	//Used to return an object to this AdvancePool
	public void Despawn(Transform t)
	{
		if(t.gameObject.activeSelf) {
			if (_poolItems.ContainsKey (t.name)) {
					// OnDespawned is broadcast while the object is still active and still parented
					// where the caller left it.
					t.BroadcastMessage (DESPAWNED_MESSAGE_NAME, SendMessageOptions.DontRequireReceiver);
					t.gameObject.SetActive (false);
					_poolItems [t.name].Despawn (t);
					// Idle copies stay under the pool's transform until the next Spawn detaches
					// them.
					t.parent = _myTransform;
			} else {
					Debug.LogWarning ("Pool does not contain this transform!");
			}
		} else {
			Debug.LogWarning("Despawning already despawned object");
		}
	}

	#endregion Section
}


public class AdvancePoolItem
{
	//A prefab that instances will be cloned from - Changed to Transform for memory optimisation as GetComponent is not required
	public Transform Prefab;
	public int PreloadCount;	
	private HashSet<Transform> _spawned = new HashSet<Transform>();
	private Queue<Transform> _despawned = new Queue<Transform>();

	public AdvancePoolItem(Transform prefab, int preloadCount){
		if(prefab == null){
			throw new System.ArgumentNullException("Prefab is null!");
		}
		
		if(preloadCount < 0){
			throw new System.ArgumentException("Invalid preload count, must be greater than or equal to zero!");
		}
		
		PreloadCount = preloadCount;
		Prefab = prefab;
	}

	public void Preload(Transform poolBossTransform){
		// Live and idle copies both count toward the target, so only the shortfall is created:
		// with 3 spawned, 0 idle and a target of 8, copies 3 through 7 are made.
		int toPreload = (_spawned.Count + _despawned.Count);

		for(int i = toPreload; i < PreloadCount; i++){
			Transform preloadedTransform = GameObject.Instantiate(Prefab);
			preloadedTransform.gameObject.SetActive(false);
			preloadedTransform.name = Prefab.name;
			preloadedTransform.parent = poolBossTransform;
			_despawned.Enqueue(preloadedTransform);
		}
	}

	// Gets a pooled Transform, preloading more if none are left
	public Transform Spawn(){
		// When live copies already meet the target, raising it by PreloadOnEmptyCount makes
		// Preload create 5 new copies.
		if(_despawned.Count == 0)
		{
			PreloadCount += AdvancePool.PreloadOnEmptyCount;
			Preload(AdvancePool.Instance._myTransform);
		}
		
		if(_despawned.Count > 0){
			Transform spawnedTransform = _despawned.Dequeue();
			
			if(_spawned.Contains(spawnedTransform) == false){
				_spawned.Add(spawnedTransform);
			} else {
				Debug.LogWarning("Transform is already spawned");
			}
			
			return spawnedTransform;
		}
		
		Debug.LogWarning("Nothing to spawn");
		
		return null;
	}

	// Despawns existing Transform
	public void Despawn(Transform t){ 
		if(_spawned.Contains(t)){
			_spawned.Remove(t);
		} else {
			Debug.LogWarning("Transform is already despawned");
		}
		_despawned.Enqueue(t);
	}
}
