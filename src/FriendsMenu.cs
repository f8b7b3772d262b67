/// <summary>
/// Builds the friends screen. The shadow fader is hidden and handed to FriendsLayer, and once the
/// background image shows, both it and the friends scroll fade to that image. Pending guides and
/// the daily quest are requested last.
/// </summary>
public class FriendsMenu : BaseMenu 
{
	protected override void OnShow()
    {
		var background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Multiplayer, .29f);
			
		BaseLayer.Show<NavigationLayer>();
		NavigationLayer.SetButtonsHighlight(new int[]{2});
			
		BaseLayer.Show<NavigationHintsLayer>();
			
		BaseLayer.Show<MoneyPanelLayer>();
			
		var shadow_layer = BaseLayer.Show<MoneyShadowLayer>();
		shadow_layer.chameleon_fader.Unvisible();
			
		BaseLayer.Show<FriendsLayer>();

        FriendsLayer.external_chameleon = shadow_layer.chameleon_fader;
        
		background.WhenBGImageShowed(() => {
			FriendsLayer.scroll_component.chameleon.FadeTo(background.image_bg);
			shadow_layer.chameleon_fader.FadeTo(background.image_bg);
		});

		GuideManager.ShowGuidesAndDailyQuestAfterNotifications();
	}
}
