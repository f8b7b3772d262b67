/*
 * Gives Google Play the same login, logout and linking flow as the other social login classes.
 * GPLogin checks network and server state, StartGPLoginSequence logs in and loads friends, and
 * OnLoginSuccess records the gp id. The success action then connects, links, or raises a conflict
 * against LoginManager.linkedSocialIds. State lives in LoginManager's isGPLogined,
 * isLoginInProcess and loginedSocialIds and in the saved GamePreferences. CheckGooglePlayIdentity
 * links the signed-in account when the server's social data lacks it or disagrees.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

public class GooglePlayLogic
{

	/// <summary>
	/// Friends are fetched whether or not a session already existed. The TransactionResult of
	/// GetFriends is ignored, so success follows any result; only a false Login result reaches
	/// errorAction.
	/// </summary>
	public static void StartGPLoginSequence(ResultAction successAction, ResultAction errorAction)
	{
		if (GoogleAccountComponent.is_logged_in)
		{
			GoogleAccountComponent.GetFriends((GoogleAccountComponent.TransactionResult getUserDataResult) =>
				{
					OnLoginSuccess(successAction);
				});
		}
		else
		{
			GoogleAccountComponent.Login((bool openingResult) =>
				{
					if (openingResult)
					{
						GoogleAccountComponent.GetFriends((GoogleAccountComponent.TransactionResult getUserDataResult) =>
							{
								OnLoginSuccess(successAction);
							});
					}
					else
					{
						Debug.Log("GP LOGIN FAILED");
						errorAction();
					}
				});
		}
	}

	/// <summary>
	/// Stores the gp id, sets the flags and clears pending requests, all before successAction runs.
	/// </summary>
	static void OnLoginSuccess(ResultAction successAction)
	{
		LoginManager.loginedSocialIds.Add("gp", GoogleAccountComponent.user_id);
		LoginManager.isGPLogined = true;
		LoginManager.isLoginInProcess = false;

		GoogleAccountComponent.ClearRequests();

		successAction();
	}

	/// <summary>
	/// The gp entry is removed before the count check, so the server logout and auto-login happen
	/// only when no other social login remains; otherwise friends are reloaded and the connection
	/// kept.
	/// </summary>
	public static void GPLogOut()
	{
		Debug.Log("GP logout, isGPLogined:" + LoginManager.isGPLogined + ", isConnectedToServer:" + LoginManager.isConnectedToServer);

		GoogleAccountComponent.Logout();

		LoginManager.isGPLogined = false;
		FriendsManager.ProcessSocialLogout("gp");
		LoginManager.loginedSocialIds.Remove("gp");

		if (LoginManager.loginedSocialIds.Count == 0)
		{
			GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
			GamePreferences.SavePreferences();

			ConnectionManager.Logout((string res) =>
				{
					LoginManager.isConnectedToServer = false;
					Debug.Log("Logout GP user on server:" + res);
					LoginManager.StartAutoLogin();
				});
		}
		else
		{
			FriendsManager.GetInitialFriendData();
			LoginManager.onConnectCallBack();
		}
	}

	#region GPLogin

	/// <summary>
	/// Returns false only when there is no network or the server is in technical work; otherwise it
	/// returns true while the login continues asynchronously. If Google Play is already logged in
	/// or a login is running, it connects directly with the stored user id.
	/// </summary>
	public static bool GPLogin()
	{
		Debug.Log("GP login, isGPLogined:" + LoginManager.isGPLogined + ", isConnectedToServer:" + LoginManager.isConnectedToServer);

		if (!BaseFunctions.IsNetworkAvailable())
		{
			LoginManager.OnDisconnectDelegate(DisconnectReason.NetworkError);
			return false;
		}

		if (LoginManager.isTechnicalWorkOnServer)
		{
			LoginManager.OnDisconnectDelegate(DisconnectReason.TechnicalWork);
			return false;
		}

		if (!LoginManager.isLoginInProcess && !LoginManager.isGPLogined)
		{
			LoginManager.isGPLogined = false;
			LoginManager.isLoginInProcess = true;

			StartGPLoginSequence(delegate()
			{
				if (LoginManager.isConnectedToServer)
				{
					if (GamePreferences.gamePreferences.isGPAccountLinked)
					{
						// Example: linked gp id A against signed-in id B opens the conflict
						// dialog; equal ids reload friends and finish the connect.
						if (GoogleAccountComponent.user_id != LoginManager.linkedSocialIds["gp"])
						{
							LoginManager.ShowConflictDialog(ConnectionManager.ClientToken.ToString(), GoogleAccountComponent.user_id, ConnectionManager.LoginType.ByGooglePlay);
						}
						else
						{
							FriendsManager.GetInitialFriendData();
							LoginManager.onConnectCallBack();
						}
					}
					else
					{
						// An unlinked account is linked through add_gp_link with no completion
						// callback.
						ServerOperations.CallUniversallCommand("add_gp_link", new[] { "gp_id" }, new[] { GoogleAccountComponent.user_id }, (string serverResponce) =>
							{
								LoginManager.ProcessLinkResult(serverResponce, ConnectionManager.LoginType.ByGooglePlay, null);
							});
					}
				}
				else
				{
					ConnectWithGooglePlay();
				}
			}, delegate()
			{
				// On failure, loginTypeUsed is set to Logout, the login menu is shown, a network
				// error is reported and the in-process state ends.
				GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
				BaseMenu.ShowGround<LoginMenuUI>();
				LoginManager.OnDisconnectDelegate(DisconnectReason.NetworkError);
				LoginManager.isLoginInProcess = false;
			});
		}
		else
		{
			LoginManager.Connect(ConnectionManager.LoginType.ByGooglePlay, GoogleAccountComponent.user_id, string.Empty);
		}

		return true;
	}

	#endregion

	static void ConnectWithGooglePlay()
	{
		Debug.Log("Connecting with Google Play");

		// Google Play is saved as the primary login type and as linked before connecting.
		GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByGooglePlay;
		GamePreferences.gamePreferences.isGPAccountLinked = true;
		GamePreferences.SavePreferences();

		LoginManager.Connect(ConnectionManager.LoginType.ByGooglePlay, GoogleAccountComponent.user_id, string.Empty);
	}

	/// <summary>
	/// Acts only when Google Play is logged in but is not the saved login type. A gpsId equal to
	/// the logged-in id runs callBack at once; a different or missing one links the current user id
	/// and passes callBack to ProcessLinkResult.
	/// </summary>
	public static void CheckGooglePlayIdentity(Action callBack, System.Collections.IDictionary social_data)
	{
		if (LoginManager.isGPLogined && GamePreferences.gamePreferences.loginTypeUsed != ConnectionManager.LoginType.ByGooglePlay)
		{
			if (social_data.Contains("gpsId"))
			{
				if (LoginManager.loginedSocialIds["gp"] != social_data["gpsId"] as string)
				{
					Debug.Log("Linking Google Play from sicial");
					ServerOperations.CallUniversallCommand("add_gp_link", new[] { "gp_id" }, new[] { GoogleAccountComponent.user_id }, (string serverResponce) =>
						{
							LoginManager.ProcessLinkResult(serverResponce, ConnectionManager.LoginType.ByGooglePlay, () =>
								{
									callBack();
								});
						});
				}
				else
				{
					callBack();
				}
			}
			else
			{
				Debug.Log("Linking Google Play");
				ServerOperations.CallUniversallCommand("add_gp_link", new[] { "gp_id" }, new[] { GoogleAccountComponent.user_id }, (string serverResponce) =>
					{
						LoginManager.ProcessLinkResult(serverResponce, ConnectionManager.LoginType.ByGooglePlay, () =>
							{
								callBack();
							});
					});
			}
		}
		else
		{
			callBack();
		}
	}
}
