// Replacement for CodeStage Anti-Cheat Toolkit's ObscuredString: holds a string and converts both ways (no memory to guard here).
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes {
	[Serializable]
	public class ObscuredString {
		[SerializeField] private string value;

		public static implicit operator ObscuredString(string value) {
			return new ObscuredString { value = value };
		}

		// ReferenceEquals: a plain == here would convert to string and call this again.
		public static implicit operator string(ObscuredString value) {
			return ReferenceEquals(value, null) ? null : value.value;
		}

		public override string ToString() {
			return value;
		}
	}
}
