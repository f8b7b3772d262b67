/// <summary>
/// Lists swords in the shop and opens the weapon details menu for a selected element. OnShow sets
/// up the shop background with progress, navigation, money and the swords layer, and hooks the
/// select action. Progress hides when the swords layer has loaded, and loading starts along with
/// the money shadow fade after the background image appears. The screen is reported to analytics.
/// </summary>
public class ShopSectionSwordsMenu : BaseMenu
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

        ShopSectionSwordsLayer layer_weapon_swords = BaseLayer.Show<ShopSectionSwordsLayer>();
        ShopSectionSwordsLayer.scroll_component.select_action = OnElementSelected;

        loading_pool = new LoadingPool(
            this,
            delegate()
            {
                background.DisplayProgress(false);
            }
        );
        loading_pool.SetWatchLayers(layer_weapon_swords);

        background.WhenBGImageShowed(
            delegate()
            {
                shadow_layer.chameleon_fader.FadeTo(background.image_bg);
                loading_pool.Launch();
            }
        );

        GoogleAnalytics.SetScreen("shop_sword");
    }

    /// <summary>
    /// A null selection is ignored; otherwise its equipment data is shown in ShopDetailsWeaponMenu.
    /// </summary>
    public static void OnElementSelected(ScrollElement element)
    {
        if (element != null)
        {
            ShopDetailsWeaponMenu.ShowWithEquipment((element as ShopAmmunitionScrollElement).edata);
        }
    }
}
