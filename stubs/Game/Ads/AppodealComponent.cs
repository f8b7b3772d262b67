// Stand-in for the Appodeal ads plugin: no video or interstitial is ever ready, and a video asked
// for anyway ends unwatched.
using System;

public class AppodealComponent
{
	public static void Activate()
	{
	}

	public static bool isVideoReady()
	{
		return false;
	}

	public static void ShowVideo(Action<bool> onFinished)
	{
		onFinished(false);
	}

	public static bool isInterstitialReady()
	{
		return false;
	}

	public static void ShowInterstitial(Action onClosed)
	{
	}
}
