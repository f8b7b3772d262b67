/*
 * Runs shop purchases through the UI and checks the result both in the client's PlayerData and
 * GamePreferences and on the test server through scene.server. OpenSwordDetails and OpenSkills
 * walk from the navigation layer into a shop section. BuyFirstSword and BuySkillInDetails continue
 * from there through the trade dialog. Every step waits with RunUntil before the next one, because
 * menus, dialogs and server replies arrive over later frames. The expected numbers show a fresh
 * player with 1000 gold and 50 crystals: sword 13 costs 300, leaving 700.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class ShopTests
{
	[Fact]
	public void BuyingASwordWithGoldChangesTheBalanceOnBothSides()
	{
		using (GameScene scene = new GameScene("shop-sword"))
		{
			scene.LogIn();
			// Sword 13 is the one whose price, 300, the dialog must show.
			OpenSwordDetails(scene, 13);
			ItemDetailsLayer.instance.OnTradeButton();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<DialogLayer>()));
			DialogLayer dialog = (DialogLayer)BaseLayer.registered_layers[typeof(DialogLayer)];
			Assert.Equal("300", dialog.content_trade_operation.text_cost.text);
			// OK is clicked only once the dialog reports is_showed, with a 5-second limit instead
			// of the default wait.
			Assert.True(scene.RunUntil(() => dialog.dialog.is_showed, 5f));
			dialog.content_trade_operation.button_ok.onClick.Invoke();

			// The server is checked first for item 13 (category 0), then the client balance: 1000
			// − 300 = 700.
			Assert.True(scene.RunUntil(() => scene.server.GetPlayer("shop-sword").FindItem(0, 13) != null));
			Assert.True(scene.RunUntil(() => PlayerData.preferences.goldCount == 700));
			Assert.Equal(700, scene.server.GetGold("shop-sword"));
			MoneyPanelLayer panel = (MoneyPanelLayer)BaseLayer.registered_layers[typeof(MoneyPanelLayer)];
			// The money panel shows the new balance only after a later refresh, so it is polled as
			// well.
			Assert.True(scene.RunUntil(() => panel.text_gold.text == "700"));
		}
	}

	[Fact]
	public void BuyingGoldWithRealMoneyIsLeftUnpaidAndCreditsNothing()
	{
		using (GameScene scene = new GameScene("shop-money"))
		{
			scene.LogIn();
			// BuyFirstSword leaves the dialog offering to end the upgrade with crystals; OK
			// accepts, and the wait covers the upgrade ending and the dialog closing.
			BuyFirstSword(scene).content_trade_operation.button_ok.onClick.Invoke();
			Assert.True(scene.RunUntil(() => PlayerData.preferences.goldCount == 700 && !ItemDetailsLayer.edata.isUpgradingNow && !BaseLayer.IsDisplayed<DialogLayer>()));

			// Back from the details returns to the swords list, where sword 14 is picked next.
			BaseMenu.BackActionApply();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is ShopSectionSwordsMenu));
			ShopSectionSwordsLayer.scroll_component.elements.Cast<ShopAmmunitionScrollElement>().First(e => e.edata.itemId == 14).button.onClick.Invoke();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is ShopDetailsWeaponMenu && ItemDetailsLayer.edata.itemId == 14));
			ItemDetailsLayer.instance.OnTradeButton();
			// With 700 gold left, trading for sword 14 must bring up the not-enough-gold offer
			// instead of a purchase dialog.
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<NotEnoughGoldDialogLayer>()));
			NotEnoughGoldDialogLayer offer = NotEnoughGoldDialogLayer.instance;
			// The first offer's button must be enabled before its purchase is started.
			Assert.True(scene.RunUntil(() => offer.purchaseElements[0].GetComponent<UnityEngine.UI.Button>().enabled, 5f));

			offer.OnPurchaseClick(0);
			// Starting the purchase shows the processing label first; the dialog then closes by
			// itself within 10 seconds.
			Assert.True(scene.RunUntil(() => offer.processPurchaseLabel.gameObject.activeSelf, 5f));
			Assert.True(scene.RunUntil(() => !BaseLayer.IsDisplayed<NotEnoughGoldDialogLayer>(), 10f));

			// Nothing is credited: gold stays 700 on both sides, no purchase is queued as
			// unprocessed, and the weapon details menu is still current.
			Assert.Equal(700, PlayerData.preferences.goldCount);
			Assert.Equal(700, scene.server.GetGold("shop-money"));
			Assert.Empty(GamePreferences.gamePreferences.unprocessedPurchases);
			Assert.IsType<ShopDetailsWeaponMenu>(BaseMenu.current_menu);
		}
	}

	[Fact]
	public void ABoughtSwordUpgradesOnItsTimerThatCrystalsEndAtOnceAndEquippingChangesWhatIsEquippedOnBothSides()
	{
		using (GameScene scene = new GameScene("shop-equip"))
		{
			scene.LogIn();
			DialogLayer dialog = BuyFirstSword(scene);
			// Buying starts an upgrade timer on the server longer than 30 seconds, which is why
			// the dialog offers to end it with crystals.
			Assert.True(scene.server.GetPlayer("shop-equip").FindItem(0, 13).Seconds > 30);
			Assert.Equal(0, PlayerData.preferences.equippedWeapon);
			// The crystal price is read from the dialog, so the server's crystals are checked
			// against 50 minus that cost.
			int cost = int.Parse(dialog.content_trade_operation.text_cost.text);
			dialog.content_trade_operation.button_ok.onClick.Invoke();
			// Ending the upgrade also equips the new weapon: equippedWeapon goes from 0 to 1 on
			// the client and then on the server.
			Assert.True(scene.RunUntil(() => !ItemDetailsLayer.edata.isUpgradingNow && PlayerData.preferences.equippedWeapon == 1));
			Assert.Equal(50 - cost, scene.server.GetCrystals("shop-equip"));
			Assert.True(scene.RunUntil(() => scene.server.GetPlayer("shop-equip").EquippedWeapon == 1 && !BaseLayer.IsDisplayed<DialogLayer>()));

			BaseMenu.BackActionApply();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is ShopSectionSwordsMenu));
			// Sword 0 is the weapon that was equipped before; its details must show the equip
			// button.
			ShopSectionSwordsLayer.scroll_component.elements.Cast<ShopAmmunitionScrollElement>().First(e => e.edata.itemId == 0).button.onClick.Invoke();
			Assert.True(scene.RunUntil(() => ItemDetailsLayer.edata.itemId == 0 && ItemDetailsLayer.instance.button_equip.gameObject.activeSelf));
			ItemDetailsLayer.instance.OnEquipButton();
			// OnEquipButton changes the client at once, asserted without waiting, while the server
			// follows later.
			Assert.Equal(0, PlayerData.preferences.equippedWeapon);
			Assert.True(scene.RunUntil(() => scene.server.GetPlayer("shop-equip").EquippedWeapon == 0));
		}
	}

	[Fact]
	public void ABoughtSkillDraggedIntoASlotIsEquippedOnBothSidesAndFillsThatSlotInBattle()
	{
		using (GameScene scene = new GameScene("shop-skill-slot"))
		{
			scene.LogIn();
			BuySkillInDetails(scene, 14);
			SkillsSlotsLayer slots = SkillsSlotsLayer.instance;
			// Slot 0 is empty before the drag, so finding it filled afterwards shows the drag did
			// it.
			Assert.False(slots.skill_rtransforms[0].gameObject.activeSelf);

			// Holding mouse button 0 while the pointer goes down on the details starts the drag;
			// releasing it after the flowing icon appears drops the skill into the first slot.
			Input.SetMouseButton(0, true);
			ItemSkillDeailsLayer.instance.pointer_hook.onPointerDown(new PointerEventData(null));
			Assert.True(scene.RunUntil(() => slots.flowSkill_rtransform.gameObject.activeSelf, 5f));
			Input.SetMouseButton(0, false);

			// ActiveSkills lists three slots separated by ';', with 0 for an empty one: "14;0;0"
			// puts skill 14 in the first slot only.
			Assert.True(scene.RunUntil(() => scene.server.GetPlayer("shop-skill-slot").ActiveSkills == "14;0;0"));
			Assert.True(slots.skill_rtransforms[0].gameObject.activeSelf);
			string name = BaseSkill.GetSkillName(BaseSkill.SkillsNames.SkillActiveThrust);
			// Checks that the thrust and heal names differ, so matching the slot text against the
			// thrust name really identifies skill 14.
			Assert.NotEqual(BaseSkill.GetSkillName(BaseSkill.SkillsNames.SkillActiveHeal), name);
			Assert.Equal(name, slots.skill_description[0].text);
			Assert.False(slots.flowSkill_rtransform.gameObject.activeSelf);

			// Starting the "Master_0" battle shows whether the equipped slot carries over into the
			// battle layer.
			MapInfo.ProcessInterface("Master_0");
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<BattleLayer>()));
			ActiveSkillsComponent battleSlots = BattleLayer.instance.activeSkillsComponent;
			Assert.True(battleSlots.activeSkills[0].gameObject.activeSelf);
			Assert.Equal(name, battleSlots.activeSkills[0].skillNametext.text);
			Assert.False(battleSlots.emptySlots[0].activeSelf);
		}
	}

	[Fact]
	public void UpgradingASkillRunsOnATimerThatCrystalsEndAtOnce()
	{
		using (GameScene scene = new GameScene("shop-skill-upgrade"))
		{
			scene.LogIn();
			BuySkillInDetails(scene, 14);
			// The second trade on an owned skill is an upgrade, priced at 400 gold.
			ItemSkillDeailsLayer.instance.OnTradeButton();
			DialogLayer dialog = (DialogLayer)BaseLayer.registered_layers[typeof(DialogLayer)];
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<DialogLayer>() && dialog.dialog.is_showed));
			Assert.Equal("400", dialog.content_trade_operation.text_cost.text);
			dialog.content_trade_operation.button_ok.onClick.Invoke();

			// After OK the upgrade is running and the same dialog comes back with a crystal price
			// in place of 400.
			Assert.True(scene.RunUntil(() => PlayerData.preferences.skillsInfo[14].is_upgrading && dialog.dialog.is_showed && dialog.content_trade_operation.text_cost.text != "400"));
			GameServer.ItemState skill = scene.server.GetPlayer("shop-skill-upgrade").FindItem(3, 14);
			// The server timer is over 500 seconds and the level is still 1; gold is 400 after the
			// skill's purchase and the 400 upgrade.
			Assert.True(skill.Seconds > 500);
			Assert.Equal(1, skill.Level);
			Assert.Equal(400, scene.server.GetGold("shop-skill-upgrade"));
			int cost = int.Parse(dialog.content_trade_operation.text_cost.text);
			dialog.content_trade_operation.button_ok.onClick.Invoke();

			// Paying crystals ends the upgrade at once: level 2, zero seconds left, crystals 50
			// minus the cost, equal on both sides.
			Assert.True(scene.RunUntil(() => !PlayerData.preferences.skillsInfo[14].is_upgrading && PlayerData.preferences.skillsInfo[14].level == 2));
			Assert.Equal(2, skill.Level);
			Assert.Equal(0, skill.Seconds);
			Assert.Equal(50 - cost, PlayerData.preferences.crystallsCount);
			Assert.Equal(scene.server.GetCrystals("shop-skill-upgrade"), PlayerData.preferences.crystallsCount);
			// The level label begins with the number and a space, so "2 " matches level 2 whatever
			// follows.
			Assert.StartsWith("2 ", ItemSkillDeailsLayer.instance.text_level.text);
		}
	}

	[Fact]
	public void ShortOfCrystalsThePlayerIsOfferedCrystalPacksAndTheMoneySectionSellsThemUnpaid()
	{
		using (GameScene scene = new GameScene("shop-crystals"))
		{
			scene.LogIn();
			OpenSkills(scene);
			ShopSkillScrollElement skill = ShopSectionSkillsLayer.scroll_component.elements.Cast<ShopSkillScrollElement>().First(e => e.edata.itemId == 16);
			// Skill 16 costs 60 crystals, more than the 50 a fresh player has, so trading brings
			// up the crystal offer.
			Assert.Equal("60", skill.text_cost.text);
			Assert.True(skill.img_money_crystals.gameObject.activeSelf);
			skill.OnTradeButton();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<NotEnoughCrystalsDialogLayer>()));
			MoneyScrollElement[] offers = NotEnoughCrystalsDialogLayer.instance.purchaseElements;
			// The first four offers must be the catalog's crystal packs in their catalog order.
			Assert.Equal(CurrencyCatalog.order_crystals.Take(4), offers.Take(4).Select(o => o.product));
			Assert.Equal("1.99 USD", offers[0].text_price.text);
			BaseMenu.BackActionApply();
			Assert.True(scene.RunUntil(() => !BaseLayer.IsDisplayed<NotEnoughCrystalsDialogLayer>()));

			NavigationLayer.instance.OnButtonShop();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is EquipMenu));
			EquipLayer.instance.buttonResources.onClick.Invoke();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is ShopSectionMoneyMenu && BaseLayer.IsDisplayed<ShopSectionMoneyLayer>()));
			MoneyScrollElement[] rows = ShopSectionMoneyLayer.scroll_component.elements.Cast<MoneyScrollElement>().ToArray();
			// The money section holds twelve elements, four per row; row 2 holds the crystal
			// packs, so rows[8] is the first of them.
			Assert.Equal(new[] { 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2 }, rows.Select(r => r.row));
			Assert.Equal(CurrencyCatalog.order_crystals, rows.Where(r => r.row == 2).Select(r => r.product));
			rows[8].button.onClick.Invoke();
			// The condition never holds; the call only lets one second of frames pass, and its
			// result is ignored.
			scene.RunUntil(() => false, 1f);

			// Nothing is credited: crystals stay 50 on both sides, no purchase is queued and the
			// money menu stays current.
			Assert.Equal(50, PlayerData.preferences.crystallsCount);
			Assert.Equal(50, scene.server.GetCrystals("shop-crystals"));
			Assert.Empty(GamePreferences.gamePreferences.unprocessedPurchases);
			Assert.IsType<ShopSectionMoneyMenu>(BaseMenu.current_menu);
		}
	}

	/// <summary>
	/// Waits at each step, from the navigation layer through the equip menu to a loaded skills
	/// section.
	/// </summary>
	static void OpenSkills(GameScene scene)
	{
		Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<NavigationLayer>()));
		NavigationLayer.instance.OnButtonShop();
		Assert.True(scene.RunUntil(() => BaseMenu.current_menu is EquipMenu));
		EquipLayer.instance.buttonSkills.onClick.Invoke();
		Assert.True(scene.RunUntil(() => BaseMenu.current_menu is ShopSectionSkillsMenu && BaseLayer.registered_layers[typeof(ShopSectionSkillsLayer)].is_loaded));
	}

	/// <summary>
	/// Buys the skill from its details through the trade dialog and waits until the trade label
	/// reads the lower-cased equip text, meaning the skill is owned.
	/// </summary>
	static void BuySkillInDetails(GameScene scene, int skillId)
	{
		OpenSkills(scene);
		ShopSectionSkillsLayer.scroll_component.elements.Cast<ShopSkillScrollElement>().First(e => e.edata.itemId == skillId).button.onClick.Invoke();
		Assert.True(scene.RunUntil(() => BaseMenu.current_menu is ShopDetailsSkillsMenu && ItemSkillDeailsLayer.instance.edata != null && ItemSkillDeailsLayer.instance.edata.itemId == skillId));
		Assert.Equal(Localizations.GetString(LocalizationEnum.gen_purchase), ItemSkillDeailsLayer.instance.text_trade.text);
		ItemSkillDeailsLayer.instance.OnTradeButton();
		DialogLayer dialog = (DialogLayer)BaseLayer.registered_layers[typeof(DialogLayer)];
		Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<DialogLayer>() && dialog.dialog.is_showed));
		dialog.content_trade_operation.button_ok.onClick.Invoke();
		// Looks up the player by SystemInfo.deviceUniqueIdentifier, which must be the device id
		// the scene logged in with; skills are item category 3.
		Assert.True(scene.RunUntil(() => scene.server.GetPlayer(SystemInfo.deviceUniqueIdentifier).FindItem(3, skillId) != null));
		Assert.True(scene.RunUntil(() => ItemSkillDeailsLayer.instance.text_trade.text == Localizations.GetString(LocalizationEnum.equip).ToLower() && !BaseLayer.IsDisplayed<DialogLayer>()));
	}

	// Buys the first sword; the dialog then offers to end its upgrade with crystals.
	static DialogLayer BuyFirstSword(GameScene scene)
	{
		OpenSwordDetails(scene, 13);
		ItemDetailsLayer.instance.OnTradeButton();
		DialogLayer dialog = (DialogLayer)BaseLayer.registered_layers[typeof(DialogLayer)];
		Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<DialogLayer>() && dialog.dialog.is_showed));
		dialog.content_trade_operation.button_ok.onClick.Invoke();
		// A cost other than "300" shows the dialog has switched from the purchase to the crystal
		// offer for the upgrade.
		Assert.True(scene.RunUntil(() => ItemDetailsLayer.edata.isUpgradingNow && dialog.dialog.is_showed && dialog.content_trade_operation.text_cost.text != "300"));
		return dialog;
	}

	/// <summary>
	/// Opens the details of the given sword from the navigation layer, waiting until the swords
	/// section is loaded and the details show that sword's id.
	/// </summary>
	static void OpenSwordDetails(GameScene scene, int swordId)
	{
		Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<NavigationLayer>()));
		((NavigationLayer)BaseLayer.registered_layers[typeof(NavigationLayer)]).OnButtonShop();
		Assert.True(scene.RunUntil(() => BaseMenu.current_menu is EquipMenu));
		EquipLayer.instance.buttonSwords.onClick.Invoke();
		Assert.True(scene.RunUntil(() => BaseMenu.current_menu is ShopSectionSwordsMenu && BaseLayer.registered_layers[typeof(ShopSectionSwordsLayer)].is_loaded));
		ShopAmmunitionScrollElement sword = ShopSectionSwordsLayer.scroll_component.elements.Cast<ShopAmmunitionScrollElement>().First(e => e.edata.itemId == swordId);
		sword.button.onClick.Invoke();
		Assert.True(scene.RunUntil(() => BaseMenu.current_menu is ShopDetailsWeaponMenu && ItemDetailsLayer.edata != null && ItemDetailsLayer.edata.itemId == swordId));
	}
}
