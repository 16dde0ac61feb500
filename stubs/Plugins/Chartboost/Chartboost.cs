// Stand-in for the Chartboost SDK (interstitial ads): caches on request; showInterstitial asks shouldDisplayInterstitial and displays a cached ad; a stand-in-only call closes it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK {
	public sealed class CBLocation {
		public static readonly CBLocation GameOver = new CBLocation("Game Over");

		readonly string _name;
		CBLocation(string name) { _name = name; }
		public override string ToString() { return _name; }
	}

	public static class Chartboost {
		public static event Action<CBLocation> didDisplayInterstitial;
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Func<CBLocation, bool> shouldDisplayInterstitial;

		static bool _autoCache = true;
		static readonly HashSet<CBLocation> _cached = new HashSet<CBLocation>();

		// Stand-in only: the location of the interstitial on screen, or null.
		public static CBLocation StandInShown { get; private set; }

		public static void setAutoCacheAds(bool autoCache) {
			_autoCache = autoCache;
		}

		public static void cacheInterstitial(CBLocation location) {
			_cached.Add(location);
			Debug.Log("Chartboost: interstitial cached at " + location);
		}

		public static void showInterstitial(CBLocation location) {
			if (StandInShown != null || !_cached.Contains(location)) {
				Debug.Log("Chartboost: no interstitial to show at " + location);
				return;
			}
			// Without a listener the ad is shown, as the SDK does.
			if (shouldDisplayInterstitial != null && !shouldDisplayInterstitial(location)) {
				Debug.Log("Chartboost: interstitial at " + location + " declined");
				return;
			}
			// A shown ad is used up; auto-cache loads the next one.
			if (!_autoCache) _cached.Remove(location);
			StandInShown = location;
			Debug.Log("Chartboost: interstitial displayed at " + location);
			if (didDisplayInterstitial != null) didDisplayInterstitial(location);
		}

		// Stand-in only, for a host or test: the player closes the interstitial on screen.
		public static void StandInCloseInterstitial() {
			var location = StandInShown;
			if (location == null) return;
			StandInShown = null;
			Debug.Log("Chartboost: interstitial closed at " + location);
			if (didCloseInterstitial != null) didCloseInterstitial(location);
		}

		internal static void Reset() {
			didDisplayInterstitial = null;
			didCloseInterstitial = null;
			shouldDisplayInterstitial = null;
			_autoCache = true;
			_cached.Clear();
			StandInShown = null;
		}
	}
}
