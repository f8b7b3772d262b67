/*
 * Serves as the application's entry MonoBehaviour and a store of global static state. Unity calls
 * Awake first, which loads plugin parameters and localizations, registers this object as
 * UIBase.instance and copies the inspector cameras into statics. Start then hides those cameras
 * and opens the asset bundle loader menu. InitGame runs later to load preferences, create
 * PlayerData, wire the sound, Facebook, invitation and push handlers, and open the login menu once
 * social networks are ready. Update checks screen size every frame. Once isBundlesLoaded is true,
 * it also advances bundle lifetimes, reconnect timers and player timers and handles Escape.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using WinPlugin;

public class MainInterface : UIBase
{
    /// <summary>
    /// Being const, these are fixed at compile time and folded into the code that reads them; this
    /// build sets only isAndroid to true.
    /// </summary>
    public const bool isWebplayer = false;
    public const bool isWeb = false;
    public const bool isWebGL = false;
    public const bool isWebNotEditor = false;
    public const bool isWSA = false;
    public const bool isWP81 = false;
    public const bool isAndroid = true;
    public const bool isIOS = false;

#region TEMP FOR TEST
	
	public Light mainLight;
	
#endregion
	
    /// <summary>
    /// Logged in Awake and returned by GetClientBuildVersion on web players.
    /// </summary>
    public static string WEB_BUILD_VERSION = "6.3.0"; // Always check BuildVersion in editor mode !
    public static int clientVersion = 630;

    // -------- FOR GUI --------
    public static string lastOpenedInterface = "MainMenu";
    public static int levelOfCurrentAttachedInterface = 0;

    public delegate void AttachInterfaceDelegate();

    public static List<AttachInterfaceDelegate> attachedInterfaces = new List<AttachInterfaceDelegate>();

    public static int countContinuouslyWins = 0;
    public static int stagesCount = 5;
    public static bool isTechnicalWorkOnServer = false;
    public static float reconnectTimerForTechnicalWork = 10f;

    // -------- NETWORK --------
    public static bool isConnectedToServer
    {
        // Reads the live connection state from LoginManager; writes only log a warning and leave
        // that state as it is.
        get
        {
            return LoginManager.isConnectedToServer;
        }
        set
        {
            Debug.LogWarning("Cannot set MainInterface.isConnectedToServer = " + value);
        }
    }

    // ---- for pause message ----
    public static bool isBundlesLoaded = false;
    public static bool isNeedApplyNewMechanic = false;

    public static float timeAfterPause = 0f;
    public static PlayerPreferences playerPreferences = new PlayerPreferences();
    public static bool isFacebookLogined = false;
    public static bool isConnectingInProgress = false;
    public static ConnectionManager.LoginType usedLoginType = ConnectionManager.LoginType.ByDeviceId;
    public static string usedLoginInfo = string.Empty;

    /// <summary>
    /// Reads through PlayerData.preferences, which InitGame replaces with a fresh PlayerData.
    /// </summary>
    public static int liveCount
    {
        get { return PlayerData.preferences.availableLives; }
    }

    /// <summary>
    /// Logs in the way the older menus chose through usedLoginType and usedLoginInfo.
    /// </summary>
    public static void Connect()
    {
        // Set before logging in and cleared again in OnDisconnectDelegate.
        isConnectingInProgress = true;
        ConnectionManager.Login(usedLoginType, usedLoginInfo);
    }

    public static void OnDisconnectDelegate(DisconnectReason reason)
    {
        isConnectingInProgress = false;
        LoginManager.OnDisconnectDelegate(reason);
    }

    public static void SavePreferences()
    {
        GamePreferences.SavePreferences();
    }

    public static void InitPurchaseSystem()
    {
        PurchaseHelper.InitPurchaseSystem();
    }

    // -------- OTHER --------
    public static string lastPushMessage = string.Empty;
    public static float pushDelayTimer = 0f;
    public static bool isNotificationReceived = false;
    public static int notificationSrverId = 0;

    public static bool isNeedReconnectAfterPause = false;

    public static bool isFocused2SecondsBefore = false;

    // -------- NEW STATISTICS --------
    public static int[] currentStatuses;

    public delegate bool checkPhoneMediaPlaying();

    public delegate void pausePhoneMediadelegate();

    public static checkPhoneMediaPlaying isPhoneMediaPlaying;

    public static pausePhoneMediadelegate PausePhoneMedia;

    public delegate void TurnOnSoundOnUnityThread();

    public static TurnOnSoundOnUnityThread turnOnSound;

    public static Font bigFont;

    public Camera late2DCamera_editor_link;
    public Camera playerModelCamera_editor_link;

    public static Camera late2DCamera;
    public static Camera playerModelCamera;

    private int location_id = 3;

    private void OnGUI()
    {
    }

    private void Update()
    {
        // Runs on every frame, before and after bundles load; the rest of Update waits for
        // isBundlesLoaded.
        OnResize.CheckScreenSize();

        if (Application.isEditor)
        {
            TestMode.ShowOnShortCutPress();
        }

        // грузим файлы после теста загрузчика и старта лоадинг меню
        if (isBundlesLoaded)
        {
            BundleManager.UpdateBundlesLiveTime();

            // While technical work is flagged, this timer counts down and is reset to 10 seconds
            // once it reaches zero; OnApplicationPause sets it to 0, so the next frame with the
            // flag restarts the countdown.
            if (MainInterface.isTechnicalWorkOnServer)
            {
                if (reconnectTimerForTechnicalWork > 0)
                {
                    reconnectTimerForTechnicalWork -= Time.deltaTime;
                }
                else
                {
                    MainInterface.reconnectTimerForTechnicalWork = 10f;
                }
            }

            // After a return from the background, the reconnect flag is held for 5 seconds of
            // connected time, then cleared with the counter reset; while disconnected the counter
            // does not advance.
            if (isNeedReconnectAfterPause && isConnectedToServer)
            {
                if (timeAfterPause < 5)
                {
                    timeAfterPause += Time.deltaTime;
                }
                else
                {
                    isNeedReconnectAfterPause = false;
                    timeAfterPause = 0;
                }
            }

            PlayerData.preferences.UpdateTimers();
            
            // On Android, Unity reports the hardware back button as KeyCode.Escape, so this drives
            // menu back navigation whenever a back action is available.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                if (BaseMenu.IsBackactionAvailable())
                {
                    BaseMenu.BackActionApply();
                }
            }
        }
    }

    public static void UpdateTimeStampOnServer(ServerResponseDelegate newDelegate = null)
    {
        // When offline, nothing is sent and newDelegate is never invoked.
        if (isConnectedToServer)
        {
            // The timestamp is formatted month/day/year with a 24-hour clock under the invariant
            // culture, so the string does not change with the device locale.
            ServerOperations.CallUniversallCommand(
                "update_lives_time_stamp",
                new string[] { "live_time_stamp", "lives_count" },
                new string[] { (PlayerData.preferences.timeStamp.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture)),
                                        PlayerData.preferences.availableLives.ToString() },
                newDelegate
                );
        }
    }

    //-------------------

    private static void PushNotificationReceiver(string pushMessage)
    {
        // Registered in InitGame through ParseComponent; it stores the message behind a fixed
        // prefix and a ';' separator and starts a 1.5 second delay value.
        pushDelayTimer = 1.5f;
        lastPushMessage = "BattleInviteNotifiction;" + pushMessage;
    }

    private void Awake()
    {
        Debug.Log("start at " + Application.platform + "; web_version: " + WEB_BUILD_VERSION + ", client: " + clientVersion
            + "; bundles: " + BundleManager.clientAssetBundlesVersion);

        // Loaded first because enabledPlugins, which InitGame and OnApplicationPause read, comes
        // from these parameters.
        PluginParameters.pluginParameters.LoadParameters(false);

        Localizations.InitializeStrings();

        // Must be set before UIBase.inicializeNormalizeData runs, since that reads
        // instance.gameObject for its Camera.
        UIBase.instance = this;

        // Start runs after Awake and reaches the cameras only through these statics, so they must
        // be copied here first.
        late2DCamera = late2DCamera_editor_link;
        playerModelCamera = playerModelCamera_editor_link;

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.targetFrameRate = 60;
        }

        if ((Application.platform == RuntimePlatform.WebGLPlayer))
        {
            gameObject.AddComponent<WebGLShaderPreloader>();
        }
    }
    
    

    private void Start()
    {
        late2DCamera.gameObject.SetActive(false);
        playerModelCamera.gameObject.SetActive(false);

        // reset when restart app
        BaseFunctions.SetBadgeNumber(0);

        BaseMenu.Show<AssetBundleLoaderMenu>();
    }

    /// <summary>
    /// Старт игры после лоад меню
    /// </summary>
    public static void InitGame()
    {
        RenderSettings.fog = false;

        FacebookDelayedLogic.ParseDelayedLogic();

        //---------------------
        // грузим шрифт

        bigFont = Resources.Load("Fonts/LT_53664_big") as Font;

        MainMenu.isNeedStartAmbient = true;

        GamePreferences.LoadPreferences();
		
		// These checks run after LoadPreferences, so they override the loaded login type; if both
		// flags are set, the later link check wins and ByDeviceId is kept.
		if(FacebookDelayedLogic.isNeedLogin)
		{
			GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByFacebook;
		}
		
		if(FacebookDelayedLogic.isNeedLink)
		{
			GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByDeviceId;
		}
		
        PlayerData.preferences = new PlayerData();
        InGameNotifications.Load();

        // Muting happens before PlaySound.SetPreferences below applies the sound settings, so the
        // muted flags are the ones that get applied.
        if (Application.platform == RuntimePlatform.WP8Player && isPhoneMediaPlaying())
        {
            GamePreferences.gamePreferences.isMusicEnable = false;
            GamePreferences.gamePreferences.isSoundEnable = false;

            BaseFunctions.dialog(Localizations.GetString(LocalizationEnum.MuteGameDialog)
            , "Sword vs Sword", "Yes", "No", PlaySoundDialogResult);
        }
        PlaySound.SetPreferences();

        BaseFunctions.SetCallingDelegate(PlaySound.PhoneCallDelegate);

        // On every platform except Android, the player name is set to a fixed sample value.
        if (Application.platform != RuntimePlatform.Android)
        {
            PlayerData.preferences.playerName = "SampleHero";
        }

        CharacterAnimation.HideCharacters();

        // FBcomponent: Get Invite Handler
        if (PluginParameters.pluginParameters.enabledPlugins[5])
        {
            FacebookComponent.SetIntentDataHandler(FacebookLogic.FacebookRequestHandler);
        }
		
        ServerOperations.invitationListener = Battle.BattleInvitationListener;

        // The login menu is shown from the callback, after the social networks have been
        // initialized, not during this call.
        LoginManager.InitAwailableSocialNetworks(() =>
        {
            BaseMenu.ShowGround<LoginMenuUI>();
        });

        // Without a network at this moment, the purchase system is not started here;
        // InitPurchaseSystem above makes the same call.
        if (BaseFunctions.IsNetworkAvailable())
        {
            PurchaseHelper.InitPurchaseSystem();
        }

        ParseComponent.SetPushReceiver(PushNotificationReceiver);
        
        // Saved after the login type overrides, so those overrides persist.
        GamePreferences.SavePreferences();

        BundleSprite.LoadAtlas("newui_titles", MapController.GetMapIconsArray(), delegate { });
    }

    public static void PlaySoundDialogResult(BaseFunctions.DialogResult clickResult)
    {
        // Yes keeps the muted settings chosen in InitGame; any other answer pauses phone media and
        // invokes turnOnSound.
        if (clickResult == BaseFunctions.DialogResult.Yes)
        {
        }
        else
        {
            Debug.Log("PAUSING MEDIA PLAYER");
            PausePhoneMedia();
            turnOnSound();
        }
    }

    /// <summary>
    /// Добавляет статистику на AppsFlyer
    /// </summary>
    public static void SendDeviceInfo()
    {
        string appsFlyerId = AppsFlyerComponent.UID;
        // The placeholder "NotInitialized", null and empty all become an empty id; the referrer
        // below is checked only against the placeholder.
        if (appsFlyerId == "NotInitialized" || String.IsNullOrEmpty(appsFlyerId))
        {
            appsFlyerId = string.Empty;
        }

        string referrerLink = AppsFlyerComponent.INSTALL_REFERRER;
        if (referrerLink == "NotInitialized")
        {
            referrerLink = string.Empty;
        }


        ConnectionManager.Parameter[] parameters = { new ConnectionManager.Parameter("device_model", SystemInfo.deviceModel),
                                                       new ConnectionManager.Parameter("os_version", SystemInfo.operatingSystem),
                                                       new ConnectionManager.Parameter("gpu_model", SystemInfo.graphicsDeviceName),
                                                       new ConnectionManager.Parameter("language", Application.systemLanguage.ToString()),
                                                       new ConnectionManager.Parameter("appsflyer_id", appsFlyerId),
                                                       new ConnectionManager.Parameter("referrer_link",referrerLink)};

        // The server response is ignored.
        ConnectionManager.SendRequest("update_device_info", parameters, (message, success) => {});
    }

    public static string GetClientBuildVersion()
    {
        RuntimePlatform platform = Application.platform;

        // Mobile and Windows Store builds report the native build version, web players get the
        // constant above, and any other platform, such as the editor or a standalone build, gets
        // "0.0".
        if (platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer || platform == RuntimePlatform.WP8Player
            || platform == RuntimePlatform.WSAPlayerARM || platform == RuntimePlatform.WSAPlayerX64 || platform == RuntimePlatform.WSAPlayerX86)
        {
            return BaseFunctions.GetBuildVersion();
        }

        if (platform == RuntimePlatform.OSXWebPlayer || platform == RuntimePlatform.WindowsWebPlayer || platform == RuntimePlatform.WebGLPlayer)
        {
            return WEB_BUILD_VERSION;
        }

        return "0.0";
    }


    // -------------------- DEV
    private void OnApplicationQuit()
    {
        // Logs out only while connected, then saves preferences on every quit.
        if (isConnectedToServer)
        {
            ConnectionManager.Logout(null);
        }

        GamePreferences.SavePreferences();
    }

    private void OnApplicationPause(bool pauseState)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer && PluginParameters.pluginParameters.enabledPlugins[2])
        {
            BaseFunctions.SetBadgeNumber(0);
        }

        // entering to background
        if (pauseState)
        {
            // Entering the background zeroes the technical-work timer and flags a reconnect;
            // Update clears that flag after 5 connected seconds.
            reconnectTimerForTechnicalWork = 0f;

            isNeedReconnectAfterPause = true;
        }
        else // entering to foreground
        {
            // Coming back to the foreground clears the badge and any pending local notifications.
            if (BaseFunctions.GetLocalNotificationCount() > 0)
            {
                // clear possible late notifications
                BaseFunctions.SetBadgeNumber(0);
                BaseFunctions.ClearLocalNotifications();
            }
        }
    }

    private void OnApplicationFocus(bool isFocusing)
    {
        if (isFocusing == false)
        {
            return;
        }

        // Stays true for 2 seconds after each focus gain, until the Timer callback clears it.
        MainInterface.isFocused2SecondsBefore = true;

        Timer.Add(2f, () =>
        {
            MainInterface.isFocused2SecondsBefore = false;
        });

        // Only on iOS, and only with a client token above -1, is a Ping sent; its response is
        // logged.
        if (ConnectionManager.ClientToken > -1 && Application.platform == RuntimePlatform.IPhonePlayer)
        {
            string[] keys = new string[] { };
            string[] values = new string[] { };

            ServerOperations.CallUniversallCommand("Ping", keys, values, delegate (string response)
            {
                BaseFunctions.NSlog("response: " + response);

                if (response != "Success")
                {
                }
            });
        }
    }

    public delegate void AsyncOperationDelegate(AsyncOperationResult result);

    public enum AsyncOperationResult
    {
        OperationComplete,
        OperationFailed,
        OperationBreak,
    }
}
