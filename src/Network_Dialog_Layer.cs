/*
 * Defines four connection-state layers, all at depth 55, each of which sends the back action to
 * the exit confirmation layer. DisconnectDialogLayer reads LoginManager.disconnectReason to choose
 * between a manual connect button and a progress bar with automatic login retries driven from
 * Update. InformDisconnectReason either shows that layer or re-applies the reason to the instance
 * already on screen. NoInternetAlert is driven by Process, and its static isShowed and isHiding
 * flags let a show requested during a hide wait until OnFinishHiding. TechnicalWorksLayer retries
 * auto-login on a fixed five-second interval, and UpdateAwailableLayer opens the store page for
 * the configured store.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class DisconnectDialogLayer : BaseLayer
{
    public QuadProcessBar ProcessBar;
    public GameObject ConnectButton;
    public Text disconnectText;
    public Text anotherClientLoginedText;
    /// <summary>
    /// Seconds since the last automatic login attempt. Update adds to it each frame and resets it
    /// to 0 after an attempt, and ProcessReason treats exactly 0 as permission to start a login
    /// immediately.
    /// </summary>
    private float time = 0;
    private bool isNeedAutoReconnect;
    /// <summary>
    /// Update retries only while isNeedAutoReconnect is true and this flag is false. This flag also
    /// decides, every frame, whether the connect button or the progress bar is visible.
    /// </summary>
    private bool isNeedWaitUserAction = true;
    private float reconnectTime = 3.0f; 
    /// <summary>
    /// Index of the GUI_403 line currently shown. It becomes 1 two seconds into ShowDisconnectText,
    /// and ProcessReason then only re-activates the text instead of restarting the coroutine.
    /// </summary>
    private int disconnectTextIndex;

    public static DisconnectDialogLayer instance;

    protected override void Init()
    {
        reconnectTime = 3.0f; 
        // The static instance lets Close and InformDisconnectReason reach the live layer from
        // anywhere.
        instance = this;
        depth_level = 55;
    }

    protected override void OnShow()
    {
        // Resetting to 0 lets ProcessReason start a login attempt straight away when the reason
        // allows it.
        time = 0;
        ProcessReason();
        if (LoginManager.disconnectReason != DisconnectReason.AnotherClientLoggined)
        {
            StartCoroutine(ShowDisconnectText());
        }
        HandleBackAction();
    }

    public override bool OnBackActionApply()
    {
        ExitDialogLayer.ShowExitLayer();
        return true;
    }

    public static void Close()
    {
        if (instance != null && instance.isActiveAndEnabled)
        {
            instance.Hide();
        }
    }

    /// <summary>
    /// If the layer is not displayed, Show runs OnShow, which calls ProcessReason. If it is already
    /// up, only ProcessReason runs, so a new reason such as another client logging in switches the
    /// on-screen mode without a re-show.
    /// </summary>
    public static void InformDisconnectReason()
    {        
        if (!BaseLayer.IsDisplayed<DisconnectDialogLayer>())
        {
            BaseLayer.Show<DisconnectDialogLayer>();
        }
        else if (instance != null)
        {
            instance.ProcessReason();
        }        
        else
        {
            BaseLayer.Show<DisconnectDialogLayer>();
        }
    }

    /// <summary>
    /// Switches the layer to automatic mode. Update then swaps the button for the progress bar and
    /// keeps retrying, and a first attempt starts here unless a connect or login is already
    /// running.
    /// </summary>
    public void OnConnectClick() 
    {
        isNeedWaitUserAction = false;
        isNeedAutoReconnect = true;
        if (!LoginManager.isLoginInProcess && !LoginManager.isConnectingInProgress)
        {
            LoginManager.StartAutoLogin();
        }
    }

    /// <summary>
    /// For AnotherClientLoggined, shows the button and text with no retries and waits for the user.
    /// Any other reason shows the animated bar and enables automatic retries.
    /// </summary>
    void ProcessReason()
    {
        if (LoginManager.disconnectReason == DisconnectReason.AnotherClientLoggined)
        {
            ProcessBar.gameObject.SetActive(false);
            ConnectButton.SetActive(true);
            isNeedAutoReconnect = false;
            isNeedWaitUserAction = true;
            disconnectText.gameObject.SetActive(false);
            anotherClientLoginedText.gameObject.SetActive(true);
        }
        else
        {
            anotherClientLoginedText.gameObject.SetActive(false);
            ProcessBar.gameObject.SetActive(true);
            ProcessBar.StartAnimation();
            ConnectButton.SetActive(false);
            isNeedAutoReconnect = true;
            isNeedWaitUserAction = false;
            if (disconnectTextIndex > 0)
            {
                disconnectText.gameObject.SetActive(true);
            }
            else 
            {
                StartCoroutine(ShowDisconnectText());
            }
            // After more than three failed attempts, time becomes 0.1, so the immediate attempt
            // below is skipped. Update then waits until time exceeds 3.0, about 2.9 s later.
            if (LoginManager.failedConnectingAttemptCount > 3)
            {
                time = 0.1f;
            }
        }

        // Starts a login only when none is running and time is exactly 0, meaning a fresh OnShow
        // that was not delayed by the failure count.
        if (!LoginManager.isConnectingInProgress && !LoginManager.isLoginInProcess && instance.isNeedAutoReconnect && time == 0)
        {
            LoginManager.StartAutoLogin();
        }
    }

    void Update()
    {
        // Time keeps growing while a login runs, so if that login took longer than reconnectTime,
        // the next attempt fires on the first frame after both flags clear.
        time += Time.deltaTime;
        if (isNeedAutoReconnect && !isNeedWaitUserAction)
        {
            if (!LoginManager.isConnectingInProgress)
            {
                if (!LoginManager.isLoginInProcess)
                {
                    if (time > reconnectTime)
                    {
                        LoginManager.StartAutoLogin();
                        time = 0;
                    }
                }
            }
        }
        // Visibility is re-enforced every frame from isNeedWaitUserAction. The activeSelf checks
        // mean StartAnimation only restarts when the bar actually becomes visible.
        if (isNeedWaitUserAction)
        {
            if (ConnectButton.activeSelf == false)
            {
                ConnectButton.SetActive(true);
            }
            if (ProcessBar.gameObject.activeSelf == true)
            {
                ProcessBar.gameObject.SetActive(false);
            }
        }
        else
        {
            if (ProcessBar.gameObject.activeSelf == false)
            {
                ProcessBar.gameObject.SetActive(true);
                ProcessBar.StartAnimation();
            }
            if (ConnectButton.activeSelf == true)
            {
                ConnectButton.SetActive(false);
            }
        }
    }

    IEnumerator ShowDisconnectText()
    {
        SetDisconnectText(0);

        disconnectText.gameObject.SetActive(true);

        yield return new WaitForSeconds(2);

        SetDisconnectText(1);
    }

    void SetDisconnectText(int textIndex)
    {
        disconnectTextIndex = textIndex;
        // Splits the localized GUI_403 string on newlines. The string needs at least textIndex + 1
        // lines, or indexing throws.
        string[] textArray = Localizations.GetString(LocalizationEnum.GUI_403, 0).Split(new string[] { "\n" }, StringSplitOptions.None);
        disconnectText.text = textArray[textIndex];
    }
       
    public static void HideIfExist()
    {
        if (BaseLayer.IsDisplayed<DisconnectDialogLayer>())
        { 
            // Hides through the registered_layers registry rather than the static instance.
            registered_layers[typeof(DisconnectDialogLayer)].Hide();
        }
    }
}

public class NoInternetAlert : BaseLayer
{
    public QuadProcessBar progressBar;
    /// <summary>
    /// isShowed is true from OnShow until OnFinishHiding. isHiding is true from the Hide request in
    /// Process until OnFinishHiding.
    /// </summary>
    public static bool isShowed;
    public static bool isHiding;
    /// <summary>
    /// Holds at most one deferred action. A later request overwrites it, and OnFinishHiding clears
    /// it after running it.
    /// </summary>
    private static Action onHided;
    public static NoInternetAlert instance = null;

    /// <summary>
    /// When there is a problem, shows the layer if it is hidden, or queues a re-show if it is
    /// mid-hide; if it is fully shown, nothing changes. Without a problem, starts hiding a shown
    /// layer.
    /// </summary>
    public static void Process(bool isConnectionProblem)
    {
        if (isConnectionProblem)
        {
            if (!isShowed)
            {
                BaseLayer.Show<NoInternetAlert>();
            }
            else
            {
                if (isHiding)
                {
                    onHided = () =>
                    {
                        BaseLayer.Show<NoInternetAlert>();
                    };
                }
            }
        }
        else if (isShowed)
        {
            isHiding = true;
            instance.Hide();
        }
    }

    protected override void Init()
    {
        instance = this;
        depth_level = 55;
    }

    protected override void OnShow()
    {
        isShowed = true;
        if (progressBar != null)
        {
            progressBar.StartAnimation();
        }
        HandleBackAction();
    }

    public override bool OnBackActionApply()
    {
        ExitDialogLayer.ShowExitLayer();
        return true;
    }

    protected override void OnFinishHiding()
    {
        // The flags are cleared before the queued Show runs, so OnShow's isShowed = true is not
        // overwritten afterwards.
        isHiding = false;
        isShowed = false;
        if (onHided != null)
        {
            onHided();
            onHided = null;
        }
    }
}

public class TechnicalWorksLayer : BaseLayer
{
    public GameObject haveCommunityText;
    public GameObject noCommunityText;
    private float time = 0;
    public QuadProcessBar progressBar;
    private const float reconnectTime = 5f;

    protected override void Init()
    {
        depth_level = 55;
    }

    protected override void OnShow()
    {
        // The five listed stores show the community text; any other store shows the alternative
        // text.
        if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.GooglePlay ||
           PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.SamsungStore ||
           PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.AppleStore ||
           PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.WindowsPhoneStore ||
		PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.WindowsStore)
        {
            haveCommunityText.SetActive(true);
            noCommunityText.SetActive(false);
        }
        else
        {
            haveCommunityText.SetActive(false);
            noCommunityText.SetActive(true);
        }

        if (progressBar != null)
        {
            progressBar.StartAnimation();
        }
        HandleBackAction();
    }

    public override bool OnBackActionApply()
    {
        ExitDialogLayer.ShowExitLayer();
        return true;
    }

    public void OnOpenCommunityPageClick()
    {
        BaseFunctions.OpenPageOverFacebook("YOUR_FACEBOOK_PAGE_ID");
    }
    /// <summary>
    /// The timer advances only while no connection is in progress, so attempts are five seconds of
    /// idle time apart. Unlike DisconnectDialogLayer, it does not check isLoginInProcess.
    /// </summary>
    void Update()
    {
        if (!LoginManager.isConnectingInProgress)
        {
            time += Time.deltaTime;
            if (time > reconnectTime)
            {
                LoginManager.StartAutoLogin();
                time = 0;
            }
        }
    }
}

public class UpdateAwailableLayer : BaseLayer
{
    protected override void Init()
    {
        depth_level = 55;
    }

    protected override void OnShow()
    {
        HandleBackAction();
    }

    public override bool OnBackActionApply()
    {
        ExitDialogLayer.ShowExitLayer();
        return true;
    }

    public void OnUpdateClick()
    { 
        OpenStoreLink();
    }

    /// <summary>
    /// Does not show this layer directly. It reports a VersionMismatch disconnect through
    /// LoginManager.OnDisconnectDelegate.
    /// </summary>
    public static void ShowNeedUpdateMessage(ResultAction action = null)
    {
        LoginManager.OnDisconnectDelegate(DisconnectReason.VersionMismatch);
    }

    /// <summary>
    /// Google Play and Samsung use store URI schemes built from the bundle name, Apple uses a fixed
    /// web link, and both Windows stores defer to BaseFunctions. Any other store opens nothing, but
    /// action still runs.
    /// </summary>
    private static void OpenStoreLink(ResultAction action=null)
    {
        if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.GooglePlay)
        {
            Application.OpenURL("market://details?id=" + BaseFunctions.GetBundleName());
        }
        else if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.SamsungStore)
        {
            Application.OpenURL("samsungapps://ProductDetail/" + BaseFunctions.GetBundleName());
        }
        else if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.AppleStore)
        {
            Application.OpenURL("https://itunes.apple.com/us/app/sword-vs-sword/idYOUR_APP_ID?mt=8&uo=4");
        }
        else if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.WindowsPhoneStore ||
                 PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.WindowsStore)
        {
            BaseFunctions.showAppInTheStore();
        }
        if (action != null)
        {
            action();
        }
    }
}
