/*
 * Loads the weapon list from server data into the static catalog array, describes each weapon's
 * special properties, and works out which weapons the player may acquire next. A weapon's array
 * position is the index IsItemAvailable works with, and itemLevel is the key of
 * PlayerData.preferences.weaponsInfo. Availability depends on how far the player's owned,
 * non-upgrading weapons reach through the list and on the map step of the Master point one below
 * the player's level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static BaseFunctions;

public class WeaponCatalog : BaseItemCatalog
{
	public int durabilityPerState;
	public int showDamage;

	public int[] damage = new int[3];
	public string properties = string.Empty;

	/// <summary>
	/// Stays empty until the first successful load, which swaps in a whole new array.
	/// </summary>
	public static WeaponCatalog[] catalog = new WeaponCatalog[0];

	/// <summary>
	/// properties is a JSON array of named entries. ZoneDamage scales IncreaseValue into a rounded
	/// percentage, so 0.2 becomes "+20% ", and adds a text for zones 0 to 3. DamageOverShield shows
	/// IncreaseValue as a truncated whole number instead. Entries with no Name or an unrecognized
	/// Name leave null at their position.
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
					if (name == "ZoneDamage")
					{
						returnStrings[i] = "+" + Mathf.Round((float)(double)item["IncreaseValue"] * 100).ToString() + "% ";
						int zoneId = (int)(double)item["ModifiedZone"];
						if (zoneId == 0)
						{
							returnStrings[i] +=  Localizations.GetString(LocalizationEnum.DamageToHeadProperties, 0);
						}
						else if (zoneId == 1)
						{
							returnStrings[i] +=  Localizations.GetString(LocalizationEnum.DamageToChestProperties, 0);
						}
						else if (zoneId == 2)
						{
							returnStrings[i] +=  Localizations.GetString(LocalizationEnum.DamageToStomachProperties, 0);
						}
						else if (zoneId == 3)
						{
							returnStrings[i] +=  Localizations.GetString(LocalizationEnum.DamageToLegsProperties, 0);
						}
					}
					if (name == "Durability")
					{
						returnStrings[i] = Localizations.GetString(LocalizationEnum.WeaponIncreasedDurabilityProperties, 0);
					}
					if (name == "DamageOverShield")
					{
						returnStrings[i] = "+" + ((int)(double)item["IncreaseValue"]).ToString() + " ";
						returnStrings[i] += Localizations.GetString(LocalizationEnum.WeaponDamageOverShieldProperties, 0);
					}
					if (name == "DamageToShieldDurability")
					{
						returnStrings[i] = Localizations.GetString(LocalizationEnum.WeaponDamageShieldDurabilityProperties, 0);
					}
					if (name == "RepairAbility")
					{
						returnStrings[i] = Localizations.GetString(LocalizationEnum.WeaponRepairProperties, 0);
					}
				}
			}
			return returnStrings;
		}
		return new string[]{};
	}

	/// <summary>
	/// Weapon names sit at consecutive localization ids, starting at _1175 and offset by weaponId.
	/// </summary>
	public static string GetName(int weaponId = 0)
	{
		return Localizations.GetString((LocalizationEnum)((int)LocalizationEnum.WeaponSkin0 + weaponId), 0);
	}

	/// <summary>
	/// Returns the array position of the weapon with this itemLevel, or 0 when none matches, which
	/// cannot be told apart from the first entry.
	/// </summary>
	public static int GetCatByWeaponId(int weapon_id) {
        var res = 0;
        for (int i = 0; i < catalog.Length; i++) {
            if (catalog[i].itemLevel == weapon_id)
            {
                res = i;
                break;
            }
        }

        return res;
    }

    /// <summary>
    /// Any parse failure leaves the previous catalog in place and returns false.
    /// </summary>
    public static bool LoadAllCatalog( object catalogData ) {
		try {
			var newCatalog = new List<WeaponCatalog>();
			var data = (IList)catalogData;
			for( int i = 0; i < data.Count; i++ ) {
				newCatalog.Add( GetWeapon((IDictionary)data[i]) );
			}
			catalog = newCatalog.ToArray();
		} catch {
			Debug.LogError("Weapon type mismatch");
			return false;
		}
		return true;
	}

	private static WeaponCatalog GetWeapon( string jsonWeaponData ) {
		return GetWeapon( (IDictionary)MiniJSON_dortador.jsonDecode(jsonWeaponData) );
	}

	/// <summary>
	/// The damage array takes its length from the JSON list. Required numeric fields throw when
	/// absent, while the Catalogs helpers supply defaults for the optional fields.
	/// </summary>
	private static WeaponCatalog GetWeapon(IDictionary weaponData) {

		WeaponCatalog weapon = new WeaponCatalog();
		weapon.itemLevel = (int)(double)weaponData["item_level"];
		IList damages = (IList)weaponData["damage"];
		weapon.damage = new int[damages.Count];
		for( int i = 0; i < damages.Count; ++i ) {
			weapon.damage[i] = (int)(double)damages[i];
		}
		weapon.durabilityPerState = (int)(double)weaponData["durability_per_state"];

		weapon.upgradeCost = (int)(double)weaponData["upgrade_cost"];
		weapon.secondsToUpgrade = (int)(double)weaponData["seconds_to_upgrade"];

		weapon.skin = (int)(double)weaponData["skin_number"];
		weapon.showDamage = (int)(double)weaponData["show_damage"];
		weapon.properties = Catalogs.GetStringField(weaponData, "properties", string.Empty);
        weapon.requiredStep = Catalogs.GetIntField(weaponData, "required_step", 0);
        weapon.canOpenOverStep = Catalogs.GetBoolField(weaponData, "can_open_over_step", false);
		weapon.crystalsToUpgrade = Catalogs.GetIntField(weaponData, "crystals_cost", 0);
		return weapon;
	}

	/// <summary>
	/// Reach is the largest value of catalog position plus (level - 1) / upgradesPerItem over owned
	/// weapons that are not upgrading. An owned id missing from the catalog counts as position
	/// catalog.Length. For example, position 1 at level 4, with upgradesPerItem at 3, gives 2, so
	/// positions up to 3 pass. The weapon is still refused when that Master point exists and its
	/// actualMapStep is at or below the weapon's requiredStep.
	/// </summary>
	public static bool IsItemAvailable(int index)
    {
        
        int maxLevelWithoutMapStep = 0;
        foreach (KeyValuePair<int, InventoryHelper.ItemInfo> kvp in PlayerData.preferences.weaponsInfo)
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
	/// Returns itemLevel ids of weapons that are missing from weaponsInfo and pass IsItemAvailable,
	/// in catalog order.
	/// </summary>
	public static List<int> GetAvailableWeaponIds() { 
		var availableIds = new List<int>();
		for (int i = 0; i < catalog.Length; i++) {
			if (!PlayerData.preferences.weaponsInfo.ContainsKey(catalog[i].itemLevel) && IsItemAvailable(i)) {
				availableIds.Add(catalog[i].itemLevel);
			}
		}
		return availableIds;
	}
}
