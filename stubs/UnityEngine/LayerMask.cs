// Engine stand-in: Unity's LayerMask (layer names to indices and masks; names beyond the built-in ones get the next free index from 8).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct LayerMask {
		static readonly string[] s_BuiltIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
		static readonly Dictionary<string, int> s_Named = new Dictionary<string, int>();

		public static int NameToLayer(string layerName) {
			int i = Array.IndexOf(s_BuiltIn, layerName);
			if (i >= 0) return i;
			if (!s_Named.TryGetValue(layerName, out i)) s_Named[layerName] = i = 8 + s_Named.Count;
			return i;
		}

		public static int GetMask(params string[] layerNames) {
			int mask = 0;
			foreach (string n in layerNames) mask |= 1 << NameToLayer(n);
			return mask;
		}

		internal static void Reset() { s_Named.Clear(); }
	}
}
