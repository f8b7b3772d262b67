/*
 * Holds game tuning values as static fields with built-in defaults, which LoadAllCatalog
 * overwrites from a parsed catalog dictionary whose numbers arrive boxed as doubles. Per-title
 * arrays feed the properties, which index them by the player's current level from
 * PlayerData.preferences.level and fall back to fixed values when nothing was loaded. Loading also
 * sets WhiteButton colours and refills MapCatalog.female_lords. A missing required key throws, so
 * the method logs and returns false, and fields assigned before the failure keep their new values.
 */
using UnityEngine;
using System.Collections;

public class MainCatalog
{
    /// <summary>
    /// Evaluates to 1800; live_regenerate_time replaces it on every successful load.
    /// </summary>
    public static double liveRegenerationTime = 30 * 60;
    public static float portionForMinute = 0.001f;  //coefs for long regen/repairs
    public static float portionForHour = 0.020f;
    public static float portionForDay = 0.26f;
    public static float portionForWeek = 1f;
    public static int tournamentLevelLimiter = 5;
    public static int maxLives = 3;
    public static int maxAdditionalLives = 7;
    public static int goldForFbAuth = 500;
    public static int tournament_mode_position;
    public static int simple_message_cost = 5;
    public static int advanced_message_cost = 1;
    public static float maxLongPullWaitTime = 30;
    public static int upgradesPerItem = 4;
    public static bool useAppodeal = true;

    /// <summary>
    /// Each array stays null until the catalog supplies it; the player's level is used as the
    /// index.
    /// </summary>
    static int[] wheelGloryPerTitle;
    static int[] repairCostPerTitle;
    static int[] fullRepairCostPerTitle;
    static int[] goldForFbFriendInvitePerTitle;

    public static int MaxWheelGlory
    {
        get
        {
            // Unlike the other properties, this one does not clamp: level 0 or a level at or past
            // the end returns 0, so with five entries level 5 gets 0.
            if (wheelGloryPerTitle != null && PlayerData.preferences.level > 0 && PlayerData.preferences.level < wheelGloryPerTitle.Length)
                return wheelGloryPerTitle[PlayerData.preferences.level];
            return 0;
        }
    }
    public static int RepairCost
    {
        get
        {
            if (repairCostPerTitle != null && repairCostPerTitle.Length > 0)
            {
                // Clamps high levels to the last entry, so with three costs a level-7 player pays
                // repairCostPerTitle[2].
                int level = Mathf.Min(PlayerData.preferences.level, repairCostPerTitle.Length - 1);
                return repairCostPerTitle[level];
            }
            // Used when the catalog had no repair list or sent an empty one.
            return 150;
        }
    }
    public static int FullRepairCost
    {
        get
        {
            if (fullRepairCostPerTitle != null && fullRepairCostPerTitle.Length > 0)
            {
                int level = Mathf.Min(PlayerData.preferences.level, fullRepairCostPerTitle.Length - 1);
                return fullRepairCostPerTitle[level];
            }
            return 300;
        }
    }
    public static int GoldForFbFriend
    {
        get
        {
            if (goldForFbFriendInvitePerTitle != null && goldForFbFriendInvitePerTitle.Length > 0)
            {
                int level = Mathf.Min(PlayerData.preferences.level, goldForFbFriendInvitePerTitle.Length - 1);
                return goldForFbFriendInvitePerTitle[level];
            }
            return 300;
        }
    }

    public static bool LoadAllCatalog(object catalogData)
    {
        try
        {
            // A non-dictionary argument throws here and is reported through the catch block below.
            IDictionary dict = (IDictionary)catalogData;

            // Each value must be a boxed double, and unboxing only succeeds on that exact type. An
            // absent key yields null through the non-generic indexer, and unboxing null throws,
            // which is why these required entries abort the load.
            liveRegenerationTime = (double)dict["live_regenerate_time"];
            portionForMinute = (float)(double)dict["minute_portion"];
            portionForHour = (float)(double)dict["hour_portion"];
            portionForDay = (float)(double)dict["day_portion"];
            portionForWeek = (float)(double)dict["week_portion"];
            tournamentLevelLimiter = (int)(double)dict["tournament_limiter"];

            maxLives = (int)(double)dict["max_lives"];
            maxAdditionalLives = (int)(double)dict["max_additional_lives"];
            goldForFbAuth = (int)(double)dict["gold_for_facebook_auth"];

            tournament_mode_position = (int)(double)dict["tournament_mode_position"];

            simple_message_cost = (int)(double)dict["simple_message_cost"];
            advanced_message_cost = (int)(double)dict["advanced_message_cost"];

            // Optional entries are read only when present; otherwise the current value, default or
            // previously loaded, is kept.
            if (dict.Contains("long_pull_wait_time"))
            {
                maxLongPullWaitTime = (float)(double)dict["long_pull_wait_time"];
            }

            if (dict.Contains("repair"))
            {
                IList arr = (IList)dict["repair"];
                // The array is replaced, not merged, and an empty list leaves the property
                // returning its default.
                repairCostPerTitle = new int[arr.Count];
                for (int i = 0; i < arr.Count; i++)
                {
                    repairCostPerTitle[i] = (int)(double)arr[i];
                }
            }
            if (dict.Contains("full_repair"))
            {
                IList arr = (IList)dict["full_repair"];
                fullRepairCostPerTitle = new int[arr.Count];
                for (int i = 0; i < arr.Count; i++)
                {
                    fullRepairCostPerTitle[i] = (int)(double)arr[i];
                }
            }
            if (dict.Contains("facebook_friend_invite_reward"))
            {
                IList arr = (IList)dict["facebook_friend_invite_reward"];
                goldForFbFriendInvitePerTitle = new int[arr.Count];
                for (int i = 0; i < arr.Count; i++)
                {
                    goldForFbFriendInvitePerTitle[i] = (int)(double)arr[i];
                }
            }
            if (dict.Contains("wheel_glory_per_title"))
            {
                IList arr = (IList)dict["wheel_glory_per_title"];
                wheelGloryPerTitle = new int[arr.Count];
                for (int i = 0; i < arr.Count; i++)
                {
                    wheelGloryPerTitle[i] = (int)(double)arr[i];
                }
            }
            if (dict.Contains("upgrades_per_item"))
            {
                upgradesPerItem = (int)(double)dict["upgrades_per_item"];
            }

            if (dict.Contains("color_eligible"))
            {
                IList color = (IList)dict["color_eligible"];
                // Expects four components in the order of Color32's constructor (red, green, blue,
                // alpha); fewer entries make the indexer throw and fail the load.
                WhiteButton.eligibleColor = new Color32((byte)(double)color[0], (byte)(double)color[1], (byte)(double)color[2], (byte)(double)color[3]);
            }
            if (dict.Contains("color_ineligible"))
            {
                IList colorIneligible = (IList)dict["color_ineligible"];
                WhiteButton.inEligibleColor = new Color32((byte)(double)colorIneligible[0], (byte)(double)colorIneligible[1], (byte)(double)colorIneligible[2], (byte)(double)colorIneligible[3]);
            }

            if (dict.Contains("female_lords"))
            {
                IList arr = (IList)dict["female_lords"];
                // Clearing first keeps repeated loads from appending duplicate entries.
                MapCatalog.female_lords.Clear();
                for(int i = 0 ; i < arr.Count; i++)
                    MapCatalog.female_lords.Add((int)(double)arr[i]);
            }

            // GetBoolField is given true as the fallback for this key.
            useAppodeal = Catalogs.GetBoolField(dict, "use_appodeal", true);

        }
        catch (System.Exception e)
        {
            // Only the exception message is logged, and values assigned earlier in this call are
            // not rolled back.
            Debug.LogError("MainCatalog load error:" + e.Message);
            return false;
        }
        return true;
    }

}
