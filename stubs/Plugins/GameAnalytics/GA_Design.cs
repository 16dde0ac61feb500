// Stand-in for GameAnalytics' design events (GameAnalyticsSDK.GA_Design): events are kept in a list and logged, not sent.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK {
	public static class GA_Design {
		// Stand-in only: the events sent, for tests to read; Value is null for events without one.
		public static readonly List<(string EventName, float? Value)> Events = new List<(string, float?)>();

		public static void NewEvent(string eventName) {
			Events.Add((eventName, null));
			Debug.Log("GameAnalytics: " + eventName);
		}

		public static void NewEvent(string eventName, float eventValue) {
			Events.Add((eventName, eventValue));
			Debug.Log("GameAnalytics: " + eventName + " = " + eventValue);
		}

		internal static void Reset() {
			Events.Clear();
		}
	}
}
