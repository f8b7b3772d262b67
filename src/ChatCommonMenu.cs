/*
 * Shows the common chat tab (border 0) with a progress display on the background. The loading pool
 * is launched once the background image shows and watches the button and control layers. Only when
 * it finishes is the display turned off and guides and the daily quest shown.
 */
using UnityEngine;

public class ChatCommonMenu : BaseMenu
{
	protected override void OnShow()
	{
		BackgroundLayer background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Chat, 0.29f);
		background.CutOnlyTop();
		background.DisplayProgress(true);

		Show<NavigationLayer>();
		NavigationLayer.SetButtonsHighlight(new int[] { 3 });
		Show<NavigationHintsLayer>();
		Show<MoneyPanelLayer>();
		ChatCommonControlLayer chat_common_control_layer = Show<ChatCommonControlLayer>();
		ChatMainButtonsLayer chat_main_buttons_layer = Show<ChatMainButtonsLayer>();
		ChatMainButtonsLayer.SetActiveBorder(0);

		loading_pool = new LoadingPool (this, () =>
			{
				background.DisplayProgress(false);
				GuideManager.ShowGuidesAndDailyQuestAfterNotifications();
			});

		loading_pool.SetWatchLayers(new BaseLayer[] {chat_main_buttons_layer, chat_common_control_layer});

		background.WhenBGImageShowed(() =>
			{
				ChatCommonControlLayer.scroll_component.chameleon.FadeTo(background.image_bg);
				loading_pool.Launch ();
			});
	}
}
