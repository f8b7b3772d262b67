// Stand-in for the Tele2 game centre plugin: never started, and a sign-in answers "fail".
using System;

public class Tele2GCComponent
{
	public static Tele2GCComponent instance;
	public bool isPluginInicialized;

	public static bool is_embryo;

	public static void Login(bool isRegisteredUserOnly, Action<string, string> onSignIn)
	{
		onSignIn("fail", string.Empty);
	}
}
