/*
 * Shows the clan chat tab with navigation button 3 highlighted and tab border 2 active; when the
 * background image shows, the scroll fader fades to it.
 */
using UnityEngine;

public class ChatClanMenu : BaseMenu
{
	protected override void OnShow()
	{
		BackgroundLayer background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Chat, 0.29f);
		background.CutOnlyTop();

		Show<NavigationLayer>();
		NavigationLayer.SetButtonsHighlight(new int[] { 3 });
		Show<NavigationHintsLayer>();
		Show<MoneyPanelLayer>();
		Show<ChatClanControlLayer>();
		Show<ChatMainButtonsLayer>();

		ChatMainButtonsLayer.SetActiveBorder(2);

		background.WhenBGImageShowed(() =>
			{
				ChatClanControlLayer.scroll_component.chameleon.FadeTo(background.image_bg);
			});
	}
}
