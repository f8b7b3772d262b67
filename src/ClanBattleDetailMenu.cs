/*
 * Shows a clan's battle statistics. ShowForClan stores the clan id statically and opens the menu,
 * which shows its layers in wait mode and asks the server for that clan's statistics. A Success
 * result fills the layer, and any other response returns to the clan screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ClanBattleDetailMenu : BaseMenu
{
	public static int showedClanId = -1;

	public static void ShowForClan(int clanId)
	{
		showedClanId = clanId;
		Show<ClanBattleDetailMenu>();
	}

	protected override void OnShow()
	{
		BackgroundLayer background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Clans, 0.22f);
		background.CutOnlyTop();

		Show<NavigationLayer>();
		NavigationLayer.SetButtonsHighlight(new int[] { 8 });
		Show<NavigationHintsLayer>();
		Show<MoneyPanelLayer>();

		MoneyShadowLayer shadow_layer = Show<MoneyShadowLayer>();
		shadow_layer.chameleon_fader.FadeTo(background.image_bg);

		Show<ClanBattleDetailLayer>();
		ClanBattleDetailLayer.SetWaitDataMode();

		ServerOperations.CallUniversallCommand("get_clan_battles_statistic", new string[] {"clan_id"}, new string[] {showedClanId.ToString()}, (string responseJson) =>
		{
			IDictionary response_parameters = (IDictionary)MiniJSON_dortador.jsonDecode(responseJson);

			// A missing result key counts as failure; a Success response is expected to carry
			// battles_statistic.
			if (response_parameters.Contains("result") && (string)response_parameters["result"] == "Success")
			{
				IDictionary data_list = (IDictionary)response_parameters["battles_statistic"];
				ClanBattleDetailLayer.SetContent(data_list);
			}
			else
			{
				ClanMenu.ShowClan();
			}
		});
	}
}
