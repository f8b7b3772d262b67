using System;
using UnityEngine;

public class OKLogic
{
	// ##################################################################
	// # Logouts
	// ##################################################################
	public static void OKLogOut()
	{
#if (UNITY_EDITOR || UNITY_STANDALONE || UNITY_WSA) && !UNITY_WSA_10_0
		OKComponent.LogOut();
#endif
		LoginManager.isOKLogined = false;

		LoginManager.loginedSocialIds.Remove("ok");
		FriendsManager.ProcessSocialLogout("ok");
		if (LoginManager.loginedSocialIds.Count == 0)
		{
			GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
			GamePreferences.SavePreferences();
			ConnectionManager.Logout(delegate(string res)
			{
				LoginManager.isConnectedToServer = false;
				Debug.Log("Logout VK user on server:" + res);
				LoginManager.StartAutoLogin();
			});
		}
		else
		{
			FriendsManager.GetInitialFriendData();
			LoginManager.onConnectCallBack();
		}
	}

	// ##################################################################
	// # OK.Unity Logic
	// ##################################################################

#if (UNITY_EDITOR || UNITY_STANDALONE || UNITY_WSA) && !UNITY_WSA_10_0
	public static void StartOKLoginSequence(
		ResultAction successAction,
		ResultAction errorAction)
	{
		if (OKComponent.IsLoggedIn)
		{
			GetOKUserAndFriends(successAction, errorAction);
		}
		else
		{
			OKComponent.Login(
				(OKComponent.TransactionResult openingResult) =>
			{
				if (openingResult == OKComponent.TransactionResult.RESULT_SUCCESS)
				{
					GetOKUserAndFriends(successAction, errorAction);
				}
				else if (openingResult == OKComponent.TransactionResult.RESULT_ERROR)
				{
					Debug.Log("OK LOGIN FAILED");
					errorAction();
				}
			},
				""
				);
		}
	}

	static void GetOKUserAndFriends(
		ResultAction successAction,
		ResultAction errorAction)
	{
		OKComponent.GetUserData(
			(OKComponent.TransactionResult getUserDataResult) =>
		{
			if (getUserDataResult == OKComponent.TransactionResult.RESULT_SUCCESS)
			{
				OKComponent.GetFriendsData(
					(OKComponent.TransactionResult getFriendsResult) =>
				{
					if (getFriendsResult == OKComponent.TransactionResult.RESULT_SUCCESS)
					{
						OnLoginSuccess(successAction);
					}
					else if (getFriendsResult == OKComponent.TransactionResult.RESULT_ERROR)
					{
						errorAction();
					}
				});
			}
			else if (getUserDataResult == OKComponent.TransactionResult.RESULT_ERROR)
			{
				errorAction();
			}
		});
	}

	static void OnLoginSuccess(ResultAction successAction)
	{
		LoginManager.loginedSocialIds.Add("ok", OKData.userInfo.socialId);
		LoginManager.isOKLogined = true;
		LoginManager.isLoginInProcess = false;

		successAction();
	}
#endif

	public static bool OKLogin()
	{
		Debug.Log("OK login");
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
		if (!LoginManager.isLoginInProcess && !LoginManager.isOKLogined)
		{
#if (UNITY_EDITOR || UNITY_STANDALONE || UNITY_WSA) && !UNITY_WSA_10_0
			LoginManager.isOKLogined = false;
			LoginManager.isLoginInProcess = true;
			StartOKLoginSequence(
				delegate()
				{
					if (LoginManager.isConnectedToServer)
					{
						if (GamePreferences.gamePreferences.isOKAccountLinked)
						{
							if (OKData.userInfo.socialId != LoginManager.linkedSocialIds["ok"])
							{
								LoginManager.ShowConflictDialog(
									ConnectionManager.ClientToken.ToString(),
									OKData.userInfo.socialId,
									ConnectionManager.LoginType.ByOK
									);
							}
							else
							{
								FriendsManager.GetInitialFriendData();
								LoginManager.onConnectCallBack();
							}
						}
						else
						{
							ServerOperations.CallUniversallCommand(
								"add_ok_link",
								new string[] { "ok_id" },
								new string[] { OKData.userInfo.socialId },
								delegate(string serverResponce)
								{
									LoginManager.ProcessLinkResult(serverResponce, ConnectionManager.LoginType.ByOK);
								}
								);
						}
					}
					else
					{
						ConnectWithOK();
					}
				},
				delegate 
				{
					GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
					BaseMenu.ShowGround<LoginMenuUI>();

					LoginManager.OnDisconnectDelegate(DisconnectReason.NetworkError);
					LoginManager.isLoginInProcess = false;
				});
#endif
		}
		else
		{
			LoginManager.Connect(ConnectionManager.LoginType.ByOK, OKData.userInfo.socialId);
		}

		return true;
	}

	static void ConnectWithOK()
	{
		GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByOK;
		GamePreferences.gamePreferences.isOKAccountLinked = true;
		GamePreferences.SavePreferences();

		LoginManager.Connect(ConnectionManager.LoginType.ByOK, OKData.userInfo.socialId);
	}

    public static void CheckOKIdentity(System.Action callBack, System.Collections.IDictionary social_data)
    {
        if (LoginManager.isOKLogined && GamePreferences.gamePreferences.loginTypeUsed != ConnectionManager.LoginType.ByOK)
        {
            if (social_data.Contains("okId"))
            {
                if (LoginManager.loginedSocialIds["ok"] != social_data["okId"] as string)
                {
                    Debug.Log("Linking ok from social");
                    ServerOperations.CallUniversallCommand(
                    "add_ok_link", new string[] { "ok_id" }, new string[] { OKData.userInfo.socialId },
                    delegate(string serverResponce)
                    {
                        LoginManager.ProcessLinkResult(serverResponce, ConnectionManager.LoginType.ByOK, () =>
                        {
                            callBack();
                        });
                    }
                    );
                }
                else
                {
                    callBack();
                }
            }
            else
            {
                Debug.Log("Linking ok");
                ServerOperations.CallUniversallCommand(
                    "add_ok_link", new string[] { "ok_id" }, new string[] { OKData.userInfo.socialId },
                    delegate(string serverResponce)
                    {
                        LoginManager.ProcessLinkResult(serverResponce, ConnectionManager.LoginType.ByOK, () =>
                        {
                            callBack();
                        });
                    }
                    );
            }
        }
        else
        {
            callBack();
        }
    }
}
