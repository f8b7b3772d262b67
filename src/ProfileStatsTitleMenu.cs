/// <summary>
/// Shows the profile title statistics screen over the profile background, with navigation (Settings
/// highlighted), hints, the money panel and the title layer. The hidden money shadow fades to the
/// background image once that image is displayed.
/// </summary>
public class ProfileStatsTitleMenu : BaseMenu
{
    protected override void OnShow()
    {
        BackgroundLayer background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Profile);

        BaseLayer.Show<NavigationLayer>();
        NavigationLayer.SetButtonsHighlight(NavigationLayer.NavigationButton.Settings);

        BaseLayer.Show<NavigationHintsLayer>();
        BaseLayer.Show<MoneyPanelLayer>();

        MoneyShadowLayer shadow_layer = BaseLayer.Show<MoneyShadowLayer>();
        shadow_layer.chameleon_fader.Unvisible();

        BaseLayer.Show<ProfileStatsTitleLayer>();

        background.WhenBGImageShowed(
            delegate()
            {
                shadow_layer.chameleon_fader.FadeTo(background.image_bg);
            }
        );
    }
}
