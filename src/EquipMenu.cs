/// <summary>
/// Builds the shop screen: Shop background with progress displayed, a guide layer when the main
/// guide is at GoToShop, navigation, money, shadow, equipment and player model layers. A
/// LoadingPool watching the equipment and model layers hides the progress when done and is launched
/// after the background image appears. The screen is then reported to Google Analytics as "shop".
/// </summary>
public class EquipMenu : BaseMenu 
{
	protected override void OnShow()
    {
		var background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Shop, .29f);
		background.DisplayProgress(true);

		if (PlayerData.Guides.MainGuide == Guides.MainState.GoToShop)
		{
			BaseLayer.Show<GuideGoSkillShopLayer>();
		}

		BaseLayer.Show<NavigationLayer>();
		NavigationLayer.SetButtonsHighlight(new int[]{4});
	
		BaseLayer.Show<NavigationHintsLayer>();
		BaseLayer.Show<MoneyPanelLayer>();

		var shadow_layer = BaseLayer.Show<MoneyShadowLayer>();
		shadow_layer.chameleon_fader.Unvisible();

		var equip_layer = BaseLayer.Show<EquipLayer>();
		var model_layer = BaseLayer.Show<PlayerModelLayer>();
		PlayerModelLayer.ShowAdvance(null, true);

		loading_pool = new LoadingPool(this, () => {
			background.DisplayProgress(false);
		});

		loading_pool.SetWatchLayers(new BaseLayer[] { equip_layer, model_layer });



		background.WhenBGImageShowed(() => {
			shadow_layer.chameleon_fader.FadeTo(background.image_bg);
			loading_pool.Launch();
		});
		
		GoogleAnalytics.SetScreen("shop");
	}
}
