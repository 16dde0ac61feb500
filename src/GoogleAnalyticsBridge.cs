/*
 * Sends analytics to a Google Analytics client through a shared Instance: a start event is sent
 * and a session opened when the component starts, and the session is closed on quit. Callers log
 * screens, and they log events as colon-separated strings whose first two fields become category
 * and action and whose remaining fields form the label. Event hits carry a numeric value of 0.
 */
using UnityEngine;
using GoogleAnalytics;
using System.Text;

public class GoogleAnalyticsBridge : MonoBehaviour
{
	private static GoogleAnalyticsBridge _instance;
	/// <summary>
	/// Falls back to a scene search when read before Awake has run, and returns null if the scene
	/// holds no such component.
	/// </summary>
	public static GoogleAnalyticsBridge Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<GoogleAnalyticsBridge>();
			}
			return _instance;
		}
		private set
		{
			_instance = value;
		}
	}

	private char[] SeparatorCharArray = new[] { ':' };
	
	void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		Client.SendEventHit("Session", "Started", Application.platform.ToString(), 0);
		Client.StartSession();
	}

	void OnApplicationQuit()
	{
		Client.EndSession();
	}

	public void LogScreen(string screenName)
	{
		Debug.LogError("Log screen " + screenName);
		Client.SendScreenHit(screenName);
	}

	public void NewEvent(string eventData)
	{
		string[] parts = eventData.Split(SeparatorCharArray);
		string eventCategory = parts.Length > 0 ? parts[0] : "NoCategory";
		string eventAction = parts.Length > 1 ? parts[1] : "NoAction";

		string eventLabel = "NoLabel";
		// For example "Shop:Buy:Sword:Gold" gives category Shop, action Buy and label SwordGold,
		// because fields after the second are joined with no separator.
		if (parts.Length > 2)
		{
			var eventLabelBuilder = new StringBuilder();
			for (int i = 2; i < parts.Length; i++)
			{
				eventLabelBuilder.Append(parts[i]);
			}
			eventLabel = eventLabelBuilder.ToString();
		}

		Client.SendEventHit(eventCategory, eventAction, eventLabel, 0);
	}

	public void NewEvent(string eventData, float? eventValue)
	{
		string[] parts = eventData.Split(SeparatorCharArray);
		string eventCategory = parts.Length > 0 ? parts[0] : "NoCategory";
		string eventAction = parts.Length > 1 ? parts[1] : "NoAction";
		// With two fields or fewer the value alone is the label; with more it follows the joined
		// extra fields after a colon, so "a:b:c" with 5 gives label c:5.
		string eventLabel = eventValue != null ? eventValue.ToString() : "NoLabel";

		if (parts.Length > 2)
		{
			var eventLabelBuilder = new StringBuilder();
			for (int i = 2; i < parts.Length; i++)
			{
				eventLabelBuilder.Append(parts[i]);
			}
			if (eventValue != null)
			{
				eventLabelBuilder.Append(SeparatorCharArray);
				eventLabelBuilder.Append(eventValue);
			}
			eventLabel = eventLabelBuilder.ToString();
		}

		Client.SendEventHit(eventCategory, eventAction, eventLabel, 0);
	}
}
