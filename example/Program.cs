using System;
using UnityEngine;

// The start: does the engine's part (loads the first scene, runs frames at 60 a second) and nothing more.
public static class Program {
	public static int Main() {
		Engine.Reset();
		Engine.RegisterScene("Main", BuildMain);
		Engine.LoadScene("Main");
		for (int second = 1; second <= 5; second++) {
			Engine.Run(1f);
			Console.WriteLine("t=" + Time.time.ToString("0.0") + "s: " + UnityEngine.Object.FindObjectsOfType<TimedDespawn>().Length + " pooled rings live, spinner at " +
				GameObject.Find("Spinner").transform.eulerAngles.z.ToString("0") + " deg, orbiter at " + GameObject.Find("Orbiter").transform.position);
		}
		return 0;
	}

	// The first scene: a camera, a spawner that takes a ring prefab with a generated mesh and a timed despawn from the pool,
	// and two moving objects.
	static void BuildMain() {
		var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		camera.orthographicSize = 10f;

		var ring = Engine.CreatePrefab("Ring");
		ring.AddComponent<MeshFilter>();
		ring.AddComponent<MeshRenderer>();
		ring.AddComponent<ProceduralMesh2DRing>();
		ring.AddComponent<TimedDespawn>().TimeToDespawn = 1.5f;

		var spawner = new GameObject("Spawner");
		spawner.SetActive(false);
		var timed = spawner.AddComponent<TimedSpawn>();
		timed.Prefab = ring.transform;
		timed.TimeToSpawn = 0.5f;
		spawner.SetActive(true);
		spawner.AddComponent<ConstantRotate2D>();

		new GameObject("Spinner").AddComponent<Rotate2D>().RotationSpeed = 90f;
		var orbiter = new GameObject("Orbiter").AddComponent<RadialSineMovement>();
		orbiter.RadiusBase = 4f;
	}
}
