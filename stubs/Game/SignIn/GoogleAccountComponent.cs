// Stand-in for the Google Play games sign-in plugin: not signed in, sign-in fails and no
// achievements, events or scores reach the service.
using System;
using System.Collections.Generic;

public class GoogleAccountComponent
{
	public enum TransactionResult
	{
		RESULT_ERROR
	}

	public class AchievementInfo
	{
		public bool is_unlocked;
		public bool is_incremental;
		public int steps_cnt;
		public int progress;
	}

	public static GoogleAccountComponent instance;
	public bool isPluginInicialized;

	public static bool is_logged_in;
	public static string user_id = string.Empty;
	public static Dictionary<string, AchievementInfo> achievements_info = new Dictionary<string, AchievementInfo>();

	public static void Login(Action<bool> onResult)
	{
		onResult(false);
	}

	public static void Logout()
	{
	}

	public static void GetFriends(Action<TransactionResult> onResult)
	{
		onResult(TransactionResult.RESULT_ERROR);
	}

	public static void ClearRequests()
	{
	}

	/// <summary>
	/// Calls back with "error" at once and leaves achievements_info empty; the plugin would load
	/// the player's achievements.
	/// </summary>
	public static void LoadAchievements(Action<string> onResult)
	{
		onResult("error");
	}

	public static void IncrementAchievement(string achievementId, int steps, Action onDone)
	{
	}

	public static void UnlockAchievement(string achievementId, Action onDone)
	{
	}

	public static void SubmitEvent(string eventId, int count)
	{
	}

	public static void UpdateLeaderboard(string leaderboardId, int score, Action onDone)
	{
	}
}
