/// <summary>
/// Builds the opponent search screen: Multiplayer background, navigation with button 2 highlighted,
/// money and shadow layers, then the search layer.
/// </summary>
public class FindOpponentMenu : BaseMenu 
{
	protected override void OnShow()
    {
		var background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Multiplayer, .29f);
		
		BaseLayer.Show<NavigationLayer>();
		NavigationLayer.SetButtonsHighlight(new int[]{2});
		
		BaseLayer.Show<MoneyPanelLayer>();
		BaseLayer.Show<MoneyShadowLayer>();
		
		BaseLayer.Show<FindOpponentLayer>();
	}
}
