// Stand-in for the SuperSonic ads plugin: its web API never starts and no video is ready; its web
// log goes to the game's log.
using UnityEngine;

public class SuperSonicComponent
{
	public class SuperSonicParams
	{
		public string ss_debug_userid = string.Empty;
	}

	public static SuperSonicParams currentParameters = new SuperSonicParams();

	public static bool isJsApiInitialized;
	public static bool isVideoReady;

	public static void InitializeSuperSonic(string userId)
	{
	}

	public static void WebLog(string message)
	{
		Debug.Log(message);
	}
}
