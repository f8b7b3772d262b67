/*
 * Holds one player's progress on a single catalog achievement and turns it into display values:
 * titles, counters, thresholds, rewards and remaining time. There are three levels. fulfillment
 * counts the levels reached and received_awards counts the levels whose reward was claimed, so a
 * reward is pending while received_awards is below fulfillment. The shape's per-level arrays
 * (thresholds, timeouts, rewards) are indexed by these counts, and a shape with anum 12 shows
 * timeouts instead of thresholds. GetRevard asks the server for the next reward and updates
 * received_awards only in its callback.
 */
using UnityEngine;
using System;

public class AchievementEntity
{
    public AchievementsCatalog.AchievementShape shape;
    public int counter;
    public int ad_val;
    /// <summary>
    /// Start of the timed window, and MaxValue until progress data supplies one. RemainingTime adds
    /// the current level's timeout, in days, to it.
    /// </summary>
    public DateTime timer = DateTime.MaxValue;
    public int fulfillment = 0;
    public int received_awards = 0;
    public bool is_finished { get { return fulfillment >= 3; } }

    public bool NeedRefreshQuestTitle()
    {
        // Only a real day limit counts here. CurrentTimelimit returns 0 once finished and turns a
        // zero timeout into 99999, and both of these are excluded.
        int limit = CurrentTimelimit();
        return limit > 0 && limit < 999 && counter > 0 && shape.IsTitleRelativeExist();
    }

    public string CurrentQuestTitle()
    {
        string title = string.Empty;
        // The countdown title shows only when no reward is pending. For example, 1 day 3 h 5 min
        // gives the relative title followed by "1", the days text, "03", the hours text, "05" and
        // the minutes text.
        if (received_awards == fulfillment && NeedRefreshQuestTitle())
        {
            TimeSpan remaining = RemainingTime();
            title = shape.TitleRelativeQuest(CurrentThreshold());
            if (remaining.Days > 0)
                title += remaining.Days + Localizations.GetString(LocalizationEnum.cdays, 0) + " ";
            if (remaining.Hours > 0)
                title += remaining.Hours.ToString("00") + Localizations.GetString(LocalizationEnum.chours, 0) + " ";
            title += remaining.Minutes.ToString("00") + Localizations.GetString(LocalizationEnum.cminutes, 0);
        }

        else
        {
            int title_id = received_awards;

            // Once all three rewards are claimed, the count is clamped to the last of the three
            // title slots.
            if (title_id >= 3)
                title_id = 2;

            title = shape.TitleQuest(title_id);
        }

        return title;
    }

    public string CurrentCompleteTitle(int cq_id = -1)
    {
        if (cq_id < 0) cq_id = received_awards;

        if (cq_id >= 3)
            cq_id = 2;

        return shape.TitleComplete(cq_id);
    }

    public int CurrentThreshold()
    {
        if (!is_finished)
            return shape.thresholds[fulfillment];

        return shape.thresholds[shape.thresholds.Length - 1];
    }

    public int ObtainedThreshold()
    {
        if (fulfillment == 0)
            return 0;

        // Reached from DisplayThreshold only while received_awards is below fulfillment, so this
        // is the threshold of the oldest unclaimed level.
        return shape.thresholds[received_awards];
    }

    public int DisplayThreshold()
    {
        if (shape.anum == 12)
        {
            if (IsRewardAvailable())
            {
                if (fulfillment == 0)
                    return 0;
                return shape.timeouts[fulfillment - 1];
            }
            else if (!is_finished)
            {
                return shape.timeouts[fulfillment];
            }
            else
            {
                return shape.timeouts[shape.timeouts.Length - 1];
            }
        }
        else
        {
            if (IsRewardAvailable())
                return ObtainedThreshold();
            else
                return CurrentThreshold();
        }
    }

    public int DisplayCounter()
    {
        if (shape.anum == 12)
        {
            if (IsRewardAvailable())
            {
                if (fulfillment == 0)
                    return 0;
                return shape.timeouts[fulfillment - 1];
            }
            
            else if (!is_finished)
            {
                // For anum 12, progress is ad_val plus one if the counter has already reached the
                // current threshold.
                return ad_val + (counter >= shape.thresholds[fulfillment]? 1 : 0);
            }

            return shape.timeouts[shape.timeouts.Length - 1];
        }

        else
        {
            if (IsRewardAvailable())
                return ObtainedThreshold();
            
            if (is_finished)
                return DisplayThreshold();
            
            return counter;
        }
    }

    /// <summary>
    /// Gives progress toward one level for the external services. An earlier level reports its full
    /// target, a later level reports 0 and the current level reports its live count. In
    /// non-incremental mode, levels already reached give 1 and others give 0.
    /// </summary>
    public int CounterForLevel(int level, bool is_incremental = true)
    {
        if (!is_incremental)
        {
            return level >= fulfillment? 0 : 1;
        }

        if (level > fulfillment)
            return 0;
        
        if (level < fulfillment)
        {
            if (shape.anum == 12)
                return shape.timeouts[shape.timeouts.Length - 1];
            return shape.thresholds[level];
        }

        if (shape.anum == 12)
            return ad_val + (counter >= shape.thresholds[fulfillment] ? 1 : 0);
        return counter;
    }

    public bool IsRewardAvailable()
    {
        return received_awards < fulfillment;
    }

    public int DisplayReward()
    {
        if (IsRewardAvailable())
            return shape.rewards[received_awards];
        // Nothing is pending and all three rewards are claimed, so there is no next reward to
        // show.
        if (received_awards >= 3)
            return 0;
        return shape.rewards[fulfillment];
    }

    public int CurrentTimelimit()
    {
        int ret = 0;
        if (!is_finished)
        {
            ret = shape.timeouts[fulfillment];
            if (ret == 0)
                ret = 99999;
        }
        return ret;
    }

    public TimeSpan RemainingTime()
    {
        TimeSpan ret = new TimeSpan(0, 0, 0, 0);
        if (NeedRefreshQuestTitle())
        {
            ret = timer.AddDays(shape.timeouts[fulfillment]) - DateTime.Now;
        }
        return ret;
    }

    public void GetRevard()
    {
        if (IsRewardAvailable())
        {
			// Asks for the next level's reward, using a 1-based level number. On success the
			// callback stores the server's claimed count, refreshes the UI, opens the publish
			// dialog and logs the reward of the level just claimed.
			ServerOperations.GetAchievementReward(shape.anum, shape.aid, received_awards + 1, (bool is_gained, int new_rec_awards) =>
			{
				if (is_gained)
                {
                    received_awards = new_rec_awards;
                    Achievements.UpdateUILayers();
                    DialogLayer.ShowForAchievementPublish(this);

                    CustomAnalytics.AchievementCollected(shape.aid + "_" + received_awards, received_awards, shape.rewards[received_awards - 1]);
				}
			});
        }
    }
}
