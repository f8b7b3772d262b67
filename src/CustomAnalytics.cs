/*
 * Collects game events from across the program and sends each one to several analytics services
 * through thin wrapper components. Most public methods build one string dictionary, adding the
 * player's title, session number, battle count and day read from PlayerData.preferences at call
 * time. The same dictionary goes to Facebook, Flurry and Application Insights, and a boxed copy
 * goes to Unity Analytics, while GameAnalytics gets a colon-joined design event id instead. Banner
 * video events read a static field that only BannerShow writes, so BannerShow must run first for
 * them to carry a source. The two validation methods parse a JSON receipt and forward it as a
 * Unity Analytics transaction and, for Google Play, a GameAnalytics business event.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Analytics;
using Analytics = UnityEngine.Analytics.Analytics;

/// <summary>
/// Fans each game event out to Facebook, Flurry, GameAnalytics, Unity Analytics and Application
/// Insights with one shared parameter dictionary, plus the player's title, session, battle count
/// and day where listed.
/// </summary>
public class CustomAnalytics
{
    /// <summary>
    /// Parameter keys reused across events, so a given meaning lands under one key everywhere; for
    /// example, the win flag of FinishBattle, the result of a rating and the outcome of a banner
    /// video all use this success key.
    /// </summary>
    private const string success = "fb_success";
    /// <summary>
    /// The title of the player is sent under this key, and its value comes from the preferences
    /// level field through GetTitle.
    /// </summary>
    private const string title = "fb_level";
    /// <summary>
    /// Holds the tutorial state number and the purchase content id, while BuyItem and SpeedUpItem
    /// send their item id under the separate literal key fb_id.
    /// </summary>
    private const string id = "fb_content_id";
    private const string session = "fb_session";
    private const string battle = "fb_battle";
    private const string day = "fb_day";
    /// <summary>
    /// Carries the tutorial state name and the achievement id.
    /// </summary>
    private const string name = "fb_name";
    private const string award = "fb_award";
    /// <summary>
    /// Inside AchievementUnlocked and AchievementCollected a parameter of the same name hides this
    /// constant, so those two methods never use this key.
    /// </summary>
    private const string awardCount = "fb_award_count";
    private const string type = "fb_type";
    private const string cost = "fb_cost";
    /// <summary>
    /// Boolean parameters are sent as "1" and "0" strings because every service receives string
    /// values.
    /// </summary>
    private const string fbTrue = "1";
    private const string fbFalse = "0";
    
    /// <summary>
    /// The order matches the itemType indexes used by BuyItem and SpeedUpItem: 0 is Weapon through
    /// 4 is Skin.
    /// </summary>
    private static readonly string[] itemTypes = { "Weapon", "Shield", "Armor", "Skill", "Skin" };
    /// <summary>
    /// Written only by BannerShow and read by the two video events; it is static and shared by
    /// every caller, so a second banner shown before a video starts replaces the source that video
    /// reports.
    /// </summary>
    private static string lastBannerSource = string.Empty;

    /// <summary>
    /// Reads the value fresh on each call rather than caching it, so every event reflects
    /// preferences as they stand at the moment it is sent; the same holds for the three helpers
    /// below.
    /// </summary>
    private static string GetTitle()
    {
        return PlayerData.preferences.level.ToString();
    }

    /// <summary>
    /// The session number is converted with int.ToString, so it reaches every service as text.
    /// </summary>
    private static string GetSessionNumber()
    {
        return PlayerData.preferences.sessionNumber.ToString();
    }

    
    private static string GetBattleNumber()
    {
        // Wins plus losses gives the total battles played, so 12 wins and 3 losses report 15.
        return (PlayerData.preferences.countWins + PlayerData.preferences.countLoses).ToString();
    }

    /// <summary>
    /// This stored day feeds the day key on most events, separate from any day passed in by a
    /// caller.
    /// </summary>
    private static string GetDay()
    {
        return PlayerData.preferences.day.ToString();
    }

    /// <summary>
    /// Reports a store purchase by its enum value; price and currency both come from PurchaseHelper
    /// for the same purchase type, so Facebook and Unity Analytics see the same currency.
    /// </summary>
    public static void LogPurchase(PurchaseHelper.GamePurchases purchaseType)
    {
        // Facebook receives the price as a float, keeping its fractional part.
        FacebookComponent.LogPurchaseEvent((float)PurchaseHelper.GetPurchasePriceUnit(purchaseType),
            PurchaseHelper.GetPurchaseCurrency(purchaseType));
        // Facebook always gets the purchase, but Unity Analytics transactions are skipped for
        // these three stores.
        if (PluginParameters.pluginParameters.usedStoreName != PluginConstants.StoreNames.OneStore 
        && PluginParameters.pluginParameters.usedStoreName != PluginConstants.StoreNames.XsollaStore
        && PluginParameters.pluginParameters.usedStoreName != PluginConstants.StoreNames.ADNIStore)
        {
            // The price is truncated to an int here, so 4.99 is reported as 4, while Facebook gets
            // the float value.
            Analytics.Transaction(purchaseType.ToString(), (int)PurchaseHelper.GetPurchasePriceUnit(purchaseType), PurchaseHelper.GetPurchaseCurrency(purchaseType));
        }
    }

    /// <summary>
    /// Sends a download state as both its integer and its name; this event carries none of the
    /// player context fields and is not sent to Application Insights.
    /// </summary>
    public static void DownloadStateEnded(BundleDownloadState state)
    {
        // For the started state this builds state 1 and desc started, since started is the second
        // enum member.
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {"state", ((int) state).ToString()},
            {"desc", state.ToString()}
        };
        
        FacebookComponent.LogEvent("download_assets", parameters);
        FlurryComponent.LogEventWithParams("download_assets", parameters);
        // The enum name, not its number, goes into the GameAnalytics event id, while the other
        // services get both.
        CustomAnalytics.SendGAEvent("DownloadAssets:" + state, -1);
        CustomAnalytics.SendUnityAnalyticsEvent("download_assets", ConvertToUAParams(parameters));
    }

    /// <summary>
    /// Reports a guide state as number and name with session, battle count and day, but without the
    /// title.
    /// </summary>
    public static void TutorialStateEnded(GuideManager.GuideState state)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {CustomAnalytics.id, ((int) state).ToString()},
            {name, state.ToString()},
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };

        // The fb_mobile_ name is reused unchanged for Flurry, Unity Analytics and Application
        // Insights, so all four services share one event name.
        FacebookComponent.LogEvent("fb_mobile_tutorial_completion", parameters);
        FlurryComponent.LogEventWithParams("fb_mobile_tutorial_completion", parameters);
        // The -1 value means the GameAnalytics event is sent without a value.
        CustomAnalytics.SendGAEvent("Tutorial:" + state, -1);
        CustomAnalytics.SendUnityAnalyticsEvent("fb_mobile_tutorial_completion", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("fb_mobile_tutorial_completion", parameters);
    }

    /// <summary>
    /// Sends the title passed in rather than GetTitle, so the reported title does not depend on
    /// whether preferences were already updated.
    /// </summary>
    public static void TitleEarned(int newTitle)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {title, newTitle.ToString()},
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };

        FacebookComponent.LogEvent("fb_mobile_level_achieved", parameters);
        FlurryComponent.LogEventWithParams("fb_mobile_level_achieved", parameters);
        // For a newTitle of 7 the design event id is Title:7.
        CustomAnalytics.SendGAEvent("Title:" + newTitle, -1);
        CustomAnalytics.SendUnityAnalyticsEvent("fb_mobile_level_achieved", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("fb_mobile_level_achieved", parameters);
    }

    /// <summary>
    /// The awardCount parameter hides the constant of the same name, so the count is sent under the
    /// award key and no award count key is added.
    /// </summary>
    public static void AchievementUnlocked(string achievementIdLevel, int star, int awardCount)
    {
        Debug.Log("Send Analytics AchievementUnlocked: " + achievementIdLevel);
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {name, achievementIdLevel},
            {"fb_star", star.ToString()},
            {award, awardCount.ToString()},
            {title, GetTitle()},
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };

        FacebookComponent.LogEvent("fb_mobile_achievement_unlocked", parameters);
        FlurryComponent.LogEventWithParams("fb_mobile_achievement_unlocked", parameters);
        // For an achievement id of hunter_2 with 3 stars, the design id is
        // Achievement:Unlocked:hunter_2:3.
        CustomAnalytics.SendGAEvent("Achievement:Unlocked:" + achievementIdLevel + ":" + star, -1);
        CustomAnalytics.SendUnityAnalyticsEvent("fb_mobile_achievement_unlocked", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("fb_mobile_achievement_unlocked", parameters);
    }
    
    /// <summary>
    /// Builds the same parameters as AchievementUnlocked; only the event names and the Collected
    /// segment of the design id differ.
    /// </summary>
    public static void AchievementCollected(string achievementIdLevel, int star, int awardCount)
    {
        Debug.Log("Send Analytics AchievementCollected: " + achievementIdLevel);
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {name, achievementIdLevel},
            {"fb_star", star.ToString()},
            {award, awardCount.ToString()},
            {title, GetTitle()},
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };

        FacebookComponent.LogEvent("achievement_collected", parameters);
        FlurryComponent.LogEventWithParams("achievement_collected", parameters);
        CustomAnalytics.SendGAEvent("Achievement:Collected:" + achievementIdLevel + ":" + star, -1);
        // Unlike the other senders, the Unity Analytics event name here is the achievement id
        // itself, not "achievement_collected".
        CustomAnalytics.SendUnityAnalyticsEvent(achievementIdLevel, ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("achievement_collected", parameters);
    }

    /// <summary>
    /// marker, enemyType and battleType pass through as strings, and battleType also forms the
    /// GameAnalytics design id.
    /// </summary>
    public static void FinishBattle(bool winBattle,
        string marker,
        string enemyType,
        string battleType,
        int goldCount = 0,
        int crystalCount = 0)
    {
        string awardType = "gold";
        // With goldCount 50 and crystalCount 0 this sends gold and 50; with goldCount 50 and
        // crystalCount 5 it sends crystal and 5.
        int count = goldCount;
        // A non-zero crystal count takes priority, so when both are given only the crystals are
        // reported; with neither, gold with count 0 is sent.
        if (crystalCount != 0)
        {
            awardType = "crystal";
            count = crystalCount;
        }
        
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {CustomAnalytics.success, winBattle ? CustomAnalytics.fbTrue : CustomAnalytics.fbFalse},
            {"fb_marker", marker},
            {type, battleType},
            {award, awardType},
            {awardCount, count.ToString()},
            {"fb_enemy", enemyType},
            {title, GetTitle()},
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };

        FacebookComponent.LogEvent("finish_battle", parameters);
        FlurryComponent.LogEventWithParams("finish_battle", parameters);
        // The design id holds neither the win flag nor the award, so a win and a loss of the same
        // battle type count as one GameAnalytics event; for battle type arena it reads
        // Battle:arena:Finish.
        CustomAnalytics.SendGAEvent("Battle:" + battleType + ":Finish", -1);
        CustomAnalytics.SendUnityAnalyticsEvent("finish_battle", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("finish_battle", parameters);
    }

    
    // int itemType:  0 - weapon; 1 - shield; 2 - armor; 3 - skill; 4 - skin
    public static void BuyItem(int itemType, int id, int level, int cost = 0)
    {
        // Mathf.Min clamps only from above, so an itemType of 7 is reported as Skin, while the
        // design id below still uses the raw 7.
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {type, itemTypes[Mathf.Min(itemType, itemTypes.Length - 1)]},
            {"fb_id", id.ToString()},
            {"fb_item_level", level.ToString()},
            {CustomAnalytics.cost, cost.ToString()},
            {title, GetTitle()},
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };
        
        FacebookComponent.LogEvent("buy_item", parameters);
        FlurryComponent.LogEventWithParams("buy_item", parameters);
        // For an armor item with id 15 the design id is Item:Purchased:2:15, using the number
        // rather than the type name.
        CustomAnalytics.SendGAEvent("Item:Purchased:" + itemType + ":" + id, -1);
        CustomAnalytics.SendUnityAnalyticsEvent("buy_item", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("buy_item", parameters);
    }

    //int itemType:  0 - weapon; 1 - shield; 2 - armor; 3 - skill; 4 - skin
    public static void SpeedUpItem(int itemType, int id, int level, int cost = 0)
    {
        // Builds the same parameters as BuyItem, under the speed_up_item event and an Item:SpeedUp
        // design id.
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {type, itemTypes[Mathf.Min(itemType, itemTypes.Length - 1)]},
            {"fb_id", id.ToString()},
            {"fb_item_level", level.ToString()},
            {CustomAnalytics.cost , cost.ToString()},
            {title, GetTitle()},
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };
        
        FacebookComponent.LogEvent("speed_up_item", parameters);
        FlurryComponent.LogEventWithParams("speed_up_item", parameters);
        CustomAnalytics.SendGAEvent("Item:SpeedUp:" + itemType + ":" + id, -1);
        CustomAnalytics.SendUnityAnalyticsEvent("speed_up_item", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("speed_up_item", parameters);
    }

    /// <summary>
    /// Sends repair type, damage level and cost with player context; repairs produce no
    /// GameAnalytics design event.
    /// </summary>
    public static void Repair(string repairType, int damageLevel, int cost = 0)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {type, repairType},
            {"fb_fix", damageLevel.ToString()},
            {CustomAnalytics.cost, cost.ToString()},
            {title, GetTitle()},
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };
        
        FacebookComponent.LogEvent("repair", parameters);
        FlurryComponent.LogEventWithParams("repair", parameters);
        CustomAnalytics.SendUnityAnalyticsEvent("repair", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("repair", parameters);
    }

    /// <summary>
    /// Carries only session, battle count and day, without the title.
    /// </summary>
    public static void ActivateApp()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };

        FacebookComponent.LogEvent("fb_mobile_activate_app", parameters);
        FlurryComponent.LogEventWithParams("fb_mobile_activate_app", parameters);
        // ActivateApp is not sent to GameAnalytics.
        CustomAnalytics.SendUnityAnalyticsEvent("fb_mobile_activate_app", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("fb_mobile_activate_app", parameters);
    }

    
    /// <summary>
    /// Besides the registration method, no player context is added to this event.
    /// </summary>
    public static void Registration(string method)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {"fb_registration_method", method}
        };
        
        FacebookComponent.LogEvent("fb_mobile_complete_registration", parameters);
        FlurryComponent.LogEventWithParams("fb_mobile_complete_registration", parameters);
        // Leaving out the value falls back to the default of -1, which SendGAEvent sends as a
        // design event without a value.
        CustomAnalytics.SendGAEvent("Registration:" + method);
        CustomAnalytics.SendUnityAnalyticsEvent("fb_mobile_complete_registration", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("fb_mobile_complete_registration", parameters);
    }

    /// <summary>
    /// The source string goes unchanged into both the parameters and the design id, so a source of
    /// email gives Link:email.
    /// </summary>
    public static void LinkAccount(string source)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {"fb_source", source},
            {title, GetTitle()},
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };

        FacebookComponent.LogEvent("link_account", parameters);
        FlurryComponent.LogEventWithParams("link_account", parameters);
        CustomAnalytics.SendGAEvent("Link:" + source);
        CustomAnalytics.SendUnityAnalyticsEvent("link_account", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("link_account", parameters);
    }

    /// <summary>
    /// The bool is sent as the string 1 or 0, and count defaults to 1 when omitted.
    /// </summary>
    public static void LikeIt(bool rateSuccess, int count = 1)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {success, rateSuccess ? CustomAnalytics.fbTrue : CustomAnalytics.fbFalse},
            {"fb_count", count.ToString()},
            {title, GetTitle()},
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };

        FacebookComponent.LogEvent("like_rate_game", parameters);
        // LikeIt is not sent to GameAnalytics.
        FlurryComponent.LogEventWithParams("like_rate_game", parameters);
        CustomAnalytics.SendUnityAnalyticsEvent("like_rate_game", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("like_rate_game", parameters);
    }

    /// <summary>
    /// Same parameter set as LikeIt, but this one also reaches GameAnalytics.
    /// </summary>
    public static void RateIt(bool rateSuccess, int count = 1)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {success, rateSuccess ? CustomAnalytics.fbTrue : CustomAnalytics.fbFalse},
            {"fb_count", count.ToString()},
            {title, GetTitle()},
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };

        FacebookComponent.LogEvent("rate_game", parameters);
        FlurryComponent.LogEventWithParams("rate_game", parameters);
        // The design id embeds the bool through bool.ToString, so it reads LikeIt:Rate:True or
        // LikeIt:Rate:False, unlike the 1 or 0 in the parameters.
        CustomAnalytics.SendGAEvent("LikeIt:Rate:" + rateSuccess);
        CustomAnalytics.SendUnityAnalyticsEvent("rate_game", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("rate_game", parameters);
    }

    /// <summary>
    /// Same shape as RateIt, under the mail_feedback event and a LikeIt:Mail design id.
    /// </summary>
    public static void MailIt(bool rateSuccess, int count = 1)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {success, rateSuccess ? CustomAnalytics.fbTrue : CustomAnalytics.fbFalse},
            {"fb_count", count.ToString()},
            {title, GetTitle()},
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };

        FacebookComponent.LogEvent("mail_feedback", parameters);
        FlurryComponent.LogEventWithParams("mail_feedback", parameters);
        CustomAnalytics.SendGAEvent("LikeIt:Mail:" + rateSuccess);
        CustomAnalytics.SendUnityAnalyticsEvent("mail_feedback", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("mail_feedback", parameters);
    }

    /// <summary>
    /// current_day goes under on_day, separate from the day key filled by GetDay, so both the
    /// reward day and the stored day are sent.
    /// </summary>
    public static void TakeDailyReward(int current_day)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {"on_day", current_day.ToString()},
            {title, GetTitle()},
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };

        FacebookComponent.LogEvent("daily_reward", parameters);
        FlurryComponent.LogEventWithParams("daily_reward", parameters);
        CustomAnalytics.SendGAEvent("DailyReward:" + current_day);
        CustomAnalytics.SendUnityAnalyticsEvent("daily_reward", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("daily_reward", parameters);
    }

    /// <summary>
    /// prizeCount defaults to 1 and goes under the award count key; the design id Friend:Invite
    /// carries no count.
    /// </summary>
    public static void InviteFriend(int prizeCount = 1)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {awardCount, prizeCount.ToString()},
            {title, GetTitle()},
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };

        FacebookComponent.LogEvent("invite_friend", parameters);
        FlurryComponent.LogEventWithParams("invite_friend", parameters);
        CustomAnalytics.SendGAEvent("Friend:Invite");
        CustomAnalytics.SendUnityAnalyticsEvent("invite_friend", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("invite_friend", parameters);
    }

    /// <summary>
    /// Sends only player context, and every call produces the same fixed design id.
    /// </summary>
    public static void RequestFriendToBattle()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {title, GetTitle()},
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };

        FacebookComponent.LogEvent("request_friend", parameters);
        FlurryComponent.LogEventWithParams("request_friend", parameters);
        CustomAnalytics.SendGAEvent("Friend:RequestToBattle");
        CustomAnalytics.SendUnityAnalyticsEvent("request_friend", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("request_friend", parameters);
    }
    
    /// <summary>
    /// The share result is sent as 1 or 0 in the parameters and as True or False in the design id.
    /// </summary>
    public static void ShareBanner(string bannerType, bool isShareSuccess)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {type, bannerType},
            {success, isShareSuccess ? CustomAnalytics.fbTrue : CustomAnalytics.fbFalse},
            {title, GetTitle()},
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };

        FacebookComponent.LogEvent("share_to_facebook", parameters);
        FlurryComponent.LogEventWithParams("share_to_facebook", parameters);
        // For a banner type of daily and a failed share the design id is Share:daily:False.
        CustomAnalytics.SendGAEvent("Share:" + bannerType + ":" + isShareSuccess);
        CustomAnalytics.SendUnityAnalyticsEvent("share_to_facebook", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("share_to_facebook", parameters);
    }
    
    /// <summary>
    /// The source string is used both as a parameter and as the last segment of the design id.
    /// </summary>
    public static void EnterToShop(string source)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {"fb_source", source},
            {title, GetTitle()},
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };

        FacebookComponent.LogEvent("enter_to_shop", parameters);
        FlurryComponent.LogEventWithParams("enter_to_shop", parameters);
        CustomAnalytics.SendGAEvent("EnterToShop:" + source);
        CustomAnalytics.SendUnityAnalyticsEvent("enter_to_shop", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("enter_to_shop", parameters);
    }

    /// <summary>
    /// StartPurchase, FinishSuccessfullPurchase, CancelPurchase and ErrorPurchase build identical
    /// parameter sets and differ only in event names and the Started, Completed, Canceled or Error
    /// segment of the design id.
    /// </summary>
    public static void StartPurchase(string itemType, string contentId, float contentCost)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {type, itemType},
            {id, contentId},
            {cost, contentCost.ToString()},
            {title, GetTitle()},
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };
        
        FacebookComponent.LogEvent("fb_mobile_initiated_checkout", parameters);
        FlurryComponent.LogEventWithParams("fb_mobile_initiated_checkout", parameters);
        // For item type gold and content id pack_1 the design id is Purchase:Started:gold:pack_1.
        CustomAnalytics.SendGAEvent("Purchase:Started:" + itemType + ":" + contentId);
        CustomAnalytics.SendUnityAnalyticsEvent("fb_mobile_initiated_checkout", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("fb_mobile_initiated_checkout", parameters);
    }

    /// <summary>
    /// Builds the same parameters as StartPurchase; the Flurry, Unity Analytics and Application
    /// Insights events are named fb_mobile_purchase.
    /// </summary>
    public static void FinishSuccessfullPurchase(string itemType, string contentId, float contentCost)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {type, itemType},
            {id, contentId},
            {cost, contentCost.ToString()},
            {title, GetTitle()},
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };

        // No Facebook event is logged for a completed purchase; LogPurchase sends the Facebook
        // purchase separately.
        FlurryComponent.LogEventWithParams("fb_mobile_purchase", parameters);
        CustomAnalytics.SendGAEvent("Purchase:Completed:" + itemType + ":" + contentId);
        CustomAnalytics.SendUnityAnalyticsEvent("fb_mobile_purchase", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("fb_mobile_purchase", parameters);
    }

    /// <summary>
    /// Builds the same parameters as StartPurchase; only the event name and the Canceled design
    /// segment differ.
    /// </summary>
    public static void CancelPurchase(string itemType, string contentId, float contentCost)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {type, itemType},
            {id, contentId},
            {cost, contentCost.ToString()},
            {title, GetTitle()},
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };
        
        FacebookComponent.LogEvent("cancel_purchase", parameters);
        FlurryComponent.LogEventWithParams("cancel_purchase", parameters);
        CustomAnalytics.SendGAEvent("Purchase:Canceled:" + itemType + ":" + contentId);
        CustomAnalytics.SendUnityAnalyticsEvent("cancel_purchase", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("cancel_purchase", parameters);
    }

    /// <summary>
    /// Builds the same parameters as StartPurchase; only the event name and the Error design
    /// segment differ.
    /// </summary>
    public static void ErrorPurchase(string itemType, string contentId, float contentCost)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {type, itemType},
            {id, contentId},
            {cost, contentCost.ToString()},
            {title, GetTitle()},
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };
        
        FacebookComponent.LogEvent("error_purchase", parameters);
        FlurryComponent.LogEventWithParams("error_purchase", parameters);
        CustomAnalytics.SendGAEvent("Purchase:Error:" + itemType + ":" + contentId);
        CustomAnalytics.SendUnityAnalyticsEvent("error_purchase", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("error_purchase", parameters);
    }

    public static void BannerShow(string bannerType, string bannerSource)
    {
        // Remembered so later video start and finish events can report the banner source; before
        // any banner is shown it is empty.
        lastBannerSource = bannerSource;
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {type, bannerType},
            {"fb_source", bannerSource},
            {title, GetTitle()},
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };

        FacebookComponent.LogEvent("banner_showed", parameters);
        FlurryComponent.LogEventWithParams("banner_showed", parameters);
        // For banner type video and source shop the design id is Banner:video:shop.
        CustomAnalytics.SendGAEvent("Banner:" + bannerType + ":" + bannerSource);
        CustomAnalytics.SendUnityAnalyticsEvent("banner_showed", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("banner_showed", parameters);
    }

    /// <summary>
    /// The source is not a parameter here; it is whatever the most recent BannerShow stored.
    /// </summary>
    public static void BannerStartVideo(string bannerType)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {type, bannerType},
            {"fb_source", lastBannerSource},
            {title, GetTitle()},
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };

        FacebookComponent.LogEvent("banner_video_start", parameters);
        FlurryComponent.LogEventWithParams("banner_video_start", parameters);
        CustomAnalytics.SendGAEvent("Banner:Video:" + bannerType + ":Started");
        CustomAnalytics.SendUnityAnalyticsEvent("banner_video_start", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("banner_video_start", parameters);
    }

    /// <summary>
    /// The success parameter hides the constant of the same name, which is why the key is written
    /// as CustomAnalytics.success.
    /// </summary>
    public static void BannerFinishVideo(string bannerType, bool success, string awardType, int count)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {type, bannerType},
            {"fb_source", lastBannerSource},
            {CustomAnalytics.success, success ? CustomAnalytics.fbTrue : CustomAnalytics.fbFalse},
            {award, awardType},
            {awardCount, count.ToString()},
            {title, GetTitle()},
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };

        FacebookComponent.LogEvent("banner_video_finish", parameters);
        FlurryComponent.LogEventWithParams("banner_video_finish", parameters);
        // The design id ignores the success flag and the award, so successful and failed videos of
        // one banner type share an id.
        CustomAnalytics.SendGAEvent("Banner:Video:" + bannerType + ":Finished");
        CustomAnalytics.SendUnityAnalyticsEvent("banner_video_finish", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("banner_video_finish", parameters);
    }

    /// <summary>
    /// When the award arguments are omitted, the award count is sent as 0; the design id uses only
    /// the treasure type.
    /// </summary>
    public static void GetTreasureOnMap(string treasureType, string mapMarker, string awardType = "", int count = 0)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {type, treasureType},
            {"fb_marker", mapMarker},
            {award, awardType},
            {awardCount, count.ToString()},
            {title, GetTitle()},
            {session, GetSessionNumber()},
            {battle, GetBattleNumber()},
            {day, GetDay()}
        };

        FacebookComponent.LogEvent("get_treasure_on_map", parameters);
        FlurryComponent.LogEventWithParams("get_treasure_on_map", parameters);
        CustomAnalytics.SendGAEvent("Map:Treasure:" + treasureType);
        CustomAnalytics.SendUnityAnalyticsEvent("get_treasure_on_map", ConvertToUAParams(parameters));
        ApplicationInsightsComponent.SendEvent("get_treasure_on_map", parameters);
    }

    /// <summary>
    /// All design events go through here, so the initialisation check and the no-value convention
    /// apply to every caller.
    /// </summary>
    public static void SendGAEvent(string _event, float _value = -1)
    {
        // Design events are dropped silently until the GameAnalytics wrapper reports it is
        // initialised, so events fired earlier are lost.
        if (FakeGAComponent.IsInitialized())
        {
            // -1 is the sentinel for "no value", so an event meant to carry exactly -1 is sent
            // without a value.
            if(_value == -1)
            {
                GameAnalytics.NewDesignEvent(_event);
            }
            else
            {
                // Any other value, including 0, is attached to the design event.
                GameAnalytics.NewDesignEvent(_event, _value);
            }
        }
    }

    /// <summary>
    /// Unity Analytics needs object values, so each string is boxed into a new dictionary; the
    /// input is not modified.
    /// </summary>
    public static Dictionary<string, object> ConvertToUAParams(Dictionary<string, string> parametrs)
    {
        // Values keep their string form and are not parsed, so numbers such as the battle count
        // reach Unity Analytics as text.
        return parametrs.ToDictionary(pair => pair.Key, pair => pair.Value as object);
    }
    
    /// <summary>
    /// This check excludes only Xsolla, so OneStore and ADNIStore, which LogPurchase skips for
    /// transactions, still get custom events; the result of Analytics.CustomEvent is not checked.
    /// </summary>
    public static void SendUnityAnalyticsEvent(string eventName, Dictionary<string, object> parametrs)
    {
        // Unity Analytics custom events are never sent while the Xsolla store is in use.
        if (PluginParameters.pluginParameters.usedStoreName != PluginConstants.StoreNames.XsollaStore)
        {
            Analytics.CustomEvent(eventName, parametrs);
        }
    }
    
    //Validates Google Payments transaction
    public static void ValidateGPTransaction(string purchaseData)
    {
        // Any parse or cast failure, including a null product id or a missing key, lands in the
        // catch, so neither service receives a partial transaction.
        try
        {
            // Expects a JSON object with receipt, signature, productId, amount and currency
            // fields, where amount is given as a string.
            IDictionary data = MiniJSON_dortador.jsonDecode(purchaseData) as IDictionary;
			
            var receipt = data["receipt"] as string;
            var signature = data["signature"] as string;
			
            var productId = data["productId"] as string;
            // The as-string cast turns a non-string amount into null, which decimal.Parse then
            // rejects, so the amount must arrive as JSON text.
            var amountString = data["amount"] as string;
            // The amount field is in millionths of the currency unit, so "4990000" becomes 4.99; a
            // missing or non-numeric value throws and is caught below, so nothing is sent.
            decimal amount = decimal.Parse(amountString) / 1000000;
            // GameAnalytics takes the amount in cents, so 4.99 becomes 499; the cast truncates, so
            // 4.999 also becomes 499.
            int amountInt = (int)(amount*100);
			
            // The currency code is passed unchanged to both services.
            var reguestedCurrency = data["currency"] as string;
            Debug.Log("amount: " + amount + ";  amount_int: " + amountInt);
            // StrID and StrName become the GameAnalytics item type and cart type; a product id of
            // gold_pack_rich, for example, gives gold and rich.
            var StrID = "default";
			
            // The first matching substring wins, so a product id holding both "crystal" and "gold"
            // is reported as crystals; an id matching none stays "default".
            if(productId.Contains("crystal"))
            {
                StrID = "crystals";
            }
            else if(productId.Contains("gold"))
            {
                StrID = "gold";
            }
            else if(productId.Contains("lives"))
            {
                StrID = "subscription";
            }
            else if(productId.Contains("battle"))
            {
                StrID = "battles";
            }
            else if(productId.Contains("super_pack"))
            {
                StrID = "superpack";
            }
			
            var StrName = "default";
            // Only the end of the product id decides the name; any other suffix leaves "default".
            if(productId.EndsWith("poor"))
            {
                StrName = "poor";
            }
            else if(productId.EndsWith("rich"))
            {
                StrName = "rich";
            }
            // Unity Analytics gets the decimal amount while GameAnalytics gets the integer cents;
            // both get the same receipt and signature.
            Analytics.Transaction(productId, amount, reguestedCurrency, receipt, signature);
            // The integer cents, not the decimal amount, go to GameAnalytics together with the
            // item type, product id and cart type.
            GameAnalytics.NewBusinessEventGooglePlay(reguestedCurrency, amountInt, StrID, productId, StrName, receipt, signature);
        }
        catch (System.Exception e)
        {
            Debug.Log("Analytics Failed to Validate GPTransaction");
            Debug.Log(e.Message);
        }
    }
    
    public static void SendUnityiOSValidation(string purchaseData)
    {
        // A malformed payload is logged and dropped without rethrowing.
        try
        {
            // This payload uses the keys product_id, amount, currency and receipt64, which differ
            // from the Google Play payload's field names.
            IDictionary data = MiniJSON_dortador.jsonDecode(purchaseData) as IDictionary;
			
            // A missing product_id gives null here without throwing, and only a missing amount or
            // currency key or a bad amount stops the send.
            var productId = data["product_id"] as string;
            // Here the amount is already in cents, unlike the Google Play path, so 499 is sent as
            // 4.99; the float multiply can add rounding error before the decimal cast.
            int amountInt = int.Parse(data["amount"].ToString());
            var requestedCurrency = data["currency"] as string;
            var receipt = data["receipt64"]  as string;
            // No signature is passed for iOS receipts, only the base64 receipt.
            Analytics.Transaction(productId, (decimal)(amountInt*0.01f), requestedCurrency, receipt, null);
        }
        catch(System.Exception e)
        {
            Debug.Log("Analytics Failed to Send iOS Validation, " +e.Message);
        }
    }

    /// <summary>
    /// The integer values are sent as the "state" parameter, so reordering or inserting members
    /// changes what earlier reports meant.
    /// </summary>
    public enum BundleDownloadState
    {
        /// <summary>
        /// Values run from installed as 0 to registered as 5, in declaration order.
        /// </summary>
        installed,
        started,
        ended,
        updateStarted,
        updateEnded,
        registered
    }
}
