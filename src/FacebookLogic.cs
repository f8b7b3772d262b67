/*
 * Drives Facebook sign-in, sign-out, account linking and invite detection on top of
 * FacebookComponent, keeping LoginManager's shared flags and loginedSocialIds in step.
 * FacebookLogin checks network and server state first. StartFBLoginSequence then opens a session,
 * GetFBUserAndFriends loads the user and then the friends, and OnLoginSuccess records the id; the
 * success action finally connects, links or raises a conflict. isLoginInProcess is set before the
 * sequence starts and cleared on success, failure or the iOS timeout, so a FacebookLogin call made
 * in between goes straight to LoginManager.Connect. FacebookLogOut undoes this state and ends the
 * server session only when no other social login remains.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FacebookLogic
{
	/// <summary>
	/// Delay handed to Timer.Add on iPhone builds; if the login is still marked in process when it
	/// fires, the attempt is abandoned.
	/// </summary>
	private const float iosFbLoginWaitTime = 30;
	/// <summary>
	/// Stays null until FacebookRequestHandler runs; then true when the start parameters held a
	/// requestid key, false otherwise.
	/// </summary>
	public static bool? isUserInvited = null;

	public static void StartFBLoginSequence(ResultAction successAction, ResultAction errorAction, string[] additionalPermissions = null)
	{
		// user_friends is always requested first; extra permissions are appended after it without
		// removing duplicates, so ["email"] yields user_friends,email.
		string[] fbPermissions = new string[] { "user_friends" };

		if (additionalPermissions != null)
		{
			List<string> perms = new List<string>();
			perms.AddRange(fbPermissions);
			perms.AddRange(additionalPermissions);
			fbPermissions = perms.ToArray();
		}

		Debug.Log("Facebook Opening Session with permissions:" + string.Join(",", fbPermissions));
		// Only ok and fail are acted on; any other TransactionResult calls neither successAction
		// nor errorAction.
		FacebookComponent.OpenSessionWithLogin((FacebookComponent.TransactionResult openingResult) =>
			{
				if (openingResult == FacebookComponent.TransactionResult.ok)
				{
					GetFBUserAndFriends(successAction, errorAction);
				}
				else
				{
					if (openingResult == FacebookComponent.TransactionResult.fail)
					{
						Debug.Log("Facebook LOGIN FAILED");
						errorAction();
					}
				}
			}, fbPermissions);
	}

	/// <summary>
	/// Chains two async calls: friends are fetched only after user data comes back ok, with the
	/// list set to sort alphabetically first. OnLoginSuccess runs only when both succeed; fail at
	/// either step calls errorAction, and any other result calls nothing.
	/// </summary>
	static void GetFBUserAndFriends(ResultAction successAction, ResultAction errorAction)
	{
		FacebookComponent.GetUserDataAsync((FacebookComponent.TransactionResult getUserDataResult) =>
			{
				if (getUserDataResult == FacebookComponent.TransactionResult.ok)
				{
					FacebookComponent.SortFriendsAlphabetically(true);
					FacebookComponent.GetFriendsDataAsync((FacebookComponent.TransactionResult getFriendsResult) =>
						{
							Debug.Log("FB get friends data: " + getFriendsResult);
							if (getFriendsResult == FacebookComponent.TransactionResult.ok)
							{
								OnLoginSuccess(successAction);
							}
							else
							{
								if (getFriendsResult == FacebookComponent.TransactionResult.fail)
									errorAction();
							}
						});
				}
				else
				{
					if (getUserDataResult == FacebookComponent.TransactionResult.fail)
						errorAction();
				}
			});
	}



	/// <summary>
	/// Stores the Facebook id under the fb key, marks Facebook logged in and ends the in-process
	/// state before handing control to successAction.
	/// </summary>
	static void OnLoginSuccess(ResultAction successAction)
	{
		LoginManager.loginedSocialIds.Add("fb", FacebookData.userInfo.socialId);
		LoginManager.isFacebookLogined = true;
		LoginManager.isLoginInProcess = false;

		successAction();
	}

	#region FB Logout

	/// <summary>
	/// The session is closed and the fb entry removed before the count check, so that check sees
	/// only the social logins that are still active.
	/// </summary>
	public static void FacebookLogOut()
	{
		FacebookComponent.CloseSession();

		LoginManager.isFacebookLogined = false;

		LoginManager.loginedSocialIds.Remove("fb");

		FriendsManager.ProcessSocialLogout("fb");

		// With no social login left, the saved login type becomes Logout and the server session is
		// ended, and StartAutoLogin runs only once the server replies. Otherwise the remaining
		// login keeps the connection, and friends are reloaded.
		if (LoginManager.loginedSocialIds.Count == 0)
		{
			GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
			GamePreferences.SavePreferences();

			ConnectionManager.Logout((string res) =>
				{
					LoginManager.isConnectedToServer = false;
					Debug.Log("Logout fb user on server:" + res);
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

	#region Auth

	/// <summary>
	/// Returns false only when the network is down or the server is in technical work, after
	/// reporting that reason. Every other path returns true, even though the login itself finishes
	/// later in callbacks.
	/// </summary>
	public static bool FacebookLogin(string[] additionalPermissions = null)
	{
		Debug.Log("Facebook login");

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

		// A fresh login runs only when none is in progress and Facebook is not already logged in;
		// otherwise it connects directly with the stored Facebook id.
		if (!LoginManager.isLoginInProcess && !LoginManager.isFacebookLogined)
		{
			LoginManager.isFacebookLogined = false;
			LoginManager.isLoginInProcess = true;

			// On iPhone a watchdog resets the attempt if nothing has cleared isLoginInProcess
			// within iosFbLoginWaitTime (30); it shows the login menu and reports a network error.
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Timer.Add(iosFbLoginWaitTime, () =>
					{
						if (LoginManager.isLoginInProcess)
						{
							Debug.Log("Facebook LOGIN FAILED");
							LoginManager.isLoginInProcess = false;
							BaseMenu.ShowGround<LoginMenuUI>();
							LoginManager.OnDisconnectDelegate(DisconnectReason.NetworkError);
						}
					});
			}


			// FacebookDelayedLogic is put in link mode when ClientToken is anything other than -1,
			// and in login mode for -1.
			if (ConnectionManager.ClientToken != -1)
				FacebookDelayedLogic.SetLink();
			else
				FacebookDelayedLogic.SetLogin();

			// If already connected to the server, a linked account is checked against the linked
			// id and an unlinked one is linked through add_facebook_link. If not connected,
			// ConnectWithFacebook logs in with Facebook as the primary account.
			StartFBLoginSequence(delegate()
			{
				if (LoginManager.isConnectedToServer)
				{
					if (GamePreferences.gamePreferences.isFBAccountLinked)
					{
						foreach (KeyValuePair<string, string> pair in LoginManager.linkedSocialIds)
							Debug.Log(pair.Key + ":" + pair.Value);

						Debug.Log("l:" + LoginManager.linkedSocialIds["fb"] + " - " + FacebookData.userFacebookBaseInfo.socialId);

						// Example: linked id 111 against session id 222 opens the conflict dialog
						// for the current client token; equal ids just reload friends and finish
						// the connect.
						if (FacebookData.userFacebookBaseInfo.socialId != LoginManager.linkedSocialIds["fb"])
						{
							LoginManager.ShowConflictDialog(ConnectionManager.ClientToken.ToString(), FacebookData.userFacebookBaseInfo.socialId, ConnectionManager.LoginType.ByFacebook);
						}
						else
						{
							FriendsManager.GetInitialFriendData();
							LoginManager.onConnectCallBack();
						}
					}
					else
					{
						ServerOperations.CallUniversallCommand("add_facebook_link", new[] { "facebook_login" }, new[] { FacebookData.userFacebookBaseInfo.socialId }, (string serverResponce) =>
							{
								LoginManager.ProcessLinkResult(serverResponce, ConnectionManager.LoginType.ByFacebook, null);
							});
					}
				}
				else
				{
					ConnectWithFacebook();
				}
			}, delegate()
			{
				GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
				GamePreferences.gamePreferences.isFBAccountLinked = false;
				GamePreferences.SavePreferences();

				BaseMenu.ShowGround<LoginMenuUI>();
				LoginManager.OnDisconnectDelegate(DisconnectReason.NetworkError);
				LoginManager.isLoginInProcess = false;
			}, additionalPermissions);
		}
		else
		{
			LoginManager.Connect(ConnectionManager.LoginType.ByFacebook, FacebookData.userFacebookBaseInfo.socialId, string.Empty);
		}

		return true;
	}

	/// <summary>
	/// Saves Facebook as the login type and marks it linked before connecting, so the preferences
	/// are already written whatever Connect does.
	/// </summary>
	static void ConnectWithFacebook()
	{
		Debug.Log("Connecting with Facebook");

		GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByFacebook;
		GamePreferences.gamePreferences.isFBAccountLinked = true;
		GamePreferences.SavePreferences();

		LoginManager.Connect(ConnectionManager.LoginType.ByFacebook, FacebookData.userFacebookBaseInfo.socialId, string.Empty);
	}

	/// <summary>
	/// Clears isNeedLink, then runs a plain FacebookLogin with no extra permissions and discards
	/// its bool result.
	/// </summary>
	public static void DelayedFacebookConnect()
	{
		FacebookDelayedLogic.isNeedLink = false;

		FacebookLogin();
	}

	#endregion

	#region Intents


	/// <summary>
	/// Any requestid key, whatever its value, counts as an invite; the status is sent to the server
	/// in both cases.
	/// </summary>
	public static void FacebookRequestHandler(Dictionary<string, string> intentStartParamters)
	{
		if (intentStartParamters.ContainsKey("requestid"))
			isUserInvited = true;
		else
			isUserInvited = false;

		LoginManager.SendToServerInviteStatus();
	}


	#endregion

	/// <summary>
	/// Acts only when Facebook is logged in but is not the saved login type. An fbId equal to the
	/// logged-in Facebook id runs callBack at once. A different or missing fbId links the session
	/// id through add_facebook_link and passes callBack to ProcessLinkResult. In all other cases
	/// callBack runs immediately.
	/// </summary>
	public static void CheckFacebookIdentity(Action callBack, System.Collections.IDictionary social_data)
	{
		if (LoginManager.isFacebookLogined && GamePreferences.gamePreferences.loginTypeUsed != ConnectionManager.LoginType.ByFacebook)
		{
			if (social_data.Contains("fbId"))
			{
				if (LoginManager.loginedSocialIds["fb"] != social_data["fbId"] as string)
				{
					Debug.Log("Linking facebook from social");
					ServerOperations.CallUniversallCommand("add_facebook_link", new[] { "facebook_login" }, new[] { FacebookData.userFacebookBaseInfo.socialId }, (string serverResponce) =>
						{
							LoginManager.ProcessLinkResult(serverResponce, ConnectionManager.LoginType.ByFacebook, () =>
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
				Debug.Log("Linking facebook");
				ServerOperations.CallUniversallCommand("add_facebook_link", new[] { "facebook_login" }, new[] { FacebookData.userFacebookBaseInfo.socialId }, (string serverResponce) =>
					{
						LoginManager.ProcessLinkResult(serverResponce, ConnectionManager.LoginType.ByFacebook, () =>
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
