/// <summary>
/// Shows StartMenu until the main guide starts, then the map, money and navigation layers with
/// navigation button 1 highlighted.
/// </summary>
public class BattleMapMenu : BaseMenu
{
	protected override void OnShow()
	{
		if (PlayerData.Guides.MainGuide == Guides.MainState.NotStarted)
		{
			Show<StartMenu>();
		}
		else
		{
			Show<MoneyPanelLayer>();
			Show<BattleMapLayer>();
			Show<NavigationLayer>();
			Show<NavigationHintsLayer>();

			NavigationLayer.SetButtonsHighlight(new int[] { 1 });
		}
	}
}
