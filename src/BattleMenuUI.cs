/*
 * Shows the battle layer, plus the skill guide when needed, after preloading two sprite atlases;
 * on hide it runs the current battle's loading process.
 */
using System;

public class BattleMenuUI : BaseMenu
{
	protected override void OnShow()
	{
		Show<BattleLayer>();

		if (GuideSkillUsage.IsNeedShow())
		{
			Show<GuideSkillUsage>();
		}
	}

	protected override void OnHide()
	{
		if (Battle.currentBattle != null)
		{
			Battle.currentBattle.LoadingProcess();

			if (!Battle.currentBattle.isBattleFinished)
			{
				Battle.PreloadSomeTexturesAndResources();
			}
		}
	}

	protected override void OnResourcePreload(Action onFinishLoadResources)
	{
		// The counter is shared, so whichever atlas callback runs second calls
		// onFinishLoadResources, in either order.
		int loadedCount = 0;

		BundleSprite.LoadAtlas("newui_itemicons_skills", null, () =>
		{
			loadedCount++;
			if (loadedCount >= 2)
			{
				onFinishLoadResources();
			}
		});

		BundleSprite.LoadAtlas("newui_battlemenu", null, () =>
		{
			loadedCount++;
			if (loadedCount >= 2)
			{
				onFinishLoadResources();
			}
		});
	}
}
