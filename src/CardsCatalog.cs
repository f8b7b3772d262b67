/*
 * Parses the card catalog into a static array indexed by card id. Each card has a cost and an
 * ordered list of per-level parameters. LoadCatalog builds the array from the decoded JSON list
 * and replaces the old one only on success. SkillNameById maps a skill id to a key string prefixed
 * with "skills_".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using Random = System.Random;

public class CardsCatalog : MonoBehaviour
{
	public class CardParams
	{
		public int id;
		public int cost;
		public CardLevelParameter[] levels;
	}

	/// <summary>
	/// The position equals the card id. Ids missing from the data leave placeholder cards with cost
	/// 0 and null levels.
	/// </summary>
	public static CardParams[] cards = new CardParams[]{};

	public struct CardLevelParameter
	{
		public int upgradeCost;
		public int secondsToUpgrade;
		public int crystalsToUpgrade;
		public int unlockLevel;
		public string jsonParam;
		public int rageCost;
		public int costType;
	}

	public static bool LoadCatalog(object param)
	{
		List<CardParams> listCards = new List<CardParams>();
		try
		{
			IList paramList = (IList)param;
			foreach(IDictionary paramObj in paramList)
			{
				if (paramObj.Contains("id"))
				{
					int cardIndex = (int)(double)paramObj["id"];
					// Pads the list so that cardIndex is a valid position: with 2 cards loaded and
					// id 4 arriving, 3 blanks are added. A negative id throws and the whole load
					// fails.
					if ( cardIndex >=  listCards.Count)
					{
						for (int temp_i = 0, len = cardIndex-listCards.Count+1; temp_i < len; ++temp_i)
							listCards.Add(new CardParams());
					}

					// A repeated id replaces the earlier card rather than merging with it.
					listCards[cardIndex] = new CardParams();
					listCards[cardIndex].id = cardIndex;

					if (paramObj.Contains("cost"))
					{
						listCards[cardIndex].cost = (int)(double)paramObj["cost"];
					}
					if (paramObj.Contains("levels"))
					{
						List<CardLevelParameter> levelsList = new List<CardLevelParameter>();
						IList paramLevels = (IList)paramObj["levels"];
						foreach (IDictionary parameterObject in paramLevels)
						{
							// Keys absent from a level keep the struct defaults: 0 for numbers and
							// null for jsonParam.
							CardLevelParameter newLevel;
							newLevel = new CardLevelParameter();
							
							if (parameterObject.Contains("upgrade_cost"))
								newLevel.upgradeCost = (int)(double)parameterObject["upgrade_cost"];
							if (parameterObject.Contains("upgrade_time"))
								newLevel.secondsToUpgrade = (int)(double)parameterObject["upgrade_time"];
							if (parameterObject.Contains("unlock_level"))
								newLevel.unlockLevel = (int)(double)parameterObject["unlock_level"];
							if (parameterObject.Contains("crystals_cost"))
								newLevel.crystalsToUpgrade = (int)(double)parameterObject["crystals_cost"];
							if (parameterObject.Contains("params"))
								newLevel.jsonParam = (string)parameterObject["params"];
							if (parameterObject.Contains("rage_cost"))
								newLevel.rageCost = (int)(double)parameterObject["rage_cost"];
							if (parameterObject.Contains("cost_type"))
								newLevel.costType = (int)(double)parameterObject["cost_type"];

							levelsList.Add(newLevel);
						}
						listCards[cardIndex].levels = levelsList.ToArray();
					}
				}
			}

			// Records without an id are skipped. Any cast failure is caught below and keeps the
			// previous array.
			cards = listCards.ToArray();
		}
		catch
		{
			Debug.LogError("CardsCatalog catalog load error");
			return false;
		}
		
		return true;
	}

    /// <summary>
    /// An id that the switch does not cover returns just "skills_".
    /// </summary>
    public static string SkillNameById(int skill_id)
    {
        string res = string.Empty;
        switch (skill_id)
        {
		 case (int)SkillID.HEAL: res = "healing"; break;
         case (int)SkillID.LUNGE: res = "lunge"; break;
		 case (int)SkillID.FEINT: res = "feint"; break;
		 case (int)SkillID.CONTUSION: res = "contusion"; break;
		 case (int)SkillID.DEFENDER: res = "dual_shield"; break;
		 case (int)SkillID.BURN_RAGE: res = "burn_rage"; break;
		 case (int)SkillID.RAGE_BURST: res = "rage_burst"; break;
		 case (int)SkillID.BRAKE_DEFENCE: res = "brake_defence"; break;
		 case (int)SkillID.FINAL_HIT: res = "final_hit"; break;
		 case (int)SkillID.REFLECTION: res = "reflection"; break;
        }
        return "skills_" + res;
    }
}
