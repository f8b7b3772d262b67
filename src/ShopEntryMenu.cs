/// <summary>
/// Shows the shop entry screen, with progress on the shop background until the entry layer loads.
/// Loading starts once the background image is shown, which is also when the money shadow fades to
/// it. While the main guide is at the GoToShop step, the skill shop guide layer is shown as well.
/// The screen is reported to analytics as the shop screen.
/// </summary>
public class ShopEntryMenu : BaseMenu
{
    protected override void OnShow()
    {
        BackgroundLayer background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Shop);
        background.DisplayProgress(true);

        if (PlayerData.Guides.MainGuide == Guides.MainState.GoToShop)
        {
            BaseLayer.Show<GuideGoSkillShopLayer>();
        }

        BaseLayer.Show<NavigationLayer>();
        NavigationLayer.SetButtonsHighlight(NavigationLayer.NavigationButton.Shop);

        BaseLayer.Show<NavigationHintsLayer>();
        BaseLayer.Show<MoneyPanelLayer>();

        MoneyShadowLayer shadow_layer = BaseLayer.Show<MoneyShadowLayer>();
        shadow_layer.chameleon_fader.Unvisible();

        ShopEntryLayer layer_shop_entry = BaseLayer.Show<ShopEntryLayer>();

        loading_pool = new LoadingPool(
            this,
            delegate()
            {
                background.DisplayProgress(false);
            }
        );
        loading_pool.SetWatchLayers(layer_shop_entry);

        background.WhenBGImageShowed(
            delegate()
            {
                shadow_layer.chameleon_fader.FadeTo(background.image_bg);
                loading_pool.Launch();
            }
        );
        
        GoogleAnalytics.SetScreen("shop");
    }
}
