using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Static coordinator for ad banners and videos. It asks the server which banners to offer and
/// plays rewarded videos. A watched banner is kept in notProcessedBanner until
/// CheckUnprocessedBanner can report it with the reward fields, and the server's gold, crystal and
/// life results are then applied.
/// </summary>
public class BannerManager
{
    /// <summary>
    /// Values are sent to and compared with the server as integers, so their order matters:
    /// NoneBanner is 0 and Interstitial is 7.
    /// </summary>
    public enum BannerTypes
    {
        NoneBanner,
        DoublePurchaseBanner,
        ConnectToFacebookBanner,
        ConnectToCommunityBanner,
        CrystalsVideoBanner,
        BattleVideoBanner,
        DoubleWinBanner,
        Interstitial
    }

    /// <summary>
    /// Banner whose reward still has to be reported to the server; NoneBanner means nothing is
    /// pending. CheckUnprocessedBanner resets it once the report is sent.
    /// </summary>
    public static BannerTypes notProcessedBanner = BannerTypes.NoneBanner;

    /// <summary>
    /// One-shot action run right after a pending banner is reported, then cleared.
    /// </summary>
    public static System.Action banner_additional_act;
    /// <summary>
    /// One-shot listener told whether a video was fully watched; ProcessVideoCallback clears it
    /// after its first call.
    /// </summary>
    public static System.Action<bool> onVideoViewedAction;
	public static System.Action onStartWatchingVideo;
    /// <summary>
    /// One-shot listener invoked when a processed banner's answer carries life data, then cleared.
    /// </summary>
    public static System.Action OnLiveAdded;
    /// <summary>
    /// When this is set and the pending banner is DoubleWinBanner, the report goes to the handler
    /// that writes balances directly instead of animating them.
    /// </summary>
    public static bool isNeedReturnToResultBattleMenu = false;

    /// <summary>
    /// Reward amounts sent with the next process_banner call and zeroed after it is sent.
    /// banner_crystal_reward can also be filled from get_banner_data.
    /// </summary>
    public static int banner_gold_reward = 0;
    public static int banner_crystal_reward = 0;

    public static bool is_interstitial_need_show = false;
    public static System.Action show_interstitial;
	/// <summary>
	/// Gate checked by ShowInterstitial and set through AutoLoad.
	/// </summary>
	public static bool isEnabled = false;

    /// <summary>
    /// Asks the server for up to two banners to offer. JSON numbers arrive as double and are cast
    /// to int before becoming BannerTypes. A missing key or a NoneBanner value is left out, so the
    /// list holds zero, one or two entries. The callback runs only on a "Success" result; otherwise
    /// a warning is logged.
    /// </summary>
    public static void GetBannerData(System.Action<List<BannerTypes>> callBack)
    {
        ServerOperations.CallUniversallCommand("get_banner_data", new string[0], new string[0],
        delegate(string response)
        {
            IDictionary bannerData = (IDictionary)MiniJSON_dortador.jsonDecode(response);
            if (bannerData.Contains("result") &&
                    (string)bannerData["result"] == "Success")
            {
                // Example: first_banner_type 6.0 and second_banner_type 0.0 give a list holding
                // only DoubleWinBanner.
                List<BannerTypes> banners = new List<BannerTypes>();
                if (bannerData.Contains("first_banner_type") &&
                        ((int)(double)bannerData["first_banner_type"] != (int)BannerTypes.NoneBanner))
                {
                    banners.Add((BannerTypes)(int)(double)bannerData["first_banner_type"]);
                }

                if (bannerData.Contains("second_banner_type") &&
                        ((int)(double)bannerData["second_banner_type"] != (int)BannerTypes.NoneBanner))
                {
                    banners.Add((BannerTypes)(int)(double)bannerData["second_banner_type"]);
                }

                // Stored so a later report or analytics event uses the amount the server offered.
                if (bannerData.Contains("crystals_count"))
                {
                    banner_crystal_reward = (int)(double)bannerData["crystals_count"];
                }

                if (callBack != null)
                {
                    callBack(banners);
                }
            }
            else
            {
                UnityEngine.Debug.LogWarning("Failed to receive banner data");
            }
        });
    }

    /// <summary>
    /// Sends the banner's integer code and answers true only if the server returns the same code as
    /// first_banner_type. The callback is not called when the result isn't "Success".
    /// </summary>
    public static void IsNeedShowBanner(BannerTypes banner, System.Action<bool, BannerTypes> callBack)
    {
        ServerOperations.CallUniversallCommand("get_banner_data", new string[1] { "banner_type" }, new string[1] { ((int)banner).ToString() },
        delegate(string response)
        {
            IDictionary bannerData = (IDictionary)MiniJSON_dortador.jsonDecode(response);

            if (bannerData.Contains("result") &&
                    (string)bannerData["result"] == "Success")
            {
                if (bannerData.Contains("first_banner_type") &&
                        ((int)(double)bannerData["first_banner_type"] == (int)banner))
                {
                    callBack(true, banner);
                }
                else
                {
                    callBack(false, banner);
                }
            }
        });
    }

    /// <summary>
    /// Used for a DoubleWinBanner when the player returns to the battle result menu. The new totals
    /// are assigned directly, without the animated setters used by OnBannerProcessedOnServer.
    /// </summary>
    public static void OnDoubleWinBannerProcessedOnServer(string serverResponse)
    {
        IDictionary bannerProcessResult = (IDictionary)MiniJSON_dortador.jsonDecode(serverResponse);
        if (bannerProcessResult.Contains("operation_result") &&
                (string)bannerProcessResult["operation_result"] == "Success")
        {
            if (bannerProcessResult.Contains("gold_data"))
            {
                // The server sends totals, not increments, so these values replace the current
                // counts.
                PlayerData.preferences.goldCount = (int)(double)bannerProcessResult["gold_data"];
            }
            if (bannerProcessResult.Contains("crystal_data"))
            {
                PlayerData.preferences.crystallsCount = (int)(double)bannerProcessResult["crystal_data"];
            }
        }
    }

    /// <summary>
    /// Applies a successful process_banner answer. Gold and crystal totals go through animated
    /// setters and life data through ParseLiveData; a DoubleWinBanner also starts the notification
    /// loop. Missing keys are skipped.
    /// </summary>
    public static void OnBannerProcessedOnServer(string serverResponse)
    {
        IDictionary bannerProcessResult = (IDictionary)MiniJSON_dortador.jsonDecode(serverResponse);
        if (bannerProcessResult.Contains("operation_result") &&
                (string)bannerProcessResult["operation_result"] == "Success")
        {
            if (bannerProcessResult.Contains("gold_data"))
            {
                PlayerData.preferences.SetGoldWithAnimation((int)(double)bannerProcessResult["gold_data"]);
            }
            if (bannerProcessResult.Contains("crystal_data"))
            {
                PlayerData.preferences.SetCrystalWithAnimation((int)(double)bannerProcessResult["crystal_data"]);
            }
            if (bannerProcessResult.Contains("live_data"))
            {
                PlayerData.preferences.ParseLiveData((IDictionary)bannerProcessResult["live_data"]);
                if (OnLiveAdded != null)
                {
                    OnLiveAdded();
                    // Cleared so the listener fires for only one life grant.
                    OnLiveAdded = null;
                }
            }
            if (bannerProcessResult.Contains("processed_banner_type") && 
                ((int)(double)bannerProcessResult["processed_banner_type"] == (int)BannerTypes.DoubleWinBanner))
            {
                InGameNotifications.CallNotificationLoop();
            }
        }
    }

    /// <summary>
    /// True when any of the three ad sources has a video loaded.
    /// </summary>
    public static bool IsVideoReady()
    {
        return AppodealComponent.isVideoReady() || SuperSonicComponent.isVideoReady || WinPlugin.AdClient.isVideoReady;
    }

    /// <summary>
    /// Starts a rewarded video. bannerType is a string key such as "life", "crystals" or
    /// "double_prize", which ProcessVideoCallback maps to analytics events and pending banner
    /// types.
    /// </summary>
    public static void ShowVideo(string bannerType, BannerComponent clickedObject)
    {
		if (onStartWatchingVideo != null) 
		{
			onStartWatchingVideo();
		}
        // Paired with the false call in ProcessVideoCallback, marking that playback has taken
        // over.
        PlaySound.PhoneCallDelegate(true);

        CustomAnalytics.BannerStartVideo(bannerType);

        // Hides the clicked banner so it can't be pressed again while the video plays.
        if (clickedObject != null)
        {
            clickedObject.gameObject.SetActive(false);
        }
        // In the editor no ad is played and the video counts as watched, so the reward flow still
        // runs.
        if (Application.isEditor)
        {
            ProcessVideoCallback(bannerType, true);
        }
        else
        {
            AppodealComponent.ShowVideo((isWatched) =>
                {
                    ProcessVideoCallback(bannerType, isWatched);
                });
        }
    }

    public static void ProcessVideoCallback(string bannerType, bool success)
    {
        Debug.Log("VIDEO CALLBACK:" + bannerType + ", isWatched:" + success);
        PlaySound.PhoneCallDelegate(false);
        // A watched "life" or "crystals" video sets a pending banner. Other keys leave
        // notProcessedBanner as it was, such as a DoubleWinBanner set elsewhere.
        if (success)
        {
            if (bannerType.Equals("life"))
            {
                notProcessedBanner = BannerTypes.BattleVideoBanner;
            }
            if (bannerType.Equals("crystals"))
            {
                notProcessedBanner = BannerTypes.CrystalsVideoBanner;
            }
            // The report is delayed by one second through Timer rather than sent at once.
            Timer.Add(1f,
                () => {
                    CheckUnprocessedBanner();
                }
            );
        }
        // Called for both outcomes, then cleared so a later video doesn't reuse the listener.
        if (onVideoViewedAction != null)
        {
            onVideoViewedAction(success);
            onVideoViewedAction = null;
        }
        if (bannerType.Equals("life"))
        {
            ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.LifeVideoEnded, success ? 1 : 0);
            CustomAnalytics.BannerFinishVideo("life", success, "battle", 1);
        }
        if (bannerType.Equals("crystals"))
        {
            CustomAnalytics.BannerFinishVideo("crystals", success, "crystals", banner_crystal_reward);
        }
        if (bannerType.Equals("double_prize"))
        {
            ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ChestVideoEnded, success ? 1 : 0);
            // Example: with banner_gold_reward 50 this reports "gold" and 50; with 0 gold and 20
            // crystals it reports "crystals" and 20.
            CustomAnalytics.BannerFinishVideo("double_prize", success, 
                                              banner_gold_reward > 0 ? "gold" : "crystals", 
                                              banner_gold_reward > 0 ? banner_gold_reward : banner_crystal_reward);
        }
    }

    /// <summary>
    /// Sends the pending banner only when connected and not mid-connection; otherwise it stays
    /// pending for a later call.
    /// </summary>
    public static void CheckUnprocessedBanner()
    {
        if (notProcessedBanner != BannerTypes.NoneBanner && LoginManager.isConnectedToServer && !LoginManager.isConnectingInProgress)
        {
            if (notProcessedBanner == BannerTypes.DoubleWinBanner && isNeedReturnToResultBattleMenu)
            {
                ServerOperations.CallUniversallCommand("process_banner", new string[3] { "banner_type", "gold_reward", "crystal_reward" },
                                                       new string[3] { ((int)notProcessedBanner).ToString(), banner_gold_reward.ToString(), banner_crystal_reward.ToString() },
                                                       OnDoubleWinBannerProcessedOnServer);
            }
            else
            {
                ServerOperations.CallUniversallCommand("process_banner", new string[3] { "banner_type", "gold_reward", "crystal_reward" },
                                                       new string[3] { ((int)notProcessedBanner).ToString(), banner_gold_reward.ToString(), banner_crystal_reward.ToString() },
                                                       OnBannerProcessedOnServer);
            }
            // Runs once the request is sent, without waiting for the server's answer.
            if (banner_additional_act != null)
                banner_additional_act();
            // Reset happens right after sending, so the reward fields must be set before this
            // method is called and the same banner is not reported twice.
            notProcessedBanner = BannerTypes.NoneBanner;
            banner_gold_reward = 0;
            banner_crystal_reward = 0;
            banner_additional_act = null;
        }
        else if(notProcessedBanner == BannerTypes.DoubleWinBanner && isNeedReturnToResultBattleMenu)
        {
            // Without a connection, a pending double win keeps its banner but loses the
            // return-to-menu flag and extra action. A later report then goes through the animated
            // handler.
            if(!LoginManager.isConnectedToServer||LoginManager.isConnectingInProgress)
            {
                banner_additional_act = null;
                isNeedReturnToResultBattleMenu = false;
            }
                
        }
    }

    /// <summary>
    /// Does nothing unless enabled and one of two interstitial sources is ready; the first source
    /// is tried first. Either way the server is told an Interstitial was shown, and the pending
    /// flag and show_interstitial are cleared.
    /// </summary>
    public static void ShowInterstitial()
    {
        if (isEnabled)
        {
            if (AppodealComponent.isInterstitialReady())
            {
                ServerOperations.CallUniversallCommand("process_banner", new string[1] { "banner_type" }, 
                                                       new string[1] { ((int)BannerManager.BannerTypes.Interstitial).ToString() },
                                                       OnBannerProcessedOnServer);
                is_interstitial_need_show = false;
                AppodealComponent.ShowInterstitial(() =>
                {
                
                });
                show_interstitial = null;
            }
            else if (SmaatoComponent.isInterstitialReady)
            {
                ServerOperations.CallUniversallCommand("process_banner", new string[1] { "banner_type" }, 
                                                       new string[1] { ((int)BannerManager.BannerTypes.Interstitial).ToString() },
                                                       OnBannerProcessedOnServer);
                is_interstitial_need_show = false;
                SmaatoComponent.ShowInterstitial();
                show_interstitial = null;
            }
        }
    }

	/// <summary>
	/// Sets isEnabled, which ShowInterstitial checks before showing anything.
	/// </summary>
	public static void AutoLoad(bool isNeedLoad) 
	{
		isEnabled = isNeedLoad;
	}
}
