// Replacement for PlayerPrefsX (a published helper script): int arrays stored through PlayerPrefs as one string of comma-separated numbers.
using System;
using System.Globalization;
using UnityEngine;

public static class PlayerPrefsX {
	public static void SetIntArray(string key, int[] values) {
		PlayerPrefs.SetString(key, string.Join(",", Array.ConvertAll(values, v => v.ToString(CultureInfo.InvariantCulture))));
	}

	// An empty array for a missing key.
	public static int[] GetIntArray(string key) {
		string text = PlayerPrefs.GetString(key, "");
		if (text.Length == 0) return new int[0];
		return Array.ConvertAll(text.Split(','), s => int.Parse(s, CultureInfo.InvariantCulture));
	}
}
