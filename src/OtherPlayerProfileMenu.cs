/*
 * Shows another player's profile, loaded by server id. ShowOtherPlayerInfo shows the menu and
 * starts PlayerAdvance.Load. The callback updates the UI only if this menu is still current and
 * still holds that same advance. OnShow handles an advance that is already loaded, and
 * UpdateUIContent launches the loading pool only once loading has finished.
 */
using UnityEngine;

public class OtherPlayerProfileMenu : BaseMenu 
{
	PlayerAdvance advance;
	BackgroundLayer background;

	public static void ShowOtherPlayerInfo(int serverId)
    {
		var menu = BaseMenu.Show<OtherPlayerProfileMenu>() as OtherPlayerProfileMenu;
		menu.advance = PlayerAdvance.Load(serverId, (returned_advance) => {

			var cur_menu = BaseMenu.current_menu;
			// Comparing references drops a reply for an earlier request once a later
			// ShowOtherPlayerInfo call has replaced advance.
			if(cur_menu is OtherPlayerProfileMenu && (cur_menu as OtherPlayerProfileMenu).advance == returned_advance)
				(cur_menu as OtherPlayerProfileMenu).UpdateUIContent();
		});
	}
    
	protected override void OnShow()
    {
		background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Profile, .29f);
		background.DisplayProgress(true);
		
		BaseLayer.Show<NavigationLayer>();
		NavigationLayer.SetButtonsHighlight(new int[]{5});
		
		BaseLayer.Show<NavigationHintsLayer>();
		
		BaseLayer.Show<MoneyPanelLayer>();
		
		var shadow_layer = BaseLayer.Show<MoneyShadowLayer>();
		shadow_layer.chameleon_fader.Unvisible();

		var model_layer = BaseLayer.Show<PlayerModelLayer>();
		var profile_layer = BaseLayer.Show<OtherPlayerProfileLayer>();

		loading_pool = new LoadingPool(this, () => {
			background.DisplayProgress(false);
		});

		loading_pool.SetWatchLayers(new BaseLayer[] { model_layer, profile_layer });

		if(advance != null && advance.is_loaded)
			UpdateUIContent();

		background.WhenBGImageShowed(() => {
			shadow_layer.chameleon_fader.FadeTo(background.image_bg);
		});
	}

	void UpdateUIContent()
    {
		OtherPlayerProfileLayer.ShowAdvance(advance != null && advance.is_loaded ? advance : null, true);
		if(advance.is_loaded)
            loading_pool.Launch();
    }
}
