// Engine stand-in only (no such class in Unity): lets a host drive the stand-in: register scene builders, load the first scene,
// advance frames, set input and platform, name the PlayerPrefs file, read the log, and reset everything between tests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public static class Engine {
		public struct LogEntry {
			public readonly LogType Type;
			public readonly string Message;
			public LogEntry(LogType type, string message) { Type = type; Message = message; }
			public override string ToString() { return Type + ": " + Message; }
		}

		public static readonly List<LogEntry> Logs = new List<LogEntry>();
		public static bool EchoLogs = true;
		public static bool HasQuit { get { return World.quit; } }
		static string prefsFile;
		static double fixedAccumulator;

		// Scenes get build indices in the order they are registered.
		public static void RegisterScene(string name, Action build) {
			if (!World.sceneNames.Contains(name)) World.sceneNames.Add(name);
			World.scenes[name] = build;
		}
		// Loads a scene at once, as the player loads the first scene.
		public static void LoadScene(string name) { World.LoadLevel(name); }

		// A prefab: an object outside the scene that gets no messages and is not found; Instantiate makes live copies.
		public static GameObject CreatePrefab(string name) {
			var go = new GameObject(name);
			go.isAsset = true;
			return go;
		}

		public static string PrefsFile {
			get { return prefsFile; }
			set { prefsFile = value; PlayerPrefs.Load(value); }
		}

		public static void SetPlatform(RuntimePlatform platform, bool isEditor = false) { Application.platform = platform; Application.isEditor = isEditor; }
		public static void SetInternetReachability(NetworkReachability reachability) { Application.internetReachability = reachability; }
		public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }
		public static void SetKey(KeyCode key, bool held) { if (held) Input.keys.Add(key); else Input.keys.Remove(key); }
		public static void SetMouseButton(int button, bool held) { Input.buttons[button] = held; }
		public static void SetMousePosition(Vector2 position) { Input.mouse = position; }
		public static void SetTouches(params Touch[] touches) { Input.touchList = touches; }

		// One frame: Start, FixedUpdate rounds with physics, Update, coroutines and Invoke, LateUpdate, end of frame, destroys, scene load.
		public static void Step(float deltaTime = 1f / 60f) {
			if (World.quit) return;
			Time.frames++;
			Time.unscaledDelta = deltaTime;
			Time.unscaledTimeD += deltaTime;
			Time.delta = deltaTime * Time.scale;
			Time.timeD += Time.delta;

			RunStarts();
			fixedAccumulator += Time.delta;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6) {
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.delta = Time.fixedDeltaTime;
				World.Send("FixedUpdate", Started);
				Physics2DWorld.Step(Time.fixedDeltaTime);
				Resume(Coroutine.Wait.FixedUpdate);
				Time.delta = deltaTime * Time.scale;
			}
			World.Send("Update", Started);
			RunInvokes();
			Resume(Coroutine.Wait.NextFrame);
			World.Send("LateUpdate", Started);
			Resume(Coroutine.Wait.EndOfFrame);
			World.RunDestroys();
			World.Compact();
			if (World.quitPending) {
				World.Send("OnApplicationQuit", c => c is MonoBehaviour);
				World.quit = true;
			}
			if (World.pendingLevel != null) {
				var level = World.pendingLevel;
				World.pendingLevel = null;
				World.LoadLevel(level);
			}
			Input.EndFrame();
		}

		// Steps whole frames for the given time.
		public static void Run(float seconds, float deltaTime = 1f / 60f) {
			for (float t = 0f; t < seconds - 1e-4f && !World.quit; t += deltaTime) Step(deltaTime);
		}

		static bool Started(Component c) { return c.started && c.IsEnabled; }

		static void RunStarts() {
			foreach (var c in World.components.ToArray()) {
				if (c.started || c.destroyed || !c.awoken || !c.IsEnabled || !(c is MonoBehaviour) || !c.m_GameObject.Live) continue;
				c.started = true;
				Messages.Call(c, "Start");
			}
		}

		static void Resume(Coroutine.Wait phase) {
			foreach (var mb in World.components.OfType<MonoBehaviour>().Where(m => m.coroutines.Count > 0).ToArray())
				foreach (var c in mb.coroutines.ToArray())
					if (!mb.destroyed && c.Ready(phase)) c.Advance();
		}

		static void RunInvokes() {
			foreach (var mb in World.invokers.ToArray()) {
				foreach (var inv in mb.invokes.ToArray()) {
					if (mb.destroyed || inv.at > Time.timeD || !mb.invokes.Contains(inv)) continue;
					if (inv.repeatRate > 0f) inv.at += inv.repeatRate; else mb.invokes.Remove(inv);
					if (!Messages.Call(mb, inv.methodName))
						Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + inv.methodName + " couldn't be called.");
				}
			}
		}

		// Forgets every object, scene, input, time, log and preference (in memory) and the prefs file name.
		public static void Reset() {
			World.Reset();
			Physics2DWorld.Reset();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.values.Clear();
			prefsFile = null;
			fixedAccumulator = 0;
			Logs.Clear();
			Application.openedURLs.Clear();
			Screen.width = 1280; Screen.height = 720;
			SetPlatform(RuntimePlatform.Android);
			SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
			Random.InitState(0);
			Social.Reset();
		}
	}
}
