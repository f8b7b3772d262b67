/// <summary>
/// Builds the avatar editing screen: Profile background, navigation with button 5, money and shadow
/// layers, player model with gender button, then the avatar layer; the shadow fades to the
/// background image once it shows.
/// </summary>
public class ProfileConfigAvatarMenu : BaseMenu 
{
	protected override void OnShow()
    {
		var background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Profile, .29f);
		
		BaseLayer.Show<NavigationLayer>();
		NavigationLayer.SetButtonsHighlight(new int[]{5});
		
		BaseLayer.Show<NavigationHintsLayer>();
		
		BaseLayer.Show<MoneyPanelLayer>();
		
		var shadow_layer = BaseLayer.Show<MoneyShadowLayer>();
		shadow_layer.chameleon_fader.Unvisible();
		
		BaseLayer.Show<PlayerModelLayer>();
		PlayerModelLayer.ShowAdvance(null, false);
		PlayerModelLayer.ShowGenderButton(true);

		BaseLayer.Show<ProfileConfigAvatarLayer>();

		background.WhenBGImageShowed(() => {
			shadow_layer.chameleon_fader.FadeTo(background.image_bg);
		});
	}
}
