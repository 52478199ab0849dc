// Stand-in for the FlurryAgent analytics service: sends nothing anywhere; prints each session change and event to the console and keeps the events in order.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Analytics agent that records events locally instead of reporting them.
/// </summary>
public class FlurryAgent
{
	static FlurryAgent mInstance;

	public static FlurryAgent Instance
	{
		get
		{
			if (mInstance == null) mInstance = new FlurryAgent();
			return mInstance;
		}
	}

	/// <summary>
	/// Every event logged, in order: its name and its parameters (empty when it had none).
	/// </summary>
	public readonly List<KeyValuePair<string, Dictionary<string, string>>> Events = new List<KeyValuePair<string, Dictionary<string, string>>>();

	public void onStartSession (string apiKey)
	{
		Debug.Log("FlurryAgent: session started");
	}

	public void onEndSession ()
	{
		Debug.Log("FlurryAgent: session ended");
	}

	public void logEvent (FlurryEvents e, Dictionary<string, string> parameters = null)
	{
		logEvent(e.ToString(), parameters);
	}

	public void logEvent (string eventName, Dictionary<string, string> parameters = null)
	{
		Dictionary<string, string> copy = parameters != null ? new Dictionary<string, string>(parameters) : new Dictionary<string, string>();
		Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, copy));

		string line = "FlurryAgent event: " + eventName;
		foreach (KeyValuePair<string, string> p in copy) line += " " + p.Key + "=" + p.Value;
		Debug.Log(line);
	}
}
