/*
 * Exercises AdvancePool, reached through AdvancePool.Instance, and the components that react to
 * its spawns and despawns. Tests build prefabs, preload or spawn them, then check the pool's
 * children, each object's active state, parent and pose, and the warnings caught with Logged.
 * Time-driven parts are advanced with Engine.Step and Engine.Run, so each assertion sits just
 * before or just after a configured delay.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PoolingTests : EngineTest {
	// A pooled effect: its child particle system is played on spawn and stopped on despawn by ParticleSystemSpawnControl.
	static Transform Spark() {
		var prefab = Engine.CreatePrefab("Spark");
		var fx = Engine.CreatePrefab("Fx");
		fx.transform.parent = prefab.transform;
		// With playOnAwake off, a playing system after Spawn can only come from the spawn control
		// and not from the object waking.
		fx.AddComponent<ParticleSystem>().playOnAwake = false;
		fx.AddComponent<ParticleSystemSpawnControl>();
		return prefab.transform;
	}

	[Fact]
	public void PoolPreloadsSpawnsAndTakesBackWithMessagesToChildren() {
		var prefab = Spark();
		var pool = AdvancePool.Instance;
		// Preloaded copies wait as inactive children of the pool and keep the prefab's name
		// without a clone suffix.
		pool.AddItem(prefab, 2);
		Assert.Equal(2, pool.transform.childCount);
		var first = pool.transform.GetChild(0);
		Assert.Equal("Spark", first.name);
		Assert.False(first.gameObject.activeSelf);

		// The first preloaded child is the one handed out; Euler(0, 0, 90) turns the right axis
		// onto up, which the later check on t.right expects.
		var t = pool.Spawn(prefab, new Vector3(1, 2, 0), Quaternion.Euler(0, 0, 90));
		Assert.Same(first, t);
		Assert.Null(t.parent);
		Assert.True(t.gameObject.activeSelf);
		Near(new Vector3(1, 2, 0), t.position);
		Near(Vector3.up, t.right);
		var ps = t.GetComponentInChildren<ParticleSystem>();
		Assert.True(ps.isPlaying);

		// Despawn is expected to stop the child particles, deactivate the object and parent it
		// back under the pool, ready for reuse.
		pool.Despawn(t);
		Assert.False(ps.isPlaying);
		Assert.False(t.gameObject.activeSelf);
		Assert.Same(pool.transform, t.parent);
		Assert.Empty(Engine.Logs);
	}

	[Fact]
	public void FirstSpawnMakesAPoolOfOneAndAnEmptyPoolGrowsByFive() {
		var prefab = Engine.CreatePrefab("Dot").transform;
		var pool = AdvancePool.Instance;
		// An unregistered prefab gets a pool of one on its first spawn, and that instance is
		// handed straight out, leaving no child in reserve.
		var a = pool.Spawn(prefab, Vector3.zero, Quaternion.identity);
		Assert.Equal(0, pool.transform.childCount);
		// The now empty pool grows by five: one is handed out and four stay behind as children.
		var b = pool.Spawn(prefab, Vector3.zero, Quaternion.identity);
		Assert.NotSame(a, b);
		Assert.Equal(4, pool.transform.childCount);
	}

	[Fact]
	public void APoolAddedTwiceIsToppedUpAndASecondPoolComponentRemovesItself() {
		var prefab = Engine.CreatePrefab("Dot").transform;
		var pool = AdvancePool.Instance;
		pool.AddItem(prefab, 2);
		// A second AddItem for the same prefab adds to the first: 2 + 3 gives five children.
		pool.AddItem(prefab, 3);
		Assert.Equal(5, pool.transform.childCount);

		var other = new GameObject("Other").AddComponent<AdvancePool>();
		Logged(LogType.Warning, "Another AdvancePool detected, deleting the script!");
		Engine.Step();
		// Unity's overloaded equality makes a destroyed component compare equal to null; the first
		// pool stays the Instance.
		Assert.True(other == null);
		Assert.Same(pool, AdvancePool.Instance);
	}

	[Fact]
	public void NullPrefabsAndNegativeCountsThrow() {
		var pool = AdvancePool.Instance;
		Assert.Throws<ArgumentNullException>(() => pool.Spawn(null, Vector3.zero, Quaternion.identity));
		// AddItem reads the name before AdvancePoolItem's own null check.
		Assert.Throws<NullReferenceException>(() => pool.AddItem(null, 1));
		var e = Assert.Throws<ArgumentException>(() => pool.AddItem(Engine.CreatePrefab("Dot").transform, -1));
		Assert.StartsWith("Invalid preload count", e.Message);
	}

	[Fact]
	public void DespawnWarnsAboutObjectsItDoesNotHold() {
		var prefab = Spark();
		var pool = AdvancePool.Instance;
		var t = pool.Spawn(prefab, Vector3.zero, Quaternion.identity);
		pool.Despawn(t);
		pool.Despawn(t);
		Logged(LogType.Warning, "Despawning already despawned object");
		pool.Despawn(new GameObject("Stranger").transform);
		Logged(LogType.Warning, "Pool does not contain this transform!");
		// An active object that only shares the prefab's name is taken in and handed out later.
		var lookalike = new GameObject("Spark").transform;
		pool.Despawn(lookalike);
		Logged(LogType.Warning, "Transform is already despawned");
		// Pooled objects come out in the order they went in: t first, then the lookalike.
		Assert.Same(t, pool.Spawn(prefab, Vector3.zero, Quaternion.identity));
		Assert.Same(lookalike, pool.Spawn(prefab, Vector3.zero, Quaternion.identity));
	}

	[Fact]
	public void TimedDespawnReturnsTheObjectAfterItsTime() {
		var prefab = Engine.CreatePrefab("Shot");
		prefab.AddComponent<TimedDespawn>().TimeToDespawn = 0.5f;
		var pool = AdvancePool.Instance;
		var t = pool.Spawn(prefab.transform, Vector3.zero, Quaternion.identity);
		// With TimeToDespawn 0.5, the object is still out at 0.4 s and back in the pool by 0.6 s.
		Engine.Run(0.4f);
		Assert.True(t.gameObject.activeSelf);
		Engine.Run(0.2f);
		Assert.False(t.gameObject.activeSelf);
		Assert.Same(pool.transform, t.parent);
	}

	[Fact]
	public void DestroyAfterTimeDestroysItsObjectThatLongAfterStart() {
		var go = new GameObject("Debris");
		go.AddComponent<DestroyAfterTime>().Time = 1f;
		// The checks straddle the one second: present at 0.9 s, destroyed by 1.1 s.
		Engine.Run(0.9f);
		Assert.False(go == null);
		Engine.Run(0.2f);
		Assert.True(go == null);
	}

	[Fact]
	public void OnDespawnInstantiateSpawnsItsPrefabWhereTheObjectWas() {
		var shot = Engine.CreatePrefab("Shot");
		shot.AddComponent<OnDespawnInstantiate>().Prefab = Engine.CreatePrefab("Puff").transform;
		var pool = AdvancePool.Instance;
		pool.Despawn(pool.Spawn(shot.transform, new Vector3(3, 4, 0), Quaternion.identity));
		// GameObject.Find by the plain name shows the new instance carries the prefab's name.
		Near(new Vector3(3, 4, 0), GameObject.Find("Puff").transform.position);
	}

	[Fact]
	public void NovaSpawnsItsPrefabsEvenlyRoundItsRadius() {
		var nova = Engine.CreatePrefab("Nova").AddComponent<OnSpawnInstantiateNova>();
		nova.Prefab = Engine.CreatePrefab("Puff").transform;
		nova.Radius = 2f;
		nova.Count = 4;
		AdvancePool.Instance.Spawn(nova.transform, new Vector3(1, 0, 0), Quaternion.identity);
		var puffs = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Puff").ToArray();
		// The loop pairs puffs[i] with angle 90 × i, so it relies on FindObjectsOfType listing the
		// puffs in spawn order; each sits 2 units from the spawn point with its right axis
		// pointing outward.
		Assert.Equal(4, puffs.Length);
		for (int i = 0; i < 4; i++) {
			var dir = Quaternion.Euler(0, 0, 90 * i) * Vector3.right;
			Near(new Vector3(1, 0, 0) + 2 * dir, puffs[i].position);
			Near(dir, puffs[i].right);
		}
	}

	[Fact]
	public void TimedSpawnPreloadsInAwakeAndSpawnsAtItselfAfterItsDelay() {
		// Created inactive so the TimedSpawn fields are set before SetActive(true) wakes it; the
		// preload of three happens then.
		var go = Inactive("Spawner");
		go.transform.position = new Vector3(2, 0, 0);
		var s = go.AddComponent<TimedSpawn>();
		s.Prefab = Engine.CreatePrefab("Dot").transform;
		s.TimeToSpawn = 0.5f;
		s.InstanceCountToAddToPoolBoss = 3;
		go.SetActive(true);
		var pool = AdvancePool.Instance.transform;
		Assert.Equal(3, pool.childCount);
		Engine.Run(0.4f);
		Assert.Equal(3, pool.childCount);
		Engine.Run(0.2f);
		// By 0.6 s one Dot has left the pool, leaving two, and it stands at the spawner's
		// position.
		Assert.Equal(2, pool.childCount);
		Near(new Vector3(2, 0, 0), GameObject.Find("Dot").transform.position);
	}
}
