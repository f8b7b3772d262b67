using System.Collections.Generic;
using System;
using System.Collections;

using UnityEngine;
#if UNITY_WSA
#endif
#if UNITY_MOBILE
#endif
public class LevelExpirience
{
    public static int[] xpPerLevel = new int[] { 0, 100, 200, 300, 400, 500, 600, 700, 800, 900, 1000, 1100, 1200, 1300, 1400, 1500, 1600, 1700, 1800, 1900, 2000, 2100, 2200, 2300, 2400, 2500, 2600, 2700, 2800, 2900, 3000};

    public static Dictionary<XpGrowEvent, int> xpForEvent = new Dictionary<XpGrowEvent, int>();

    public static bool LoadCatalog(object levels)
    {
        List<int> levelList = new List<int>(); 
        try
        {
            IDictionary castedLevelsData = (IDictionary) levels;
            IDictionary levelsCatalog = (IDictionary) castedLevelsData["levels_data"];
            for (int i = 0; i < 200; i++)
            {
                if (levelsCatalog.Contains(i.ToString()))
                {
                    levelList.Add((int)(Double)levelsCatalog[i.ToString()]);
                }
                else 
                {
                    break;
                }
            }
            xpPerLevel = levelList.ToArray();

             // battle rewards
            xpForEvent.Clear();
            IDictionary eventCatalog = (IDictionary)castedLevelsData["events_data"];
            xpForEvent.Add(XpGrowEvent.win, (int) (Double) eventCatalog["win"]);
            xpForEvent.Add(XpGrowEvent.lose, (int) (Double) eventCatalog["lose"]);
            xpForEvent.Add(XpGrowEvent.tournament, (int) (Double) eventCatalog["tournament"]);
            xpForEvent.Add(XpGrowEvent.star1, (int)(Double)eventCatalog["star1"]);
            xpForEvent.Add(XpGrowEvent.star2, (int)(Double)eventCatalog["star2"]);
            xpForEvent.Add(XpGrowEvent.star3, (int)(Double)eventCatalog["star3"]);
            xpForEvent.Add(XpGrowEvent.training_win, (int)(Double)eventCatalog["training_win"]);
            xpForEvent.Add(XpGrowEvent.fake_random_bot, (int)(Double)eventCatalog["fake_random_bot"]);

            if (castedLevelsData.Contains("guide_battles_experience"))
            {
                IList guideBattlesReward = (IList)castedLevelsData["guide_battles_experience"];
                guideBattlesExperience = new int[guideBattlesReward.Count];
                for (int i = 0; i < guideBattlesExperience.Length;i++ )
                {
                    guideBattlesExperience[i] = (int) (Double) guideBattlesReward[i];
                }
            }
        }
        #if UNITY_EDITOR
        catch(Exception er)
        #else
        catch
        #endif
        {
            Debug.LogError("LevelExpirience catalog load error");
            #if UNITY_EDITOR
             Debug.Log(er.Message);
            #endif
            return false;
        }
        return true;
    }

    public static int[] guideBattlesExperience;

    public static int GetWinXpCount(int enemyLevel)
    {
        if (!ChordComponent.isSystemStarted)
        {
            int checkedEnemyLevel = Mathf.Min(Mathf.Max(enemyLevel, PlayerData.preferences.level-3), PlayerData.preferences.level+3);
            return Mathf.RoundToInt(xpForEvent[XpGrowEvent.win] * (1f - 0.1f * (PlayerData.preferences.level - checkedEnemyLevel)));
        }
        return 0;
    }
}
