// Stand-in for Stan's Assets Android Native (Google Play sign-in and leaderboards): connect() signs in at once as a local player named after the device id; each board keeps its best score.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }
public enum GPBoardTimeSpan { ALL_TIME }
public enum GPCollectionType { GLOBAL }

public class GooglePlayConnectionResult {
	public string code = "SUCCESS";
}

public class GooglePlayConnection {
	static GooglePlayConnection _instance;
	public static GooglePlayConnection instance { get { return _instance ?? (_instance = new GooglePlayConnection()); } }

	public static GPConnectionState state { get; private set; }
	public static event Action<GPConnectionState> ActionConnectionStateChanged;
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	/// <summary>
	/// Connects at once, with no network and no failure path, whereas the plugin connects to Google
	/// Play services asynchronously and can fail.
	/// </summary>
	public void connect() {
		if (state == GPConnectionState.STATE_CONNECTED) return;
		SetState(GPConnectionState.STATE_CONNECTING);
		GooglePlayManager.instance.player = new GooglePlayerTemplate { playerId = SystemInfo.deviceUniqueIdentifier };
		SetState(GPConnectionState.STATE_CONNECTED);
		if (ActionConnectionResultReceived != null) ActionConnectionResultReceived(new GooglePlayConnectionResult());
	}

	static void SetState(GPConnectionState s) {
		state = s;
		if (ActionConnectionStateChanged != null) ActionConnectionStateChanged(s);
	}

	internal static void Reset() {
		_instance = null;
		state = GPConnectionState.STATE_DISCONNECTED;
		ActionConnectionStateChanged = null;
		ActionConnectionResultReceived = null;
	}
}

public class GooglePlayerTemplate {
	public string playerId;
}

public class GPScore {
	public long score;
}

public class GPLeaderBoard {
	internal GPScore best;

	// Null until a score was submitted to this board.
	public GPScore GetCurrentPlayerScore(GPBoardTimeSpan timeSpan, GPCollectionType collection) {
		return best;
	}
}

public class GooglePlayManager {
	static GooglePlayManager _instance;
	public static GooglePlayManager instance { get { return _instance ?? (_instance = new GooglePlayManager()); } }

	// Null until connected.
	public GooglePlayerTemplate player { get; internal set; }
	readonly Dictionary<string, GPLeaderBoard> _boards = new Dictionary<string, GPLeaderBoard>();

	public GPLeaderBoard GetLeaderBoard(string id) {
		GPLeaderBoard board;
		if (!_boards.TryGetValue(id, out board)) _boards[id] = board = new GPLeaderBoard();
		return board;
	}

	// Keeps the higher score.
	public void SubmitScoreById(string id, long score) {
		var board = GetLeaderBoard(id);
		if (board.best == null || score > board.best.score) board.best = new GPScore { score = score };
		Debug.Log("GooglePlay: score " + score + " submitted to " + id + ", best " + board.best.score);
	}

	public void ResetLeaderBoard(string id) {
		GetLeaderBoard(id).best = null;
	}

	/// <summary>
	/// Only logs in this stub; the plugin opens the Google Play leaderboards screen.
	/// </summary>
	public void ShowLeaderBoardsUI() {
		Debug.Log("GooglePlay: leaderboards UI (nothing shown here)");
	}

	internal static void Reset() {
		_instance = null;
	}
}
