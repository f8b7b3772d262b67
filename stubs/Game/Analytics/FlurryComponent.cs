// Stand-in for the Flurry analytics plugin: each event is written to the log.
using System.Collections.Generic;
using UnityEngine;

public class FlurryComponent
{
	public static void LogEvent(string eventName)
	{
		Debug.Log("Flurry event: " + eventName);
	}

	public static void LogEventWithParams(string eventName, Dictionary<string, string> parameters)
	{
		Debug.Log("Flurry event: " + eventName + " " + MiniJSON_dortador.jsonEncode(parameters));
	}
}
