// Stand-in for the Smaato ads plugin: no interstitial is ever ready.
public class SmaatoComponent
{
	public static bool isInterstitialReady;

	public static void ShowInterstitial()
	{
	}
}
