/// <summary>
/// Shows the shop's currency section. Both the money section layer and the banners layer must load
/// before progress is hidden, and loading starts only after the background image appears. Three
/// static entry points open the menu when it is not already current, then scroll the money layer to
/// a part: 0 for battles, 1 for gold, 2 for crystals.
/// </summary>
public class ShopSectionMoneyMenu : BaseMenu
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

        ShopSectionMoneyLayer layer_shop_section_money = BaseLayer.Show<ShopSectionMoneyLayer>();
        BannersLayer banners_layer = BaseLayer.Show<BannersLayer>();

        loading_pool = new LoadingPool(
            this,
            delegate()
            {
                background.DisplayProgress(false);
            }
        );
        loading_pool.SetWatchLayers(layer_shop_section_money, banners_layer);

        background.WhenBGImageShowed(
            delegate()
            {
                shadow_layer.chameleon_fader.FadeTo(background.image_bg);
                loading_pool.Launch();
            }
        );
    }

    public static void ShowBattlesSection()
    {
        // Show is skipped when this menu is already current, but the scroll below runs either way;
        // calling ShowGoldSection while on part 0 only moves the list to part 1.
        if (!(BaseMenu.current_menu is ShopSectionMoneyMenu))
        {
            Show<ShopSectionMoneyMenu>();
        }

        ShopSectionMoneyLayer.ScrollToPart(0);
    }

    public static void ShowGoldSection()
    {
        if (!(BaseMenu.current_menu is ShopSectionMoneyMenu))
        {
            Show<ShopSectionMoneyMenu>();
        }

        ShopSectionMoneyLayer.ScrollToPart(1);
    }

    public static void ShowCrystalsSection()
    {
        if (!(BaseMenu.current_menu is ShopSectionMoneyMenu))
        {
            Show<ShopSectionMoneyMenu>();
        }

        ShopSectionMoneyLayer.ScrollToPart(2);
    }
}
