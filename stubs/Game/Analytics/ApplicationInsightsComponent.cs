// Stand-in for the Application Insights analytics plugin: each event is written to the log.
using System.Collections.Generic;
using UnityEngine;

public class ApplicationInsightsComponent
{
	public static void SendEvent(string eventName, Dictionary<string, string> parameters)
	{
		Debug.Log("ApplicationInsights event: " + eventName + " " + MiniJSON_dortador.jsonEncode(parameters));
	}
}
