/// <summary>
/// Builds the multiplayer screen with progress displayed. A LoadingPool watching the multiplayer
/// layer is launched after the background image appears; when done it hides the progress and then
/// shows pending guides and the daily quest.
/// </summary>
public class MultiplayerMenu : BaseMenu 
{
	protected override void OnShow()
    {
		var background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Multiplayer, .29f);
		background.DisplayProgress(true);
				
		BaseLayer.Show<NavigationLayer>();
		NavigationLayer.SetButtonsHighlight(new int[]{2});
			
		BaseLayer.Show<NavigationHintsLayer>();
		
		BaseLayer.Show<MoneyPanelLayer>();
		
		var shadow_layer = BaseLayer.Show<MoneyShadowLayer>();
		shadow_layer.chameleon_fader.Unvisible();

		var layer = BaseLayer.Show<MultiplayerLayer>();

		loading_pool = new LoadingPool(this, () => {
			background.DisplayProgress(false);
			GuideManager.ShowGuidesAndDailyQuestAfterNotifications();
		});

		loading_pool.SetWatchLayers(new BaseLayer[] { layer });

		background.WhenBGImageShowed(() => {
			shadow_layer.chameleon_fader.FadeTo(background.image_bg);
			loading_pool.Launch();
		});
	}
}
