// Stand-in for the GameAnalytics wrapper component: the wrapper is up, so design events go on to
// GameAnalytics, which writes them to the log.
public class FakeGAComponent
{
	public static bool IsInitialized()
	{
		return true;
	}
}
