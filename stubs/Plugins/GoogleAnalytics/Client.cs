// Stand-in for the Google Analytics client: sessions, screen hits and event hits are kept in lists and logged, not sent.
using System.Collections.Generic;
using UnityEngine;

namespace GoogleAnalytics {
	public static class Client {
		// Stand-in only: what was sent, for tests to read.
		public static int SessionsStarted { get; private set; }
		public static int SessionsEnded { get; private set; }
		public static readonly List<string> ScreenHits = new List<string>();
		public static readonly List<(string Category, string Action, string Label, int Value)> EventHits = new List<(string, string, string, int)>();

		public static void StartSession() {
			SessionsStarted++;
			Debug.Log("GoogleAnalytics: session started");
		}

		public static void EndSession() {
			SessionsEnded++;
			Debug.Log("GoogleAnalytics: session ended");
		}

		public static void SendScreenHit(string screenName) {
			ScreenHits.Add(screenName);
			Debug.Log("GoogleAnalytics: screen " + screenName);
		}

		public static void SendEventHit(string category, string action, string label, int value) {
			EventHits.Add((category, action, label, value));
			Debug.Log("GoogleAnalytics: event " + category + "/" + action + "/" + label + "/" + value);
		}

		internal static void Reset() {
			SessionsStarted = SessionsEnded = 0;
			ScreenHits.Clear();
			EventHits.Clear();
		}
	}
}
