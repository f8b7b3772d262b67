/*
 * Loads the list of cosmetic skins with their upgrade costs and decides which skins the player has
 * unlocked. A skin is identified throughout by its position in catalog, and that same index keys
 * PlayerData.preferences.skinsInfo. It unlocks once the player has won at least once on each of
 * three monster map points derived from the index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static BaseFunctions;

public class SkinCatalog {
	/// <summary>
	/// Stays null until the first successful load.
	/// </summary>
	public static SkinCatalog[] catalog;

	public int skin;
	public int cost;
	public int secondsToUpgrade;
	public int crystalsToUpgrade;
	public int costType;

	public static bool LoadAllCatalog(object catalogData) {
		try {
			var newCatalog = new List<SkinCatalog>();
			var data = (IList)catalogData;
			for (int i = 0; i < data.Count; i++) {
				newCatalog.Add( GetSkin( (IDictionary)data[i] ) );
			}
			catalog = newCatalog.ToArray();
		} catch {
			Debug.LogError("Skin data mismatch");
			return false;
		}
		return true;
	}

	/// <summary>
	/// skin, upgrade_cost, seconds_to_upgrade and force_upgrade are required; a missing one throws
	/// and fails the whole load. cost_type is optional and stays 0.
	/// </summary>
	private static SkinCatalog GetSkin(IDictionary skinData) {
		SkinCatalog skin = new SkinCatalog();

		skin.skin = (int)(double)skinData["skin"];
		skin.cost = (int)(double)skinData["upgrade_cost"];
		skin.secondsToUpgrade = (int)(double)skinData["seconds_to_upgrade"];
        skin.crystalsToUpgrade = (int)(double)skinData["force_upgrade"];
        if( skinData.Contains("cost_type") )
        {
            skin.costType = (int)(double)skinData["cost_type"];
        }

		return skin;
	}

	/// <summary>
	/// Maps indices 0 to 9 to name texts. Any other index logs a warning and falls back to the text
	/// for index 0.
	/// </summary>
	public static string GetNameByIndex(int idx) {
		LocalizationEnum name = LocalizationEnum.SkinWood;

		switch (idx) {
		case 0:
			name = LocalizationEnum.SkinWood;
			break;
		case 1:
			name = LocalizationEnum.SkinBull;
			break;
		case 2:
			name = LocalizationEnum.SkinOrc;
			break;
		case 3:
			name = LocalizationEnum.SkinSkeleton;
			break;
		case 4:
			name = LocalizationEnum.SkinAnubis;
			break;
		case 5:
			name = LocalizationEnum.SkinLizard;
			break;
		case 6:
			name = LocalizationEnum.SkinStone;
			break;
		case 7:
			name = LocalizationEnum.SkinLich;
			break;
		case 8:
			name = LocalizationEnum.SkinEagle;
			break;
		case 9:
			name = LocalizationEnum.SkinSamurai;
			break;
		default:
			Debug.LogWarning ("Get Skin name warning: unknown index: " + idx);
			break;
		}
		return Localizations.GetString (name, 0);
	}

	/// <summary>
	/// Uses the same index range and fallback as GetNameByIndex, but for description texts.
	/// </summary>
	public static string GetDescriptionByIndex( int idx ) {
		LocalizationEnum name = LocalizationEnum.DescWood;

		switch (idx) {
		case 0:
			name = LocalizationEnum.DescWood;
			break;
		case 1:
			name = LocalizationEnum.DescBull;
			break;
		case 2:
			name = LocalizationEnum.DescOrc;
			break;
		case 3:
			name = LocalizationEnum.DescSkeleton;
			break;
		case 4:
			name = LocalizationEnum.DescAnubis;
			break;
		case 5:
			name = LocalizationEnum.DescLizard;
			break;
		case 6:
			name = LocalizationEnum.DescStone;
			break;
		case 7:
			name = LocalizationEnum.DescLich;
			break;
		case 8:
			name = LocalizationEnum.DescEagle;
			break;
		case 9:
			name = LocalizationEnum.DescSamurai;
			break;
		default:
			Debug.LogWarning ("Get Skin description warning: unknown index: " + idx);
			break;
		}
		return Localizations.GetString (name, 0);

	}

	/// <summary>
	/// Index n needs points Monster_(n+1)_0 to Monster_(n+1)_2, so index 2 needs Monster_3_0,
	/// Monster_3_1 and Monster_3_2. Index 0 instead needs Monster_0_0, Monster_1_0 and Monster_1_1.
	/// </summary>
	private static string[] GetMonsterPoints( int index ) {
		string[] monsterPoints = new string[] {
			"Monster_" + ( index + 1 ).ToString() + "_0",
			"Monster_" + ( index + 1 ).ToString() + "_1",
			"Monster_" + ( index + 1 ).ToString() + "_2",
		};
		if( index == 0 ) {
			monsterPoints[0] = "Monster_0_0";
			monsterPoints[1] = "Monster_1_0";
			monsterPoints[2] = "Monster_1_1";
		}
		return monsterPoints;
	}

	/// <summary>
	/// All three points must be in mapProgress with at least one win. The first point that fails
	/// returns false.
	/// </summary>
	public static bool IsItemAvailable( int index ) {
			var monsterPoints = GetMonsterPoints( index );
			for( int i = 0; i < 3; ++i ) {
					if( PlayerData.preferences.mapProgress.ContainsKey( monsterPoints[i] ) ) {
							if( PlayerData.preferences.mapProgress[monsterPoints[i]].winCount > 0 ) {
									continue;
							}
					}
					return false;
			}
			return true;
	}

	/// <summary>
	/// Uses each point id as a localization key and joins the three texts with commas.
	/// </summary>
	public static string GetNeedPoints( int index ) {
			
			var monsterPoints = GetMonsterPoints( index );

			return Localizations.GetString( monsterPoints[0], 0, true ) + ", " +
			       Localizations.GetString( monsterPoints[1], 0, true ) + ", " +
			       Localizations.GetString( monsterPoints[2], 0, true );
	}

	/// <summary>
	/// Returns the indices of skins that are missing from skinsInfo and already unlocked.
	/// </summary>
	public static List<int> GetAvailableSkinIds() {
		var availableIds = new List<int>();
		for (int i = 0; i < catalog.Length; i++) {
			if (!PlayerData.preferences.skinsInfo.ContainsKey(i) && IsItemAvailable(i)) {
				availableIds.Add(i);
			}
		}
		return availableIds;
	}
}
