/*
 * Stores the chest parameters statically and opens the chest menu directly when in the loader
 * scene. Otherwise it unloads bundles and loads the loader scene after a delay. Before showing,
 * one bundle and two atlases load in sequence. OnShow opens the chest layer and adds the guide
 * while its guide value is zero or less.
 */
using System.Collections;
using System.Collections.Generic;

public class ChestMenu : BaseMenu
{
	public static IDictionary chestParam = null;

	public static void OpenMenu(IDictionary param)
	{
		chestParam = param;

		if (UnityEngine.Application.loadedLevelName == "LoaderScene")
		{
			ShowWithLoader<ChestMenu>();
		}
		else
		{
			BundleManager.ForceUnloadAllBundlesForLow();

			if (Battle.currentBattle != null)
			{
				// Delay is 1 s on low-RAM devices, else 0; with a battle present, its loading
				// process runs during the scene load.
				Timer.Add((BundleManager.isLowRamDevice ? 1 : 0), () =>
				{
					AsyncShowWithLoader<ChestMenu>("LoaderScene", Battle.currentBattle.LoadingProcess);
				});
			}
			else
			{
				Timer.Add((BundleManager.isLowRamDevice ? 1 : 0), () =>
				{
					AsyncShowWithLoader<ChestMenu>("LoaderScene", null);
				});
			}
		}
	}

	protected override void OnResourcePreload(System.Action onFinishLoadResources)
	{
		BundleManager.GetAssetBundleAsync("Environment_WheelAndChest", () =>
		{
			BundleSprite.LoadAtlas("newui_gold_digits", null, () =>
			{
				BundleSprite.LoadAtlas("newui_icons", null, () =>
				{
					onFinishLoadResources();
				});
			});
		});
	}

	protected override void OnShow()
	{
		ChestLayer.OpenWithParameters(chestParam);

		if (IsNeedShowChestGuide())
		{
			Show<GuideChestLayer>();
		}
	}

	private bool IsNeedShowChestGuide()
	{
		if (PlayerData.Guides["chest_guide"] <= 0)
		{
			return true; 
		}
		return false;
	}
}
