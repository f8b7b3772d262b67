/*
 * Routes achievement and leaderboard calls to each platform's service. On iOS it uses Unity's
 * Social API. On Android it calls GameCircleComponent when the configured store is AmaznStore and
 * ScoreloopComponent otherwise. On any other platform it does nothing. The Android choice reads
 * the static PluginParameters.pluginParameters, so usedStoreName must be loaded before these
 * calls. On iOS, opening a window first signs in the local user if needed, then calls itself again
 * once sign-in succeeds.
 */
using UnityEngine;

public class GameServices
{
	public static void InitializeGameServices()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (!Social.localUser.authenticated)
			{
				// The sign-in outcome is only logged; no caller is told whether it succeeded.
				Social.localUser.Authenticate((bool success) => {
	                if (success)
					{
						BaseFunctions.NSlog("Autentification success");
					}
	                else
	                {
						BaseFunctions.NSlog("Autentification failed");
					}
				});
			}
		}
	}
	
	public static void ShowAchievementsWindow()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (Social.localUser.authenticated)
			{
				Social.ShowAchievementsUI();
			}
			else
			{
				Social.localUser.Authenticate((bool success) => {
	                if (success)
					{
						// After a successful sign-in, this second call finds the user
						// authenticated and opens the UI. If sign-in fails, no window is shown.
						ShowAchievementsWindow();
					}
	                else
	                {
						BaseFunctions.NSlog("Autentification failed");
					}
				});
			}
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.AmaznStore)
			{
				GameCircleComponent.ShowAchievementsWindow();
			}
			else
			{
				ScoreloopComponent.ShowAchievementsWindow();
			}
		}
	}
	
	public static void ShowLeaderboardsWindow()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (Social.localUser.authenticated)
			{
				Social.ShowLeaderboardUI();
			}
			else
			{
				Social.localUser.Authenticate((bool success) => {
	                if (success)
					{
						ShowLeaderboardsWindow();
					}
	                else
	                {
						BaseFunctions.NSlog("Autentification failed");
					}
				});
			}
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.AmaznStore)
			{
				GameCircleComponent.ShowLeadersBoardWindow();
			}
			else
			{
				ScoreloopComponent.ShowLeaderboardsWindow();
			}
		}
	}
	
	public static void UnlockAchievement(string achievementId)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// A progress of 100.0 reports the achievement as fully completed; the null callback
			// discards the result.
			Social.ReportProgress(achievementId, 100.0, null);
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.AmaznStore)
			{
				GameCircleComponent.UnlockAward(achievementId);
			}
			else
			{
				ScoreloopComponent.UnlockAward(achievementId);
			}
		}
	}
	
	/// <summary>
	/// leaderBoardBundleId is used on iOS and on the Amazon path; leaderBoardIndexNumber is used
	/// only on the other Android path.
	/// </summary>
	public static void SubmitScore(long scoreCount, string leaderBoardBundleId, int leaderBoardIndexNumber)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Social.ReportScore(scoreCount, leaderBoardBundleId, null);
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.AmaznStore)
			{
				// In an unchecked context the cast keeps the low 32 bits, so scores above
				// int.MaxValue wrap; for example, 2147483648 becomes -2147483648.
				GameCircleComponent.SubmitScore((int)scoreCount, leaderBoardBundleId);
			}
			else
			{
				ScoreloopComponent.SubmitScore((int)scoreCount, leaderBoardIndexNumber);
			}
		}
	}
}
