/*
 * Stores the result parameters statically and unloads bundles. After a delay of one second on
 * low-RAM devices (zero otherwise), it shows the result menu, going through the loader scene when
 * not already in it. OnResourcePreload holds the menu back until the player model layer finishes
 * loading. OnShow then builds the result, navigation and money layers with their buttons disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleResultMenu : BaseMenu
{
	/// <summary>
	/// Read by OnShow, so OpenMenu must set it before the menu shows.
	/// </summary>
	private static IDictionary resultParam = null;

	public static void OpenMenu(IDictionary param)
	{
		resultParam = param;
		BundleManager.ForceUnloadAllBundlesForLow();

		if (Application.loadedLevelName == "LoaderScene")
		{
			Timer.Add(BundleManager.isLowRamDevice ? 1f : 0f, () =>
			{
				ShowWithLoader<BattleResultMenu>();
			});
		}
		else
		{
			Timer.Add(BundleManager.isLowRamDevice ? 1f : 0f, () =>
			{
				AsyncShowWithLoader<BattleResultMenu>("LoaderScene", () =>
				{
					// Leaving another scene runs the battle's loading process, or hides the
					// characters when there is no battle.
					if (Battle.currentBattle != null)
					{
						Battle.currentBattle.LoadingProcess();
					}
					else
					{
						CharacterAnimation.HideCharacters();
					}
				});
			});
		}
	}

	protected override void OnResourcePreload(Action onFinishLoadResources)
	{
		PlayerModelLayer playerModelLayer = Show<PlayerModelLayer>();
		PlayerModelLayer.ShowAdvance(null, false);

		playerModelLayer.OnLayerLoadComplete(() =>
		{
			onFinishLoadResources();
		});
	}

	protected override void OnShow()
	{
		BackgroundLayer background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Clans, 0.22f);
		InGameNotifications.FinishWaiting(InGameNotifications.WaitFor.All);

		if (PlayerData.Guides.MainGuide == Guides.MainState.Started)
		{
			Show<GuideEndBattle>();
		}

		Show<BattleResultLayer>().SetParams(resultParam);

		Show<NavigationLayer>();
		NavigationLayer.SetButtonsHighlight(new int[0]);
		NavigationLayer.SetButtonsEnabled(false);
		Show<MoneyPanelLayer>();
		MoneyPanelLayer.SetButtonsEnabled(false);

		MoneyShadowLayer shadow_layer = Show<MoneyShadowLayer>();
		shadow_layer.chameleon_fader.Unvisible();

		background.WhenBGImageShowed(() =>
			{
				shadow_layer.chameleon_fader.FadeTo(background.image_bg);
			});
	}
}
