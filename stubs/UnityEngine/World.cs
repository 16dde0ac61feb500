// Engine stand-in: the one scene world behind Unity's API: every object, the lifecycle messages, destroys and scene loads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	/// <summary>
	/// Keeps every object, component, pending destroy and registered scene in static lists, and
	/// drives lifecycle messages from them: activation wakes components before recursing into
	/// active children, deactivation walks children first and stops coroutines, destroys wait in a
	/// timed queue until RunDestroys takes the due ones, and a level load destroys root objects not
	/// kept or marked as assets, runs the scene's build action and sends OnLevelWasLoaded with the
	/// scene's index. Reset empties all of it between runs.
	/// </summary>
	internal static class World {
		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly HashSet<MonoBehaviour> invokers = new HashSet<MonoBehaviour>();
		static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<string> sceneNames = new List<string>();
		internal static string levelName = "", pendingLevel;
		internal static int levelIndex = -1;
		internal static bool quitPending, quit;

		// The object became active in the hierarchy: Awake then OnEnable per component, parents before children.
		internal static void Activate(GameObject go) {
			foreach (var c in go.components.ToArray()) {
				if (c.destroyed || !go.Live) return;
				Wake(c);
			}
			foreach (var child in go.m_Transform.m_Children.ToArray())
				if (child.m_GameObject.m_Active && go.Live) Activate(child.m_GameObject);
		}
		internal static void Wake(Component c) {
			if (!c.awoken) { c.awoken = true; Messages.Call(c, "Awake"); }
			if (!c.destroyed && c.IsEnabled && c.m_GameObject.Live && !c.enabledCalled) Enable(c);
		}
		internal static void Enable(Component c) {
			c.enabledCalled = true;
			Messages.Call(c, "OnEnable");
		}
		internal static void Disable(Component c) {
			if (!c.enabledCalled) return;
			c.enabledCalled = false;
			Messages.Call(c, "OnDisable");
		}
		// The object left the hierarchy's active part: OnDisable, and its coroutines stop.
		internal static void Deactivate(GameObject go) {
			foreach (var child in go.m_Transform.m_Children.ToArray())
				if (child.m_GameObject.m_Active) Deactivate(child.m_GameObject);
			foreach (var c in go.components.ToArray()) {
				Disable(c);
				if (c is MonoBehaviour mb) mb.StopAllCoroutines();
			}
		}

		internal static void ScheduleDestroy(Object obj, float t) { destroys.Add((obj, Time.timeD + Math.Max(0f, t))); }

		internal static void RunDestroys() {
			var due = destroys.Where(d => d.at <= Time.timeD).ToList();
			destroys.RemoveAll(d => d.at <= Time.timeD);
			foreach (var d in due) DestroyNow(d.obj);
		}

		internal static void DestroyNow(Object obj) {
			if (obj.destroyed) return;
			if (obj is GameObject go) {
				foreach (var child in go.m_Transform.m_Children.ToArray()) DestroyNow(child.m_GameObject);
				foreach (var c in go.components.ToArray()) DestroyComponent(c);
				if (go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
				go.destroyed = true;
				gameObjects.Remove(go);
			} else if (obj is Transform t) {
				DestroyNow(t.m_GameObject);
			} else if (obj is Component comp) {
				DestroyComponent(comp);
				comp.m_GameObject.components.Remove(comp);
			} else {
				obj.destroyed = true;
			}
		}
		static void DestroyComponent(Component c) {
			if (c.destroyed) return;
			Disable(c);
			if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.CancelInvoke(); }
			if (c.awoken) Messages.Call(c, "OnDestroy");
			c.destroyed = true;
		}

		// Every live component having the message, in creation order; the list is copied, so objects may come and go meanwhile.
		internal static void Send(string message, Func<Component, bool> filter = null, object value = null) {
			foreach (var c in components.ToArray())
				if (!c.destroyed && c.m_GameObject.Live && (filter == null || filter(c)))
					Messages.Call(c, message, value);
		}

		internal static void LoadLevel(string name) {
			Action build;
			if (!scenes.TryGetValue(name, out build)) {
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (var go in gameObjects.ToArray())
				if (!go.destroyed && go.m_Transform.m_Parent == null && !go.dontDestroyOnLoad && !go.isAsset) DestroyNow(go);
			Compact();
			levelName = name;
			levelIndex = sceneNames.IndexOf(name);
			Time.levelLoadTimeD = Time.timeD;
			build();
			Send("OnLevelWasLoaded", c => c is MonoBehaviour, levelIndex);
		}

		internal static void Compact() {
			components.RemoveAll(c => c.destroyed);
			invokers.RemoveWhere(m => m.destroyed);
		}

		internal static void Reset() {
			foreach (var go in gameObjects) go.destroyed = true;
			foreach (var c in components) c.destroyed = true;
			gameObjects.Clear();
			components.Clear();
			invokers.Clear();
			destroys.Clear();
			scenes.Clear();
			sceneNames.Clear();
			levelName = "";
			pendingLevel = null;
			levelIndex = -1;
			quitPending = quit = false;
		}
	}
}
