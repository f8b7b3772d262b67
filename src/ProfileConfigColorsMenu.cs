/*
 * Shows the profile colour editing screen with the player model and gender button, and keeps the
 * money, shadow and navigation layers so OnHide can reset them.
 */
using UnityEngine;

public class ProfileConfigColorsMenu : BaseMenu 
{
    /// <summary>
    /// Assigned in OnShow and read in OnHide, so OnHide assumes OnShow has already run.
    /// </summary>
    MoneyPanelLayer money_panel;
    MoneyShadowLayer shadow_layer;
    NavigationLayer navigation_layer;

    protected override void OnShow()
    {
		var background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Profile, .29f);
		
		navigation_layer = BaseLayer.Show<NavigationLayer>();
		NavigationLayer.SetButtonsHighlight(new int[]{5});
		
		BaseLayer.Show<NavigationHintsLayer>();

        money_panel = BaseLayer.Show<MoneyPanelLayer>();
		
		shadow_layer = BaseLayer.Show<MoneyShadowLayer>();
		shadow_layer.chameleon_fader.Unvisible();
		
		BaseLayer.Show<ProfileConfigColorsLayer>();

		BaseLayer.Show<PlayerModelLayer>();
		PlayerModelLayer.ShowAdvance(null, false);
		PlayerModelLayer.ShowGenderButton(true);

		background.WhenBGImageShowed(() => {
			shadow_layer.chameleon_fader.FadeTo(background.image_bg);
		});
	}

    /// <summary>
    /// Resets each layer's anchoredPosition3D to zero, so an offset applied while this screen was
    /// open does not stay on later screens.
    /// </summary>
    protected override void OnHide()
    {
        (money_panel.transform as RectTransform).anchoredPosition3D = Vector3.zero;
        (shadow_layer.transform as RectTransform).anchoredPosition3D = Vector3.zero;
        (navigation_layer.transform as RectTransform).anchoredPosition3D = Vector3.zero;
    }
}
