// Replacement for CodeStage Anti-Cheat Toolkit's ObscuredBool: holds a bool and converts both ways (no memory to guard here).
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes {
	[Serializable]
	public struct ObscuredBool {
		[SerializeField] private bool value;

		public static implicit operator ObscuredBool(bool value) {
			ObscuredBool obscured;
			obscured.value = value;
			return obscured;
		}

		public static implicit operator bool(ObscuredBool value) {
			return value.value;
		}

		public override string ToString() {
			return value.ToString();
		}
	}
}
