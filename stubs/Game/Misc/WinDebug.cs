// Stand-in for the Windows plugin's debug log: lines go to the game's log.
namespace WinPlugin
{
	public class WinDebug
	{
		public static void Log(string message)
		{
			UnityEngine.Debug.Log(message);
		}
	}
}
