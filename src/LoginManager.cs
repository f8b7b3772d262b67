/*
 * Runs the client's sign-in. It picks a login route from the saved login type, connects to the
 * server, loads catalogs, then does post-connect setup and social identity checks before firing
 * onConnectCallBack. StartAutoLogin sends control to a per-network login or to LoginByUdid, which
 * reaches Connect; Connect registers OnDisconnectDelegate for failures and passes GetLoginData as
 * the success continuation. GetLoginData loads catalogs, then OnConnectSuccess runs
 * ProcessOnConnect, CheckLinkedSocialsIdentity and FinishLogin in that order. ProcessLinkResult
 * handles the server's answer to linking a social account, including merges and conflicts. All
 * state is held in static fields shared by these calls.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;


public class LoginManager
{
    /// <summary>
    /// Fired when a flow ends: after a link result with no custom callback, after OperationFailed,
    /// or after login_completed unless activity restore is pending. StartAutoLogin overwrites it
    /// with "show the start menu" on every call, so a different completion must be assigned after
    /// StartAutoLogin runs.
    /// </summary>
    public static Action onConnectCallBack;

    /// <summary>
    /// Cleared by GlobalLogout; nothing else in this class writes it.
    /// </summary>
    public static Dictionary<string, string> loginedSocialIds = new Dictionary<string, string>();
    /// <summary>
    /// Maps a short social tag (a key of soc_DBid_names) to the user id the server reports as
    /// linked. It is written only through AddLinkedSocial and RemoveLinkedSocial, and GlobalLogout
    /// empties it.
    /// </summary>
    public static Dictionary<string, string> linkedSocialIds= new Dictionary<string, string>();
    public static string[] soc_priority=new string[]{"ok","vk","gp","gc","ms","fb"};

    /// <summary>
    /// Per-network sign-in flags. StartAutoLogin reads the Xbox, Google Play and Game Center ones
    /// when the saved type is Logout, and the Facebook one gates the delayed link in GetLoginData
    /// and the invite report in SendStartStatistics.
    /// </summary>
    public static bool isFacebookLogined = false;
    public static bool isVKLogined = false;
    public static bool isOKLogined = false;
    public static bool isGPLogined = false;
    public static bool isXboxLogined = false;
    public static bool isGameCenterLogined = false;

    /// <summary>
    /// Set only in GetLoginData after catalogs load. It also guards that callback, so a later
    /// catalog result is ignored while connected. OnDisconnectDelegate, the merge callbacks and
    /// ReconnectAsAnotherClient reset it to let a new login run.
    /// </summary>
    public static bool isConnectedToServer = false;
    /// <summary>
    /// Set by Connect just before the server login starts and cleared by OnDisconnectDelegate.
    /// </summary>
    public static bool isConnectingInProgress = false;
    public static bool isNeedRelogin = false;

    /// <summary>
    /// While true, LoginByUdid reports TechnicalWork instead of connecting. ProcessOnConnect and
    /// every OnDisconnectDelegate call clear it; it is set again only when OnDisconnectDelegate
    /// opens the technical works layer itself.
    /// </summary>
    public static bool isTechnicalWorkOnServer = false;

    /// <summary>
    /// Read from the login payload in OnConnectSuccess. When true, FinishLogin withholds
    /// onConnectCallBack after a Success login_completed reply.
    /// </summary>
    private static bool need_restore_activity = false;

    /// <summary>
    /// While true, MakeReconnect does not open the login menu.
    /// </summary>
    public static bool isLoginInProcess = false;
    public static DisconnectReason disconnectReason = DisconnectReason.NetworkError;

    /// <summary>
    /// Incremented on each OnDisconnectDelegate call and reset to 0 only when FinishLogin runs.
    /// </summary>
    public static int failedConnectingAttemptCount = 0;

	private static Dictionary<string, string> _soc_DBid_names=null;
	/// <summary>
	/// Maps a short tag to the key under which the server's social_data carries that network's id;
	/// for example, tag "vk" is looked up as "vkid". It is built on first read and then reused.
	/// </summary>
	public static Dictionary<string, string> soc_DBid_names{
		get{
			if(_soc_DBid_names==null){
				_soc_DBid_names=new Dictionary<string, string>();
				_soc_DBid_names.Add("fb","fbId");
				_soc_DBid_names.Add("ok","okId");
				_soc_DBid_names.Add("vk","vkid");
				_soc_DBid_names.Add("gp","gpsId");
				_soc_DBid_names.Add("gc","gcId");
				_soc_DBid_names.Add("ms","msId");
			}
			return _soc_DBid_names;
		}
	}

    /// <summary>
    /// Runs the saved loginTypeUsed as an automatic login, unless the other authorization check
    /// returns true, in which case it returns before any login layer state is set. For Logout it
    /// picks a network from the active session flags or the store build, writes that type, and
    /// re-enters once so that network's branch runs.
    /// </summary>
    public static void StartAutoLogin()
    {
        // Assigned on every call, so any completion set before this call is replaced.
        onConnectCallBack = delegate { BaseMenu.ShowGround<StartMenu>(); };

        if (LansatoLogic.AuthorisationAwailable())
        {            
            return;
        }

        // Every network branch follows one pattern: true means a login request was started and the
        // layer shows InProcess; false leaves the layer on that network's own login choice.
        if (GamePreferences.gamePreferences.loginTypeUsed == ConnectionManager.LoginType.ByFacebook)
        {
            if (FacebookLogic.FacebookLogin())
            {
                LoginLayer.ChangeState(ConnectionManager.LoginType.InProcess);
            }
            else
            {
                LoginLayer.ChangeState(ConnectionManager.LoginType.ByFacebook);
            }
        }
        else if (GamePreferences.gamePreferences.loginTypeUsed == ConnectionManager.LoginType.ByVK)
        {
            if (VKLogic.VKLogin())
            {
                LoginLayer.ChangeState(ConnectionManager.LoginType.InProcess);
            }
            else
            {
                LoginLayer.ChangeState(ConnectionManager.LoginType.ByVK);
            }
        }
        else if (GamePreferences.gamePreferences.loginTypeUsed == ConnectionManager.LoginType.ByOK)
        {
            if (OKLogic.OKLogin())
            {
                LoginLayer.ChangeState(ConnectionManager.LoginType.InProcess);
            }
            else
            {
                LoginLayer.ChangeState(ConnectionManager.LoginType.ByOK);
            }
        }
        else if (GamePreferences.gamePreferences.loginTypeUsed == ConnectionManager.LoginType.ByGooglePlay)
        {
            if (GooglePlayLogic.GPLogin())
            {
                LoginLayer.ChangeState(ConnectionManager.LoginType.InProcess);
            }
            else
            {
                LoginLayer.ChangeState(ConnectionManager.LoginType.ByGooglePlay);
            }
        }
        else if (GamePreferences.gamePreferences.loginTypeUsed == ConnectionManager.LoginType.ByGameCenter)
        {
            if (GameCenterLogic.GCLogin())
            {
                LoginLayer.ChangeState(ConnectionManager.LoginType.InProcess);
            }
            else
            {
                LoginLayer.ChangeState(ConnectionManager.LoginType.ByGameCenter);
            }
        }
        else if (GamePreferences.gamePreferences.loginTypeUsed == ConnectionManager.LoginType.ByXboxLive)
        {
            if (XboxLiveLogic.XboxLiveLogin())
            {
                LoginLayer.ChangeState(ConnectionManager.LoginType.InProcess);
            }
            else
            {
                LoginLayer.ChangeState(ConnectionManager.LoginType.ByXboxLive);
            }
        }
        else if (GamePreferences.gamePreferences.loginTypeUsed == ConnectionManager.LoginType.ByDeviceId)
        {
            if (LoginByUdid())
            {
                LoginLayer.ChangeState(ConnectionManager.LoginType.InProcess);
            }
            else
            {
                LoginLayer.ChangeState(ConnectionManager.LoginType.ByDeviceId);
            }
        }
        else if (GamePreferences.gamePreferences.loginTypeUsed == ConnectionManager.LoginType.Logout)
        {
            // The order sets priority: an Xbox session wins over Google Play, which wins over Game
            // Center, and only then do store-based defaults apply. For example, Logout with
            // isGPLogined true and isXboxLogined false writes ByGooglePlay and re-enters, which
            // takes the Google Play branch.
            if (isXboxLogined)
            {
                GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByXboxLive;
                StartAutoLogin();
            }
            else if (isGPLogined)
            {
                GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByGooglePlay;
                StartAutoLogin();
            }
            else if (isGameCenterLogined)
            {
                GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByGameCenter;
                StartAutoLogin();
            }
            else if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.YandexStore)
            {
                GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByOK;
                StartAutoLogin();
            }
            else if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.VkPayments)
            {
                GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByVK;
                StartAutoLogin();
            }
            else if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.kongregate)
            {
                GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByFacebook;
                StartAutoLogin();
            }
            else
            {
                // No session and no store default, so the layer stays on the logout state for the
                // player to choose a route.
                LoginLayer.ChangeState(ConnectionManager.LoginType.Logout);
            }
        }
        else
        {
            // An unmatched type is logged but still shown as InProcess.
            Debug.Log("Unprocessed login type:" + GamePreferences.gamePreferences.loginTypeUsed);
            LoginLayer.ChangeState(ConnectionManager.LoginType.InProcess);
        }
    }

    /// <summary>
    /// Reports NetworkError or TechnicalWork through OnDisconnectDelegate and returns false when
    /// the network is down or technical work is flagged. Otherwise it records ByDeviceId and
    /// connects with the device's unique identifier. True means only that the request was issued.
    /// </summary>
    public static bool LoginByUdid()
    {
    	if (!BaseFunctions.IsNetworkAvailable())
    	{
    		OnDisconnectDelegate(DisconnectReason.NetworkError);
            return false;
        }
        
        if (isTechnicalWorkOnServer)
        {
            OnDisconnectDelegate(DisconnectReason.TechnicalWork);
            return false;
        }

        GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByDeviceId;
        string userID = SystemInfo.deviceUniqueIdentifier;
        Connect(ConnectionManager.LoginType.ByDeviceId, userID);
        return true;
    }

    /// <summary>
    /// Decodes the server's reply to a link request and branches on operation_result. AlreadyLinked
    /// and LinkCreated record the link and continue. LinkedToAnotherAccount merges the accounts or
    /// asks the player. OperationFailed falls back to Logout. Any other value only saves
    /// preferences. loginType is stored first, so it sticks unless OperationFailed overwrites it.
    /// </summary>
    public static void ProcessLinkResult(string serverResponce, ConnectionManager.LoginType loginType = ConnectionManager.LoginType.ByFacebook, System.Action linkCallBack = null)
    {
        GamePreferences.gamePreferences.loginTypeUsed = loginType;
        // The reply must be a JSON object carrying a string operation_result; the lookups below
        // depend on it.
        IDictionary serverResponceDict = MiniJSON_dortador.jsonDecode(serverResponce) as IDictionary;
        string operationResult = (string)serverResponceDict["operation_result"];

        Debug.Log("ProcessLoginResult:" + loginType + ", " + operationResult);
        Debug.Log("serverResponce:" + serverResponce);
        if (serverResponceDict.Contains("gold_data"))
        {
            // Decoded JSON numbers arrive boxed as double, so they are unboxed as double before
            // narrowing; for example, 150.0 becomes 150 gold.
            PlayerData.preferences.SetGoldWithAnimation(((int)(double)serverResponceDict["gold_data"]));
        }
        // Told whether the link succeeded, then cleared so it fires at most once.
        if (PostDialog.postAfterLogin != null)
        {
            PostDialog.postAfterLogin(operationResult == "AlreadyLinked" || operationResult == "LinkCreated");
            PostDialog.postAfterLogin = null;
        }
        if (operationResult == "AlreadyLinked" || operationResult == "LinkCreated")
        {
            if(FacebookDelayedLogic.isNeedPost){
                FacebookDelayedLogic.isNeedPost = false;
                FacebookComponent.ShareCustomStory("https://graph.facebook.com/me/sword-vs-sword:get", "achievement", FacebookDelayedLogic.Post.ogId, FacebookDelayedLogic.Post.str, null, true);
            }

            // At most one of these matches. Xbox Live and device id have no branch, so a
            // successful link of those types records no tag.
            if (loginType == ConnectionManager.LoginType.ByFacebook)
            {
                AddLinkedSocial("fb",FacebookData.userFacebookBaseInfo.socialId);
            }
            if (loginType == ConnectionManager.LoginType.ByVK)
            {
                AddLinkedSocial("vk",VKData.userInfo.socialId);
            }
            if (loginType == ConnectionManager.LoginType.ByOK)
            {
                AddLinkedSocial("ok",OKData.userInfo.socialId);
            }
            if (loginType == ConnectionManager.LoginType.ByGooglePlay)
            {
                AddLinkedSocial("gp",GoogleAccountComponent.user_id);
            }
            if (loginType == ConnectionManager.LoginType.ByGameCenter)
            {
                AddLinkedSocial("gc",GameCenterComponent.user_data.socialId);
            }

            // A caller-supplied callback replaces the default continuation of fetching friend data
            // and firing onConnectCallBack.
            if (linkCallBack != null)
            {
                linkCallBack();
            }
            else
            {
                FriendsManager.GetInitialFriendData();
                onConnectCallBack();
            }
        }
        else if (operationResult == "LinkedToAnotherAccount")
        {
            // The server's player_data carries that account's main_guide progress, 0 when absent.
            // It is compared with the local progress to choose the merge direction.
            IDictionary playerData = serverResponceDict["player_data"] as IDictionary;
            IDictionary guideData = playerData["guide_data"] as IDictionary;
            int startedGuideId = 0;
            if (guideData.Contains("main_guide"))
            {
                startedGuideId = (int)(double)guideData["main_guide"];
            }

            IDictionary mergeData = serverResponceDict["merge_data"] as IDictionary;
            string mergedUserId = mergeData["id"] as string;
            string mergeId = mergeData["merge"] as string;
            string another_id = mergeData["another_id"] as string;
            string mergedBy = mergeData["by"] as string;
            bool isMergeable = (bool)serverResponceDict["is_mergeble"];
            // The order of from and into depends on how the local main_guide compares with the
            // server's. Local 10 against server 4 merges from another_id into mergedUserId. Local
            // 4 against 10 uses the reverse order. Equal values below 8 use the first order, and
            // equal values of 8 or more let the player choose.
            if (isMergeable)
            {
                if (PlayerData.preferences.guides["main_guide"] > startedGuideId)
                {
                    ServerOperations.CallUniversallCommand("merge_accounts", 
                        new string[]{"merge_by", "from", "into", "merge_id"}, 
                        new string[]{mergedBy, another_id, mergedUserId, mergeId}, 
                        delegate(string resp) { 
                            // After the merge reply, clearing isConnectedToServer lets
                            // GetLoginData's catalog callback proceed again when the restarted
                            // auto-login connects.
                            WaitAsyncOperationLayer.HideIfExist();isConnectedToServer = false; StartAutoLogin();
                        }
                    );
                }
                else if (PlayerData.preferences.guides["main_guide"] < startedGuideId)
                {
                    ServerOperations.CallUniversallCommand("merge_accounts", 
                        new string[]{"merge_by", "from", "into", "merge_id"}, 
                        new string[]{mergedBy, mergedUserId, another_id, mergeId}, 
                        delegate(string resp) { 
                            WaitAsyncOperationLayer.HideIfExist();isConnectedToServer = false; StartAutoLogin();
                        }
                    );
                }
                else
                {
                    if (startedGuideId < 8)
                    {
                        ServerOperations.CallUniversallCommand("merge_accounts", 
                            new string[]{"merge_by", "from", "into", "merge_id"}, 
                            new string[]{mergedBy, another_id, mergedUserId, mergeId}, 
                            delegate(string resp) { 
                                WaitAsyncOperationLayer.HideIfExist();isConnectedToServer = false; StartAutoLogin();
                            }
                        );
                    }
                    else
                    {
                        WaitAsyncOperationLayer.HideIfExist();
                        ChooseAccountDialogLayer.Show(serverResponceDict["player_data"] as IDictionary, mergeData);
                    }
                }
            }
            else
            {
                // Accounts that can't be merged go to the conflict dialog, which offers mailing
                // support or logging out.
                ShowConflictDialog(mergedUserId,mergeId,loginType);
            }
        }
        else if (operationResult == "OperationFailed")
        {
            // Overwrites the type stored at the top, so the Logout state is what gets saved below.
            GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
            onConnectCallBack();
        }
        // Runs on every outcome, saving the login type and any link flags set above.
        GamePreferences.SavePreferences();
    }

    /// <summary>
    /// Signs out of the given network where a branch exists; Xbox Live and device id have none.
    /// Chat is disconnected for every type.
    /// </summary>
    public static void Logout(ConnectionManager.LoginType loginType)
    {
        if (loginType == ConnectionManager.LoginType.ByFacebook)
        {
            FacebookLogic.FacebookLogOut();
        }
        if (loginType == ConnectionManager.LoginType.ByVK)
        {
            VKLogic.VKLogOut();
        }
        if (loginType == ConnectionManager.LoginType.ByOK)
        {
            OKLogic.OKLogOut();
        }
        if (loginType == ConnectionManager.LoginType.ByGooglePlay)
        {
            GooglePlayLogic.GPLogOut();
        }
        if (loginType == ConnectionManager.LoginType.ByGameCenter)
        {
            GameCenterLogic.GCLogout();
        }
        ChatManager.Disconnect();
    }

    /// <summary>
    /// Clears local social state and sets the saved type to Logout. It makes no network sign-out
    /// calls and doesn't call SavePreferences, and isGameCenterLogined is not touched here.
    /// </summary>
    public static void GlobalLogout()
    {
        loginedSocialIds.Clear();
        linkedSocialIds.Clear();

        isGPLogined = false;
        isXboxLogined = false;
        isVKLogined = false;
        isFacebookLogined = false;
        isOKLogined = false;

        GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
    }
    
    /// <summary>
    /// Records the type and then either starts the server login or reports NetworkError at once.
    /// additionalData is passed through unchanged to ConnectionManager.Login.
    /// </summary>
    public static void Connect(ConnectionManager.LoginType usedLoginType, string usedLoginInfo, string additionalData = "")
    {
        GamePreferences.gamePreferences.loginTypeUsed = usedLoginType;
        

        // Registered before the request so that failures during this login reach
        // OnDisconnectDelegate.
        ConnectionManager.SetReceiver(OnDisconnectDelegate);

        if (BaseFunctions.IsNetworkAvailable())
        {
            isConnectingInProgress = true;
            ConnectionManager.Login(usedLoginType, usedLoginInfo, GetLoginData, additionalData);
        }
        else
        {
            OnDisconnectDelegate(DisconnectReason.NetworkError);
        } 
    }

    /// <summary>
    /// Success continuation of ConnectionManager.Login, with additionalJsonData holding the login
    /// payload. Catalogs load first. A failed load is reported as CatalogsLoadingError; a
    /// successful load while not yet connected marks the connection and moves on to
    /// OnConnectSuccess or the delayed Facebook link. Results arriving while already connected are
    /// ignored.
    /// </summary>
    public static void GetLoginData(string additionalJsonData)
    {
        GoogleAnalytics.StartTimingEvent("server", "load_catalogs");         
        Catalogs.LoadFromServer(
            delegate(bool loadingResult)
            {
                if (!isConnectedToServer)
                {
                    if (loadingResult)
                    {
                        GoogleAnalytics.EndTimingEvent("server", "load_catalogs", string.Empty);                                   
                        
                        // Set before the work below, so a later catalog callback stops at the
                        // guard above.
                        isConnectedToServer = true;
                        if (SuperSonicComponent.isJsApiInitialized)
                        {
                            // Debug builds use the configured debug user id; other builds use the
                            // client token.
                            string userID = PluginParameters.pluginParameters.isDebugBuild ? SuperSonicComponent.currentParameters.ss_debug_userid : ConnectionManager.ClientToken.ToString();
                            SuperSonicComponent.InitializeSuperSonic(userID);
                        }
                        ParsePushNotifications.RegisterParseClientId(ConnectionManager.ClientToken);
                        ParsePushNotifications.UpdateComeBackPushes();
                        // A pending Facebook link takes over here: this login payload is not
                        // decoded, and OnConnectSuccess is not called on this path.
                        if (FacebookDelayedLogic.isNeedLink && !isFacebookLogined)
                        {
                            FacebookLogic.DelayedFacebookConnect();
                        }
                        else
                        {
                            IDictionary loginData = MiniJSON_dortador.jsonDecode(additionalJsonData) as IDictionary;
                            OnConnectSuccess(loginData);
                        }                        
                    }
                    else
                    {
                        OnDisconnectDelegate(DisconnectReason.CatalogsLoadingError);
                    }
                }
            }
        );
    }

    /// <summary>
    /// Post-connect setup driven by the login payload. It requires a player_data object and
    /// optionally takes a chat server url.
    /// </summary>
    private static void ProcessOnConnect(IDictionary loginData)
    {
        LeaderboardMenu.OnGloryUpdate(loginData);
        
        isTechnicalWorkOnServer = false;
        BaseFunctions.AcquireWakeLock();
        MainInterface.isNeedReconnectAfterPause = false;

        MapController.Init();

        IDictionary mainPref = (IDictionary)loginData["player_data"];	
        
        PlayerData.OnCharacterInfoReceived(mainPref);
        SendStartStatistics();
        if(loginData.Contains("chat_server_url"))
		{
            string url=(string)loginData["chat_server_url"];
            // Trims one trailing slash; for example, "host/chat/" becomes "host/chat".
            if(url[url.Length - 1] == '/')
            {
                url = url.Substring(0, url.Length - 1);
            }
            ChatManager.CHAT_SERVER_URL = url;
			ChatManager.Connect();
		}
        BannerManager.CheckUnprocessedBanner();
        InGameNotifications.CallNotificationLoop();

        // The ad component is activated only when the catalog enables it and the main guide has
        // ended.
        if (MainCatalog.useAppodeal)
        {
            if (GuideManager.IsMainGuideEnded())
            {
                AppodealComponent.Activate();
            }
        }     
    }

    /// <summary>
    /// Order matters: ProcessOnConnect loads the player first, then social identities are checked
    /// if social_data is present, and FinishLogin runs last in both cases.
    /// </summary>
    public static void OnConnectSuccess(IDictionary loginData)
    {
        ProcessOnConnect(loginData);
        // A missing key counts as false; a present key must hold a boolean.
        need_restore_activity = loginData.Contains("need_restore_activity") && (bool)loginData["need_restore_activity"];

        if(loginData.Contains("social_data"))
        {
            IDictionary social_data=loginData["social_data"] as IDictionary;
            CheckLinkedSocialsIdentity(social_data,delegate {
                FinishLogin(loginData);
            });
        }
        else
        {
            FinishLogin(loginData);
        }
    }

    /// <summary>
    /// Fetches friend data, resets the failure count and runs the start awards sequence, then
    /// reports login_completed to the server. A Success reply fires onConnectCallBack only if no
    /// activity restore is pending; any other reply fires it directly.
    /// </summary>
    private static void FinishLogin(IDictionary loginData)
    {
        FriendsManager.GetInitialFriendData();
        failedConnectingAttemptCount = 0;
        StartAwardsMenu.TryStartSequence(delegate {
            ServerOperations.CallUniversallCommand("login_completed",new string[]{},new string[]{},delegate(string response) { 
                if(response=="Success"){
                    if (!need_restore_activity)
                    {
                        Debug.Log("Connect Success");
                        onConnectCallBack();
                    }
                    else
                    {
                        Debug.Log("Wait activity data");
                    }
                }
                else{
                    onConnectCallBack();
                }
            });
        });
    }

    /// <summary>
    /// Refreshes the linked tags from social_data, then runs each network's identity check one
    /// after another by nesting. callBack runs only after the innermost check calls back, so a
    /// check that never calls back stops the login here.
    /// </summary>
    private static void CheckLinkedSocialsIdentity(IDictionary social_data, System.Action callBack)
    {
        SetSocialData(social_data);
        FacebookLogic.CheckFacebookIdentity(delegate {
            GooglePlayLogic.CheckGooglePlayIdentity(delegate {
                GameCenterLogic.CheckIdentity(delegate {
                    XboxLiveLogic.CheckXboxLiveIdentity(delegate {
                        VKLogic.CheckVKIdentity(delegate {
                            OKLogic.CheckOKIdentity(delegate {
                                callBack();
                            },social_data);
                        },social_data);
                    },social_data);
                },social_data);
            },social_data);
        },social_data);
    }

    /// <summary>
    /// Handles every connect failure and server disconnect. It counts the failure and resets the
    /// connection flags, then reacts to the reason. NeedReconnect opens the login menu.
    /// TechnicalWork and VersionMismatch show their blocking layers in place of the disconnect
    /// dialog. Other reasons reconnect if the app regained focus recently, except when another
    /// client logged in; otherwise the dialog explains the reason.
    /// </summary>
    public static void OnDisconnectDelegate(DisconnectReason newReason)
    {
        failedConnectingAttemptCount++;
        Debug.Log("DisconnectReason: " + newReason);
        Debug.LogWarning(Environment.StackTrace);
        isConnectingInProgress = false;
        isConnectedToServer = false;
        BannerManager.isNeedReturnToResultBattleMenu = false;
        disconnectReason = newReason;
        // Cleared on every call; it goes back to true below only when this call opens the
        // technical works layer.
        isTechnicalWorkOnServer = false;

        if (disconnectReason == DisconnectReason.NeedReconnect)
        {
            MakeReconnect();
        }
        else if (disconnectReason == DisconnectReason.TechnicalWork)
        {
            // When the layer is already showing, nothing more is done, so the layer isn't shown
            // twice.
            if (!BaseLayer.IsDisplayed<TechnicalWorksLayer>())
            {
                isTechnicalWorkOnServer = true;
                BaseLayer.Show<TechnicalWorksLayer>();
                if (BaseLayer.IsDisplayed<DisconnectDialogLayer>())
                {
                    DisconnectDialogLayer.instance.Hide();
                }
            }
        }
        else if (disconnectReason == DisconnectReason.VersionMismatch)
        {
            if (!BaseLayer.IsDisplayed<UpdateAwailableLayer>())
            {
                BaseLayer.Show<UpdateAwailableLayer>();
            }
            if (BaseLayer.IsDisplayed<DisconnectDialogLayer>())
            {
                DisconnectDialogLayer.instance.Hide();
            }
        }
        else if (MainInterface.isFocused2SecondsBefore)
        {
            Debug.Log("just focused and reconnecting! " + disconnectReason);
            // A login from another client is not auto-reconnected, which keeps this client from
            // taking the session straight back.
            if (disconnectReason != DisconnectReason.AnotherClientLoggined)
            {
                MakeReconnect();
            }
            else
            {
                DisconnectDialogLayer.InformDisconnectReason();
            }
        }
        else
        {
            DisconnectDialogLayer.InformDisconnectReason();
        }
    }

    /// <summary>
    /// Sent after the player data is received. The Facebook invite status goes only when signed in
    /// to Facebook, and the network type only when it is known.
    /// </summary>
    private static void SendStartStatistics()
    {
        if (isFacebookLogined)
        {
            SendToServerInviteStatus();
        }
        BaseFunctions.NetworkType networkType = BaseFunctions.GetNetworkType();
        if (networkType != BaseFunctions.NetworkType.unkonown)
        {
            ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.NetworkTypeSet, (int)networkType);
        }
		
		MainInterface.SendDeviceInfo();
    }

    /// <summary>
    /// Records the invite status once. The result must be known, MainInterface must report a
    /// connection, and the stored value must still be 0. Invited stores 2; known but not invited
    /// stores 1.
    /// </summary>
    public static void SendToServerInviteStatus()
    {
        bool? isUsersInvited = FacebookLogic.isUserInvited;
        if (isUsersInvited != null && MainInterface.isConnectedToServer && PlayerData.preferences.isPlayerInvited == 0)
        {
            PlayerData.preferences.isPlayerInvited = FacebookLogic.isUserInvited==true ? 2 : 1;
            ServerOperations.UpdateUseStatisticsOnServer();
        }
    }

    /// <summary>
    /// Opens the login menu unless a connect or login is already underway.
    /// </summary>
    private static void MakeReconnect()
    {
        if (!isConnectingInProgress && !isLoginInProcess)
        {
            BaseMenu.ShowGround<LoginMenuUI>();
        }
    }

    /// <summary>
    /// Decides whether Google Play should be the saved login type before startup continues; every
    /// branch shown here ends by invoking callback. An existing Google Play account sets
    /// ByGooglePlay, a failed sign-in sequence sets Logout, and the other cases leave the type
    /// unchanged.
    /// </summary>
    public static void InitAwailableSocialNetworks(System.Action callback)
    {
        if (GoogleAccountComponent.instance != null && GoogleAccountComponent.instance.isPluginInicialized)
        {
            Debug.Log("CONTAINS GP STATUS:" + BaseFunctions.isPreferencesContainsKey("gp_connect_status"));
            Debug.Log("IS GP LINKED:" + GamePreferences.gamePreferences.isGPAccountLinked);
            // Eligible when no status was ever saved, or when the saved status is "true" and the
            // account is marked linked. A saved "false" skips Google Play sign-in entirely.
            if (!BaseFunctions.isPreferencesContainsKey("gp_connect_status") || (BaseFunctions.GetStringFromPreferences("gp_connect_status", "false") == "true" && GamePreferences.gamePreferences.isGPAccountLinked))
            {
		    	Debug.Log("GP STATUS:" + BaseFunctions.GetStringFromPreferences("gp_connect_status", "false"));
                GooglePlayLogic.StartGPLoginSequence(
                    delegate
                    {
                        ConnectionManager.SetReceiver(OnDisconnectDelegate);
                        ConnectionManager.CheckIsAccountExist("gpsId", GoogleAccountComponent.user_id,
                            delegate(string res)
                            {
                                IDictionary responseData = MiniJSON_dortador.jsonDecode(res) as IDictionary;
                                bool isExist = false;
                                // A missing exist key is treated as no account.
                                if (responseData.Contains("exist"))
                                {
                                    isExist = (bool)responseData["exist"];
                                }
                                Debug.Log("gp acc exist:" + isExist);
                                if (isExist)
                                {
                                    GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByGooglePlay;
                                    callback();
                                }
                                else
                                {
                                    callback();
                                }
                            }
                        );
                    },
                    delegate
                    {
                        GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
                        callback();
                    }
                );
            }
            else
            {
                callback();
            }
        }
        else
        {
            callback();
        }
    }

    /// <summary>
    /// Opens a mail draft whose subject is the localized text followed by the user id and merge id.
    /// EscapeURL encodes spaces as '+', so '+' is replaced with %20 to keep spaces readable in the
    /// mailto subject; a literal plus is already encoded as %2B and is not affected.
    /// </summary>
    public static void MakeEMail(string user_id, string merge_id)
    {
        string email = "support@gamestudio.example";
        string subject = Localizations.GetString(LocalizationEnum.id_97, 0) + " " + user_id + ", " + merge_id;
        subject = WWW.EscapeURL(subject).Replace("+", "%20");

        string body = string.Empty;
        body = WWW.EscapeURL(body).Replace("+", "%20");

        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    /// <summary>
    /// Logs out on the server, then marks Facebook as linked, saves that, and reconnects with the
    /// Facebook social id. The flags are set before Connect, so the new login starts as not
    /// connected.
    /// </summary>
    private static void ReconnectAsAnotherClient()
    {
        Debug.Log("Linc successfull, reconnect needed");
        ConnectionManager.Logout(
            delegate(string res)
            {
                Debug.Log("Logout:" + res);
                isConnectingInProgress = true;
                isConnectedToServer = false;
                isNeedRelogin = true;
                GamePreferences.gamePreferences.isFBAccountLinked = true;
                GamePreferences.SavePreferences();
                Connect(ConnectionManager.LoginType.ByFacebook, FacebookData.userFacebookBaseInfo.socialId);
            }
        );
    }


    /// <summary>
    /// Makes linkedSocialIds match social_data for six tags: a present key adds or updates the tag,
    /// and an absent key removes it. For example, social_data holding only fbId and vkid leaves fb
    /// and vk and clears the rest. Each add or remove saves preferences, so one call saves six
    /// times.
    /// </summary>
    public static void SetSocialData(IDictionary social_data)
    {
    	foreach(string soc in new string[]{"fb","ok","vk","gp","gc","ms"})
    	{
    		string DB_soc=soc_DBid_names[soc];
    		if(social_data.Contains(DB_soc))
    		{
    			// A value that is not a string is stored as a null id.
    			AddLinkedSocial(soc,social_data[DB_soc] as string);
    		}
    		else{
    			RemoveLinkedSocial(soc);
    		}
    	}
    }

    /// <summary>
    /// Sets the saved linked flag for fb, gp, gc, vk or ok (ms has no flag), inserts or replaces
    /// the id so a repeated tag keeps the latest id, then saves.
    /// </summary>
    public static void AddLinkedSocial(string social_tag, string user_id)
    {
        Debug.Log("ADD:"+social_tag+" - "+ user_id);
        
    	if(social_tag=="fb")
    	{
    		GamePreferences.gamePreferences.isFBAccountLinked=true;
    	}

    	if(social_tag=="gp")
    	{
    		GamePreferences.gamePreferences.isGPAccountLinked=true;
    	}

    	if(social_tag=="gc")
    	{
    		GamePreferences.gamePreferences.isGameCenterLinked=true;
    	}

    	if(social_tag=="vk")
    	{
    		GamePreferences.gamePreferences.isVKAccountLinked=true;
    	}

    	if(social_tag=="ok")
    	{
    		GamePreferences.gamePreferences.isOKAccountLinked=true;
    	}

    	if(linkedSocialIds.ContainsKey(social_tag))
    	{
    		linkedSocialIds[social_tag]=user_id;
    	}
    	else{
    		linkedSocialIds.Add(social_tag,user_id);
    	}
    	

    	GamePreferences.SavePreferences();
    }

    /// <summary>
    /// Clears the matching saved flag and drops the tag. A tag that isn't present is ignored, and
    /// preferences are saved either way.
    /// </summary>
    public static void RemoveLinkedSocial(string social_tag)
    {
    	if(social_tag=="fb")
    	{
    		GamePreferences.gamePreferences.isFBAccountLinked=false;
    	}

    	if(social_tag=="gp")
    	{
    		GamePreferences.gamePreferences.isGPAccountLinked=false;
    	}

    	if(social_tag=="gc")
    	{
    		GamePreferences.gamePreferences.isGameCenterLinked=false;
    	}

    	if(social_tag=="vk")
    	{
    		GamePreferences.gamePreferences.isVKAccountLinked=false;
    	}

    	if(social_tag=="ok")
    	{
    		GamePreferences.gamePreferences.isOKAccountLinked=false;
    	}

    	if(linkedSocialIds.ContainsKey(social_tag))
    	{
    		linkedSocialIds.Remove(social_tag);
    	}

    	GamePreferences.SavePreferences();
    }


    /// <summary>
    /// Hides any wait layer first so the dialog isn't covered. The first button opens a support
    /// mail with both ids and then logs out of the network; the second only logs out.
    /// </summary>
    public static void ShowConflictDialog(string user_id, string merge_id,ConnectionManager.LoginType loginType)
    {
        Debug.Log("Account Conflict:"+merge_id);
        WaitAsyncOperationLayer.HideIfExist();
        DialogLayer.ShowWithText2Buttons(Localizations.GetString(LocalizationEnum.id_96, 0),
            delegate 
            { 
                MakeEMail(user_id, merge_id); 
                Logout(loginType);
            }, 
            delegate 
            { 
                Logout(loginType);
            }, 
            Localizations.GetString(LocalizationEnum.id_377, 0));
    }
}
