// Engine stand-in: finds and calls Unity's messages (Awake, Update, OnTriggerEnter2D, ...) by name on any component, public or not.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	internal static class Messages {
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, Type), MethodInfo> cache = new Dictionary<(Type, string, Type), MethodInfo>();

		// The most derived method of that name taking no argument, or one the value fits.
		internal static MethodInfo Find(Type type, string name, object value) {
			var argType = value == null ? null : value.GetType();
			var key = (type, name, argType);
			MethodInfo found;
			if (cache.TryGetValue(key, out found)) return found;
			for (var t = type; t != null && found == null && t != typeof(Component); t = t.BaseType) {
				MethodInfo zero = null;
				foreach (var m in t.GetMethods(Flags)) {
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					var ps = m.GetParameters();
					if (ps.Length == 0) zero = m;
					else if (ps.Length == 1 && argType != null && ps[0].ParameterType.IsAssignableFrom(argType)) { found = m; break; }
				}
				found = found ?? zero;
			}
			cache[key] = found;
			return found;
		}

		// Calls the message if the component has it; an exception is logged, as Unity does, and the frame goes on.
		internal static bool Call(Component c, string name, object value = null) {
			var m = Find(c.GetType(), name, value);
			if (m == null) return false;
			try {
				var result = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
				if (result is System.Collections.IEnumerator routine && c is MonoBehaviour mb && mb.m_GameObject.Live) mb.StartCoroutine(routine);
			} catch (Exception e) {
				Debug.LogException(e);
			}
			return true;
		}
	}
}
