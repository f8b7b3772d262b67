using System.Collections.Generic;
using System;

using System.Collections;

using UnityEngine;

#if UNITY_WSA
#endif
#if UNITY_MOBILE

#endif
public class ClanCatalog
{
    public static int clanCreationCrystallCost = 1000;
    public static int minimalClanCreationTitle = 4;
    public static int maxAttackBonus = 0;
    public static int maxDefenceBonus = 0;
    public static int maxBattlesBonus = 0;
    public static int defaultBattlesBonus = 0;
    public static int lifeRequestDelay = 180;
    public static int maxMembersCount = 30;
    public static int[] pointsPenalty;
    public static int[] rankPointsTier;
    public static int[] giftLivesCount;
    public static List<List<int>> rankTable = new List<List<int>>();

    public static bool LoadAllCatalog(object catalogData)
    {
        try
        {
            IDictionary castedCatalog = (IDictionary)catalogData;
            clanCreationCrystallCost = Catalogs.GetIntField(castedCatalog, "create_crystal_cost", 1000);
            minimalClanCreationTitle = Catalogs.GetIntField(castedCatalog, "minimal_title", 4);

            maxAttackBonus = Catalogs.GetIntField(castedCatalog, "max_attack_bonus", 0);
            maxDefenceBonus = Catalogs.GetIntField(castedCatalog, "max_defence_bonus", 0);
            maxBattlesBonus = Catalogs.GetIntField(castedCatalog, "max_battles_bonus", 0);
            defaultBattlesBonus = Catalogs.GetIntField(castedCatalog, "default_battles_bonus", 0);
            lifeRequestDelay = Catalogs.GetIntField(castedCatalog, "life_request_delay", 0 );
            maxMembersCount = Catalogs.GetIntField(castedCatalog, "max_members_in_clan", 0);

            if (castedCatalog.Contains("rank_points_per_rank"))
            {
                rankTable = new List<List<int>>();
                IList levelsCatalog = (IList)castedCatalog["rank_points_per_rank"];
                for (int i = 0; i < levelsCatalog.Count; i++)
                {
                    IList level = (IList)levelsCatalog[i];
                    rankTable.Add(new List<int>());
                    
                    for (int j = 0; j < level.Count; j++)
                    {
                        rankTable[i].Add((int)(Double)level[j]);
                    }
                }
            }
            
            if (castedCatalog.Contains("points_penalty_per_day_in_league"))
            {
                IList penaltyPerDay = (IList)castedCatalog["points_penalty_per_day_in_league"];
                pointsPenalty = new int[penaltyPerDay.Count];
                for (int i = 0; i < penaltyPerDay.Count;i++ )
                {
                    pointsPenalty[i] = (int)(Double)penaltyPerDay[i];
                    
                }
            }
            else
            {
                pointsPenalty = new int[]{ 0, 10, 20, 30};
            }

            if (castedCatalog.Contains("rank_points_tier"))
            {
                IList rankPointsTierCatalog = (IList)castedCatalog["rank_points_tier"];
                rankPointsTier = new int[rankPointsTierCatalog.Count];
                for (int i = 0; i < rankPointsTierCatalog.Count;i++ )
                {
                    rankPointsTier[i] = (int)(Double)rankPointsTierCatalog[i];
                }
            }
            else
            {
                rankPointsTier = new int[]{0, 100, 200, 300, 400, 500};    
            }
            
            if (castedCatalog.Contains("gift_lives_count"))
            {
                IList giftLivesCountCatalog = (IList)castedCatalog["gift_lives_count"];
                giftLivesCount = new int[giftLivesCountCatalog.Count];
                for (int i = 0; i < giftLivesCountCatalog.Count; i++)
                {
                    giftLivesCount[i] = (int)(Double)giftLivesCountCatalog[i];
                }
            }
            else
            {
                giftLivesCount = new int[] {3, 5, 7, 10};
            }

        }
        catch (Exception er)
        {
            Debug.LogError("ClanCatalog load error");
            Debug.Log(er.Message);
            return false;
        }
        return true;
    }
}
