/// <summary>
/// Builds the profile settings screen. It shows the profile background, the money layers,
/// navigation with Settings highlighted, the configuration layer, and the player model with its
/// advanced view and gender button. The money shadow starts hidden and fades to the background
/// image once that image is shown.
/// </summary>
public class ProfileConfigurationMenu : BaseMenu
{
    protected override void OnShow()
    {
        BackgroundLayer background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Profile);
        BaseLayer.Show<MoneyPanelLayer>();

        MoneyShadowLayer shadow_layer = BaseLayer.Show<MoneyShadowLayer>();
        // Hidden here; the callback below fades it in against the background image.
        shadow_layer.chameleon_fader.Unvisible();

        BaseLayer.Show<NavigationLayer>();
        NavigationLayer.SetButtonsHighlight(NavigationLayer.NavigationButton.Settings);

        BaseLayer.Show<NavigationHintsLayer>();
        BaseLayer.Show<ProfileConfigLayer>();
        BaseLayer.Show<PlayerModelLayer>();
        PlayerModelLayer.ShowAdvance();
        PlayerModelLayer.ShowGenderButton(true);

        background.WhenBGImageShowed(
            delegate()
            {
                shadow_layer.chameleon_fader.FadeTo(background.image_bg);
            }
        );

        GuideManager.ShowGuidesAndDailyQuestAfterNotifications();
    }
}
