// Replacement for CodeStage Anti-Cheat Toolkit's ObscuredPrefs: each value is kept in UnityEngine.PlayerPrefs as text, with a check value under a derived key.
using System;
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes {
	public static class ObscuredPrefs {
		// Raised by a Get whose stored value no longer matches its check; that Get returns its default.
		public static Action onAlterationDetected;

		public static void SetInt(string key, int value) {
			Set(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public static int GetInt(string key, int defaultValue = 0) {
			int value;
			return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static void SetFloat(string key, float value) {
			Set(key, value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static float GetFloat(string key, float defaultValue) {
			float value;
			return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static void SetBool(string key, bool value) {
			Set(key, value ? "1" : "0");
		}

		public static bool GetBool(string key, bool defaultValue = false) {
			string text = Get(key);
			return text == null ? defaultValue : text == "1";
		}

		public static void SetString(string key, string value) {
			Set(key, value);
		}

		public static string GetString(string key, string defaultValue) {
			string text = Get(key);
			return text == null ? defaultValue : text;
		}

		public static void DeleteKey(string key) {
			PlayerPrefs.DeleteKey(key);
			PlayerPrefs.DeleteKey(CheckKey(key));
		}

		public static void Save() {
			PlayerPrefs.Save();
		}

		static void Set(string key, string text) {
			PlayerPrefs.SetString(key, text);
			PlayerPrefs.SetString(CheckKey(key), Check(key, text));
		}

		// The stored text, or null when the key is missing or its check fails.
		static string Get(string key) {
			if (!PlayerPrefs.HasKey(key))
				return null;
			string text = PlayerPrefs.GetString(key);
			if (PlayerPrefs.GetString(CheckKey(key)) != Check(key, text)) {
				if (onAlterationDetected != null)
					onAlterationDetected();
				return null;
			}
			return text;
		}

		static string CheckKey(string key) {
			return key + ".check";
		}

		// FNV-1a over key and text (string.GetHashCode differs between runs), so a value copied
		// to another key fails too.
		static string Check(string key, string text) {
			uint hash = 2166136261;
			foreach (char c in key + "\n" + text)
				hash = (hash ^ c) * 16777619;
			return hash.ToString("x8");
		}
	}
}
