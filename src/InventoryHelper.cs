/*
 * Keeps the player's weapon, shield, armor, skill and skin upgrade state in step with the server,
 * and prices speeding up a timed upgrade in crystals. Each server call decodes the JSON reply.
 * ParseItemsAndSkillsData then rebuilds the per-type ItemInfo dictionaries in
 * PlayerData.preferences and passes any finished upgrades in "upgrade_info" to EquipNewInventory.
 * That method equips higher-tier items, queues notifications, cancels local pushes and refreshes
 * the player model and shop layers. Starting a timed upgrade schedules a local push keyed by
 * GetUpgradeLabel and GetRequestCode, so completion can cancel the same push. ItemInfo.CheckTimer
 * counts down locally and asks for a fresh sync when it reaches zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InventoryHelper
{
	/// <summary>
	/// Server API method names passed to ConnectionManager.CallServerApi.
	/// </summary>
	private const string UPGRADE_ITEM = "upgrade_item";
	private const string UPGRADE_SKILL = "upgrade_skill";
	private const string BUY_SKIN = "buy_skin";
	
	private const string SPEED_UP_ITEM = "speed_up_item_upgrade";
	private const string SPEED_UP_SKILL = "speed_up_skill_upgrade";
	private const string SPEED_UP_SKIN = "speed_up_skin_upgrade";
	
	/// <summary>
	/// Seconds in a minute, hour, day and week; these are the band edges used by the crystal price
	/// interpolation below.
	/// </summary>
	private const float minute = 60.0f;
	private const float hour = 3600.0f;
	private const float day = 86400.0f;
	private const float week = 604800.0f;
	
	/// <summary>
	/// 25 entries, each index from 0 to 24 appearing exactly once.
	/// </summary>
	public static int[] items_layout = new int[]
	{
		0, 13, 14, 15, 16, 17, 18,
		1, 2, 3, 4, 5, 6,
		10, 11, 12, 7, 8, 9,
		19, 20, 21, 22, 23, 24
	};
	
	public static int weaponBaseDamage = 2000;
	private static float baseDamageLevelStep = 0.05f;
	/// <summary>
	/// Damage grows by 5% of the base for each level above 1: level 1 gives 2000, level 3 gives
	/// 2000 + round(2000 * 0.10) = 2200, and level 0 would give 1900.
	/// </summary>
	public static int GetBaseWeaponDamage(int level = 1)
	{
		return weaponBaseDamage + Mathf.RoundToInt(weaponBaseDamage * (baseDamageLevelStep * (level - 1)));
	}

	public static int GetWeaponDurabilityStates()
	{
		return 3;   
	}
	
	public static int GetShieldDurabilityStates()
	{
		return 3;
	}
	
	/// <summary>
	/// When a skin is equipped (equippedSkin above -1), it resets all four slots to the model type
	/// matching isMale. It then restores each slot's skin number and color from the catalog entries
	/// of the currently equipped weapon, shield and armor. The helmet uses the armor entry's
	/// helmetSkin. Returns true only when a skin was actually removed, so callers can OR the result
	/// into a change flag.
	/// </summary>
	public static bool UnEquipSkin()
	{
		if(PlayerData.preferences.equippedSkin > -1)
		{
			if (PlayerData.preferences.isMale == 1) 
			{
				PlayerData.preferences.skins.armorSkin.modelType = ModelType.Man;				
				PlayerData.preferences.skins.helmetSkin.modelType = ModelType.Man;	
				PlayerData.preferences.skins.shieldSkin.modelType = ModelType.Man;	
				PlayerData.preferences.skins.weaponSkin.modelType = ModelType.Man;	
			}
			else
			{
				PlayerData.preferences.skins.armorSkin.modelType = ModelType.Woman;
				PlayerData.preferences.skins.helmetSkin.modelType = ModelType.Woman;	
				PlayerData.preferences.skins.shieldSkin.modelType = ModelType.Woman;	
				PlayerData.preferences.skins.weaponSkin.modelType = ModelType.Woman;	
			}
			
			PlayerData.preferences.skins.weaponSkin.skinNumber = WeaponCatalog.catalog[PlayerData.preferences.equippedWeapon].skin;
			PlayerData.preferences.skins.weaponSkin.skinColor = EquipmentMenu.GetItemColor(EquipmentMenu.ShopItemType.Weapon, PlayerData.preferences.equippedWeapon);
			
			PlayerData.preferences.skins.shieldSkin.skinNumber = ShieldCatalog.catalog[PlayerData.preferences.equippedShield].skin;
			PlayerData.preferences.skins.shieldSkin.skinColor = EquipmentMenu.GetItemColor(EquipmentMenu.ShopItemType.Shield, PlayerData.preferences.equippedShield);
			
			PlayerData.preferences.skins.armorSkin.skinNumber = ArmorCatalog.catalog[PlayerData.preferences.equippedArmor].skin;
			PlayerData.preferences.skins.helmetSkin.skinNumber = ArmorCatalog.catalog[PlayerData.preferences.equippedArmor].helmetSkin;
			
			PlayerData.preferences.skins.armorSkin.skinColor = EquipmentMenu.GetItemColor(EquipmentMenu.ShopItemType.Armor, PlayerData.preferences.equippedArmor);
			PlayerData.preferences.skins.helmetSkin.skinColor = EquipmentMenu.GetItemColor(EquipmentMenu.ShopItemType.Armor, PlayerData.preferences.equippedArmor);

			// -1 is the "no skin" marker that the check above tests for; it is set only after
			// every slot has been rebuilt from the catalogs.
			PlayerData.preferences.equippedSkin = -1;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Applies a list of finished upgrades, with item types 0 to 4 meaning weapon, shield, armor,
	/// skill and skin. The "Changed" flags mean the visible player model must be rebuilt. The
	/// "Updated" flags mean that type's shop UI must be refreshed. Both sets are acted on only
	/// after the whole list has been processed, so several upgrades cause a single rebuild.
	/// </summary>
	public static void EquipNewInventory(IList upgradeItemsInfo)
	{
		bool isWeaponChanged = false;
		bool isShieldChanged = false;
		bool isArmorChanged = false;
		bool isSkinChanged   = false;

		bool isWeaponUpdated = false;
		bool isShieldUpdated = false;
		bool isArmorUpdated = false;
		bool isSkillUpdated = false;
		bool isSkinUpdated = false;
		
		foreach (IDictionary dict in upgradeItemsInfo)
		{
			if(dict.Contains("item_type") && dict.Contains("item_id"))
			{
				// JSON numbers arrive as double, so they are unboxed as double before the int
				// cast. Entries missing either key are skipped entirely, including the push cancel
				// below.
				int itemType = (int)((double)dict["item_type"]);
				int itemId = (int)((double)dict["item_id"]);
				
				Debug.Log("upgrade item id: " + itemId + ";  type: " + itemType);
				switch(itemType)
				{
				case 0: //weapon
					isWeaponUpdated = true;
					EquipmentData edSword = EquipmentData.DataForSword(itemId);
					// Only an item with a higher catalog index than the equipped one is put on;
					// for example, equipped 3 and finished 5 equips 5 and resets durability to 0.
					// A lower or equal index only refreshes the equipped composition.
					if(edSword.catalogIndex > PlayerData.preferences.equippedWeapon)
					{
						// Removes any skin before equipping the new weapon. The result is ORed
						// into isArmorChanged, so the armor effect plays when a skin came off.
						isArmorChanged |= UnEquipSkin();
						edSword.skinColor = EquipmentMenu.GetItemColor(EquipmentMenu.ShopItemType.Weapon, PlayerData.preferences.equippedWeapon);
						PlayerData.preferences.EquipSkin(edSword);
						PlayerData.preferences.weaponDurabilityLevel = 0;
						isWeaponChanged = true;
					}
					else
					{
						PlayerData.OnWeaponCompositionUpdate();
					}
					InGameNotifications.AddToQueue(InGameNotifications.Type.WeaponUpgradeComplete, edSword.catalogIndex, 1);
					break;
				case 1:
					isShieldUpdated = true;
					EquipmentData edShield = EquipmentData.DataForShield(itemId);
					if(edShield.catalogIndex > PlayerData.preferences.equippedShield)
					{
						isArmorChanged |= UnEquipSkin();
						edShield.skinColor = EquipmentMenu.GetItemColor(EquipmentMenu.ShopItemType.Shield, PlayerData.preferences.equippedShield);
						PlayerData.preferences.EquipSkin(edShield);
						PlayerData.preferences.shieldDurabilityLevel = 0;
						isShieldChanged = true;
					}
					else
					{
						PlayerData.OnShieldCompositionUpdate();
					}
					InGameNotifications.AddToQueue(InGameNotifications.Type.ShieldUpgradeComplete, edShield.catalogIndex, 1);
					break;
				case 2:
					isArmorUpdated = true;
	
					EquipmentData edArmor = EquipmentData.DataForArmor(itemId, 0);
					// Unlike the weapon and shield cases, this branch does not call UnEquipSkin.
					if(edArmor.catalogIndex > PlayerData.preferences.equippedArmor)
					{
						edArmor.skinColor = EquipmentMenu.GetItemColor(EquipmentMenu.ShopItemType.Armor, PlayerData.preferences.equippedArmor);
						PlayerData.preferences.EquipSkin(edArmor);
						isArmorChanged = true;
					}
					else
					{
						PlayerData.OnArmorCompositionUpdate();
					}
					InGameNotifications.AddToQueue(InGameNotifications.Type.ArmorUpgradeComplete, edArmor.catalogIndex, 1);
					break;
				case 3: //skills
					isSkillUpdated = true;
					// The level shown is read from skillsInfo, which ParseItemsAndSkillsData has
					// already rebuilt before calling this method.
					InGameNotifications.AddToQueue(InGameNotifications.Type.SkillUpgradeComplete, itemId, 
						PlayerData.preferences.skillsInfo[itemId].level);
					// When a skill reaches level 1 while exactly two skills are known, the
					// equipSkill guide flag is set and the guide layers are shown.
					if(PlayerData.preferences.skillsInfo[itemId].level == 1
					   && PlayerData.preferences.skillsInfo.Count == 2)
					{
						PlayerData.preferences.guides["equipSkill"] = 1;
						GuideManager.ShowGuideLayers();
					}
					break;
				case 4: //skin
					isSkinUpdated = true;
					// Skins are always equipped on completion, with no tier comparison.
					PlayerData.preferences.EquipSkin(EquipmentData.DataForSkin(itemId));
					isSkinChanged = true;
					break;
				}
				// Cancels the local push scheduled when this upgrade started; the label and code
				// must match the values given to SendLocalPush.
				ParsePushNotifications.Cancel(GetUpgradeLabel(itemType, itemId), GetRequestCode(itemType, itemId));
			}
		}

		if(isWeaponChanged || isShieldChanged || isArmorChanged || isSkinChanged)
		{
			// The model is rebuilt only while the model menu is open and the info menu is not
			// showing another player.
			if(PlayerModelMenu.isShowed)
			{
				if(PlayerInfoMenu.isMenuShowed && PlayerInfoMenu.isMenuInOtherPlayerMode)
				{
				}
				else
				{
					// The rotation angle is saved and restored around InstantiatePlayerModel so
					// the rebuild keeps the avatar's current rotation.
					float angle = AvatarRotationController.Angle;
					PlayerModelMenu.InstantiatePlayerModel(PlayerData.preferences.skins, PlayerData.preferences.weaponDurabilityLevel, PlayerData.preferences.shieldDurabilityLevel, true);
					AvatarRotationController.Angle = angle;

					if(isArmorChanged || isSkinChanged)
					{
						ApplyUpgradeArmorEffect();
					}

					if(isWeaponChanged)
					{
						// The weapon and shield durability were reset to 0 above, so the repair
						// hooks run on the newly built parts.
						CharacterInMainMenu.OnSwordRepair(PlayerModelMenu.playerModel.Weapon);
					}
					if(isShieldChanged)
					{
						CharacterInMainMenu.OnShieldRepair(PlayerModelMenu.playerModel.Shield);
					}
				}
			}
		}

		// The shop UI refresh runs whether or not the model was rebuilt.
		UpdateItemsUIContent(isWeaponUpdated, isShieldUpdated, isArmorUpdated, isSkillUpdated, isSkinUpdated);
	}
	
	/// <summary>
	/// Builds "&lt;localized completion text&gt;. &lt;item name&gt;." Item names for types 0, 1, 2
	/// and 4 come from LocalizationEnum at a fixed per-type offset plus itemId, and skill names
	/// come from BaseSkill. Any other type returns fixed text.
	/// </summary>
	public static string GetUpgradeLabel(int itemType, int itemId)
	{
		if (itemType == 0) {
			string swordName = Localizations.GetString((LocalizationEnum)(1175 + itemId));
			return Localizations.GetString(LocalizationEnum.UI_UpgradeCompleteWeapon) + ". " + swordName + ".";
		} else if (itemType == 1) {
			string shieldName = Localizations.GetString((LocalizationEnum)(953 + itemId));
			return Localizations.GetString(LocalizationEnum.UI_UpgradeCompleteShield) + ". " + shieldName + ".";
		} else if (itemType == 2) {
			string armorName = Localizations.GetString((LocalizationEnum)(72 + itemId));
			return Localizations.GetString(LocalizationEnum.UI_UpgradeCompleteArmor) + ". " + armorName + ".";
		} else if (itemType == 3) {
			string skillName = BaseSkill.GetSkillName((BaseSkill.SkillsNames)itemId);
			return Localizations.GetString(LocalizationEnum.UI_UpgradeCompleteSkill) + ". " + skillName + ".";
		} else if (itemType == 4) {
			string skinName = Localizations.GetString((LocalizationEnum)(72 + itemId));
			return Localizations.GetString(LocalizationEnum.UI_UpgradeCompleteArmor) + ". " + skinName + ".";
		} else {
			return "Sword vs Sword";
		}
	}

	/// <summary>
	/// The code is 300 + type * 100 + id; for example, shield (1) id 7 gives 407 and skill (3) id 5
	/// gives 605. Codes stay distinct across types only while itemId is between 0 and 99.
	/// </summary>
	public static int GetRequestCode(int itemType, int itemId)
	{
		return 300+ itemType*100 + itemId;
	}
	
	/// <summary>
	/// Loads the ArmorUpdate prefab, parents it to the menu player model at zero local offset and
	/// rotation, and destroys it after 3 seconds.
	/// </summary>
	private static void ApplyUpgradeArmorEffect()
	{
		GameObject effect = Object.Instantiate(Resources.Load("Effects/Prefabs/ArmorUpdate")) as GameObject;
		effect.transform.parent = PlayerModelMenu.playerModel.transform;
		effect.transform.localPosition = Vector3.zero;
		effect.transform.localEulerAngles = Vector3.zero;
		Object.Destroy(effect, 3.0f);
	}
	
	
	/// <summary>
	/// A null argument does nothing. Otherwise each of the five info collections is cleared and
	/// refilled from the values of its matching reply dictionary. This must finish before
	/// EquipNewInventory runs, because that method reads skill levels from skillsInfo. Available
	/// content, saving and badges are updated afterward whether or not any upgrade finished.
	/// </summary>
	public static void ParseItemsAndSkillsData(IDictionary additionalData)
	{
		if(additionalData != null)
		{
			PlayerData.preferences.weaponsInfo.Clear();
			IDictionary weaponsList = (IDictionary)additionalData["weapon_upgrade_info"];
			foreach(IDictionary info in weaponsList.Values)
			{
				ItemInfo item = new ItemInfo(info);
				PlayerData.preferences.weaponsInfo.Add(item.id, item);
			}
			
			PlayerData.preferences.shieldsInfo.Clear();
			IDictionary shieldsList = (IDictionary)additionalData["shield_upgrade_info"];
			foreach(IDictionary info in shieldsList.Values)
			{
				ItemInfo item = new ItemInfo(info);
				PlayerData.preferences.shieldsInfo.Add(item.id, item);
			}
			
			PlayerData.preferences.armorsInfo.Clear();
			IDictionary armorsList = (IDictionary)additionalData["armor_upgrade_info"];
			foreach(IDictionary info in armorsList.Values)
			{
				ItemInfo item = new ItemInfo(info);
				PlayerData.preferences.armorsInfo.Add(item.id, item);
			}
			
			PlayerData.preferences.skillsInfo.Clear();
			IDictionary skillsList = (IDictionary)additionalData["skills_upgrade_info"];
			foreach(IDictionary info in skillsList.Values)
			{
				// Skills and skins are keyed by the raw item_id, which is the same value ItemInfo
				// stores in id.
				PlayerData.preferences.skillsInfo.Add((int)(double)info["item_id"], new ItemInfo(info));
			}

			PlayerData.preferences.skinsInfo.Clear();
			IDictionary skinsList = (IDictionary)additionalData["skins_upgrade_info"];
			foreach(IDictionary info in skinsList.Values)
			{
				PlayerData.preferences.skinsInfo.Add((int)(double)info["item_id"], new ItemInfo(info));
			}
			
			IList upgradeItems = (IList)additionalData["upgrade_info"];
			if(upgradeItems != null && upgradeItems.Count > 0)
			{
				EquipNewInventory(upgradeItems);
			}
			GamePreferences.UpdateAvailableContent();
			GamePreferences.SavePreferences();
			GamePreferences.UpdateNewContentUIBadges();
		}
	}
	
	/// <summary>
	/// Requests the current upgrade parameters with no arguments. Unlike the other calls below, the
	/// optional action runs only when the request succeeds.
	/// </summary>
	public static void CheckInventoryUpdates(ResultAction action = null)
	{
		ConnectionManager.CallServerApi("get_items_upgrade_params", new string[]{},new string[]{}, delegate(string result, bool success) {
			if(success)
			{
				Debug.Log("Inventory Updates: "+result);
			
				IDictionary resultDict = (IDictionary)MiniJSON_dortador.jsonDecode(result);
				ParseItemsAndSkillsData(resultDict);
				
				PlayerData.preferences.ParseGoldAndCrystals(resultDict);
				if(action != null)
				{
					action.Invoke();
				}
			}
		});
	}
	
	/// <summary>
	/// Sends type, id and index. itemIndex is the catalog index used for catalog lookups and
	/// notifications, while itemId is used for the label and request code. The optional action runs
	/// whether or not the request succeeds.
	/// </summary>
	public static void UpdateItem(int itemType, int itemId, int itemIndex, ResultAction action = null)
	{
		//type, id, index
		ConnectionManager.CallServerApi(UPGRADE_ITEM,new string[]{"type","id","index"},new string[]{itemType.ToString(),itemId.ToString(),itemIndex.ToString()}, delegate(string result, bool success) {
			if(success)
			{
				IDictionary resultDict = (IDictionary)MiniJSON_dortador.jsonDecode(result);
				ParseItemsAndSkillsData(resultDict);
				PlayerData.preferences.ParseGoldAndCrystals(resultDict);
				
				// When the server reports is_item_upgraded, the upgrade completed at once, so the
				// equipped composition is refreshed and a notification is queued. Otherwise a
				// timed upgrade has started.
				if(resultDict.Contains("is_item_upgraded") && (bool)resultDict["is_item_upgraded"])
				{
				 	if(itemType == 0) //weapon
					{
						PlayerData.OnWeaponCompositionUpdate();
						InGameNotifications.AddToQueue(InGameNotifications.Type.WeaponUpgradeComplete, itemIndex, 1);
					}
					else if(itemType == 1) //shield
					{
						PlayerData.OnShieldCompositionUpdate();
						InGameNotifications.AddToQueue(InGameNotifications.Type.ShieldUpgradeComplete, itemIndex, 1);
					}
					else if(itemType == 2) //armor
					{
						PlayerData.OnArmorCompositionUpdate();
						InGameNotifications.AddToQueue(InGameNotifications.Type.ArmorUpgradeComplete, itemIndex, 1);
					}
				}
				else
				{
					if(itemType == 0) //weapon
					{ 
						// Schedules the completion push after the catalog's secondsToUpgrade and
						// records the purchase with that catalog's upgradeCost.
						ParsePushNotifications.SendLocalPush(GetUpgradeLabel(itemType, itemId), GetRequestCode(itemType, itemId),  WeaponCatalog.catalog[itemIndex].secondsToUpgrade);
						CustomAnalytics.BuyItem(itemType, itemId, 1, WeaponCatalog.catalog[itemIndex].upgradeCost);
					}
					else if(itemType == 1) //shield
					{
						ParsePushNotifications.SendLocalPush(GetUpgradeLabel(itemType, itemId), GetRequestCode(itemType, itemId), ShieldCatalog.catalog[itemIndex].secondsToUpgrade);
						CustomAnalytics.BuyItem(itemType, itemId, 1, ShieldCatalog.catalog[itemIndex].upgradeCost);
					}
					else if(itemType == 2) //armor
					{
						ParsePushNotifications.SendLocalPush(GetUpgradeLabel(itemType, itemId), GetRequestCode(itemType, itemId), ArmorCatalog.catalog[itemIndex].secondsToUpgrade);
						CustomAnalytics.BuyItem(itemType, itemId, 1, ArmorCatalog.catalog[itemIndex].upgradeCost);
					}
				}
			}
			if(action != null)
			{
				action.Invoke();
			}
		});
	}

	/// <summary>
	/// Gold and crystals are parsed before the item data here, the reverse of the other calls. A
	/// push is scheduled only when the reply leaves this skill with a running timer. Its duration
	/// and cost are read from the card's levels at the skill's new current level.
	/// </summary>
	public static void BuyOrUpgradeSkill(int skillId, ResultAction action = null)
	{
		ConnectionManager.CallServerApi(UPGRADE_SKILL,new string[]{"skill_id"},new string[]{skillId.ToString()}, delegate(string result, bool success) {
			if(success)
			{
				IDictionary resultDict = (IDictionary)MiniJSON_dortador.jsonDecode(result);
				PlayerData.preferences.ParseGoldAndCrystals(resultDict);
				ParseItemsAndSkillsData(resultDict);

				if (PlayerData.preferences.skillsInfo.ContainsKey(skillId) &&
				    PlayerData.preferences.skillsInfo[skillId].secondsToUpgrade > 0) {
					ParsePushNotifications.SendLocalPush(GetUpgradeLabel(3, skillId), GetRequestCode(3,skillId), CardsCatalog.cards[skillId].levels[PlayerData.preferences.skillsInfo[skillId].level].secondsToUpgrade);
					CustomAnalytics.BuyItem(3, skillId, PlayerData.preferences.skillsInfo[skillId].level, CardsCatalog.cards[skillId].levels[PlayerData.preferences.skillsInfo[skillId].level].upgradeCost);
				}
			}
			if(action != null)
			{
				action.Invoke();
			}
		});
	}
	
	/// <summary>
	/// Buying a skin refreshes the data and balances only; no push or analytics call is made here.
	/// </summary>
	public static void BuySkin(int skinId, ResultAction action = null)
	{
		Debug.Log("Buy skin: "+ skinId);
		ConnectionManager.CallServerApi(BUY_SKIN,new string[]{"skin_id"},new string[]{skinId.ToString()}, delegate(string result, bool success) {
			if(success)
			{
				IDictionary resultDict = (IDictionary)MiniJSON_dortador.jsonDecode(result);
				ParseItemsAndSkillsData(resultDict);
				PlayerData.preferences.ParseGoldAndCrystals(resultDict);
			}
			if(action != null)
			{
				action.Invoke();
			}
		});	
	}

	/// <summary>
	/// The three speed-up calls differ only in API name and parameters. Any upgrade the server has
	/// finished appears in the reply's upgrade_info and is applied through ParseItemsAndSkillsData.
	/// </summary>
	public static void SpeedUpItem(int itemType, int itemId, ResultAction action = null)
	{
		ConnectionManager.CallServerApi(SPEED_UP_ITEM, new string[]{"type","id"}, new string[]{itemType.ToString(), itemId.ToString()}, delegate(string result, bool success) {
			if(success)
			{
				IDictionary resultDict = (IDictionary)MiniJSON_dortador.jsonDecode(result);
				ParseItemsAndSkillsData(resultDict);
				PlayerData.preferences.ParseGoldAndCrystals(resultDict);
			}
			if(action != null)
			{
				action.Invoke();
			}
		});
	}
	
	public static void SpeedUpSkill(int skillId, ResultAction action = null)
	{
		ConnectionManager.CallServerApi(SPEED_UP_SKILL,new string[]{"skill_id"},new string[]{skillId.ToString()}, delegate(string result, bool success) {
			if(success)
			{
				IDictionary resultDict = (IDictionary)MiniJSON_dortador.jsonDecode(result);
				ParseItemsAndSkillsData(resultDict);
				PlayerData.preferences.ParseGoldAndCrystals(resultDict);
			}
			if(action != null)
			{
				action.Invoke();
			}
		});
	}
	
	public static void SpeedUpSkin(int skinId, ResultAction action = null)
	{
		ConnectionManager.CallServerApi(SPEED_UP_SKIN,new string[]{"skin_id"},new string[]{skinId.ToString()}, delegate(string result, bool success) {
			if(success)
			{
				IDictionary resultDict = (IDictionary)MiniJSON_dortador.jsonDecode(result);
				ParseItemsAndSkillsData(resultDict);
				PlayerData.preferences.ParseGoldAndCrystals(resultDict);
			}
			if(action != null)
			{
				action.Invoke();
			}
		});	
	}

	/// <summary>
	/// The divisor moves linearly from portionForMinute at 60 s to portionForHour at 3600 s.
	/// Dividing by it scales the price so that, for a full time of exactly 3600 s, fullCost *
	/// portionForHour gives back fullCrystalCost.
	/// </summary>
	private static float GetHourCost(float fullCrystalCost, float fullTimeInSeconds)
	{
		float costPerMinute = ((fullTimeInSeconds - minute) * (MainCatalog.portionForHour - MainCatalog.portionForMinute) / (hour - minute)) + MainCatalog.portionForMinute;

		return fullCrystalCost / costPerMinute;
	}

	/// <summary>
	/// Same scheme for the band from one hour to one day, moving from portionForHour to
	/// portionForDay.
	/// </summary>
	private static float GetDayCost(float fullCrystalCost, float fullTimeInSeconds)
	{
		float costPerMinute = ((fullTimeInSeconds - hour) * (MainCatalog.portionForDay - MainCatalog.portionForHour) / (day - hour)) + MainCatalog.portionForHour;
		return fullCrystalCost / costPerMinute;
	}

	/// <summary>
	/// Same scheme for the band from one day to one week, moving from portionForDay to
	/// portionForWeek.
	/// </summary>
	private static float GetWeekCost(float fullCrystalCost, float fullTimeInSeconds)
	{
		float costPerMinute = ((fullTimeInSeconds - day) * (MainCatalog.portionForWeek - MainCatalog.portionForDay) / (week - day)) + MainCatalog.portionForDay;
		return fullCrystalCost / costPerMinute;
	}

	/// <summary>
	/// Finds the full crystal cost and full duration for the item's type. Weapons, shields and
	/// armor map id to a catalog index through EquipmentSlider.itemsInversOfsset. Skills use the
	/// card's entry at the current level, and skins index SkinCatalog by item.level. The item's own
	/// secondsToUpgrade is then passed as the remaining time. A type not listed leaves both values
	/// at 0, so the result is 0.
	/// </summary>
	public static int GetTimeCrystallCost(InventoryHelper.ItemInfo item)
	{
		float fullCrystalCost = 0;
		float fullTimeInSeconds = 0;

		switch (item.type)
		{
			case ItemType.Weapon:
				fullCrystalCost =  WeaponCatalog.catalog[EquipmentSlider.itemsInversOfsset[item.id]].crystalsToUpgrade;
				fullTimeInSeconds = WeaponCatalog.catalog[EquipmentSlider.itemsInversOfsset[item.id]].secondsToUpgrade;
				break;
			case ItemType.Shield:
				fullCrystalCost = ShieldCatalog.catalog[EquipmentSlider.itemsInversOfsset[item.id]].crystalsToUpgrade;
				fullTimeInSeconds = ShieldCatalog.catalog[EquipmentSlider.itemsInversOfsset[item.id]].secondsToUpgrade;
				break;
			case ItemType.Armor:
				fullCrystalCost = ArmorCatalog.catalog[EquipmentSlider.itemsInversOfsset[item.id]].crystalsToUpgrade;
				fullTimeInSeconds = ArmorCatalog.catalog[EquipmentSlider.itemsInversOfsset[item.id]].secondsToUpgrade;
				break;
			case ItemType.Skill:
				CardsCatalog.CardLevelParameter[] pars = CardsCatalog.cards[item.id].levels;

				fullCrystalCost = pars[item.level].crystalsToUpgrade;
				fullTimeInSeconds = pars[item.level].secondsToUpgrade;
				break;
			case ItemType.Skin:
				fullCrystalCost = SkinCatalog.catalog[item.level].crystalsToUpgrade;
				fullTimeInSeconds = SkinCatalog.catalog[item.level].secondsToUpgrade;
				break;
		}
		
		return GetTimeCrystallCost(fullCrystalCost, fullTimeInSeconds, item.secondsToUpgrade);
	}

	/// <summary>
	/// A full time of 0 returns 0 before any division. The full time picks the scaling band. Four
	/// price points are then derived and rounded up, and the remaining seconds are interpolated
	/// linearly inside their band and rounded up again.
	/// </summary>
	public static int GetTimeCrystallCost(float fullCrystalCost, float fullTimeInSeconds, float remainSeconds)
	{
		if (fullTimeInSeconds == 0)
		{
			return 0;
		}

		float fullCost = 1.0f;

		if (fullTimeInSeconds <= hour)
		{
			fullCost = GetHourCost(fullCrystalCost, fullTimeInSeconds);
		}
		else if (fullTimeInSeconds <= day)
		{
			fullCost = GetDayCost(fullCrystalCost, fullTimeInSeconds);
		} else
		{
			fullCost = GetWeekCost(fullCrystalCost, fullTimeInSeconds);
		}

		float costPerMinute = Mathf.CeilToInt(fullCost * MainCatalog.portionForMinute);
		float costPerHour = Mathf.CeilToInt(fullCost * MainCatalog.portionForHour);
		float costPerDay = Mathf.CeilToInt(fullCost * MainCatalog.portionForDay);
		float costPerWeek = Mathf.CeilToInt(fullCost * MainCatalog.portionForWeek);

		if (remainSeconds < minute)
		{
			// Under a minute left always costs the minute price.
			return Mathf.CeilToInt(costPerMinute);
		}
		else if (remainSeconds < hour)
		{
			// For example, 1830 s left is halfway from 60 to 3600 s, so the price is the midpoint
			// of costPerMinute and costPerHour, rounded up.
			return Mathf.CeilToInt(((costPerHour - costPerMinute) / (hour - minute) * (remainSeconds - minute) + costPerMinute));
		}
		else if (remainSeconds < day)
		{
			return Mathf.CeilToInt((costPerDay - costPerHour) / (day - hour) * (remainSeconds - hour) + costPerHour);
		}
		else
		{
			// No upper clamp is applied, so more than a week remaining extrapolates past
			// costPerWeek along the same line.
			return Mathf.CeilToInt((costPerWeek - costPerDay) / (week - day) * (remainSeconds - day) + costPerDay);
		}
	}

    /// <summary>
    /// Each flag refreshes only its own shop section. The item detail layers refresh when any
    /// equipment or skin changed, and the skill layers refresh only for skills.
    /// </summary>
    public static void UpdateItemsUIContent(bool isWeaponUpdated = false, bool isShieldUpdated = false, bool isArmorUpdated = false, bool isSkillUpdated = false, bool isSkinUpdated = false)
	{
		Debug.Log("UpdateItemsUI Weapon: " + isWeaponUpdated + " Shield: " + isShieldUpdated + " Armor: " + isArmorUpdated + " Skill: " + isSkillUpdated + " Skin: " + isSkinUpdated);
		if(isWeaponUpdated)
		{
			ShopSectionSwordsLayer.UpdateEquipmentState(-1);
		}

		if(isShieldUpdated)
		{
			ShopSectionShieldsLayer.UpdateEquipmentState(-1);
		}

		if(isArmorUpdated)
		{
			ShopSectionArmorLayer.UpdateEquipmentState(-1);
		}

		if(isSkinUpdated)
		{
			ShopSectionSkinsLayer.UpdateSkinsState(-1);
		}

		if(isWeaponUpdated || isShieldUpdated || isArmorUpdated || isSkinUpdated)
		{
			ItemDetailsLayer.UpdateItemState();
            ItemDetailsLayer.UpdateEquippedContent();
		}

		if(isSkillUpdated)
		{
			ShopSectionSkillsLayer.UpdateSkillState(-1);
			ItemSkillDeailsLayer.UpdateSkillState();
			SkillsSlotsLayer.UpdateStates();
		}
	}
	
	/// <summary>
	/// Holds one upgrade record as sent by the server.
	/// </summary>
	public class ItemInfo
	{
		public ItemType type;
		public int id;
		public int level;
		public bool is_upgrading;
		public int secondsToUpgrade;
		public System.DateTime time_finish;
		public int nextUpgradeCost;
		
		public ItemInfo(IDictionary initData)
		{
			// item_id, item_level and seconds are required keys. item_type and next_upgrade_cost
			// are optional and keep their default values when absent.
			id = (int)(double)initData["item_id"];
			level = (int)(double)initData["item_level"];
			secondsToUpgrade = (int)(double)initData["seconds"];
			if (initData.Contains("item_type"))
			{
				type = (ItemType)(int)(double)initData["item_type"];
			}
			if(initData.Contains("next_upgrade_cost"))
			{
				nextUpgradeCost = (int)((double)initData["next_upgrade_cost"]);
			}
			is_upgrading = secondsToUpgrade > 0;
			// The local finish time is the current clock plus the reported seconds plus 1.1 s.
			time_finish = System.DateTime.Now.AddSeconds(1.1 + secondsToUpgrade);
		}
		
		/// <summary>
		/// Parameterless and id-only records start at level 1 and are not upgrading.
		/// </summary>
		public ItemInfo()
		{
			id = 0;
			level = 1;
		}
		
		public ItemInfo(int newId)
		{
			id = newId;
			level = 1;
		}
		
		/// <summary>
		/// Recomputes the remaining seconds from time_finish while upgrading. On reaching zero it
		/// clears the timer and starts a server sync with an empty callback. Because is_upgrading
		/// becomes false, this fires once until the data is parsed again.
		/// </summary>
		public void CheckTimer()
		{
			if(is_upgrading)
			{
				// The int cast truncates toward zero, so 0.6 s left becomes 0 and counts as
				// finished.
				secondsToUpgrade = (int)time_finish.Subtract(System.DateTime.Now).TotalSeconds;
				if(secondsToUpgrade <= 0)
				{
					secondsToUpgrade = 0;
					is_upgrading = false;
					CheckInventoryUpdates(delegate{});
				}
			}
		}
	}
}
