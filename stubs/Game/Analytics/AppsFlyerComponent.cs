// Stand-in for the AppsFlyer analytics plugin: never initialised, and each event is written to the
// log.
using UnityEngine;

public class AppsFlyerComponent
{
	public static string UID = "NotInitialized";
	public static string INSTALL_REFERRER = "NotInitialized";

	public static void sendEvent(string eventName, string eventValue)
	{
		Debug.Log("AppsFlyer event: " + eventName + " " + eventValue);
	}
}
