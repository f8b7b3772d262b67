// Stand-in for the native device bridge: preferences kept through PlayerPrefs, machine facts from
// the engine's Application and SystemInfo, native dialogs written to the log, and no-op device calls.
using System;
using UnityEngine;

public static class BaseFunctions
{
	public enum SystemLanguages
	{
		English,
		Russian,
		ru = Russian
	}

	public enum DialogResult
	{
		bPositive,
		bNegative,
		Yes = bPositive
	}

	public enum NetworkType
	{
		unkonown,
		wifi,
		mobile
	}

	public delegate void ButtonListenerInDialog(DialogResult result);

	const int lowRamMegabytes = 1024;

	public static string GetStringFromPreferences(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static void SetStringToPreferences(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}

	public static bool isPreferencesContainsKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static bool IsNetworkAvailable()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static NetworkType GetNetworkType()
	{
		switch (Application.internetReachability)
		{
			case NetworkReachability.ReachableViaLocalAreaNetwork:
				return NetworkType.wifi;
			case NetworkReachability.ReachableViaCarrierDataNetwork:
				return NetworkType.mobile;
			default:
				return NetworkType.unkonown;
		}
	}

	public static SystemLanguages GetSystemLanguage()
	{
		return Application.systemLanguage == SystemLanguage.Russian ? SystemLanguages.Russian : SystemLanguages.English;
	}

	public static string GetSystemLanguageInString()
	{
		return GetSystemLanguage() == SystemLanguages.Russian ? "ru" : "en";
	}

	public static bool IsLowRAMDevice()
	{
		return SystemInfo.systemMemorySize < lowRamMegabytes;
	}

	public static string GetBuildVersion()
	{
		return Application.version;
	}

	public static string GetBundleName()
	{
		return Application.bundleIdentifier;
	}

	public static void NSlog(string message)
	{
		Debug.Log(message);
	}

	public static void dialog(string message, string title, string positiveButton, string negativeButton, ButtonListenerInDialog listener)
	{
		ShowDialog(title, message, positiveButton, negativeButton, listener);
	}

	public static void ShowDialog(string title, string message, string positiveButton, string negativeButton, ButtonListenerInDialog listener)
	{
		Debug.Log("Dialog: " + title + ": " + message + " [" + positiveButton + "] [" + negativeButton + "]");
		// A native dialog would wait for a button press; here the listener, when given, is
		// answered at once with bPositive, so callers always go on as if the positive button was
		// chosen.
		if (listener != null)
		{
			listener(DialogResult.bPositive);
		}
	}

	public static void ShowAlert(string title, string message, string button, ButtonListenerInDialog listener = null)
	{
		Debug.Log("Alert: " + title + ": " + message + " [" + button + "]");
		if (listener != null)
		{
			listener(DialogResult.bPositive);
		}
	}

	public static void SetCallingDelegate(Action<bool> callingDelegate)
	{
	}

	public static void SetBadgeNumber(int number)
	{
	}

	public static int GetLocalNotificationCount()
	{
		return 0;
	}

	public static void ClearLocalNotifications()
	{
	}

	public static void AcquireWakeLock()
	{
	}

	public static void SetNoBackupFlagToFile(string path)
	{
	}

	public static void OpenPageOverFacebook(string pageId)
	{
	}

	public static void rateIt()
	{
	}

	public static void showAppInTheStore()
	{
	}
}
