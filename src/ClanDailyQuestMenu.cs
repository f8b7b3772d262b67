/*
 * Shows the clan daily quest screen: a background with progress, navigation button 8, the money
 * layers and the quest layer. Once the background image shows, it launches a loading pool, which
 * hides the progress and shows guides when done. The static fields keep the displayed quest
 * between shows.
 */
using UnityEngine;

public class ClanDailyQuestMenu : BaseMenu
{
	public static bool isFirstViewSuccess = false;
	public static bool isNewQuestAvailable = false;
	public static ClanDailyQuest visualizedQuest = null;

	private static ClanDailyQuestLayer clan_quest_layer = null;

	protected override void OnShow()
	{
		bool isFromGuard = true;

		BackgroundLayer background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Clans, 0.19f);
		background.CutOnlyTop();
		background.DisplayProgress(true);
		
		Show<NavigationLayer>();
		NavigationLayer.SetButtonsHighlight(new int[] { 8 });
		NavigationLayer.SetButtonsEnabled(isFromGuard);
		Show<NavigationHintsLayer>();
		Show<MoneyPanelLayer>();
		MoneyPanelLayer.SetButtonsEnabled(isFromGuard);

		MoneyShadowLayer shadow_layer = Show<MoneyShadowLayer>();
		shadow_layer.chameleon_fader.Unvisible();

		SetQuest(ClanMenu.currentClan);

		clan_quest_layer = Show<ClanDailyQuestLayer>();

		loading_pool = new LoadingPool(this, () =>
			{
				background.DisplayProgress(false);
				GuideManager.ShowGuidesAndDailyQuestAfterNotifications();
			});
		loading_pool.SetWatchLayers(new BaseLayer[] {clan_quest_layer});

		background.WhenBGImageShowed(() =>
			{
				shadow_layer.chameleon_fader.FadeTo(background.image_bg);
				loading_pool.Launch();
			});
	}

	/// <summary>
	/// Counts quests at or past their target and compares the count with the array length; an empty
	/// array gives 0 == 0 and returns true, and a null array throws.
	/// </summary>
	public static bool IsAllQuestsComplete(ClanDailyQuest.QuestData[] usedInfo)
	{
		int counter = 0;

		for (int i = 0; i < usedInfo.Length; i++)
		{
			// Progress at or above the target counts as complete.
			if (usedInfo[i].currentProgress >= usedInfo[i].targetProgress)
			{
				counter += 1;
			}
		}

		if (counter == usedInfo.Length)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public static void SetQuest(Clan clan)
	{
    	// Only the first non-null clan quest is kept; once set, visualizedQuest is not replaced
    	// here.
    	if (clan != null && clan.quest != null && visualizedQuest == null)
    	{
    		visualizedQuest = clan.quest;
    	}
	}
}
