// Stand-in for the Chartboost SDK (interstitial ads): caches on request; showInterstitial displays a cached ad on the next frame, as the SDK reports it after the call, when shouldDisplayInterstitial agrees; stand-in-only calls close it or display one unasked.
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
		static CBLocation _pending;
		static ChartboostRunner _runner;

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
			if (StandInShown != null || _pending != null || !_cached.Contains(location)) {
				Debug.Log("Chartboost: no interstitial to show at " + location);
				return;
			}
			_pending = location;
			if (_runner == null) {
				var go = new GameObject("Chartboost");
				UnityEngine.Object.DontDestroyOnLoad(go);
				_runner = go.AddComponent<ChartboostRunner>();
			}
		}

		internal static void DisplayPending() {
			var location = _pending;
			_pending = null;
			if (location == null) return;
			// Without a listener the ad is shown, as the SDK does.
			if (shouldDisplayInterstitial != null && !shouldDisplayInterstitial(location)) {
				Debug.Log("Chartboost: interstitial at " + location + " declined");
				return;
			}
			StandInDisplayInterstitial(location);
		}

		// Stand-in only, for a host or test: the SDK puts a cached interstitial on screen by itself, without asking shouldDisplayInterstitial.
		public static void StandInDisplayInterstitial(CBLocation location) {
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
			_pending = null;
		}
	}

	// Raises a requested display on the frame after the request.
	class ChartboostRunner : MonoBehaviour {
		void Update() {
			Chartboost.DisplayPending();
		}
	}
}
