/*
 * Shows the private chat tab with navigation button 3 and tab border 1; the static Show sets the
 * chosen contact before opening the menu.
 */
using UnityEngine;

public class ChatPrivateMenu : BaseMenu
{
	protected override void OnShow()
	{
		BackgroundLayer background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Chat, 0.29f);
		background.CutOnlyTop();

		Show<NavigationLayer>();
		NavigationLayer.SetButtonsHighlight(new int[] { 3 });
		Show<NavigationHintsLayer>();
		Show<MoneyPanelLayer>();
		Show<ChatPrivateControlLayer>();
		Show<ChatMainButtonsLayer>();
		ChatMainButtonsLayer.SetActiveBorder(1);

		background.WhenBGImageShowed(() =>
			{
				ChatPrivateControlLayer.scroll_component.chameleon.FadeTo(background.image_bg);
			});
	}

	public static void Show(ChatManager.SenderData abonent)
	{
		ChatPrivateControlLayer.chosen_abonent = abonent;
		// A null abonent still sets chosen_abonent to null but keeps the previous focus and scroll
		// request.
		if (abonent != null)
		{
			ChatPrivateControlLayer.focused_abonent = abonent;
			ChatPrivateControlLayer.need_scroll_to_focus = true;
		}
		Show<ChatPrivateMenu>();
	}
}
