/// <summary>
/// Lists armor in the shop and opens the armor details menu for a selected element. OnShow shows
/// the usual shop layers, routes the list's select action to OnElementSelected, and hides progress
/// once the list layer loads. That loading starts after the background image appears, when the
/// money shadow also fades in. The screen is reported to analytics.
/// </summary>
public class ShopSectionArmorMenu : BaseMenu
{
    protected override void OnShow()
    {
        BackgroundLayer background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Shop);
        background.DisplayProgress(true);

        BaseLayer.Show<NavigationLayer>();
        NavigationLayer.SetButtonsHighlight(NavigationLayer.NavigationButton.Shop);

        BaseLayer.Show<NavigationHintsLayer>();
        BaseLayer.Show<MoneyPanelLayer>();

        MoneyShadowLayer shadow_layer = BaseLayer.Show<MoneyShadowLayer>();
        shadow_layer.chameleon_fader.Unvisible();

        ShopSectionArmorLayer layer_shop_section_armor = BaseLayer.Show<ShopSectionArmorLayer>();
        ShopSectionArmorLayer.scroll_component.select_action = OnElementSelected;

        loading_pool = new LoadingPool(
            this,
            delegate()
            {
                background.DisplayProgress(false);
            }
        );
        loading_pool.SetWatchLayers(layer_shop_section_armor);

        background.WhenBGImageShowed(
            delegate()
            {
                shadow_layer.chameleon_fader.FadeTo(background.image_bg);
                loading_pool.Launch();
            }
        );
        
        GoogleAnalytics.SetScreen("shop_armor");
    }

    /// <summary>
    /// A null selection does nothing; otherwise the element's equipment data opens the armor
    /// details.
    /// </summary>
    public static void OnElementSelected(ScrollElement element)
    {
        if (element != null)
        {
            ShopDetailsArmorMenu.ShowWithEquipment((element as ShopAmmunitionScrollElement).edata);
        }
    }
}
