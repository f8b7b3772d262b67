/*
 * Decides whether login goes through Tele2GCComponent and runs that login. AuthorisationAwailable
 * starts it when the plugin instance exists and is initialised, and ProcessLansatoAuthResponse
 * turns the returned sign-in code and signature into a LoginManager.Connect call.
 */
using UnityEngine;

public class LansatoLogic
{
	/// <summary>
	/// Returns true only when the login was started here. When the plugin is unavailable, a
	/// remembered ByTele2GC login type is reset to Logout.
	/// </summary>
	public static bool AuthorisationAwailable()
	{
		if (IsLansatoMode())
		{
			LoginLayer.ChangeState(ConnectionManager.LoginType.InProcess);
			LoginByLansato(false);
			return true;
		}
		else
		{
			if (GamePreferences.gamePreferences.loginTypeUsed == ConnectionManager.LoginType.ByTele2GC)
			{
				GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
			}
		}
		return false;
	}

	public static bool IsLansatoMode()
	{
		return Tele2GCComponent.instance != null && Tele2GCComponent.instance.isPluginInicialized;
	}

	public static void LoginByLansato(bool isRegisteredUserOnly)
	{
		Tele2GCComponent.Login(isRegisteredUserOnly, (signInCode, signature) =>
				{
					ProcessLansatoAuthResponse(signInCode, signature);
				});
	}

	public static void ProcessLansatoAuthResponse(string signInCode, string signature)
	{
		// The literal fail is the only failure signal; any other code, even an empty one, is saved
		// as the login type and passed to Connect together with the signature.
		if (signInCode != "fail")
		{
			GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByTele2GC;
			GamePreferences.SavePreferences();
			LoginManager.Connect(ConnectionManager.LoginType.ByTele2GC, signInCode, signature);
		}
		else
		{
			LoginLayer.ChangeState(ConnectionManager.LoginType.Logout);
		}
	}
}
