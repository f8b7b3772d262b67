/*
 * Holds the armor catalog as a static array that LoadAllCatalog rebuilds from decoded JSON records
 * through GetArmor, and answers lookups against it. An entry's itemLevel serves as the armor's id:
 * GetCatByArmorId, IsItemAvailable and GetAvailableArmorIds all compare it with ids taken from
 * PlayerData. IsItemAvailable combines the player's owned, non-upgrading armors with a map-step
 * gate, and GetAvailableArmorIds runs unowned entries through it. GetPropertiesDescription turns
 * one entry's properties JSON into display lines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class ArmorCatalog : BaseItemCatalog
{
	public int helmetSkin;
	public int defence;
	public int showDefence;
	public string properties; 
	public static ArmorCatalog[] catalog = new ArmorCatalog[]{};

	enum BodyPartID
	{
		HEAD,
		CHEST,
		BELLY,
		LEFT_LEG,
		RIGHT_LEG
	}
	
	/// <summary>
	/// Returns one line per decoded effect, in list order. An effect without a Name, or with a name
	/// not handled below, leaves its slot null, so the array always has the same length as the JSON
	/// list.
	/// </summary>
	public string[] GetPropertiesDescription()
	{
		if (!string.IsNullOrEmpty(properties))
		{
			IList info = MiniJSON_dortador.jsonDecode(properties) as IList;
			string[] resultString = new string[info.Count];
			for (int i = 0 ; i < info.Count ; i++)
			{
				IDictionary effect = info[i] as IDictionary;
				if (effect.Contains("Name"))
				{
					string property_name = effect["Name"] as string;
					if (property_name == "ZoneDefence")
					{
						// ChangeValue is a fraction shown as a rounded, unsigned percentage, so
						// 0.15 and -0.15 both give "+15% ". The body-part label is appended after
						// it; zone 0 (HEAD) or any unlisted number leaves only the percentage.
						resultString[i] = "+" + Mathf.Abs(Mathf.Round((float)(double)effect["ChangeValue"] * 100)) + "% ";
						int modified_zone = (int)(double)effect["ModifiedZone"]; 
						if (modified_zone == (int)BodyPartID.BELLY)
						{
							resultString[i] += Localizations.GetString(LocalizationEnum.key_bodypart_15);
						}
						else if (modified_zone == (int)BodyPartID.LEFT_LEG)
						{
							resultString[i] += Localizations.GetString(LocalizationEnum.key_bodypart_14);
						}
						else if (modified_zone == (int)BodyPartID.RIGHT_LEG)
						{
							resultString[i] += Localizations.GetString(LocalizationEnum.key_bodypart_17);
						}
						else if (modified_zone == (int)BodyPartID.CHEST)
						{
							resultString[i] += Localizations.GetString(LocalizationEnum.key_bodypart_16);
						}
					}
					if (property_name == "DamageToSwordDurability")
					{
						resultString[i] = Localizations.GetString(LocalizationEnum.key_pc_sword_damaged_less);
					}
					if (property_name == "Heal")
					{
						// The healing amount is truncated, not rounded: a ChangeValue of 12.9
						// shows as "+12 ".
						resultString[i] = "+" + (int)(double)effect["ChangeValue"] + " ";
						resultString[i] += Localizations.GetString(LocalizationEnum.key_shop000798);
					}
					if (property_name == "AdditionalGold")
					{
						resultString[i] = "+" + Mathf.Round((float)(double)effect["ChangeValue"] * 100) + "% ";
						resultString[i] += Localizations.GetString(LocalizationEnum.key_shop000831);
					}
					if (property_name == "AdditionalExp")
					{
						resultString[i] = "+" + Mathf.Round((float)(double)effect["ChangeValue"] * 100) + "% ";
						resultString[i] += Localizations.GetString(LocalizationEnum.key_shop000830);
					}
					if (property_name == "SwordRepairAbility")
					{
						resultString[i] = Localizations.GetString(LocalizationEnum.key_shop001066);
					}
					if (property_name == "ShieldRepairAbility")
					{
						resultString[i] = Localizations.GetString(LocalizationEnum.key_shop000951);
					}
				}
			}
			return resultString;
		}
		else
		{
			return new string[]{};
		}
	}
	
	/// <summary>
	/// Builds the full list first and swaps it in only at the end. Any exception from a malformed
	/// record or a non-list argument is caught and logged, leaves the previous catalog in place,
	/// and gives false.
	/// </summary>
	public static bool LoadAllCatalog(object catalogData)
	{
		try
		{
			List<ArmorCatalog> catalogContent = new List<ArmorCatalog>();
			IList catalogList = (IList)catalogData;
			
			for (int i = 0; i < catalogList.Count; i++)
			{
				catalogContent.Add(GetArmor((IDictionary)catalogList[i]));
			}
			
			catalog = catalogContent.ToArray();
		}
		catch
		{
			Debug.LogError("Armor data mismatch");
			return false;
		}
		
		return true;
	}

    /// <summary>
    /// Returns the index of the first entry whose itemLevel equals armor_id. When nothing matches
    /// the result is 0, which looks the same as a match at the first entry.
    /// </summary>
    public static int GetCatByArmorId(int armor_id){
        int res = 0;
        for(int i = 0;i<catalog.Length;i++){
            if(catalog[i].itemLevel == armor_id){
                res = i;
                break;
            }
        }
        return res;
    }

    private static ArmorCatalog GetShield(string jsonArmorData)
    {
        return GetArmor(MiniJSON_dortador.jsonDecode(jsonArmorData) as IDictionary);
    }

    /// <summary>
    /// The first seven fields are unboxed straight from the record, so a missing or non-double
    /// value throws and LoadAllCatalog reports failure. The last four go through the Catalogs
    /// helpers and fall back to defaults when their key is absent.
    /// </summary>
    private static ArmorCatalog GetArmor(IDictionary armorData)
    {
        return new ArmorCatalog
        {
            itemLevel = (int)(double)armorData["item_level"],
            defence = (int)(double)armorData["defence"],
            upgradeCost = (int)(double)armorData["upgrade_cost"],
            secondsToUpgrade = (int)(double)armorData["seconds_to_upgrade"],
            skin = (int)(double)armorData["skin"],
            helmetSkin = (int)(double)armorData["helmet_skin"],
            showDefence = (int)(double)armorData["show_defence"],
            properties = Catalogs.GetStringField(armorData, "properties"),
            requiredStep = Catalogs.GetIntField(armorData, "required_step"),
            canOpenOverStep = Catalogs.GetBoolField(armorData, "can_open_over_step"),
            crystalsToUpgrade = Catalogs.GetIntField(armorData, "crystals_cost")
        };
    }

    /// <summary>
    /// An entry is available when its index is at most one past the highest catalog index the
    /// player has reached, and the map-step gate below does not block it.
    /// </summary>
    public static bool IsItemAvailable(int index)
    {
        int maxLevelIndex = 0;
        foreach (KeyValuePair<int, InventoryHelper.ItemInfo> pair in PlayerData.preferences.armorsInfo)
        {
            if (!pair.Value.is_upgrading)
            {
                int catalogIndex = 0;
                for (; catalogIndex < ArmorCatalog.catalog.Length; catalogIndex++)
                {
                    if (pair.Value.id == catalog[catalogIndex].itemLevel)
                    {
                        break;
                    }
                }
                // Each full block of upgradesPerItem levels beyond level 1 counts as one more
                // catalog step. With upgradesPerItem 4, an armor at index 2 and level 5 reaches 2
                // + 4/4 = 3, so indices up to 4 pass the final check.
                if (catalogIndex + (pair.Value.level - 1) / MainCatalog.upgradesPerItem > maxLevelIndex)
                {
                    maxLevelIndex = catalogIndex + (pair.Value.level - 1) / MainCatalog.upgradesPerItem;
                }
            }
        }
        bool isStepTooBig = false;
        // The gate applies only when a map point named for the previous player level exists. The
        // entry is then blocked while that point's actualMapStep is not greater than the entry's
        // requiredStep.
        if (MapCatalog.IsMapPointExist("Master_" + (PlayerData.preferences.level - 1)))
        {
            if (MapCatalog.GetPoint("Master_" + (PlayerData.preferences.level - 1)).actualMapStep <= ArmorCatalog.catalog[index].requiredStep)
            {
                isStepTooBig = true;
            }
            else
            {
                isStepTooBig = false;
            }
        }
        else
        {
            isStepTooBig = false;
        }
        if (index - 1 <= maxLevelIndex && !isStepTooBig)
        {
            return true;
        }
        return false;
    }

    public static List<int> GetAvailableArmorIds()
    {
        List<int> resultList = new List<int>();
        for (int i = 0; i < catalog.Length; i++)
        {
            if (!PlayerData.preferences.armorsInfo.ContainsKey(catalog[i].itemLevel) && IsItemAvailable(i))
                resultList.Add(catalog[i].itemLevel);
        }
        return resultList;
    }
}
