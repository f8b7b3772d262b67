// Stand-in for the Android expansion file (OBB) plugin: the game's files are all present, so a
// check finds them and a download completes at once.
using System;

public class OBBExpansionComponent
{
	public enum DownloadingStates
	{
		PausedNetworkUnavailable,
		PausedSDKVersion,
		Completed
	}

	public static void IsExpansionFilesExist(bool isMain, bool isPatch, Action<bool> onResult, bool isCheckSize)
	{
		onResult(true);
	}

	public static void StartDowloanig(Action<DownloadingStates, string> onStateChanged, Action<string, string, string, string, string> onProgressUpdated)
	{
		onStateChanged(DownloadingStates.Completed, string.Empty);
	}
}
