// Stand-in for the Xbox Live sign-in plugin: no console account is connected and opening a
// session calls back with failure.
using System;
using System.Collections.Generic;

public class XboxLiveComponent
{
	public static XboxLiveComponent instance = new XboxLiveComponent();

	public static bool is_logged_in;
	public static Func<bool> isXboxConnected = () => false;

	public void OpenSession(Action<bool> onResult)
	{
		onResult(false);
	}

	public void ReadUserData(Action<bool> onResult)
	{
		onResult(false);
	}

	public void ReadFriends(Action<bool> onResult)
	{
		onResult(false);
	}

	public static void SendEvent(string eventName, Dictionary<string, object> parameters, Dictionary<string, object> values)
	{
	}
}
