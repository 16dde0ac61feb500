// Stand-in for the OneSignal push SDK: Init is kept in a list and logged; no notifications come.
using System.Collections.Generic;
using UnityEngine;

public static class OneSignal {
	// Stand-in only: each Init call, for tests to read.
	public static readonly List<(string AppId, string SenderId)> Inits = new List<(string, string)>();

	public static void Init(string appId, string googleProjectNumber) {
		Inits.Add((appId, googleProjectNumber));
		Debug.Log("OneSignal: init " + appId + ", sender " + googleProjectNumber);
	}

	internal static void Reset() {
		Inits.Clear();
	}
}
