using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
	[Fact]
	public void BuyingASwordWithGoldChangesTheBalanceOnBothSides()
	{
		using (GameScene scene = new GameScene("shop-sword"))
		{
			scene.LogIn();
			OpenSwordDetails(scene, 13);
			ItemDetailsLayer.instance.OnTradeButton();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<DialogLayer>()));
			DialogLayer dialog = (DialogLayer)BaseLayer.registered_layers[typeof(DialogLayer)];
			Assert.Equal("300", dialog.content_trade_operation.text_cost.text);
			Assert.True(scene.RunUntil(() => dialog.dialog.is_showed, 5f));
			dialog.content_trade_operation.button_ok.onClick.Invoke();

			Assert.True(scene.RunUntil(() => scene.server.GetPlayer("shop-sword").FindItem(0, 13) != null));
			Assert.True(scene.RunUntil(() => PlayerData.preferences.goldCount == 700));
			Assert.Equal(700, scene.server.GetGold("shop-sword"));
			MoneyPanelLayer panel = (MoneyPanelLayer)BaseLayer.registered_layers[typeof(MoneyPanelLayer)];
			Assert.True(scene.RunUntil(() => panel.text_gold.text == "700"));
		}
	}

	[Fact]
	public void BuyingGoldWithRealMoneyIsLeftUnpaidAndCreditsNothing()
	{
		using (GameScene scene = new GameScene("shop-money"))
		{
			scene.LogIn();
			BuyFirstSword(scene);
			Assert.True(scene.RunUntil(() => PlayerData.preferences.goldCount == 700 && !BaseLayer.IsDisplayed<DialogLayer>()));

			BaseMenu.BackActionApply();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is ShopSectionSwordsMenu));
			ShopSectionSwordsLayer.scroll_component.elements.Cast<ShopAmmunitionScrollElement>().First(e => e.edata.itemId == 14).button.onClick.Invoke();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is ShopDetailsWeaponMenu && ItemDetailsLayer.edata.itemId == 14));
			ItemDetailsLayer.instance.OnTradeButton();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<NotEnoughGoldDialogLayer>()));
			NotEnoughGoldDialogLayer offer = NotEnoughGoldDialogLayer.instance;
			Assert.True(scene.RunUntil(() => offer.purchaseElements[0].GetComponent<UnityEngine.UI.Button>().enabled, 5f));

			offer.OnPurchaseClick(0);
			Assert.True(scene.RunUntil(() => offer.processPurchaseLabel.gameObject.activeSelf, 5f));
			Assert.True(scene.RunUntil(() => !BaseLayer.IsDisplayed<NotEnoughGoldDialogLayer>(), 10f));

			Assert.Equal(700, PlayerData.preferences.goldCount);
			Assert.Equal(700, scene.server.GetGold("shop-money"));
			Assert.Empty(GamePreferences.gamePreferences.unprocessedPurchases);
			Assert.IsType<ShopDetailsWeaponMenu>(BaseMenu.current_menu);
		}
	}

	[Fact]
	public void EquippingABoughtSwordChangesWhatIsEquippedOnBothSides()
	{
		using (GameScene scene = new GameScene("shop-equip"))
		{
			scene.LogIn();
			BuyFirstSword(scene);
			Assert.True(scene.RunUntil(() => ItemDetailsLayer.instance.button_equip.gameObject.activeSelf));
			Assert.Equal(0, PlayerData.preferences.equippedWeapon);

			ItemDetailsLayer.instance.OnEquipButton();
			Assert.Equal(1, PlayerData.preferences.equippedWeapon);
			Assert.False(ItemDetailsLayer.instance.button_equip.gameObject.activeSelf);
			Assert.True(scene.RunUntil(() => scene.server.GetPlayer("shop-equip").EquippedWeapon == 1));
		}
	}

	static void BuyFirstSword(GameScene scene)
	{
		OpenSwordDetails(scene, 13);
		ItemDetailsLayer.instance.OnTradeButton();
		DialogLayer dialog = (DialogLayer)BaseLayer.registered_layers[typeof(DialogLayer)];
		Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<DialogLayer>() && dialog.dialog.is_showed));
		dialog.content_trade_operation.button_ok.onClick.Invoke();
	}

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
