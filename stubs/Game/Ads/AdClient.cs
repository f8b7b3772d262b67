// Stand-in for the Windows ads client: no video is ever ready.
namespace WinPlugin
{
	public class AdClient
	{
		public static bool isVideoReady;
	}
}
