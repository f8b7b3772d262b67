// Stand-in for the Amazon GameCircle plugin: no service windows open and nothing is submitted.
public class GameCircleComponent
{
	public static void ShowAchievementsWindow()
	{
	}

	public static void ShowLeadersBoardWindow()
	{
	}

	public static void UnlockAward(string achievementId)
	{
	}

	public static void SubmitScore(int score, string leaderboardId)
	{
	}
}
