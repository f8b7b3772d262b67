/*
 * Shows the clan settings screen set up for creating a clan; ChangeClanSettings reuses the same
 * screen to edit the current clan.
 */
using UnityEngine;

public class CreateClanMenu : BaseMenu 
{
	ClanSettingsLayer clanSettingsLayer;
    
	public static void ChangeClanSettings()
	{
		var menu = BaseMenu.Show<CreateClanMenu>() as CreateClanMenu;
		// Relies on OnShow having run inside Show to assign clanSettingsLayer; this call then
		// switches the layer from new clan setup to editing ClanMenu.currentClan.
		menu.clanSettingsLayer.ChangeClanSettings(ClanMenu.currentClan);
	}

    protected override void OnShow()
    {
		var background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Clans, .29f);
		background.CutOnlyTop();
        BaseLayer.Show<NavigationLayer>();
        NavigationLayer.SetButtonsHighlight(new int[]{8});
        BaseLayer.Show<NavigationHintsLayer>();

		clanSettingsLayer = BaseLayer.Show<ClanSettingsLayer>();
		clanSettingsLayer.CreateNewClan();

        BaseLayer.Show<MoneyPanelLayer>();

		var shadow_layer = BaseLayer.Show<MoneyShadowLayer>();
		shadow_layer.chameleon_fader.Unvisible();
	}
}
