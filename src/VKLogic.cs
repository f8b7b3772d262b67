using System;
using UnityEngine;

public class VKLogic
{
	public static void StartVKLoginSequence(
		ResultAction successAction,
		ResultAction errorAction)
	{
		if (VKComponent.IsConnected())
		{
			GetVKUserAndFriends(successAction, errorAction);
		}
		else
		{
			VKComponent.Login(
				(VKComponent.TransactionResult openingResult) =>
				{
					if (openingResult == VKComponent.TransactionResult.RESULT_SUCCESS)
					{
						GetVKUserAndFriends(successAction, errorAction);
					}
					else if (openingResult == VKComponent.TransactionResult.RESULT_ERROR)
					{
						Debug.Log("VK LOGIN FAILED");
						errorAction();
					}
				});
		}
	}

	public static void GetVKFriendsHided()
	{
		if (VKComponent.IsConnected())
		{
			GetVKUserAndFriends(() => { }, () => { });
		}
	}

	static void GetVKUserAndFriends(
		ResultAction successAction,
		ResultAction errorAction)
	{
		VKComponent.GetUserDataAsync(
			(VKComponent.TransactionResult getUserDataResult) =>
			{
				if (getUserDataResult == VKComponent.TransactionResult.RESULT_SUCCESS)
				{
					VKComponent.GetFriendsDataAsync(
						(VKComponent.TransactionResult getFriendsResult) =>
						{
							if (getFriendsResult == VKComponent.TransactionResult.RESULT_SUCCESS)
							{
								OnLoginSuccess(successAction);
							}
							else if (getFriendsResult == VKComponent.TransactionResult.RESULT_ERROR)
							{
								errorAction();
							}
						});
				}
				else if (getUserDataResult == VKComponent.TransactionResult.RESULT_ERROR)
				{
					errorAction();
				}
			});
	}

	// ##################################################################
	// # Logouts
	// ##################################################################
	public static void VKLogOut()
	{
#if (UNITY_EDITOR || UNITY_STANDALONE || UNITY_WSA) && !UNITY_WSA_10_0
			VKComponent.Logout();
#endif
		LoginManager.isVKLogined = false;
		
		LoginManager.loginedSocialIds.Remove("vk");
		FriendsManager.ProcessSocialLogout("vk");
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

	public static bool VKLogin()
	{
		Debug.Log("VK login");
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

		if (!LoginManager.isLoginInProcess && !LoginManager.isVKLogined)
		{
            LoginManager.isVKLogined = false;
            LoginManager.isLoginInProcess = true;
            StartVKLoginSequence(
                delegate()
                {
                    if (LoginManager.isConnectedToServer)
                    {
                        if (GamePreferences.gamePreferences.isVKAccountLinked)
                        {
                            if (VKData.userInfo.socialId != LoginManager.linkedSocialIds["vk"])
                            {
                                LoginManager.ShowConflictDialog(
                                    ConnectionManager.ClientToken.ToString(),
                                    VKData.userInfo.socialId,
                                    ConnectionManager.LoginType.ByVK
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
                                    "add_vk_link",
                                    new string[] { "vk_id" },
                                    new string[] { VKData.userInfo.socialId },
                                    delegate(string serverResponce)
                                    {
                                        LoginManager.ProcessLinkResult(serverResponce, ConnectionManager.LoginType.ByVK);
                                    }
                                    );
                        }
                    }
                    else
                    {
                        ConnectWithVK();
                    }
                },
                delegate
                {
                    GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
                    BaseMenu.ShowGround<LoginMenuUI>();

                    LoginManager.OnDisconnectDelegate(DisconnectReason.NetworkError);
                    LoginManager.isLoginInProcess = false;
                }
                );
		}
		else
		{
			LoginManager.Connect(ConnectionManager.LoginType.ByVK, VKData.userInfo.socialId);
		}

		return true;
	}

    static void ConnectWithVK()
    {
        GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByVK;
        GamePreferences.gamePreferences.isVKAccountLinked = true;
        GamePreferences.SavePreferences();

        LoginManager.Connect(ConnectionManager.LoginType.ByVK, VKData.userInfo.socialId);
    }

    static void OnLoginSuccess(ResultAction successAction)
    {
        LoginManager.loginedSocialIds["vk"] = VKData.userInfo.socialId;
        LoginManager.isVKLogined = true;
        LoginManager.isLoginInProcess = false;

        successAction();
    }

    public static void CheckVKIdentity(System.Action callBack, System.Collections.IDictionary social_data)
    {
        if (LoginManager.isVKLogined && GamePreferences.gamePreferences.loginTypeUsed != ConnectionManager.LoginType.ByVK)
        {
            if (social_data.Contains("vkid"))
            {
                if (LoginManager.loginedSocialIds["vk"] != social_data["vkid"] as string)
                {
                    Debug.Log("Linking vk from social");
                    ServerOperations.CallUniversallCommand(
                        "add_vk_link", new string[] { "vk_id" }, new string[] { VKData.userInfo.socialId },
                        delegate(string serverResponce)
                        {
                            LoginManager.ProcessLinkResult(serverResponce, ConnectionManager.LoginType.ByVK, () =>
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
                Debug.Log("Linking vk");
                ServerOperations.CallUniversallCommand(
                    "add_vk_link", new string[] { "vk_id" }, new string[] { VKData.userInfo.socialId },
                    delegate(string serverResponce)
                    {
                        LoginManager.ProcessLinkResult(serverResponce, ConnectionManager.LoginType.ByVK, () =>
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

    public static void SendMessageFromServerToAllUsers(string message)
    {
        ServerOperations.CallUniversallCommand("send_vk_message",
            new string[] { "message" }, new string[] { message },
            delegate(string responseString) {
                Debug.Log("RESPONSE:" + responseString);
            }
        );
    }
}
