/// <summary>
/// Shows the details of one weapon in the shop. ShowWithEquipment shows the menu, saves the item
/// and applies it to the item details layer. OnShow reapplies the saved item if there is one and
/// fills the equipped content. A progress indicator on the shop background lasts until the details
/// layer loads, and that loading begins once the background image is displayed.
/// </summary>
public class ShopDetailsWeaponMenu : BaseMenu
{
    EquipmentData details_data;

    public static void ShowWithEquipment(EquipmentData _data)
    {
        ShopDetailsWeaponMenu menu = BaseMenu.Show<ShopDetailsWeaponMenu>();
        menu.details_data = _data;
        ItemDetailsLayer.UpdateItemState(_data);
    }

    protected override void OnShow()
    {
        BackgroundLayer background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Shop);
        background.DisplayProgress(true);

        BaseLayer.Show<NavigationLayer>();
        NavigationLayer.SetButtonsHighlight(NavigationLayer.NavigationButton.Shop);

        BaseLayer.Show<NavigationHintsLayer>();
        BaseLayer.Show<MoneyPanelLayer>();

        ItemDetailsLayer layer_details = BaseLayer.Show<ItemDetailsLayer>();
        // Null when OnShow runs before ShowWithEquipment has saved an item; ShowWithEquipment then
        // updates the layer itself right after.
        if (details_data != null)
        {
            ItemDetailsLayer.UpdateItemState(details_data);
        }
        ItemDetailsLayer.SetEquippedContent(true, true, true);

        loading_pool = new LoadingPool(
            this,
            delegate()
            {
                background.DisplayProgress(false);
            }
        );
        loading_pool.SetWatchLayers(layer_details);

        background.WhenBGImageShowed(
            delegate()
            {
                loading_pool.Launch();
            }
        );
    }
}
