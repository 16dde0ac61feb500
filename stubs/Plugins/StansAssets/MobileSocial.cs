// Stand-in for Stan's Assets Mobile Social and WP8 Native sharing (SPTwitter, SPShareUtility, WP8SocialManager): init, sign-in and posts succeed and what was posted or shared is kept.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TWResult {
	public TWResult(bool succeeded) { IsSucceeded = succeeded; }
	public bool IsSucceeded { get; private set; }
}

public static class TWEvents {
	public const string ON_INIT = "ON_INIT";
}

public class SPTwitter : UnionAssets.FLE.EventDispatcher {
	static SPTwitter _instance;
	public static SPTwitter instance { get { return _instance ?? (_instance = new SPTwitter()); } }

	// Stand-in only: what was posted, for tests to read.
	public static readonly List<(string Text, Texture2D Image)> Posted = new List<(string, Texture2D)>();

	public event Action<TWResult> OnTwitterInitedAction;
	public event Action<TWResult> OnAuthCompleteAction;
	public event Action<TWResult> OnPostingCompleteAction;

	bool _authenticated;

	public void Init() {
		if (OnTwitterInitedAction != null) OnTwitterInitedAction(new TWResult(true));
		dispatch(TWEvents.ON_INIT);
	}

	/// <summary>
	/// The key and secret are ignored here; the plugin needs them to reach Twitter.
	/// </summary>
	public void Init(string consumerKey, string consumerSecret) {
		Init();
	}

	/// <summary>
	/// Signs in at once, without any login screen or failure, unlike the plugin, which sends the
	/// player through Twitter's sign-in.
	/// </summary>
	public void AuthenticateUser() {
		_authenticated = true;
		if (OnAuthCompleteAction != null) OnAuthCompleteAction(new TWResult(true));
	}

	public void LogOut() {
		_authenticated = false;
	}

	public void Post(string text) { Post(text, null); }

	public void Post(string text, Texture2D image) {
		Posted.Add((text, image));
		Debug.Log("Twitter: posted \"" + text + "\"" + (image != null ? " with an image" : ""));
		if (OnPostingCompleteAction != null) OnPostingCompleteAction(new TWResult(true));
	}

	public void PostWithAuthCheck(string text) { PostWithAuthCheck(text, null); }

	public void PostWithAuthCheck(string text, Texture2D image) {
		if (!_authenticated) AuthenticateUser();
		Post(text, image);
	}

	internal static void Reset() {
		_instance = null;
		Posted.Clear();
	}
}

public static class SPShareUtility {
	// Stand-in only: what was shared, for tests to read; Network is "Facebook" or "Twitter".
	public static readonly List<(string Network, string Text, Texture2D Image)> Shared = new List<(string, string, Texture2D)>();

	public static void FacebookShare(string text) { Share("Facebook", text, null); }
	public static void FacebookShare(string text, Texture2D image) { Share("Facebook", text, image); }
	public static void TwitterShare(string text) { Share("Twitter", text, null); }
	public static void TwitterShare(string text, Texture2D image) { Share("Twitter", text, image); }

	/// <summary>
	/// Only records and logs here, while the plugin opens the platform's share dialog for the
	/// chosen network.
	/// </summary>
	static void Share(string network, string text, Texture2D image) {
		Shared.Add((network, text, image));
		Debug.Log("Share: " + network + " \"" + text + "\"" + (image != null ? " with an image" : ""));
	}

	internal static void Reset() {
		Shared.Clear();
	}
}

public class WP8SocialManager {
	static WP8SocialManager _instance;
	public static WP8SocialManager instance { get { return _instance ?? (_instance = new WP8SocialManager()); } }

	// Stand-in only: what was posted, for tests to read.
	public static readonly List<(string Text, Texture2D Image)> Posted = new List<(string, Texture2D)>();

	public void FacebookPost(string text) { FacebookPost(text, null); }

	public void FacebookPost(string text, Texture2D image) {
		Posted.Add((text, image));
		Debug.Log("WP8 Facebook: posted \"" + text + "\"" + (image != null ? " with an image" : ""));
	}

	internal static void Reset() {
		_instance = null;
		Posted.Clear();
	}
}
