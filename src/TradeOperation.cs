/*
 * Routes a shop request for one piece of equipment to the right dialog, and then to the inventory
 * call that carries it out. StartTrade checks availability and funds, then chooses a speed-up, an
 * upgrade or a purchase. Each confirm dialog calls RealizeBuyUpgrade or RealizeSpeedUp on accept
 * and FinishTrade on cancel. After a purchase or upgrade succeeds, the new-content badge is
 * cleared, and if the item is now upgrading and there are enough crystals, a speed-up is offered
 * at once, so one trade can chain into a second dialog. FinishTrade only logs the outcome.
 */
using System;
using UnityEngine;

public class TradeOperation
{
	static Action _eqip_data_buy;
	static Action _eqip_data_upgrade;
	
	//-----------------------------------------------------------------
	// public interface
	public static void StartTrade(EquipmentData eqip_data)
	{
		// A null item is ignored: no dialog is shown and FinishTrade is never called.
		if (eqip_data != null) {
			int cost_value = eqip_data.currentCost;
			// An owned item that is not upgrading is charged its next upgrade cost. While it is
			// upgrading, currentCost stays the price, and the speed-up branch relies on that.
			if(eqip_data.isAlreadyBurchased && !eqip_data.isUpgradingNow) cost_value = eqip_data.getNextUpgradeCost;
			int cost_type = eqip_data.costType;
			
			
			UnityEngine.Debug.Log ("Buy " + eqip_data.modelPart + " " + eqip_data.catalogIndex + ", " + eqip_data.GetLocalizedName() + ";   cost: " + cost_value + "" );
			


			// The order of checks matters: availability comes first, then funds for the cost type
			// (1 is compared with crystals, 0 with gold), so the later branches run only once the
			// player can pay. A cost type other than 0 or 1 skips both fund checks.
			if(! eqip_data.isItemAvailable)
			{
				ShowDialog_Unavailable(eqip_data);
			}
			else
			if(cost_type == 1 && PlayerData.preferences.crystallsCount < cost_value)
			{  // Кристаллы
				ShowDialog_NotEnoughCrystals(eqip_data);
			}
			else
			if(cost_type == 0 && PlayerData.preferences.goldCount < cost_value)
			{  // Золото
				ShowDialog_NotEnoughGold(eqip_data);
			}
			else
			if(eqip_data.isUpgradingNow)
			{  // Если уже здесь, то точно довольно денег
				ShowDialog_StartCrystalSpeedUp(eqip_data);
			}
			else
			if(eqip_data.isAlreadyBurchased)
			{  // Этот шмот уже куплен, значит, апгрейд
				ShowDialog_StartUpgrading(eqip_data);
			}
			else 
			{  //  Еще не куплен, покупаем
				ShowDialog_StartBuying(eqip_data);
			}
		}
	}
	


	

	/// <summary>
	/// Only writes a log line; the success flag and the item are not passed anywhere else.
	/// </summary>
	public static void FinishTrade(bool success, EquipmentData equip_data = null)
	{
		Debug.Log ("Operation with \"" + equip_data.GetLocalizedName() + "\" id: " + equip_data.itemId + " / " + equip_data.modelPart + "    result: " + success );
	}
	


	//-----------------------------------------------------------------
	
	
	
	
	
	
	
	
	
	public static void RealizeBuyUpgrade(EquipmentData eqip_data, bool is_completed_anywhere = false)
	{
		// Runs after the inventory call reports success. Preferences are saved and badges
		// refreshed only when RemoveNewContent returns true.
		ResultAction result_action = () => {
			if(GamePreferences.RemoveNewContent(eqip_data.itemType, eqip_data.itemId))
			{
				GamePreferences.SavePreferences();
				GamePreferences.UpdateNewContentUIBadges();
			}
			// With 50 crystals and a speed-up cost of 40, the speed-up dialog opens with
			// is_completed_anywhere true, so declining it still logs success. With exactly 40
			// crystals the speed-up is offered as well.
			if(eqip_data.isUpgradingNow && PlayerData.preferences.crystallsCount >= eqip_data.currentCost) ShowDialog_StartCrystalSpeedUp(eqip_data, true);
			else FinishTrade(true, eqip_data);
		};
		// Weapons, shields and armour share UpdateItem with indices 0, 1 and 2, while skills and
		// skins have their own calls. Any other item type does nothing and never reaches
		// FinishTrade.
		switch(eqip_data.itemType)
		{
		case ItemType.Weapon:
			InventoryHelper.UpdateItem(0, eqip_data.itemId, eqip_data.catalogIndex, result_action);
			break;

		case ItemType.Shield:
			InventoryHelper.UpdateItem(1, eqip_data.itemId, eqip_data.catalogIndex, result_action);
			break;

		case ItemType.Armor:
			InventoryHelper.UpdateItem(2, eqip_data.itemId, eqip_data.catalogIndex, result_action);
			break;

		case ItemType.Skill:
			InventoryHelper.BuyOrUpgradeSkill(eqip_data.itemId, result_action);
			break;

		case ItemType.Skin:
			InventoryHelper.BuySkin(eqip_data.itemId, result_action);
			break;
		}
	}
	
	
	

	public static void RealizeSpeedUp(EquipmentData eqip_data, bool is_completed_anywhere = false)
	{
		// Captured before the call, so analytics records the price shown in the dialog even if the
		// item's cost changes once the speed-up is applied.
		int crystalCost = eqip_data.currentCost;
		Action<int> result_action = ((analytic_type) =>
		{
			CustomAnalytics.SpeedUpItem(analytic_type, eqip_data.itemId, eqip_data.itemLevel, crystalCost);
			FinishTrade(true, eqip_data);
		});

		// The number passed to result_action is the analytics type: 0 to 2 for weapon, shield and
		// armour, 3 for a skill and 4 for a skin.
		switch (eqip_data.itemType)
		{
		case ItemType.Weapon:
			InventoryHelper.SpeedUpItem(0, eqip_data.itemId, () => {
				result_action(0);
			});
			break;

		case ItemType.Shield:
			InventoryHelper.SpeedUpItem(1, eqip_data.itemId, () => {
				result_action(1);
			});
			break;

		case ItemType.Armor:
			InventoryHelper.SpeedUpItem(2, eqip_data.itemId, () => {
				result_action(2);
			});
			break;

		case ItemType.Skill:
			InventoryHelper.SpeedUpSkill(eqip_data.itemId, () => {
				result_action(3);
			});
			break;

		case ItemType.Skin:
			InventoryHelper.SpeedUpSkin(eqip_data.itemId, () => {
				result_action(4);
			});
			break;

		// Unknown types skip the speed-up and report is_completed_anywhere, which is true when
		// this is reached straight after a purchase.
		default:
			FinishTrade(is_completed_anywhere, eqip_data);
			break;
		}
	}
	
	
	
	
	
	
	
	
	
	//-----------------------------------------------------------------
	
	
	public static void ShowDialog_StartCrystalSpeedUp(EquipmentData eqip_data, bool is_completed_anywhere = false)
	{
		// Cancelling reports is_completed_anywhere rather than false, so declining a speed-up
		// offered after a completed purchase still counts as a success.
		DialogLayer.ShowForTradeOperation(eqip_data,
			() => {
				RealizeSpeedUp(eqip_data, is_completed_anywhere);
			},
			() => {
				FinishTrade(is_completed_anywhere, eqip_data);
			}
		);
	}
	
	
	public static void ShowDialog_StartBuying(EquipmentData eqip_data)
	{
		DialogLayer.ShowForTradeOperation(eqip_data,
			() => {
				RealizeBuyUpgrade(eqip_data, false);
			},
			() => {
			    FinishTrade(false, eqip_data);
			}
		);
	}
	
	
	
	public static void ShowDialog_StartUpgrading(EquipmentData eqip_data)
	{
		DialogLayer.ShowForTradeOperation(eqip_data,
			() => {
				RealizeBuyUpgrade(eqip_data, false);
			},
			() => {
				FinishTrade(false, eqip_data);
			}
		);
	}
	




	public static void ShowDialog_Unavailable(EquipmentData eqip_data)
	{
		// Shows the item's requirement text; FinishTrade(false) then runs through action_on_hided
		// when this dialog closes.
		DialogLayer.ShowWithText(eqip_data.requirementsLocalizedText, 0.8f);
		DialogLayer.action_on_hided = () => {
			FinishTrade(false, eqip_data);
		};
	}





	public static void ShowDialog_NotEnoughCrystals(EquipmentData eqip_data)
	{
		// The callback refreshes every shop section, detail view and skill slot, using -1 as the
		// changed id. This path never calls FinishTrade.
		NotEnoughCrystalsDialogLayer.ShowDialog(
			() => {
				int changed_local_id = -1;
				ShopSectionSwordsLayer.UpdateEquipmentState(changed_local_id);
				ShopSectionShieldsLayer.UpdateEquipmentState(changed_local_id);
				ShopSectionArmorLayer.UpdateEquipmentState(changed_local_id);
				ShopSectionSkinsLayer.UpdateSkinsState(changed_local_id);
				ShopSectionSkillsLayer.UpdateSkillState(changed_local_id);
				
				ItemDetailsLayer.UpdateItemState();
				ItemSkillDeailsLayer.UpdateSkillState();
				SkillsSlotsLayer.UpdateStates();
			}
		);
	}



	public static void ShowDialog_NotEnoughGold(EquipmentData eqip_data)
	{
		// Runs the same refresh as the crystal case, triggered from the gold dialog instead.
		NotEnoughGoldDialogLayer.ShowDialog(
			() => {
				int changed_local_id = -1;
				ShopSectionSwordsLayer.UpdateEquipmentState(changed_local_id);
				ShopSectionShieldsLayer.UpdateEquipmentState(changed_local_id);
				ShopSectionArmorLayer.UpdateEquipmentState(changed_local_id);
				ShopSectionSkinsLayer.UpdateSkinsState(changed_local_id);
				ShopSectionSkillsLayer.UpdateSkillState(changed_local_id);
				
				ItemDetailsLayer.UpdateItemState();
				ItemSkillDeailsLayer.UpdateSkillState();
				SkillsSlotsLayer.UpdateStates();
			}
		);
	}
	
}
