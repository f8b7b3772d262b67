using System;
using System.Collections.Generic;
using UnityEngine;
using WinPlugin;

public class XboxLiveLogic
{
	// ##################################################################
	// # Xbox Live Logic
	// ##################################################################

	public static void StartXboxLiveLoginSequence(
		ResultAction successAction,
		ResultAction errorAction)
	{
		if (XboxLiveComponent.is_logged_in)
		{
			XboxLiveComponent.instance.ReadFriends(
				delegate(bool getUserDataResult)
				{
					OnLoginSuccess(successAction);
				}
				);
		}
		else
		{
			XboxLiveComponent.instance.OpenSession(
				delegate(bool openingResult)
				{
					if (openingResult)
					{
						XboxLiveComponent.instance.ReadUserData(
							delegate(bool getUserDataResult)
							{
								if (!getUserDataResult)
								{
									Debug.Log("XBOX LOGIN FAILED");
									errorAction();
									return;
								}
								XboxLiveComponent.instance.ReadFriends(
									delegate(bool getFriendsDataResult)
									{
										OnLoginSuccess(successAction);
									}
								);
							}
						);
					}
					else
					{
						Debug.Log("XBOX LOGIN FAILED");
						errorAction();
					}
				});
		}
	}

	static void OnLoginSuccess(ResultAction successAction)
	{
		WinDebug.Log("OnLoginSuccess:" + XboxLiveData.user.socialId);
		LoginManager.loginedSocialIds.Add("ms", XboxLiveData.user.socialId);
		LoginManager.isXboxLogined = true;
		LoginManager.isLoginInProcess = false;

		XboxLiveData.onFriendsUpdated = () =>
		{
			FriendsManager.GetInitialFriendData();
		};

		successAction();
	}

    public static void SwitchAccount()
    {
        Debug.Log("Xbox logout, isXboxLogined:" + LoginManager.isXboxLogined + ", isConnectedToServer:" + LoginManager.isConnectedToServer);
#if (UNITY_EDITOR || UNITY_STANDALONE || UNITY_WSA) && !UNITY_WSA_10_0

        string previousXboxId = XboxLiveData.user.socialId;

        XboxLiveComponent.instance.SwitchAccount(
            delegate(XboxLiveComponent.TransactionResult result)
            {
                if (previousXboxId != XboxLiveData.user.socialId)
                {
                    LoginManager.GlobalLogout();
                    FriendsManager.ProcessSocialLogout("ms");
                    GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByXboxLive;
                    GamePreferences.SavePreferences();
                    ConnectionManager.Logout(delegate (string res)
                    {
                        LoginManager.isConnectedToServer = false;
                        Debug.Log("Logout xbox user on server:" + res);
                        LoginManager.StartAutoLogin();
                    });
                }
                else
                {
                    WaitAsyncOperationLayer.HideIfExist();
                }
            }
        );
#endif
    }

    public static bool XboxLiveLogin()
	{
		Debug.Log("Xbox login, isXboxLogined:" + LoginManager.isXboxLogined + ", isConnectedToServer:" + LoginManager.isConnectedToServer);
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
		if (!LoginManager.isLoginInProcess
			&& (!LoginManager.isXboxLogined ||
				!XboxLiveComponent.isXboxConnected()))
		{
			LoginManager.isXboxLogined = false;
			LoginManager.isLoginInProcess = true;
			StartXboxLiveLoginSequence(
				delegate()
				{
					if (LoginManager.isConnectedToServer)
					{
						if (GamePreferences.gamePreferences.isXboxAccountLinked)
						{
							if (XboxLiveData.user.socialId != LoginManager.linkedSocialIds["ms"])
							{
								LoginManager.ShowConflictDialog(
									ConnectionManager.ClientToken.ToString(),
									XboxLiveData.user.socialId,
									ConnectionManager.LoginType.ByXboxLive);
							}
							else
							{
								LoginManager.onConnectCallBack();
							}
						}
						else
						{
							Debug.Log("Linking Xbox Account");
							ServerOperations.CallUniversallCommand(
								"add_ms_link",
								new string[] { "ms_id" },
								new string[] { XboxLiveData.user.socialId },
								delegate(string serverResponce)
								{
									LoginManager.ProcessLinkResult(serverResponce, ConnectionManager.LoginType.ByXboxLive);
								});
						}
					}
					else
					{
						ConnectWithXboxLive();
					}
				},
				delegate 
				{
					GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
					BaseMenu.ShowGround<LoginMenuUI>();

					LoginManager.OnDisconnectDelegate(DisconnectReason.NetworkError);
					LoginManager.isLoginInProcess = false;
				});
		}
		else
		{
			Debug.Log("Connecting with Xbox:" + XboxLiveData.user.socialId);
			LoginManager.Connect(ConnectionManager.LoginType.ByXboxLive, XboxLiveData.user.socialId);
		}
		return true;
	}

	static void ConnectWithXboxLive()
	{
		Debug.Log("Connecting with Xbox Live");
		GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByXboxLive;
		GamePreferences.gamePreferences.isXboxAccountLinked = true;
		GamePreferences.SavePreferences();

		LoginManager.Connect(ConnectionManager.LoginType.ByXboxLive, XboxLiveData.user.socialId);
	}

    public static void CheckXboxLiveIdentity(System.Action callBack, System.Collections.IDictionary social_data)
    {
        if (LoginManager.isXboxLogined && XboxLiveComponent.isXboxConnected() && GamePreferences.gamePreferences.loginTypeUsed != ConnectionManager.LoginType.ByXboxLive)
        {
            if (social_data.Contains("msId"))
            {
                if (LoginManager.loginedSocialIds["ms"] != social_data["msId"] as string)
                {
                    Debug.Log("Linking XboxLive from sicial");
                    ServerOperations.CallUniversallCommand(
                        "add_ms_link", new string[] { "ms_id" }, new string[] { XboxLiveData.user.socialId },
                        delegate(string serverResponce)
                        {
                            LoginManager.ProcessLinkResult(serverResponce, ConnectionManager.LoginType.ByXboxLive, () =>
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
                Debug.Log("Linking Xbox Live");
                ServerOperations.CallUniversallCommand(
                    "add_ms_link", new string[] { "ms_id" }, new string[] { XboxLiveData.user.socialId },
                    delegate(string serverResponce)
                    {
                        LoginManager.ProcessLinkResult(serverResponce, ConnectionManager.LoginType.ByXboxLive, () =>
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

    public static void UpdateUserStats(int winsCount, int battlesCount)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        Dictionary<string, object> stats = new Dictionary<string, object>();
        stats.Add("Wins", winsCount);
        stats.Add("Battles", battlesCount);
        XboxLiveComponent.SendEvent("UpdateStats", data, stats);
    }

    public static void UpdateGameProgress()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        Dictionary<string, object> stats = new Dictionary<string, object>();
        float completionPercent = (float)PlayerData.preferences.level / (float)MapCatalog.currentLordsCount;
        stats.Add("CompletionPercent", completionPercent * 100f);
        XboxLiveComponent.SendEvent("GameProgress", data, stats);
    }
}
