// Stand-in for the Scoreloop plugin: no service windows open and nothing is submitted.
public class ScoreloopComponent
{
	public static void ShowAchievementsWindow()
	{
	}

	public static void ShowLeaderboardsWindow()
	{
	}

	public static void UnlockAward(string achievementId)
	{
	}

	public static void SubmitScore(int score, int leaderboardIndex)
	{
	}
}
