/// <summary>
/// Opens the super deal screen over a splash background with navigation, money panel and dialog
/// layers.
/// </summary>
public class SuperDealMenu : BaseMenu
{
    protected override void OnShow()
    {
        BackgroundLayer backLayer = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Splash, 1f);

        BaseLayer.Show<NavigationLayer>();        
        BaseLayer.Show<MoneyPanelLayer>();
        BaseLayer.Show<SuperDealDialogLayer>();
    }
}
