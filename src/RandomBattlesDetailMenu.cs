/// <summary>
/// Shows the random battle details screen, either for the player's own record or for a given
/// PlayerAdvance. Both entry points show the menu first, then look up the details layer by type in
/// registered_layers and build its content, with or without the advance. OnShow sets up the profile
/// background, money, navigation and details layers, and fades the money shadow once the background
/// image appears.
/// </summary>
public class RandomBattlesDetailMenu : BaseMenu
{
    private PlayerAdvance advance;
    
    public static void ShowOwn()
    {
        // Content is built after Show, so the details layer is looked up only once the menu has
        // been displayed.
        BaseMenu.Show<RandomBattlesDetailMenu>();
        (BaseLayer.registered_layers[typeof(RandomBattlesDetailLayer)] as RandomBattlesDetailLayer).CreateContent();
    }
    
    public static void ShowWithAdvance(PlayerAdvance advance)
    {
        BaseMenu.Show<RandomBattlesDetailMenu>();
        (BaseLayer.registered_layers[typeof(RandomBattlesDetailLayer)] as RandomBattlesDetailLayer).CreateContent(advance);
    }
    
    protected override void OnShow()
    {
        BackgroundLayer background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Profile);

        BaseLayer.Show<MoneyPanelLayer>();

        MoneyShadowLayer shadow_layer = BaseLayer.Show<MoneyShadowLayer>();
        shadow_layer.chameleon_fader.Unvisible();

        BaseLayer.Show<NavigationLayer>();
        NavigationLayer.SetButtonsHighlight(NavigationLayer.NavigationButton.Settings);

        BaseLayer.Show<NavigationHintsLayer>();
        BaseLayer.Show<RandomBattlesDetailLayer>();

        background.WhenBGImageShowed(
            delegate
            {
                shadow_layer.chameleon_fader.FadeTo(background.image_bg);
            }
        );
    }
}
