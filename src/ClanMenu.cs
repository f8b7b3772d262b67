/*
 * Opens the clan screen, either by fetching a clan by id or from a ready Clan object, and keeps
 * the result in static currentClan, which other clan menus read. The fetching overload raises
 * needShowLoadingScreen before showing the menu so OnShow picks the loading layer; the reply then
 * shows the clan layer or the daily quest menu. Both overloads bump clanRequestId, and a reply is
 * used only while its id is still the latest.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class ClanMenu : BaseMenu
{
    static ClanLoadingLayer loadingLayer;

	public enum MenuType 
    {
		MainProfile,
		DailyQuest
	}

	public static Clan currentClan = null;
	static bool needShowLoadingScreen;
	/// <summary>
	/// Example: ShowClan(5) takes id 1, then ShowClan(7) takes id 2; when the reply for 5 arrives,
	/// 1 is not 2, so it is ignored.
	/// </summary>
	static int clanRequestId;

	public static void ShowClan(int clanId = -1, MenuType loadMenu = MenuType.MainProfile, bool show_at_ground = false)
    {
		currentClan = null;
		int requestId = ++clanRequestId;
		needShowLoadingScreen = true;
        if (show_at_ground)
        {
			BaseMenu.ShowGround<ClanMenu>();
        }
        else 
        {
			BaseMenu.Show<ClanMenu>();
        }
            

        // A negative id, including the default -1, means no clan: NoClanLayer is shown and no
        // request is made.
        if (clanId >= 0) 
        {
			ClanManager.GetClanInfo(clanId, delegate(string clanInfo) {
				if(BaseMenu.current_menu is ClanMenu && requestId == clanRequestId)
                {
					var dictionary = MiniJSON_dortador.jsonDecode(clanInfo) as IDictionary;
					currentClan = new Clan().SetInfo(dictionary);

					if(loadMenu == MenuType.MainProfile)
                        BaseLayer.Show<ClanLayer>().SetClan(currentClan);
                    else
                        if (loadMenu == MenuType.DailyQuest)
                        BaseMenu.Show<ClanDailyQuestMenu>();

					loadingLayer.Hide();
				}
			});
		} else {
			BaseLayer.Show<NoClanLayer>();
			loadingLayer.Hide();
		}
		// Cleared so a later OnShow without a new fetch shows currentClan or NoClanLayer, not the
		// loading layer.
		needShowLoadingScreen = false;
	}
    
	public static void ShowClan(Clan clan, bool show_at_ground = true)
    {
		needShowLoadingScreen = false;
		currentClan = clan;
		// Bumping the id makes any reply still pending from the fetching overload be ignored.
		clanRequestId++;
        if (show_at_ground)
        {
        	BaseMenu.ShowGround<ClanMenu>();
        } 
        else 
        {
			BaseMenu.Show<ClanMenu>();
		}
    }

    protected override void OnShow()
    {
        var background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Clans, .29f);
		background.CutOnlyTop();
        BaseLayer.Show<MoneyPanelLayer>();

		var shadow_layer = BaseLayer.Show<MoneyShadowLayer>();
		shadow_layer.chameleon_fader.Unvisible();
        BaseLayer.Show<NavigationLayer>();
        NavigationLayer.SetButtonsHighlight(new int[]{8});
        BaseLayer.Show<NavigationHintsLayer>();

        if (needShowLoadingScreen)
            loadingLayer = BaseLayer.Show<ClanLoadingLayer>();
        else if (currentClan != null)
		{
			BaseLayer.Show<ClanLayer>().SetClan(currentClan);
		} else {
			BaseLayer.Show<NoClanLayer>();
		}

		background.WhenBGImageShowed(() => {
			shadow_layer.chameleon_fader.FadeTo(background.image_bg);
		});
	}
}
