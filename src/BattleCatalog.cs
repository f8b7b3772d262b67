/*
 * Holds battle tuning values as static fields with built-in defaults, which LoadAllCatalog
 * overwrites from the decoded battle_parameters object. GoldOnWin and GoldOnLose take the current
 * player level and pick a reward per title from the loaded arrays. When no array was loaded they
 * fall back to fixed amounts. Other code reads the fields directly, so each value changes as soon
 * as loading assigns it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using Random = System.Random;

public class BattleCatalog
{
    public static int maxDurabilityLevels = 2;

	/// <summary>
	/// A default table of three chances; a load replaces it with an array as long as the server
	/// list, whatever that length is.
	/// </summary>
	public static float[] botWeaponRepairChance = new float[]{0.50f, 0.30f, 0.20f};

    public static float[] botShieldRepairChance = new float[]{0.50f, 0.30f, 0.20f};

    public static int GoldOnWin { get { return GetGoldOnWin(PlayerData.preferences.level); } }

    /// <summary>
    /// Clamps titleId to the last array slot: with rewards [100, 200, 300], title 5 reads index 2
    /// and gets 300. A null or empty array gives 1500.
    /// </summary>
    public static int GetGoldOnWin(int titleId)
    {
        if (goldOnWinPerTitle != null && goldOnWinPerTitle.Length > 0)
        {
            int currentIndex = Mathf.Min(titleId, goldOnWinPerTitle.Length - 1);
            return goldOnWinPerTitle[currentIndex];
        }
        return 1500;
    }
	public static int goldOnTrainingWin = 1000;
    public static int goldOnFakeBotWin = 1000;
    public static int[] goldOnWinPerTitle = null;

	public static int firstBattleHealth = 2600;

    public static int maxPlayerHealth = 15000;

    public static float turnTimerMax = 10;

    public static float maxWaitOnlineBattleTimer = 10;

    public static float botEqualSkillsChance = 0.75f;

    public static int matchmackingLevelDeviant = 1;

    public static int GoldOnLose { get { return GetGoldOnLose(PlayerData.preferences.level); } }

    /// <summary>
    /// Clamps the title the same way as GetGoldOnWin and gives 500 when no array is present.
    /// </summary>
    public static int GetGoldOnLose(int titleId)
    {
        if (goldOnLosePerTitle != null && goldOnLosePerTitle.Length > 0)
        {
            int currentIndex = Mathf.Min(titleId, goldOnLosePerTitle.Length - 1);
            return goldOnLosePerTitle[currentIndex];
        }
        else
        { 
            return 500; 
        }
    }
    public static int[] goldOnLosePerTitle = null;

    public static int trainingCampaignBotCrystalPrize = 0;

    public static float maxOpponentDisconnectWaitTime = 12;

    public static int minComboLimiter = 3;
    public static int maxComboLimiter = 5;

    public static int expForSuccessHit = 5;
    public static int expForSuccessBlock = 3;
    public static int expComboHit = 5;
    public static int expComboBlock = 3;

    public static float minimalTurnDelay = 1f;
    public static float maximalTurnDelay = 5f;
    public static int maxRoundsInBattle = 15;
    
    /// <summary>
    /// Fields are assigned in order as they are read. An exception partway, such as a missing
    /// required key, is caught and returns false, but fields assigned before it keep their new
    /// values and later fields keep their previous ones.
    /// </summary>
    public static bool LoadAllCatalog(object catalogData)
    {
        try
        {
            IDictionary battleParameters = (IDictionary)catalogData;
            // Numbers arrive boxed as double, so each is unboxed to double before narrowing; the
            // conversion to int truncates, so 2.9 becomes 2.
            maxDurabilityLevels = (int)(double)battleParameters["max_durability_level"];
            firstBattleHealth = (int)(double)battleParameters["training_bot_health"];
            maxPlayerHealth = (int)(double)battleParameters["max_player_health"];
            turnTimerMax = (float)(double)battleParameters["max_turn_time"];
            maxWaitOnlineBattleTimer = (float)(double)battleParameters["max_wait_matchmaking_time"];
            botEqualSkillsChance = (float)(double)battleParameters["bot_equal_skill_chance"];
            
            // Unlike the gold arrays below, these two lists are required; a missing key makes
            // reading its Count throw.
            IList botWeaponRepairChanceList = (IList)battleParameters["bot_weapon_repair_chance"];
			botWeaponRepairChance = new float[botWeaponRepairChanceList.Count];
			for (int i = 0 ; i < botWeaponRepairChanceList.Count ; i++)
			{
				botWeaponRepairChance[i] = (float)(double)botWeaponRepairChanceList[i];	
			}
			
			IList botShieldRepairChanceList = (IList)battleParameters["bot_shield_repair_chance"];
			botShieldRepairChance = new float[botShieldRepairChanceList.Count];
			for (int i = 0 ; i < botShieldRepairChanceList.Count ; i++)
			{
				botShieldRepairChance[i] = (float)(double)botShieldRepairChanceList[i];	
			}

            // Optional: when the key is absent the previous array stays. Before any load that
            // array is null, which makes the getters use their fixed fallbacks.
            if (battleParameters.Contains("gold_on_win"))
            {
                IList goldOnWinList = (IList)battleParameters["gold_on_win"];
                goldOnWinPerTitle = new int[goldOnWinList.Count];
                for (int i = 0; i < goldOnWinList.Count; i++)
                {
                    goldOnWinPerTitle[i] = (int)(double)goldOnWinList[i];
                }
            }

            if (battleParameters.Contains("gold_on_lose"))
            {
                IList goldOnLoseList = (IList)battleParameters["gold_on_lose"];
                goldOnLosePerTitle = new int[goldOnLoseList.Count];
                for (int i = 0; i < goldOnLoseList.Count; i++)
                {
                    goldOnLosePerTitle[i] = (int)(double)goldOnLoseList[i];
                }
            }

            matchmackingLevelDeviant = (int)(double)battleParameters["matchmaking_level_deviant"];
            goldOnTrainingWin = (int)(double)battleParameters["prize_gold_on_win_training"];
            trainingCampaignBotCrystalPrize = (int)(double)battleParameters["training_campaign_bot_prize"];
            maxOpponentDisconnectWaitTime = (float)(double)battleParameters["max_wait_opponent_time"];
            minComboLimiter = (int)(double)battleParameters["min_combo_limiter"];
            maxComboLimiter = (int)(double)battleParameters["max_combo_limiter"];
            expForSuccessHit = (int)(double)battleParameters["exp_for_success_hit"];
            expForSuccessBlock = (int)(double)battleParameters["exp_for_success_block"];
            expComboHit = (int)(double)battleParameters["exp_combo_hit"];
            expComboBlock = (int)(double)battleParameters["exp_combo_block"];

            // These three keys are optional and keep the current values when absent.
            if (battleParameters.Contains("min_turn_delay"))
            {
                minimalTurnDelay = (float)(double)battleParameters["min_turn_delay"];
            }
            if (battleParameters.Contains("max_turn_delay"))
            {
                maximalTurnDelay = (float)(double)battleParameters["max_turn_delay"];
            }
            if (battleParameters.Contains("max_rounds_in_battle"))
            {
                maxRoundsInBattle = (int)(double)battleParameters["max_rounds_in_battle"];
            }

            return true;
        }
        catch
        {

            Debug.LogError("BattleCatalog load error");
            return false;
        }
        
    }
}
