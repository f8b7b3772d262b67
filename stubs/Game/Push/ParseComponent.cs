// Stand-in for the Parse push plugin: no device is registered and no push is sent or received;
// cloud function calls are written to the log.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ParseComponent
{
	public static Action<string> onReceivePushDelegate;

	public static void SetPushReceiver(Action<string> receiver)
	{
		onReceivePushDelegate = receiver;
	}

	public static void SetInstallationKey(string key, string value)
	{
	}

	public static void RegisterPushNotification()
	{
	}

	public static void CallParseFunction(string functionName, Dictionary<string, string> parameters, Action<string> onResult)
	{
		Debug.Log("Parse function: " + functionName + " " + MiniJSON_dortador.jsonEncode(parameters));
	}
}
