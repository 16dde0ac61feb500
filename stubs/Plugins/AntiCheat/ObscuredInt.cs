// Replacement for CodeStage Anti-Cheat Toolkit's ObscuredInt: holds an int and converts both ways (no memory to guard here).
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes {
	[Serializable]
	public struct ObscuredInt {
		[SerializeField] private int value;

		public static implicit operator ObscuredInt(int value) {
			ObscuredInt obscured;
			obscured.value = value;
			return obscured;
		}

		public static implicit operator int(ObscuredInt value) {
			return value.value;
		}

		public override string ToString() {
			return value.ToString();
		}
	}
}
