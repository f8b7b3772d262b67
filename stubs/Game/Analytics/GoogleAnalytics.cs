// Stand-in for the Google Analytics plugin: each screen and timing event is written to the log.
using UnityEngine;

public class GoogleAnalytics
{
	public static void SetScreen(string screenName)
	{
		Debug.Log("GoogleAnalytics screen: " + screenName);
	}

	public static void StartTimingEvent(string category, string name)
	{
		Debug.Log("GoogleAnalytics timing start: " + category + ", " + name);
	}

	public static void EndTimingEvent(string category, string name, string label = "")
	{
		Debug.Log("GoogleAnalytics timing end: " + category + ", " + name + ", " + label);
	}
}
