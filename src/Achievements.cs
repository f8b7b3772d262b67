/*
 * Keeps the static list of player achievement entities, one per catalog shape, and moves their
 * progress between the server, the UI and the external achievement services. Initialize builds the
 * list from AchievementsCatalog. Server messages reach MessageListener, which parses progress into
 * the list, pushes it to the social services and queues unlock notifications.
 * SynchronizeWithSocial and UpdateXboxLiveAchievements read each entity's CounterForLevel to
 * report per-level progress to the Google account, Game Center and Xbox Live services. Counting
 * helpers sum levels and pending rewards, and UpdateUILayers refreshes the profile and navigation
 * layers after changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;

public class Achievements
{
	public enum AchievementsList
	{
		Winner
	}

	public enum EventType
	{
		BattleFinish
	}

	public int achievementId;
	public string displayName;
	public int mainCounter;

	public virtual void InitAchievement()
	{
	}

	public virtual void ProcessEvent(EventType eventType, string payloadData)
	{
	}

	public virtual string GetJSONData()
	{
		return string.Empty;
	}

	/// <summary>
	/// Starts empty, so loops over it do nothing before Initialize runs.
	/// </summary>
	public static AchievementEntity[] achievement_list = new AchievementEntity[0];

	public static void Initialize()
	{
		achievement_list = new AchievementEntity[AchievementsCatalog.shapes.Length];
		for (int i = 0; i < achievement_list.Length; ++i)
		{
			// Each entity's shape is looked up again by aid, so if two shapes share an aid, the
			// first matching shape wins.
			achievement_list[i] = CreateAchievementEntityByAid(AchievementsCatalog.shapes[i].aid);
		}
	}

	public static AchievementEntity GetPlayerAchievementByAnum(int anum)
	{
		for (int i = 0; i < achievement_list.Length; ++i)
        {
			if (achievement_list[i].shape.anum == anum)
				return achievement_list[i];
        }
		// Returns null when no entity has that anum, and callers check for it.
		return null;
	}

	public static AchievementEntity CreateAchievementEntityByAnum(int anum)
    {
		AchievementEntity result = null;
		for (int i = 0; i < AchievementsCatalog.shapes.Length; ++i)
		{
			if (AchievementsCatalog.shapes[i].anum == anum)
			{
				result = CreateAchievementEntityByAid(AchievementsCatalog.shapes[i].aid);
				break;
			}
		}
		return result;
    }

	public static AchievementEntity CreateAchievementEntityByAid(string aid)
	{
		// An unknown aid gives an entity with a null shape rather than null.
		AchievementEntity result = new AchievementEntity();
        for (int i = 0; i < AchievementsCatalog.shapes.Length; ++i)
        {
            if (AchievementsCatalog.shapes[i].aid == aid)
            {
                result.shape = AchievementsCatalog.shapes[i];
                break;
            }
        }
		return result;
	}

	/// <summary>
	/// Returns a copy in which entities with a pending reward come first, keeping the relative
	/// order inside each group. origin_list itself is not reordered.
	/// </summary>
	public static AchievementEntity[] GetSortedList(AchievementEntity[] origin_list = null)
	{
		if (origin_list == null)
			origin_list = achievement_list;

		AchievementEntity[] result = new AchievementEntity[origin_list.Length];
		for (int i = 0; i < origin_list.Length; ++i)
			result[i] = origin_list[i];


		// After a swap, the index steps back so the moved entity is compared with its new left
		// neighbour. For example, [no, no, yes] swaps at i=1 to give [no, yes, no], then i returns
		// to 0 and swaps again to give [yes, no, no].
		for (int i = 0; i < result.Length-1; ++i)
		{
			bool change = false;
			if (result[i + 1].IsRewardAvailable() && !result[i].IsRewardAvailable())
				change = true;

			if (change)
			{
				AchievementEntity res = result[i];
				result[i] = result[i + 1];
				result[i + 1] = res;

                // The decrement by 2 plus the loop's ++i makes the next comparison at i-1.
                if (i > 0)
                    i -= 2;
			}
		}

		return result;
	}

    /// <summary>
    /// Resets the progress of every entity in place, keeping its shape.
    /// </summary>
    public static void Clean()
    {
		for (int i = 0; i < achievement_list.Length; ++i)
		{
            achievement_list[i].counter = 0;
            achievement_list[i].ad_val = 0;
            achievement_list[i].timer = DateTime.MaxValue;
            achievement_list[i].fulfillment = 0;
            achievement_list[i].received_awards = 0;
		}
    }

    /// <summary>
    /// Fills output_list from JSON holding a "progress" array of objects keyed by anum. Each key
    /// present overwrites one field: cn is counter, tmr is timer, adv is ad_val, ffm is fulfillment
    /// and rca is received_awards. Absent keys leave the old value, and entries with no matching
    /// entity are ignored. A parse or cast failure is logged and ends the parse, and updates
    /// already applied stay.
    /// </summary>
    public static void ParseUserProgress(string jsonData, AchievementEntity[] output_list)
    {
        try
        {
            if (jsonData != null && jsonData != string.Empty)
            {
                IDictionary root_tree = (IDictionary)MiniJSON_dortador.jsonDecode(jsonData);
                if (root_tree.Contains("progress") && root_tree["progress"] != null)
                {
                    IList progress_list = (IList)root_tree["progress"];
                    for (int i = 0; i < progress_list.Count; ++i)
                    {
                        IDictionary data = (IDictionary)progress_list[i];

                        if (data.Contains("anum"))
                        {
                            int data_anum = int.Parse(data["anum"].ToString());
                            for (int j = 0; j < output_list.Length; ++j)
                                if (output_list[j].shape.anum == data_anum)
                                {
                                    if (data.Contains("cn"))
                                        output_list[j].counter = int.Parse(data["cn"].ToString());
                                    // Values of five characters or fewer are skipped. If
                                    // TryParseExact fails, it sets the timer to DateTime.MinValue.
                                    if (data.Contains("tmr") && data["tmr"].ToString().Length > 5)
                                        DateTime.TryParseExact(data["tmr"].ToString(), "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out output_list[j].timer);
                                    if (data.Contains("adv"))
                                        output_list[j].ad_val = int.Parse(data["adv"].ToString());
                                    if (data.Contains("ffm"))
                                        output_list[j].fulfillment = int.Parse(data["ffm"].ToString());
                                    if (data.Contains("rca"))
                                        output_list[j].received_awards = int.Parse(data["rca"].ToString());
                                }
                        }
                    }
                }
            }
        }
        catch (Exception e) { Debug.Log("Wrong achievements data " + e.ToString()); }
    }

    public static void MessageListener(IDictionary message_data)
	{
		if (message_data.Contains("achievements_data") && message_data["achievements_data"] != null)
		{
            // Progress is applied first so the sync that follows reads the new values. Passing
            // make_unlock as false stops that sync from completing levels whose progress equals
            // their target.
            ParseUserProgress((string)message_data["achievements_data"], achievement_list);

			SynchronizeWithSocial(null, false);
		}

		if (message_data.Contains("notify_list") && message_data["notify_list"] != null)
		{
			IList notify_list = (IList)message_data["notify_list"];
            if (notify_list.Count > 0)
            {
                int max_anum = 0;

                for (int i = 0; i < notify_list.Count; ++i)
				{
					IDictionary data = (IDictionary)notify_list[i];
                    // Holds the current entry's anum. ff is the level just reached and is 1-based,
                    // as rewards[fulfilled - 1] shows.
                    max_anum = int.Parse(data["anum"].ToString());
					int fulfilled = int.Parse(data["ff"].ToString());
					AchievementsCatalog.AchievementShape anum_achievement = AchievementsCatalog.ShapeByANum(max_anum);

					if (anum_achievement != null)
					{
                        InGameNotifications.WaitFor wait_for = InGameNotifications.WaitFor.Nothing;
                        // During an unfinished battle, the notice waits for a battle event chosen
                        // by anum. Otherwise it shows without waiting.
                        if (Battle.currentBattle != null && !Battle.currentBattle.isBattleFinished)
                        {
                            if (max_anum == 1 || max_anum == 3 || max_anum == 4 || max_anum == 5 || max_anum == 9 || max_anum == 10 || max_anum == 12)
                                wait_for = InGameNotifications.WaitFor.BattleFinish;
                            else if(max_anum == 6 || max_anum == 11)
                                wait_for = InGameNotifications.WaitFor.PlayerAnimHit;
                            else if(max_anum == 8)
                                wait_for = InGameNotifications.WaitFor.OpponentAnimHit;
                        }
						InGameNotifications.AddToQueue(InGameNotifications.Type.AchievementUnlocked, max_anum, fulfilled, false, wait_for);

                        // The achievement guide is shown once: the first time any level has been
                        // reached, the flag is set to 1.
                        if (GetObtainedAchievements() > 0 && PlayerData.preferences.guides["achievement"] == 0)
                        {
                            PlayerData.preferences.guides["achievement"] = 1;
                            GuideManager.ShowGuidesAndDailyQuestAfterNotifications();
                            ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideAchievement);
                        }

                        CustomAnalytics.AchievementUnlocked(anum_achievement.aid + "_" + fulfilled, fulfilled, anum_achievement.rewards[fulfilled - 1]);
                    }
				}
                // The UI is refreshed once after the whole batch rather than once per notice.
                UpdateUILayers();
            }
		}
	}

	public static int[] SelfProgressArray()
	{
		int[] result = new int[achievement_list.Length];
		for (int i = 0; i < achievement_list.Length; ++i)
		{
			result[i] = achievement_list[i].fulfillment;
		}
		return result;
	}

	/// <summary>
	/// Pushes progress for the given anums, or for every catalog shape when anums is null. Xbox is
	/// updated first. The Google branch runs inside the LoadAchievements callback and reads the
	/// captured anums later, while Game Center is updated right away if logged in.
	/// </summary>
	public static void SynchronizeWithSocial(int[] anums = null, bool make_unlock = true)
	{
        UpdateXboxLiveAchievements();

		if (anums == null)
		{
			int len = AchievementsCatalog.shapes.Length;
			anums = new int[len];
			for (int i = 0; i < len; ++i)
				anums[i] = AchievementsCatalog.shapes[i].anum;
		}

		GoogleAccountComponent.LoadAchievements((string response) =>
        {
            if (response == "success")
            {
                for (int i = 0; i < anums.Length; ++i)
                {
                    int anum = anums[i];
                    AchievementEntity ach_entity = GetPlayerAchievementByAnum(anum);
                    if (ach_entity != null)
                    {
                        for (int j = 0; j < ach_entity.shape.gp_ach_id.Length; j++)
                        {
                            string gp_ach_id = ach_entity.shape.gp_ach_id[j];

                            if (!string.IsNullOrEmpty(gp_ach_id))
                            {
                                // Only known, still locked Google achievements are touched. The
                                // index j in gp_ach_id is the level.
                                if (GoogleAccountComponent.achievements_info.ContainsKey(gp_ach_id) 
                                    && !GoogleAccountComponent.achievements_info[gp_ach_id].is_unlocked)
                                {
                                    GoogleAccountComponent.AchievementInfo info = GoogleAccountComponent.achievements_info[gp_ach_id];
                                    int cur_threshold = info.is_incremental ? ach_entity.shape.thresholds[j] : 1;
                                    int cur_steps = info.is_incremental ? info.steps_cnt : 1;
                                    int cur_prog = ach_entity.CounterForLevel(j, info.is_incremental);
                                    // Scales level progress to the service's step count using
                                    // integer division; for example, 30 of threshold 100 with 20
                                    // steps gives 6. Reaching the target means all steps. Short of
                                    // the target, the value is capped at steps minus 1, so
                                    // rounding never completes a level early.
                                    int cur_achieved = (cur_prog * cur_steps) / cur_threshold;
                                    if (cur_prog == cur_threshold)
                                    {
                                        // When make_unlock is false, levels at their target are
                                        // skipped.
                                        if (!make_unlock)
                                            continue;

                                        cur_achieved = cur_steps;
                                    }
                                    else if (cur_achieved == cur_steps)
                                        cur_achieved = cur_steps - 1;

                                    if (cur_achieved > info.progress || cur_achieved == cur_steps)
                                    {
                                        if (info.is_incremental)
                                        {
                                            // An incremental achievement is sent the difference
                                            // from the service's current progress, or the full
                                            // step count when it is being completed.
                                            int count = cur_achieved == cur_steps ? cur_steps : cur_achieved - info.progress;
                                            GoogleAccountComponent.IncrementAchievement(gp_ach_id, count, () => { });
                                        }
                                        else if (!info.is_incremental)
                                            GoogleAccountComponent.UnlockAchievement(gp_ach_id, () => { });
                                    }
                                }
                            }
                        }
                    }
                }
            }
        });

		if (GameCenterComponent.is_logined)
		{
			for (int i = 0; i < anums.Length; ++i)
			{
				int anum = anums[i];
				AchievementEntity ach_entity = GetPlayerAchievementByAnum(anum);
				if (ach_entity != null)
				{ 
					for (int j = 0; j < ach_entity.shape.gcenter_aid.Length; j++)
					{
						string gcenter_aid = ach_entity.shape.gcenter_aid[j];
						
						if (!string.IsNullOrEmpty(gcenter_aid))
						{
							int gain_count = ach_entity.CounterForLevel(j);
							int total_count = ach_entity.shape.thresholds[j];
							// Game Center takes a percentage of the level's threshold; for
							// example, 30 of 100 gives 30f.
							float percent = (gain_count * 100f) / total_count;
							GameCenterComponent.SetAchievementProgress(gcenter_aid, percent);
						}
					}
				}
			}
		}
	}

	public static void UpdateUILayers()
	{
		ProfileButtonsLayer.UpdateUIContent();
		ProfileStatsAchievementsLayer.UpdateAchievementsState();
        NavigationLayer.UpdateUIContent();
	}

	/// <summary>
	/// Sums fulfillment, giving the total number of levels reached across all achievements.
	/// </summary>
	public static int GetObtainedAchievements()
	{
		int result = 0;
		for (int i = 0; i < Achievements.achievement_list.Length; i++)
		{
			AchievementEntity object_for_calculation = Achievements.achievement_list[i];
			result += object_for_calculation.fulfillment;
		}
		return result;
	}

	/// <summary>
	/// Counts achievements with at least one pending reward, whereas GetAllRewards counts every
	/// pending level.
	/// </summary>
	public static int GetAvailableRewards()
	{
		int result = 0;
		for (int i = 0; i < Achievements.achievement_list.Length; i++)
		{
			AchievementEntity object_for_calculation = Achievements.achievement_list[i];
            if (object_for_calculation.IsRewardAvailable())
                result++;
		}
		return result;
	}

    public static int GetAllRewards()
    {
        int result = 0;
		for (int i = 0; i < Achievements.achievement_list.Length; i++)
		{
			AchievementEntity object_for_calculation = Achievements.achievement_list[i];
            if (object_for_calculation.IsRewardAvailable())
                result += object_for_calculation.fulfillment - object_for_calculation.received_awards;
		}
		return result;
    }

    /// <summary>
    /// Skipped unless Xbox login and connection are both present. Sends the player's level and
    /// store name as events, plus three per-level progress values for each achievement, keyed by
    /// the title-cased aid with the level index appended.
    /// </summary>
    private static void UpdateXboxLiveAchievements()
    {
        if (!LoginManager.isXboxLogined)
            return;
        if (!XboxLiveComponent.isXboxConnected())
            return;

        Dictionary<string, object> events = new Dictionary<string, object>();
        Dictionary<string, object> achievements = new Dictionary<string, object>();

        events.Add("title", PlayerData.preferences.level);
        events.Add("store", PluginParameters.pluginParameters.usedStoreName.ToString());

        for (int i = 0; i < achievement_list.Length; ++i)
        {
            AchievementEntity a_e = achievement_list[i];
            for (int j = 0; j < 3; j++)
            {
                achievements.Add(HotLocalize.ToTitleCase(a_e.shape.aid)+j, a_e.CounterForLevel(j, true));
                Debug.Log(HotLocalize.ToTitleCase(a_e.shape.aid) + " : " + a_e.CounterForLevel(j, true));
            }

        }

        XboxLiveComponent.SendEvent("UpdateAchievements", events, achievements);
    }
}
