// Stand-in for the Game Center sign-in plugin: not signed in, and sign-in calls back with failure.
using System;

public class GameCenterComponent
{
	public class UserData
	{
		public string socialId = string.Empty;
	}

	public static bool is_logined;
	public static UserData user_data = new UserData();

	public static void Login(Action<bool> onResult)
	{
		onResult(false);
	}

	public static void Logout()
	{
	}

	public static void GetFriends(Action<bool> onResult)
	{
		onResult(false);
	}

	public static void LoadAchievements()
	{
	}

	public static void SetAchievementProgress(string achievementId, float percent)
	{
	}
}
