/*
 * Handles Game Center sign-in, sign-out and server account linking through GameCenterComponent,
 * sharing LoginManager's flags and loginedSocialIds with the other social login classes. GCLogin
 * checks network and server state, marks a login in process and runs StartCGLoginSequence. The
 * success path of that sequence records the gc id in OnLoginSuccess, then connects, links or
 * raises a conflict. LinkToServerAccount sends add_gamecenter_link for both GCLogin and
 * CheckIdentity. GCLogout ends the server session only when no other social login remains.
 */
using System;
using UnityEngine;
using WinPlugin;

public class GameCenterLogic
{
	#region Login

	/// <summary>
	/// Returns false only when there is no network or the server is in technical work. Otherwise it
	/// returns true before the async login finishes. If Game Center is already logged in or a login
	/// is running, it connects directly with the stored gc id.
	/// </summary>
	public static bool GCLogin()
	{
		Debug.Log("Game Center login, is logined:" + LoginManager.isGameCenterLogined + ", isConnectedToServer:" + LoginManager.isConnectedToServer);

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

		if (!LoginManager.isLoginInProcess && !LoginManager.isGameCenterLogined)
		{
			LoginManager.isLoginInProcess = true;

			StartCGLoginSequence(delegate()
			{
				// When connected, a linked account with a different gc id opens the conflict
				// dialog and a matching id reloads friends. An unlinked account is linked, and
				// onConnectCallBack runs through LinkToServerAccount's callback.
				if (LoginManager.isConnectedToServer)
				{
					if (GamePreferences.gamePreferences.isGameCenterLinked)
					{
						if (GameCenterComponent.user_data.socialId != LoginManager.linkedSocialIds["gc"])
						{
							LoginManager.ShowConflictDialog(ConnectionManager.ClientToken.ToString(), GameCenterComponent.user_data.socialId, ConnectionManager.LoginType.ByGameCenter);
						}
						else
						{
							FriendsManager.GetInitialFriendData();
							LoginManager.onConnectCallBack();
						}
					}
					else
					{
						LinkToServerAccount(() =>
							{
								LoginManager.onConnectCallBack();
							});
					}
				}
				else
				{
					ConnectWithCG();
				}
			}, delegate()
			{
				// On failure, Logout and an unlinked flag are saved, the login menu is shown, a
				// network error is reported and the in-process state ends.
				GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
				GamePreferences.gamePreferences.isGameCenterLinked = false;
				GamePreferences.SavePreferences();

				BaseMenu.ShowGround<LoginMenuUI>();
				LoginManager.OnDisconnectDelegate(DisconnectReason.NetworkError);
				LoginManager.isLoginInProcess = false;
			});
		}
		else
		{
			Debug.Log("Connecting with GameCenter:" + GameCenterComponent.user_data.socialId);
			LoginManager.Connect(ConnectionManager.LoginType.ByGameCenter, GameCenterComponent.user_data.socialId, string.Empty);
		}

		return true;
	}

	#endregion

	#region Logout

	/// <summary>
	/// The gc entry is removed before the count check, so a count of 0 means no other social login
	/// is left; only then are the server logout and auto-login started.
	/// </summary>
	public static void GCLogout()
	{
		Debug.Log("GC logout, isGCLogined:" + LoginManager.isGameCenterLogined + ", isConnectedToServer:" + LoginManager.isConnectedToServer);

		GameCenterComponent.Logout();

		LoginManager.isGameCenterLogined = false;
		FriendsManager.ProcessSocialLogout("gc");
		LoginManager.loginedSocialIds.Remove("gc");

		if (LoginManager.loginedSocialIds.Count == 0)
		{
			GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
			GamePreferences.SavePreferences();

			ConnectionManager.Logout((string res) =>
				{
					LoginManager.isConnectedToServer = false;
					Debug.Log("Logout GC user on server:" + res);
					LoginManager.StartAutoLogin();
				});
		}
		else
		{
			FriendsManager.GetInitialFriendData();
			LoginManager.onConnectCallBack();
		}
	}

	#endregion

	#region Algorithms

	/// <summary>
	/// Skips the login call when GameCenterComponent already reports a session, and loads
	/// achievements only after a fresh login. The friends result is ignored, so OnLoginSuccess runs
	/// whatever GetFriends reports.
	/// </summary>
	public static void StartCGLoginSequence(ResultAction successAction, ResultAction errorAction)
	{
		if (GameCenterComponent.is_logined)
		{
			GameCenterComponent.GetFriends((bool friends_response) =>
				{
					OnLoginSuccess(successAction);
				});
		}
		else
		{
			GameCenterComponent.Login((bool login_response) =>
				{
					if (login_response)
					{
						GameCenterComponent.LoadAchievements();

						GameCenterComponent.GetFriends((bool friends_response) =>
							{
								OnLoginSuccess(successAction);
							});
					}
					else
					{
						Debug.Log("GameCenter login failed");
						errorAction();
					}
				});
		}
	}

	#endregion

	#region Result Callbacks

	/// <summary>
	/// Stores the gc id, marks Game Center logged in and ends the in-process state before
	/// successAction decides how to connect.
	/// </summary>
	static void OnLoginSuccess(ResultAction successAction)
	{
		WinDebug.Log("GameCenter Login Success: " + GameCenterComponent.user_data.socialId);
		
		LoginManager.loginedSocialIds.Add("gc", GameCenterComponent.user_data.socialId);
		LoginManager.isGameCenterLogined = true;
		LoginManager.isLoginInProcess = false;
		
		successAction();
	}

	#endregion

	#region ConnectWithCG

	static void ConnectWithCG()
	{
		Debug.Log("Connecting with GameCenter");

		// Game Center is saved as the primary login type and as linked before the connect request
		// goes out.
		GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByGameCenter;
		GamePreferences.gamePreferences.isGameCenterLinked = true;
		GamePreferences.SavePreferences();

		LoginManager.Connect(ConnectionManager.LoginType.ByGameCenter, GameCenterComponent.user_data.socialId, string.Empty);
	}

	#endregion

	/// <summary>
	/// Acts only when Game Center is logged in but is not the saved login type. A gcId equal to the
	/// logged-in id needs no link; a missing or different one links first and hands callBack on.
	/// </summary>
	public static void CheckIdentity(Action callBack, System.Collections.IDictionary social_data)
	{
		if (LoginManager.isGameCenterLogined && GamePreferences.gamePreferences.loginTypeUsed != ConnectionManager.LoginType.ByGameCenter)
		{
			if (social_data.Contains("gcId") && (string)social_data["gcId"] == LoginManager.loginedSocialIds["gc"])
			{
				callBack();
			}
			else
			{
				LinkToServerAccount(callBack);
			}
		}
		else
		{
			callBack();
		}
	}

	/// <summary>
	/// callBack is optional; the null check in the completion lets GCLogin's unlinked branch and
	/// CheckIdentity share this method.
	/// </summary>
	public static void LinkToServerAccount(Action callBack = null)
	{
		Debug.Log("Linking Account");
		ServerOperations.CallUniversallCommand("add_gamecenter_link", new[] { "gc_id" }, new[] { GameCenterComponent.user_data.socialId }, (string serverResponce) =>
			{
				LoginManager.ProcessLinkResult(serverResponce, ConnectionManager.LoginType.ByGameCenter, () =>
					{
						if (callBack != null)
							callBack();
					});
			});
	}
}
