/*
 * Loads the shield list from server data into the static catalog array and derives what the UI
 * shows about each shield. A shield's position in the array is the index that availability checks
 * use, while itemLevel is the id under which owned shields are stored in
 * PlayerData.preferences.shieldsInfo. IsItemAvailable combines the player's owned, non-upgrading
 * shields with the map step of the player's last lord point, and GetAvailableShieldsIds applies
 * that check to every shield the player does not yet own.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static BaseFunctions;

public class ShieldCatalog : BaseItemCatalog
{
	public int durabilityPerState;
	public int showDefence;
	public int[] defence = new int[3];
	public string properties = string.Empty;

	/// <summary>
	/// Stays empty until the first successful load, which replaces the whole array.
	/// </summary>
	public static ShieldCatalog[] catalog = new ShieldCatalog[0];
	
	/// <summary>
	/// properties holds a JSON array of objects, each with a Name. Each entry becomes one line:
	/// ZoneDefence turns an IncreaseValue of 0.15 into "+15% " followed by the text for zones 0 to
	/// 3, and Heal truncates ChangeValue to a whole number. An entry with an unknown or missing
	/// Name leaves a null slot at its position.
	/// </summary>
	public string[] GetPropertiesDescription()
	{
		if (!string.IsNullOrEmpty(properties))
		{

		IList items = (IList)MiniJSON_dortador.jsonDecode(properties);
		string[] returnStrings = new string[items.Count];
		for (int i = 0; i < items.Count; ++i)
		{
			IDictionary item = (IDictionary)items[i];
			if (item.Contains("Name"))
			{
				string name = (string)item["Name"];
				if (name == "ZoneDefence")
				{
					returnStrings[i] = "+" + Mathf.Round((float)(double)item["IncreaseValue"] * 100).ToString() + "% ";
					int zoneId = (int)(double)item["ModifiedZone"];
					if (zoneId == 0)
					{
						returnStrings[i] += Localizations.GetString(LocalizationEnum.DefenceHeadProperties, 0);
					}
					else if (zoneId == 1)
					{
						returnStrings[i] += Localizations.GetString(LocalizationEnum.DefenceChestProperties, 0);
					}
					else if (zoneId == 2)
					{
						returnStrings[i] += Localizations.GetString(LocalizationEnum.DefenceStomachProperties, 0);
					}
					else if (zoneId == 3)
					{
						returnStrings[i] += Localizations.GetString(LocalizationEnum.DefenceLegsProperties, 0);
					}
				}
				if (name == "Durability")
				{
					returnStrings[i] = Localizations.GetString(LocalizationEnum.ShieldIncreasedDurabilityProperties, 0);
				}
				if (name == "DamageToSwordDurability")
				{
					returnStrings[i] = Localizations.GetString(LocalizationEnum.DamageToSwordProperties, 0);
				}
				if (name == "RepairAbility")
				{
					returnStrings[i] = Localizations.GetString(LocalizationEnum.ShieldRepairProperties, 0);
				}
				if (name == "Heal")
				{
					returnStrings[i] = "+" + ((int)(double)item["ChangeValue"]).ToString() + " ";
					returnStrings[i] += Localizations.GetString(LocalizationEnum.ShieldHealProperties, 0);
				}
			}
		}
		return returnStrings;
		}
		return new string[]{};
	}

	/// <summary>
	/// Name texts sit at consecutive localization ids, starting at _953 and offset by the shield
	/// id.
	/// </summary>
	public static string GetName(int shieldId = 0)
	{
		return Localizations.GetString((LocalizationEnum)((int)LocalizationEnum.ShieldSkin0 + shieldId), 0);
	}

	public static bool LoadAllCatalog(object catalogData) {
		try {
			var newCatalog = new List<ShieldCatalog>();
			var data = (IList)catalogData;
			for (int i = 0; i < data.Count; i++) {
				newCatalog.Add( GetShield( (IDictionary)data[i] ) );
			}
			catalog = newCatalog.ToArray();
		} catch {
			Debug.LogError("Shields catalog mismatch");
			return false;
		}
		return true;
	}

    /// <summary>
    /// Returns the array position of the shield with this itemLevel. When nothing matches it
    /// returns 0, the same value as a match at the first position.
    /// </summary>
    public static int GetCatByShieldId(int shield_id)
    {
        var res = 0;
        for (int i = 0; i < catalog.Length; i++)
        {
            if (catalog[i].itemLevel == shield_id)
            {
                res = i;
                break;
            }
        }

        return res;
    }

	private static ShieldCatalog GetShield(string jsonShieldData ) {
		return GetShield( (IDictionary)MiniJSON_dortador.jsonDecode(jsonShieldData) );
	}

	/// <summary>
	/// Required fields are unboxed directly, so a missing or non-numeric one throws, and
	/// LoadAllCatalog turns that into a failed load. Only properties, required_step,
	/// can_open_over_step and crystals_cost fall back to defaults.
	/// </summary>
	private static ShieldCatalog GetShield( IDictionary shieldData ) {

		ShieldCatalog shield = new ShieldCatalog();
		shield.itemLevel = (int)(double)shieldData["item_level"];
		IList defencies = (IList)shieldData["defence"];
		shield.defence = new int[defencies.Count];
		for( int i = 0; i < defencies.Count; ++i ) {
			shield.defence[i] = (int)(double)defencies[i];
		}
		shield.durabilityPerState = (int)(double)shieldData["durability_per_state"];

		shield.upgradeCost = (int)(double)shieldData["upgrade_cost"];
		shield.secondsToUpgrade = (int)(double)shieldData["seconds_to_upgrade"];

		shield.skin = (int)(double)shieldData["skin_number"];
		shield.showDefence = (int)(double)shieldData["show_defence"];
		
		shield.properties = Catalogs.GetStringField(shieldData, "properties", string.Empty);
        shield.requiredStep = Catalogs.GetIntField(shieldData, "required_step", 0);
        shield.canOpenOverStep = Catalogs.GetBoolField(shieldData, "can_open_over_step", false);
		shield.crystalsToUpgrade = Catalogs.GetIntField(shieldData, "crystals_cost", 0);

		return shield;
	}
	/// <summary>
	/// Each owned shield that is not upgrading contributes its catalog position plus (level - 1) /
	/// upgradesPerItem, and the highest such value wins. For example, a shield at position 2 and
	/// level 7, with upgradesPerItem at 3, gives 2 + 2 = 4, which opens positions up to 5. Even
	/// then, the shield stays closed while the Master point one below the player's level has an
	/// actualMapStep no greater than its requiredStep.
	/// </summary>
	public static bool IsItemAvailable(int index)
    {
        int maxLevelWithoutMapStep = 0;
        foreach (KeyValuePair<int, InventoryHelper.ItemInfo> kvp in PlayerData.preferences.shieldsInfo)
        {
            if (kvp.Value.is_upgrading == false)
            {
                int numberOfItemsForLevel = 0;
                while (numberOfItemsForLevel < catalog.Length)
                {
                    if (kvp.Value.id == catalog[numberOfItemsForLevel].itemLevel)
                    {
                        break;
                    }
                    else
                    {
                        numberOfItemsForLevel++;
                    }
                }
                if (numberOfItemsForLevel + (kvp.Value.level - 1) / MainCatalog.upgradesPerItem > maxLevelWithoutMapStep)
                {
                    maxLevelWithoutMapStep = numberOfItemsForLevel + (kvp.Value.level - 1) / MainCatalog.upgradesPerItem;
                }
            }
        }

        bool mapStepIsSmaller = false;
        if (MapCatalog.IsMapPointExist("Master_" + (PlayerData.preferences.level - 1).ToString()))
        {
            mapStepIsSmaller = MapCatalog.GetPoint("Master_" + (PlayerData.preferences.level - 1).ToString()).actualMapStep <=
                      catalog[index].requiredStep;
        }
        
        return (((index - 1) <= maxLevelWithoutMapStep ) && !mapStepIsSmaller);
	}

	/// <summary>
	/// Returns itemLevel ids, not positions, for shields that are missing from shieldsInfo and pass
	/// IsItemAvailable.
	/// </summary>
	public static List<int> GetAvailableShieldsIds() { 
		var availableIds = new List<int>();
		for (int i = 0; i < catalog.Length; i++) {
			if (!PlayerData.preferences.shieldsInfo.ContainsKey(catalog[i].itemLevel) && IsItemAvailable(i)) {
				availableIds.Add(catalog[i].itemLevel);
			}
		}
		return availableIds;
	}
}
